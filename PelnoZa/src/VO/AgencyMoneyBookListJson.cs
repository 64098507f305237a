/*
 * JsonData envelope carrying a list of AgencyMoneyBookVO as result.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class AgencyMoneyBookListJson : JsonData
    {
        public List<AgencyMoneyBookVO> result { get; set; }
    }
}
