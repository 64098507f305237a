/*
 * Builds GET requests for the board service's agency notices: a page of the list, the list's total
 * count and one notice by id, all relative to BASE.
 */
using RestSharp;
using System.Web;
using PelnoZa.VO;

namespace PelnoZa.RESTful
{
    public class RESTBoardAPI 
    {
        public static readonly string BASE = RESTUrls.REST_URL_BASE + "board";

        /// <summary>
        /// Both row numbers go into the path, so 1 and 20 give agency/notice/start/1/end/20.
        /// </summary>
        public static RestRequest GetNoticeList(int startRowNum, int endRowNum) {
            return new RestRequest(string.Format("agency/notice/start/{0}/end/{1}", startRowNum, endRowNum), Method.GET) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }

        public static RestRequest GetNoticeListCount()
        {
            return new RestRequest("agency/notice/count", Method.GET)
            {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }

        public static RestRequest GetNotice(int nttId)
        {
            return new RestRequest(string.Format("agency/notice/{0}", nttId), Method.GET)
            {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }
    }
}
