/*
 * Holds one statistics row as plain settable properties with no logic, grouped by the statistics
 * they serve. A given result fills only some groups, and the rest keep their default of zero or
 * null.
 */
namespace PelnoZa.VO
{
    public class StatisticsVO
    {
        public int agencyId { get; set; }
        public string category { get; set; }
        public long total { get; set; }
        public int count { get; set; } 
        public string startDate { get; set; }
        public string endDate { get; set; }

        // usertop10
        public string userNm { get; set; }

        // prdtop10
        public string prdNm { get; set; }
        public int prdPc { get; set; }
        public int qty { get; set; }

        // claimrate
        public int prdAddPc { get; set; }
        public int paid { get; set; }

        // claimtop10
        public string prdSttus { get; set; }

        // totalnetworth
        public int sellPc { get; set; }
        public int quickCleanAmount { get; set; }
        public int repairAmount { get; set; }
        /// <summary>
        /// Unlike the other numeric fields, this one can hold null instead of defaulting to zero.
        /// </summary>
        public int? totamt { get; set; }
    }
}
