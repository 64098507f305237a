/*
 * Checks the notice board, SMS and push calls against the shared service host, then cuts the
 * service off and checks the failure value each Manager answers with. The fixture comes in through
 * the constructor, and its store gives the expected notice count.
 */
using System.Collections.Generic;
using PelnoZa.Management;
using PelnoZa.VO;
using Xunit;

namespace PelnoZa.Tests
{
    /// <summary>
    /// Notices, SMS and push against the service host stand-in, and what the Managers answer when
    /// no reply comes.
    /// </summary>
    [Collection("ServiceHost")]
    public class NoticeAndMessageTests
    {
        private readonly ServiceHostFixture service;

        public NoticeAndMessageTests(ServiceHostFixture service)
        {
            this.service = service;
        }

        [Fact]
        public void NoticesArePagedFromRowOne()
        {
            // The count must equal the stored notices, so this holds only while nothing else in
            // the collection adds notices.
            int count = BoardManager.Instance.GetNoticeListCount();
            Assert.Equal(service.Host.Store.Notices.Count, count);

            // The two arguments are the first and last row number, inclusive. Rows 1 to 10 return
            // every notice only while there are at most ten.
            List<BoardVO> all = BoardManager.Instance.GetNoticeList(1, 10);
            Assert.Equal(count, all.Count);
            Assert.Equal(1, all[0].rowNum);
            // Rows 2 to 2 yield exactly the second notice, with rowNum 2 and the same subject as
            // all[1]. So row numbers start at 1 and the order is stable between calls.
            BoardVO second = Assert.Single(BoardManager.Instance.GetNoticeList(2, 2));
            Assert.Equal(2, second.rowNum);
            Assert.Equal(all[1].nttSj, second.nttSj);
        }

        [Fact]
        public void SmsAndPushAreSent()
        {
            Assert.True(SmsManager.Instance.SendSMS("01012345678", "01011112222", "세탁이 완료되었습니다."));
            Assert.True(PushManager.Instance.SendPush("01011112222", "세탁이 완료되었습니다.", PushManager.TYPE_CLEANING_DONE));
        }

        [Fact]
        public void NoReplyCountsAsFailureAndSetsLastError()
        {
            AgencyMemberVO shop = UserManager.Instance.MemberInfo;
            service.WithoutService(() =>
            {
                // A failed login leaves the member already held in place, so later tests keep
                // their agency.
                Assert.False(UserManager.Instance.LoginCheck("shop", "secret"));
                Assert.Same(shop, UserManager.Instance.MemberInfo);
                // Failures show as false, null, -1 or 0 depending on the call. The reason goes to
                // each Manager's static LastError.
                Assert.NotEmpty(UserManager.LastError);
                Assert.Null(UserManager.Instance.GetMemberInfoOne("01011112222", shop.agencyId, true));
                Assert.Equal(-1, ProductManager.Instance.GetOrderProductCount(new AgencyProductVO()));
                Assert.NotEmpty(ProductManager.LastError);
                // The notice count answers 0 here, the same as an empty board, unlike the product
                // count's -1.
                Assert.Equal(0, BoardManager.Instance.GetNoticeListCount());
                Assert.False(SmsManager.Instance.SendSMS("01012345678", "01011112222", "x"));
                Assert.False(PushManager.Instance.SendPush("01011112222", "x", PushManager.TYPE_CLEANING_DONE));
            });
        }
    }
}
