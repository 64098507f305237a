/*
 * Pairs JsonData's success flag and message with one CountInfoVO result.
 */
namespace PelnoZa.VO
{
    public class CountInfoJson : JsonData
    {
        public CountInfoVO result { get; set; }
    }
}
