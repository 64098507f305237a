// Part of the service host stand-in (see Program.cs): the user API (…/api/rest/user): login, the
// shop's own account and tags, and its customers (search, card, register, edit, flags, memo, delete).
using System;
using System.Collections.Generic;
using System.Linq;
using PelnoZa.VO;

namespace ServiceHost
{
    /// <summary>
    /// Registers each handler with the host under an HTTP method and a route template, and every
    /// handler works on the host's shared Store. Handlers read path and form values through
    /// call[...] and call.Int, and request bodies through call.Json. A customer has one shared
    /// Members record and belongs to an agency only while it has a PointVO there, so adding,
    /// removing and per-agency flags go through Points. The keyword, tag and receipt searches pass
    /// their user ids through Simple, which drops duplicates and keeps only the agency's customers.
    /// Most updates answer Json.Result, which is false when the agency, customer or point record is
    /// not found.
    /// </summary>
    public class UserApi
    {
        private readonly Store store;

        public UserApi(Host host)
        {
            store = host.Store;
            host.Add("POST", "user/login", Login);
            host.Add("POST", "user/agency/findpassword", FindPassword);
            host.Add("POST", "user/agency/update", UpdateAgency);
            host.Add("POST", "user/agency/setting/amount", UpdateAmountSetting);
            host.Add("POST", "user/agency/photo/set", UpdatePhotos);
            host.Add("GET", "user/agency/{userId}", GetAgency);
            host.Add("GET", "user/agency/{agencyId}/tag", GetTag);
            host.Add("POST", "user/agency/{agencyId}/tag", SetTag);
            host.Add("POST", "user/agency/{agencyId}/tag/curr", SetCurrentTag);

            host.Add("POST", "user/member/add/agency/{agencyId}", AddMember);
            host.Add("POST", "user/member/set", UpdateMember);
            host.Add("GET", "user/member/{userId}", GetMember);
            host.Add("POST", "user/members", SearchAllMembers);
            host.Add("POST", "user/agency/members", AgencyMembers);
            host.Add("POST", "user/agency/{agencyId}/{agencyUserId}/member/keyword", SearchByKeyword);
            host.Add("GET", "user/agency/{agencyId}/{agencyUserId}/member/tag/{tag}", SearchByTag);
            host.Add("GET", "user/agency/{agencyId}/{agencyUserId}/member/receipt/{receiptNo}", SearchByReceipt);
            host.Add("GET", "user/agency/{agencyId}/member/{userId}", Card);
            host.Add("GET", "user/agency/{agencyId}/unregist_member/{userId}", Card);
            host.Add("GET", "user/agency/{agencyId}/member/{userId}/point", HasPoint);
            host.Add("POST", "user/insert/point", InsertPoint);
            host.Add("POST", "user/agency/{agencyId}/user/{userId}/memo", SetMemo);
            host.Add("POST", "user/agency/member/habitue", SetHabitue);
            host.Add("POST", "user/agency/member/push", SetPush);
            host.Add("POST", "user/agency/member/sms", SetSms);
            host.Add("POST", "user/member/update/grade/{grade}/agency/{agencyUserId}", SetGrades);
            host.Add("DELETE", "user/member/delete/agency/{agencyUserId}", DeleteMembers);
        }

        #region The shop's account
        private object Login(Call call)
        {
            AgencyMemberVO agency = store.Agency(call["userId"]);
            bool ok = agency != null && agency.member != null && agency.member.password == call["password"];
            return new AgencyMemberJson() { success = ok, result = ok ? agency : null, message = ok ? null : "wrong id or password" };
        }

        private object FindPassword(Call call)
        {
            AgencyMemberVO agency = store.Agency(call["agencyUserId"]);
            string phone = Store.Plain(call["phoneNumber"]);
            bool ok = agency != null && agency.member != null && Store.Plain(agency.bizrno) == Store.Plain(call["bizrno"])
                && (Store.Plain(agency.member.moblphonNo) == phone || Store.Plain(agency.member.tlphonNo) == phone);
            return new StringResultJsonData() { success = ok, result = ok ? agency.member.password : null };
        }

        /// <summary>
        /// The settings screen sends the whole account, the new password in member.password. The
        /// photos are kept: only agency/photo/set changes them.
        /// </summary>
        private object UpdateAgency(Call call)
        {
            AgencyMemberVO sent = call.Json<AgencyMemberVO>();
            int index = store.Agencies.FindIndex(a => a.userId == sent.userId);
            if (index < 0)
                return Json.Result(false);

