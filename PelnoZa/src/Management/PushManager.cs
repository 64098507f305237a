/*
 * Sends push notifications through a REST endpoint and reports the outcome as a boolean, keeping
 * the last transport error in a shared static field. One lazily created instance is reached
 * through Instance. SendPush builds the request with the push API helper, runs it on the client
 * for the PHP base URL, and reads the JSON reply. The class also holds message templates with
 * string.Format placeholders and string keys for message types.
 */
using log4net;
using RestSharp;
using RestSharp.Serialization.Json;
using PelnoZa.Log;
using PelnoZa.VO;

namespace PelnoZa.Management {
    class PushManager : RESTful.RESTManager {

        private static ILogger logger = new Logger(typeof(PushManager));

        /// <summary>
        /// Static, so every caller shares it, and each SendPush call overwrites it whether or not
        /// that call failed.
        /// </summary>
        public static string LastError;

        static PushManager pushManager = null;

        /// <summary>
        /// Creates the instance on first access and returns that same instance afterwards.
        /// </summary>
        public static PushManager Instance {

            get {

                if (pushManager == null) {
                    pushManager = new PushManager();
                }
                return pushManager;
            }
        }

        public bool SendPush(string userId, string message, string messageType) {
            RestRequest pushRequest = RESTful.RESTPushAPI.SendPush(userId, message, messageType);
            IRestResponse response = GetClient(RESTful.RESTUrls.PHP_REST_URL_BASE).Execute(pushRequest);

            LastError = response.ErrorMessage;

            PhpJsonData poJsonData;
            try {
                // Any deserialization failure, such as a non-JSON body from a failed request,
                // becomes false here instead of an exception.
                poJsonData = new JsonDeserializer().Deserialize<PhpJsonData>(response);
            } catch (System.Exception) {
                return false;
            }
            // The server signals success with result 0, so any other code or an empty reply gives
            // false.
            if(poJsonData != null && poJsonData.result == 0) {
                return true;
            }
            return false;
        }
        #region SMS Content
        /// <summary>
        /// Templates take positional string.Format arguments: the collect-order one has five slots
        /// ({0} to {4}) and the completion ones six. The receipt number {4} is inserted as given,
        /// unlike the zero-padded SMS versions.
        /// </summary>
        public static string PUSH_COLLEC_CALL = "'{0}'에 {1}님의 {2} 부로 수거신청 접수되었습니다.\n신청날짜:{3}\n감사합니다.";
        public static string PUSH_COLLEC_ORDER = "'{0}'에 {1}의 세탁물 {2}점이 {3} 부로 수거신청 접수되었습니다.\n신청날짜:{4}\n감사합니다.";

        public static string PUSH_COLLECTDONE_PRE_PAID = "'{0}'에 {1}님의 세탁물 {2}점이 {3} 부로 접수되었습니다.\n인수증번호:{4}\n선불요금:{5}원\n감사합니다.";
        public static string PUSH_COLLECTDONE_NOT_PAID = "'{0}'에 {1}님의 세탁물 {2}점이 {3} 부로 접수되었습니다.\n인수증번호:{4}\n후불요금:{5}원\n감사합니다.";
        public static string PUSH_CLEANINGDONE_PRE_PAID = "'{0}'에 맡겨주신 {1}님의 세탁물 {2}점이 {3} 부로 세탁완료 되었습니다.\n인수증번호:{4}\n선불요금:{5}원\n감사합니다.";
        public static string PUSH_CLEANINGDONE_NOT_PAID = "'{0}'에 맡겨주신 {1}님의 세탁물 {2}점이 {3} 부로 세탁완료 되었습니다.\n인수증번호:{4}\n후불요금:{5}원\n감사합니다.";
        public static string PUSH_DELIVERTY_CALL = "'{0}'에 {1}님의 {2} 부로 배달신청 접수되었습니다.\n신청날짜:{3}\n감사합니다.";

        /// <summary>
        /// The type keys are readonly, while the templates above remain assignable.
        /// </summary>
        public static readonly string TYPE_COLLECT_DONE = "collectdone";
        public static readonly string TYPE_CLEANING = "cleaning";
        public static readonly string TYPE_CLEANING_DONE = "cleaningdone";
        public static readonly string TYPE_DELIVERY = "delivery";
        public static readonly string TYPE_DELIVERY_DONE = "deliverydone";
        public static readonly string TYPE_NOTICE = "notice";
        public static readonly string TYPE_QUESTION = "question";
        #endregion
    }
}
