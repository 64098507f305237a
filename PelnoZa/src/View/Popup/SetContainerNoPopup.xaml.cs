/*
 * Asks for a container number, pre-filling the text box with the value passed in when that value
 * is not blank. OK copies the edited text into the public ContainerNo field and closes with
 * DialogResult true. Cancel closes with false and leaves ContainerNo unset (null), so callers
 * should read it only after a true result.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// SetContainerNoPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetContainerNoPopup : Window
    {
        public string ContainerNo;

        public SetContainerNoPopup(string containerNo)
        {
            InitializeComponent();

            if (!String.IsNullOrWhiteSpace(containerNo))
            {
                ContainerNoText.Text = containerNo;
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            ContainerNo = ContainerNoText.Text;
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
