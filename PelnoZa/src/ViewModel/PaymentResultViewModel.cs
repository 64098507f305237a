/*
 * Wraps a payment result for binding. Replacing Result raises a change notification, but changes
 * made inside the same PaymentResultVO object raise nothing from this class.
 */
using GalaSoft.MvvmLight;
using PelnoZa.Log;
using PelnoZa.VO;

namespace PelnoZa.ViewModel
{
    public class PaymentResultViewModel : ObservableObject
    {
        #region Properties

        private PaymentResultVO result;

        public PaymentResultVO Result
        {
            get { return result; }
            set
            {
                result = value;
                this.RaisePropertyChanged(() => this.Result);
            }
        }

        #endregion

        #region Constructors
        public PaymentResultViewModel() { }

        #endregion

        #region Static Members

        private static ILogger logger = new Logger(typeof(PaymentResultViewModel));
        #endregion
    }
}
