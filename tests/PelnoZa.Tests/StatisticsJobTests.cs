/*
 * Creates orders with OrderJobTests.Take, pays or delivers them, and checks how StatisticsManager,
 * PresentConditionManager and OrderManager report them. The reports covered are the sales list and
 * payment results, today's counts and amounts, and the day, month, category and product reports.
 * Each figure is read before the order is taken and compared as that value plus this order's
 * share, because other tests write to the same store on the same day. Both Take calls with two
 * prices give a 7000 order and raise the quantity of the named product by two.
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
    /// The present-condition screen and the home statistics tab, through StatisticsManager,
    /// PresentConditionManager and OrderManager, over orders and payments made in the test.
    /// </summary>
    [Collection("ServiceHost")]
    public class StatisticsJobTests
    {
        private static StatisticsManager Stats { get { return StatisticsManager.Instance; } }
        private static int Agency { get { return OrderJobTests.Agency; } }

        [Fact]
        public void PresentConditionListsTheSalesTheDeliveredAndThePayments()
        {
            OrderOrderDetailsVO order = OrderJobTests.Take("01040400001", Status.CLEANINGDONE, 11000);
            // 6000 of the 11000 order is paid before it is marked delivered, leaving 5000 owed.
            Assert.True(PaymentManager.Instance.TotalPaymentProcess(PaymentJobTests.Payment(order, 6000, 0, 0)));
            Assert.True(OrderManager.Instance.UpdateOrderStatus(Status.DELIVERTYDONE, "shop", new[] { order }.ToList()));

            // The full category list starts with CAT000, while PresentConditionManager's starts at
            // CAT001.
            Assert.Equal("CAT000", ProductCategoryVO.getInstance()[0].ctgryCode);
            Assert.Equal("CAT001", PresentConditionManager.Instance.GetCategory()[0].ctgryCode);
            OrderOrderDetailsVO sold = Stats.GetSalesAtAgencyMember(Agency).Single(o => o.sn == order.sn);
            // The sales tab counts what is left unpaid and the cash taken from these.
            Assert.Equal(new[] { 11000, 0, 6000, 6000 }, new[] { sold.totamt.Value, sold.totAddpc.Value, sold.paid.Value, sold.orderDetails[0].cashPrice });
            // The delivered order is listed under DELIVERTYDONE with an empty keyword.
            Assert.Contains(OrderManager.Instance.FindOrdersByKeywordAndStatus(Agency, Status.DELIVERTYDONE, ""), o => o.sn == order.sn);
            // Filtered to the current yyyy-MM month and the customer name keyword; the one result
            // has payMethod "0", which Payment sets only for a CASH purchase type.
            PaymentResultVO paid = Assert.Single(Stats.GetAgencyPayResult(Agency, DateTime.Now.ToString("yyyy-MM"), "손님40400001"));
            Assert.Equal(new object[] { "01040400001", 6000, "0" }, new object[] { paid.moblphonNo, paid.toPrice, paid.payMethod });
        }

        [Fact]
        public void DayFiguresCountTheOrdersTakenAndTheMoneyTaken()
        {
            string today = OrderJobTests.Today;
            AgencyStateVO before = Stats.GetNowDateState(Agency, today);
            // A new StatisticsVO stands in when the product has no row yet today, so the baseline
            // is its default qty.
            int shirts = (Stats.GetDateProducts(Agency, today).SingleOrDefault(p => p.prdNm == "셔츠") ?? new StatisticsVO()).qty;

            // A 3000 plus 4000 order paid in full: the order count rises by one, and the order and
            // pay amounts by 7000 each.
            OrderOrderDetailsVO order = OrderJobTests.Take("01040400002", Status.CLEANING, 3000, 4000);
            Assert.True(PaymentManager.Instance.TotalPaymentProcess(PaymentJobTests.Payment(order, 7000, 0, 0)));

            AgencyStateVO now = Stats.GetNowDateState(Agency, today);
            Assert.Equal(new[] { before.orderCount + 1, before.orderAmount + 7000, before.payAmount + 7000 }, new[] { now.orderCount, now.orderAmount, now.payAmount });
            // The single-date query and the year list's row for today must agree with
            // GetNowDateState.
            Assert.Equal(now.orderCount, Stats.GetAgencyDateStatistics(new AgencyStateVO() { agencyId = Agency, stateDate = DateTime.Today }).orderCount);
            AgencyStateVO row = Stats.GetAgencyDateStatisticsList(Agency, DateTime.Now.ToString("yyyy")).Single(s => s.stateDate == DateTime.Today);
            Assert.Equal(now.payAmount, row.payAmount);
            Assert.Equal(shirts + 2, Stats.GetDateProducts(Agency, today).Single(p => p.prdNm == "셔츠").qty);
        }

        [Fact]
        public void ReportsGroupTheItemsTakenByPeriodCategoryAndProduct()
        {
            string today = OrderJobTests.Today;
            // Baseline day total, or the default StatisticsVO's total when there is no row yet.
            long sold = (Stats.GetDayStatistics(today, today).SingleOrDefault() ?? new StatisticsVO()).total;
            int shirts = Stats.GetProductyStatistics(today, today, "CAT002").Where(s => s.prdNm == "셔츠").Sum(s => s.qty);

            // Taken but not paid: the day report counts order totals, so it rises by 2000 + 5000 =
            // 7000.
            OrderJobTests.Take("01040400003", Status.CLEANING, 2000, 5000);

            StatisticsVO day = Assert.Single(Stats.GetDayStatistics(today, today));
            Assert.Equal(new object[] { today, sold + 7000 }, new object[] { day.startDate, day.total });
            Assert.Equal(DateTime.Now.ToString("yyyy-MM"), Assert.Single(Stats.GetMonthStatistics(today, today)).startDate);
            Assert.Equal(shirts + 2, Stats.GetProductyStatistics(today, today, "CAT002").Single(s => s.prdNm == "셔츠").qty);
            Assert.Contains(Stats.GetCategoryStatistics(today, today), s => s.category == "CAT002");
            // A year with no orders gives an empty report.
            Assert.Empty(Stats.GetYearStatistics("2000-01-01", "2000-12-31"));
        }
    }
}
