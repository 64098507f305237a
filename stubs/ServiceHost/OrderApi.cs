// Part of the service host stand-in (see Program.cs): the order API (…/api/rest/order): orders with
// their items, their status, memos and numbers, the calendar and customer lists, the dashboard
// counts; and from the user API the pickup requests and the receipt numbers.
using System;
using System.Collections.Generic;
using System.Linq;
using PelnoZa.VO;
using RestSharp;
using Status = PelnoZa.VO.OrderVO.OrderStatus;

namespace ServiceHost
{
    public class OrderApi
    {
        private readonly Store store;

        /// <summary>
        /// How far an order has come. An order stands where the least advanced of its items stands.
        /// </summary>
        private static readonly List<string> Progress = new List<string>()
        {
            Status.WAIT, Status.COLLECTDONE, Status.CLEANING, Status.CLEANINGDONE, Status.DELIVERY, Status.DELIVERTYDONE, Status.RETURN
        };

        public OrderApi(Host host)
        {
            store = host.Store;
            host.Add("GET", "order/agency/{agencyId}/summary_counts", SummaryCounts);
            host.Add("GET", "order/agency/{agencyId}/not_read_count", NotReadCount);
            host.Add("GET", "order/agency/{agencyId}/total_miss_amount", TotalMissAmount);
            host.Add("GET", "order/agency/{agencyId}/{sn}", FindOrder);
            host.Add("POST", "order/search/userid_and_status", ByUserAndStatus);
            host.Add("POST", "order/search/keyword_and_status", ByKeywordAndStatus);
            host.Add("GET", "order/search/{agencyId}/orders", Sales);
            host.Add("POST", "order/search/date/receive", Received);
            host.Add("POST", "order/search/date/collect", ToCollect);
            host.Add("POST", "order/search/date/delivery", ToDeliver);
            host.Add("POST", "order/search/date/delivery_done", Delivered);
            host.Add("POST", "order/search/cleaning_target", InCleaning);
            host.Add("GET", "order/agency/{agencyId}/user/{userId}/unpay", UserUnpaid);
            host.Add("GET", "order/agency/{agencyId}/orders/unpay", Unpaid);

            host.Add("POST", "order/agency/order", AddOrder);
            host.Add("POST", "order/agency/order/update", UpdateOrder);
            host.Add("POST", "order/agency/order/update/purchasetype", UpdatePurchaseType);
            host.Add("DELETE", "order/agency/{agencyId}/order/{sn}", DeleteOrder);
            host.Add("DELETE", "order/agency/{agencyId}/order/{sn}/detail/{idx}", DeleteItem);
            host.Add("POST", "order/agency/update/order/status/{status}/agency/{agencyUserId}", SetStatus);
            host.Add("POST", "order/agency/update/order/{sn}/detail/status/{status}/agency/{agencyUserId}", SetItemStatus);
            host.Add("POST", "order/agency/update/order/dlvHopeDt", SetDeliveryDate);
            host.Add("POST", "order/agency/update/order/{sn}/receipt_no/{receiptNo}", SetReceiptNo);
            host.Add("POST", "order/agency/update/order/{sn}/container_no/{containerNo}", SetContainerNo);
            host.Add("POST", "order/agency/update/order/{sn}/store/memo", SetMemo);
            host.Add("POST", "order/agency/update/order/detail/{idx}/store/memo", SetItemMemo);

            host.Add("POST", "user/agency/user/collectcall", AddCollectCall);
            host.Add("POST", "order/agency/remove/collectcall", RemoveCollectCall);
            host.Add("GET", "user/agency/{agencyId}/receiptno", NextReceiptNo);
        }

        private List<OrderOrderDetailsVO> Of(Call call)
        {
            int agencyId = call.Int("agencyId");
            return store.Orders.FindAll(o => o.agencyId == agencyId);
        }

        private OrderOrderDetailsListJson List(IEnumerable<OrderOrderDetailsVO> orders)
        {
            return new OrderOrderDetailsListJson() { success = true, result = orders.Select(store.Full).ToList() };
        }

        /// <summary>
        /// The calendar lists: the orders grouped by customer.
        /// </summary>
        private MemberOrdersListJson ByMember(IEnumerable<OrderOrderDetailsVO> orders)
        {
            var result = orders.GroupBy(o => o.userId).Select(g =>
            {
                MemberOrdersVO member = Json.Read<MemberOrdersVO>(Json.Write(g.First().member ?? new MemberVO() { userId = g.Key }));
                member.orders = g.ToList();
                return member;
            });
            return new MemberOrdersListJson() { success = true, result = result.ToList() };
        }

        #region Reading
        private object FindOrder(Call call)
        {
            OrderOrderDetailsVO order = store.Order(call.Int("agencyId"), call.Int("sn"));
            return new OrderOrderDetailsJson() { success = order != null, result = order == null ? null : store.Full(order) };
        }

