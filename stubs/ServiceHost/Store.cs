// Part of the service host stand-in (see Program.cs): all it holds, in memory, in the client's VO types.
using System;
using System.Collections.Generic;
using System.Linq;
using PelnoZa.VO;

namespace ServiceHost
{
    public class Store
    {
        public List<AgencyMemberVO> Agencies = new List<AgencyMemberVO>();
        /// <summary>
        /// Customers by userId, shared by all agencies, as the client last sent them (grade, push
        /// and SMS flags included).
        /// </summary>
        public Dictionary<string, MemberVO> Members = new Dictionary<string, MemberVO>();
        /// <summary>
        /// A customer's record at one agency ("point" record): points (amount), prepaid balance,
        /// regular-customer flag and the agency's memo. A customer belongs to an agency while it has one.
        /// </summary>
        public List<PointVO> Points = new List<PointVO>();
        public Dictionary<int, AgencyTagVO> Tags = new Dictionary<int, AgencyTagVO>();
        public List<ProductCategoryVO> Categories = new List<ProductCategoryVO>();
        public List<AgencyProductVO> Products = new List<AgencyProductVO>();
        public int LastProductCode;
        public List<RepairItemVO> RepairItems = new List<RepairItemVO>();
        public List<BoardVO> Notices = new List<BoardVO>();
        /// <summary>
        /// Orders with their items. The order endpoints fill it; the customer card, the tag and
        /// receipt searches and the product counts read it.
        /// </summary>
        public List<OrderOrderDetailsVO> Orders = new List<OrderOrderDetailsVO>();

        public class Seed
        {
            public List<AgencyMemberVO> agencies { get; set; }
            public List<ProductCategoryVO> categories { get; set; }
            public List<BoardVO> notices { get; set; }
        }

        public void Load(string json)
        {
            Seed seed = Json.Read<Seed>(json);
            foreach (AgencyMemberVO agency in seed.agencies ?? new List<AgencyMemberVO>())
            {
                agency.agencyId = Agencies.Count + 1;
                Agencies.Add(agency);
            }
            Categories.AddRange(seed.categories ?? new List<ProductCategoryVO>());
            Notices.AddRange(seed.notices ?? new List<BoardVO>());
        }

        public void AddAgency(string userId, string password)
        {
            Agencies.Add(new AgencyMemberVO()
            {
                agencyId = Agencies.Count + 1,
                userId = userId,
                agencyNm = userId,
                member = new MemberVO() { userId = userId, password = password }
            });
        }

        public AgencyMemberVO Agency(int agencyId)
        {
            return Agencies.Find(a => a.agencyId == agencyId);
        }

        public AgencyMemberVO Agency(string userId)
        {
            return Agencies.Find(a => a.userId == userId);
        }

        public MemberVO Member(string userId)
        {
            MemberVO member;
            Members.TryGetValue(userId ?? "", out member);
            return member;
        }

        public PointVO Point(int agencyId, string userId)
        {
            return Points.Find(p => p.agencyId == agencyId && p.userId == userId);
        }

        public List<OrderOrderDetailsVO> OrdersOf(int agencyId, string userId)
        {
            return Orders.FindAll(o => o.agencyId == agencyId && o.userId == userId);
        }

        /// <summary>
        /// The customer as one agency sees it: the shared record, its point record there and the
        /// totals of its orders there.
        /// </summary>
        public MemberVO Card(PointVO point)
        {
            MemberVO card = Json.Copy(Member(point.userId));
            card.point = point.amount;
            card.prePaid = point.prePaid;
            card.habitueYn = point.habitueYn;
            card.agencyUserMemo = point.memo;

            List<OrderOrderDetailsVO> orders = OrdersOf(point.agencyId, point.userId);
            card.totalOrderCount = orders.Count;
            card.totalOrderAmount = orders.Sum(o => o.totamt ?? 0);
            card.totalAddOrderAmount = orders.Sum(o => o.totAddpc ?? 0);
            card.totalPayAmount = orders.Sum(o => o.paid ?? 0);
            card.totalUsePoint = orders.Sum(o => o.usePoint ?? 0);
            return card;
        }

        /// <summary>
        /// Phone numbers, ids and business numbers are compared without their dashes.
        /// </summary>
        public static string Plain(string value)
        {
            return (value ?? "").Replace("-", "");
        }
    }
}
