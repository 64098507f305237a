/*
 * JsonData envelope carrying a list of AgencyMemberVO as result.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class AgencyMemberListJson : JsonData
    {
        public List<AgencyMemberVO> result { get; set; }
    }
}
