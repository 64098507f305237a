/*
 * Shows one customer's details in a WPF panel and routes the panel's buttons to modal popups.
 * SetMemberInfo is the single entry point for display: it toggles the member-only buttons,
 * computes the unpaid balance, stores the model in setTarget, binds it as the panel's DataContext
 * and rebuilds the phone list. Most action handlers read setTarget and open a popup. Afterwards
 * they usually refetch the member from UserManager and pass it back through SetMemberInfo, so the
 * panel shows the saved changes. Owners hear of changes through events: header tab clicks,
 * ModelAddEvent and ModelReloadEvent when CustomerFlag is set, and OnPrepayMoney after a
 * prepayment.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using PelnoZa.View.Converters;
using PelnoZa.View.Popup;
using PelnoZa.View.ViewModel;
using PelnoZa.VO;
using PelnoZa.Management;

namespace PelnoZa.View.UserControls.SubControls
{
    /// <summary>
    /// CustomerInfoControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerInfoControl : UserControl
    {
        public delegate void CustomerInfoHeaderDelegate(int menuID);     //회원 정보 부분 텝메뉴 버튼 누른후 딜리게이트 해더에 대한 정보를 받아 처리.
        /// <summary>
        /// Raised with the ButtonID value stored in the clicked header button's Tag; nothing
        /// happens if no handler is attached.
        /// </summary>
        public event CustomerInfoHeaderDelegate HeaderButtonOn;


        public delegate void ModelAddEventDelegate();
        /// <summary>
        /// Raised from SetMemberInfo, after setTarget has been assigned, whenever CustomerFlag is
        /// true. It has no null check, so a handler must be attached before CustomerFlag is set.
        /// </summary>
        public event ModelAddEventDelegate ModelAddEvent;


        public delegate void ModelReloadEventDelegate();
        /// <summary>
        /// Raised after the memo or update popups close when CustomerFlag is true, with no null
        /// check, so a handler must be attached.
        /// </summary>
        public event ModelReloadEventDelegate ModelReloadEvent;

        /// <summary>
        /// 선결제 입력 후 (주문 추가 전에)딜리게이트
        /// </summary>
        /// <param name="member"></param>
        public delegate void OnAddPrepayMoneyDelegate(MemberVO member);
        /// <summary>
        /// Receives the member freshly fetched after a successful prepayment dialog, once the panel
        /// has already been rebound to it.
        /// </summary>
        public event OnAddPrepayMoneyDelegate OnPrepayMoney;

        /// <summary>
        /// When true, SetMemberInfo raises ModelAddEvent and the memo and update handlers raise
        /// ModelReloadEvent.
        /// </summary>
        public bool CustomerFlag;

        /// <summary>
        /// True only while Member_Click is fetching and binding a selected member; it is reset on
        /// both the success path and the not-found path.
        /// </summary>
        public bool LoadingFlag = false;

        /// <summary>
        /// Formats raw phone strings for the phone combo box; it is called directly, outside any
        /// binding, with null type, parameter and culture.
        /// </summary>
        PhoneNumberConverter pNc = new PhoneNumberConverter();

        /// <summary>
        /// The model currently shown. It is null before any selection and after RemoveBinding, and
        /// each action handler checks it first.
        /// </summary>
        public MemberViewModel setTarget;

        List<MemberVO> testList = new List<MemberVO>();

        public CustomerInfoControl()
        {
            InitializeComponent();
            Init();
        }

        public void SetMemberInfo(MemberVO member)
        {
            // Wraps the bare member in a new view model, so the overload below always starts from
            // fresh IsChecked and IsMyMember values.
            MemberViewModel model = new MemberViewModel();
            model.Member = member;
            SetMemberInfo(model);
        }

        /// <summary>
        /// 고객의 정보를 고객정보창에 바인딩 시킵니다.
        /// </summary>
        /// <param name="model"></param>
        public void SetMemberInfo(MemberViewModel model)
        {
            // Non-members ("N") lose every action button and the second header tab. Any other
            // value shows them, except the map button, which is collapsed in both branches.
            if (model.Member.isMem == "N")
            {
                CustomerHeaderButton_2nd.Visibility = Visibility.Collapsed;
                UpdateButton.Visibility = Visibility.Collapsed;
                UpdateTelephone.Visibility = Visibility.Collapsed;
                ShowMapButton.Visibility = Visibility.Collapsed;
                EidtMemoButton.Visibility = Visibility.Collapsed;
                UnpaidButton.Visibility = Visibility.Collapsed;
                PrePayButton.Visibility = Visibility.Collapsed;
                SendSMSButton.Visibility = Visibility.Collapsed;

            }
            else
            {
                CustomerHeaderButton_2nd.Visibility = Visibility.Visible;
                UpdateButton.Visibility = Visibility.Visible;
                UpdateTelephone.Visibility = Visibility.Visible;
                ShowMapButton.Visibility = Visibility.Collapsed;
                EidtMemoButton.Visibility = Visibility.Visible;
                UnpaidButton.Visibility = Visibility.Visible;
                PrePayButton.Visibility = Visibility.Visible;
                SendSMSButton.Visibility = Visibility.Visible;
            }



            model.IsChecked = false;
            model.IsMyMember = true;

            // The unpaid amount is orders plus added orders minus payments plus used points, e.g.
            // 50000 + 10000 - (40000 + 5000) = 15000. All four are read through .Value, so a null
            // total throws InvalidOperationException. UnPaid_Click relies on this result being
            // above zero.
            model.Member.unPaid = model.Member.totalOrderAmount.Value +
                model.Member.totalAddOrderAmount.Value - (model.Member.totalPayAmount.Value + model.Member.totalUsePoint.Value);

            // Assigned before ModelAddEvent is raised, so its handlers can read the new model
            // through setTarget.
            setTarget = model;

            if (CustomerFlag)
            {
                ModelAddEvent();
            }

            Binding binding = new Binding();
            binding.Source = model;


            // Binding the model as DataContext lets the XAML fields inside CustomerInfo pick up
            // its properties. The address and phone list are set by hand below instead.
            CustomerInfo.SetBinding(DataContextProperty, binding);
            // Joins the three address parts with single spaces; a null part becomes an empty
            // string, leaving extra spaces.
            fullAddr.Text = model.Member.adres + " " + model.Member.adresDetail + " " + model.Member.adresDetail2;
            ComboBoxSet();
        }

        /// <summary>
        /// 데이터 갱신
        /// </summary>
        private void ComboBoxSet()
        {
            // Rebuilt from scratch each time so numbers from a previous customer do not remain.
            Tel_ComboBox.Items.Clear();

            if (!string.IsNullOrWhiteSpace(setTarget.Member.moblphonNo))
            {
                // The mobile number is added first, so it becomes the default selection whenever
                // it is present.
                Tel_ComboBox.Items.Add(pNc.Convert(setTarget.Member.moblphonNo, null, null, null));
            }

            if (!string.IsNullOrWhiteSpace(setTarget.Member.tlphonNo))
            {
                Tel_ComboBox.Items.Add(pNc.Convert(setTarget.Member.tlphonNo, null, null, null));
            }

            if (Tel_ComboBox.Items.Count > 0)
            {
                // Selects the first number; when both numbers are blank the box stays empty and
                // unselected.
                Tel_ComboBox.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// button 리스너 관리
        /// </summary>
        private void Init()
        {
            // Tags carry the menu ID that CustomerHeaderButton_Click unboxes and forwards through
            // HeaderButtonOn.
            CustomerHeaderButton_1st.Tag = ButtonID.HEADERBUTTON_FIRST;
            CustomerHeaderButton_2nd.Tag = ButtonID.HEADERBUTTON_SECOND;
            CustomerHeaderButton_3rd.Tag = ButtonID.HEADERBUTTON_THIRD;
            // Picking any entry in the search results collapses the results area.
            SearchedMemberList.SelectionChanged += HideSearchedList;
        }

        /// <summary>
        /// 전화번호 업데이트 Click 이벤트 핸들러입니다.
        /// </summary>
        private void UpdateTel(object sender, RoutedEventArgs e)
        {
            if (setTarget != null)
            {
                SetTelMemberPopup popup = new SetTelMemberPopup(setTarget);
                // Modal, so ComboBoxSet runs only after the popup closes and reads whatever
                // numbers it left on setTarget.Member.
                popup.ShowDialog();
                ComboBoxSet();
            }
            else
            {
                MessageBox.Show("고객이 선택되지 않았습니다.");
            }
        }

        private void CustomerHeaderButton_Click(object sender, RoutedEventArgs e)
        {
            // The Tag must be a boxed int, as set in Init; a button wired here without one throws
            // on the cast.
            HeaderButtonSet((int)(sender as Button).Tag);
        }

        private void HeaderButtonSet(int menuID)
        {
            if (HeaderButtonOn != null)
            {
                HeaderButtonOn(menuID);
            }
        }

        public class ButtonID
        {
            public const int HEADERBUTTON_FIRST = 0x00;
            public const int HEADERBUTTON_SECOND = 0x01;
            public const int HEADERBUTTON_THIRD = 0x02;
            public const int HEADERBUTTON_FOURTH = 0x03;
        }

        public void Member_Click(object sender, SelectionChangedEventArgs e)
        {

            MemberVO member = null;

            // A cleared selection also raises SelectionChanged, so null is ignored instead of
            // clearing the panel.
            if ((sender as ListView).SelectedItem == null)
            {
                return;
            }

            LoadingFlag = true;



            MemberViewModel model = new MemberViewModel();

            /*설정한 회원 아이템의 타입이 MemberViewModel 일 때*/
            if ((sender as ListView).SelectedItem.GetType() == typeof(MemberViewModel))
            {
                // For a member row, the lookup uses the logged-in user's agency and treats the
                // person as a member only when isMem is "Y".
                member = UserManager.Instance.GetMemberInfoOne(((sender as ListView).SelectedItem as MemberViewModel).Member.userId, UserManager.Instance.MemberInfo.agencyId, (sender as ListView).SelectedItem as MemberViewModel != null && ((sender as ListView).SelectedItem as MemberViewModel).Member.isMem == "Y");
            }

            /*설정한 회원 아이템의 타입이 OrderOrderDetailsViewModel 일 때*/
            else if ((sender as ListView).SelectedItem.GetType() == typeof(OrderOrderDetailsViewModel))
            {
                OrderOrderDetailsViewModel model2 = (sender as ListView).SelectedItem as OrderOrderDetailsViewModel;
                // For an order row, the lookup uses the order's own agency, and the member flag is
                // true unless the order is marked as a non-member order.
                member = UserManager.Instance.GetMemberInfoOne(model2.Order.userId, model2.Order.agencyId.Value, model2.Order.isNonMemOrder == "Y" ? false : true);
            }


            // Lookup failure leaves the panel showing the previous customer and just clears the
            // loading flag.
            if (member == null)
            {
                LoadingFlag = false;
                return;
            }
            model.Member = member;


            SetMemberInfo(model);
            LoadingFlag = false;
        }

        /// <summary>
        /// 메모 Click 이벤트 핸들러입니다.
        /// </summary>
        private void ShowMemo(object sender, RoutedEventArgs e)
        {
            if (setTarget != null)
            {
                SetOrderDetailMemoPopup popup = new SetOrderDetailMemoPopup(setTarget, false);
                popup.Owner = Window.GetWindow(this);
                // Modal, so the reload and refetch below run only after the memo popup closes.
                popup.ShowDialog();
                if (CustomerFlag)
                {
                    ModelReloadEvent();
                }

                // The member is refetched rather than the old model reused, so the memo saved by
                // the popup appears once it is rebound.
                MemberVO member = UserManager.Instance.GetMemberInfoOne(setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, setTarget.Member.isMem == "Y");

                MemberViewModel model = new MemberViewModel();
                model.Member = member;
                SetMemberInfo(model);
            }
            else
            {
                MessageBox.Show("고객이 선택되지 않았습니다.");
            }

        }

        /// <summary>
        /// 1명 문자 보내기 버튼 핸들
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowSMSOneSendPopup(object sender, RoutedEventArgs e)
        {
            List<MemberViewModel> memberList = new List<MemberViewModel>();

            // Only "Y" opens the popup, with a one-item list wrapping the current member in a new
            // view model. "N" shows the refusal message, and any other value falls to the
            // no-customer message.
            if (setTarget != null && setTarget.Member.smsYn.Equals("Y"))
            {
                //문자 수신 가능한 상태이면 무조껀 보낼 수 있도록 
                MemberViewModel memberOne = new MemberViewModel();
                memberOne.Member = setTarget.Member;
                memberList.Add(memberOne);

                SendSMSPopup_New popup = new SendSMSPopup_New(memberList);
                popup.Owner = Window.GetWindow(this);
                popup.ShowDialog();
            }
            else if (setTarget != null && setTarget.Member.smsYn.Equals("N"))
            {
                MessageBox.Show("문자 수신 거부 고객입니다.");
            }
            else
            {
                MessageBox.Show("고객이 선택되지 않았습니다.");
            }

        }

        /// <summary>
        /// 미수금 관리 Click 이벤트 핸들러입니다.
        /// </summary>
        public void UnPaid_Click(object sender, RoutedEventArgs e)
        {
            if (setTarget != null)
            {
                // Uses the balance computed in SetMemberInfo, so a zero or negative balance
                // (overpaid) never opens the popup.
                if (setTarget.Member.unPaid > 0)
                {

                    UnpayPaymentPopup_new popup = new UnpayPaymentPopup_new(setTarget);
                    popup.Owner = Window.GetWindow(this);
                    // The panel is refreshed only when the dialog reports success; cancelling
                    // leaves the shown data untouched.
                    if (popup.ShowDialog() == true)
                    {
                        MemberVO member = UserManager.Instance.GetMemberInfoOne(setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, setTarget.Member.isMem == "Y");
                        MemberViewModel model = new MemberViewModel();
                        model.Member = member;
                        SetMemberInfo(model);
                    }
                }
                else
                {
                    MessageBox.Show("미수금이 존재하지 않습니다.");
                }
            }
            else
            {
                MessageBox.Show("고객이 선택되지 않았습니다.");
            }
        }

        /// <summary>
        /// 선결제 Click 이벤트 핸들러 입니다.
        /// </summary>
        public void PrePaid_Click(object sender, RoutedEventArgs e)
        {
            if (setTarget != null)
            {
                SetPrePaidPopup popup = new SetPrePaidPopup(setTarget);
                popup.Owner = Window.GetWindow(this);

                // On success the panel is rebound first, then OnPrepayMoney receives the same
                // refetched member.
                if (popup.ShowDialog() == true)
                {
                    MemberVO member = UserManager.Instance.GetMemberInfoOne(setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, setTarget.Member.isMem == "Y");
                    MemberViewModel model = new MemberViewModel();
                    model.Member = member;
                    SetMemberInfo(model);
                    if (OnPrepayMoney != null)
                    {
                        OnPrepayMoney(member);
                    }

                }
            }
            else
            {
                MessageBox.Show("고객이 선택되지 않았습니다.");
            }
        }

        /// <summary>
        /// 고객 정보 업데이트 Click 이벤트 핸들러 입니다.
        /// </summary>
        public void UpdateMe(object sender, RoutedEventArgs e)
        {
            if (setTarget != null)
            {
                SetMemberInfoPopup_new popup = new SetMemberInfoPopup_new(SetMemberInfoPopup_new.SetType.UPDATE, setTarget.Member);
                popup.Owner = Window.GetWindow(this);

                if (popup.ShowDialog() == true)
                {
                    // After a confirmed update the popup's member replaces the current one, so the
                    // refetch below uses its userId and membership flag.
                    setTarget.Member = popup.member;
                }

                // The add-order request is honoured whether or not the dialog returned true, and
                // the flag is reset on the popup afterwards.
                if (popup.addOrder)
                {
                    ShowAddOrderPopup(popup.member);
                    popup.addOrder = false;
                }
                MemberVO member = UserManager.Instance.GetMemberInfoOne(setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, setTarget.Member.isMem == "Y");

                MemberViewModel model = new MemberViewModel();
                if (CustomerFlag)
                {
                    // Raised before SetMemberInfo, so handlers still see the previous model in
                    // setTarget at this point.
                    ModelReloadEvent();
                }

                model.Member = member;
                SetMemberInfo(model);

            }
        }

        /// <summary>
        /// Menu를 선택함에 의해 searched  Member List를 안 보여지게합니다.
        /// </summary>
        private void HideSearchedList(object sender, SelectionChangedEventArgs e)
        {
            SearchedMemberListArea.Visibility = Visibility.Collapsed;
        }


        /// <summary>
        /// 수거주문 popup을 생성한다.
        /// </summary>
        /// <param name="member"></param>
        private void ShowAddOrderPopup(MemberVO member)
        {
            AddOrderPopup popup = new AddOrderPopup(member, false, null);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();
        }

        /// <summary>
        /// LocationShowButton_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LocationShowButton_Click(object sender, RoutedEventArgs e)
        {
            if (setTarget != null)
            {
                // Both coordinates must be non-blank strings; they are passed through unchanged to
                // the location popup.
                if (!string.IsNullOrWhiteSpace(setTarget.Member.lat) && !string.IsNullOrWhiteSpace(setTarget.Member.lng))
                {
                    ShowLocationPopup popup = new ShowLocationPopup(setTarget.Member.lat, setTarget.Member.lng, true);
                    popup.ShowDialog();
                }
                else
                {
                    MessageBox.Show("위치 정보가 없습니다.");
                }
            }
            else
            {
                MessageBox.Show("고객이 선택되지 않았습니다.");
            }
        }

        public void RemoveBinding()
        {
            setTarget = null;
            // Replaces the model binding with a path-only binding, so the panel no longer shows
            // the removed customer's fields.
            CustomerInfo.SetBinding(DataContextProperty, "");
            searchKeyword.Text = "";
            fullAddr.Text = "";
            Tel_ComboBox.Items.Clear();
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            searchKeyword.Text = "";
            SearchedMemberListArea.Visibility = Visibility.Collapsed;
        }

        public void HideSearchOptionGrid()
        {
            SearchOptionGrid.Visibility = Visibility.Hidden;
            // Collapsing the column to zero width and moving the result list to the canvas's left
            // edge lets the list use the space the options grid held.
            OptionGridColumn.Width = new GridLength(0);
            Canvas.SetLeft(SearchedMemberList, 0);
        }

        private void searchKeyword_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                SearchedMemberListArea.Visibility = Visibility.Collapsed;
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A mouse press anywhere on this grid dismisses an open result list, in the same way
            // as Escape in the search box.
            if (SearchedMemberListArea.Visibility == Visibility.Visible)
            {
                SearchedMemberListArea.Visibility = Visibility.Collapsed;
            }
        }
    }
}