            AgencyMemberVO old = store.Agencies[index];
            sent.agencyId = old.agencyId;
            sent.atchPhoto1 = old.atchPhoto1;
            sent.atchPhoto2 = old.atchPhoto2;
            sent.atchPhoto3 = old.atchPhoto3;
            sent.atchPhoto4 = old.atchPhoto4;
            store.Agencies[index] = Store.Account(sent);
            return Json.Result(true);
        }

        private object UpdateAmountSetting(Call call)
        {
            AgencyMemberVO sent = call.Json<AgencyMemberVO>();
            AgencyMemberVO agency = store.Agency(sent.agencyId);
            if (agency == null)
                return Json.Result(false);

            agency.minAmt = sent.minAmt;
            agency.deliverAddAmt = sent.deliverAddAmt;
            agency.saveRate = sent.saveRate;
            agency.upDownAmount = sent.upDownAmount;
            agency.quickCleanAmount = sent.quickCleanAmount;
            return Json.Result(true);
        }

        /// <summary>
        /// Keeps the names of the uploaded photos. The files themselves are not served (the client
        /// loads them from port 80 under /attachfiles/mber/).
        /// </summary>
        private object UpdatePhotos(Call call)
        {
            AgencyMemberVO agency = store.Agency(call["userId"]);
            if (agency == null)
                return Json.Result(false);

            agency.atchPhoto1 = call["atchPhoto1"] ?? agency.atchPhoto1;
            agency.atchPhoto2 = call["atchPhoto2"] ?? agency.atchPhoto2;
            agency.atchPhoto3 = call["atchPhoto3"] ?? agency.atchPhoto3;
            agency.atchPhoto4 = call["atchPhoto4"] ?? agency.atchPhoto4;
            return Json.Result(true);
        }

        private object GetAgency(Call call)
        {
            AgencyMemberVO agency = store.Agency(call["userId"]);
            return new AgencyMemberJson() { success = agency != null, result = agency };
        }

        private AgencyTagVO Tag(int agencyId)
        {
            AgencyTagVO tag;
            if (!store.Tags.TryGetValue(agencyId, out tag))
            {
                store.Tags[agencyId] = tag = new AgencyTagVO() { agencyId = agencyId };
            }
            return tag;
        }

        private object GetTag(Call call)
        {
            return new AgencyTagJson() { success = true, result = Tag(call.Int("agencyId")) };
        }

        private object SetTag(Call call)
        {
            AgencyTagVO tag = Tag(call.Int("agencyId"));
            tag.startTagId = call.Int("startTagId");
            tag.endTagId = call.Int("endTagId");
            return Json.Result(true);
        }

        private object SetCurrentTag(Call call)
        {
            Tag(call.Int("agencyId")).currTagId = call.Int("currTagId");
            return Json.Result(true);
        }
        #endregion

        #region Customers
        /// <summary>
        /// Registers a customer at the agency: the shared record and its point record there.
        /// </summary>
        private object AddMember(Call call)
        {
            int agencyId = call.Int("agencyId");
            MemberVO member = call.Json<MemberVO>();
            if (store.Agency(agencyId) == null || string.IsNullOrEmpty(member.userId) || store.Point(agencyId, member.userId) != null)
                return Json.Result(false);

