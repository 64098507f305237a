/*
 * Holds a category's sequence, code and name. It also keeps a lazily loaded category list, shared
 * by all callers, with a fixed first entry.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using PelnoZa.Management;

namespace PelnoZa.VO
{
	public class ProductCategoryListJson : JsonData
	{
		public List<ProductCategoryVO> result { get; set; }
	}
	public class ProductCategoryJson : JsonData
	{
		public ProductCategoryVO result { get; set; }
	}
	public class ProductCategoryVO : ObservableObject
	{
		private static List<ProductCategoryVO> instance = null;

		public int? seq { get; set; }

		public string ctgryCode { get; set; }

		public string ctgryNm { get; set; }

		/// <summary>
		/// The first call fetches the list from PresentConditionManager.Instance and inserts a
		/// CAT000 "----" entry at index 0. Later calls return that same list object, so a change
		/// made by one caller is seen by all.
		/// </summary>
		public static List<ProductCategoryVO> getInstance()
		{ 
			if (instance == null)
			{
				instance = PresentConditionManager.Instance.GetCategory();
				instance.Insert(0, new ProductCategoryVO("CAT000", "----"));
			}
			return instance;
		}

		public ProductCategoryVO()
		{
		}

		public ProductCategoryVO(string ctgryCode, string ctgryNm)
		{
			this.ctgryCode = ctgryCode;
			this.ctgryNm = ctgryNm;
		}
	}
}
