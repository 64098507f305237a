/*
 * Builds RestRequests for the statistics service. Five requests post a StatisticsVO as JSON and
 * differ only by path (category, product, day, month, year); the agency requests either post an
 * AgencyStateVO, send agency ids and date strings as form fields, or put them in GET paths. Dates
 * are passed as strings the caller formats, so DateFormat affects only how response dates are
 * parsed.
 */
using RestSharp;
using System.Web;
using PelnoZa.VO;

namespace PelnoZa.RESTful
{
    public class RESTStatisticsAPI
    {
        public static readonly string BASE = RESTUrls.REST_URL_BASE + "stat";

        #region GetCategoryStatistics
        /// <summary>
        /// category, product, day, month and year share this shape; adding another granularity
        /// means one more method with its own path.
        /// </summary>
        public static RestRequest GetCategoryStatistics(StatisticsVO vo)
        {
            var request = new RestRequest("category", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(vo);
            return request;
        }
        #endregion

        #region GetProductStatistics
        public static RestRequest GetProductStatistics(StatisticsVO vo)
        {
            var request = new RestRequest("product", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(vo);
            return request;
        }
        #endregion
    
        #region GetDayStatistics
        public static RestRequest GetDayStatistics(StatisticsVO vo)
        {
            var request = new RestRequest("day", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(vo);
            return request;
        }
        #endregion

        #region GetMonthStatistics
        public static RestRequest GetMonthStatistics(StatisticsVO vo)
        {
            var request = new RestRequest("month", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(vo);
            return request;
        }
        #endregion

        #region GetYearStatistics
        public static RestRequest GetYearStatistics(StatisticsVO vo)
        {
            var request = new RestRequest("year", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(vo);
            return request;
        }
        #endregion

        #region GetAgencyDateStatisticsList
        /// <summary>
        /// Sends the form fields agencyId and searchdate, the second key all lowercase; DateFormat
        /// is set after them, which is equivalent to the initializer used elsewhere.
        /// </summary>
        public static RestRequest GetAgencyDateStatisticsList(int agencyId, string searchdate) {
            var request = new RestRequest("agency/dates", Method.POST);
            request.AddParameter("agencyId", agencyId);
            request.AddParameter("searchdate", searchdate);

            request.DateFormat = RESTUrls.DATE_FORMAT;
            return request;
        }
        #endregion

        #region GetAgencyDateStatistics
        /// <summary>
        /// Unlike the list request, a single date's figures are requested by posting an
        /// AgencyStateVO as JSON.
        /// </summary>
        public static RestRequest GetAgencyDateStatistics(AgencyStateVO vo) {
            var request = new RestRequest("agency/date", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(vo);
            return request;
        }
        #endregion

        #region GetMemberAtAgencyMember
        /// <summary>
        /// agencyId is concatenated into the path, so 5 gives agency/5/members.
        /// </summary>
        public static RestRequest GetMembersAtAgencyMember(int agencyId) {
            return new RestRequest("agency/" + agencyId + "/members", Method.GET) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }
        #endregion

        #region GetSalesProducts
        /// <summary>
        /// Same shape as GetMembersAtAgencyMember, with sales as the last segment.
        /// </summary>
        public static RestRequest GetSalesProducts(int agencyId)
        {
            return new RestRequest("agency/" + agencyId + "/sales", Method.GET) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }
        #endregion

        #region GetDateProducts
        /// <summary>
        /// Uses the key date, where the agency date list and pay result lookups use searchdate.
        /// </summary>
        public static RestRequest GetDateProducts(int agencyId, string date) {
            RestRequest request = new RestRequest("agency/date/products", Method.POST);
            request.AddParameter("agencyId", agencyId);
            request.AddParameter("date", date);

            request.DateFormat = RESTUrls.DATE_FORMAT;

            return request;
        }
        #endregion

        #region FindAgencyPayResult
        /// <summary>
        /// Posts three form fields; the search text is the only free-text value among the
        /// statistics requests.
        /// </summary>
        public static RestRequest FindAgencyPayResult(int agencyId, string searchdate, string searchText)
        {
            RestRequest request = new RestRequest("agency/date/result", Method.POST);
            request.AddParameter("agencyId", agencyId);
            request.AddParameter("searchdate", searchdate);
            request.AddParameter("searchText", searchText);

            request.DateFormat = RESTUrls.DATE_FORMAT;

            return request;
        }
        #endregion

        #region GetNowDateState
        /// <summary>
        /// Both values go into the path as given, so agency 3 with target date D gives
        /// agency/3/now/state/D.
        /// </summary>
        public static RestRequest GetNowDateState(int agencyId, string targetDate) {
            return new RestRequest(string.Format("agency/{0}/now/state/{1}",
                                        agencyId,
                                        targetDate), Method.GET) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }
        #endregion
    }
}
