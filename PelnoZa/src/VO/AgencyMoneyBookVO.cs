/*
 * Observable money-book entry. Every setter stores its value and raises PropertyChanged, so bound
 * views refresh on any assignment, even one that leaves the value unchanged.
 */
using GalaSoft.MvvmLight;
using System;

namespace PelnoZa.VO
{
    public class AgencyMoneyBookVO : ObservableObject
    {
        /// <summary>
        /// Each capitalized field backs the lowercase public property of the same name.
        /// </summary>
        private int Idx;
        public int idx
        {
            get { return Idx; }
            set { Idx = value; RaisePropertyChanged(() => idx); }
        }

        private int AgencyId;
        public int agencyId
        {
            get { return AgencyId; }
            set { AgencyId = value; RaisePropertyChanged(() => agencyId); }
        }

        /// <summary>
        /// Non-nullable, so an unset date reads as DateTime.MinValue.
        /// </summary>
        private DateTime Date;
        public DateTime date
        {
            get { return Date; }
            set { Date = value; RaisePropertyChanged(() => date); }
        }

        private string CostType;
        public string costType
        {
            get { return CostType; }
            set { CostType = value; RaisePropertyChanged(() => costType); }
        }

        /// <summary>
        /// payType and amount are plain ints and read 0 until set.
        /// </summary>
        private int PayType;
        public int payType
        {
            get { return PayType; }
            set { PayType = value; RaisePropertyChanged(() => payType); }
        }

        private int Amount;
        public int amount
        {
            get { return Amount; }
            set { Amount = value; RaisePropertyChanged(() => amount); }
        }

        private string Memo;
        public string memo
        {
            get { return Memo; }
            set { Memo = value; RaisePropertyChanged(() => memo); }
        }
    }
}
