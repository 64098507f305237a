// Part of the service host stand-in (see Program.cs): the product API (…/api/rest/product): the
// categories, the agency's products and favourites, and its repair items.
using System;
using System.Linq;
using PelnoZa.VO;

namespace ServiceHost
{
    public class ProductApi
    {
        private readonly Store store;

        public ProductApi(Host host)
        {
            store = host.Store;
            host.Add("GET", "product/agency/category", Categories);
            host.Add("GET", "product/agency/{agencyId}/getall", GetAll);
            host.Add("GET", "product/agency/{agencyId}/favorites", Favorites);
            host.Add("GET", "product/agency/{agencyId}/{userId}/favorites", MemberFavorites);
            host.Add("POST", "product/agency/product/add", AddProduct);
            host.Add("POST", "product/agency/product/update", UpdateProduct);
            host.Add("DELETE", "product/agency/product/delete", RemoveProduct);
            host.Add("POST", "product/agency/product/order/count", OrderCount);
            host.Add("GET", "product/agency/repair_item/list/{agencyId}", RepairItems);
            host.Add("POST", "product/agency/repair_item", AddRepairItem);
            host.Add("DELETE", "product/agency/repair_item", RemoveRepairItem);
        }

        private object Categories(Call call)
        {
            return new ProductCategoryListJson() { success = true, result = store.Categories };
        }

        private object GetAll(Call call)
        {
            int agencyId = call.Int("agencyId");
            return new ProductCategoryAgencyProductsListJson()
            {
                success = true,
                result = store.Categories.Select(c => new ProductCategoryAgencyProductsVO()
                {
                    seq = c.seq,
                    ctgryCode = c.ctgryCode,
                    ctgryNm = c.ctgryNm,
                    agencyProducts = store.Products.Where(p => p.agencyId == agencyId && p.ctgryCode == c.ctgryCode).ToList()
                }).ToList()
            };
        }

        private object Favorites(Call call)
        {
            int agencyId = call.Int("agencyId");
            return new AgencyProductListJson() { success = true, result = store.Products.Where(p => p.agencyId == agencyId && p.favorite == "Y").ToList() };
        }

        /// <summary>
        /// The agency's products this customer has ordered there.
        /// </summary>
        private object MemberFavorites(Call call)
        {
            int agencyId = call.Int("agencyId");
            var ordered = store.OrdersOf(agencyId, call["userId"]).Where(o => o.orderDetails != null).SelectMany(o => o.orderDetails).Select(d => d.prdCode).ToList();
            return new AgencyProductListJson() { success = true, result = store.Products.Where(p => p.agencyId == agencyId && ordered.Contains(p.prdCode.ToString())).ToList() };
        }

        private int FindProduct(AgencyProductVO product)
        {
            return store.Products.FindIndex(p => p.agencyId == product.agencyId && p.prdCode == product.prdCode);
        }

        private object AddProduct(Call call)
        {
            AgencyProductVO product = call.Json<AgencyProductVO>();
            if (store.Agency(product.agencyId ?? 0) == null || !store.Categories.Any(c => c.ctgryCode == product.ctgryCode))
                return new AgencyProductJson() { success = false, message = "unknown agency or category" };

            product.prdCode = ++store.LastProductCode;
            product.sortSeq = store.Products.Where(p => p.agencyId == product.agencyId && p.ctgryCode == product.ctgryCode).Max(p => p.sortSeq + 1) ?? 0;
            product.frstRegistPnttm = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            store.Products.Add(product);
            return new AgencyProductJson() { success = true, result = product };
        }

        private object UpdateProduct(Call call)
        {
            AgencyProductVO product = call.Json<AgencyProductVO>();
            int index = FindProduct(product);
            if (index < 0)
                return Json.Result(false);

            product.frstRegistPnttm = store.Products[index].frstRegistPnttm;
            product.sortSeq = product.sortSeq ?? store.Products[index].sortSeq;
            store.Products[index] = product;
            return Json.Result(true);
        }

        private object RemoveProduct(Call call)
        {
            int index = FindProduct(call.Json<AgencyProductVO>());
            if (index >= 0)
                store.Products.RemoveAt(index);
            return Json.Result(index >= 0);
        }

        /// <summary>
        /// How many order items at the agency are of this product.
        /// </summary>
        private object OrderCount(Call call)
        {
            AgencyProductVO product = call.Json<AgencyProductVO>();
            int count = store.Orders.Where(o => o.agencyId == product.agencyId && o.orderDetails != null)
                .Sum(o => o.orderDetails.Count(d => d.prdCode == product.prdCode.ToString()));
            return new IntResultJsonData() { success = true, result = count };
        }

        private object RepairItems(Call call)
        {
            int agencyId = call.Int("agencyId");
            return new RepairItemListJson() { success = true, result = store.RepairItems.FindAll(r => r.agencyId == agencyId) };
        }

        private object AddRepairItem(Call call)
        {
            RepairItemVO item = call.Json<RepairItemVO>();
            if (store.Agency(item.agencyId) == null)
                return Json.Result(false);

            store.RepairItems.Add(item);
            return Json.Result(true);
        }

        private object RemoveRepairItem(Call call)
        {
            RepairItemVO item = call.Json<RepairItemVO>();
            int index = store.RepairItems.FindIndex(r => r.agencyId == item.agencyId && r.repairItem == item.repairItem && r.amount == item.amount);
            if (index >= 0)
                store.RepairItems.RemoveAt(index);
            return Json.Result(index >= 0);
        }
    }
}
