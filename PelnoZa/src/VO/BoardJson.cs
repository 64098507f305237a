/*
 * Pairs JsonData's success flag and message with one BoardVO result.
 */
namespace PelnoZa.VO
{
    public class BoardJson : JsonData
    {
        public BoardVO result { get; set; }
    }
}
