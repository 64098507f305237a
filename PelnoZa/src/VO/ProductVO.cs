/*
 * A category-derived product with an int product code and a master name, description and price,
 * plus list and single JsonData result wrappers.
 */
using System.Collections.Generic;

namespace PelnoZa.VO
{
	public class ProductListJson : JsonData
	{
		public List<ProductVO> result { get; set; }
	}
	public class ProductJson : JsonData
	{
		public ProductVO result { get; set; }
	}
	public class ProductVO : ProductCategoryVO
	{
		public int prdCode { get; set; }

		public string masterPrdNm { get; set; }

		public string masterPrdDc { get; set; }

		public int masterPrdPc { get; set; }
	}
}
