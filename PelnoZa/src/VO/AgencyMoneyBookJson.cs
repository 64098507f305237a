/*
 * Pairs JsonData's success flag and message with one AgencyMoneyBookVO result.
 */
namespace PelnoZa.VO
{
    public class AgencyMoneyBookJson : JsonData
    {
        public AgencyMoneyBookVO result { get; set; }
    }
}
