/*
 * Wraps the money book REST calls behind one lazily created shared instance. Each method builds a
 * request with RESTMoneyBookAPI, executes it on the client that the base RESTManager gives for
 * RESTMoneyBookAPI.BASE, and copies the response error message into the static LastError. Write
 * methods return the success flag from the JSON body, or false when the body could not be
 * deserialized. Read methods return the result list, or null when the body could not be
 * deserialized.
 */
using System.Collections.Generic;
using PelnoZa.Log;
using PelnoZa.RESTful;
using PelnoZa.VO;

namespace PelnoZa.Management
{
    public class MoneyBookManager : RESTManager
    {
        /// <summary>
        /// Every call below overwrites this, so it holds only the latest request's error message,
        /// and because it is private it can be read only inside this class.
        /// </summary>
        private static string LastError;

        private static MoneyBookManager moneyBookManager;
        public static MoneyBookManager Instance
        {
            get
            {
                if (moneyBookManager == null)
                {
                    moneyBookManager = new MoneyBookManager();
                }
                return moneyBookManager;
            }
        }

        /// <summary>
        /// 가계부 항목 추가 또는 변경
        /// </summary>
        /// <param name="vo">추가또는 변경할 가계부 항목 정보</param>
        public bool SaveMoneyBookItem(AgencyMoneyBookVO vo)
        {
            var request = RESTMoneyBookAPI.SaveMoneyBookItem(vo);
            var response = GetClient(RESTMoneyBookAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;
            // Data is null when the request failed or the body could not be read as JsonData. The
            // raw content is then logged and false returned, so a false result does not tell a
            // transport failure apart from a failure the server reported.
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }
            return response.Data.success;
        }

        /// <summary>
        /// 가계부 항목을 삭제
        /// </summary>
        /// <param name="idx">삭제하고자 하는 가계부 항목번호</param>
        public bool DeleteMoneyBookItem(int idx)
        {
            var request = RESTMoneyBookAPI.DeleteMoneyBookItem(idx);
            var response = GetClient(RESTMoneyBookAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }
            return response.Data.success;
        }

        /// <summary>
        /// 가계부 항목을 조회
        /// </summary>
        /// <param name="agencyId">지사의 번호</param>
        /// <param name="date">조회 일자</param>
        public List<AgencyMoneyBookVO> GetMoneyBookItems(int agencyId, string date)
        {
            var request = RESTMoneyBookAPI.GetMoneyBookItems(agencyId, date);
            var response = GetClient(RESTMoneyBookAPI.BASE).Execute<AgencyMoneyBookListJson>(request);
            LastError = response.ErrorMessage;
            // Unlike the write methods, read failures are not logged; null is returned, so callers
            // must check for it before using the list.
            if (response.Data == null)
            {
                return null;
            }
            return response.Data.result;
        }

        /// <summary>
        /// 가계부 비용 분류 항목을 조회
        /// </summary>
        /// <param name="agencyId">지사의 번호</param>
        public List<AgencyCostTypeVO> GetCostTypeItems(int agencyId)
        {
            var request = RESTMoneyBookAPI.GetCostTypeItems(agencyId);
            var response = GetClient(RESTMoneyBookAPI.BASE).Execute<AgencyCostTypeListJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                return null;
            }
            return response.Data.result;
        }

        /// <summary>
        /// 가계부 항목 분류를 삭제
        /// </summary>
        /// <param name="agencyId">지사의 번호</param>
        public bool DeleteCostTypeItems(int agencyId)
        {
            // This request is built from the agency number alone.
            var request = RESTMoneyBookAPI.DeleteCostTypeItems(agencyId);
            var response = GetClient(RESTMoneyBookAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }
            return response.Data.success;
        }

        /// <summary>
        /// 가계부 항목 분류를 추가
        /// </summary>
        /// <param name="items">추가하고자 하는 리스트</param>
        public bool InsertCostTypeItems(List<AgencyCostTypeVO> items)
        {
            // The whole list goes out in one request and comes back as one success flag, not a
            // result per item.
            var request = RESTMoneyBookAPI.InsertCostTypeItems(items);
            var response = GetClient(RESTMoneyBookAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }
            return response.Data.success;
        }

        private static ILogger logger = new Logger(typeof(MoneyBookManager));
    }
}
