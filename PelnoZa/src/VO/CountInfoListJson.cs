/*
 * JsonData envelope carrying a list of CountInfoVO as result.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class CountInfoListJson : JsonData
    {
        public List<CountInfoVO> result { get; set; }
    }
}
