/*
 * Board post record holding ids, counters, flag strings, notice-period strings and row-number
 * fields. None of its properties raises change notifications.
 */
using System;

namespace PelnoZa.VO
{
    public class BoardVO
    {
        public string bbsId { get; set; }
        /// <summary>
        /// Nullable ints stay null when absent instead of reading as 0.
        /// </summary>
        public int? nttId { get; set; }
        public string ntcrId { get; set; }
        public int? sortOrdr { get; set; }

        public string ntcrNm { get; set; }
        public string password { get; set; }
        public string nttSj { get; set; }
        public string nttCn { get; set; }
        public int? rdcnt { get; set; }
        public string useAt { get; set; }

        /// <summary>
        /// The notice start and end are strings, so they must be parsed before any date comparison.
        /// </summary>
        public string ntceBgnde { get; set; }
        public string ntceEndde { get; set; }
        public DateTime? frstRegistPnttm { get; set; }
        public DateTime? lastUpdtPnttm { get; set; }
        public string frstRegisterId { get; set; }
        public string frstRegisterName { get; set; }
        public string lastUpdusrId { get; set; }

        public string answerAt { get; set; }
        public int? parntscttNo { get; set; }
        public int? nttNo { get; set; }
        public int? answerLc { get; set; }
        public string atchFileId { get; set; }
        public string noticeAt { get; set; }
        public string othbcAt { get; set; }
        public string ctgryId { get; set; }
        /// <summary>
        /// The row-number fields are non-nullable ints and default to 0.
        /// </summary>
        public int rowNum { get; set; }
        public int startRowNum { get; set; }
        public int endRowNum { get; set; }
    }
}
