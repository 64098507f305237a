/*
 * Pairs JsonData's success flag and message with one AgencyCostTypeVO result.
 */
namespace PelnoZa.VO
{
    public class AgencyCostTypeJson : JsonData
    {
        public AgencyCostTypeVO result { get; set; }
    }
}
