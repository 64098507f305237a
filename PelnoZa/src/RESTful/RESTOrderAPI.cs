/*
 * Builds, without sending, the RestSharp requests for order endpoints. Every static method returns
 * a new RestRequest that holds a relative resource path, an HTTP method and the date pattern used
 * to parse dates in the response. Ids are written into the path with String.Format, search terms
 * and single values go in as form parameters, and whole orders or order lists go in as JSON
 * bodies. The methods share no state; BASE is the only static field, so the builders can be called
 * in any order and each request goes to whichever client executes it.
 */
using RestSharp;
using PelnoZa.VO;
using System;

namespace PelnoZa.RESTful
{
	public class RESTOrderAPI
	{
		/// <summary>
		/// RESTUrls.REST_URL_BASE with "order" appended. The resource strings below are relative,
		/// so the executing client's base URL is combined with them.
		/// </summary>
		public static readonly string BASE = RESTUrls.REST_URL_BASE + "order";
        
		public static RestRequest FindOrder(int agencyId,int sn)
		{
            // Both ids are placed in the path, so agencyId 3 and sn 15 give "agency/3/15".
            RestRequest request = new RestRequest(String.Format("agency/{0}/{1}" ,agencyId, sn), Method.GET);
            // RestSharp's deserializers use this pattern to parse dates in the response, so the
            // server's date strings must match "yyyy-MM-dd HH:mm:ss" exactly. The same pattern is
            // set on every request in this class.
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            return request;
		}

