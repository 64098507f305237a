/*
 * Sends SMS messages through a REST API and stores a list of SMS settings as JSON in the
 * application settings. SendSMS runs the request built by the SMS API helper and lets RestSharp
 * map the reply to JsonData, returning its success flag. The latest transport error goes into a
 * static field shared by all callers. Save and GetSMSInfos form a round trip: Save serializes the
 * list into Settings.Default.SMSInfo, and GetSMSInfos parses it back.
 */
using log4net;
using RestSharp;
using RestSharp.Serialization.Json;
using RestSharp.Serializers;
using System;
using System.Collections.Generic;
using PelnoZa.Log;
using PelnoZa.Properties;
using PelnoZa.RESTful;
using PelnoZa.VO;

namespace PelnoZa.Management {

    class SmsManager : RESTManager {

        private static ILogger logger = new Logger(typeof(SmsManager));

        public static string LastError;

        static SmsManager smsManager = null;

        /// <summary>
        /// Created lazily, so the first access constructs the instance and later accesses return
        /// it.
        /// </summary>
        public static SmsManager Instance {

            get {

                if (smsManager == null) {
                    smsManager = new SmsManager();
                }
                return smsManager;
            }
        }

        public bool SendSMS(string senderPhoneNumber, string receiverPhoneNumber, string smsContent) {
            RestRequest smsRequest = RESTSmsAPI.SendSMS(senderPhoneNumber, receiverPhoneNumber, smsContent);
            IRestResponse<JsonData> response = GetClient(RESTSmsAPI.BASE).Execute<JsonData>(smsRequest);

            LastError = response.ErrorMessage;

            // Data is null when the body could not be mapped to JsonData, so the raw content is
            // logged at debug level to show what the server sent.
            if(response.Data == null) {
                logger.Debug(response.Content);
                return false;
            }
            return response.Data.success;
        }

        public List<SMSVO> GetSMSInfos() {
            // Holds the JSON written by Save.
            String smsJsonString = Settings.Default.SMSInfo;

            // An unset or whitespace-only setting yields an empty list rather than a parse error,
            // so callers can iterate the result directly.
            if(string.IsNullOrWhiteSpace(smsJsonString)) {
                return new List<SMSVO>();
            }
            // JsonDeserializer reads from a response object, so the stored string is wrapped in an
            // otherwise empty RestResponse.
            RestResponse restResponse = new RestResponse();
            restResponse.Content = smsJsonString;

            List<SMSVO> smvoList = new JsonDeserializer().Deserialize<List<SMSVO>>(restResponse);
            return smvoList;
        }

        /// <summary>
        /// Replaces the stored value as a whole. An empty list still serializes to [], which
        /// GetSMSInfos parses back as an empty list.
        /// </summary>
        public void Save(List<SMSVO> smsList) {
            var json = new JsonSerializer().Serialize(smsList);
            Settings.Default.SMSInfo = json;
        }

        #region SMS Content
        public static string SMS_WELCOME_JOIN = "{0}님은 '{1}'에 가입되셨습니다. 좋은 서비스로 보답하겠습니다. 감사합니다.";
        public static string SMS_COLLEC_CALL = "'{0}'에 {1}님의 {2} 부로 수거신청 접수되었습니다.\n신청날짜:{3}\n감사합니다.";
        public static string SMS_COLLEC_ORDER = "'{0}'에 {1}의 세탁물 {2}점이 {3} 부로 수거신청 접수되었습니다.\n신청날짜:{4}\n감사합니다.";
        
        /// <summary>
        /// {4:00000} pads an integer receipt number to five digits, so 42 becomes 00042, while
        /// larger numbers keep all their digits.
        /// </summary>
        public static string SMS_COLLECTDONE_PRE_PAID = "'{0}'에 {1}님의 세탁물 {2}점이 {3} 부로 접수되었습니다.\n인수증번호:{4:00000}\n선불요금:{5}원\n감사합니다.";
        public static string SMS_COLLECTDONE_NOT_PAID = "'{0}'에 {1}님의 세탁물 {2}점이 {3} 부로 접수되었습니다.\n인수증번호:{4:00000}\n후불요금:{5}원\n감사합니다.";
        public static string SMS_CLEANINGDONE_PRE_PAID = "'{0}'에 맡겨주신 {1}님의 세탁물 {2}점이 {3} 부로 세탁완료 되었습니다.\n인수증번호:{4:00000}\n선불요금:{5}원\n감사합니다.";
        public static string SMS_CLEANINGDONE_NOT_PAID = "'{0}'에 맡겨주신 {1}님의 세탁물 {2}점이 {3} 부로 세탁완료 되었습니다.\n인수증번호:{4:00000}\n후불요금:{5}원\n감사합니다.";
        public static string SMS_DELIVERTY_CALL = "'{0}'에 {1}님의 {2} 부로 배달신청 접수되었습니다.\n신청날짜:{3}\n감사합니다.";

        /// <summary>
        /// Tokens written as #{...} mark where a name, customer phone number, receipt number or
        /// time goes in message text.
        /// </summary>
        public static readonly string TEMPLATE_USER_NAME = "#{이름}";
        public static readonly string TEMPLATE_USER_ID = "#{고객전화번호}";
        public static readonly string TEMPLATE_RECEIPT_NO = "#{인수증번호}";
        public static readonly string TEMPLATE_DATE = "#{시간}";
        #endregion
    }
}
