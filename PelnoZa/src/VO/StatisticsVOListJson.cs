/*
 * Adds a list of statistics rows as the result field on JsonData.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class StatisticsVOListJson : JsonData
    {
        public List<StatisticsVO> result { get; set; }
    }
}
