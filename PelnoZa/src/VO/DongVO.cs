/*
 * A single dong name, the element type of ApartInfoVO.dongs.
 */
namespace PelnoZa.VO
{
    public class DongVO
    {
        public string dongName { get; set; }
    }
}
