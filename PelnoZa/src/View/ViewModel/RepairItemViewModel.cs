/*
 * Wraps one repair item as a row that can ask its owner to remove it. DeleteRepairItemCommand
 * forwards this row to the callback set through SetDeleteAction, and does nothing when none is
 * set. Setting RepairItem raises PropertyChanged so bound fields refresh.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PelnoZa.Log;
using PelnoZa.VO;

namespace PelnoZa.View.ViewModel {
    public class RepairItemViewModel : ObservableObject {
        private static ILogger logger = new Logger(typeof(RepairItemViewModel));

        Action<RepairItemViewModel> deleteAction;

        public ICommand DeleteRepairItemCommand { get; set; }

        private RepairItemVO repairItem;

        public RepairItemViewModel() {
            DeleteRepairItemCommand = new RelayCommand(DeleteRepairItem);
        }

        /// <summary>
        /// Passing this lets a single owner handler remove the matching row from its collection.
        /// </summary>
        private void DeleteRepairItem() {
            if (deleteAction != null) {
                deleteAction(this);
            }
        }

        public void SetDeleteAction(Action<RepairItemViewModel> deleteAction) {
            this.deleteAction = deleteAction;
        }

        public RepairItemVO RepairItem {
            get {
                return this.repairItem;
            }
            set {
                this.repairItem = value;
                RaisePropertyChanged(() => RepairItem);
            }
        }
    }
}
