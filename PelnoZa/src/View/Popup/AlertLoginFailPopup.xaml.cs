using System.Windows;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Told after a failed auto login; the login screen is back behind it.
    /// </summary>
    public partial class AlertLoginFailPopup : Window
    {
        public AlertLoginFailPopup()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
