/*
 * A WPF sub-view that shows itself through MenuJob, hides itself through PrevMenuJob, and starts a
 * fixed web address when its remote button is clicked.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace PelnoZa.View.UserControls.SubControls
{
    /// <summary>
    /// RemoteControl.xaml에 대한 상호 작용 논리 RemoteControl
    /// </summary>
    public partial class RemoteControl : UserControl,ICustomUserControl
    {
        #region CustomUserControl members

        public void MenuJob()
        {
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the control's layout space reserved while it is
        /// invisible.
        /// </summary>
        public void PrevMenuJob()
        {
            Visibility = Visibility.Hidden;
        }

        #endregion       


        public RemoteControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 원격 제어 버튼 클릭
        /// </summary>
        private void RemoteButton_Click(object sender, RoutedEventArgs e)
        {
            // The button has no other state, so each click starts the same address again.
            Process.Start("https://939.co.kr/MELRITRO");
        }
    }
}
