/*
 * Holds a three-state check value for binding: IsChecked can be true, false or null, and every set
 * raises a change notification.
 */
using GalaSoft.MvvmLight;
using PelnoZa.Log;

namespace PelnoZa.ViewModel
{
    public class OutAndSubViewModel : ObservableObject
    {
        #region Properties

        private bool? isChecked;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                this.RaisePropertyChanged(() => this.IsChecked);
            }
        }

        #endregion


        private static ILogger logger = new Logger(typeof(OutAndSubViewModel));
    }
}
