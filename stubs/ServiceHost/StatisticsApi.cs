// Part of the service host stand-in (see Program.cs): the statistics API (…/api/rest/stat) and the
// present condition API (…/api/rest/presentCondition), worked out from the stored orders, pickup
// requests and payments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PelnoZa.VO;

namespace ServiceHost
{
    public class StatisticsApi
    {
        private readonly Store store;

        public StatisticsApi(Host host)
        {
            store = host.Store;
            host.Add("POST", "stat/agency/dates", Days);
            host.Add("POST", "stat/agency/date", Day);
            host.Add("GET", "stat/agency/{agencyId}/now/state/{date}", DayByPath);
            host.Add("POST", "stat/agency/date/products", Products);
            host.Add("POST", "stat/category", c => Report(c, (day, d) => d.ctgryCode));
            host.Add("POST", "stat/product", c => Report(c, (day, d) => d.ctgryCode + "/" + d.prdNm));
            host.Add("POST", "stat/day", c => Report(c, (day, d) => day, true));
            host.Add("POST", "stat/month", c => Report(c, (day, d) => day.Substring(0, 7), true));
            host.Add("POST", "stat/year", c => Report(c, (day, d) => day.Substring(0, 4), true));
            host.Add("POST", "stat/agency/date/result", PaymentResults);
            host.Add("GET", "presentCondition/category", Categories);
        }

        /// <summary>
        /// The day's figures: orders taken (their amounts and extra charges, those still unpaid),
        /// orders delivered, pickups and deliveries due, and the money taken (payments out of the
        /// prepaid balance aside).
        /// </summary>
        private AgencyStateVO State(int agencyId, DateTime day)
        {
            string date = day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            List<OrderOrderDetailsVO> orders = store.Orders.FindAll(o => o.agencyId == agencyId);
            List<OrderOrderDetailsVO> taken = orders.FindAll(o => Store.In(o.frstRegistPnttm, date));
            int pay = store.PaymentResults.Where(r => r.psitnId == agencyId && r.resultCode == "00" && r.payMethod != PaymentApi.PREPAID && Store.In(r.frstRegisterPnttm, date))
                .Sum(r => r.toPrice ?? 0);
            return new AgencyStateVO()
            {
                agencyId = agencyId,
                stateDate = day.Date,
                orderDate = day.Date,
                lastUpdtPnttm = DateTime.Now,
                orderCount = taken.Count,
                orderAmount = taken.Sum(o => o.totamt ?? 0),
                addAmount = taken.Sum(o => o.totAddpc ?? 0),
                unpaidCount = taken.Count(o => o.unpayTotamt > 0),
                unpaidAmount = taken.Where(o => o.unpayTotamt > 0).Sum(o => o.unpayTotamt.Value),
                releaseCount = orders.Count(o => o.orderSttus == OrderVO.OrderStatus.DELIVERTYDONE && Store.In(o.completeDt, date)),
                deliveryCount = orders.Count(o => o.visitAt != "Y" && Store.In(o.dlvHopeDt, date)),
                pickupCount = orders.Count(o => Store.In(o.collectHopeDt, date)) + store.CollectCalls.Count(c => c.agencyId == agencyId && Store.In(c.collectDate, date)),
                payAmount = pay,
                netIncomeAmount = pay
            };
        }

        /// <summary>
        /// The year's ("yyyy") days and the year before's on which orders were taken or completed or
        /// money came in: the home statistics tab compares each period with the one before.
        /// </summary>
        private object Days(Call call)
        {
            int agencyId = call.Int("agencyId");
            string yearBefore = (call.Int("searchdate") - 1).ToString();
            IEnumerable<DateTime?> dates = store.Orders.Where(o => o.agencyId == agencyId).SelectMany(o => new[] { o.frstRegistPnttm, o.completeDt })
                .Concat(store.PaymentResults.Where(r => r.psitnId == agencyId).Select(r => r.frstRegisterPnttm));
            List<AgencyStateVO> days = dates.Where(d => Store.In(d, call["searchdate"]) || Store.In(d, yearBefore)).Select(d => Store.Local(d.Value).Date).Distinct().OrderBy(d => d)
                .Select(d => State(agencyId, d)).ToList();
            return new AgencyStateVOListJson() { success = true, result = days };
        }

