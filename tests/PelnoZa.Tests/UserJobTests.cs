/*
 * Exercises UserManager as the screens use it: login and the signed-in MemberInfo; the agency's
 * settings, amounts and tags; password recovery; and registering, finding, editing, flagging and
 * deleting customers. Register adds a member with a fixed address and flags to the given agency
 * and asserts that it succeeded. It returns the same object, so the caller sees whatever AddMember
 * changed in it. Tests that sign in as another account put the previous MemberInfo back, because
 * the other Managers and tests read the agency from it. Each test uses its own phone number so
 * records left by other tests in the shared store don't interfere.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PelnoZa.Management;
using PelnoZa.View.ViewModel;
using PelnoZa.VO;
using Xunit;

namespace PelnoZa.Tests
{
    /// <summary>
    /// Login, the shop's account and its customers, through UserManager as the screens call it,
    /// against the service host stand-in.
    /// </summary>
    [Collection("ServiceHost")]
    public class UserJobTests
    {
        private static UserManager Users { get { return UserManager.Instance; } }
        /// <summary>
        /// Read on each use, so it follows any change to MemberInfo.
        /// </summary>
        private static int Agency { get { return Users.MemberInfo.agencyId; } }

        private static MemberVO Register(string phone, string name, int agencyId)
        {
            var member = new MemberVO() { userId = phone, userNm = name, moblphonNo = phone, adres = "서울시 중구", smsYn = "Y", pushYn = "N", appYn = "N", grade = 0 };
            Assert.True(Users.AddMember(member, agencyId));
            return member;
        }

        [Fact]
        public void LoginChecksThePasswordAndKeepsTheAgency()
        {
            // MemberInfo is cleared first to show that a failed login leaves it null rather than
            // filling it.
            Users.MemberInfo = null;
            Assert.False(Users.LoginCheck("shop", "wrong"));
            Assert.Null(Users.MemberInfo);

            Assert.True(Users.LoginCheck("shop", "secret"));
            Assert.Equal("shop", Users.MemberInfo.userId);
            Assert.NotNull(Users.MemberInfo.member);

            AgencyMemberVO before = Users.MemberInfo;
            // Wrong password for another account: MemberInfo stays the very same object, not
            // replaced or cleared.
            Assert.False(Users.LoginCheck("branch", "secret"));
            Assert.Same(before, Users.MemberInfo);
        }

        [Fact]
        public void SettingsSaveKeepsThePhotoAndTheNewPassword()
        {
            // Opening days and password are changed on the read account, then the photo and the
            // account are saved by separate calls.
            AgencyMemberVO owner = Users.GetAgencyInfo("owner");
            var photo = new FileInfo(Path.Combine(Path.GetTempPath(), "shop-front.png"));
            File.WriteAllBytes(photo.FullName, new byte[] { 1, 2, 3 });
            owner.operDay = "1111100";
            owner.member.password = "new-pw";

            // The photo is stored under its file name, which is read back as atchPhoto1.
            Assert.True(Users.UpdateAgencyMemberPhoto("owner", "owner", photo, null, null, null));
            Assert.True(Users.UpdateAgencyMember(owner));

            AgencyMemberVO read = Users.GetAgencyInfo("owner");
            Assert.Equal("shop-front.png", read.atchPhoto1);
            Assert.Equal("1111100", read.operDay);
            // Logging in with the new password replaces MemberInfo, so the shop account is kept
            // and put back for the tests that follow.
            AgencyMemberVO shop = Users.MemberInfo;
            Assert.True(Users.LoginCheck("owner", "new-pw"));
            Users.MemberInfo = shop;
        }

        [Fact]
        public void AmountSettingAndTagsReadBack()
        {
            // All amount fields go in one call; quickCleanAmount is read back as the sample.
            Assert.True(Users.UpdateAgencyAmountSetting(new AgencyMemberVO() { agencyId = Agency, minAmt = 10000, deliverAddAmt = 2000, saveRate = 5, upDownAmount = 1000, quickCleanAmount = 3000 }));
            Assert.Equal(3000, Users.GetAgencyInfo("shop").quickCleanAmount);

            AgencyTagVO tag = Users.GetAgencyTag(Agency);
            tag.startTagId = 100;
            tag.endTagId = 999;
            tag.currTagId = 150;
            // The range is saved by UpdateAgencyTag and the current tag by UpdateAgencyCurrentTag;
            // reading back gives start 100, current 150 and end 999.
            Assert.True(Users.UpdateAgencyTag(tag));
            Assert.True(Users.UpdateAgencyCurrentTag(tag));
            AgencyTagVO read = Users.GetAgencyTag(Agency);
            Assert.Equal(new[] { 100, 150, 999 }, new[] { read.startTagId, read.currTagId, read.endTagId });
        }

        [Fact]
        public void PasswordIsFoundWithTheBusinessAndPhoneNumbers()
        {
            AgencyMemberVO branch = Users.GetAgencyInfo("branch");
            branch.bizrno = "1234567890";
            branch.member.moblphonNo = "01022223333";
            // The numbers are stored as digits only; the lookup below passes them with dashes and
            // still matches, while a phone that doesn't match returns null.
            Assert.True(Users.UpdateAgencyMember(branch));

            Assert.Equal("pw2", Users.FindAgencyPassword("branch", "123-45-67890", "010-2222-3333"));
            Assert.Null(Users.FindAgencyPassword("branch", "123-45-67890", "010-0000-0000"));
        }

        [Fact]
        public void RegisteredCustomerIsFoundByKeywordWithTheCardTotals()
        {
            // Before registration the customer has no point record at this agency and no member
            // info.
            Assert.False(Users.SelectPointInfo(Agency, "01011112222"));
            Assert.Null(Users.GetMemberInfo("01011112222"));
            Register("01011112222", "김세탁", Agency);
            Assert.True(Users.SelectPointInfo(Agency, "01011112222"));

            List<MemberSimpleVO> found = Users.SearchAgencyMembersByKeyword(Agency, "shop", "김세탁");
            Assert.Equal("01011112222", Assert.Single(found).userId);
            // The third argument is whether the search result is a member, "Y" here.
            MemberVO card = Users.GetMemberInfoOne(found[0].userId, Agency, found[0].isMember == "Y");
            Assert.Equal("김세탁", card.userNm);
            // CustomerInfoControl computes the unpaid amount from these four.
            Assert.Equal(0, card.totalOrderAmount.Value + card.totalAddOrderAmount.Value - (card.totalPayAmount.Value + card.totalUsePoint.Value));
        }

        [Fact]
        public void EditedCustomerReadsBackEdited()
        {
            MemberVO member = Register("01044445555", "정수정", Agency);
            member.adres = "부산시 해운대구";
            // lastUpdusrId names the account making the change.
            member.lastUpdusrId = "shop";
            Assert.True(Users.UpdateMember(member));

            Assert.Equal("부산시 해운대구", Users.GetMemberInfoOne("01044445555", Agency, true).adres);
        }

        [Fact]
        public void MemoFlagsAndGradeReadBack()
        {
            Register("01055556666", "박단골", Agency);
            MemberVO card = Users.GetMemberInfoOne("01055556666", Agency, true);
            card.agencyUserMemo = "드라이만";

            // Memo, regular-customer flag, push and SMS flags and grade each go by a separate
            // call; the agency list then shows all five.
            Assert.True(Users.SaveMemberMemo(Agency, new MemberViewModel() { Member = card }));
            Assert.True(Users.UpdagteMemberHabitue(Agency, card.userId, "Y"));
            Assert.True(Users.UpdagteMemberPushYN("shop", card.userId, "Y"));
            Assert.True(Users.UpdagteMemberSMSYN("shop", card.userId, "N"));
            Assert.True(Users.UpdateMemberGrades(2, "shop", new List<MemberVO>() { card }));

            MemberVO read = Users.SearchAgencyMembers(Agency, false).Single(m => m.userId == card.userId);
            Assert.Equal(new object[] { "드라이만", "Y", "Y", "N", 2 }, new object[] { read.agencyUserMemo, read.habitueYn, read.pushYn, read.smsYn, read.grade });
        }

        [Fact]
        public void DeletedCustomerLeavesTheAgencyLists()
        {
            Register("01077778888", "최삭제", Agency);
            Assert.Contains(Users.SearchAgencyMembers(Agency, false), m => m.userId == "01077778888");

            // Only userId is set on the MemberVO given, and that is enough for the delete.
            Assert.True(Users.DeleteMembers("shop", new List<MemberVO>() { new MemberVO() { userId = "01077778888" } }));
            Assert.DoesNotContain(Users.SearchAgencyMembers(Agency, false), m => m.userId == "01077778888");
            Assert.Empty(Users.SearchAgencyMembersByKeyword(Agency, "shop", "최삭제"));
        }

        [Fact]
        public void CustomerOfAnotherAgencyJoinsThroughAPointRecord()
        {
            // Registered at the branch agency, the customer has no point record at this one,
            // though the search across all agencies finds them.
            Register("01099990000", "이지점", Users.GetAgencyInfo("branch").agencyId);
            Assert.False(Users.SelectPointInfo(Agency, "01099990000"));
            Assert.Contains(Users.GetAllMembersAtAll("이지점"), m => m.userId == "01099990000");

            // A zero-amount point record for this agency links the customer, after which their
            // card reads here with their name.
            Assert.True(Users.insertPoint(new PointVO() { agencyId = Agency, userId = "01099990000", amount = 0, habitueYn = "N", prePaid = 0 }));
            Assert.True(Users.SelectPointInfo(Agency, "01099990000"));
            Assert.Equal("이지점", Users.GetMemberInfoOne("01099990000", Agency, true).userNm);
        }

        [Fact]
        public void AddMemberStripsDashesFromTheId()
        {
            MemberVO member = Register("010-3333-4444", "한대시", Agency);

            // AddMember writes the dash-free number back into the object it was given, which
            // Register returns.
            Assert.Equal("01033334444", member.userId);
            Assert.True(Users.SelectPointInfo(Agency, "01033334444"));
        }
    }
}
