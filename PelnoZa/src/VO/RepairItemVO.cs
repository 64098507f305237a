/*
 * Holds one repair option for an agency, with its name and amount, plus list and single JsonData
 * wrappers. Each of the three properties raises PropertyChanged on every write, so edits show at
 * once in bound views.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight;

namespace PelnoZa.VO
{
	public class RepairItemListJson : JsonData
	{
		public List<RepairItemVO> result { get; set; }
	}
	public class RepairItemJson : JsonData
	{
		public RepairItemVO result { get; set; }
	}

	public class RepairItemVO : ObservableObject
	{
		private int oAgencyId;

		private string oRepairItem;

		private int oAmount;

		public int agencyId
		{
			get
			{
				return oAgencyId;
			}
			set
			{
				oAgencyId = value;
				this.RaisePropertyChanged(() => agencyId);
			}
		}

		public string repairItem
		{
			get
			{
				return oRepairItem;
			}
			set
			{
				oRepairItem = value;
				this.RaisePropertyChanged(() => repairItem);
			}
		}
		public int amount
		{
			get
			{
				return oAmount;
			}
			set
			{
				oAmount = value;
				this.RaisePropertyChanged(() => amount);
			}
		}
	}
}
