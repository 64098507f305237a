using System.Windows;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Asks before the named thing is deleted; the caller deletes only when this returns true.
    /// </summary>
    public partial class DeleteConfirmPopup : Window
    {
        public DeleteConfirmPopup(string targetText)
        {
            InitializeComponent();
            MessageText.Text = string.Format("{0}을(를) 삭제하시겠습니까?", targetText);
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
