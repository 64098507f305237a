/*
 * JsonData envelope carrying a list of MemberBackupVO as result.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
    public class MemberBackupListJson : JsonData
    {
        public List<MemberBackupVO> result { get; set; }
    }
}
