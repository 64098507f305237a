/*
 * Drives orders through OrderManager against the shared service host. The tests cover taking an
 * order, reading it back, moving it and its items between statuses, deleting items, and storing
 * memos, container and delivery data. They also find orders by day for the calendar tabs and for
 * pickup requests. Take registers a customer and places an order in one step; most tests start
 * from it, each with its own phone number so their orders stay apart. Orders are read again with
 * FindOrder after each change, so assertions check what the service stored rather than the object
 * that was sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelnoZa.Management;
using PelnoZa.VO;
using Xunit;
using Status = PelnoZa.VO.OrderVO.OrderStatus;

namespace PelnoZa.Tests
{
    /// <summary>
    /// Taking orders and moving them through the shop, through OrderManager as the order window,
    /// the home screen and the clean-process screen call it, against the service host stand-in.
    /// </summary>
    [Collection("ServiceHost")]
    public class OrderJobTests
    {
        internal static OrderManager Orders { get { return OrderManager.Instance; } }
        /// <summary>
        /// The agency of the member UserManager holds; every order and lookup here uses it.
        /// </summary>
        internal static int Agency { get { return UserManager.Instance.MemberInfo.agencyId; } }
        /// <summary>
        /// Today's local date in the yyyy-MM-dd form the by-date finders take.
        /// </summary>
        internal static string Today { get { return DateTime.Now.ToString("yyyy-MM-dd"); } }

        /// <summary>
        /// Registers the customer if need be and takes an order of one shirt per price, as the order
        /// window sends it; returns the order as read back.
        /// </summary>
        internal static OrderOrderDetailsVO Take(string phone, string status, params int[] prices)
        {
            // userNm is built from the phone without its first three digits, so each phone gets
            // its own name.
            var member = new MemberVO() { userId = phone, userNm = "손님" + phone.Substring(3), moblphonNo = phone, adres = "서울시 마포구", smsYn = "Y", pushYn = "N", appYn = "N", grade = 0 };
            // Registers only when SelectPointInfo returns false, so Take can be called again for
            // the same phone.
            if (!UserManager.Instance.SelectPointInfo(Agency, phone))
                Assert.True(UserManager.Instance.AddMember(member, Agency));

            // One detail per price, each of quantity 1 and carrying the order's status. orderQy
            // and totamt are the count and the sum: prices 4000 and 6000 give 2 and 10000.
            var order = new OrderOrderDetailsVO()
            {
                member = member, agencyId = Agency, userId = phone, frstRegisterId = "shop", isNonMemOrder = "N", orderSttus = status,
                purchaseType = "CASH", visitAt = "Y", readAt = "Y", orderQy = prices.Length, totamt = prices.Sum(),
                orderDetails = prices.Select(p => new OrderDetailVO()
                {
                    ctgryCode = "CAT002", ctgryNm = "상의", prdCode = "1", prdNm = "셔츠", prdPc = p, prdQy = 1, prdSttus = status, prdColor = "#FF000000", ironing = "N", quickClean = "N"
                }).ToList()
            };
            OrderOrderDetailsVO added;
            int count;
            Assert.True(Orders.AddOrder(order, out added, out count));
            // Reads the order back so callers get the item idx values the service assigned.
            // sn.Value throws if AddOrder left sn null.
            return Orders.FindOrder(Agency, added.sn.Value);
        }

        [Fact]
        public void TakenOrderIsReadBackWithItsItemsAndReceiptNumber()
        {
            // The member is read back from the service and set on the order, and its address then
            // shows up as orderAdres.
            Assert.True(UserManager.Instance.AddMember(new MemberVO() { userId = "01020200001", userNm = "김접수", moblphonNo = "01020200001", adres = "서울시 종로구" }, Agency));
            var order = new OrderOrderDetailsVO()
            {
                member = UserManager.Instance.GetMemberInfoOne("01020200001", Agency, true), agencyId = Agency, userId = "01020200001", orderSttus = Status.CLEANING, purchaseType = "CASH", totamt = 12000,
                orderDetails = new List<OrderDetailVO>()
                {
                    new OrderDetailVO() { ctgryCode = "CAT001", prdNm = "코트", prdPc = 9000, prdAddpc = 2000, prdSttus = Status.CLEANING },
                    new OrderDetailVO() { ctgryCode = "CAT002", prdNm = "셔츠", prdPc = 3000, prdAddpc = 0, prdSttus = Status.CLEANING }
                }
            };
            OrderOrderDetailsVO added;
            int count;
            Assert.True(Orders.AddOrder(order, out added, out count));
            // count is 1 for this new customer's first order and 2 after the same order is added
            // again below, so a repeated AddOrder makes another order.
            Assert.Equal(1, count);

            OrderOrderDetailsVO read = Orders.FindOrder(Agency, added.sn.Value);
            Assert.Equal("김접수", read.member.userNm);
            Assert.Equal("서울시 종로구", read.orderAdres);
            Assert.Equal(new[] { "코트", "셔츠" }, read.orderDetails.Select(d => d.prdNm));
            // The unpaid total comes from the items, not from totamt: 9000 + 2000 + 3000 + 0 =
            // 14000, while 12000 was sent.
            Assert.Equal(14000, read.unpayTotamt);

            // The order window writes the next receipt number on the order, five digits.
            read.receiptNo = string.Format("{0:00000}", UserManager.Instance.GetNextRceiptNo(Agency));
            Assert.True(Orders.UpdateOrderReceiptNo(read.sn.Value, read.receiptNo));
            Assert.Equal(read.receiptNo, Orders.FindOrder(Agency, read.sn.Value).receiptNo);
            // Once a number is stored, the next one offered is that number plus one; for example,
            // 00042 stored gives 43.
            Assert.Equal(int.Parse(read.receiptNo) + 1, UserManager.Instance.GetNextRceiptNo(Agency));

            Assert.True(Orders.AddOrder(order, out added, out count));
            Assert.Equal(2, count);
        }

        [Fact]
        public void OrderMovesFromWaitingToDelivered()
        {
            OrderOrderDetailsVO order = Take("01020200002", Status.WAIT, 5000);
            // Read after Take, so the waiting count already includes this order.
            int waiting = Orders.GetSummaryCounts(Agency).Single(c => c.title == Status.WAIT).count;

            // Only the target status and the order list are given; the order object itself is
            // still marked waiting.
            Assert.True(Orders.UpdateOrderStatus(Status.CLEANING, "shop", new List<OrderOrderDetailsVO>() { order }));
            Assert.Equal(Status.CLEANING, Orders.FindOrder(Agency, order.sn.Value).orderSttus);
            // The waiting tally drops by exactly one as the order leaves that status.
            Assert.Equal(waiting - 1, Orders.GetSummaryCounts(Agency).Single(c => c.title == Status.WAIT).count);

            // The clean-process screen marks the order and its items done before it sends them.
            order.orderSttus = Status.CLEANINGDONE;
            order.orderDetails.ForEach(d => d.prdSttus = Status.CLEANINGDONE);
            Assert.True(Orders.UpdateOrderStatus(Status.CLEANINGDONE, "shop", new List<OrderOrderDetailsVO>() { order }));
            Assert.Equal(Status.CLEANINGDONE, Orders.FindOrder(Agency, order.sn.Value).orderSttus);

            // No item status is set before this call, yet the item reads back as delivered, so
            // this move carries the items along.
            Assert.True(Orders.UpdateOrderStatus(Status.DELIVERTYDONE, "shop", new List<OrderOrderDetailsVO>() { order }));
            OrderOrderDetailsVO read = Orders.FindOrder(Agency, order.sn.Value);
            Assert.Equal(Status.DELIVERTYDONE, read.orderSttus);
            Assert.Equal(Status.DELIVERTYDONE, read.orderDetails[0].prdSttus);
            // The finder groups orders under their member; the order shows up under today's date.
            Assert.Contains(Orders.FindMemberOrderForDeliveryDoneByDate(Agency, Today).SelectMany(m => m.orders), o => o.sn == order.sn);
        }

        [Fact]
        public void OrderStatusFollowsItsItems()
        {
            OrderOrderDetailsVO order = Take("01020200003", Status.CLEANING, 4000, 6000);

            // With one of the two items done, the order stays in cleaning.
            Assert.True(Orders.UpdateOrderDetailStatus(order.sn.Value, Status.CLEANINGDONE, "shop", order.orderDetails.Take(1).ToList()));
            Assert.Equal(Status.CLEANING, Orders.FindOrder(Agency, order.sn.Value).orderSttus);

            Assert.True(Orders.UpdateOrderDetailStatus(order.sn.Value, Status.CLEANINGDONE, "shop", order.orderDetails.Skip(1).ToList()));
            // With every item done, the order itself moves to done.
            Assert.Equal(Status.CLEANINGDONE, Orders.FindOrder(Agency, order.sn.Value).orderSttus);
        }

        [Fact]
        public void OnlyWaitingItemsAreDeleted()
        {
            OrderOrderDetailsVO order = Take("01020200004", Status.WAIT, 4000, 6000);
            // The first item is now cleaning and the second is still waiting.
            Assert.True(Orders.UpdateOrderDetailStatus(order.sn.Value, Status.CLEANING, "shop", order.orderDetails.Take(1).ToList()));

            // An item past waiting can't be deleted: the call answers false and the item stays.
            Assert.False(Orders.DeleteOrderDetail(order.agencyId, order.sn, order.orderDetails[0]));
            Assert.True(Orders.DeleteOrderDetail(order.agencyId, order.sn, order.orderDetails[1]));
            OrderOrderDetailsVO read = Orders.FindOrder(Agency, order.sn.Value);
            Assert.Equal(4000, Assert.Single(read.orderDetails).prdPc);
            // The unpaid total follows the items: 10000 before, 4000 once the 6000 item is gone.
            Assert.Equal(4000, read.unpayTotamt);
        }

        [Fact]
        public void MemosContainerAndDeliveryDateReadBack()
        {
            OrderOrderDetailsVO order = Take("01020200005", Status.CLEANINGDONE, 8000);
            // Two days ahead at 15:00. The time must survive the round trip, while the delivery
            // finder matches only the date part.
            DateTime delivery = DateTime.Today.AddDays(2).AddHours(15);
            // As the delivery date popup sends it: to be delivered, not fetched.
            order.visitAt = "N";
            order.dlvHopeDt = delivery;

            // The memo calls take sn as nullable. The item memo goes by the idx the service
            // assigned, which is why Take reads the order back.
            Assert.True(Orders.UpdateOrderStoreMemo(order.sn, "단추 확인"));
            Assert.True(Orders.UpdateOrderDetailStoreMemo(order.orderDetails[0].idx, "얼룩"));
            Assert.True(Orders.UpdateOrderContainerNo(order.sn, "A-12"));
            Assert.True(Orders.UpdateOrderDelivery(order));

            OrderOrderDetailsVO read = Orders.FindOrder(Agency, order.sn.Value);
            Assert.Equal(new object[] { "단추 확인", "얼룩", "A-12", delivery }, new object[] { read.storeMemo, read.orderDetails[0].storeMemo, read.containerNo, read.dlvHopeDt });
            Assert.Contains(Orders.FindMemberOrderForDeliveryByDate(Agency, delivery.ToString("yyyy-MM-dd")).SelectMany(m => m.orders), o => o.sn == order.sn);
        }

        [Fact]
        public void CalendarTabsListTheOrderOnItsDays()
        {
            OrderOrderDetailsVO order = Take("01020200006", Status.CLEANING, 7000);
            order.visitAt = "N";
            order.dlvHopeDt = DateTime.Today.AddDays(1);
            // UpdateOrder saves the changed visit flag and delivery date along with the rest of
            // the order.
            Assert.True(Orders.UpdateOrder(order));

            // The order was received today, so it shows in today's receive tab. Under delivery it
            // shows only on tomorrow's date.
            Assert.Contains(Orders.FindMemberOrderForReceiveByDate(Agency, Today).SelectMany(m => m.orders), o => o.sn == order.sn);
            Assert.Contains(Orders.FindMemberOrderForDeliveryByDate(Agency, DateTime.Today.AddDays(1).ToString("yyyy-MM-dd")).SelectMany(m => m.orders), o => o.sn == order.sn);
            Assert.DoesNotContain(Orders.FindMemberOrderForDeliveryByDate(Agency, Today).SelectMany(m => m.orders), o => o.sn == order.sn);
            // Cleaning for 24 hours or more: not an order taken just now.
            Assert.Contains(Orders.FindOrderForCleaning(Agency, 0), o => o.sn == order.sn);
            Assert.DoesNotContain(Orders.FindOrderForCleaning(Agency, 1), o => o.sn == order.sn);
        }

        [Fact]
        public void PickupRequestIsListedOnItsDayOnceAndRemoved()
        {
            // An order for this phone comes first, so the customer exists for the pickup request.
            Take("01020200007", Status.DELIVERTYDONE, 1000);
            var request = new CollectCallVO() { agencyId = Agency, userId = "01020200007", userNm = "손님20200007", moblphonNo = "01020200007", collectDate = DateTime.Now, comment = "경비실", adres = "서울시 마포구" };

            Assert.True(UserManager.Instance.AddCollectCall(request));
            // Sending the same request a second time is refused.
            Assert.False(UserManager.Instance.AddCollectCall(request));
            OrderOrderDetailsVO listed = Orders.FindMemberOrderForCollectByDate(Agency, Today).Single(m => m.userId == "01020200007").orders.Single();
            // The request is listed as an entry with orderYN set to N, and its comment shows as
            // userMemo.
            Assert.Equal(new[] { "N", "경비실" }, new[] { listed.orderYN, listed.userMemo });

            // Removal goes through the listed entry, after which the customer drops out of the
            // day's pickup list.
            Assert.True(Orders.RemoveCollectCall(listed));
            Assert.DoesNotContain(Orders.FindMemberOrderForCollectByDate(Agency, Today), m => m.userId == "01020200007");
        }
    }
}
