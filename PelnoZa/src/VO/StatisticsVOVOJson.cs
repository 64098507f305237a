/*
 * Adds a single statistics row as the result field on JsonData.
 */
namespace PelnoZa.VO
{
    public class StatisticsVOVOJson : JsonData
    {
        public StatisticsVO result { get; set; }
    }
}
