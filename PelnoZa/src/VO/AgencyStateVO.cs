/*
 * Snapshot of an agency's counts and amounts for a date. It derives from ObservableObject, but
 * every property is a plain auto-property that raises no notification.
 */
using GalaSoft.MvvmLight;
using System;

namespace PelnoZa.VO
{
    public class AgencyStateVO : ObservableObject
    {
        public int agencyId { get; set; }
        /// <summary>
        /// Non-nullable DateTimes read as DateTime.MinValue when unset.
        /// </summary>
        public DateTime stateDate { get; set; }
        public int orderCount { get; set; }
        public int releaseCount { get; set; }
        public int unpaidCount { get; set; }
        public int pickupCount { get; set; }
        public int deliveryCount { get; set; }
        public int orderAmount { get; set; }
        public int payAmount { get; set; }
        public int addAmount { get; set; }
        public int unpaidAmount { get; set; }
        public int netIncomeAmount { get; set; }
        public DateTime lastUpdtPnttm { get; set; }
        public DateTime orderDate { get; set; }
    }
}
