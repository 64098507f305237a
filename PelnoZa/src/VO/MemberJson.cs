/*
 * Pairs JsonData's success flag and message with one MemberVO result.
 */
namespace PelnoZa.VO
{
    public class MemberJson : JsonData
    {
        public MemberVO result { get; set; }
    }
}
