/*
 * Builds the single GET request for the presentCondition service's category list, relative to
 * BASE.
 */
using RestSharp;
using PelnoZa.VO;

namespace PelnoZa.RESTful
{
    public class RESTPresentConditionAPI
    {
        public static readonly string BASE = RESTUrls.REST_URL_BASE + "presentCondition";

        public static RestRequest GetCategory()
        {
            // With no placeholders, string.Format returns category as is.
            return new RestRequest(string.Format("category", new object[] {}), Method.GET)
            {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }
    }
}
