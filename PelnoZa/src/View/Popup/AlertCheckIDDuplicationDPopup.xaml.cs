using System.Windows;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Told when a new customer is saved before the phone number (the ID) was checked.
    /// </summary>
    public partial class AlertCheckIDDuplicationDPopup : Window
    {
        public AlertCheckIDDuplicationDPopup()
        {
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
