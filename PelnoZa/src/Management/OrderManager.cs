/*
 * Wraps the server's order endpoints and sends the customer messages that follow order steps. Each
 * lookup or update asks RESTOrderAPI for a request and runs it through the client from
 * GetClient(RESTOrderAPI.BASE). RestSharp deserializes the body into a wrapper type, the transport
 * error is stored in the static LastError, and the wrapper's result or success flag is handed
 * back. A body that does not deserialize yields null or false instead, usually after the raw
 * content is logged. The messaging methods build text from the order and from the signed-in agency
 * held by UserManager, then pass it to SmsManager and PushManager. A static observable list tracks
 * order-entry popups that are still open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelnoZa.VO;

using PelnoZa.RESTful;
using PelnoZa.Log;
using RestSharp;
using System.Collections.ObjectModel;
using PelnoZa.View.Popup;

namespace PelnoZa.Management
{
    /// <summary>
    /// A failed request shows up as a null or false return rather than an exception from these
    /// methods, and LastError then holds RestSharp's error text for it.
    /// </summary>
    public class OrderManager : RESTManager
    {
        /// <summary>
        /// Written by every request method, whether the call succeeds or not, so it only ever
        /// describes the most recent call. Read it right after the call whose failure it should
        /// explain, because any later call replaces it.
        /// </summary>
        public static string LastError;

        /// <summary>
        /// Failed calls log the raw response body here. AddOrder, UpdateOrder,
        /// UpdateOrderPurchaseType and DeleteOrderDetail log at Error level. DeleteOrder does not
        /// log at all, and every other request method logs at Debug.
        /// </summary>
        private static ILogger logger = new Logger(typeof(OrderManager));

        #region SingleTon
        /// <summary>
        /// Stays null until the first read of Instance, then keeps the same object for the rest of
        /// the process.
        /// </summary>
        private static OrderManager orderManager = null;
        public OrderManager() { }
        /// <summary>
        /// Creates the manager on first use; every later read returns that same object, so all
        /// callers share LastError and the pending-popup list through it.
        /// </summary>
        public static OrderManager Instance
        {
            get
            {
                if (orderManager == null)
                {
                    orderManager = new OrderManager();
                }
                return orderManager;
            }
        }
        #endregion

        /// <summary>
        /// Holds the order-entry popups that are still open. Items are compared by reference on
        /// removal, so the same popup instance must be passed to add and remove. The list lives in
        /// a nested class rather than in a field of OrderManager, so that OrderManager loads where
        /// WPF is absent (its popups are Windows); Instance is the only OrderManager made.
        /// </summary>
        static class PendingOrderList
        {
            internal static readonly ObservableCollection<AddOrderPopup> Items = new ObservableCollection<AddOrderPopup>();
        }

        #region Properties
        /// <summary>
        /// Returns the static collection itself, not a copy. A view bound to it therefore sees
        /// AddPendingOrder and RemovePendingOrder through ObservableCollection's change
        /// notifications.
        /// </summary>
        public ObservableCollection<AddOrderPopup> PendingOrders
        {
            get
            {
                return PendingOrderList.Items;
            }
        }


        /// <summary>
        /// Duplicates are allowed. Adding the same popup twice leaves two entries, and one
        /// RemovePendingOrder call removes only the first of them.
        /// </summary>
        public void AddPendingOrder(AddOrderPopup orderPopup)
        {
            PendingOrderList.Items.Add(orderPopup);
        }

        /// <summary>
        /// A popup that is not in the list is ignored; Remove then returns false, and this method
        /// discards that result.
        /// </summary>
        public void RemovePendingOrder(AddOrderPopup orderPopup)
        {
            PendingOrderList.Items.Remove(orderPopup);
        }
        #endregion

        #region 신규고객 주문 조회

        /// <summary>
        /// 주문을 조회한다.
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        public OrderOrderDetailsVO FindOrder(int agencyId, int sn)
        {
            // Building the request is left to RESTOrderAPI; this method only sends it and unwraps
            // the single-order response.
            RestRequest request = RESTOrderAPI.FindOrder(agencyId, sn);
            // Execute<T> sends synchronously and deserializes the body into T, so the calling
            // thread waits for the server's reply.
            RestSharp.IRestResponse<OrderOrderDetailsJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<OrderOrderDetailsJson>(request);
            LastError = response.ErrorMessage;

            // Data is null when the request failed or the body did not fit the wrapper. The raw
            // body goes to the log and the caller gets null, with any transport error left in
            // LastError.
            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            // The wrapper's result can itself be null if the server sent none, so a null return
            // does not by itself prove the request failed.
            return response.Data.result;
        }


        #endregion

        #region 회원 주문 조회

        /// <summary>
        /// 회원 주문 조회
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="searchKeyword"></param>
        /// <returns></returns>
        public List<MemberOrdersVO> FindMemberOrderByKeyword(int agencyId, string searchKeyword)
        {
            // Same send-and-unwrap path as FindOrder, but the body is a list wrapper. An empty
            // list means the server matched nothing, while null means there was no usable
            // response.
            RestRequest request = RESTOrderAPI.FindMemberOrderByKeyword(agencyId, searchKeyword);
            RestSharp.IRestResponse<MemberOrdersListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<MemberOrdersListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        /// <summary>
        /// 태그(무게)로 주문 조회
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="searchKeyword"></param>
        /// <returns></returns>
        public List<OrderOrderDetailsVO> FindOrdersByTag(int agencyId, string searchKeyword)
        {
            // searchKeyword is forwarded unchanged; how it is matched is decided by the server.
            RestRequest request = RESTOrderAPI.FindOrdersByTag(agencyId, searchKeyword);
            RestSharp.IRestResponse<OrderOrderDetailsListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<OrderOrderDetailsListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        /// <summary>
        /// 인수증 번호로 주문 조회
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="searchKeyword"></param>
        /// <returns></returns>
        public List<OrderOrderDetailsVO> FindOrdersByReceiptNo(int agencyId, string searchKeyword)
        {
            // Same list pattern as FindOrdersByTag, with the keyword forwarded as given.
            RestRequest request = RESTOrderAPI.FindOrdersByReceiptNo(agencyId, searchKeyword);
            RestSharp.IRestResponse<OrderOrderDetailsListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<OrderOrderDetailsListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        /// <summary>
        /// 상태별 고객아이디로 주문 조회
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="orderSttu"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<OrderOrderDetailsVO> FindOrdersByUserIdAndStatus(int agencyId, string orderSttu, string userId)
        {
            // orderSttu and userId are forwarded as given; a null or empty value is not checked
            // here.
            RestRequest request = RESTOrderAPI.FindOrdersByUserIdAndStatus(agencyId, orderSttu, userId);
            RestSharp.IRestResponse<OrderOrderDetailsListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<OrderOrderDetailsListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }


        /// <summary>
        /// 상태별 회원아이디로 주문 조회
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="orderSttu"></param>
        /// <param name="searchKeyword"></param>
        /// <returns></returns>
        public List<OrderOrderDetailsVO> FindOrdersByKeywordAndStatus(int agencyId, string orderSttu, string searchKeyword)
        {
            // Same as FindOrdersByUserIdAndStatus except that the third value is a search keyword
            // rather than a user id.
            RestRequest request = RESTOrderAPI.FindOrdersByKeywordAndStatus(agencyId, orderSttu, searchKeyword);
            RestSharp.IRestResponse<OrderOrderDetailsListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<OrderOrderDetailsListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        #endregion

        #region 회원 주문 달력 관련 조회

        /// <summary>
        /// 회원 주문 조회
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public List<MemberOrdersVO> FindMemberOrderByDate(int agencyId, string date)
        {
            // date is a string passed through unchanged, so its format must already match what the
            // server expects.
            RestRequest request = RESTOrderAPI.FindMemberOrderByDate(agencyId, date);
            RestSharp.IRestResponse<MemberOrdersListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<MemberOrdersListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        /// <summary>
        /// 접수 예약된 회원 목록 조회
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public List<MemberOrdersVO> FindMemberOrderForReceiveByDate(int agencyId, string date)
        {
            // Same date-keyed member lookup as FindMemberOrderByDate, against a different
            // endpoint.
            RestRequest request = RESTOrderAPI.FindMemberOrderForReceiveByDate(agencyId, date);
            RestSharp.IRestResponse<MemberOrdersListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<MemberOrdersListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        /// <summary>
        /// 수거 예약된 회원 목록 조회
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public List<MemberOrdersVO> FindMemberOrderForCollectByDate(int agencyId, string date)
        {
            // Same date-keyed pattern; null only when no body deserialized.
            RestRequest request = RESTOrderAPI.FindMemberOrderForCollectByDate(agencyId, date);
            RestSharp.IRestResponse<MemberOrdersListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<MemberOrdersListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        /// <summary>
        /// 배달 예약된 회원 목록 조회
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public List<MemberOrdersVO> FindMemberOrderForDeliveryByDate(int agencyId, string date)
        {
            // Same date-keyed pattern; the date string is not parsed or validated here.
            RestRequest request = RESTOrderAPI.FindMemberOrderForDeliveryByDate(agencyId, date);
            RestSharp.IRestResponse<MemberOrdersListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<MemberOrdersListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        /// <summary>
        /// 배달 완료 회원 목록 조회
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public List<MemberOrdersVO> FindMemberOrderForDeliveryDoneByDate(int agencyId, string date)
        {
            // Same date-keyed pattern, which closes the calendar lookups.
            RestRequest request = RESTOrderAPI.FindMemberOrderForDeliveryDoneByDate(agencyId, date);
            RestSharp.IRestResponse<MemberOrdersListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<MemberOrdersListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        /// <summary>
        /// 출고완료 목록 조회
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="day">(-6 or -7)</param>
        /// <returns></returns>
        public List<OrderOrderDetailsVO> FindOrderForCleaning(int agencyId, int day)
        {
            // day is forwarded as an integer with no range check here.
            RestRequest request = RESTOrderAPI.FindOrderForCleaning(agencyId, day);
            RestSharp.IRestResponse<OrderOrderDetailsListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<OrderOrderDetailsListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        #endregion

        

        /// <summary>
        /// Returns the member's order record only when the server returns exactly one. None or
        /// several both give null, so the return value alone cannot tell "not found" from
        /// "ambiguous".
        /// </summary>
        public MemberOrdersVO FindMemberOrder(int agencyId, string userId)
        {
            RestRequest request = RESTOrderAPI.FindMemberOrder(agencyId, userId);
            RestSharp.IRestResponse<MemberOrdersListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<MemberOrdersListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            // A wrapper without a result list is treated like a failed call and its body is
            // logged.
            if (response.Data.result == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            // Example: a result holding two records logs the body and returns null instead of
            // picking the first record.
            if (response.Data.result.Count == 0 || response.Data.result.Count > 1)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result[0];
        }

        /// <summary>
        /// 고객 주문 통계
        /// </summary>
        /// <param name="agencyId"></param>
        /// <returns></returns>
        public List<CountInfoVO> GetSummaryCounts(int agencyId)
        {
            // Returns the count entries as sent; their order is the server's.
            RestRequest request = RESTOrderAPI.GetSummaryCounts(agencyId);
            RestSharp.IRestResponse<CountInfoListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<CountInfoListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        public CountInfoVO GetNotReadCount(int agencyId)
        {
            // Reads a single CountInfoVO instead of the list that GetSummaryCounts reads.
            RestRequest request = RESTOrderAPI.GetNotReadCount(agencyId);
            RestSharp.IRestResponse<CountInfoJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<CountInfoJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        public CountInfoVO GetTotalMissAmount(int agencyId)
        {
            // Uses the same CountInfoJson wrapper, so the missed amount arrives inside a
            // CountInfoVO rather than as a bare number.
            RestRequest request = RESTOrderAPI.GetTotalMissAmount(agencyId);
            RestSharp.IRestResponse<CountInfoJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<CountInfoJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        public List<CountInfoVO> GetCompleteTargetCounts(int agencyId)
        {
            // List form like GetSummaryCounts, against its own endpoint.
            RestRequest request = RESTOrderAPI.GetCompleteTargetCounts(agencyId);
            RestSharp.IRestResponse<CountInfoListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<CountInfoListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        /// <summary>
        /// 주문 추가
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public bool AddOrder(OrderOrderDetailsVO order, out OrderOrderDetailsVO result, out int orderCount)
        {
            // result is assigned before the request so that both out parameters are set on every
            // path; each branch below sets orderCount.
            result = null;

            RestRequest request = RESTOrderAPI.AddOrder(order);
            RestSharp.IRestResponse<OrderOrderDetailsJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<OrderOrderDetailsJson>(request);
            LastError = response.ErrorMessage;

            // No usable body: the content is logged at Error level and the method leaves with
            // result null and orderCount 0.
            if (response.Data == null)
            {
                logger.Error(response.Content);
                orderCount = 0;
                return false;
            }

            // On a failure reported by the server, result stays null and the message text is not
            // read.
            if (response.Data.success)
            {
                result = response.Data.result;
                // The response's message field carries the count as text: "3" gives 3, and null or
                // empty gives 0. Text that is not an integer makes int.Parse throw FormatException
                // out of this method, after result has already been set.
                orderCount = string.IsNullOrEmpty(response.Data.message) ? 0 : int.Parse(response.Data.message);
                return true;
            }
            else
            {
                orderCount = 0;
                return false;
            }
        }

        public bool UpdateOrder(OrderOrderDetailsVO order)
        {
            // Only the wrapper's success flag is used; any order returned in the body is
            // discarded.
            RestRequest request = RESTOrderAPI.UpdateOrder(order);
            RestSharp.IRestResponse<OrderOrderDetailsJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<OrderOrderDetailsJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Error(response.Content);
                return false;
            }

            if (response.Data.success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 주문의 구매유형만 업데이트
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public bool UpdateOrderPurchaseType(OrderOrderDetailsVO order)
        {
            // The reply is read as the generic JsonData, and only its success flag is returned.
            RestRequest request = RESTOrderAPI.UpdateOrderPurchaseType(order);
            RestSharp.IRestResponse<JsonData> response = this.GetClient(RESTOrderAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Error(response.Content);
                return false;
            }

            if (response.Data.success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 주문 삭제
        /// </summary>
        /// <param name="agencyId"></param>
        /// <param name="orderSn"></param>
        /// <returns></returns>
        public bool DeleteOrder(int agencyId, int orderSn)
        {
            // Builds a minimal VO carrying only agencyId and sn, with every other field at its
            // default, and sends it through the overload below.
            OrderOrderDetailsVO orderVo = new OrderOrderDetailsVO();
            orderVo.agencyId = agencyId;
            orderVo.sn = orderSn;

            return DeleteOrder(orderVo);
        }

        /// <summary>
        /// 주문 삭제
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public bool DeleteOrder(OrderOrderDetailsVO order)
        {
            RestRequest request = RESTOrderAPI.DeleteOrder(order);
            RestSharp.IRestResponse<JsonData> response = this.GetClient(RESTOrderAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            // A missing body is not logged in this method; only LastError records the cause.
            if (response.Data == null)
            {
                return false;
            }

            if (response.Data.success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool DeleteOrderDetail(int? agencyId, int? sn, OrderDetailVO orderDetail)
        {
            // The nullable ids are forwarded as given; a null agencyId or sn is not rejected here.
            RestRequest request = RESTOrderAPI.DeleteOrderDetail(agencyId, sn, orderDetail);
            RestSharp.IRestResponse<JsonData> response = this.GetClient(RESTOrderAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Error(response.Content);
                return false;
            }

            if (response.Data.success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool UpdateOrderStatus(string orderStatus, string agencyUserId, List<OrderOrderDetailsVO> orders)
        {
            // All orders go out in one request and a single success flag covers the batch, so
            // false does not say which orders, if any, changed.
            RestRequest request = RESTOrderAPI.UpdateOrderStatus(orderStatus, agencyUserId, orders);
            RestSharp.IRestResponse<JsonData> response = this.GetClient(RESTOrderAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        public bool UpdateOrderDetailStatus(int sn, string prdStatus, string agencyUserId, List<OrderDetailVO> orderDetails)
        {
            // Same batch pattern for the detail lines of order sn, each set to prdStatus under
            // agencyUserId.
            RestRequest request = RESTOrderAPI.UpdateOrderDetailStatus(sn, prdStatus, agencyUserId, orderDetails);
            RestSharp.IRestResponse<JsonData> response = this.GetClient(RESTOrderAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        public bool UpdateOrderComplelteAddDelay(List<OrderOrderDetailsVO> orders)
        {
            // Sends the whole list in one request; one success flag is returned for all of it.
            RestRequest request = RESTOrderAPI.UpdateOrderComplelteAddDelay(orders);
            RestSharp.IRestResponse<JsonData> response = this.GetClient(RESTOrderAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        public bool UpdateOrderComplelteSubDelay(List<OrderOrderDetailsVO> orders)
        {
            // Same single-request batch as UpdateOrderComplelteAddDelay, against its own endpoint.
            RestRequest request = RESTOrderAPI.UpdateOrderComplelteSubDelay(orders);
            RestSharp.IRestResponse<JsonData> response = this.GetClient(RESTOrderAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        public bool UpdateOrderDelivery(OrderVO order)
        {
            // Takes an OrderVO rather than OrderOrderDetailsVO; the request is built from it by
            // RESTOrderAPI.
            RestRequest request = RESTOrderAPI.UpdateOrderDelivery(order);
            RestSharp.IRestResponse<JsonData> response = this.GetClient(RESTOrderAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }       



        public bool UpdateOrderReceiptNo(int sn, string receiptNo)
        {
            // Sets the receipt number of order sn; the string is forwarded unchanged.
            RestRequest request = RESTOrderAPI.UpdateOrderReceiptNo(sn, receiptNo);
            RestSharp.IRestResponse<JsonData> response = this.GetClient(RESTOrderAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }


        public bool UpdateOrderContainerNo(int? sn, string containerNo)
        {
            // sn is nullable and is forwarded without a check.
            RestRequest request = RESTOrderAPI.UpdateOrderContainerNo(sn, containerNo);
            RestSharp.IRestResponse<JsonData> response = this.GetClient(RESTOrderAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }


        public List<MemberUnpayOrderVO> GetUserTotalMissAmount(int agencyId, string userId)
        {
            // Returns the list of unpaid orders for userId within agencyId, or null when no body
            // deserialized.
            RestRequest request = RESTOrderAPI.GetUserTotalMissAmount(agencyId, userId);
            RestSharp.IRestResponse<MemberUnpayOrderListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<MemberUnpayOrderListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }

        public bool UpdateOrderStoreMemo(int? sn, string storeMemo)
        {
            // Order-level memo; UpdateOrderDetailStoreMemo below does the same for one detail line
            // keyed by idx.
            RestRequest request = RESTOrderAPI.UpdateOrderStoreMemo(sn, storeMemo);
            RestSharp.IRestResponse<JsonData> response = this.GetClient(RESTOrderAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        public bool UpdateOrderDetailStoreMemo(int? idx, string storeMemo)
        {
            // idx identifies a detail line and is forwarded without a null check.
            RestRequest request = RESTOrderAPI.UpdateOrderDetailStoreMemo(idx, storeMemo);
            RestSharp.IRestResponse<JsonData> response = this.GetClient(RESTOrderAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        public bool RemoveCollectCall(OrderVO order)
        {
            // Copies only userId, agencyId and collectHopeDt into a new OrderVO. The request is
            // built from those three fields alone, so nothing else on the caller's order is sent,
            // and order itself must not be null.
            RestRequest request = RESTOrderAPI.RemoveCollectCall(new OrderVO { userId = order.userId, agencyId = order.agencyId, collectHopeDt = order.collectHopeDt });
            RestSharp.IRestResponse<JsonData> response = this.GetClient(RESTOrderAPI.BASE).Execute<JsonData>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return false;
            }

            return response.Data.success;
        }

        public void SendAcceptOrderMessageToClient(OrderOrderDetailsVO order, bool IsSendSMS)
        {
            // Members marked "N" get neither the SMS nor the push. Any other value, null included,
            // carries on, and order.member must be set.
            if (order.member.isMem == "N")
            {
                return;
            }

            string content = string.Empty;

            if (IsSendSMS)
            {
                string template = null;
                // Fully paid (unpayTotamt 0) picks the pre-paid template; any other amount,
                // negative included, picks the not-paid one.
                if (order.unpayTotamt == 0)
                {
                    // 완납
                    template = SmsManager.SMS_COLLECTDONE_PRE_PAID;
                }
                else
                {
                    template = SmsManager.SMS_COLLECTDONE_NOT_PAID;
                }

                // Arguments are positional, so the chosen template decides which of the six values
                // appear. {3} is the local time at sending.
                content = string.Format(template,
                                UserManager.Instance.MemberInfo.agencyNm,   // 0 대리점이름
                                order.member.userNm,                          // 1 회원이름 
                                order.orderDetails.Count,                    // 2 품목개수
                                DateTime.Now.ToString("yyyy.MM.dd HH:mm"),  // 3 현재시간
                                order.receiptNo,                            // 4 인수증번호
                                order.totamt                                // 5 총금액
                                );
                // The member's userId serves as the receiving phone number; the sender is the
                // signed-in agency member's mobile number.
                string receiverTelephoneNumber = order.member.userId;
                SmsManager.Instance.SendSMS(UserManager.Instance.MemberInfo.member.moblphonNo, receiverTelephoneNumber, content);
            }

            // The push goes out whether or not IsSendSMS is set, and it reuses content for its own
            // fixed text.
            content = string.Format("'{0}'에 품목이 접수되었습니다.", UserManager.Instance.MemberInfo.agencyNm);
            // Passes an empty type, unlike the cleaning-done push, which passes
            // TYPE_CLEANING_DONE.
            PushManager.Instance.SendPush(order.member.userId, content, "");
        }

        public void SendCleaningDoneMessage(List<OrderOrderDetailsVO> updateTargets)
        {
            // Orders are handled one at a time. An exception on one order ends the loop, so later
            // orders get no message.
            foreach (OrderOrderDetailsVO order in updateTargets)
            {
                SendCleaningDoneMessage(order);
            };
        }

        public void SendCleaningDoneMessage(OrderOrderDetailsVO order)
        {
            // Unlike the accept message, there is no member check and no SMS switch: every order
            // passed in gets both an SMS and a push.
            string content = null;

            string template = null;
            // Same choice as the accept message: an unpayTotamt of 0 selects the pre-paid
            // template, and anything else selects the not-paid one.
            if (order.unpayTotamt == 0)
            {
                // 완납
                template = SmsManager.SMS_CLEANINGDONE_PRE_PAID;
            }
            else
            {
                template = SmsManager.SMS_CLEANINGDONE_NOT_PAID;
            }
            // As in the accept message, {4} is the receipt number and {5} is totamt, where the
            // templates print them; {6} is orderTotamt.
            content = string.Format(template,
                            UserManager.Instance.MemberInfo.agencyNm,   // 0 대리점이름
                            order.member.userNm,                          // 1 회원이름 
                            order.orderDetails.Count,                    // 2 품목개수
                            DateTime.Now.ToString("yyyy.MM.dd HH:mm"),  // 3 현재시간
                            order.receiptNo,                            // 4 인수증번호
                            order.totamt,                               // 5 미납금액
                            order.orderTotamt                           // 6 주문금액
                            );
            // A cleaning-done message saved on the settings screen takes the fixed templates' place.
            if (!string.IsNullOrWhiteSpace(PelnoZa.Properties.Settings.Default.CleaningCompleteMessage))
                content = PelnoZa.Properties.Settings.Default.CleaningCompleteMessage;

            // Token replacement runs on whichever text was chosen, so a saved custom message can
            // use the SmsManager tokens. For example, the user-name token becomes
            // order.member.userNm. The date token uses dashes, not the dots of the {3} value.
            content = content.Replace(SmsManager.TEMPLATE_USER_NAME, order.member.userNm)
                             .Replace(SmsManager.TEMPLATE_USER_ID, order.member.userId)
                             .Replace(SmsManager.TEMPLATE_RECEIPT_NO, order.receiptNo)
                             .Replace(SmsManager.TEMPLATE_DATE, DateTime.Now.ToString("yyyy-MM-dd HH:mm"));

            // Same sender and receiver as the accept SMS: the agency member's mobile number to the
            // member's userId.
            SmsManager.Instance.SendSMS(UserManager.Instance.MemberInfo.member.moblphonNo, order.member.userId, content);


            // Fixed push text, tagged with TYPE_CLEANING_DONE.
            content = string.Format("'{0}'에 맡긴 품목이 세탁완료되었습니다.", UserManager.Instance.MemberInfo.agencyNm);
            PushManager.Instance.SendPush(order.member.userId, content, PushManager.TYPE_CLEANING_DONE);

        }

        public void SendCompleteOrderMessageToClient(List<OrderOrderDetailsVO> orders)
        {
            // Same per-order loop as SendCleaningDoneMessage; an exception on one order leaves the
            // rest unsent.
            foreach (OrderOrderDetailsVO order in orders)
            {
                SendCompleteOrderMessageToClient(order);
            }
        }

        public void SendCompleteOrderMessageToClient(OrderOrderDetailsVO order)
        {
            // Placeholders appear out of numeric order in the text: {2}, the order time, comes
            // before {1}, the agency name, and {6}, the send time, comes before the amounts.
            string content = "{0}님께서 {2} 날짜에 {1}점에 맡긴 세탁물은 {6}에 출고 완료 되었으며, 요금은 {3}원 {4}하였습니다.\n인수증번호:{5:00000}";

            content = string.Format(content,
                                    order.member.userNm,                     // 0 회원이름
                                    UserManager.Instance.MemberInfo.agencyNm,  // 1 대리점이름
                                    order.frstRegistPnttm.Value.ToString("yyyy.MM.dd HH:mm"),  // 2 주문일시 
                                    order.totamt,                               // 3 총금액
                                    (order.unpayTotamt == 0) ? "완납" : "에서 " + order.unpayTotamt + "원을 미납",                               // 4 미납금액
                                    order.receiptNo,                            // 5 인수증번호
                                    DateTime.Now.ToString("yyyy.MM.dd HH:mm")  // 6 오늘날짜
                                    );
            string receiverTelephoneNumber = order.member.userId;
            // Unlike the accept message, there is no member check here; every order gets the SMS.
            SmsManager.Instance.SendSMS(UserManager.Instance.MemberInfo.member.moblphonNo, receiverTelephoneNumber, content);

            // The push follows the SMS, with fixed text and an empty type.
            content = string.Format("'{0}'에 맡긴 품목이 배달(최종) 완료되었습니다.", UserManager.Instance.MemberInfo.agencyNm);
            PushManager.Instance.SendPush(order.member.userId, content, "");
        }

        public List<OrderOrderDetailsVO> GetUnpayOrders(int agencyId)
        {
            // Same list pattern as the other lookups; null only when no body deserialized.
            RestRequest request = RESTOrderAPI.GetUnpayOrders(agencyId);
            RestSharp.IRestResponse<OrderOrderDetailsListJson> response = this.GetClient(RESTOrderAPI.BASE).Execute<OrderOrderDetailsListJson>(request);
            LastError = response.ErrorMessage;

            if (response.Data == null)
            {
                logger.Debug(response.Content);
                return null;
            }

            return response.Data.result;
        }
    }
}
