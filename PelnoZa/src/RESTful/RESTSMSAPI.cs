/*
 * Builds a form POST that asks the server to send one SMS from a sender number to a receiver
 * number.
 */
using RestSharp;
using System.Web;
using PelnoZa.VO;

namespace PelnoZa.RESTful
{
    public class RESTSmsAPI
    {
        public static readonly string BASE = RESTUrls.REST_URL_BASE + "rstf4w";

        public static RestRequest SendSMS(string senderPhoneNumber, string receiverPhoneNumber, string smsContent)
        {
            // The path is relative to BASE, and the three values below go as form fields because
            // this is a POST.
            RestRequest request = new RestRequest("my_send_sms", Method.POST) { 
                DateFormat = RESTUrls.DATE_FORMAT
            };
            request.AddParameter("senderPhoneNumber", senderPhoneNumber); // the caller phone
            request.AddParameter("receiverPhoneNumber", receiverPhoneNumber); // the receiver(target) phone
            request.AddParameter("smsContent", smsContent);

            return request;
        }
    }
}