        private object ByUserAndStatus(Call call)
        {
            string status = call["orderSttus"];
            return List(Of(call).Where(o => o.userId == call["userId"] && (string.IsNullOrEmpty(status) || o.orderSttus == status)));
        }

        /// <summary>
        /// The keyword is looked for in the customer's name and number and in the receipt number.
        /// </summary>
        private object ByKeywordAndStatus(Call call)
        {
            string status = call["orderSttus"];
            string keyword = Store.Plain(call["searchKeyword"]);
            IEnumerable<OrderOrderDetailsVO> found = Of(call).Where(o => string.IsNullOrEmpty(status) || o.orderSttus == status).Select(store.Full);
            return new OrderOrderDetailsListJson()
            {
                success = true,
                result = found.Where(o => keyword == "" || (o.receiptNo ?? "").Contains(keyword) || (o.member != null
                    && ((o.member.userNm ?? "").Contains(keyword) || Store.Plain(o.member.userId).Contains(keyword) || Store.Plain(o.member.moblphonNo).Contains(keyword)))).ToList()
            };
        }

        private object Sales(Call call)
        {
            return List(Of(call));
        }

        private object Received(Call call)
        {
            return ByMember(Of(call).Where(o => Store.In(o.frstRegistPnttm, call["date"])).Select(store.Full));
        }

        /// <summary>
        /// The orders to collect that day and the pickup requests for it, the latter as orders with
        /// orderYN "N".
        /// </summary>
        private object ToCollect(Call call)
        {
            int agencyId = call.Int("agencyId");
            IEnumerable<OrderOrderDetailsVO> calls = store.CollectCalls.Where(c => c.agencyId == agencyId && Store.In(c.collectDate, call["date"]))
                .Select(c => new OrderOrderDetailsVO()
                {
                    agencyId = agencyId,
                    userId = c.userId,
                    userNm = c.userNm,
                    phoneNumber = c.moblphonNo,
                    orderAdres = c.adres,
                    userMemo = c.comment,
                    collectHopeDt = c.collectDate,
                    orderYN = "N",
                    orderDetails = new List<OrderDetailVO>(),
                    member = store.Customer(agencyId, c.userId)
                });
            return ByMember(Of(call).Where(o => Store.In(o.collectHopeDt, call["date"])).Select(store.Full).Concat(calls));
        }

        /// <summary>
        /// Orders to be delivered that day (not those the customer fetches).
        /// </summary>
        private object ToDeliver(Call call)
        {
            return ByMember(Of(call).Where(o => o.visitAt != "Y" && Store.In(o.dlvHopeDt, call["date"])).Select(store.Full));
        }

        private object Delivered(Call call)
        {
            return ByMember(Of(call).Where(o => o.orderSttus == Status.DELIVERTYDONE && Store.In(o.completeDt, call["date"])).Select(store.Full));
        }

        /// <summary>
        /// Orders in cleaning; with day 1, 2 or 3 only those taken at least 24, 48 or 72 hours ago.
        /// </summary>
        private object InCleaning(Call call)
        {
            DateTime before = DateTime.Now.AddHours(-24 * call.Int("day"));
            return List(Of(call).Where(o => o.orderSttus == Status.CLEANING && Store.Local(o.frstRegistPnttm.Value) <= before));
        }

        private object UserUnpaid(Call call)
        {
            return new MemberUnpayOrderListJson()
            {
                success = true,
                result = Of(call).Where(o => o.userId == call["userId"] && o.unpayTotamt > 0).Select(o => new MemberUnpayOrderVO()
                {
                    userId = o.userId,
                    agencyId = o.agencyId.Value,
                    orderSn = o.sn.Value,
                    productPrice = o.totamt ?? 0,
                    addPrice = o.totAddpc ?? 0,
                    payPrice = o.paid ?? 0,
                    usePoint = o.usePoint ?? 0
                }).ToList()
            };
        }

        private object Unpaid(Call call)
        {
            return List(Of(call).Where(o => o.unpayTotamt > 0));
        }

        private object SummaryCounts(Call call)
        {
            List<OrderOrderDetailsVO> orders = Of(call);
            return new CountInfoListJson()
            {
                success = true,
                result = new[] { Status.WAIT, Status.CLEANING }.Select(s => new CountInfoVO() { title = s, count = orders.Count(o => o.orderSttus == s) }).ToList()
            };
        }

        private object NotReadCount(Call call)
        {
            return new CountInfoJson() { success = true, result = new CountInfoVO() { title = "NOT_READ", count = Of(call).Count(o => o.readAt == "N") } };
        }

