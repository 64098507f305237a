// Part of the service host stand-in (see Program.cs): the money book API (…/api/rest/moneybook): the
// agency's expense entries by month, and its cost types.
using System.Collections.Generic;
using System.Linq;
using PelnoZa.VO;

namespace ServiceHost
{
    public class MoneyBookApi
    {
        private readonly Store store;

        public MoneyBookApi(Host host)
        {
            store = host.Store;
            host.Add("POST", "moneybook/agency/moneybook", SaveEntry);
            host.Add("DELETE", "moneybook/agency/moneybook/{idx}", DeleteEntry);
            host.Add("POST", "moneybook/agency/get/items", Entries);
            host.Add("GET", "moneybook/agency/{agencyId}/costtypes", CostTypes);
            host.Add("POST", "moneybook/agency/costtype/items", SaveCostTypes);
        }

        /// <summary>
        /// idx 0 is a new entry and gets the next idx; any other replaces that entry.
        /// </summary>
        private object SaveEntry(Call call)
        {
            AgencyMoneyBookVO entry = call.Json<AgencyMoneyBookVO>();
            int index = store.MoneyBook.FindIndex(e => e.idx == entry.idx);
            if (store.Agency(entry.agencyId) == null || (entry.idx != 0 && index < 0))
                return Json.Result(false);

            if (entry.idx == 0)
            {
                entry.idx = ++store.LastMoneyBookIdx;
                store.MoneyBook.Add(entry);
            }
            else
            {
                store.MoneyBook[index] = entry;
            }
            return Json.Result(true);
        }

        private object DeleteEntry(Call call)
        {
            return Json.Result(store.MoneyBook.RemoveAll(e => e.idx == call.Int("idx")) > 0);
        }

        /// <summary>
        /// The entries of the month ("yyyy-MM").
        /// </summary>
        private object Entries(Call call)
        {
            int agencyId = call.Int("agencyId");
            return new AgencyMoneyBookListJson() { success = true, result = store.MoneyBook.FindAll(e => e.agencyId == agencyId && Store.In(e.date, call["date"])) };
        }

        private object CostTypes(Call call)
        {
            int agencyId = call.Int("agencyId");
            return new AgencyCostTypeListJson() { success = true, result = store.CostTypes.FindAll(c => c.agencyId == agencyId) };
        }

        /// <summary>
        /// The client sends the whole edited list: it replaces the agency's cost types. (An empty
        /// list names no agency, so it changes nothing.)
        /// </summary>
        private object SaveCostTypes(Call call)
        {
            List<AgencyCostTypeVO> sent = call.Json<List<AgencyCostTypeVO>>();
            store.CostTypes.RemoveAll(c => sent.Any(s => s.agencyId == c.agencyId));
            store.CostTypes.AddRange(sent);
            return Json.Result(true);
        }
    }
}
