/*
 * Pays orders with PaymentManager.TotalPaymentProcess and tops up prepaid balances with
 * DoInsertPaymentInfo. Each test then reads the effects back: the unpaid total, today's takings,
 * card points and prepaid balance, the stored payment request and result, and the unpaid lists.
 * Orders come from OrderJobTests.Take. Payment builds the PaymentVO whose request and result share
 * one steId. Totals are read just before acting and compared as that value plus this test's share,
 * because the store also holds what other tests did.
 */
using System;
using System.Linq;
using PelnoZa.Management;
using PelnoZa.VO;
using Xunit;
using Status = PelnoZa.VO.OrderVO.OrderStatus;

namespace PelnoZa.Tests
{
    /// <summary>
    /// Payments through PaymentManager against the service host stand-in. The order overload of
    /// DoInsertPaymentInfo can't be compiled under Mono (it shows a MessageBox), so an order is paid
    /// through TotalPaymentProcess with the PaymentVO that method builds; the prepaid top-up runs
    /// the client's own DoInsertPaymentInfo.
    /// </summary>
    [Collection("ServiceHost")]
    public class PaymentJobTests
    {
        private static PaymentManager Payments { get { return PaymentManager.Instance; } }
        private static int Agency { get { return OrderJobTests.Agency; } }

        /// <summary>
        /// The payment DoInsertPaymentInfo(order, payAmount, usePoint, true, null, isPrepaid) sends.
        /// </summary>
        internal static PaymentVO Payment(OrderOrderDetailsVO order, int payAmount, int usePoint, int addPoint, bool isPrepaid = false)
        {
            // steId is the current tick count, so each payment gets its own id; the result repeats
            // it and the stored request is checked against it.
            var req = new PaymentRequestVO() { psitnId = Agency, priceTotal = payAmount, userId = order.userId, orderSn = order.sn, steId = DateTime.Now.Ticks.ToString() };
            // resultCode "00" is what GetPaymentResult is expected to give back; payMethod is "2"
            // for prepaid, otherwise "0" for a CASH purchase type and "1" for any other.
            var res = new PaymentResultVO()
            {
                psitnId = Agency, steId = req.steId, setleId = DateTime.Now.Ticks.ToString(), resultCode = "00", appDate = DateTime.Now.ToString("yyyyMMdd"), appTIme = DateTime.Now.ToString("HHmmss"),
                userId = order.userId, toPrice = payAmount, payMethod = isPrepaid ? "2" : order.purchaseType == "CASH" ? "0" : "1", psitnErn = 0, psitnErnrt = 0
            };
            // isPrepaid is passed as 1 or 0, and pvo carries the user and agency for the point
            // log.
            return new PaymentVO()
            {
                order = order, req = req, res = res, userId = order.userId, isPrepaid = isPrepaid ? 1 : 0, isOnlyPrepaid = 0, payAmount = payAmount, agencyId = Agency,
                usePoint = usePoint, addPoint = addPoint, pvo = new PointLogVO() { userId = order.userId, agencyId = Agency }
            };
        }

        private static MemberVO Card(string userId)
        {
            // The third argument true is the value UserJobTests passes when the customer is a
            // member.
            return UserManager.Instance.GetMemberInfoOne(userId, Agency, true);
        }

        [Fact]
        public void PaidOrderShowsItsUnpaidTotalTodaysTakingsAndPoints()
        {
            OrderOrderDetailsVO order = OrderJobTests.Take("01030300001", Status.CLEANING, 20000);
            // Take gives a 20000 order; a 3000 extra charge on its first line raises what is owed
            // to 23000 before any payment.
            order.orderDetails[0].prdAddpc = 3000;
            Assert.True(OrderManager.Instance.UpdateOrder(order));
            // Baselines for today's takings and the agency's unpaid total, which other tests also
            // add to.
            int today = Payments.GetTodayTotalAmount(Agency).count;
            int owed = OrderManager.Instance.GetTotalMissAmount(Agency).count;

            // 15000 paid and 150 points added: 23000 - 15000 leaves 8000 unpaid.
            Assert.True(Payments.TotalPaymentProcess(Payment(order, 15000, 0, 150)));
            Assert.Equal(8000, OrderManager.Instance.FindOrder(Agency, order.sn.Value).unpayTotamt);
            Assert.Equal(150, Card(order.userId).point);
            Assert.Equal(owed - 15000, OrderManager.Instance.GetTotalMissAmount(Agency).count);

            // The remaining 8000 is settled as 7900 in money plus 100 points: paid becomes 15000 +
            // 7900 = 22900, unpaid 0, orderYN "Y", and the card holds 150 - 100 + 79 = 129 points.
            Assert.True(Payments.TotalPaymentProcess(Payment(order, 7900, 100, 79)));
            OrderOrderDetailsVO read = OrderManager.Instance.FindOrder(Agency, order.sn.Value);
            Assert.Equal(new object[] { 0, 22900, 100, "Y" }, new object[] { read.unpayTotamt, read.paid, read.usePoint, read.orderYN });
            Assert.Equal(today + 22900, Payments.GetTodayTotalAmount(Agency).count);
            Assert.Equal(129, Card(order.userId).point);
            // The point log keeps the order of the two payments: 150 added, 100 used, 79 added,
            // with type 1 only on the use.
            Assert.Equal(new[] { "0:150", "1:100", "0:79" }, UserManager.Instance.GetOrderPoints(Agency, order.sn).Select(p => p.type + ":" + p.point));
            Assert.DoesNotContain(OrderManager.Instance.GetUnpayOrders(Agency), o => o.sn == order.sn);
        }

