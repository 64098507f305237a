// Part of the service host stand-in (see Program.cs): the payment API (…/api/rest/payment): a payment
// in one step (request and result, the order's paid amount, the prepaid balance, the points and their
// log), an order's payment request and result, and today's takings; and from the user API the points
// of an order.
using System;
using System.Linq;
using PelnoZa.VO;

namespace ServiceHost
{
    public class PaymentApi
    {
        /// <summary>
        /// payMethod of a payment out of the prepaid balance: no money comes in.
        /// </summary>
        public const string PREPAID = "2";

        private readonly Store store;

        public PaymentApi(Host host)
        {
            store = host.Store;
            host.Add("POST", "payment/agency/add/payment", AddPayment);
            host.Add("GET", "payment/agency/{agencyId}/today_total_amount", TodayTotal);
            host.Add("GET", "payment/agency/payment/request", PaymentRequest);
            host.Add("GET", "payment/agency/payment/result", PaymentResult);
            host.Add("GET", "user/agency/{agencyId}/user/point/order/{orderSn}", OrderPoints);
        }

        /// <summary>
        /// Stores the request and the result. An approved result ("00") tops up the prepaid balance
        /// (isOnlyPrepaid), or adds to the order's paid amount and points used, out of the prepaid
        /// balance when isPrepaid; then takes the points used off the customer's points and adds
        /// those earned, each in the point log. Refused for a customer or order the agency doesn't have.
        /// </summary>
        private object AddPayment(Call call)
        {
            PaymentVO payment = call.Json<PaymentVO>();
            PointVO point = store.Point(payment.agencyId, payment.userId);
            OrderOrderDetailsVO order = payment.order == null ? null : store.Order(payment.agencyId, payment.order.sn);
            if (point == null || payment.req == null || payment.res == null || (order == null && payment.isOnlyPrepaid != 1))
                return Json.Result(false);

            payment.req.frstRegistPnttm = DateTime.Now;
            payment.res.frstRegisterPnttm = payment.req.frstRegistPnttm;
            store.PaymentRequests.Add(payment.req);
            store.PaymentResults.Add(payment.res);
            if (payment.res.resultCode != "00")
                return Json.Result(true);

            if (payment.isOnlyPrepaid == 1)
            {
                point.prePaid += payment.payAmount;
                return Json.Result(true);
            }

            if (payment.isPrepaid == 1)
                point.prePaid -= payment.payAmount;
            order.paid = (order.paid ?? 0) + payment.payAmount;
            order.usePoint = (order.usePoint ?? 0) + payment.usePoint;
            order.purchaseType = payment.order.purchaseType ?? order.purchaseType;
            order.orderYN = "Y";
            order.lastUpdtPnttm = payment.req.frstRegistPnttm.Value;
            Store.Recount(order);
            // The sales screen reads an order's card and cash takings off its first item.
            OrderDetailVO first = order.orderDetails.FirstOrDefault() ?? new OrderDetailVO();
            if (payment.res.payMethod == "1")
                first.cardPrice += payment.payAmount;
            else if (payment.res.payMethod == "0")
                first.cashPrice += payment.payAmount;
            else
                first.prePaidPrice += payment.payAmount;

            point.amount += payment.addPoint - payment.usePoint;
            if (payment.usePoint != 0)
                store.PointLogs.Add(new PointLogVO() { agencyId = payment.agencyId, userId = payment.userId, orderSn = order.sn, type = PointLogVO.USE, point = payment.usePoint, frstRegistPnttm = DateTime.Now });
            if (payment.addPoint != 0)
                store.PointLogs.Add(new PointLogVO() { agencyId = payment.agencyId, userId = payment.userId, orderSn = order.sn, type = PointLogVO.ADD, point = payment.addPoint, frstRegistPnttm = DateTime.Now });
            return Json.Result(true);
        }

        /// <summary>
        /// The money taken today: approved cash and card payments, top-ups included.
        /// </summary>
        private object TodayTotal(Call call)
        {
            int agencyId = call.Int("agencyId");
            int total = store.PaymentResults.Where(r => r.psitnId == agencyId && r.resultCode == "00" && r.payMethod != PREPAID && Store.In(r.frstRegisterPnttm, DateTime.Now.ToString("yyyy-MM-dd")))
                .Sum(r => r.toPrice ?? 0);
            return new CountInfoJson() { success = true, result = new CountInfoVO() { title = "TODAY_TOTAL_AMOUNT", count = total } };
        }

        /// <summary>
        /// The last payment request of the order (psitnId, orderSn); none (a null result) where it has none.
        /// </summary>
        private object PaymentRequest(Call call)
        {
            PaymentRequestVO request = LastRequest(call);
            return new PaymentRequestJson() { success = request != null, result = request };
        }

        /// <summary>
        /// The result of that request (the same steId), carrying the request's order number and total
        /// as the client reads them (priceTotal); none where the order has no payment.
        /// </summary>
        private object PaymentResult(Call call)
        {
            PaymentRequestVO request = LastRequest(call);
            PaymentResultVO result = request == null ? null : store.PaymentResults.FindLast(r => r.steId == request.steId);
            if (result != null)
            {
                result = Json.Copy(result);
                result.orderSn = request.orderSn;
                result.priceTotal = request.priceTotal;
            }
            return new PaymentResultJson() { success = result != null, result = result };
        }

        private PaymentRequestVO LastRequest(Call call)
        {
            return store.PaymentRequests.FindLast(r => r.psitnId == call.Int("psitnId") && r.orderSn == call.Int("orderSn"));
        }

        private object OrderPoints(Call call)
        {
            int agencyId = call.Int("agencyId");
            return new PointLogVOListJson() { success = true, result = store.PointLogs.FindAll(p => p.agencyId == agencyId && p.orderSn == call.Int("orderSn")) };
        }
    }
}
