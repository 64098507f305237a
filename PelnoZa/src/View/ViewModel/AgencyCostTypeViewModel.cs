/*
 * Wraps one agency cost type record with a nullable check state so it can be shown as a selectable
 * list row. Both properties raise PropertyChanged on every set, even when the value is unchanged,
 * so bound views always refresh.
 */
using System;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PelnoZa.Log;
using System.Windows.Controls;
using PelnoZa.VO;

namespace PelnoZa.View.ViewModel {
    public class AgencyCostTypeViewModel : ObservableObject {
        private static ILogger logger = new Logger(typeof(AgencyCostTypeViewModel));

        Action<AgencyCostTypeViewModel> checkbox_click;

        private AgencyCostTypeVO costType;
        /// <summary>
        /// Nullable, so a bound check box can hold a third, unset state besides true and false; it
        /// starts as null.
        /// </summary>
        private bool? isChecked;

        public AgencyCostTypeViewModel() { }

        /// <summary>
        /// Replaces any callback stored earlier; the owner supplies one per row.
        /// </summary>
        public void SetCheckbox_ClickAction(Action<AgencyCostTypeViewModel> checkbox_click) {
            this.checkbox_click = checkbox_click;
        }

        public AgencyCostTypeVO CostType {
            get {
                return this.costType;
            }
            set {
                this.costType = value;
                RaisePropertyChanged(() => CostType);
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
