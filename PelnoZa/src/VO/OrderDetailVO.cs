/*
 * Defines one order line item and two JsonData wrappers that carry either a list of items or a
 * single item in result. The price, quantity, add-on price, colour, quick-clean, memo, repair and
 * hasMemo properties raise PropertyChanged on every write, so bound views refresh. The remaining
 * fields are plain auto-properties. Price and quantity are nullable ints, so an item may carry no
 * value at all. The amount fields at the end are plain ints that default to zero.
 */
using GalaSoft.MvvmLight;
using System.Collections.Generic;
using PelnoZa.Log;

namespace PelnoZa.VO
{
	public class OrderDetailListJson : JsonData
	{
		public List<OrderDetailVO> result { get; set; }
	}
	public class OrderDetailJson : JsonData
	{
		public OrderDetailVO result { get; set; }
	}
	public class OrderDetailVO : ObservableObject
	{
		private static ILogger logger = new Logger(typeof(OrderDetailVO));

		private int? oPrdPc;

		private int? oPrdQy;

		private int? oPrdAddpc;

		private string oPrdColor;

		private string oQuickClean;

		private bool bHasMemo;

		public int idx { get; set; }

		public string nfcId { get; set; }

		public string orderSn { get; set; }

		public string ctgryCode { get; set; }

		public string ctgryNm { get; set; }

		public string prdCode { get; set; }

		public string prdNm { get; set; }

		/// <summary>
		/// Nullable, so null means no price was supplied, which is distinct from a price of zero.
		/// </summary>
		public int? prdPc
		{
			get
			{
				return oPrdPc;
			}
			set
			{
				oPrdPc = value;
				this.RaisePropertyChanged(() => prdPc);
			}
		}

		public int? prdQy
		{
			get
			{
				return oPrdQy;
			}
			set
			{
				oPrdQy = value;
				this.RaisePropertyChanged(() => prdQy);
			}
		}

		public int? prdAddpc
		{
			get
			{
				return oPrdAddpc;
			}
			set
			{
				oPrdAddpc = value;
				this.RaisePropertyChanged(() => prdAddpc);
			}
		}

		public string prdColor
		{
			get
			{
				return oPrdColor;
			}
			set
			{
				oPrdColor = value;
				this.RaisePropertyChanged(() => prdColor);
			}
		}

		public string prdSttus { get; set; }

		public string ironing { get; set; }

		public string quickClean
		{
			get
			{
				return oQuickClean;
			}
			set
			{
				oQuickClean = value;
				this.RaisePropertyChanged(() => quickClean);
			}
		}

		public int tagId { get; set; }

		public string userId { get; set; }

		/// <summary>
		/// These private auto-properties are the backing stores for the notifying userMemo,
		/// storeMemo and repair below.
		/// </summary>
		private string bUserMemo { get; set; }

		public string userMemo
		{
			get
			{
				return bUserMemo;
			}
			set
			{
				bUserMemo = value;
				this.RaisePropertyChanged(() => userMemo);
			}
		}

		private string bStoreMemo { get; set; }

		public string storeMemo
		{
			get
			{
				return bStoreMemo;
			}
			set
			{
				bStoreMemo = value;
				this.RaisePropertyChanged(() => storeMemo);
			}
		}

		private string bRepair { get; set; }

		public string repair
		{
			get
			{
				return bRepair;
			}
			set
			{
				bRepair = value;
				this.RaisePropertyChanged(() => repair);
			}
		}

		/// <summary>
		/// hasMemo is stored on its own: setting userMemo or storeMemo does not change it, so the
		/// two must be kept in step by whoever sets them.
		/// </summary>
		public bool hasMemo
		{
			get
			{
				return bHasMemo;
			}
			set
			{
				bHasMemo = value;
				this.RaisePropertyChanged(() => hasMemo);
			}
		}

		public string userPhoto1 { get; set; }

		public string userPhoto2 { get; set; }

		public string userPhoto3 { get; set; }

		public string userPhoto4 { get; set; }

		public string userPhoto5 { get; set; }

		/// <summary>
		/// Plain ints with no notification; they read 0 until assigned.
		/// </summary>
		public int repairAmount { get; set; }

		public int quickCleanAmount { get; set; }

		public int cardPrice { get; set; }

		public int cashPrice { get; set; }

		public int prePaidPrice { get; set; }
	}
}
