/*
 * Wraps one SMS text; every assignment raises PropertyChanged for SMS, so bound views update.
 */
using GalaSoft.MvvmLight;

namespace PelnoZa.VO
{
	public class SMSVO : ObservableObject
	{
		private string sms;

		public string SMS
		{
			get
			{
				return sms;
			}
			set
			{
				sms = value;
				this.RaisePropertyChanged(() => SMS);
			}
		}
	}
}
