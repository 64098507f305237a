/*
 * Carries one member's profile, contact, address, flag and order and payment total fields.
 * Properties with private backing fields raise PropertyChanged through MvvmLight after each write,
 * and the rest are plain auto-properties with no notification. The setters for the phone numbers,
 * sex code, the Yn flags, grade and appYn ignore null. Assigning null to them keeps the previous
 * value and raises nothing. The three STAT_ strings are shared by all instances.
 */
using GalaSoft.MvvmLight;

namespace PelnoZa.VO
{
	public class MemberVO : ObservableObject
	{
		private string oUserId;

		private string oUserNm;

		private string bTlphonNo;

		private string bMoblphonNo;

		private string oSexDstnCode;

		private string oAdres;

		private string oAdresDetail;

		private string oAdresDetail2;

		private string oHabitueYn;

		private string oPushYn;

		private string oSmsYn;

		private int? oGrade;

		private string oAppYn;

		/// <summary>
		/// These capitalized private fields back the lower-case public properties of the same name
		/// below. For example, TotalCleaning backs totalCleaning.
		/// </summary>
		private int TotalCleaning;

		/// <summary>
		/// Non-nullable DateTime, so anniversary reads DateTime.MinValue until it is set.
		/// </summary>
		private System.DateTime Anniversary;

		private int Paid;

		private int TotAmt;

		private int TotalCleaningDone;

		private int TotalDelivertyDone;

		private int PrePaid;

		private int UnPaid;

		private int AfterPrePaid;

		/// <summary>
		/// These are static and neither const nor readonly, so every instance shares them and any
		/// code can reassign them at run time.
		/// </summary>
		public static string STAT_TOT_ORDER_COUNT = "TOT_ORDER_COUNT";

		public static string STAT_TOT_AMOUNT = "TOT_AMOUNT";

		public static string STAT_TOT_PAY_AMOUNT = "TOT_PAY_AMOUNT";

		public string userId
		{
			get
			{
				return oUserId;
			}
			set
			{
				oUserId = value;
				// The lambda form lets MvvmLight take the property name from the expression, so a
				// rename keeps the raised name in step.
				this.RaisePropertyChanged(() => userId);
			}
		}

		public string password { get; set; }

		public string userSe { get; set; }

		public string svcSe { get; set; }

		/// <summary>
		/// New instances start with "Y" until something assigns another value.
		/// </summary>
		public string isMem { get; set; } = "Y";


		public string userNm
		{
			get
			{
				return oUserNm;
			}
			set
			{
				oUserNm = value;
				this.RaisePropertyChanged(() => userNm);
			}
		}

		public string emailAdres { get; set; }

		public string tlphonNo
		{
			get
			{
				return bTlphonNo;
			}
			set
			{
				// Null is dropped here: the old number stays and no PropertyChanged is raised.
				// Clearing the number therefore needs an empty string, not null.
				if (value != null)
				{
					bTlphonNo = value;
					this.RaisePropertyChanged(() => tlphonNo);
				}
			}
		}

		public string moblphonNo
		{
			get
			{
				return bMoblphonNo;
			}
			set
			{
				if (value != null)
				{
					bMoblphonNo = value;
					this.RaisePropertyChanged(() => moblphonNo);
				}
			}
		}

		public string sexDstnCode
		{
			get
			{
				return oSexDstnCode;
			}
			set
			{
				if (value != null)
				{
					oSexDstnCode = value;
					this.RaisePropertyChanged(() => sexDstnCode);
				}
			}
		}

		/// <summary>
		/// Private auto-property used as the backing store for zip. Unlike the null-guarded
		/// setters, zip accepts null and still notifies.
		/// </summary>
		private string oZip { get; set; }

		public string zip
		{
			get
			{
				return oZip;
			}
			set
			{
				oZip = value;
				this.RaisePropertyChanged(() => zip);
			}
		}

		public string adres
		{
			get
			{
				return oAdres;
			}
			set
			{
				oAdres = value;
				this.RaisePropertyChanged(() => adres);
			}
		}

		public string adresDetail
		{
			get
			{
				return oAdresDetail;
			}
			set
			{
				oAdresDetail = value;
				this.RaisePropertyChanged(() => adresDetail);
			}
		}

		public string adresDetail2
		{
			get
			{
				return oAdresDetail2;
			}
			set
			{
				oAdresDetail2 = value;
				this.RaisePropertyChanged(() => adresDetail2);
			}
		}

