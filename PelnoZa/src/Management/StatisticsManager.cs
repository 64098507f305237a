/*
 * Fetches sales, order and payment statistics for an agency from the REST service through one
 * lazily created shared instance. Each method builds a request with RESTStatisticsAPI or
 * RESTOrderAPI, runs it on the client for that API's BASE, and returns the result field of the
 * JSON wrapper. Every call overwrites the static LastError with the response error message, so
 * only the latest one is kept. When the body cannot be deserialized the method returns null, and
 * only some methods log the raw content first. The first five queries read the agency number from
 * the logged-in user's info; the rest take it as a parameter.
 */
using System.Collections.Generic;
using PelnoZa.Log;
using PelnoZa.RESTful;
using PelnoZa.VO;
using PelnoZa.Management;

namespace PelnoZa.Management
{
    public class StatisticsManager : RESTManager
    {
        /// <summary>
        /// Private, so the stored message can be read only inside this class.
        /// </summary>
        private static string LastError;

        private static StatisticsManager statisticsManager;
        public static StatisticsManager Instance
        {
            get
            {
                if (statisticsManager == null)
                {
                    statisticsManager = new StatisticsManager();
                }
                return statisticsManager;
            }
        }

        /// <summary>
        /// UserManager.Instance.MemberInfo must be set before this call, because its agencyId is
        /// read here. The start and end date strings are passed on without checks or conversion.
        /// </summary>
        public List<StatisticsVO> GetCategoryStatistics(string startDate, string endDate)
        {
            var request = RESTStatisticsAPI.GetCategoryStatistics(new StatisticsVO
            {
                agencyId = UserManager.Instance.MemberInfo.agencyId,
                startDate = startDate,
                endDate = endDate
            });
            // Data is null when the request failed or the body did not fit StatisticsVOListJson;
            // the raw content is then logged.
            var response = GetClient(RESTStatisticsAPI.BASE).Execute<StatisticsVOListJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }
            return response.Data.result;
        }

