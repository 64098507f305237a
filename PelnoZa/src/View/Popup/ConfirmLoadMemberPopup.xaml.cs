using System.Windows;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Asks whether to load a customer already known at another shop; true loads them.
    /// </summary>
    public partial class ConfirmLoadMemberPopup : Window
    {
        public ConfirmLoadMemberPopup()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
