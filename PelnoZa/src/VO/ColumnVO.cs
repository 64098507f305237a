/*
 * Holds one column's id, type, title and width, plus an IsChecked flag, which is the only property
 * here that notifies bound views when it changes.
 */
using GalaSoft.MvvmLight;

namespace PelnoZa.VO
{
	public class ColumnVO : ObservableObject
	{
		private bool isChecked;
		public int ColumnID
		{
			get;
			set;
		}
		public int ColumnType
		{
			get;
			set;
		}
		public string ColumnTitle
		{
			get;
			set;
		}
		public double ColumnWidth
		{
			get;
			set;
		}
		public bool IsChecked
		{
			get
			{
				return this.isChecked;
			}
			set
			{
				this.isChecked = value;
				this.RaisePropertyChanged(() => this.IsChecked);
			}
		}
	}
}