        public static RestRequest FindMemberOrderByKeyword(int agencyId, string searchKeyword)
        {
            // Because this is a POST, RestSharp sends the AddParameter values as form fields in
            // the body rather than in the query string.
            RestRequest request = new RestRequest("search/keyword", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddParameter("agencyId", agencyId);
            request.AddParameter("searchKeyword", searchKeyword);

            return request;
        }

		public static RestRequest FindOrdersByTag(int agencyId, string searchKeyword)
		{
			// Takes the same two form fields as the plain keyword search; only the resource
			// differs, so the server decides how the keyword is matched.
			RestRequest request = new RestRequest("search/keyword_tag", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddParameter("agencyId", agencyId);
			request.AddParameter("searchKeyword", searchKeyword);

			return request;
		}

		public static RestRequest FindOrdersByReceiptNo(int agencyId, string searchKeyword)
		{ 
            // Same agencyId and searchKeyword fields as the other keyword searches, posted to the
            // receipt-number resource.
            RestRequest request = new RestRequest("search/keyword_receipt_no", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddParameter("agencyId", agencyId);
			request.AddParameter("searchKeyword", searchKeyword);

			return request;
		}

        public static RestRequest FindOrdersByUserIdAndStatus(int agencyId, string orderSttus, string userId)
        {
            RestRequest request = new RestRequest("search/userid_and_status", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddParameter("agencyId", agencyId);
            // The form field is named "orderSttus", so the server must read that exact key.
            request.AddParameter("orderSttus", orderSttus);
            request.AddParameter("userId", userId);

            return request;
        }

        public static RestRequest FindOrdersByKeywordAndStatus(int agencyId, string orderSttus, string searchKeyword)
        {
            // Sends the same "orderSttus" field as the user-id search, with searchKeyword in place
            // of userId.
            RestRequest request = new RestRequest("search/keyword_and_status", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddParameter("agencyId", agencyId);
            request.AddParameter("orderSttus", orderSttus);
            request.AddParameter("searchKeyword", searchKeyword);

            return request;
        }

        public static RestRequest FindSalesOrdersByKeywordAndStatus(int agencyId)
        {
            // Only the agency id is sent, and it goes in the path: agencyId 4 gives
            // "search/4/orders". The request carries no keyword or status parameter.
            RestRequest request = new RestRequest(String.Format("search/{0}/orders", agencyId), Method.GET);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";

            return request;
        }

        public static RestRequest FindMemberOrderByDate(int agencyId, string date)
        {
            // The date is passed as the caller's string and is not reformatted here, so its layout
            // must already be what the server accepts.
            RestRequest request = new RestRequest("search/date", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddParameter("agencyId", agencyId);
            request.AddParameter("date", date);

            return request;
        }

        public static RestRequest FindMemberOrderForReceiveByDate(int agencyId, string date)
        {
            // This date search and the three that follow send the same agencyId and date fields;
            // they differ only in the last path segment: receive, collect, delivery and
            // delivery_done.
            RestRequest request = new RestRequest("search/date/receive", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddParameter("agencyId", agencyId);
            request.AddParameter("date", date);

            return request;
        }

        public static RestRequest FindMemberOrderForCollectByDate(int agencyId, string date)
        {
            // Same fields as the receive search, posted to "search/date/collect".
            RestRequest request = new RestRequest("search/date/collect", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddParameter("agencyId", agencyId);
            request.AddParameter("date", date);

            return request;
        }

        public static RestRequest FindMemberOrderForDeliveryByDate(int agencyId, string date)
        {
            // Same fields as the receive search, posted to "search/date/delivery".
            RestRequest request = new RestRequest("search/date/delivery", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddParameter("agencyId", agencyId);
            request.AddParameter("date", date);

            return request;
        }

        public static RestRequest FindMemberOrderForDeliveryDoneByDate(int agencyId, string date)
        {
            // Same fields as the receive search, posted to "search/date/delivery_done".
            RestRequest request = new RestRequest("search/date/delivery_done", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddParameter("agencyId", agencyId);
            request.AddParameter("date", date);

            return request;
        }

		public static RestRequest FindOrderForCleaning(int agencyId, int day)
		{
			RestRequest request = new RestRequest("search/cleaning_target", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddParameter("agencyId", agencyId);
			// day is an int form field, sent as its decimal text, for example "30".
			request.AddParameter("day", day);
			return request;
		}

		public static RestRequest FindMemberOrder(int agencyId, string userId)
        {
            // userId is inserted into the path by String.Format without escaping, so it must be a
            // single path segment.
            RestRequest request = new RestRequest(String.Format("agency/{0}/member/{1}", agencyId, userId), Method.GET);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";

            return request;
		}

        public static RestRequest GetSummaryCounts(int agencyId)
        {
            // The counts endpoints below are GET requests whose only input is the agency id in the
            // path.
            RestRequest request = new RestRequest(String.Format("agency/{0}/summary_counts", agencyId), Method.GET);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";

            return request;
        }

        public static RestRequest GetNotReadCount(int agencyId)
        {
            // Same shape as the summary-counts request, for the not_read_count resource.
            RestRequest request = new RestRequest(String.Format("agency/{0}/not_read_count", agencyId), Method.GET);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";

            return request;
        }

        public static RestRequest GetTotalMissAmount(int agencyId)
        {
            // Same shape as the summary-counts request, for the total_miss_amount resource.
            RestRequest request = new RestRequest(String.Format("agency/{0}/total_miss_amount", agencyId), Method.GET);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";

            return request;
        }

		public static RestRequest GetCompleteTargetCounts(int agencyId)
		{
			// Same shape as the summary-counts request, for the complete_target_count resource.
			RestRequest request = new RestRequest(String.Format("agency/{0}/complete_target_count", agencyId), Method.GET);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";

			return request;
		}

		public static RestRequest AddOrder(OrderOrderDetailsVO order)
		{
			// Changes the caller's object: the member's address is copied into the order's address
			// fields before the body is added, so the JSON sent carries the member address as the
			// order address. If order.member is null, this throws NullReferenceException.
			order.orderAdres = order.member.adres;
			order.orderAdresDetail = order.member.adresDetail;

			RestRequest request = new RestRequest("agency/order", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            // Serializes the whole order, details included, as the JSON body.
            request.AddJsonBody(order);
			return request;
		}

        public static RestRequest UpdateOrder(OrderOrderDetailsVO order)
        {
            // Sends the entire order as JSON. Only the resource tells the purchase-type update
            // below apart from this general update.
            RestRequest request = new RestRequest("agency/order/update", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddJsonBody(order);
            return request;
        }

        public static RestRequest UpdateOrderPurchaseType(OrderOrderDetailsVO order)
        {
            // Same body as UpdateOrder, posted to the purchase-type resource.
            RestRequest request = new RestRequest("agency/order/update/purchasetype", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddJsonBody(order);
            return request;
        }

        public static RestRequest DeleteOrder(OrderOrderDetailsVO order)
        {
            // The order is identified twice, by agencyId and sn in the path and by the JSON body.
            // For agencyId 2 and sn 9 the path is "agency/2/order/9".
            RestRequest request = new RestRequest(String.Format("agency/{0}/order/{1}", order.agencyId, order.sn), Method.DELETE);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddJsonBody(order);
            return request;
        }

        public static RestRequest DeleteOrderDetail(int? agencyId, int? orderSn, OrderDetailVO order)
        {
			// String.Format writes a null int? as empty text, so a null orderSn gives an empty
			// segment, as in "agency/2/order//detail/5". order must not be null because its idx is
			// read.
			RestRequest request = new RestRequest(String.Format("agency/{0}/order/{1}/detail/{2}", agencyId, orderSn, order.idx), Method.DELETE);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			return request;
        }

        /**
         * 지사 주문 상태 변경
         */
        public static RestRequest UpdateOrderStatus(string orderStatus, string agencyUserId, System.Collections.Generic.List<OrderOrderDetailsVO> orders)
        {
            // The status and the acting agency user go in the path; the list goes in the body as
            // one JSON array. An empty list is sent as "[]".
            RestRequest request = new RestRequest(String.Format("agency/update/order/status/{0}/agency/{1}", orderStatus, agencyUserId), Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddJsonBody(orders);
            return request;
        }

        /**
         * 지사 주문상세 상태변경
         */ 
        public static RestRequest UpdateOrderDetailStatus(int sn, string prdStatus, string agencyUserId, System.Collections.Generic.List<OrderDetailVO> orderDetails)
        {
            // The order sn, the new detail status and the agency user are all path segments; the
            // details to change go as a JSON array.
            RestRequest request = new RestRequest(String.Format("agency/update/order/{0}/detail/status/{1}/agency/{2}", sn, prdStatus, agencyUserId), Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddJsonBody(orderDetails);
            return request;
        }

		public static RestRequest UpdateOrderComplelteAddDelay(System.Collections.Generic.List<OrderOrderDetailsVO> orders)
		{
			// Sends the whole order list as JSON; the add and sub delay requests differ only in
			// the last path segment.
			RestRequest request = new RestRequest("agency/update/orders/delay/add", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddJsonBody(orders);
			return request;
		}

		public static RestRequest UpdateOrderComplelteSubDelay(System.Collections.Generic.List<OrderOrderDetailsVO> orders)
		{
			// Same body as the add request, posted to ".../delay/sub".
			RestRequest request = new RestRequest("agency/update/orders/delay/sub", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddJsonBody(orders);
			return request;
		}

		public static RestRequest UpdateOrderDelivery(OrderVO order)
		{
			// Takes an OrderVO rather than the order-with-details type and sends it whole as JSON.
			RestRequest request = new RestRequest("agency/update/order/dlvHopeDt", Method.POST);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			request.AddJsonBody(order);
			return request;
		}

        public static RestRequest UpdateOrderReceiptNo(int sn, String receiptNo)
        {
            // The receipt number goes in the path, not in the body, so it must fit in one path
            // segment.
            RestRequest request = new RestRequest(String.Format("agency/update/order/{0}/receipt_no/{1}", sn, receiptNo), Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            return request;
        }

		public static RestRequest UpdateOrderContainerNo(int? sn, String containerNo)
		{
            // A null sn gives an empty segment, as in "agency/update/order//container_no/A1".
            RestRequest request = new RestRequest(String.Format("agency/update/order/{0}/container_no/{1}", sn, containerNo), Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			return request;
		}

        public static RestRequest UpdateOrderStoreMemo(int? sn, String storeMemo)
        {
            RestRequest request = new RestRequest(String.Format("agency/update/order/{0}/store/memo", sn), Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            // The memo is sent as a form field, not in the path, so it may hold characters such as
            // "/" and spaces.
            request.AddParameter("memo", storeMemo);
            return request;
        }

        public static RestRequest UpdateOrderDetailStoreMemo(int? idx, String storeMemo)
        {
            // The detail is addressed by idx alone, with no order sn, and the memo goes as a form
            // field.
            RestRequest request = new RestRequest(String.Format("agency/update/order/detail/{0}/store/memo", idx), Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            request.AddParameter("memo", storeMemo);
            return request;
        }

        /**
         * 수거콜 제거요청
         */
        public static RestRequest RemoveCollectCall(OrderVO order)
        {
            RestRequest request = new RestRequest("agency/remove/collectcall", Method.POST);
            request.DateFormat = "yyyy-MM-dd HH:mm:ss";
            // Sends the order as JSON to the collect-call removal resource.
            request.AddJsonBody(order);
            return request;
        }

        /**
         * 사용자별 미수금 조회
         */
        public static RestRequest GetUserTotalMissAmount(int agencyId, string userId)
		{
			// Unlike most resources here, this path begins with "/".
			RestRequest request = new RestRequest(String.Format("/agency/{0}/user/{1}/unpay", agencyId, userId), Method.GET);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			return request;
		}
        
		/**
		 * 미수금 주문 조회
		 */
		public static RestRequest GetUnpayOrders(int agencyId)
		{
			// Also begins with "/"; the agency id is the only input.
			RestRequest request = new RestRequest(String.Format("/agency/{0}/orders/unpay", agencyId), Method.GET);
			request.DateFormat = "yyyy-MM-dd HH:mm:ss";
			return request;
		}
	}
}
