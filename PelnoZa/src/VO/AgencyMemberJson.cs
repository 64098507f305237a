/*
 * Pairs JsonData's success flag and message with one AgencyMemberVO result.
 */
namespace PelnoZa.VO
{
    public class AgencyMemberJson : JsonData
    {
        public AgencyMemberVO result { get; set; }
    }
}
