/*
 * JsonData envelope carrying a list of MemberUnpayOrderVO as result.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class MemberUnpayOrderListJson : JsonData
    {
        public List<MemberUnpayOrderVO> result { get; set; }
    }
}
