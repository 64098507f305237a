/*
 * Builds RestRequests for the product service: listing an agency's products, categories and
 * favorites, adding, updating and deleting products, counting orders of a product, and listing,
 * adding and removing repair items. Lookups put ids in the path, and several GETs also repeat
 * agencyId as a query parameter; changes send the value object as a JSON body, including on
 * DELETE. The repair item requests set no DateFormat, so their responses are parsed with
 * RestSharp's default date handling.
 */
using RestSharp;
using System.Web;
using PelnoZa.VO;

namespace PelnoZa.RESTful
{
    public class RESTProductAPI
    {
        public static readonly string BASE = RESTUrls.REST_URL_BASE + "product";

        #region GetAll
        public static RestRequest GetAll(int agencyId)
        {
            // agencyId appears twice, in the path and, because this is a GET, as a query
            // parameter, so 7 gives agency/7/getall?agencyId=7.
            RestRequest request = new RestRequest(string.Format("agency/{0}/getall", agencyId), Method.GET) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddParameter("agencyId", agencyId);

            return request;
        }
        #endregion

        #region GetAllCategories
        public static RestRequest GetAllCategories()
        {
            return new RestRequest(string.Format("/agency/category", new object[] { }), Method.GET) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }
        #endregion

        #region GetFavorites
        public static RestRequest GetFavorites(int agencyId)
        {
            RestRequest request = new RestRequest(string.Format("agency/{0}/favorites", agencyId), Method.GET) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddParameter("agencyId", agencyId);

            return request;
        }
        #endregion

        #region GetMemFavorites
        public static RestRequest GetMemFavorites(int agencyId, string userId)
        {
            // userId is formatted into the path as the second segment, while only agencyId is
            // added as a query parameter; agency 7 and user u1 give
            // agency/7/u1/favorites?agencyId=7.
            RestRequest request = new RestRequest(string.Format("agency/{0}/{1}/favorites", agencyId, userId), Method.GET) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddParameter("agencyId", agencyId);

            return request;
        }
        #endregion

        #region AddProduct
        public static RestRequest AddProduct(AgencyProductVO product)
        {
            var request = new RestRequest("agency/product/add", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(product);
            return request;
        }
        #endregion

        #region UpdateProduct
        public static RestRequest UpdateProduct(AgencyProductVO product)
        {
            var request = new RestRequest("agency/product/update", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(product);
            return request;
        }
        #endregion

        #region RemoveProduct
        /// <summary>
        /// The path names no id, so the product travels only in the JSON body of this DELETE.
        /// </summary>
        public static RestRequest RemoveProduct(AgencyProductVO product)
        {
            var request = new RestRequest("agency/product/delete", Method.DELETE) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(product);
            return request;
        }
        #endregion

        #region GetOrderProductCount
        /// <summary>
        /// Sent as POST with the whole product as a JSON body, not as path or query values.
        /// </summary>
        public static RestRequest GetOrderProductCount(AgencyProductVO product)
        {
            var request = new RestRequest("agency/product/order/count", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(product);
            return request;
        }
        #endregion

        #region GetRepairItems
        public static RestRequest GetRepairItems(int agencyId)
        {
            return new RestRequest(string.Format("agency/repair_item/list/{0}", agencyId), Method.GET);
        }
        #endregion

        #region InsertRepairItem
        public static RestRequest InsertRepairItem(RepairItemVO item)
        {
            var request = new RestRequest("agency/repair_item", Method.POST);

            request.AddJsonBody(item);
            return request;
        }
        #endregion

        #region RemoveRepairItem
        /// <summary>
        /// Shares agency/repair_item with InsertRepairItem; only the HTTP method, DELETE instead of
        /// POST, tells them apart.
        /// </summary>
        public static RestRequest RemoveRepairItem(RepairItemVO item)
        {
            var request = new RestRequest("agency/repair_item", Method.DELETE);

            request.AddJsonBody(item);
            return request;
        }
        #endregion
    }
}
