/*
 * Pairs JsonData's success flag and message with one MemberBackupVO result.
 */
namespace PelnoZa.VO
{
    public class MemberBackupJson : JsonData
    {
        public MemberBackupVO result { get; set; }
    }
}
