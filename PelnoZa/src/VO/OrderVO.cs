/*
 * Models one order, with nested string constants for order status and purchase type, plus list and
 * single JsonData wrappers. Several properties raise PropertyChanged on write: status, visit, the
 * hope dates, store memo, container and receipt numbers, the picture and memo flags, the two delay
 * counts and orderTotamt. Other fields are plain auto-properties. An order may carry its MemberVO,
 * and OrderOrderDetailsVO extends this class with line items.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;

namespace PelnoZa.VO
{
	public class OrderListJson : JsonData
	{
		public List<OrderVO> result { get; set; }
	}
	public class OrderJson : JsonData
	{
		public OrderVO result { get; set; }
	}
	public class OrderVO : ObservableObject
	{
		/// <summary>
		/// orderSttus is a plain string, so nothing restricts it to these seven values. Being
		/// const, these values are copied into callers at compile time.
		/// </summary>
		public class OrderStatus
		{
			public const string WAIT = "WAIT";

			public const string COLLECTDONE = "COLLECTDONE";

			public const string CLEANING = "CLEANING";

			public const string CLEANINGDONE = "CLEANINGDONE";

			public const string DELIVERY = "DELIVERY";

			public const string DELIVERTYDONE = "DELIVERTYDONE";

			public const string RETURN = "RETURN";
		}

		/// <summary>
		/// purchaseType is a plain string, so nothing here restricts it to these five values.
		/// </summary>
		public class PurchaseType
		{
			public const string CARD = "CARD";

			public const string CASH = "CASH";

			public const string PREPAID = "PREPAID";

			public const string UNPAIED = "UNPAIED";

			public const string AS = "AS";
		}

		public string phoneNumber { get; set; }

		public string isNonMemOrder { get; set; }

		/// <summary>
		/// sn and the totals below are nullable ints, so a missing value stays null rather than
		/// becoming 0.
		/// </summary>
		public int? sn { get; set; }

		public string userId { get; set; }

		public string userNm { get; set; }

		public int? agencyId { get; set; }

		public int? orderQy { get; set; }

		public int? totamt { get; set; }

		public int? totAddpc { get; set; }

		public int? unpayTotamt { get; set; }

		public int? usePoint { get; set; }

		public int? paid { get; set; }

		public string lat { get; set; }

		public string lng { get; set; }

		public string orderAdres { get; set; }

		public string orderAdresDetail { get; set; }

		private string mOrderSttus;

		public string orderSttus
		{
			get
			{
				return mOrderSttus;
			}
			set
			{
				mOrderSttus = value;
				this.RaisePropertyChanged(() => orderSttus);
			}
		}

		public string frstRegisterId { get; set; }

		public DateTime? frstRegistPnttm { get; set; }

		public string lastUpdusrId { get; set; }

		/// <summary>
		/// Unlike frstRegistPnttm, lastUpdtPnttm is non-nullable and reads DateTime.MinValue until
		/// it is set.
		/// </summary>
		public DateTime lastUpdtPnttm { get; set; }

		public string purchaseType { get; set; }

		public bool isUsePrePaid { get; set; }

		public bool isAllPrePaid { get; set; }

		public DateTime? collectDate { get; set; }

		public DateTime? completeDt { get; set; }

		private string oVisitAt;

		public string visitAt
		{
			get
			{
				return oVisitAt;
			}
			set
			{
				oVisitAt = value;
				this.RaisePropertyChanged(() => visitAt);
			}
		}

		public string readAt { get; set; }

		private DateTime? oDlvHopeDt;

		public DateTime? dlvHopeDt
		{
			get
			{
				return oDlvHopeDt;
			}
			set
			{
				oDlvHopeDt = value;
				this.RaisePropertyChanged(() => dlvHopeDt);
			}
		}

		private DateTime? bCollectHopeDt;

		public DateTime? collectHopeDt
		{
			get
			{
				return bCollectHopeDt;
			}
			set
			{
				bCollectHopeDt = value;
				this.RaisePropertyChanged(() => collectHopeDt);
			}
		}

		/// <summary>
		/// Reference to the member record. The order also keeps its own userId and userNm, and
		/// nothing here keeps those in step with member.
		/// </summary>
		public MemberVO member { get; set; }

		public string orderYN { get; set; }

		/// <summary>
		/// Private auto-property used as the backing store for userMemo.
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

		public string userPhoto1 { get; set; }

		public string userPhoto2 { get; set; }

		public string userPhoto3 { get; set; }

		public string userPhoto4 { get; set; }

		public string userPhoto5 { get; set; }

		public int delayDay { get; set; }

		private string bContainerNo { get; set; }

		public string containerNo
		{
			get
			{
				return bContainerNo;
			}
			set
			{
				bContainerNo = value;
				this.RaisePropertyChanged(() => containerNo);
			}
		}

		private string bReceiptNo { get; set; }

		public string receiptNo
		{
			get
			{
				return bReceiptNo;
			}
			set
			{
				bReceiptNo = value;
				this.RaisePropertyChanged(() => receiptNo);
			}
		}

		private bool bHasPicture { get; set; }

		public bool hasPicture
		{
			get
			{
				return bHasPicture;
			}
			set
			{
				bHasPicture = value;
				this.RaisePropertyChanged(() => hasPicture);
			}
		}

		private bool bHasMemo { get; set; }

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

		/// <summary>
		/// The two delay values are stored as given; nothing here derives them from dlvHopeDt or
		/// collectHopeDt.
		/// </summary>
		private int bDlvHopeDtDelay { get; set; }

		public int dlvHopeDtDelay
		{
			get
			{
				return bDlvHopeDtDelay;
			}
			set
			{
				bDlvHopeDtDelay = value;
				this.RaisePropertyChanged(() => dlvHopeDtDelay);
			}
		}

		private int bCollectHopeDtDelay { get; set; }

		public int collectHopeDtDelay
		{
			get
			{
				return bCollectHopeDtDelay;
			}
			set
			{
				bCollectHopeDtDelay = value;
				this.RaisePropertyChanged(() => collectHopeDtDelay);
			}
		}

		/// <summary>
		/// Non-nullable and notifying, and separate from the nullable totamt above; this class does
		/// not link the two.
		/// </summary>
		private int OrderTotamt;

		public int orderTotamt
		{
			get
			{
				return OrderTotamt;
			}
			set
			{
				OrderTotamt = value;
				this.RaisePropertyChanged(() => orderTotamt);
			}
		}

		/// <summary>
		/// Per-method amounts stored as given; nothing here checks them against orderTotamt or
		/// totamt.
		/// </summary>
		public int cardPrice { get; set; }

		public int cashPrice { get; set; }

		public int prePaidPrice { get; set; }

		public int qty { get; set; }
	}
}
