/*
 * Builds a form POST to a PHP script that sends a push message to one user.
 */
using RestSharp;
using PelnoZa.VO;

namespace PelnoZa.RESTful
{
    public class RESTPushAPI
    {
        /// <summary>
        /// SEND_PUSH already includes the script name, while SendPush's resource is the script name
        /// relative to the client's base URL.
        /// </summary>
        public static readonly string SEND_PUSH = RESTUrls.PHP_REST_URL_BASE + "send_push_message.php";
        public static RestRequest SendPush(string userId, string message, string messageType)
        {
            var request = new RestRequest("send_push_message.php", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddParameter("USER_ID", userId);
            request.AddParameter("MESSAGE", message);
            request.AddParameter("MESSAGE_TYPE", messageType);

            return request;
        }
    }
}
