/*
 * Plain holder of an agency's start, current and end tag ids.
 */
namespace PelnoZa.VO
{
    public class AgencyTagVO
    {
        public int agencyId { get; set; }
        public int startTagId { get; set; }
        public int currTagId { get; set; }
        public int endTagId { get; set; }
    }
}
