/*
 * Builds RestRequests for the money book service: saving and deleting single entries, fetching one
 * agency's entries for a date, and reading, bulk inserting and bulk deleting an agency's cost
 * types. Entries and cost type lists travel as JSON bodies, while lookups pass ids in the path or
 * as form fields. Each request sets DateFormat, which RestSharp's deserializers use when parsing
 * dates in the response.
 */
using RestSharp;
using System.Collections.Generic;
using System.Web;
using PelnoZa.VO;

namespace PelnoZa.RESTful {
    public class RESTMoneyBookAPI {
        public static readonly string BASE = RESTUrls.REST_URL_BASE + "moneybook";

        #region SaveMoneyBookItem
        public static RestRequest SaveMoneyBookItem(AgencyMoneyBookVO vo) {
            // string.Format with no placeholders and an empty argument array returns the path
            // unchanged.
            RestRequest request = new RestRequest(string.Format("agency/moneybook", new object[] { }), Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(vo);
            return request;
        }
        #endregion

        #region DeleteMoneyBookItem
        public static RestRequest DeleteMoneyBookItem(int idx) {
            return new RestRequest(string.Format("agency/moneybook/{0}", idx), Method.DELETE) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }
        #endregion

        #region GetMoneyBookItems
        /// <summary>
        /// This lookup is a POST, so AddParameter sends agencyId and date as form fields in the
        /// body, not in the query string; date goes out as the caller's string and DateFormat does
        /// not touch it.
        /// </summary>
        public static RestRequest GetMoneyBookItems(int agencyId, string date) {
            RestRequest request = new RestRequest(string.Format("agency/get/items", new object[] { }), Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
            request.AddParameter("agencyId", agencyId);
            request.AddParameter("date", date);

            return request;
        }
        #endregion

        #region GetCostTypeItems
        public static RestRequest GetCostTypeItems(int agencyId) {
            return new RestRequest(string.Format("agency/{0}/costtypes", agencyId), Method.GET) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }
        #endregion

        #region InsertCostTypeItems
        public static RestRequest InsertCostTypeItems(List<AgencyCostTypeVO> items) {
            RestRequest request = new RestRequest(string.Format("agency/costtype/items", new object[] { }), Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(items);

            return request;
        }
        #endregion

        #region DeleteCostTypeItems
        /// <summary>
        /// The path carries the agency id, not an item id, unlike DeleteMoneyBookItem.
        /// </summary>
        public static RestRequest DeleteCostTypeItems(int agencyId) {
            return new RestRequest(string.Format("agency/costtype/items/{0}", agencyId), Method.DELETE) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }
        #endregion
    }
}
