/*
 * JsonData envelope carrying a list of MemberVO as result.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class MemberListJson : JsonData
    {
        public List<MemberVO> result { get; set; }
    }
}
