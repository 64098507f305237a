/*
 * Popup for registering a new member or editing an existing one, with its fields bound to a
 * MemberVO. In insert mode the phone number must first pass the duplicate check. That check either
 * marks the number as free, or loads a member found outside this agency and flags it so that
 * saving only links that member to the current agency through a point record. The OK handler
 * validates the form. InsertOrUpdateMember then writes the address, SMS and app flags and, for new
 * members, a starting password before calling UserManager. Apartment and dong selections build the
 * address text, and app radio changes resize the window for the app notice.
 */
using PelnoZa.Management;
using PelnoZa.VO;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace PelnoZa.View.Popup
{
    /// <summary>
    /// SetMemberInfoPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SetMemberInfoPopup_new : Window
    {
        /// <summary>
        /// INSERT is the first member, so the comparisons with 0 elsewhere in this class mean
        /// insert mode.
        /// </summary>
        public enum SetType
        {
            INSERT,
            UPDATE
        }

        /// <summary>
        /// Set by DuplicateCheckButton_Click when the number is free or an existing member is
        /// loaded; OKButton_Click refuses to save in insert mode until it is true.
        /// </summary>
        private bool isDuplicateCheck;
        private SetType windowType;
        /// <summary>
        /// Public so the caller can see, after the dialog closes, that the Order button rather than
        /// OK was used.
        /// </summary>
        public bool addOrder;
        /// <summary>
        /// True once a member found by GetMemberInfo has been loaded; saving then inserts only a
        /// point record for this agency instead of a new member, and the app flag and password are
        /// left untouched.
        /// </summary>
        private bool isAnotherMember;

        public MemberVO member { get; set; }

        /// <summary>
        /// Tracks whether the first mouse click into IDText since it last lost focus has already
        /// been handled.
        /// </summary>
        private bool hasFocus;

        public SetMemberInfoPopup_new(SetType type, MemberVO member)
        {
            InitializeComponent();

            // With no member given, a blank MemberVO is bound and no app radio is preset, so
            // ValidationCheck forces an app choice.
            if (member == null)
            {
                this.member = new MemberVO();
                this.AppNoticeGrid.Height = new GridLength(0.0);
                this.Height = 510.00;
            }
            else
            {
                this.member = member;
                // Any appYn or smsYn other than "Y", including null, selects the No radio.
                if (member.appYn == "Y")
                {
                    this.APPY.IsChecked = true;
                }
                else
                {
                    this.APPN.IsChecked = true;
                }
                if (member.smsYn == "Y")
                {
                    this.SmsY.IsChecked = true;
                }
                else
                {
                    this.SmsN.IsChecked = true;
                }
                this.TelRemove.Visibility = Visibility.Hidden;
                this.AppNoticeGrid.Height = new GridLength(0.0);
                this.Height = 510.00;
            }

            windowType = type;
            // Fields are bound to this.member; ValidationCheck and InsertOrUpdateMember read some
            // values, such as moblphonNo, from that object rather than from controls.
            MemberGrid.DataContext = this.member;

            ApartList.SelectionChanged += Apart_Click;
            DongList.SelectionChanged += Dong_Click;

            ApartList.ItemsSource = ApartInfoManager.apartInfos;

            // Update mode locks the ID and the app membership: no duplicate check is offered, and
            // the app radios only show the stored value.
            if (windowType == SetType.UPDATE)
            {
                this.IDText.IsReadOnly = true;
                this.DuplicateCheckButton.Visibility = Visibility.Hidden;
                this.AppNotice.Visibility = Visibility.Hidden;
                this.OKButton.Content = "확인";
                this.APPY.IsEnabled = false;
                this.APPN.IsEnabled = false;
            }
        }

        /// <summary>
        /// Selecting an apartment restarts the address text with its name and swaps the dong list
        /// to that apartment's dongs.
        /// </summary>
        public void Apart_Click(object sender, SelectionChangedEventArgs e)
        {
            if (ApartList.SelectedItem != null)
            {
                AddresText.Text = "";
                AddresText.Text += (ApartList.SelectedItem as ApartInfoVO).apartName;

                DongList.ItemsSource = null;
                DongList.ItemsSource = (ApartList.SelectedItem as ApartInfoVO).dongs;
            }
        }

        /// <summary>
        /// Each dong selection appends to the text, so choosing apartment A then dongs 101 and 102
        /// gives "A 101 102"; only a new apartment selection resets it.
        /// </summary>
        public void Dong_Click(object sender, SelectionChangedEventArgs e)
        {
            if (DongList.SelectedItem != null)
            {
                AddresText.Text += " " + (DongList.SelectedItem as DongVO).dongName;
            }
        }

        private void ExitMenuButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The Order button shares this handler; addOrder records which button was pressed.
            if(sender == this.Order)
            {
                this.addOrder = true;
            }
            // In insert mode, without a passed duplicate check the alert is shown and nothing is
            // validated or saved.
            if (!isDuplicateCheck && windowType == 0)
            {
                Window popup = new AlertCheckIDDuplicationDPopup();
                popup.Owner = Window.GetWindow(this);
                popup.ShowDialog();

                return;
            }

            if (ValidationCheck())
            {
                InsertOrUpdateMember();
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure with a message: address, mobile
        /// number, an app radio chosen, and, for a new member joining the app, the notice checkbox
        /// ticked.
        /// </summary>
        private bool ValidationCheck()
        {
            if (string.IsNullOrWhiteSpace(AddresText.Text))
            {
                MessageBox.Show("주소를 입력하세요.");
                return false;
            }

            if (string.IsNullOrWhiteSpace(member.moblphonNo))
            {
                MessageBox.Show("휴대폰 번호를 입력하세요.");
                return false;
            }
            if (!APPY.IsChecked.Value && !APPN.IsChecked.Value)
            {
                MessageBox.Show("앱 가입여부를 체크해주세요.");
                return false;
            }
            if (APPY.IsChecked.Value && this.AppCheck.IsChecked.Value == false && this.windowType == 0)
            {
                MessageBox.Show("앱 가입여부 'ON'시 공지를 전달하고 체크하세요.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a value in [minValue, maxValue) from four cryptographic random bytes reduced
        /// modulo the range; for (1, 10) that is 1 to 9. maxValue must exceed minValue, since a
        /// zero range makes the modulo throw.
        /// </summary>
        private static int SecureNext(int minValue, int maxValue)
        {
            byte[] buffer = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buffer);
            }
            uint range = (uint)(maxValue - minValue);
            return (int)(minValue + BitConverter.ToUInt32(buffer, 0) % range);
        }

        private void InsertOrUpdateMember()
        {
            // Dispatcher.Invoke runs the block synchronously on the window's thread.
            Dispatcher.Invoke(() =>
            {
                member.lastUpdusrId = UserManager.Instance.MemberInfo.userId;
                if (windowType == 0)
                {
                    // A new member's user ID is the mobile number without hyphens, e.g.
                    // 010-1234-5678 becomes 01012345678.
                    member.userId = member.moblphonNo.Replace("-", "");
                }
                member.adres = AddresText.Text;

                // Without a chosen date the member keeps its existing anniversary value.
                if (Anniversary.SelectedDate != null)
                {
                    member.anniversary = Anniversary.SelectedDate.Value;
                }

                if (SmsY.IsChecked.Value )
                {
                    member.smsYn = "Y";
                }
                else
                {
                    member.smsYn = "N";
                }
                // Loaded members keep their own app flag and password.
                if (!isAnotherMember)
                {
                    if (APPY.IsChecked.Value)
                    {
                        member.appYn = "Y";

                        if (windowType == 0)
                        {
                            // App members start with the last four characters of the ID text as
                            // password, so the text must hold at least four characters.
                            member.password = IDText.Text.Substring(IDText.Text.Length - 4);
                            member.pushYn = "N";
                            member.grade = 0;
                        }
                    }
                    else
                    {
                        member.appYn = "N";

                        if (windowType == 0)
                        {
                            // Non-app members get a number built from four SecureNext calls:
                            // values up to 999,999,998 and 99,999,998, each shifted left by 1 to 9
                            // bits, then multiplied in int arithmetic, which in the default
                            // unchecked context wraps on overflow, so the text can be negative.
                            member.password = ((SecureNext(1, 999999999) << SecureNext(1, 10)) * (SecureNext(1, 99999999) << SecureNext(1, 10))).ToString();
                            member.pushYn = "N";
                            member.grade = 0;
                        }
                    }
                }



                if (windowType == 0)
                {
                    PointVO pointVO = new PointVO();
                    // Checked again at save time against the current ID text; if this agency
                    // already has a point record for the number, nothing is written.
                    if (!UserManager.Instance.SelectPointInfo(UserManager.Instance.MemberInfo.agencyId, this.IDText.Text.Replace("-", "")))
                    {
                        // Only a loaded member needs the point record filled; for a new member
                        // pointVO stays unused because the condition below short-circuits.
                        if (isAnotherMember)
                        {
                            pointVO.agencyId = UserManager.Instance.MemberInfo.agencyId;
                            pointVO.userId = this.IDText.Text.Replace("-", "");
                            pointVO.amount = 0;
                            pointVO.habitueYn = "N";
                            pointVO.prePaid = 0;
                        }
                        // The welcome text is filled with the member's name and the agency name,
                        // and is sent from the logged-in user's phone to the member's phone.
                        string msg = string.Format(SmsManager.SMS_WELCOME_JOIN, member.userNm, UserManager.Instance.MemberInfo.agencyNm);
                        if (isAnotherMember && UserManager.Instance.insertPoint(pointVO))
                        {
                            MessageBox.Show("등록 성공");
                            SmsManager.Instance.SendSMS(UserManager.Instance.MemberInfo.member.moblphonNo, member.moblphonNo, msg);
                            // Setting DialogResult closes the dialog and makes ShowDialog return
                            // true.
                            DialogResult = true;
                        }

                        else if (!isAnotherMember && UserManager.Instance.AddMember(member, UserManager.Instance.MemberInfo.agencyId))
                        {
                            MessageBox.Show("등록 성공");

                            //환영 메시지
                            SmsManager.Instance.SendSMS(UserManager.Instance.MemberInfo.member.moblphonNo, member.moblphonNo, msg);
                            DialogResult = true;
                        }
                        else
                        {
                            MessageBox.Show("등록 실패");
                        }
                    }
                    else
                    {
                        MessageBox.Show("등록 되어있는 회원입니다.");
                    }
                }
                else
                {
                    // Update mode saves directly, with no existence check.
                    if (UserManager.Instance.UpdateMember(member))
                    {
                        MessageBox.Show("수정 성공");
                        DialogResult = true;
                    }
                    else
                    {
                        MessageBox.Show("수정 실패");
                    }
                }
            });
        }

        private void DuplicateCheckButton_Click(object sender, RoutedEventArgs e)
        {
            // Removing "_" drops unfilled mask positions, so only text longer than 11 characters
            // passes; for example 010-1234-5678 (13) passes, while 010-1234-____ reduces to 9 and
            // is rejected.
            if (!string.IsNullOrWhiteSpace(IDText.Text.Replace("_", "")) && IDText.Text.Replace("_","").Length > 11)
            {
                // A point record for this agency means the number is already registered here.
                if(!UserManager.Instance.SelectPointInfo(UserManager.Instance.MemberInfo.agencyId, this.IDText.Text.Replace("-", "")))
                {
                    MemberVO memberInfo = new MemberVO();
                    // A member found here exists outside this agency; the user may load it instead
                    // of creating a new one.
                    memberInfo = UserManager.Instance.GetMemberInfo(this.IDText.Text.Replace("-", ""));
                    if (memberInfo != null)
                    {
                        bool? result;
                        Window popup = new ConfirmLoadMemberPopup();
                        popup.Owner = Window.GetWindow(this);
                        result = popup.ShowDialog();

                        // If the user declines, isDuplicateCheck stays false and the form is
                        // unchanged, so saving stays blocked.
                        if (result.HasValue && result.Value == true)
                        { 
                            this.isDuplicateCheck = true;
                            // The loaded object replaces the bound member, so MemberGrid is
                            // rebound to show its data.
                            this.member = memberInfo;
                            MemberGrid.DataContext = this.member;
                            if(memberInfo.appYn == "Y")
                            {
                                this.APPY.IsChecked = true;
                            }
                            else
                            {
                                this.APPN.IsChecked = true;
                            }
                            this.APPY.IsEnabled = false;
                            this.APPN.IsEnabled = false;
                            this.isAnotherMember = true;
                            return;
                        }
                    }
                    else
                    {
                        Window popup = new AlertAvailableIDPopup();
                        popup.Owner = Window.GetWindow(this);
                        popup.ShowDialog();
                        this.isDuplicateCheck = true;
                    }
                }
                else
                {
                    MessageBox.Show("이미 등록된 회원입니다.");
                }
            }
            else
            {
                MessageBox.Show("전화번호를 정확하게 입력해 주세요.");
            }
        }

        private void NameRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            NameText.Text = "";
        }

        private void AddrRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            AddresText.Text = "";
        }

        private void TelRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            IDText.Text = "";
        }

        /// <summary>
        /// The notice row appears only for a new, not loaded member choosing the app; the window
        /// grows by 70, from 510 to 580, to fit it.
        /// </summary>
        private void RadioChecked(object sender, RoutedEventArgs e)
        {
            if (APPY.IsChecked.Value && windowType == 0 && !isAnotherMember)
            {
                this.AppNotice.Visibility = Visibility.Visible;
                this.AppNoticeGrid.Height = new GridLength(70.0);
                this.Height = 580.00;
            }
            else
            {
                this.AppNotice.Visibility = Visibility.Hidden;
                this.AppNoticeGrid.Height = new GridLength(0.0);
                this.Height = 510.00;
            }
        }
        #region - Masked Event -
        //--마스크 컨트롤 관련 이벤트-- 
        //GotFocus : 마스크드 컨트롤에 Tab을 이용해 포커스가 갈때 
        //PreviewMouseUp : 마스트드 컨트롤을 마우스로 조작했을때
        //LostFocus : 마스크드 컨트롤에서 포커스가 떠났을때 값 초기화 
        private void IDText_GotFocus(object sender, RoutedEventArgs e)
        {
            // Forwards to the window's OnGotFocus, then puts the caret at the start of the mask.
            base.OnGotFocus(e);
            IDText.CaretIndex = 0;
        }

        private void IDText_LostFocus(object sender, RoutedEventArgs e)
        {
            this.hasFocus = false;
        }

        /// <summary>
        /// On the first click after focus was lost, the caret moves to the start and the event is
        /// handled so the click cannot reposition it; later clicks pass through until LostFocus
        /// clears hasFocus.
        /// </summary>
        private void IDText_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!this.hasFocus)
            {
                IDText.CaretIndex = 0;
                IDText.ReleaseMouseCapture();   // 마스크드 컨트롤에 높은 우선순위 핸들러 씌우기(MouseUp과 PreViewMouseUp을 동일하게 하고 싶기 때문)
                e.Handled = true;               // 라우티드 이벤트 취소. MouseLeftButtonUp 이벤트 input에게 도달 못함.. 
                this.hasFocus = true;
            }
        }
        #endregion
    }

}
