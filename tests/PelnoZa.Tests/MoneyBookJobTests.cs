/*
 * Runs money book entries and the cost-type list through MoneyBookManager against the shared
 * service host, for the agency of the member UserManager holds. As part of the ServiceHost
 * collection, these tests share one store with the other classes there. So one test deletes what
 * it adds, and the other replaces the cost-type list wholesale.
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
    /// The money book through MoneyBookManager as its screen calls it, against the service host stand-in.
    /// </summary>
    [Collection("ServiceHost")]
    public class MoneyBookJobTests
    {
        private static MoneyBookManager Book { get { return MoneyBookManager.Instance; } }
        /// <summary>
        /// Read from UserManager on each use; MemberInfo must already be set before these tests
        /// run.
        /// </summary>
        private static int Agency { get { return UserManager.Instance.MemberInfo.agencyId; } }

        [Fact]
        public void EntryIsListedInItsMonthAndDeleted()
        {
            // The screen sends a new entry with idx 0 and reads the entry's idx from the month's list.
            Assert.True(Book.SaveMoneyBookItem(new AgencyMoneyBookVO() { agencyId = Agency, date = new DateTime(2026, 3, 9), payType = 1, amount = 45000, costType = "세제", memo = "3월분" }));

            // Assert.Single needs the month to hold only this entry, so no other test may leave an
            // entry in it. The month is matched by its yyyy-MM text.
            AgencyMoneyBookVO listed = Assert.Single(Book.GetMoneyBookItems(Agency, "2026-03"));
            Assert.Equal(new object[] { 45000, "세제", 1, new DateTime(2026, 3, 9) }, new object[] { listed.amount, listed.costType, listed.payType, listed.date });
            Assert.Empty(Book.GetMoneyBookItems(Agency, "2026-02"));

            // Deletion goes by the idx the service assigned, as read from the listing.
            Assert.True(Book.DeleteMoneyBookItem(listed.idx));
            Assert.Empty(Book.GetMoneyBookItems(Agency, "2026-03"));
        }

        [Fact]
        public void SavedCostTypesReplaceTheList()
        {
            Assert.True(Book.InsertCostTypeItems(new List<AgencyCostTypeVO>() { new AgencyCostTypeVO() { agencyId = Agency, costType = "세제" }, new AgencyCostTypeVO() { agencyId = Agency, costType = "전기" } }));
            // This second call replaces the first list rather than adding to it. An entry not sent
            // again is gone, and one sent in both calls appears once, in the order sent.
            Assert.True(Book.InsertCostTypeItems(new List<AgencyCostTypeVO>() { new AgencyCostTypeVO() { agencyId = Agency, costType = "전기" }, new AgencyCostTypeVO() { agencyId = Agency, costType = "수도" } }));

            Assert.Equal(new[] { "전기", "수도" }, Book.GetCostTypeItems(Agency).Select(c => c.costType));
        }
    }
}
