/*
 * Pairs a StatisticsVO row with display data and a nullable check state for binding.
 */
using GalaSoft.MvvmLight;
using System;
using PelnoZa.VO;

namespace PelnoZa.ViewModel
{
    public class StatisticsViewModel : ObservableObject
    {
        #region Properties

        /// <summary>
        /// Type, Title, Code and Value are plain auto-properties that raise no change notification,
        /// so a binding won't see changes made after it first reads them.
        /// </summary>
        public string Type { get; set; }

        public string Title { get; set; }

        public string Code { get; set; }

        public float Value { get; set; }

        private StatisticsVO stat;

        public StatisticsVO Stat
        {
            get { return stat; }
            set
            {
                stat = value;
                this.RaisePropertyChanged(() => this.Stat);
            }
        }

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
    }
}
