/*
 * Pairs JsonData's success flag and message with one MemberUnpayOrderVO result.
 */
namespace PelnoZa.VO
{
    public class MemberUnpayOrderJson : JsonData
    {
        public MemberUnpayOrderVO result { get; set; }
    }
}
