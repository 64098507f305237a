/*
 * Holds a nullable check flag for binding, where null gives a third, indeterminate state besides
 * true and false. Each set raises a change notification, and a static logger is shared by all
 * instances.
 */
using GalaSoft.MvvmLight;
using PelnoZa.Log;

namespace PelnoZa.ViewModel
{
    public class PresentConditionViewModel : ObservableObject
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

        #region Constructors
        public PresentConditionViewModel() { }

        #endregion

        #region Static Members

        private static ILogger logger = new Logger(typeof(PresentConditionViewModel));
        #endregion
    }
}
