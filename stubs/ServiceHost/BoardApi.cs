// Part of the service host stand-in (see Program.cs): the board API (…/api/rest/board): the notices
// from the seed file, a page at a time, and their count.
using System;
using System.Collections.Generic;
using System.Linq;
using PelnoZa.VO;

namespace ServiceHost
{
    public class BoardApi
    {
        private readonly Store store;

        public BoardApi(Host host)
        {
            store = host.Store;
            host.Add("GET", "board/agency/notice/count", Count);
            host.Add("GET", "board/agency/notice/start/{start}/end/{end}", Page);
        }

        private object Count(Call call)
        {
            return new IntResultJsonData() { success = true, result = store.Notices.Count };
        }

        /// <summary>
        /// Rows start to end, counted from 1, both included; rowNum is the row.
        /// </summary>
        private object Page(Call call)
        {
            int start = Math.Max(call.Int("start"), 1);
            List<BoardVO> page = store.Notices.Skip(start - 1).Take(call.Int("end") - start + 1).ToList();
            for (int i = 0; i < page.Count; i++)
            {
                page[i].rowNum = start + i;
            }
            return new BoardListJson() { success = true, result = page };
        }
    }
}
