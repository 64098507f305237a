/*
 * JsonData whose result is a string, null unless set.
 */
namespace PelnoZa.VO
{
    public class StringResultJsonData : JsonData
    {
        public string result { get; set; }
    }
}
