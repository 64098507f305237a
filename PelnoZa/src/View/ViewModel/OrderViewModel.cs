/*
 * Wraps one order record together with a nullable check state so orders can be shown as selectable
 * rows. Each setter stores the value and raises PropertyChanged. The constructor leaves both
 * fields at their default, null.
 */
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PelnoZa.Log;
using System.Windows.Controls;
using PelnoZa.VO;

namespace PelnoZa.View.ViewModel {
    public class OrderViewModel : ObservableObject {
        private static ILogger logger = new Logger(typeof(MemberViewModel));

        private OrderVO order;
        /// <summary>
        /// Null until set, so a bound check box starts in its unset state.
        /// </summary>
        private bool? isChecked;

        public OrderViewModel() {
           
        }
        public OrderVO Order {
            get {
                return this.order;
            }
            set {
                this.order = value;
                RaisePropertyChanged(() => Order);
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
