using System.Windows;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Told when the duplicate check finds the phone number free.
    /// </summary>
    public partial class AlertAvailableIDPopup : Window
    {
        public AlertAvailableIDPopup()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
