/*
 * Pairs JsonData's success flag and message with one MemberSimpleVO result.
 */
namespace PelnoZa.VO
{
    public class MemberSimpleJson : JsonData
    {
        public MemberSimpleVO result { get; set; }
    }
}