        [Fact]
        public void PrepaidTopUpRaisesTheBalanceThatPaysAnOrder()
        {
            OrderOrderDetailsVO order = OrderJobTests.Take("01030300002", Status.CLEANING, 12000);
            int today = Payments.GetTodayTotalAmount(Agency).count;

            // A 30000 top-up on a fresh customer's card, so prePaid reads exactly 30000.
            Assert.True(Payments.DoInsertPaymentInfo(Card(order.userId), true, 30000, true, null));
            Assert.Equal(30000, Card(order.userId).prePaid);

            // Paying the 12000 order from the balance leaves 30000 - 12000 = 18000 and clears the
            // order.
            Assert.True(Payments.TotalPaymentProcess(Payment(order, 12000, 0, 0, true)));
            Assert.Equal(18000, Card(order.userId).prePaid);
            Assert.Equal(0, OrderManager.Instance.FindOrder(Agency, order.sn.Value).unpayTotamt);
            // The top-up is money taken; paying out of the balance is not.
            Assert.Equal(today + 30000, Payments.GetTodayTotalAmount(Agency).count);
        }

        [Fact]
        public void PaidOrderGivesItsPaymentRequestAndResultAndAnUnpaidOneNone()
        {
            OrderOrderDetailsVO paid = OrderJobTests.Take("01030300004", Status.CLEANING, 11000);
            OrderOrderDetailsVO unpaid = OrderJobTests.Take("01030300005", Status.CLEANING, 6000);
            // Kept so the stored request and result can be compared with the ids Payment
            // generated.
            PaymentVO payment = Payment(paid, 11000, 0, 0);
            Assert.True(Payments.TotalPaymentProcess(payment));

            // The order window takes a stored request and a result of the same total as already paid.
            PaymentRequestVO request = Payments.GetPaymentRequest(Agency, paid.sn.Value);
            PaymentResultVO result = Payments.GetPaymentResult(Agency, paid.sn.Value);
            Assert.Equal(new object[] { payment.req.steId, paid.sn, 11000 }, new object[] { request.steId, request.orderSn, request.priceTotal });
            Assert.Equal(new object[] { payment.res.setleId, "00", paid.sn, 11000 }, new object[] { result.setleId, result.resultCode, result.orderSn, result.priceTotal });
            // An order never paid has no stored request or result, so both reads return null.
            Assert.Null(Payments.GetPaymentRequest(Agency, unpaid.sn.Value));
            Assert.Null(Payments.GetPaymentResult(Agency, unpaid.sn.Value));
        }

        [Fact]
        public void CustomerUnpaidOrdersAreListedForTheUnpaidPopup()
        {
            OrderOrderDetailsVO order = OrderJobTests.Take("01030300003", Status.CLEANING, 9000);
            // 4000 of 9000 is paid; the customer's unpaid row gives the remaining 5000 as product
            // price plus extra charge minus payment minus points used.
            Assert.True(Payments.TotalPaymentProcess(Payment(order, 4000, 0, 0)));

            MemberUnpayOrderVO unpaid = Assert.Single(OrderManager.Instance.GetUserTotalMissAmount(Agency, order.userId));
            Assert.Equal(5000, unpaid.productPrice + unpaid.addPrice - unpaid.payPrice - unpaid.usePoint);
            // With an empty status the customer's single order is found, carrying the same 5000.
            Assert.Equal(5000, Assert.Single(OrderManager.Instance.FindOrdersByUserIdAndStatus(Agency, "", order.userId)).unpayTotamt);
            Assert.Contains(OrderManager.Instance.GetUnpayOrders(Agency), o => o.sn == order.sn);
        }
    }
}
