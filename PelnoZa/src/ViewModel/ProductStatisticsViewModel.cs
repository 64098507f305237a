/*
 * Groups three statistics items for one view, each of which can be replaced as a whole.
 */
using GalaSoft.MvvmLight;

namespace PelnoZa.ViewModel
{
    public class ProductStatisticsViewModel : ObservableObject
    {
        /// <summary>
        /// Replacing Stat1, Stat2 or Stat3 raises a notification here. Edits inside an existing
        /// StatisticsViewModel are announced only by that object's own notifying properties.
        /// </summary>
        private StatisticsViewModel stat1;

        public StatisticsViewModel Stat1
        {
            get { return stat1; }
            set 
            { 
                stat1 = value;
                this.RaisePropertyChanged(() => this.Stat1);
            }
        }

        private StatisticsViewModel stat2;

        public StatisticsViewModel Stat2
        {
            get { return stat2; }
            set 
            {
                stat2 = value;
                this.RaisePropertyChanged(() => this.Stat2);
            }
        }

        private StatisticsViewModel stat3;

        public StatisticsViewModel Stat3
        {
            get { return stat3; }
            set 
            {
                stat3 = value;
                this.RaisePropertyChanged(() => this.Stat3);
            }
        }
    }
}
