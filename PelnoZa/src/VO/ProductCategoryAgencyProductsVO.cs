/*
 * Extends a product category with its list of agency products, with list and single JsonData
 * result wrappers, so each entry also carries the category seq, code and name.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
	public class ProductCategoryAgencyProductsListJson : JsonData
	{
		public List<ProductCategoryAgencyProductsVO> result { get; set; }
	}
	public class ProductCategoryAgencyProductsJson : JsonData
	{
		public ProductCategoryAgencyProductsVO result { get; set; }
	}
	public class ProductCategoryAgencyProductsVO : ProductCategoryVO
	{
		public List<AgencyProductVO> agencyProducts { get; set; }
	}
}
