/*
 * Holds two nullable integers for binding, so null can stand for no value, and each set raises a
 * change notification. The logger is created once for the type and shared by all instances.
 */
using GalaSoft.MvvmLight;
using PelnoZa.Log;

namespace PelnoZa.ViewModel
{
    public class OutAndSubInfoViewModel : ObservableObject
    {
        #region Properties

        private int? test;
        public int? Test
        {
            get { return test; }
            set
            {
                test = value;
                this.RaisePropertyChanged(() => this.Test);
            }
        }

        private int? test1;

        public int? Test1
        {
            get { return test1; }
            set
            {
                test1 = value;
                this.RaisePropertyChanged(() => this.Test1);
            }
        }

        #endregion

        private static ILogger logger = new Logger(typeof(OutAndSubInfoViewModel));
    }
}
