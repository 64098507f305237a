/*
 * Wraps one agency money book entry as a list row with its own delete and update commands and a
 * nullable check state. The commands do not change the data themselves. Each one forwards this row
 * to a callback that the owning code registers through SetUpdateAction or SetDeleteAction, so one
 * handler can serve every row. The setters raise PropertyChanged on every assignment.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PelnoZa.Log;
using System.Windows.Controls;
using PelnoZa.VO;

namespace PelnoZa.View.ViewModel {
    public class AgencyMoneyBookViewModel : ObservableObject {

        /// <summary>
        /// Static, so all instances share one logger.
        /// </summary>
        private static ILogger logger = new Logger(typeof(AgencyMoneyBookViewModel));

        Action<AgencyMoneyBookViewModel> updateAction;
        Action<AgencyMoneyBookViewModel> deleteAction;
        Action<AgencyMoneyBookViewModel> checkbox_click;

        public ICommand deleteMeCommand { get; set; }
        public ICommand updateMeCommand { get; set; }

        private AgencyMoneyBookVO moneyBook;
        private bool? isChecked;

        /// <summary>
        /// Both commands are created once per row. They do nothing until the matching callback is
        /// set, because the private handlers skip a null callback.
        /// </summary>
        public AgencyMoneyBookViewModel() {
            deleteMeCommand = new RelayCommand(DeleteMe);
            updateMeCommand = new RelayCommand(UpdateMe);
        }

        /// <summary>
        /// Passes this row so the shared handler knows which entry was chosen.
        /// </summary>
        private void UpdateMe() {
            if (updateAction != null) {
                updateAction(this);
            }
        }

        /// <summary>
        /// A later call replaces the earlier callback rather than adding to it.
        /// </summary>
        public void SetUpdateAction(Action<AgencyMoneyBookViewModel> updateAction) {
            this.updateAction = updateAction;
        }

        private void DeleteMe() {
            if (deleteAction != null) {
                deleteAction(this);
            }
        }

        public void SetDeleteAction(Action<AgencyMoneyBookViewModel> deleteAction) {
            this.deleteAction = deleteAction;
        }

        public void SetCheckbox_ClickAction(Action<AgencyMoneyBookViewModel> checkbox_click) {
            this.checkbox_click = checkbox_click;
        }

        public AgencyMoneyBookVO MoneyBook  {
            get {
                return this.moneyBook;
            }
            set {
                this.moneyBook = value;
                RaisePropertyChanged(() => MoneyBook);
            }
        }

        public bool? IsChecked {
            get {
                return this.isChecked;
            }
            set {
                this.isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }
    }
}
