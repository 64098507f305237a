/*
 * A WPF popup window that loads its XAML-defined layout when constructed and closes itself from
 * its exit button's click handler.
 */
using System.Windows;
using System.Windows.Controls;

using PelnoZa.ViewModel;

using GalaSoft.MvvmLight;

namespace PelnoZa.View.Popup {
    /// <summary>
    /// PayOrderPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class PayOrderPopup : Window {
        public PayOrderPopup() {
            InitializeComponent();
        }

        private void ExitMenuButton_Click(object sender, RoutedEventArgs e) {
            // Closing the window returns control to the code that opened it.
            this.Close();
        }
    }
}
