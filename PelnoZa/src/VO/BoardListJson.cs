/*
 * JsonData envelope carrying a list of BoardVO as result.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class BoardListJson : JsonData
    {
        public List<BoardVO>  result { get; set; }
    }

}
