/*
 * JsonData envelope carrying a list of MemberOrdersVO as result.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class MemberOrdersListJson : JsonData
    {
        public List<MemberOrdersVO> result { get; set; }
    }
}
