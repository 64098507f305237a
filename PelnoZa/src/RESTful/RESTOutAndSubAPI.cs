/*
 * Holds only the base URL for the OutAndSub service.
 */
using System.Web;
using RestSharp;
using PelnoZa.VO;

namespace PelnoZa.RESTful
{
    public class RESTOutAndSubAPI
    {
        public static readonly string BASE = RESTUrls.REST_URL_BASE + "OutAndSub";
    }
}
