/*
 * Agency member record in which only the account, operating-time and amount properties raise
 * PropertyChanged when set. The other properties, including weekEndTime and the nested member, are
 * plain auto-properties, so bound views do not see changes to them. The eleven notifying
 * properties are acnutNm, acnutNo, acnutDpstr, operBeginTime, operEndTime, weekBeginTime, minAmt,
 * deliverAddAmt, saveRate, upDownAmount and quickCleanAmount.
 */
using GalaSoft.MvvmLight;
using System;

namespace PelnoZa.VO
{
    public class AgencyMemberVO : ObservableObject
    {
        /// <summary>
        /// The plain auto-properties from here through useAt raise no change notification.
        /// </summary>
        public int agencyId { get; set; }
        public string userId { get; set; }
        public string rprsntvNm { get; set; }
        public string agencyNm { get; set; }
        public string bizrno { get; set; }
        public string xdnts { get; set; }
        public string ydnts { get; set; }
        public string zdnts { get; set; }
        public string atchPhoto1 { get; set; }
        public string atchPhoto2 { get; set; }
        public string atchPhoto3 { get; set; }
        public string atchPhoto4 { get; set; }
        /// <summary>
        /// Nullable, so a missing registration time stays null rather than reading
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? frstRegisterPnttm { get; set; }
        public string frstRegistId { get; set; }
        public DateTime? lastUpdusrPnttm { get; set; }
        public string lastUpdusrId { get; set; }
        public string useAt { get; set; }
        /// <summary>
        /// Backing field for acnutNm. The setter raises PropertyChanged on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        private string oAcnutNm;
        public string acnutNm {
            get { return oAcnutNm; }
            set
            {
                oAcnutNm = value;
                RaisePropertyChanged(() => this.acnutNm);
            }
        }

        private string oAcnutNo;
        public string acnutNo
        {
            get { return oAcnutNo; }
            set
            {
                oAcnutNo = value;
                RaisePropertyChanged(() => this.acnutNo);
            }
        }

        private string oAcnutDpstr;
        public string acnutDpstr
        {
            get { return oAcnutDpstr; }
            set
            {
                oAcnutDpstr = value;
                RaisePropertyChanged(() => this.acnutDpstr);
            }
        }

        /// <summary>
        /// agencyCn and the atchCn entries are plain properties and do not notify.
        /// </summary>
        public string agencyCn { get; set; }
        public string atchCn1 { get; set; }
        public string atchCn2 { get; set; }
        public string atchCn3 { get; set; }
        public string atchCn4 { get; set; }
        public string atchCn5 { get; set; }


        /// <summary>
        /// The backing stores from here on are private auto-properties rather than fields. They
        /// only hold the value for the public property beside them.
        /// </summary>
        private string oOperBeginTime { get; set; }
        public string operBeginTime
        {
            get { return oOperBeginTime; }
            set
            {
                oOperBeginTime = value;
                RaisePropertyChanged(() => this.operBeginTime);
            }
        }
        private string oOperEndTime { get; set; }
        public string operEndTime
        {
            get { return oOperEndTime; }
            set
            {
                oOperEndTime = value;
                RaisePropertyChanged(() => this.operEndTime);
            }
        }
        private string oWeekBeginTime { get; set; }
        public string weekBeginTime {
            get { return oWeekBeginTime; }
            set
            {
                oWeekBeginTime = value;
                RaisePropertyChanged(() => this.weekBeginTime);
            }
        }
        /// <summary>
        /// operDay through stickerNumber are plain string properties with no notification.
        /// </summary>
        public string operDay { get; set; }
        public string operHldy { get; set; }
        public string operVcatn { get; set; }
        public string operPrd { get; set; }
        public string mtndPremiumAt { get; set; }
        public string mtndAt { get; set; }
        public string mtndDt { get; set; }
        public string stickerNumber { get; set; }

        /// <summary>
        /// A nullable int keeps an unset amount (null) apart from zero.
        /// </summary>
        private int? oMinAmt { get; set; }
        public int? minAmt
        {
            get { return oMinAmt; }
            set
            {
                oMinAmt = value;
                RaisePropertyChanged(() => this.minAmt);
            }
        }

        /// <summary>
        /// Unlike weekBeginTime above, weekEndTime does not notify, so a bound view will not
        /// refresh when it changes.
        /// </summary>
        public string weekEndTime { get; set; }
        public string deliverAvailable { get; set; }
        private int? oDeliverAddAmt { get; set; }
        public int? deliverAddAmt {
            get { return oDeliverAddAmt; }
            set
            {
                oDeliverAddAmt = value;
                RaisePropertyChanged(() => this.deliverAddAmt);
            }
        }

        /// <summary>
        /// float? rather than int?, so fractional rates are kept; it is null until set.
        /// </summary>
        private float? oSaveRate { get; set; }
        public float? saveRate {
            get { return oSaveRate; }
            set
            {
                oSaveRate = value;
                RaisePropertyChanged(() => this.saveRate);
            }
        }

        private int? oUpDownAmount { get; set; }
        public int? upDownAmount {
            get { return oUpDownAmount; }
            set
            {
                oUpDownAmount = value;
                RaisePropertyChanged(() => this.upDownAmount);
            }
        }

        private int? oQuickCleanAmount { get; set; }
        public int? quickCleanAmount {
            get { return oQuickCleanAmount; }
            set
            {
                oQuickCleanAmount = value;
                RaisePropertyChanged(() => this.quickCleanAmount);
            }
        }

        /// <summary>
        /// Nested MemberVO with no notification; it stays null unless assigned.
        /// </summary>
        public MemberVO member { get; set; }
    }
}
