/*
 * JsonData envelope carrying a list of AgencyProductVO as result.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class AgencyProductListJson : JsonData
    {
        public List<AgencyProductVO> result { get; set; }
    }
}
