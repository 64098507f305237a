/*
 * Wraps one memo as a list row with a ToBeDelete flag and two commands, deleteMe and updateMe,
 * that hand this row to callbacks registered by the owning code. Running a command with no
 * callback registered does nothing. Memo and ToBeDelete raise PropertyChanged on each set so the
 * bound view redraws.
 */
using System;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PelnoZa.Log;
using PelnoZa.VO;

namespace PelnoZa.View.ViewModel {
    public class MemoViewModel : ObservableObject {

        private static ILogger logger = new Logger(typeof(MemoViewModel));

        Action<MemoViewModel> updateAction;
        Action<MemoViewModel> deleteAction;

        public ICommand deleteMe { get; set; }
        public ICommand updateMe { get; set; }

        /// <summary>
        /// A plain two-state flag, unlike the nullable check state of the agency rows; it starts as
        /// false.
        /// </summary>
        private bool toBeDelete;
        private MemoVO memo;

        public MemoViewModel() {
            deleteMe = new RelayCommand(DeleteMe);
            updateMe = new RelayCommand(UpdateMe);
        }

        /// <summary>
        /// The callback receives this instance, which lets the owner find the row in its
        /// collection.
        /// </summary>
        private void UpdateMe() {
            if (updateAction != null) {
                updateAction(this);
            }
        }

        public void SetUpdateAction(Action<MemoViewModel> updateAction) {
            this.updateAction = updateAction;
        }

        private void DeleteMe() {
            if (deleteAction != null) {
                deleteAction(this);
            }
        }

        /// <summary>
        /// Replaces any earlier delete callback; only one is held at a time.
        /// </summary>
        public void SetDeleteAction(Action<MemoViewModel> deleteAction) {
            this.deleteAction = deleteAction;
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

        public MemoVO Memo {
            get {
                return this.memo;
            }
            set {
                this.memo = value;
                RaisePropertyChanged(() => Memo);
            }
        }
    }
}