        /// <summary>
        /// Same request shape as GetCategoryStatistics, with the category code added to the
        /// StatisticsVO.
        /// </summary>
        public List<StatisticsVO> GetProductyStatistics(string startDate, string endDate, string categoryCode)
        {
            var request = RESTStatisticsAPI.GetProductStatistics(new StatisticsVO
            {
                agencyId = UserManager.Instance.MemberInfo.agencyId,
                category = categoryCode,
                startDate = startDate,
                endDate = endDate
            });
            var response = GetClient(RESTStatisticsAPI.BASE).Execute<StatisticsVOListJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }
            return response.Data.result;
        }

        /// <summary>
        /// The day, month and year queries send the same StatisticsVO fields and differ only in the
        /// RESTStatisticsAPI builder they call. All three log the content and return null when the
        /// body cannot be read.
        /// </summary>
        public List<StatisticsVO> GetDayStatistics(string startDate, string endDate)
        {
            var request = RESTStatisticsAPI.GetDayStatistics(new StatisticsVO
            {
                agencyId = UserManager.Instance.MemberInfo.agencyId,
                startDate = startDate,
                endDate = endDate
            });
            var response = GetClient(RESTStatisticsAPI.BASE).Execute<StatisticsVOListJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }
            return response.Data.result;
        }

        public List<StatisticsVO> GetMonthStatistics(string startDate, string endDate)
        {
            var request = RESTStatisticsAPI.GetMonthStatistics(new StatisticsVO
            {
                agencyId = UserManager.Instance.MemberInfo.agencyId,
                startDate = startDate,
                endDate = endDate
            });
            var response = GetClient(RESTStatisticsAPI.BASE).Execute<StatisticsVOListJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }
            return response.Data.result;
        }

        public List<StatisticsVO> GetYearStatistics(string startDate, string endDate)
        {
            var request = RESTStatisticsAPI.GetYearStatistics(new StatisticsVO
            {
                agencyId = UserManager.Instance.MemberInfo.agencyId,
                startDate = startDate,
                endDate = endDate
            });
            var response = GetClient(RESTStatisticsAPI.BASE).Execute<StatisticsVOListJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }
            return response.Data.result;
        }

        /// <summary>
        /// 지사에 회원들 매출 리스트
        /// </summary>
        /// <param name="agencyId">지사번호</param>
        public List<OrderOrderDetailsVO> GetMembersAtAgencyMember(int agencyId,string status,string searchKeyword)
        {
            // Goes to RESTOrderAPI and its BASE rather than the statistics API; status and keyword
            // are handed to the builder as given.
            var request = RESTOrderAPI.FindOrdersByKeywordAndStatus(agencyId,status,searchKeyword);
            var response = GetClient(RESTOrderAPI.BASE).Execute<OrderOrderDetailsListJson>(request);
            LastError = response.ErrorMessage;
            // These order queries return null on failure without logging the response content.
            if (response.Data == null)
            {
                return null;
            }
            return response.Data.result;
        }

        /// <summary>
        /// 지사에 회원들 매출 리스트_태그
        /// </summary>
        /// <param name="agencyId">지사번호</param>
        public List<OrderOrderDetailsVO> GetMembersAtAgencyMemberWithTag(int agencyId, string searchKeyword)
        {
            // Uses the tag search builder in place of keyword and status, and returns the same
            // order detail list shape.
            var request = RESTOrderAPI.FindOrdersByTag(agencyId, searchKeyword);
            var response = GetClient(RESTOrderAPI.BASE).Execute<OrderOrderDetailsListJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                return null;
            }
            return response.Data.result;
        }

        /// <summary>
        /// 지사에 회원들 매출 리스트(영수증no로 검색) 
        /// </summary>
        /// <param name="agencyId">지사번호</param>
        public List<OrderOrderDetailsVO> GetMembersAtAgencyMemberWithReceipt(int agencyId, string searchKeyword)
        {
            // Uses FindOrdersByReceiptNo, with searchKeyword as its search value.
            var request = RESTOrderAPI.FindOrdersByReceiptNo(agencyId, searchKeyword);
            var response = GetClient(RESTOrderAPI.BASE).Execute<OrderOrderDetailsListJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                return null;
            }
            return response.Data.result;
        }

        /// <summary>
        /// 지사에 용달 판매내역
        /// </summary>
        /// <param name="agencyId">지사번호</param>
        public List<OrderOrderDetailsVO> GetSalesAtAgencyMember(int agencyId)
        {
            // Takes only the agency number; no keyword or status is passed to the builder.
            var request = RESTOrderAPI.FindSalesOrdersByKeywordAndStatus(agencyId);
            var response = GetClient(RESTOrderAPI.BASE).Execute<OrderOrderDetailsListJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                return null;
            }
            return response.Data.result;
        }

        /// <summary>
        /// Returns payment results rather than statistics rows. searchdate and searchText are
        /// forwarded unchanged, and a failure returns null without logging.
        /// </summary>
        public List<PaymentResultVO> GetAgencyPayResult(int agencyId,string searchdate,string searchText)
        {
            var request = RESTStatisticsAPI.FindAgencyPayResult(agencyId, searchdate, searchText);
            var response = GetClient(RESTStatisticsAPI.BASE).Execute<PaymentResultListJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                return null;
            }
            return response.Data.result;
        }

        /// <summary>
        /// Unlike GetDateProducts, no date is sent here, only the agency number.
        /// </summary>
        public List<StatisticsVO> GetSalesProducts(int agencyId)
        {
            var request = RESTStatisticsAPI.GetSalesProducts(agencyId);
            var response = GetClient(RESTStatisticsAPI.BASE).Execute<StatisticsVOListJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                return null;
            }
            return response.Data.result;
        }

        public List<StatisticsVO> GetDateProducts(int agencyId,string date)
        {
            var request = RESTStatisticsAPI.GetDateProducts(agencyId,date);
            var response = GetClient(RESTStatisticsAPI.BASE).Execute<StatisticsVOListJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                return null;
            }
            return response.Data.result;
        }

        /// <summary>
        /// Returns a single AgencyStateVO for the agency and target date, or null when the body
        /// cannot be read.
        /// </summary>
        public AgencyStateVO GetNowDateState(int agencyId, string targetDate)
        {
            var request = RESTStatisticsAPI.GetNowDateState(agencyId, targetDate);
            var response = GetClient(RESTStatisticsAPI.BASE).Execute<AgencyStateVOJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                return null;
            }
            return response.Data.result;
        }

        public AgencyStateVO GetAgencyDateStatistics(AgencyStateVO vo)
        {
            // The caller fills the request's fields in vo, which is passed to the builder whole; a
            // failure is logged and returns null.
            var request = RESTStatisticsAPI.GetAgencyDateStatistics(vo);
            var response = GetClient(RESTStatisticsAPI.BASE).Execute<AgencyStateVOJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }
            return response.Data.result;
        }

        /// <summary>
        /// List form of the agency date state query, keyed by agency number and search date.
        /// </summary>
        public List<AgencyStateVO> GetAgencyDateStatisticsList(int agencyId, string searchDate)
        {
            var request = RESTStatisticsAPI.GetAgencyDateStatisticsList(agencyId, searchDate);
            var response = GetClient(RESTStatisticsAPI.BASE).Execute<AgencyStateVOListJson>(request);
            LastError = response.ErrorMessage;
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }
            return response.Data.result;
        }

        /// <summary>
        /// Static field initializers run before the type is first used, so logger is set before any
        /// method here can log.
        /// </summary>
        private static ILogger logger = new Logger(typeof(StatisticsManager));
    }
}