		public string emailRecptnAt { get; set; }

		public string moblphonRecptnAt { get; set; }

		public string originalFileNm { get; set; }

		public string streFileNm { get; set; }

		public string psitnId { get; set; }

		public System.DateTime? svcDe { get; set; }

		public string useAt { get; set; }

		public string frstRegistIp { get; set; }

		public System.DateTime? frstRegistPnttm { get; set; }

		public string frstRegistId { get; set; }

		public System.DateTime? lastUpdusrPnttm { get; set; }

		public string lastUpdusrId { get; set; }

		public string deleteAt { get; set; }

		public System.DateTime? deletePnttm { get; set; }

		public string deleteResn { get; set; }

		public string userType { get; set; }

		public string memo { get; set; }

		public string agencyUserMemo { get; set; }

		public int? point { get; set; }

		public int? totalOrderCount { get; set; }

		public int? totalOrderAmount { get; set; }

		public int? totalAddOrderAmount { get; set; }

		public int? totalPayAmount { get; set; }

		public int? totalUsePoint { get; set; }

		public System.DateTime? recentOrderDate { get; set; }

		public string habitueYn
		{
			get
			{
				return oHabitueYn;
			}
			set
			{
				if (value != null)
				{
					oHabitueYn = value;
					this.RaisePropertyChanged(() => habitueYn);
				}
			}
		}

		public string pushYn
		{
			get
			{
				return oPushYn;
			}
			set
			{
				if (value != null)
				{
					oPushYn = value;
					this.RaisePropertyChanged(() => pushYn);
				}
			}
		}

		public string smsYn
		{
			get
			{
				return oSmsYn;
			}
			set
			{
				if (value != null)
				{
					oSmsYn = value;
					this.RaisePropertyChanged(() => smsYn);
				}
			}
		}

		public int? grade
		{
			get
			{
				return oGrade;
			}
			set
			{
				// A value is stored only when HasValue is true. Assigning null leaves the old
				// grade and raises nothing.
				if (value.HasValue)
				{
					oGrade = value;
					this.RaisePropertyChanged(() => grade);
				}
			}
		}

		public string appYn
		{
			get
			{
				return oAppYn;
			}
			set
			{
				if (value != null)
				{
					oAppYn = value;
					this.RaisePropertyChanged(() => appYn);
				}
			}
		}

		public int totalCleaning
		{
			get
			{
				return TotalCleaning;
			}
			set
			{
				TotalCleaning = value;
				this.RaisePropertyChanged(() => totalCleaning);
			}
		}

		public System.DateTime anniversary
		{
			get
			{
				return Anniversary;
			}
			set
			{
				Anniversary = value;
				this.RaisePropertyChanged(() => anniversary);
			}
		}

		public int paid
		{
			get
			{
				return Paid;
			}
			set
			{
				Paid = value;
				this.RaisePropertyChanged(() => paid);
			}
		}

		public int totAmt
		{
			get
			{
				return TotAmt;
			}
			set
			{
				TotAmt = value;
				this.RaisePropertyChanged(() => totAmt);
			}
		}

		public int totalCleaningDone
		{
			get
			{
				return TotalCleaningDone;
			}
			set
			{
				TotalCleaningDone = value;
				this.RaisePropertyChanged(() => totalCleaningDone);
			}
		}

		/// <summary>
		/// resentPaidDate, lat and lng are plain auto-properties and raise no change notification.
		/// </summary>
		public System.DateTime? resentPaidDate { get; set; }

		public string lat { get; set; }

		public string lng { get; set; }

		public int totalDelivertyDone
		{
			get
			{
				return TotalDelivertyDone;
			}
			set
			{
				TotalDelivertyDone = value;
				this.RaisePropertyChanged(() => totalDelivertyDone);
			}
		}

		public int prePaid
		{
			get
			{
				return PrePaid;
			}
			set
			{
				PrePaid = value;
				this.RaisePropertyChanged(() => prePaid);
			}
		}

		public int unPaid
		{
			get
			{
				return UnPaid;
			}
			set
			{
				UnPaid = value;
				this.RaisePropertyChanged(() => unPaid);
			}
		}

		public int afterPrePaid
		{
			get
			{
				return AfterPrePaid;
			}
			set
			{
				AfterPrePaid = value;
				this.RaisePropertyChanged(() => afterPrePaid);
			}
		}
	}
}
