/*
 * Pairs JsonData's success flag and message with one AgencyProductVO result.
 */
namespace PelnoZa.VO
{
    public class AgencyProductJson : JsonData
    {
        public AgencyProductVO result { get; set; }
    }
}