        private object TotalMissAmount(Call call)
        {
            return new CountInfoJson() { success = true, result = new CountInfoVO() { title = "MISS_AMOUNT", count = Of(call).Where(o => o.unpayTotamt > 0).Sum(o => o.unpayTotamt.Value) } };
        }
        #endregion

        #region Writing
        /// <summary>
        /// Numbers new items, gives them the order's status, and counts the order's extra charges and
        /// what is left to pay. A price or extra charge left out is 0, as in the service's tables.
        /// </summary>
        private void Items(OrderOrderDetailsVO order)
        {
            order.orderDetails = order.orderDetails ?? new List<OrderDetailVO>();
            foreach (OrderDetailVO item in order.orderDetails)
            {
                if (item.idx == 0)
                    item.idx = ++store.LastItemIdx;
                item.orderSn = order.sn.ToString();
                item.userId = order.userId;
                item.prdSttus = item.prdSttus ?? order.orderSttus;
                item.prdPc = item.prdPc ?? 0;
                item.prdAddpc = item.prdAddpc ?? 0;
            }
            order.totamt = order.totamt ?? 0;
            order.orderQy = order.orderDetails.Count;
            order.totAddpc = order.orderDetails.Sum(d => d.prdAddpc ?? 0);
            Store.Recount(order);
        }

        /// <summary>
        /// Stores a new order of a known customer; answers its serial number, and in message how
        /// many orders the customer has at the agency.
        /// </summary>
        private object AddOrder(Call call)
        {
            OrderOrderDetailsVO order = call.Json<OrderOrderDetailsVO>();
            if (store.Agency(order.agencyId ?? 0) == null || store.Member(order.userId) == null)
                return new OrderOrderDetailsJson() { success = false, message = "unknown agency or customer" };

            order.sn = ++store.LastOrderSn;
            order.member = null;
            order.frstRegistPnttm = DateTime.Now;
            order.lastUpdtPnttm = order.frstRegistPnttm.Value;
            order.orderSttus = order.orderSttus ?? Status.WAIT;
            order.orderYN = "Y";
            order.paid = 0;
            order.usePoint = 0;
            // Its items are new, also those copied from another order (an AS order).
            (order.orderDetails ?? new List<OrderDetailVO>()).ForEach(d => d.idx = 0);
            Items(order);
            store.Orders.Add(order);
            return new OrderOrderDetailsJson() { success = true, result = store.Full(order), message = store.OrdersOf(order.agencyId.Value, order.userId).Count.ToString() };
        }

        /// <summary>
        /// The edited order replaces the stored one; what was paid stays as the payments left it.
        /// </summary>
        private object UpdateOrder(Call call)
        {
            OrderOrderDetailsVO sent = call.Json<OrderOrderDetailsVO>();
            OrderOrderDetailsVO old = store.Order(sent.agencyId, sent.sn);
            if (old == null)
                return new OrderOrderDetailsJson() { success = false };

            sent.member = null;
            sent.frstRegistPnttm = old.frstRegistPnttm;
            sent.lastUpdtPnttm = DateTime.Now;
            sent.orderYN = old.orderYN;
            sent.paid = old.paid;
            sent.usePoint = old.usePoint;
            Items(sent);
            store.Orders[store.Orders.IndexOf(old)] = sent;
            return new OrderOrderDetailsJson() { success = true, result = store.Full(sent) };
        }

        private object UpdatePurchaseType(Call call)
        {
            OrderOrderDetailsVO sent = call.Json<OrderOrderDetailsVO>();
            OrderOrderDetailsVO order = store.Order(sent.agencyId, sent.sn);
            if (order != null)
                order.purchaseType = sent.purchaseType;
            return Json.Result(order != null);
        }

        private object DeleteOrder(Call call)
        {
            return Json.Result(store.Orders.Remove(store.Order(call.Int("agencyId"), call.Int("sn"))));
        }

        /// <summary>
        /// Only an item still waiting can be taken out of its order.
        /// </summary>
        private object DeleteItem(Call call)
        {
            OrderOrderDetailsVO order = store.Order(call.Int("agencyId"), call.Int("sn"));
            OrderDetailVO item = order == null ? null : order.orderDetails.Find(d => d.idx == call.Int("idx"));
            if (item == null || item.prdSttus != Status.WAIT)
                return Json.Result(false);

            order.orderDetails.Remove(item);
            order.totamt -= item.prdPc ?? 0;
            Items(order);
            return Json.Result(true);
        }

        /// <summary>
        /// The order is read once its status is changed; a delivered order is complete from now.
        /// </summary>
        private static void Move(OrderVO order, string status)
        {
            if (status == Status.DELIVERTYDONE && order.orderSttus != status)
                order.completeDt = DateTime.Now;
            order.orderSttus = status;
            order.readAt = "Y";
            order.lastUpdtPnttm = DateTime.Now;
        }

