/*
 * JsonData envelope carrying a list of AgencyCostTypeVO as result.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class AgencyCostTypeListJson : JsonData
    {
        public List<AgencyCostTypeVO> result { get; set; }
    }
}
