/*
 * JsonData envelope carrying a list of MemberSimpleVO as result.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class MemberSimpleListJson : JsonData
    {
        public List<MemberSimpleVO> result { get; set; }
    }
}
