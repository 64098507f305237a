/*
 * A deleted member's point, prepaid and unpaid balances, together with the deleting agency.
 * deletePnttm is non-nullable and reads DateTime.MinValue when unset.
 */
using System;

namespace PelnoZa.VO
{
    public class MemberBackupVO
    {
        public int agencyId { get; set; }
        public string userId { get; set; }
        public string userNm { get; set; }
        public DateTime deletePnttm { get; set; }
        public int point { get; set; }
        public int prePaid { get; set; }
        public int unPaid { get; set; }
        public int deleteAgencyId { get; set; }
    }
}
