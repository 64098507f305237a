/*
 * Dialog that collects a non-member's name, phone, address and requested pickup date into dmVo for
 * the caller. Picking an apartment complex fills the building list and appends the complex name to
 * the address text, and picking a building appends its name. Confirming copies the fields into a
 * MemberVO flagged as a non-member, then checks the address and phone. Only if both checks pass is
 * DialogResult set to true, which closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using PelnoZa.Management;
using PelnoZa.VO;

namespace PelnoZa.View.Popup.UserControls
{
    public partial class SetNonMemberInfoPopup : Window
    {
        public bool addOrder;  //신규 or 추가
        /// <summary>
        /// Makes the caret reset in IDText_PreviewMouseUp run once per focus, on the first click
        /// after the field gains focus.
        /// </summary>
        private bool hasFocus;
        /// <summary>
        /// Read by the caller after the dialog closes; it is filled on every OK press, even when
        /// validation fails.
        /// </summary>
        public DummyMemberVO dmVo = new DummyMemberVO();
        public enum SetType
        {
            INSERT,
            UPDATE,
        }
        private MemberVO member = new MemberVO();

        public SetNonMemberInfoPopup()
        {
            InitializeComponent();

            //이벤트 추가
            NonMemberApartList.SelectionChanged += new SelectionChangedEventHandler(Apart_Click);
            NonMemberDongList.SelectionChanged += new SelectionChangedEventHandler(Dong_Click);

            NonMemberApartList.ItemsSource = ApartInfoManager.apartInfos;
        }

        //단지 클릭
        public void Apart_Click(object sender, SelectionChangedEventArgs e)
        {
            if (NonMemberApartList.SelectedItem != null)
            {
                // Appends rather than replaces, so selecting several complexes one after another
                // piles up all their names in the address text.
                NonMemberAddresText.Text += ((ApartInfoVO)NonMemberApartList.SelectedItem).apartName;

                NonMemberDongList.ItemsSource = null;
                NonMemberDongList.ItemsSource = (((ApartInfoVO)NonMemberApartList.SelectedItem).dongs);
            }
        }

        //동 클릭
        public void Dong_Click(object sender, SelectionChangedEventArgs e)
        {
            if (NonMemberDongList.SelectedItem != null)
            {
                NonMemberAddresText.Text += " " + ((DongVO)NonMemberDongList.SelectedItem).dongName;
            }
        }

        //닫기 버튼
        private void ExitMenuButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // One handler serves more than one button. Only the Order button sets addOrder, and
            // nothing here sets it back to false.
            if(sender == Order)
            {
                this.addOrder = true;
            }
            // Fields are copied before validation, so dmVo already holds the entered values when a
            // check fails and the dialog stays open.
            member.userNm = NonMemberNameText.Text; //회원명
            member.isMem = "N";
            member.pushYn = "N";
            member.smsYn = "N";
            member.grade = 0;
            member.moblphonNo = IDText.Text; //전화번호
            // The current operator's user id is recorded as the last updater.
            member.lastUpdusrId = UserManager.Instance.MemberInfo.userId;
            member.adres = NonMemberAddresText.Text; //주소
            dmVo.memberVo = member;
            dmVo.collectHopeDate = this.CollectDate.SelectedDate; //수거요청일

            if (ValidationCheck())
            {
                this.DialogResult = true;
            }       
        }

        //비회원 주문 할때 validation check
        private bool ValidationCheck()
        {
            // Checks run in order and stop at the first failure, showing one message box. The name
            // and pickup date are not checked.
            if (String.IsNullOrWhiteSpace(NonMemberAddresText.Text))
            {
                MessageBox.Show("주소를 입력하세요.");
                return false;
            }

            if (String.IsNullOrWhiteSpace(member.moblphonNo))
            {
                MessageBox.Show("휴대폰 번호를 입력하세요.");
                return false;
            }
            return true;
        }
        private void NameRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            NonMemberNameText.Text = "";
        }

        private void AddrRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            NonMemberAddresText.Text = "";
        }

        private void TelRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            IDText.Text = "";
        }

        private void IDText_GotFocus(object sender, RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Places the caret at the start of the phone field when it gains focus.
            IDText.CaretIndex = 0;
        }

        private void IDText_LostFocus(object sender, RoutedEventArgs e)
        {
            hasFocus = false;
        }

        private void IDText_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // On the first mouse-up after focus, the click is handled and mouse capture released,
            // so the caret stays at index 0 instead of moving to the click point. Later clicks
            // behave normally until LostFocus clears the flag.
            if (!hasFocus)
            {
                IDText.CaretIndex = 0;
                IDText.ReleaseMouseCapture();
                e.Handled = true;                
                hasFocus = true;
            }
        }

    }
}