        private object Day(Call call)
        {
            AgencyStateVO sent = call.Json<AgencyStateVO>();
            return new AgencyStateVOJson() { success = true, result = State(sent.agencyId, Store.Local(sent.stateDate)) };
        }

        private object DayByPath(Call call)
        {
            return new AgencyStateVOJson() { success = true, result = State(call.Int("agencyId"), DateTime.ParseExact(call["date"], "yyyy-MM-dd", CultureInfo.InvariantCulture)) };
        }

        /// <summary>
        /// The items of the orders taken from start to end ("yyyy-MM-dd", both included), of the
        /// category unless it is none or "CAT000" (all), grouped by key (of the day taken and the
        /// item): a row a group, with its first item's category and product, the key as startDate
        /// for a period, and the figures: item lines, pieces, prices, extra charges and their sum.
        /// </summary>
        private StatisticsVOListJson Report(int agencyId, string start, string end, string category, Func<string, OrderDetailVO, string> key, bool period)
        {
            var items = store.Orders.Where(o => o.agencyId == agencyId)
                .Select(o => new { order = o, day = Store.Local(o.frstRegistPnttm.Value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) })
                .Where(o => string.CompareOrdinal(o.day, start) >= 0 && string.CompareOrdinal(o.day, end) <= 0)
                .SelectMany(o => o.order.orderDetails.Where(d => category == null || category == "CAT000" || d.ctgryCode == category).Select(d => new { o.day, item = d }));
            List<StatisticsVO> rows = items.GroupBy(i => key(i.day, i.item)).OrderBy(g => g.Key).Select(g => new StatisticsVO()
            {
                agencyId = agencyId,
                category = g.First().item.ctgryCode,
                prdNm = g.First().item.prdNm,
                startDate = period ? g.Key : null,
                count = g.Count(),
                qty = g.Sum(i => i.item.prdQy ?? 1),
                prdPc = g.Sum(i => i.item.prdPc ?? 0),
                prdAddPc = g.Sum(i => i.item.prdAddpc ?? 0),
                total = g.Sum(i => (i.item.prdPc ?? 0) + (i.item.prdAddpc ?? 0))
            }).ToList();
            return new StatisticsVOListJson() { success = true, result = rows };
        }

        /// <summary>
        /// The statistics screen's reports: by category, by product (of a category), and by day,
        /// month and year.
        /// </summary>
        private StatisticsVOListJson Report(Call call, Func<string, OrderDetailVO, string> key, bool period = false)
        {
            StatisticsVO sent = call.Json<StatisticsVO>();
            return Report(sent.agencyId, sent.startDate, sent.endDate, sent.category, key, period);
        }

        /// <summary>
        /// The products taken on the day ("yyyy-MM-dd").
        /// </summary>
        private object Products(Call call)
        {
            return Report(call.Int("agencyId"), call["date"], call["date"], null, (day, d) => d.ctgryCode + "/" + d.prdNm, false);
        }

        /// <summary>
        /// The month's ("yyyy-MM") payment results, with the customer's name and number; searchText,
        /// when given, is looked for in the name and id.
        /// </summary>
        private object PaymentResults(Call call)
        {
            int agencyId = call.Int("agencyId");
            string text = call["searchText"] ?? "";
            List<PaymentResultVO> results = store.PaymentResults.Where(r => r.psitnId == agencyId && Store.In(r.frstRegisterPnttm, call["searchdate"])).Select(r =>
            {
                PaymentResultVO result = Json.Copy(r);
                MemberVO member = store.Member(r.userId) ?? new MemberVO();
                result.userNm = member.userNm;
                result.moblphonNo = member.moblphonNo;
                return result;
            }).Where(r => (r.userNm ?? "").Contains(text) || (r.userId ?? "").Contains(text)).ToList();
            return new PaymentResultListJson() { success = true, result = results };
        }

        private object Categories(Call call)
        {
            return new ProductCategoryListJson() { success = true, result = store.Categories };
        }
    }
}
