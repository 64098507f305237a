/*
 * Wraps one memo string; every assignment raises PropertyChanged for Memo.
 */
using GalaSoft.MvvmLight;

namespace PelnoZa.VO
{
	public class MemoVO : ObservableObject
	{
		private string memo;

		public string Memo
		{
			get
			{
				return memo;
			}
			set
			{
				memo = value;
				this.RaisePropertyChanged(() => Memo);
			}
		}
	}
}
