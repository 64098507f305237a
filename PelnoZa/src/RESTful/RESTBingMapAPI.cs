/*
 * Builds a Bing Maps REST Locations query as a RestRequest whose resource is already a full
 * address, so it does not depend on a client base URL.
 */
using RestSharp;
using RestSharp.Extensions;
using PelnoZa.VO;

namespace PelnoZa.RESTful {
    public class RESTBingMapAPI
    {
        #region Variables
        private static readonly string BASE = "http://dev.virtualearth.net/REST/v1/";
        private static string key = "YOUR_BING_MAPS_KEY";
        #endregion

        #region GetLocationRequest
        /// <summary>
        /// The search text is URL-encoded before formatting, so a value such as a&amp;b stays
        /// inside the single q parameter.
        /// </summary>
        public static RestRequest FindLocations(string searchText)
        {
            // encode the search text
            string encodedQuery = System.Web.HttpUtility.UrlEncode(searchText);
            
            // find location details
            string requestUrl = string.Format("Locations?q={0}&key={1}", encodedQuery, key);
            return new RestRequest(BASE + requestUrl, Method.GET);
        }
        #endregion
    }
}
