/*
 * Extends a category with a nested category reference and a product list, plus list and single
 * JsonData result wrappers.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
	public class ProductCategoryProductsListJson : JsonData
	{
		public List<ProductCategoryProductsVO> result { get; set; }
	}
	public class ProductCategoryProductsJson : JsonData
	{
		public ProductCategoryProductsVO result { get; set; }
	}
	public class ProductCategoryProductsVO : ProductCategoryVO
	{
		public ProductCategoryVO category { get; set; }

		public List<ProductVO> products { get; set; }
	}
}
