/*
 * Pairs JsonData's success flag and message with one MemberOrdersVO result.
 */
namespace PelnoZa.VO
{
    public class MemberOrdersJson : JsonData
    {
        public MemberOrdersVO result { get; set; }
    }
}
