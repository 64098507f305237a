/*
 * Adds, lists, favourites and removes agency products through ProductManager, and seeds, reads and
 * deletes repair items through RepairItemInfoManager, checking each change by reading it back. Add
 * creates a 3000 product in a category and fails the test at once if the service returns null. The
 * repair test clears RepairItemInfoManager's static list before each init, so InitRepairItemInfo
 * goes to the service instead of a list already held.
 */
using System.Linq;
using PelnoZa.Management;
using PelnoZa.VO;
using Xunit;

namespace PelnoZa.Tests
{
    /// <summary>
    /// Products, favourites and repair items, through ProductManager and RepairItemInfoManager as
    /// the settings screen and the order window call them, against the service host stand-in.
    /// </summary>
    [Collection("ServiceHost")]
    public class ProductJobTests
    {
        private static ProductManager Products { get { return ProductManager.Instance; } }
        /// <summary>
        /// The agency of the account the shared fixture signed in with.
        /// </summary>
        private static int Agency { get { return UserManager.Instance.MemberInfo.agencyId; } }

        private static AgencyProductVO Add(string category, string name)
        {
            AgencyProductVO added = Products.AddProduct(new AgencyProductVO() { ctgryCode = category, agencyId = Agency, prdNm = name, prdPc = 3000, favorite = "N" });
            Assert.NotNull(added);
            return added;
        }

        [Fact]
        public void AddedProductIsListedWithItsNewCode()
        {
            // Index 1 is taken rather than 0; the last call in this test shows that "CAT000" is
            // refused as a product's category.
            string category = Products.GetAllCategories()[1].ctgryCode;
            AgencyProductVO added = Add(category, "와이셔츠");

            Assert.True(added.prdCode > 0);
            ProductCategoryAgencyProductsVO listed = Products.GetAll(Agency).Single(c => c.ctgryCode == category);
            Assert.Contains(listed.agencyProducts, p => p.prdCode == added.prdCode && p.prdNm == "와이셔츠");
            // The favourites' pseudo-category is no category: refused, so null.
            Assert.Null(Products.AddProduct(new AgencyProductVO() { ctgryCode = "CAT000", agencyId = Agency, prdNm = "x", prdPc = 1, favorite = "N" }));
        }

        [Fact]
        public void ProductMadeFavouriteIsAmongTheFavourites()
        {
            AgencyProductVO product = Add("CAT001", "코트");
            product.favorite = "Y";

            Assert.True(Products.UpdateProduct(product));
            Assert.Contains(Products.GetFavorite(Agency), p => p.prdCode == product.prdCode);
            // A customer's own favourites are kept apart from the agency's: this customer has
            // none.
            Assert.Empty(Products.GetMemFavorite(Agency, "01011112222"));
        }

        [Fact]
        public void UnorderedProductIsRemoved()
        {
            AgencyProductVO product = Add("CAT003", "바지");

            // A product with no orders counts 0, the case in which removal is expected to succeed.
            Assert.Equal(0, Products.GetOrderProductCount(product));
            Assert.True(Products.RemoveProduct(product));
            Assert.DoesNotContain(Products.GetAll(Agency).SelectMany(c => c.agencyProducts), p => p.prdCode == product.prdCode);
        }

        [Fact]
        public void EmptyRepairListIsSeededWithSevenItemsOnce()
        {
            // With the static list cleared and the service holding no items, InitRepairItemInfo
            // adds the seven.
            RepairItemInfoManager.repairItems = null;
            RepairItemInfoManager.Instance.InitRepairItemInfo();
            Assert.Equal(7, RepairItemInfoManager.repairItems.Count);

            // The next start reads them instead of adding seven more.
            RepairItemInfoManager.repairItems = null;
            RepairItemInfoManager.Instance.InitRepairItemInfo();
            Assert.Equal(7, RepairItemInfoManager.Instance.GetRepairItems(Agency).Count);
            // The picker's string list starts with the literal shown and has one entry per item,
            // as the count after deletion confirms.
            Assert.Equal("없음", RepairItemInfoManager.repairItemsString[0]);

            RepairItemVO deleted = RepairItemInfoManager.repairItems[1];
            // Deleting updates the service's list and both static lists, checked below.
            Assert.True(RepairItemInfoManager.Instance.DeleteRepairItem(deleted));
            Assert.Equal(6, RepairItemInfoManager.Instance.GetRepairItems(Agency).Count);
            // The settings list and the order window's picker no longer offer it.
            Assert.DoesNotContain(deleted, RepairItemInfoManager.repairItems);
            Assert.Equal(6, RepairItemInfoManager.repairItemsString.Count);
        }
    }
}
