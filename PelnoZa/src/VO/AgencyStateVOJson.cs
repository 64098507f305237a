/*
 * Pairs JsonData's success flag and message with one AgencyStateVO result.
 */
namespace PelnoZa.VO
{
    public class AgencyStateVOJson : JsonData
    {
        public AgencyStateVO result { get; set; }
    }
}
