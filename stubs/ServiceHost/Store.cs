// Part of the service host stand-in (see Program.cs): all it holds, in memory, in the client's VO types.
using System;
using System.Collections.Generic;
using System.Globalization;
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
        public int LastOrderSn;
        public int LastItemIdx;
        /// <summary>
        /// The last receipt number given out, per agency.
        /// </summary>
        public Dictionary<int, int> ReceiptNos = new Dictionary<int, int>();
        /// <summary>
        /// Pickup requests: at most one per customer, agency and pickup day.
        /// </summary>
        public List<CollectCallVO> CollectCalls = new List<CollectCallVO>();
        public List<PaymentRequestVO> PaymentRequests = new List<PaymentRequestVO>();
        public List<PaymentResultVO> PaymentResults = new List<PaymentResultVO>();
        public List<PointLogVO> PointLogs = new List<PointLogVO>();
        public List<AgencyMoneyBookVO> MoneyBook = new List<AgencyMoneyBookVO>();
        public int LastMoneyBookIdx;
        public List<AgencyCostTypeVO> CostTypes = new List<AgencyCostTypeVO>();
        /// <summary>
        /// The SMS the client asked to send: receiver and text.
        /// </summary>
        public List<KeyValuePair<string, string>> SentSms = new List<KeyValuePair<string, string>>();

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
                Agencies.Add(Account(agency));
            }
            Categories.AddRange(seed.categories ?? new List<ProductCategoryVO>());
            Notices.AddRange(seed.notices ?? new List<BoardVO>());
        }

        public void AddAgency(string userId, string password)
        {
            Agencies.Add(Account(new AgencyMemberVO()
            {
                agencyId = Agencies.Count + 1,
                userId = userId,
                agencyNm = userId,
                member = new MemberVO() { userId = userId, password = password }
            }));
        }

        /// <summary>
        /// The account as the service's table holds it: the operating days and products, which the
        /// settings screen splits at commas, are "" when not set.
        /// </summary>
        public static AgencyMemberVO Account(AgencyMemberVO agency)
        {
            agency.operDay = agency.operDay ?? "";
            agency.operPrd = agency.operPrd ?? "";
            return agency;
        }

        /// <summary>
        /// The customer as the service's table holds it: no grade is grade 0.
        /// </summary>
        public static MemberVO Record(MemberVO member)
        {
            member.grade = member.grade ?? 0;
            return member;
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
            PaymentResultVO paid = PaymentResults.FindLast(r => r.psitnId == point.agencyId && r.userId == point.userId && r.resultCode == "00");
            card.resentPaidDate = paid == null ? null : paid.frstRegisterPnttm;

            List<OrderOrderDetailsVO> orders = OrdersOf(point.agencyId, point.userId);
            card.totalOrderCount = orders.Count;
            card.totalOrderAmount = orders.Sum(o => o.totamt ?? 0);
            card.totalAddOrderAmount = orders.Sum(o => o.totAddpc ?? 0);
            card.totalPayAmount = orders.Sum(o => o.paid ?? 0);
            card.totalUsePoint = orders.Sum(o => o.usePoint ?? 0);
            return card;
        }

        public OrderOrderDetailsVO Order(int? agencyId, int? sn)
        {
            return Orders.Find(o => o.agencyId == agencyId && o.sn == sn);
        }

        /// <summary>
        /// The customer as the agency sees it (its card), or the shared record when it isn't the agency's.
        /// </summary>
        public MemberVO Customer(int? agencyId, string userId)
        {
            PointVO point = Point(agencyId ?? 0, userId);
            return point != null ? Card(point) : Member(userId);
        }

        /// <summary>
        /// The order as the client reads it: a copy with its customer embedded.
        /// </summary>
        public OrderOrderDetailsVO Full(OrderOrderDetailsVO order)
        {
            OrderOrderDetailsVO copy = Json.Copy(order);
            copy.member = Customer(order.agencyId, order.userId);
            return copy;
        }

        /// <summary>
        /// What is left to pay: the items and their extra charges less what was paid in money and in points.
        /// </summary>
        public static void Recount(OrderVO order)
        {
            order.unpayTotamt = (order.totamt ?? 0) + (order.totAddpc ?? 0) - (order.paid ?? 0) - (order.usePoint ?? 0);
        }

        /// <summary>
        /// The client sends its dates in UTC; days are counted in local time.
        /// </summary>
        public static DateTime Local(DateTime date)
        {
            return date.Kind == DateTimeKind.Utc ? date.ToLocalTime() : date;
        }

        /// <summary>
        /// Whether the date lies in the year, month or day written as "yyyy", "yyyy-MM" or "yyyy-MM-dd".
        /// </summary>
        public static bool In(DateTime? date, string period)
        {
            return date != null && Local(date.Value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture).StartsWith(period ?? "");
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
