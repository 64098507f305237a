/*
 * Holds the counters and state that the main view binds to: order counts by stage, money totals,
 * the selected item and a tab header margin. Each setter stores the value and raises
 * PropertyChanged, even when the value is unchanged. NotReadCount is the one setter with logic:
 * when it goes up, it first calls the actions registered through SetNewOrderArriivedAction, so
 * registered code can react to new unread items.
 */
using System;
using GalaSoft.MvvmLight;
using System.Windows;

namespace PelnoZa.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// <para>
    /// See http://www.mvvmlight.net
    /// </para>
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// No counter here checks its range, so negative values are stored and shown exactly as
        /// set.
        /// </summary>
        private int allCount;
        public int AllCount
        {
            get { return allCount; }
            set 
            {
                allCount = value;
                this.RaisePropertyChanged(() => this.AllCount);
            }
        }

        private int readyCount;

        public int ReadyCount
        {
            get { return readyCount; }
            set 
            { 
                readyCount = value;
                this.RaisePropertyChanged(() => this.ReadyCount);
            }
        }

        private int receiveCount;
        public int ReceiveCount
        {
            get { return receiveCount; }
            set 
            {
                receiveCount = value;
                this.RaisePropertyChanged(() => this.ReceiveCount);
            }
        }

        private int collectWaitCount;
        public int CollectWaitCount
        {
            get { return collectWaitCount; }
            set { collectWaitCount = value;

            this.RaisePropertyChanged(() => this.CollectWaitCount);
            }
        }

        private int cleanProcessCleaningCount;

        public int CleanProcessCleaningCount
        {
            get { return cleanProcessCleaningCount; }
            set 
            { 
                cleanProcessCleaningCount = value;
                this.RaisePropertyChanged(() => this.CleanProcessCleaningCount);
            }
        }

        private int cleanProcessCleaningDoneCount;

        public int CleanProcessCleaningDoneCount
        {
            get { return cleanProcessCleaningDoneCount; }
            set 
            { 
                cleanProcessCleaningDoneCount = value;
                this.RaisePropertyChanged(() => this.CleanProcessCleaningDoneCount);
            }
        }

        private int cleanProcessDeliveryDoneCount;

        public int CleanProcessDeliveryDoneCount
        {
            get { return cleanProcessDeliveryDoneCount; }
            set 
            { 
                cleanProcessDeliveryDoneCount = value;
                this.RaisePropertyChanged(() => this.CleanProcessDeliveryDoneCount);
            }
        }
        
        private int cleaningCount;
        public int CleaningCount
        {
            get { return cleaningCount; }
            set 
            {
                cleaningCount = value;
                this.RaisePropertyChanged(() => this.CleaningCount);
            }
        }

        private int cleaningDoneCount;
        public int CleaningDoneCount
        {
            get { return cleaningDoneCount; }
            set 
            {
                cleaningDoneCount = value;
                this.RaisePropertyChanged(() => this.CleaningDoneCount);
            }
        }

        private int deliveryCount;
        public int DeliveryCount
        {
            get { return deliveryCount; }
            set 
            {
                deliveryCount = value;
                this.RaisePropertyChanged(() => this.DeliveryCount);
            }
        }

        private int finalFinishCount;
        public int FinalFinishCount
        {
            get { return finalFinishCount; }
            set 
            {
                finalFinishCount = value;
                this.RaisePropertyChanged(() => this.FinalFinishCount);
            }
        }

        private int claimCount;
        public int ClaimCount
        {
            get { return claimCount; }
            set 
            {
                claimCount = value;
                this.RaisePropertyChanged(() => this.ClaimCount);
            }
        }

        /// <summary>
        /// A multicast delegate that stays null until the first action is registered, which is why
        /// NotReadCount checks it for null.
        /// </summary>
        private Action newOrderArriived;
        public void SetNewOrderArriivedAction(Action newOrderArriived)
        {
            // += adds rather than replaces, so registering the same action twice makes it run
            // twice on each increase.
            this.newOrderArriived += newOrderArriived;
        }

        private int notReadCount;
        public int NotReadCount
        {
            get { return notReadCount; }
            set 
            {
                // Fires only on an increase: going from 3 to 5 calls the actions, while going from
                // 5 to 2 or from 5 to 5 does not. The actions run before the new value is stored
                // and announced, so reading NotReadCount inside them still returns the old count.
                if (notReadCount < value && newOrderArriived != null)
                {
                    newOrderArriived();
                }

                notReadCount = value;
                this.RaisePropertyChanged(() => this.NotReadCount);
            }
        }

        private int totalMissAmount;
        public int TotalMissAmount
        {
            get { return totalMissAmount; }
            set
            {
                totalMissAmount = value;
                this.RaisePropertyChanged(() => this.TotalMissAmount);
            }
        }

        private int totalTodayAmount;
        public int TotalTodayAmount
        {
            get { return totalTodayAmount; }
            set
            {
                totalTodayAmount = value;
                this.RaisePropertyChanged(() => this.TotalTodayAmount);
            }
        }

        private object selectedItem;

        /// <summary>
        /// Typed as object, so it accepts any item without a type check, and readers must cast it
        /// to use it.
        /// </summary>
        public object SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                this.RaisePropertyChanged(() => this.SelectedItem);
            }
        }

        private object tabHeaderMargin;

        /// <summary>
        /// Also stored as object with no check; whatever is set goes to the bound view as is.
        /// </summary>
        public object TabHeaderMargin
        {
            get { return tabHeaderMargin; }
            set 
            { 
                tabHeaderMargin = value;
                this.RaisePropertyChanged(() => this.TabHeaderMargin);
            }
        }
    }
}
