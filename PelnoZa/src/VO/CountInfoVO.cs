/*
 * Title and count pair; count reads 0 when unset.
 */
namespace PelnoZa.VO
{
    public class CountInfoVO
    {
        public string title { get; set; }
        public int count { get; set; }
    }
}
