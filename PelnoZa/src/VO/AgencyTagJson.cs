/*
 * Pairs JsonData's success flag and message with one AgencyTagVO result.
 */
namespace PelnoZa.VO
{
    public class AgencyTagJson : JsonData
    {
        public AgencyTagVO result { get; set; }
    }
}