            member.frstRegistPnttm = member.frstRegistPnttm ?? DateTime.Now;
            store.Members[member.userId] = Store.Record(member);
            store.Points.Add(new PointVO() { agencyId = agencyId, userId = member.userId, habitueYn = member.habitueYn ?? "N", frstRegistPnttm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
            return Json.Result(true);
        }

        private object UpdateMember(Call call)
        {
            MemberVO member = call.Json<MemberVO>();
            MemberVO old = store.Member(member.userId);
            if (old == null)
                return Json.Result(false);

            member.frstRegistPnttm = old.frstRegistPnttm;
            store.Members[member.userId] = Store.Record(member);
            return Json.Result(true);
        }

        private object GetMember(Call call)
        {
            MemberVO member = store.Member(call["userId"]);
            return new MemberJson() { success = member != null, result = member };
        }

        private static bool Matches(MemberVO member, string keyword)
        {
            keyword = Store.Plain(keyword);
            return (member.userNm ?? "").Contains(keyword) || Store.Plain(member.userId).Contains(keyword)
                || Store.Plain(member.moblphonNo).Contains(keyword) || Store.Plain(member.tlphonNo).Contains(keyword);
        }

        private object SearchAllMembers(Call call)
        {
            return new MemberListJson() { success = true, result = store.Members.Values.Where(m => Matches(m, call["searchKeyword"])).ToList() };
        }

        private object AgencyMembers(Call call)
        {
            int agencyId = call.Int("agencyId");
            return new MemberListJson() { success = true, result = store.Points.Where(p => p.agencyId == agencyId).Select(store.Card).ToList() };
        }

        private List<MemberSimpleVO> Simple(int agencyId, IEnumerable<string> userIds)
        {
            return userIds.Distinct().Where(id => store.Point(agencyId, id) != null).Select(id => store.Member(id))
                .Select(m => new MemberSimpleVO() { userId = m.userId, userNm = m.userNm, phoneNo1 = m.moblphonNo, phoneNo2 = m.tlphonNo, isMember = m.isMem }).ToList();
        }

        private object SearchByKeyword(Call call)
        {
            int agencyId = call.Int("agencyId");
            IEnumerable<string> found = store.Points.Where(p => p.agencyId == agencyId && Matches(store.Member(p.userId), call["searchKeyword"])).Select(p => p.userId);
            return new MemberSimpleListJson() { success = true, result = Simple(agencyId, found) };
        }

        /// <summary>
        /// Customers whose orders at the agency carry an item with this tag number.
        /// </summary>
        private object SearchByTag(Call call)
        {
            int agencyId = call.Int("agencyId");
            IEnumerable<string> found = store.Orders.Where(o => o.agencyId == agencyId && o.orderDetails != null && o.orderDetails.Any(d => d.tagId.ToString() == call["tag"])).Select(o => o.userId);
            return new MemberSimpleListJson() { success = true, result = Simple(agencyId, found) };
        }

        private object SearchByReceipt(Call call)
        {
            int agencyId = call.Int("agencyId");
            IEnumerable<string> found = store.Orders.Where(o => o.agencyId == agencyId && o.receiptNo == call["receiptNo"]).Select(o => o.userId);
            return new MemberSimpleListJson() { success = true, result = Simple(agencyId, found) };
        }

        private object Card(Call call)
        {
            PointVO point = store.Point(call.Int("agencyId"), call["userId"]);
            return new MemberJson() { success = point != null, result = point == null ? null : store.Card(point) };
        }

        private object HasPoint(Call call)
        {
            return Json.Result(store.Point(call.Int("agencyId"), call["userId"]) != null);
        }

        /// <summary>
        /// Makes a customer known elsewhere a customer of this agency too.
        /// </summary>
        private object InsertPoint(Call call)
        {
            PointVO point = call.Json<PointVO>();
            if (store.Member(point.userId) == null || store.Point(point.agencyId, point.userId) != null)
                return Json.Result(false);

            point.frstRegistPnttm = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            store.Points.Add(point);
            return Json.Result(true);
        }

        private object SetMemo(Call call)
        {
            PointVO point = store.Point(call.Int("agencyId"), call["userId"]);
            if (point != null)
                point.memo = call["memo"];
            return Json.Result(point != null);
        }

        private object SetHabitue(Call call)
        {
            PointVO point = store.Point(call.Int("agencyId"), call["userId"]);
            if (point != null)
                point.habitueYn = call["habitueYn"];
            return Json.Result(point != null);
        }

        private object SetPush(Call call)
        {
            MemberVO member = store.Member(call["userId"]);
            if (member != null)
                member.pushYn = call["pushYn"];
            return Json.Result(member != null);
        }

        private object SetSms(Call call)
        {
            MemberVO member = store.Member(call["userId"]);
            if (member != null)
                member.smsYn = call["smsYn"];
            return Json.Result(member != null);
        }

        private object SetGrades(Call call)
        {
            if (store.Agency(call["agencyUserId"]) == null)
                return Json.Result(false);

            foreach (MemberVO sent in call.Json<List<MemberVO>>())
            {
                MemberVO member = store.Member(sent.userId);
                if (member != null)
                    member.grade = call.Int("grade");
            }
            return Json.Result(true);
        }

        /// <summary>
        /// Removes the customers from the agency (their point records there); the shared records stay.
        /// </summary>
        private object DeleteMembers(Call call)
        {
            AgencyMemberVO agency = store.Agency(call["agencyUserId"]);
            if (agency == null)
                return Json.Result(false);

            foreach (MemberVO member in call.Json<List<MemberVO>>())
            {
                store.Points.Remove(store.Point(agency.agencyId, member.userId));
            }
            return Json.Result(true);
        }
        #endregion
    }
}