        /// <summary>
        /// Moves the orders, and all their items with them, to the status.
        /// </summary>
        private object SetStatus(Call call)
        {
            AgencyMemberVO agency = store.Agency(call["agencyUserId"]);
            List<OrderOrderDetailsVO> orders = call.Json<List<OrderOrderDetailsVO>>().Select(o => store.Order(agency == null ? 0 : agency.agencyId, o.sn)).ToList();
            if (!Progress.Contains(call["status"]) || orders.Contains(null))
                return Json.Result(false);

            foreach (OrderOrderDetailsVO order in orders)
            {
                Move(order, call["status"]);
                order.orderDetails.ForEach(d => d.prdSttus = call["status"]);
            }
            return Json.Result(true);
        }

        /// <summary>
        /// Moves the order's items to the status; the order follows its least advanced item.
        /// </summary>
        private object SetItemStatus(Call call)
        {
            AgencyMemberVO agency = store.Agency(call["agencyUserId"]);
            OrderOrderDetailsVO order = store.Order(agency == null ? 0 : agency.agencyId, call.Int("sn"));
            if (order == null || !Progress.Contains(call["status"]))
                return Json.Result(false);

            List<int> changed = call.Json<List<OrderDetailVO>>().Select(d => d.idx).ToList();
            order.orderDetails.Where(d => changed.Contains(d.idx)).ToList().ForEach(d => d.prdSttus = call["status"]);
            if (order.orderDetails.Count > 0)
                Move(order, order.orderDetails.Select(d => d.prdSttus).OrderBy(Progress.IndexOf).First());
            return Json.Result(true);
        }

        /// <summary>
        /// The delivery date, and whether the customer fetches the order instead (visitAt "Y").
        /// </summary>
        private object SetDeliveryDate(Call call)
        {
            OrderVO sent = call.Json<OrderVO>();
            OrderOrderDetailsVO order = store.Orders.Find(o => o.sn == sent.sn);
            if (order != null)
            {
                order.dlvHopeDt = sent.dlvHopeDt;
                order.visitAt = sent.visitAt ?? order.visitAt;
            }
            return Json.Result(order != null);
        }

        private object SetReceiptNo(Call call)
        {
            OrderOrderDetailsVO order = store.Orders.Find(o => o.sn == call.Int("sn"));
            if (order != null)
                order.receiptNo = call["receiptNo"];
            return Json.Result(order != null);
        }

        private object SetContainerNo(Call call)
        {
            OrderOrderDetailsVO order = store.Orders.Find(o => o.sn == call.Int("sn"));
            if (order != null)
                order.containerNo = call["containerNo"];
            return Json.Result(order != null);
        }

        private object SetMemo(Call call)
        {
            OrderOrderDetailsVO order = store.Orders.Find(o => o.sn == call.Int("sn"));
            if (order != null)
                order.storeMemo = call["memo"];
            return Json.Result(order != null);
        }

        private object SetItemMemo(Call call)
        {
            OrderDetailVO item = store.Orders.SelectMany(o => o.orderDetails).FirstOrDefault(d => d.idx == call.Int("idx"));
            if (item != null)
                item.storeMemo = call["memo"];
            return Json.Result(item != null);
        }

        /// <summary>
        /// Counts the agency's receipt numbers up from 1.
        /// </summary>
        private object NextReceiptNo(Call call)
        {
            int agencyId = call.Int("agencyId");
            int last;
            store.ReceiptNos.TryGetValue(agencyId, out last);
            store.ReceiptNos[agencyId] = last + 1;
            return new IntResultJsonData() { success = true, result = last + 1 };
        }
        #endregion

        #region Pickup requests
        private CollectCallVO FindCollectCall(string userId, int? agencyId, DateTime? day)
        {
            return store.CollectCalls.Find(c => c.userId == userId && c.agencyId == agencyId && day != null && Store.In(c.collectDate, Store.Local(day.Value).ToString("yyyy-MM-dd")));
        }

        /// <summary>
        /// Refused when the customer isn't the agency's or already has a pickup that day. The
        /// request's fields are plain fields, which SimpleJson reads.
        /// </summary>
        private object AddCollectCall(Call call)
        {
            CollectCallVO sent = SimpleJson.DeserializeObject<CollectCallVO>(call.Body);
            if (sent.collectDate == null || store.Point(sent.agencyId ?? 0, sent.userId) == null || FindCollectCall(sent.userId, sent.agencyId, sent.collectDate) != null)
                return Json.Result(false);

            store.CollectCalls.Add(sent);
            return Json.Result(true);
        }

        private object RemoveCollectCall(Call call)
        {
            OrderVO sent = call.Json<OrderVO>();
            return Json.Result(store.CollectCalls.Remove(FindCollectCall(sent.userId, sent.agencyId, sent.collectHopeDt)));
        }
        #endregion
    }
}
