/*
 * Checks the SMS texts OrderManager sends for accepted, cleaned and delivered orders, and what
 * OrderManager, UserManager and PaymentManager return when the service does not answer. Each
 * message is read back as the last one the host recorded for a phone number, so each phone number
 * here is used by one test. Order builds every order with the same receipt number, total and
 * registration time. Only the phone and the unpaid amount change, so any difference between texts
 * comes from those two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelnoZa.Management;
using PelnoZa.VO;
using Xunit;

namespace PelnoZa.Tests
{
    /// <summary>
    /// The client's own rules under the order and payment jobs: the texts OrderManager sends to the
    /// customer (read back from what reached the stand-in), and what the Managers answer when no
    /// reply comes.
    /// </summary>
    [Collection("ServiceHost")]
    public class OrderMessageTests
    {
        /// <summary>
        /// Shared across the ServiceHost collection; its Host exposes the recorded SMS store, and
        /// WithoutService takes the service down for one block.
        /// </summary>
        private readonly ServiceHostFixture service;

        public OrderMessageTests(ServiceHostFixture service)
        {
            this.service = service;
        }

        /// <summary>
        /// Two detail lines and a 23000 total; an unpaid amount of 0 makes the texts report the fee
        /// as prepaid or paid in full, any other value as owed, as the assertions below expect.
        /// </summary>
        private static OrderOrderDetailsVO Order(string phone, int unpaid)
        {
            return new OrderOrderDetailsVO()
            {
                member = new MemberVO() { userId = phone, userNm = "이문자" }, receiptNo = "00042", totamt = 23000, unpayTotamt = unpaid,
                frstRegistPnttm = new DateTime(2026, 3, 9, 14, 5, 0), orderDetails = new List<OrderDetailVO>() { new OrderDetailVO(), new OrderDetailVO() }
            };
        }

        private string SentTo(string phone)
        {
            // Last returns the most recent message for that number and throws if none was
            // recorded.
            return service.Host.Store.SentSms.Last(m => m.Key == phone).Value;
        }

        [Fact]
        public void CleaningDoneMessageGivesTheReceiptAndTheFeePaidOrOwed()
        {
            // Both orders go in one call; the item count in the text is 2 because each order has
            // two detail lines.
            OrderManager.Instance.SendCleaningDoneMessage(new List<OrderOrderDetailsVO>() { Order("01050500001", 0), Order("01050500002", 5000) });

            Assert.Contains("세탁물 2점", SentTo("01050500001"));
            Assert.Contains("인수증번호:00042\n선불요금:23000원", SentTo("01050500001"));
            Assert.Contains("인수증번호:00042\n후불요금:23000원", SentTo("01050500002"));
        }

        [Fact]
        public void SavedCleaningDoneMessageIsSentWithTheCustomersName()
        {
            string saved = Properties.Settings.Default.CleaningCompleteMessage;
            // The saved template's placeholder is replaced with the member name; finally restores
            // the setting so later tests send the default text.
            Properties.Settings.Default.CleaningCompleteMessage = "#{이름}님, 세탁이 끝났습니다.";
            try
            {
                OrderManager.Instance.SendCleaningDoneMessage(Order("01050500007", 0));
            }
            finally
            {
                Properties.Settings.Default.CleaningCompleteMessage = saved;
            }

            Assert.Equal("이문자님, 세탁이 끝났습니다.", SentTo("01050500007"));
        }

        [Fact]
        public void DeliveredMessageSaysPaidInFullOrWhatIsOwed()
        {
            OrderManager.Instance.SendCompleteOrderMessageToClient(new List<OrderOrderDetailsVO>() { Order("01050500003", 0), Order("01050500004", 5000) });

            Assert.StartsWith("이문자님께서 2026.03.09 14:05 날짜에", SentTo("01050500003"));
            Assert.Contains("요금은 23000원 완납하였습니다.\n인수증번호:00042", SentTo("01050500003"));
            Assert.Contains("요금은 23000원 에서 5000원을 미납하였습니다.", SentTo("01050500004"));
        }

        [Fact]
        public void NonMemberGetsNoAcceptMessage()
        {
            OrderOrderDetailsVO order = Order("01050500005", 0);
            // With isMem "N" nothing is recorded for this phone; the same order flagged "Y" then
            // gets the accept text.
            order.member.isMem = "N";
            OrderManager.Instance.SendAcceptOrderMessageToClient(order, true);
            Assert.DoesNotContain(service.Host.Store.SentSms, m => m.Key == "01050500005");

            order.member.isMem = "Y";
            OrderManager.Instance.SendAcceptOrderMessageToClient(order, true);
            Assert.Contains("접수되었습니다.\n인수증번호:00042\n선불요금:23000원", SentTo("01050500005"));
        }

        [Fact]
        public void OrderAndPaymentCallsFailWithoutAReply()
        {
            OrderOrderDetailsVO order = Order("01050500006", 0);
            order.agencyId = UserManager.Instance.MemberInfo.agencyId;
            // The host is stopped for this block, so AddOrder returns false with null and 0
            // outputs, GetNextRceiptNo returns -1, and both Managers set a non-empty LastError.
            service.WithoutService(() =>
            {
                OrderOrderDetailsVO added;
                int count;
                Assert.False(OrderManager.Instance.AddOrder(order, out added, out count));
                Assert.Null(added);
                Assert.Equal(0, count);
                Assert.NotEmpty(OrderManager.LastError);
                Assert.Equal(-1, UserManager.Instance.GetNextRceiptNo(order.agencyId.Value));
                Assert.False(PaymentManager.Instance.TotalPaymentProcess(new PaymentVO() { order = order }));
                Assert.NotEmpty(PaymentManager.LastError);
            });
        }
    }
}
