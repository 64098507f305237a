/*
 * Builds RestRequests for the payment service: recording payment requests and results, reading
 * them back by order key, adjusting user points and prepaid balances, marking orders paid, and
 * begin and end transaction calls. JSON bodies carry whole value objects, while the calls taking
 * single values use AddParameter, which RestSharp sends as form fields on POST. Paths are relative
 * to the client's base URL, such as BASE.
 */
using RestSharp;
using System.Web;
using PelnoZa.VO;

namespace PelnoZa.RESTful
{
    public class RESTPaymentAPI
    {
        public static readonly string BASE = RESTUrls.REST_URL_BASE + "payment";

        #region GetTodayTotalAmount
        public static RestRequest GetTodayTotalAmount(int agencyId)
        {
            // agencyId is concatenated into the path, so 12 gives agency/12/today_total_amount.
            return new RestRequest("agency/"+ agencyId +"/today_total_amount", Method.GET) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }
        #endregion

        #region AddPaymentRequest
        /// <summary>
        /// Sends the whole PaymentRequestVO as JSON; GetPaymentRequest reads one back by its
        /// psitnId and orderSn.
        /// </summary>
        public static RestRequest AddPaymentRequest(PaymentRequestVO payRequest)
        {
            var request = new RestRequest("agency/add/payment/request", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(payRequest);
            return request;
        }
        #endregion

        #region AddPaymentResult
        public static RestRequest AddPaymentResult(PaymentResultVO payResult)
        {
            var request = new RestRequest("agency/add/payment/result", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(payResult);
            return request;
        }
        #endregion

        #region GetPaymentRequest
        /// <summary>
        /// The order's key (psitnId, orderSn) goes as GET parameters, i.e. in the query string.
        /// </summary>
        public static RestRequest GetPaymentRequest(PaymentRequestVO payRequest)
        {
            var request = new RestRequest("agency/payment/request", Method.GET) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddParameter("psitnId", payRequest.psitnId);
            request.AddParameter("orderSn", payRequest.orderSn);
            return request;
        }
        #endregion 

        #region GetPaymentResult
        /// <summary>
        /// Takes a PaymentRequestVO, not a PaymentResultVO; only its psitnId and orderSn are read,
        /// and they go in the query string as in GetPaymentRequest.
        /// </summary>
        public static RestRequest GetPaymentResult(PaymentRequestVO payRequest)
        {
            var request = new RestRequest("agency/payment/result", Method.GET) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddParameter("psitnId", payRequest.psitnId);
            request.AddParameter("orderSn", payRequest.orderSn);
            return request;
        }
        #endregion 

        #region AddUserPointLog
        public static RestRequest AddUserPointLog(PointLogVO pointLog)
        {
            var request = new RestRequest("agency/user/point/log", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(pointLog);
            return request;
        }
        #endregion

        #region UpdateUserPoint
        /// <summary>
        /// Posts agencyId, userId and amount as form fields; the key amount differs from payAmount
        /// in UpdatePrePaid and paidAmount in the order updates, so each key has to match its own
        /// endpoint.
        /// </summary>
        public static RestRequest UpdateUserPoint(int agencyId, string userId, int amount)
        {
            var request = new RestRequest("agency/user/point/update", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddParameter("agencyId", agencyId);
            request.AddParameter("userId", userId);
            request.AddParameter("amount", amount);

            return request;
        }
        #endregion

        #region BeginTransaction
        /// <summary>
        /// Carries no body or parameters; only its path tells it apart from EndTransaction.
        /// </summary>
        public static RestRequest BeginTransaction()
        {
            return new RestRequest("agency/payment/transaction/begin", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }
        #endregion

        #region EndTransaction
        public static RestRequest EndTransaction()
        {
            return new RestRequest("agency/payment/transaction/end", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
        }
        #endregion

        #region UpdateOrderPaid
        /// <summary>
        /// The wire names differ from the argument names: orderSn is sent as sn and purchaseType as
        /// type, alongside paidAmount.
        /// </summary>
        public static RestRequest UpdateOrderPaid(int? orderSn, string purchaseType, int paidAmount)
        {
            var request = new RestRequest("/agency/order/paid/update", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
            request.AddParameter("sn", orderSn);
            request.AddParameter("type", purchaseType);
            request.AddParameter("paidAmount", paidAmount);

            return request;
        }
        #endregion

        #region UpdateOrderPrePaid
        /// <summary>
        /// Like UpdateOrderPaid but without a purchase type; orderSn again goes out as sn.
        /// </summary>
        public static RestRequest UpdateOrderPrePaid(int? orderSn, int paidAmount)
        {
            var request = new RestRequest("/agency/order/prepaid/update", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };
            request.AddParameter("sn", orderSn);
            request.AddParameter("paidAmount", paidAmount);

            return request;
        }
        #endregion

        #region UpdatePrePaid
        /// <summary>
        /// Sends the prepaid change as the form field payAmount together with agencyId and userId.
        /// </summary>
        public static RestRequest UpdatePrePaid(int agencyId, string userId, int payAmount)
        {
            var request = new RestRequest("/agency/user/prepaid", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddParameter("agencyId", agencyId);
            request.AddParameter("userId", userId);
            request.AddParameter("payAmount", payAmount);

            return request;
        }
        #endregion

        #region TotalPaymentProcess
        /// <summary>
        /// Posts a whole PaymentVO to agency/add/payment, the parent of the separate
        /// add/payment/request and add/payment/result paths, in one request.
        /// </summary>
        public static RestRequest TotalPaymentProcess(PaymentVO payment)
        {
            var request = new RestRequest("agency/add/payment", Method.POST) {
                DateFormat = RESTUrls.DATE_FORMAT
            };

            request.AddJsonBody(payment);
            return request;
        }
        #endregion
    }
}
