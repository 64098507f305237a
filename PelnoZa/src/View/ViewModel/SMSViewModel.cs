/*
 * Wraps one SMS record as a list row with a ToBeDelete flag and two commands, deleteMe and
 * updateMe. Each command forwards this row to a callback the owner registers through
 * SetDeleteAction or SetUpdateAction; until then it does nothing. SMS and ToBeDelete raise
 * PropertyChanged on every set, whether or not the value changed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PelnoZa.Log;
using PelnoZa.VO;

namespace PelnoZa.View.ViewModel {
    public class SMSViewModel : ObservableObject {
        private static ILogger logger = new Logger(typeof(SMSViewModel));

        Action<SMSViewModel> deleteAction;
        Action<SMSViewModel> updateAction;

        private bool toBeDelete;
        private SMSVO sms;

        public ICommand deleteMe { get; set; }
        public ICommand updateMe { get; set; }

        /// <summary>
        /// Both commands are built here, so they are ready for binding before any callback is
        /// registered.
        /// </summary>
        public SMSViewModel() {
            deleteMe = new RelayCommand(DeleteMe);
            updateMe = new RelayCommand(UpdateMe);
        }

        /// <summary>
        /// The null check keeps a command that runs before SetDeleteAction from throwing.
        /// </summary>
        private void DeleteMe() {
            if (deleteAction != null) {
                deleteAction(this);
            }
        }

        public void SetDeleteAction(Action<SMSViewModel> deleteAction) {
            this.deleteAction = deleteAction;
        }

        private void UpdateMe() {
            if (updateAction != null) {
                updateAction(this);
            }
        }

        /// <summary>
        /// Replaces any earlier update callback.
        /// </summary>
        public void SetUpdateAction(Action<SMSViewModel> updateAction) {
            this.updateAction = updateAction;
        }

        public bool ToBeDelete {
            get {
                return this.toBeDelete;
            }
            set {
                this.toBeDelete = value;
                RaisePropertyChanged(() => ToBeDelete);
            }
        }

        public SMSVO SMS {
            get {
                return this.sms;
            }
            set {
                this.sms = value;
                RaisePropertyChanged(() => SMS);
            }
        }
    }
}
