/*
 * A user control that switches its own visibility through the two ICustomUserControl methods and
 * keeps no state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PelnoZa.ViewModel;
using DevExpress.Xpf.Editors;

namespace PelnoZa.View.UserControls.SubControls
{
    public partial class CallCenterControl : UserControl, ICustomUserControl
    {
        #region 초기화

        public CallCenterControl()
        {
            InitializeComponent();
        }

        public void MenuJob()
        {
            Visibility = Visibility.Visible;
        }

        public void PrevMenuJob()
        {
            // Hidden, unlike Collapsed, still reserves the control's layout space while it is not
            // shown.
            Visibility = Visibility.Hidden;
        }

        internal void Init()
        {

        }

        #endregion
    }
}
