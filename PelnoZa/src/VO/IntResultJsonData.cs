/*
 * JsonData whose result is a plain int, which defaults to 0.
 */
namespace PelnoZa.VO
{
    public class IntResultJsonData : JsonData
    {
        public int result { get; set; }
    }
}
