/*
 * Dialog that collects an agency ID, a CNumber and a phone number and looks up a matching agency
 * account through UserManager.FindAgencyPassword. It closes with true only when a match is found
 * and the user confirms the password-reset prompt. The three values stay on the public properties
 * for the caller to read afterwards.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using PelnoZa.Management;
using PelnoZa.VO;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// FindIdPwdPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class FindIdPwdPopup : System.Windows.Window
    {
        public string AgencyId
        {
            get; set;
        }

        public string CNumber
        {
            get; set;
        }

        public string PhoneNumber
        {
            get; set;
        }

        public FindIdPwdPopup()
        {
            InitializeComponent();
            this.Init();
        }

        private void Init()
        {
            // The watermark texts come from resources that the window must be able to find.
            this.idText.Watermark = this.FindResource("ID") as string;
            this.cnumberText.Watermark = this.FindResource("CNumber") as string;
            this.phoneNumberText.Watermark = this.FindResource("PhoneNumber") as string;
        }

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // The properties are filled before the lookup, so they hold the last attempt even
            // while the dialog stays open.
            this.AgencyId = this.idText.Text;
            this.CNumber = this.cnumberText.Text;
            this.PhoneNumber = this.phoneNumberText.Text;

            string result = UserManager.Instance.FindAgencyPassword(this.AgencyId, this.CNumber, this.PhoneNumber);

            // A null result means no match. The message is shown and the dialog stays open so the
            // input can be changed. Any non-null string counts as found.
            if (result == null)
            {
                MessageBox.Show("해당 사용자를 찾을 수 없습니다.");
                return;
            }
            else
            {
                // Only a Yes answer closes the window with true; No keeps it open.
                if (MessageBox.Show("암호를 초기화 하시겠습니까?", "확인", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            this.DialogResult = true;
        }
    }
}
