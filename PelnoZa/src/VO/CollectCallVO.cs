/*
 * Record kept in public fields rather than properties, so WPF bindings cannot target its members.
 */
using System;

namespace PelnoZa.VO
{
    public class CollectCallVO
    {
        public string userId;
        public int? agencyId;
        public DateTime? collectDate;
        public string comment;
        public string userNm;
        public string adres;
        public string moblphonNo;
    }
}
