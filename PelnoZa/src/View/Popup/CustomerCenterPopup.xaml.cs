/*
 * Dialog for contacting customer support: the user either asks for a call-back with the phone
 * number typed in or starts remote support, and the caller reads the choice from the public
 * properties once the dialog returns true. Closing returns false. A hint over the phone field
 * shows only while the field is empty.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using PelnoZa.Management;
using PelnoZa.VO;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// CustomerCenterPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerCenterPopup : System.Windows.Window
    {
        public string PhoneNumber
        {
            get; set;
        }

        public bool IsCallRequst
        {
            get; set;
        }

        public bool IsRemoteControl
        {
            get; set;
        }

        public CustomerCenterPopup()
        {
            InitializeComponent();
            this.Init();
        }

        /// <summary>
        /// Both flags start false, so a caller can tell which button ended the dialog.
        /// </summary>
        private void Init()
        {
            this.IsCallRequst = false;
            this.IsRemoteControl = false;

            this.phoneNumberHint.Text = this.FindResource("PhoneNumber") as string;
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Stays true unless the call-back path finds no phone number, in which case the dialog
            // remains open for another try.
            bool isClose = true;

            this.PhoneNumber = this.phoneNumberText.Text;
			// One handler serves several buttons, and sender picks the path. For any other sender,
			// only PhoneNumber is stored before the dialog closes with true.
			if (sender == this.callRequestButton)
			{
                if (String.IsNullOrEmpty(this.PhoneNumber))
                {
					MessageBox.Show("고객님의 전화번호를 입력하고 상담요청을 하세요.");
					isClose = false;
				}

                this.IsCallRequst = true;
            }
            else if (sender == this.remoteControllButton)
            {
                this.IsRemoteControl = true;
                // Starts the remote-support address as a process. The dialog then closes with
                // true.
                System.Diagnostics.Process.Start("https://remote-support.example/help");

            }

            if (isClose)
            {
                this.DialogResult = true;
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Only an empty field shows the hint. Hidden keeps the hint's space in the layout.
            if (this.phoneNumberText.Text == string.Empty)
            {
                this.phoneNumberHint.Visibility = Visibility.Visible;
            }
            else
            {
                this.phoneNumberHint.Visibility = Visibility.Hidden;
            }
        }
    }
}
