/*
 * JsonData envelope carrying a list of AgencyStateVO as result.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class AgencyStateVOListJson : JsonData
    {
        public List<AgencyStateVO> result { get; set; }
    }
}
