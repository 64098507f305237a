/*
 * Drives a customer screen: it loads the agency's members through UserManager, keeps only
 * registered ones, and spreads them over five bound member lists (all, app users, non-app users,
 * regulars and the chosen anniversary month), plus a list of unpaid orders from OrderManager.
 * Selecting a row in any list is routed to the embedded CustomerInfoControl, and header buttons
 * there call back into this control to register, edit or delete. Each row view model gets
 * callbacks into this control for ordering, editing, regular, push, SMS, unpaid payment, grade and
 * checkbox changes. One shared CheckboxCount model tracks total and checked rows for whichever tab
 * is active and is reset on every tab switch. Work is posted to the UI SynchronizationContext
 * captured in the constructor, and Init must run before the All tab handler and the anniversary
 * filter do anything.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using PelnoZa.VO;
using PelnoZa.Management;
using PelnoZa.View.ViewModel;
using PelnoZa.View.Popup;
using PelnoZa.Log;

namespace PelnoZa.View.UserControls.SubControls
{
    /// <summary>
    /// CustomerControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomerControl : UserControl, ICustomUserControl
    {
        #region 필드, 프로퍼티 부분
        private static ILogger logger = new Logger(typeof(CustomerControl));        // Logger
        /// <summary>
        /// Captured in the constructor; every Post below sends work back to the thread that built
        /// this control, which is the only thread allowed to touch the bound collections and WPF
        /// elements.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext;

        /// <summary>
        /// Reset to zero and counted up once per registered member in
        /// ShowMemberList(List&lt;MemberVO&gt;); for 10 returned records of which 7 have isMem "Y",
        /// it ends at 7.
        /// </summary>
        private int searchCount = 0;            // 검색된 고객 카운트
        // 체크박스 카운트 처리용
        private MemberViewModel CheckboxCount = new MemberViewModel();
        //탭 선택 중복 실행 방지
        private bool isInitialized = false;

        #region Collection Bindings
        /// <summary>
        /// Backs the All tab. The app, non-app, regular and anniversary collections below hold the
        /// same MemberViewModel instances as this one, not copies, so a checkbox or field change on
        /// a row shows in every tab that lists that member.
        /// </summary>
        private ObservableCollection<MemberViewModel> items = new ObservableCollection<MemberViewModel>();
        private ObservableCollection<MemberViewModel> appYitems = new ObservableCollection<MemberViewModel>();
        private ObservableCollection<MemberViewModel> appNitems = new ObservableCollection<MemberViewModel>();
        private ObservableCollection<MemberViewModel> habitueitems = new ObservableCollection<MemberViewModel>();
        private ObservableCollection<MemberViewModel> anniversaryitems = new ObservableCollection<MemberViewModel>();
        /// <summary>
        /// Holds unpaid orders rather than members; ShowUnpaidMemberList fills it only with orders
        /// whose unpayTotamt is above zero.
        /// </summary>
        private ObservableCollection<OrderOrderDetailsViewModel> unpaiditems = new ObservableCollection<OrderOrderDetailsViewModel>();
        /// <summary>
        /// Read-only accessors used as ItemsSource in the constructor; callers can change the
        /// contents but cannot swap a collection, so the ListView bindings stay attached.
        /// </summary>
        public ObservableCollection<MemberViewModel> ItemCollection { get { return this.items; } }
        public ObservableCollection<MemberViewModel> AppYItemCollection { get { return this.appYitems; } }
        public ObservableCollection<MemberViewModel> AppNItemCollection { get { return this.appNitems; } }
        public ObservableCollection<MemberViewModel> HabitueItemCollection { get { return this.habitueitems; } }
        public ObservableCollection<MemberViewModel> AnniversaryItemCollection { get { return this.anniversaryitems; } }
        public ObservableCollection<OrderOrderDetailsViewModel> UnpaidItemCollection { get { return this.unpaiditems; } }
        #endregion
        #endregion

        #region 초기화부분
        /// <summary>
        /// Binds the six ListViews to their collections, then subscribes each list's
        /// SelectionChanged twice: first to CustomerInfoControl.Member_Click, then to
        /// ShowHideCustomerInfoLoading. Delegates run in subscription order, so the loading handler
        /// always runs after Member_Click for the same selection change. Column order and the
        /// anniversary month combo are not set up here; Init does that later.
        /// </summary>
        public CustomerControl()
        {
            InitializeComponent();

            // Read after InitializeComponent so that code running later on pool threads can post
            // back here; the constructor therefore has to run on the UI thread.
            this.synchronizationContext = SynchronizationContext.Current;

            MemberList.ItemsSource = ItemCollection;
            AppYMemberList.ItemsSource = AppYItemCollection;
            AppNMemberList.ItemsSource = AppNItemCollection;
            habitueMemberList.ItemsSource = HabitueItemCollection;
            anniversaryMemberList.ItemsSource = AnniversaryItemCollection;
            TotalUnpaidList.ItemsSource = UnpaidItemCollection;

            CustomerInfoControl.HideSearchOptionGrid();

            // 검색된 회원 리스트 클릭했을때
            CustomerInfoControl.SearchedMemberList.SelectionChanged += this.SearchedMemberList_Click;
            // List Members Selecttion Changed
            this.MemberList.SelectionChanged += this.CustomerInfoControl.Member_Click;
            this.AppYMemberList.SelectionChanged += this.CustomerInfoControl.Member_Click;
            this.AppNMemberList.SelectionChanged += this.CustomerInfoControl.Member_Click;
            this.habitueMemberList.SelectionChanged += this.CustomerInfoControl.Member_Click;
            this.anniversaryMemberList.SelectionChanged += this.CustomerInfoControl.Member_Click;
            this.TotalUnpaidList.SelectionChanged += this.CustomerInfoControl.Member_Click;

            // List Members Selecttion Changed - for Loading Bar
            this.MemberList.SelectionChanged += ShowHideCustomerInfoLoading;
            this.AppYMemberList.SelectionChanged += ShowHideCustomerInfoLoading;
            this.AppNMemberList.SelectionChanged += ShowHideCustomerInfoLoading;
            this.habitueMemberList.SelectionChanged += ShowHideCustomerInfoLoading;
            this.anniversaryMemberList.SelectionChanged += ShowHideCustomerInfoLoading;
            this.TotalUnpaidList.SelectionChanged += ShowHideCustomerInfoLoading;

            // Sets the header button captions and hooks the search button and keyword box to this
            // control's search.
            SetCustomerInfoHeaderButtons();

            // The CheckCount grid's DataContext becomes the single CheckboxCount model, so
            // elements inside it can bind to TotalItems and CheckItems; every tab writes into this
            // one object.
            Binding b = new Binding();                              // 체크박스 카운트 바인딩
            b.Source = this.CheckboxCount;
            this.CheckCount.SetBinding(Grid.DataContextProperty, b);

            // CustomerInfoControl raises these to have row callbacks attached to its setTarget
            // view model and to have setTarget put back into the All list.
            CustomerInfoControl.ModelAddEvent += new CustomerInfoControl.ModelAddEventDelegate(SetTargetCheckBoxEventAdd);
            CustomerInfoControl.ModelReloadEvent += new CustomerInfoControl.ModelReloadEventDelegate(ReLoad);
        }

        /// <summary>
        /// Return runs the same search as the search button; passing null sender and args works
        /// because SearchMemberButton_Click only reads the keyword text box.
        /// </summary>
        private void searchKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SearchMemberButton_Click(null, null);
            }
        }
        /// <summary>
        /// Handles a pick from the search result drop-down: loads the full member record, shows it
        /// in the detail pane, then hides and empties the drop-down.
        /// </summary>
        private void SearchedMemberList_Click(object sender, SelectionChangedEventArgs e)
        {
            ShowHideLoadingPanel(true);

            MemberSimpleVO member = (sender as ListView).SelectedItem as MemberSimpleVO;

            // Setting ItemsSource to null further down clears the selection, which raises this
            // handler again with no selected item; that second call stops here.
            if (member == null)
            {
                return;
            }

            // isMember "Y" decides the flag passed to GetMemberInfoOne, and the agency id comes
            // from the logged-in user in UserManager, not from the search row.
            MemberVO result = UserManager.Instance.GetMemberInfoOne(member.userId, UserManager.Instance.MemberInfo.agencyId, member.isMember == "Y");

            MemberViewModel viewModelMember = new MemberViewModel();
            viewModelMember.Member = result;

            CustomerInfoControl.SetMemberInfo(viewModelMember);

            // Dispatcher.Invoke runs the delegate synchronously when already on the UI thread; the
            // empty argument array matches the parameterless Action.
            Dispatcher.Invoke(
                new Action(() =>
                {
                    CustomerInfoControl.SearchedMemberListArea.Visibility = Visibility.Collapsed;
                    CustomerInfoControl.SearchedMemberList.ItemsSource = null;
                }),
                System.Windows.Threading.DispatcherPriority.Normal,
                new object[] { }
             );

            ShowHideLoadingPanel(false);
        }

        /// <summary>
        /// Reruns the anniversary filter for whatever month Ann_Month_combo currently shows.
        /// </summary>
        private void AnniversaryDateSearch_Click(object sender, RoutedEventArgs e)
        {
            AnniversaryDateSearch();
        }

        //기념일탭 리스트 가져오기
        private void AnniversaryDateSearch()
        {
            // Rebuilds the anniversary list from items by comparing each member's anniversary
            // month with the combo's selected int; month 3 keeps members whose anniversary falls
            // in March of any year. SelectedItem must hold an int, so Init has to have filled the
            // combo first. The row callbacks are attached again to the shared view models and
            // IsChecked is cleared, so the All tab loses its checks too.
            this.anniversaryitems.Clear();

            foreach (MemberViewModel member in this.items)
            {
                // Only the month is compared; day and year of the anniversary play no part.
                if (member.Member.anniversary.Month == (int)Ann_Month_combo.SelectedItem)
                {
                    // Reuses the view model from items, so checkbox state and field edits here are
                    // shared with the All tab.
                    MemberViewModel viewModelMember = member;
                    viewModelMember.IsChecked = false;
                    viewModelMember.IsMyMember = true;
                    viewModelMember.Member = member.Member;
                    // Same callback set that ShowMemberList attaches, so a row behaves the same in
                    // every tab that lists it.
                    viewModelMember.SetOrderAction(OrderMe);
                    viewModelMember.SetUpdateAction(UpdateMe);
                    viewModelMember.SetHabitueAction(SetHabitueMe);
                    viewModelMember.SetPushYnAction(SetPushYnMe);
                    viewModelMember.SetSMSYnAction(SetSMSYnMe);
                    viewModelMember.SetUnpayPayAction(UnpayPayMe);
                    viewModelMember.SetCheckbox_ClickAction(CheckBox_Checked);
                    viewModelMember.SetGradeAction(SetGradeMe);

                    this.anniversaryitems.Add(viewModelMember);
                }
            }

            //기념일 리스트 체크박스 카운트 처리
            this.CheckboxCount.TotalItems = 0;
            // TotalItems becomes the number of anniversary rows and CheckItems restarts at zero,
            // matching the cleared checkboxes; four matching members give 4 total and 0 checked.
            this.CheckboxCount.CheckItems = 0;
            // Counting in a loop gives the same result as anniversaryitems.Count.
            foreach (MemberViewModel dt in this.anniversaryitems)
            {
                this.CheckboxCount.TotalItems++;
            }

            //다른 리스트는 체크박스 초기화
            foreach (MemberViewModel member in this.items)
            {
                // Unchecking every view model in items also unchecks the app, regular and
                // anniversary rows, because they share these objects.
                member.IsChecked = false;
            }
            // Unpaid rows are separate OrderOrderDetailsViewModel objects, so they are unchecked
            // on their own.
            foreach (OrderOrderDetailsViewModel order in this.unpaiditems)
            {
                order.IsChecked = false;
            }
        }

        //고객정보 컨틀롤에 부여할 이벤트 설정
        public void SetTargetCheckBoxEventAdd()
        {
            //고객정보 컨틀롤에 부여할 이벤트 설정
            CustomerInfoControl.setTarget.SetCheckbox_ClickAction(CheckBox_Checked);
            // Handler for ModelAddEvent subscribed in the constructor: gives the detail pane's
            // current view model the same callbacks that list rows get, so actions started from
            // the detail pane run through this control.
            CustomerInfoControl.setTarget.SetOrderAction(OrderMe);
            CustomerInfoControl.setTarget.SetHabitueAction(SetHabitueMe);
            CustomerInfoControl.setTarget.SetPushYnAction(SetPushYnMe);
            CustomerInfoControl.setTarget.SetSMSYnAction(SetSMSYnMe);
            CustomerInfoControl.setTarget.SetUnpayPayAction(UnpayPayMe);
            CustomerInfoControl.setTarget.SetGradeAction(SetGradeMe);
        }

        #endregion

        #region 이벤트 핸들러
        // DetailSettingWindow 에서 고객정보 헤더버튼 관련 핸들러 초기화
        private void SetCustomerInfoHeaderButtons()
        {
            // Captions for the three header buttons of the detail pane;
            // CustomerInfoControl_HeaderButtonOn handles menu ids 0, 1 and 2 as register, edit and
            // delete, and the delete button starts collapsed.
            CustomerInfoControl.CustomerHeaderButton_1st.Content = "등록";
            CustomerInfoControl.CustomerHeaderButton_2nd.Content = "수정";
            CustomerInfoControl.CustomerHeaderButton_3rd.Visibility = Visibility.Collapsed;
            CustomerInfoControl.CustomerHeaderButton_3rd.Content = "삭제";

            // HeaderButtonOn hands over an int menu id, dispatched in
            // CustomerInfoControl_HeaderButtonOn.
            CustomerInfoControl.HeaderButtonOn += CustomerInfoControl_HeaderButtonOn;

            // Both the search button and Return in the keyword box end in SearchMemberByKeyword.
            CustomerInfoControl.SearchButton.Click += SearchMemberButton_Click;
            CustomerInfoControl.searchKeyword.KeyDown += new KeyEventHandler(this.searchKeyword_KeyDown);
        }

        //문자 보내기
        public void CheckMemberSendSms(object sender, RoutedEventArgs e)
        {
            // Sends to the checked rows of items and of the unpaid list, not to the detail pane's
            // member.
            ShowSMSSendPopup();
        }
        #endregion

        //고객정보 헤더에서 그냥 다시 불러오기
        public void ReLoad()
        {
            // Handler for ModelReloadEvent. Finds the position of the member whose userId matches
            // setTarget by a linear scan and puts setTarget into items at that slot, so the All
            // list shows the refreshed view model in the same place. With three rows and a match
            // on the second, i is 1. Only items is changed; the other tab collections keep the
            // previous instance. setTarget must not be null when this runs.
            int i = 0;

            foreach (MemberViewModel item in items)
            {
                if (item.Member.userId == CustomerInfoControl.setTarget.Member.userId)
                {
                    break;
                }
                else
                {
                    i++;
                }

            }
            // i equals items.Count only when the loop found no match, and then nothing is changed.
            if (i < items.Count)
            {
                // RemoveAt followed by Insert raises two collection notifications, so the ListView
                // redraws that row with the new object.
                items.RemoveAt(i);
                items.Insert(i, CustomerInfoControl.setTarget);
            }
        }

        #region 함수 부분

        #region 커스텀 헤더 버튼 함수

        /// <summary>
        /// Dispatches header button clicks of the detail pane by menu id; other ids do nothing.
        /// </summary>
        private void CustomerInfoControl_HeaderButtonOn(int menuID)
        {
            switch (menuID)
            {
                case 0: // 고객 등록
                    // A detail pane showing a non-member record (isMem "N") opens the registration
                    // popup pre-filled with that record; with no target or a registered member the
                    // popup opens empty.
                    if (CustomerInfoControl.setTarget != null && CustomerInfoControl.setTarget.Member.isMem == "N")
                    {
                        ShowAddMemberPopup(CustomerInfoControl.setTarget.Member);
                    }
                    else
                    {
                        ShowAddMemberPopup(null);
                    }
                    break;
                case 1: // 고객 수정
                    if (CustomerInfoControl.setTarget != null)
                    {
                        // Same index search as ReLoad; it runs before UpdateMe so that i is the
                        // row position of the current target.
                        int i = 0;

                        foreach (MemberViewModel item in items)
                        {
                            if (item.Member.userId == CustomerInfoControl.setTarget.Member.userId)
                            {
                                break;
                            }
                            else
                            {
                                i++;
                            }

                        }

                        // UpdateMe opens the edit popup and may replace target.Member; afterwards
                        // the view model is put back into items at index i.
                        UpdateMe(CustomerInfoControl.setTarget);
                        if (i < items.Count)
                        {
                            items.RemoveAt(i);
                            items.Insert(i, CustomerInfoControl.setTarget);
                        }
                    }
                    else
                    {
                        // Editing needs a member in the detail pane.
                        MessageBox.Show("고객이 선택되지 않았습니다.");
                    }
                    break;
                case 2: // 고객 삭제
                    // Deletes only the detail pane's member, after a confirmation popup.
                    DeleteOneMembers();
                    break;
            }
        }

        /// <summary>
        /// Menu ids 2, 3 and 4 map to grades 0, 1 and 2, so the stored grade is the menu id minus
        /// 2. Id 5 sends SMS to checked rows, id 6 deletes checked rows or the selected row, and
        /// any other id does nothing.
        /// </summary>
        private void MemberMenuControl_OnMenuJob(int menuID)
        {
            switch (menuID)
            {
                case 2 : // 실버
                    SetMembersGrade(0);
                    break;
                case 3 : // 골드
                    SetMembersGrade(1);
                    break;
                case 4 : // 플레티늄
                    SetMembersGrade(2);
                    break;
                case 5 : // 멤버들에게 문자 보내기
                    ShowSMSSendPopup();
                    break;
                case 6: // 멤버들 일괄 삭제
                    DeleteMembers();
                    break;
            }
        }
        /// <summary>
        /// Must run before the All tab handler does any work: it restores saved column orders,
        /// fills the month combo with 1 to 12, selects the current month, and only then sets
        /// isInitialized, which AllTab_Selected checks.
        /// </summary>
        internal void Init()
        {
            SetListColumnOrders();

            // i runs from 1 to 12 inclusive; the items are boxed ints, which is why other code
            // casts SelectedItem to int.
            for (int i = 1; i < 13; i++)
            {
                Ann_Month_combo.Items.Add(i);
            }
            // With no SelectedValuePath, SelectedValue is matched against the boxed int items by
            // value, so in month 7 the entry 7 becomes selected.
            Ann_Month_combo.SelectedValue = DateTime.Now.Month;
            isInitialized = true;
        }
        #endregion

        #region Private methods

        // 컬럼 순서 설정
        private void SetListColumnOrders()
        {
            // Each list gets SetListColumnTag before SetListColumnOrder loads its order under a
            // fixed key; the same keys are used by the save handlers and the SortGrid calls, so
            // they must stay in step.
            ListViewManager.SetListColumnTag(MemberList);
            ListViewManager.SetListColumnTag(AppNMemberList);
            ListViewManager.SetListColumnTag(AppYMemberList);
            ListViewManager.SetListColumnTag(anniversaryMemberList);
            ListViewManager.SetListColumnTag(habitueMemberList);
            ListViewManager.SetListColumnTag(TotalUnpaidList);

            // The column CollectionChanged handlers are added only after these calls, so restoring
            // the saved orders does not write them back straight away.
            ListViewManager.SetListColumnOrder(MemberList, "CUSTOMER_MEMBER_LIST");
            ListViewManager.SetListColumnOrder(AppNMemberList, "CUSTOMER_APPNMEMBER_LIST");
            ListViewManager.SetListColumnOrder(AppYMemberList, "CUSTOMER_APPYMEMBER_LIST");
            ListViewManager.SetListColumnOrder(anniversaryMemberList, "CUSTOMER_ANMEMBER_LIST");
            ListViewManager.SetListColumnOrder(habitueMemberList, "CUSTOMER_HAMEMBER_LIST");
            ListViewManager.SetListColumnOrder(TotalUnpaidList, "TOTAL_UNPAIED_LIST");

            (this.MemberList.View as GridView).Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(MemberListColumns_CollectionChanged);
            (this.AppNMemberList.View as GridView).Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(AppNListColumns_CollectionChanged);
            (this.AppYMemberList.View as GridView).Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(AppYListColumns_CollectionChanged);
            (this.anniversaryMemberList.View as GridView).Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(ANListColumns_CollectionChanged);
            (this.habitueMemberList.View as GridView).Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(HabitueListColumns_CollectionChanged);
            (this.TotalUnpaidList.View as GridView).Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(TotalUnpaiedListColumns_CollectionChanged);
        }
        /// <summary>
        /// Saves the unpaid grid's column order each time its column collection changes, under the
        /// key used to restore it.
        /// </summary>
        private void TotalUnpaiedListColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(TotalUnpaidList, "TOTAL_UNPAIED_LIST");
        }
        /// <summary>
        /// Saves the All list's column order on each column change.
        /// </summary>
        private void MemberListColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(MemberList, "CUSTOMER_MEMBER_LIST");
        }

        /// <summary>
        /// Saves the regular list's column order on each column change.
        /// </summary>
        private void HabitueListColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(habitueMemberList, "CUSTOMER_HAMEMBER_LIST");
        }

        /// <summary>
        /// Saves the anniversary list's column order on each column change.
        /// </summary>
        private void ANListColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(anniversaryMemberList, "CUSTOMER_ANMEMBER_LIST");
        }

        /// <summary>
        /// Saves the non-app list's column order on each column change.
        /// </summary>
        private void AppNListColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(AppNMemberList, "CUSTOMER_APPNMEMBER_LIST");
        }

        /// <summary>
        /// Saves the app list's column order on each column change.
        /// </summary>
        private void AppYListColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(AppYMemberList, "CUSTOMER_APPYMEMBER_LIST");
        }
        /// <summary>
        /// Applies one grade to the checked rows of items, or to the All list's selected row when
        /// none are checked; the grade value 0, 1 or 2 comes from MemberMenuControl_OnMenuJob.
        /// Local grade fields change only when UpdateMemberGrades returns true. Only items and
        /// MemberList are looked at, whatever tab is open, and the work is posted so it runs after
        /// the current handler returns.
        /// </summary>
        private void SetMembersGrade(int grade)
        {
            synchronizationContext.Post(
                (o) =>
                {
                    bool singleVo = false;
                    List<MemberVO> memberList = new List<MemberVO>();
                    foreach (MemberViewModel vm in this.items)
                    {
                        if (vm.IsChecked == true)
                        {
                            memberList.Add(vm.Member);
                        }
                    }
                    // Fallback when nothing is checked: the selected row is used and singleVo
                    // records that the selected row, not the checked ones, must get the new grade.
                    // With neither checks nor a selection, an empty list is passed on.
                    if (memberList.Count == 0 && this.MemberList.SelectedItem != null)
                    {
                        memberList.Add((this.MemberList.SelectedItem as MemberViewModel).Member);
                        singleVo = true;
                    }

                    // Sent under the logged-in user's id; when it returns false nothing local
                    // changes.
                    if (UserManager.Instance.UpdateMemberGrades(grade, UserManager.Instance.MemberInfo.userId, memberList))
                    {
                        if (singleVo)
                        {
                            (this.MemberList.SelectedItem as MemberViewModel).Member.grade = grade;
                        }
                        else
                        {
                            // Loops over items again because IsChecked lives on the view models,
                            // while memberList holds only their MemberVO objects.
                            foreach (MemberViewModel vm in this.items)
                            {
                                if (vm.IsChecked == true)
                                {
                                    vm.Member.grade = grade;
                                }
                            }
                        }
                    }
                },
                null
            );
        }
        /// <summary>
        /// Deletes the detail pane's member after a confirmation popup owned by this window. The
        /// &amp;&amp; short-circuits, so DeleteMembers is only called when the dialog returns true.
        /// On success the detail pane's binding is dropped and the whole list reloaded through
        /// GetAllMembers.
        /// </summary>
        private void DeleteOneMembers()
        {
            if (CustomerInfoControl.setTarget != null)
            {
                synchronizationContext.Post(
                    (o) =>
                    {
                        List<MemberVO> memberList = new List<MemberVO>();
                        memberList.Add(CustomerInfoControl.setTarget.Member);
                        if (new DeleteConfirmPopup(CustomerInfoControl.setTarget.Member.userNm + " 고객님")
                            {
                                Owner = Window.GetWindow(this)
                            }.ShowDialog() == true
                            && UserManager.Instance.DeleteMembers(UserManager.Instance.MemberInfo.userId, memberList)
                            )
                        {
                            CustomerInfoControl.RemoveBinding();
                            GetAllMembers();
                        }
                    },
                    null
                );
            }
            else
            {
                MessageBox.Show("고객이 선택되지 않았습니다.");
            }
        }
        /// <summary>
        /// Collects the checked rows of items, or the All list's selected row if none are checked;
        /// with neither, the method ends without showing a popup. Confirmation, deletion and reload
        /// follow the same pattern as DeleteOneMembers.
        /// </summary>
        private void DeleteMembers()
        {
            synchronizationContext.Post(
                (o) =>
                {
                    List<MemberVO> memberList = new List<MemberVO>();
                    foreach (MemberViewModel vm in this.items)
                    {
                        if (vm.IsChecked == true)
                        {
                            memberList.Add(vm.Member);
                        }
                    }
                    if (memberList.Count == 0 && this.MemberList.SelectedItem != null)
                    {
                        memberList.Add((this.MemberList.SelectedItem as MemberViewModel).Member);
                    }

                    if (memberList.Count > 0)
                    {
                        if (new DeleteConfirmPopup("선택된 고객들")
                            {
                                Owner = Window.GetWindow(this)
                            }.ShowDialog() == true
                            && UserManager.Instance.DeleteMembers(UserManager.Instance.MemberInfo.userId, memberList)
                            )
                        {
                            CustomerInfoControl.RemoveBinding();
                            GetAllMembers();
                        }
                    }
                },
                null
             );
        }

        /// <summary>
        /// Rebuilds unpaiditems from the fetched orders, keeping only those with unpayTotamt above
        /// zero; orders owing 0, 15000 and 3000 give two rows. Rows start unchecked and report
        /// checkbox changes to CheckBox_Checked(OrderOrderDetailsViewModel). A null or empty list
        /// returns right after the Clear, leaving the counters as they were.
        /// </summary>
        private void ShowUnpaidMemberList(List<OrderOrderDetailsVO> members)
        {
            synchronizationContext.Post(
                (o) =>
                {
                    this.unpaiditems.Clear();
                    OrderOrderDetailsViewModel viewModelOrder = null;

                    if (members == null || members.Count == 0)
                    {
                        return;
                    }
                    else
                    {
                        foreach (OrderOrderDetailsVO oo in members)
                        {

                            viewModelOrder = new OrderOrderDetailsViewModel();
                            viewModelOrder.IsChecked = false;
                            viewModelOrder.SetCheckbox_ClickAction(CheckBox_Checked);
                            viewModelOrder.Order = oo;

                            if (oo.unpayTotamt > 0)
                            {
                                this.unpaiditems.Add(viewModelOrder);
                            }
                        }
                    }

                    //미수금 리스트 체크박스 카운트 처리
                    this.CheckboxCount.TotalItems = unpaiditems.Count;

                    // Unchecks the member rows and the new unpaid rows.
                    CleanCheckedItem();
                },
                null
            );
        }

        //메뉴바 클릭 시
        public void MenuJob()
        {
            //바인딩 종료
            this.CustomerInfoControl.RemoveBinding();
            
            // Entry point when this menu is opened: the detail pane is unbound and left with no
            // target, CustomerFlag is set true (PrevMenuJob sets it false), and the full member
            // list is reloaded asynchronously.
            this.Visibility = Visibility.Visible;
            CustomerInfoControl.CustomerFlag = true;
            CustomerInfoControl.setTarget = null;

            GetAllMembers();
        }

        /// <summary>
        /// Only turns the loading panel on.
        /// </summary>
        private void InitSearch()
        {
            ShowHideLoadingPanel(true);
        }

        //이전 메뉴로 갔다가 돌아올때
        public void PrevMenuJob()
        {
            // Reverses MenuJob's flag, hides this control, and closes and empties the search
            // result drop-down so it is not open when the screen is shown again.
            CustomerInfoControl.CustomerFlag = false;
            this.Visibility = Visibility.Collapsed;

            Dispatcher.Invoke(
                new Action(() =>
                {
                    CustomerInfoControl.SearchedMemberListArea.Visibility = Visibility.Collapsed;
                    CustomerInfoControl.SearchedMemberList.ItemsSource = null;
                }),
                System.Windows.Threading.DispatcherPriority.Normal,
                new object[] { }
             );
        }

        /// <summary>
        /// Sender and args are not used, so other code calls it with nulls.
        /// </summary>
        public void SearchMemberButton_Click(object sender, RoutedEventArgs e)
        {
            SearchMemberByKeyword(this.CustomerInfoControl.searchKeyword.Text);
        }
        /// <summary>
        /// Shows the loading panel, hops to a pool thread, waits 10 ms and posts the search back to
        /// the UI context, so the search call itself runs on the UI thread. The delay comes before
        /// the post, giving the loading panel's separately posted update time to be queued ahead of
        /// the search.
        /// </summary>
        private async void SearchMemberByKeyword(string searchText)
        {
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(10);
                synchronizationContext.Post(
                    (o) =>
                    {
                        List<MemberSimpleVO> memberList = UserManager.Instance.SearchAgencyMembersByKeyword(
                            UserManager.Instance.MemberInfo.agencyId,
                            UserManager.Instance.MemberInfo.userId,
                            searchText);
                        // No results: with a non-empty keyword and MemberInfoCheck ticked, the
                        // user is offered registration; with it unticked, the box is cleared, the
                        // check ticked and the search rerun. An empty keyword with no results only
                        // re-enables the box.
                        if (memberList == null || memberList.Count == 0)
                        {
                            if (!String.IsNullOrEmpty(searchText))
                            {
                                if (CustomerInfoControl.MemberInfoCheck.IsChecked == true)
                                {
                                    if (MessageBoxResult.Yes == MessageBox.Show("검색된 결과가 없습니다. 고객을 새로 등록 하시겠습니까?", "확인", MessageBoxButton.YesNo))
                                    {
                                        int n;
                                        MemberVO newMemberVO = new MemberVO();
                                        // A keyword of at least 8 characters that parses as Int32
                                        // pre-fills the phone number, anything else the name:
                                        // "12345678" goes to moblphonNo, "kim" goes to userNm, and
                                        // a digit string outside Int32 range fails TryParse and is
                                        // treated as a name.
                                        if (searchText.Length >= 8 && Int32.TryParse(searchText, out n))
                                        {
                                            newMemberVO.moblphonNo = searchText;
                                        }
                                        else
                                        {
                                            newMemberVO.userNm = searchText;
                                        }
                                        ShowAddMemberPopup(newMemberVO);
                                    }
                                }
                                else
                                {
                                    // Unbinds the detail pane before the rerun; the recursion ends
                                    // because the rerun uses an empty keyword, which skips this
                                    // whole branch.
                                    CustomerInfoControl.RemoveBinding();
                                    this.CustomerInfoControl.searchKeyword.Text = "";
                                    this.CustomerInfoControl.MemberInfoCheck.IsChecked = true;
                                    SearchMemberButton_Click(null, null);
                                }

                            }
                        }
                        else
                        {
                            // Results go to the List<MemberSimpleVO> overload: one hit opens that
                            // member directly, several fill the drop-down.
                            ShowMemberList(memberList);
                        }

                        // Runs on every path through the posted work, re-enabling the keyword box
                        // and hiding the loading panel.
                        this.CustomerInfoControl.searchKeyword.IsEnabled = true;
                        ShowHideLoadingPanel(false);
                        
                    },
                    null
                );
            });
        }

        /// <summary>
        /// Opens the registration popup, empty or pre-filled with the given record. When the user
        /// confirms and the popup set addOrder, the order popup follows for the member the popup
        /// returns.
        /// </summary>
        private void ShowAddMemberPopup(MemberVO member = null)
        {
            SetMemberInfoPopup_new popup = new SetMemberInfoPopup_new(SetMemberInfoPopup_new.SetType.INSERT, member)
            {
                Owner = Window.GetWindow(this)
            };

            if (popup.ShowDialog() == true)
            {
                if (popup.addOrder)
                {
                    ShowAddOrderPopup(popup.member);
                    popup.addOrder = false;
                }
            }
        }

        /// <summary>
        /// After the modal order popup closes, the detail pane is reloaded with a fresh
        /// GetMemberInfoOne result for setTarget, if there is one.
        /// </summary>
        private void ShowAddOrderPopup(MemberVO member)
        {
            new AddOrderPopup(member, false)
            {
                Owner = Window.GetWindow(this)
            }.ShowDialog();

            if (CustomerInfoControl.setTarget != null)
            {
                this.CustomerInfoControl.SetMemberInfo(UserManager.Instance.GetMemberInfoOne(this.CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, this.CustomerInfoControl.setTarget.Member.isMem == "Y"));
            }
        }

        /// <summary>
        /// Keeps CheckItems within 0..TotalItems as single rows are ticked: a tick counts up only
        /// below TotalItems, an untick counts down only above zero. With TotalItems 3 and
        /// CheckItems 3, another tick leaves 3. The row's IsChecked must be non-null here.
        /// </summary>
        public void CheckBox_Checked(MemberViewModel target)
        {
            if (target.IsChecked.Value)
            {
                if (this.CheckboxCount.CheckItems < this.CheckboxCount.TotalItems)
                {
                    this.CheckboxCount.CheckItems++;
                }
            }
            else if (this.CheckboxCount.CheckItems > 0)
            {
                this.CheckboxCount.CheckItems--;
            }
        }
        /// <summary>
        /// Same counting for unpaid-order rows; both overloads share the one CheckboxCount.
        /// </summary>
        public void CheckBox_Checked(OrderOrderDetailsViewModel target)
        {
            if (target.IsChecked.Value)
            {
                if (this.CheckboxCount.CheckItems < this.CheckboxCount.TotalItems)
                {
                    this.CheckboxCount.CheckItems++;
                }
            }
            else if (this.CheckboxCount.CheckItems > 0)
            {
                this.CheckboxCount.CheckItems--;
            }
        }

        // 검색함수 : 회원이 하나 뿐이면 바로 보여줌.
        private void ShowMemberList(List<MemberSimpleVO> members)
        {
            // A single hit loads the full record and shows it in the detail pane without opening
            // the drop-down. An empty list does nothing here; SearchMemberByKeyword handles that
            // case before calling.
            if (members.Count == 1)
            {
                MemberVO member = UserManager.Instance.GetMemberInfoOne(members[0].userId, UserManager.Instance.MemberInfo.agencyId, members[0].isMember == "Y");
                MemberViewModel viewModelMember = new MemberViewModel();
                viewModelMember.Member = member;
                CustomerInfoControl.SetMemberInfo(viewModelMember);
            }
            else if (members.Count > 1)
            {
                // Several hits are bound straight to the drop-down's ItemsSource; picking one
                // leads to SearchedMemberList_Click.
                Dispatcher.Invoke(
                    new Action(() =>
                    {
                        CustomerInfoControl.SearchedMemberListArea.Visibility = Visibility.Visible;
                        CustomerInfoControl.SearchedMemberList.ItemsSource = members;
                    }),
                    System.Windows.Threading.DispatcherPriority.Normal,
                    new object[] { }
                 );
            }
        }
        /// <summary>
        /// Rebuilds every member tab from one list. It first clears the detail pane's address text
        /// and phone combo and binds its CustomerInfo grid to a null source, then empties the five
        /// member collections and zeroes both counters. Only records with isMem "Y" become rows;
        /// each gets one view model placed in items and in every filter list it matches. The unpaid
        /// list is left alone.
        /// </summary>
        private void ShowMemberList(List<MemberVO> members)
        {
            synchronizationContext.Post(
                (o) =>
                {                    
                    MemberViewModel viewModelMember = null;
                    searchCount = 0;
                    CustomerInfoControl.fullAddr.Text = "";
                    CustomerInfoControl.Tel_ComboBox.Items.Clear();

                    Binding b = new Binding();
                    b.Source = viewModelMember;
                    CustomerInfoControl.CustomerInfo.SetBinding(Grid.DataContextProperty, b);

                    this.items.Clear();
                    this.appYitems.Clear();
                    this.appNitems.Clear();
                    this.habitueitems.Clear();
                    this.anniversaryitems.Clear();

                    //리스트 체크박스 카운트 처리
                    this.CheckboxCount.TotalItems = 0;
                    this.CheckboxCount.CheckItems = 0;

                    // On null or empty input the method returns before hiding the loading panel;
                    // GetAllMembers hides it in its own next step.
                    if (members == null || members.Count == 0)
                    {
                        return;
                    }
                    else
                    {
                        foreach (MemberVO member in members)
                        {
                            if (member.isMem == "Y")
                            {
                                searchCount++;

                                viewModelMember = new MemberViewModel();
                                viewModelMember.IsChecked = false;
                                viewModelMember.IsMyMember = true;
                                viewModelMember.Member = member;
                                viewModelMember.SetOrderAction(OrderMe);
                                viewModelMember.SetUpdateAction(UpdateMe);
                                viewModelMember.SetHabitueAction(SetHabitueMe);
                                viewModelMember.SetPushYnAction(SetPushYnMe);
                                viewModelMember.SetSMSYnAction(SetSMSYnMe);
                                viewModelMember.SetUnpayPayAction(UnpayPayMe);
                                viewModelMember.SetCheckbox_ClickAction(CheckBox_Checked);
                                viewModelMember.SetGradeAction(SetGradeMe);

                                this.items.Add(viewModelMember);

                                // appYn "Y" and "N" are tested separately, so a null or other
                                // value puts the member in neither app tab.
                                if(viewModelMember.Member.appYn !=null && viewModelMember.Member.appYn.Equals("Y")){
                                    this.appYitems.Add(viewModelMember);
                                }

                                if (viewModelMember.Member.appYn != null && viewModelMember.Member.appYn.Equals("N")){
                                    this.appNitems.Add(viewModelMember);
                                }

                                // habitueYn "Y" also lists the member under regulars.
                                if (viewModelMember.Member.habitueYn != null && viewModelMember.Member.habitueYn.Equals("Y")){
                                    this.habitueitems.Add(viewModelMember);
                                }

                                // Uses the combo's month like AnniversaryDateSearch; a member with
                                // an anniversary in month 5 appears here while 5 is selected.
                                if (viewModelMember.Member.anniversary.Month == (int)Ann_Month_combo.SelectedItem){
                                    this.anniversaryitems.Add(viewModelMember);
                                }
                            }
                        }
                    }

                    ShowHideLoadingPanel(false);
                },
                null
            );
        }

        /// <summary>
        /// Opens a modal payment popup, owned by this control's window, for the row's member.
        /// </summary>
        public void UnpayPayMe(MemberViewModel target)
        {
            new UnpayPaymentPopup(target.Member)
            {
                Owner = Window.GetWindow(this)
            }.ShowDialog();
        }
        /// <summary>
        /// Sends the row's current habitueYn value to the server and shows an error popup if that
        /// fails, then adds or removes the shared view model in habitueitems by that same value.
        /// Afterwards the regular list is sorted by its habit column and the detail pane reloaded
        /// from the server.
        /// </summary>
        public void SetHabitueMe(MemberViewModel target)
        {
            if (!UserManager.Instance.UpdagteMemberHabitue(UserManager.Instance.MemberInfo.agencyId, target.Member.userId, target.Member.habitueYn))
            {
                MessageBox.Show("단골 설정에 실패했습니다.");
            }

            // habitueYn must be non-null here; "Y" adds the row and any other value removes it,
            // and Remove on a row that is not in the list changes nothing.
            if (target.Member.habitueYn.Equals("Y"))
            {
                this.habitueitems.Add(target);
            }
            else
            {
                this.habitueitems.Remove(target);
            }

            // Passing HColHabit as sender makes GridViewColumnHeader_Click3 sort habitueMemberList
            // by Member.habitueYn.
            GridViewColumnHeader_Click3(HColHabit, null);

            //고객상세정보 컨트롤로 고객정보 다시 보냄
            if (CustomerInfoControl.setTarget != null)
            {
                MemberVO member = UserManager.Instance.GetMemberInfoOne(this.CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, this.CustomerInfoControl.setTarget.Member.isMem == "Y");
                MemberViewModel viewModelMember = new MemberViewModel();
                viewModelMember.Member = member;
                this.CustomerInfoControl.SetMemberInfo(viewModelMember);
            }
        }
        /// <summary>
        /// Cycles the grade 0, 1, 2 and back to 0, writing it into the row's MemberVO before the
        /// server call: grade 1 becomes 2 and grade 2 becomes 0. The detail pane is then reloaded
        /// from the server.
        /// </summary>
        public void SetGradeMe(MemberViewModel target)
        {
            int grade;

            if (target.Member.grade == 2)
            {
                grade = 0;
                target.Member.grade = 0;
            }
            else
            {
                grade = (int)target.Member.grade + 1;
                target.Member.grade++;
            }

            List<MemberVO> memberList = new List<MemberVO>();
            memberList.Add(target.Member);

            UserManager.Instance.UpdateMemberGrades(grade, UserManager.Instance.MemberInfo.userId, memberList);

            //고객상세정보 컨트롤로 고객정보 다시 보냄
            if (CustomerInfoControl.setTarget != null)
            {
                MemberVO member = UserManager.Instance.GetMemberInfoOne(this.CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, this.CustomerInfoControl.setTarget.Member.isMem == "Y");
                MemberViewModel viewModelMember = new MemberViewModel();
                viewModelMember.Member = member;
                this.CustomerInfoControl.SetMemberInfo(viewModelMember);
            }
        }
        /// <summary>
        /// Sends the row's current pushYn to the server under the logged-in user's id, shows an
        /// error popup on failure, then reloads the detail pane.
        /// </summary>
        public void SetPushYnMe(MemberViewModel target)
        {
            if (!UserManager.Instance.UpdagteMemberPushYN(UserManager.Instance.MemberInfo.userId, target.Member.userId, target.Member.pushYn))
            {
                MessageBox.Show("푸쉬 설정에 실패했습니다.");
            }

            //고객상세정보 컨트롤로 고객정보 다시 보냄
            if (CustomerInfoControl.setTarget != null)
            {
                MemberVO member = UserManager.Instance.GetMemberInfoOne(this.CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, this.CustomerInfoControl.setTarget.Member.isMem == "Y");
                MemberViewModel viewModelMember = new MemberViewModel();
                viewModelMember.Member = member;
                this.CustomerInfoControl.SetMemberInfo(viewModelMember);
            }
        }
        /// <summary>
        /// Sends the row's current smsYn the same way as push, with its own error message, then
        /// reloads the detail pane.
        /// </summary>
        public void SetSMSYnMe(MemberViewModel target)
        {
            if (!UserManager.Instance.UpdagteMemberSMSYN(UserManager.Instance.MemberInfo.userId, target.Member.userId, target.Member.smsYn))
            {
                MessageBox.Show("SMS 설정에 실패했습니다.");
            }

            //고객상세정보 컨트롤로 고객정보 다시 보냄
            if (CustomerInfoControl.setTarget != null)
            {
                MemberVO member = UserManager.Instance.GetMemberInfoOne(this.CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, this.CustomerInfoControl.setTarget.Member.isMem == "Y");
                MemberViewModel viewModelMember = new MemberViewModel();
                viewModelMember.Member = member;
                this.CustomerInfoControl.SetMemberInfo(viewModelMember);
            }
        }
        /// <summary>
        /// Opens the edit popup; on confirm the row's Member is replaced by the popup's member
        /// object. The detail pane is reloaded afterwards in either case, and the order popup
        /// follows when the popup set addOrder.
        /// </summary>
        public void UpdateMe(MemberViewModel target)
        {
            SetMemberInfoPopup_new popup = new SetMemberInfoPopup_new(SetMemberInfoPopup_new.SetType.UPDATE, target.Member)
            {
                Owner = Window.GetWindow(this)
            };

            if (popup.ShowDialog() == true)
            {
                target.Member = popup.member;
            }

            //고객상세정보 컨트롤로 고객정보 다시 보냄
            if (CustomerInfoControl.setTarget != null)
            {
                MemberVO member = UserManager.Instance.GetMemberInfoOne(this.CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, this.CustomerInfoControl.setTarget.Member.isMem == "Y");
                MemberViewModel viewModelMember = new MemberViewModel();
                viewModelMember.Member = member;
                this.CustomerInfoControl.SetMemberInfo(viewModelMember);
            }


            if (popup.addOrder)
            {
                ShowAddOrderPopup(popup.member);
                popup.addOrder = false;
            }
        }

        /// <summary>
        /// Modal order popup for the row's member, followed by the same detail-pane reload used by
        /// the other row actions.
        /// </summary>
        public void OrderMe(MemberViewModel target)
        {
            new AddOrderPopup(target.Member, false)
            {
                Owner = Window.GetWindow(this)
            }.ShowDialog();

            //고객상세정보 컨트롤로 고객정보 다시 보냄
            if (CustomerInfoControl.setTarget != null)
            {
                MemberVO member = UserManager.Instance.GetMemberInfoOne(this.CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, this.CustomerInfoControl.setTarget.Member.isMem == "Y");
                MemberViewModel viewModelMember = new MemberViewModel();
                viewModelMember.Member = member;
                this.CustomerInfoControl.SetMemberInfo(viewModelMember);
            }
        }
        /// <summary>
        /// Opens an empty registration popup.
        /// </summary>
        public void AddMemberButton_Click(object sender, RoutedEventArgs e)
        {
            ShowAddMemberPopup();
        }
        #endregion

        #region Header List CheckBox 제어
        /// <summary>
        /// Applies the header checkbox state to every row of the selected tab's collection and
        /// moves CheckItems one step per row, kept within 0..TotalItems. With TotalItems 5 and
        /// CheckItems 2, ticking the header checks all five rows and counts 3, 4, 5, then stops at
        /// the limit; unticking counts down to 0. Only the first selected tab found, in the order
        /// below, is handled.
        /// </summary>
        public void HeaderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (AllTab.IsSelected)
            {
                foreach (MemberViewModel vm in this.items)
                {
                    // Rows in other tabs that share these view models change with them.
                    vm.IsChecked = (sender as CheckBox).IsChecked;

                    if ((sender as CheckBox).IsChecked.Value)
                    {
                        if (this.CheckboxCount.CheckItems < this.CheckboxCount.TotalItems)
                        {
                            this.CheckboxCount.CheckItems++;
                        }
                    }
                    else if (this.CheckboxCount.CheckItems > 0)
                    {
                        this.CheckboxCount.CheckItems--;
                    }
                }
            }
            else if (AppMembersTab.IsSelected)
            {
                // Same handling over the app-user rows.
                foreach (MemberViewModel vm in this.appYitems)
                {
                    vm.IsChecked = (sender as CheckBox).IsChecked;

                    if ((sender as CheckBox).IsChecked.Value)
                    {
                        if (this.CheckboxCount.CheckItems < this.CheckboxCount.TotalItems)
                        {
                            this.CheckboxCount.CheckItems++;
                        }
                    }
                    else if (this.CheckboxCount.CheckItems > 0)
                    {
                        this.CheckboxCount.CheckItems--;
                    }
                }
            }
            else if (NotAppMembersTab.IsSelected)
            {
                // Same handling over the non-app rows.
                foreach (MemberViewModel vm in this.appNitems)
                {
                    vm.IsChecked = (sender as CheckBox).IsChecked;

                    if ((sender as CheckBox).IsChecked.Value)
                    {
                        if (this.CheckboxCount.CheckItems < this.CheckboxCount.TotalItems)
                        {
                            this.CheckboxCount.CheckItems++;
                        }
                    }
                    else if (this.CheckboxCount.CheckItems > 0)
                    {
                        this.CheckboxCount.CheckItems--;
                    }
                }
            }
            else if (FavorateMembersTab.IsSelected)
            {
                // Same handling over the regular rows.
                foreach (MemberViewModel vm in this.habitueitems)
                {
                    vm.IsChecked = (sender as CheckBox).IsChecked;

                    if ((sender as CheckBox).IsChecked.Value)
                    {
                        if (this.CheckboxCount.CheckItems < this.CheckboxCount.TotalItems)
                        {
                            this.CheckboxCount.CheckItems++;
                        }
                    }
                    else if (this.CheckboxCount.CheckItems > 0)
                    {
                        this.CheckboxCount.CheckItems--;
                    }
                }
            }
            else if (CelebDatesTab.IsSelected)
            {
                // Same handling over the anniversary rows.
                foreach (MemberViewModel vm in this.anniversaryitems)
                {
                    vm.IsChecked = (sender as CheckBox).IsChecked;

                    if ((sender as CheckBox).IsChecked.Value)
                    {
                        if (this.CheckboxCount.CheckItems < this.CheckboxCount.TotalItems)
                        {
                            this.CheckboxCount.CheckItems++;
                        }
                    }
                    else if (this.CheckboxCount.CheckItems > 0)
                    {
                        this.CheckboxCount.CheckItems--;
                    }
                }
            }
            else if (UnpayTab.IsSelected)
            {
                // Same handling over the unpaid-order rows, which share nothing with the member
                // tabs.
                foreach (OrderOrderDetailsViewModel vm in this.unpaiditems)
                {
                    vm.IsChecked = (sender as CheckBox).IsChecked;

                    if ((sender as CheckBox).IsChecked.Value)
                    {
                        if (this.CheckboxCount.CheckItems < this.CheckboxCount.TotalItems)
                        {
                            this.CheckboxCount.CheckItems++;
                        }
                    }
                    else if (this.CheckboxCount.CheckItems > 0)
                    {
                        this.CheckboxCount.CheckItems--;
                    }
                }
            }
        }
        #endregion

        #region 문자
        // 체크박스 넘버 체킹
        public void ShowSMSOneSendPopup()
        {
            // Sends to the detail pane's member only: smsYn "Y" opens the popup with a one-item
            // list wrapping that member, "N" shows the refusal message, and no target, or any
            // other smsYn value, shows the not-selected message.
            if (CustomerInfoControl.setTarget != null && CustomerInfoControl.setTarget.Member.smsYn.Equals("Y"))
            {
                new SendSMSPopup_New(new List<MemberViewModel>() { new MemberViewModel() { Member = CustomerInfoControl.setTarget.Member } })
                {
                    Owner = Window.GetWindow(this)
                }.ShowDialog();
            }
            else if (CustomerInfoControl.setTarget != null && CustomerInfoControl.setTarget.Member.smsYn.Equals("N"))
            {
                MessageBox.Show("문자 수신 거부 고객입니다.");
            }
            else
            {
                MessageBox.Show("고객이 선택되지 않았습니다.");
            }
        }
        /// <summary>
        /// Collects checked rows from items and unpaiditems into new view models carrying only
        /// name, userId and smsYn. Rows are not filtered by smsYn here, and a member checked in
        /// both lists is added twice.
        /// </summary>
        public void ShowSMSSendPopup()
        {
            List<MemberViewModel> viewModelMemberList = new List<MemberViewModel>();
            foreach (MemberViewModel vm in this.items)
            {
                if (vm.IsChecked == true)
                {
                    MemberViewModel viewModelMember = new MemberViewModel();
                    viewModelMember.Member = new MemberVO();
                    viewModelMember.Member.userNm = vm.Member.userNm;
                    viewModelMember.Member.userId = vm.Member.userId;
                    viewModelMember.Member.smsYn = vm.Member.smsYn;

                    viewModelMemberList.Add(viewModelMember);
                }
            }
            
            foreach (OrderOrderDetailsViewModel vm in this.unpaiditems)
            {
                if (vm.IsChecked == true)
                {
                    MemberViewModel viewModelMember = new MemberViewModel();
                    viewModelMember.Member = new MemberVO();
                    viewModelMember.Member.userNm = vm.Order.member.userNm;
                    viewModelMember.Member.userId = vm.Order.member.userId;
                    viewModelMember.Member.smsYn = vm.Order.member.smsYn;

                    viewModelMemberList.Add(viewModelMember);
                }
            }

            // Shown when nothing is checked in either list.
            if (viewModelMemberList.Count == 0)
            {
                MessageBox.Show("문자 수신 거부 고객 이거나 체크된 회원이 없습니다.");
            }

            if (viewModelMemberList.Count > 0)
            {
                new SendSMSPopup_New(viewModelMemberList)
                {
                    Owner = Window.GetWindow(this)
                }.ShowDialog();
            }
        }

        #endregion

        #region 정렬 관련
        /// <summary>
        /// Maps the clicked header of the All list to a property path on MemberViewModel and has
        /// ListViewManager sort MemberList under its column-order key. The address header passes
        /// three comma-separated paths in one string, and headers not listed return without
        /// sorting.
        /// </summary>
        public void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            string sortBy = null;
            if (sender == this.MColName)
            {
                sortBy = "Member.userNm";
            }
            else if (sender == this.MColTelNo)
            {
                sortBy = "Member.userId";
            }
            else if (sender == this.MColAddress)
            {
                sortBy = "Member.adres, Member.adresDetail, Member.adresDetail2";
            }
            else if (sender == this.MColTotalCount)
            {
                sortBy = "Member.totalOrderCount";
            }
            else if (sender == this.MColRegistDate)
            {
                sortBy = "Member.frstRegistPnttm";
            }
            else if (sender == this.MColRecentPaidDate)
            {
                sortBy = "Member.resentPaidDate";
            }
            else if (sender == this.MColGrade)
            {
                sortBy = "Member.grade";
            }
            else if (sender == this.MColHabit)
            {
                sortBy = "Member.habitueYn";
            }
            else if (sender == this.MColAnniversary)
            {
                sortBy = "Member.anniversary";
            }
            else if (sender == this.MColAPP)
            {
                sortBy = "Member.appYn";
            }

            if (sortBy == null)
            {
                return;
            }

            // Ascending is passed on every click.
            ListViewManager.SortGrid(MemberList, "CUSTOMER_MEMBER_LIST", sortBy, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Same mapping for the headers of AppYMemberList.
        /// </summary>
        public void GridViewColumnHeader_Click1(object sender, RoutedEventArgs e)
        {
            string sortBy = null;
            if (sender == this.YColName){
                sortBy = "Member.userNm";
            }
            else if (sender == this.YColTelNo){
                sortBy = "Member.userId";
            }
            else if (sender == this.YColAddress){
                sortBy = "Member.adres, Member.adresDetail, Member.adresDetail2";
            }
            else if (sender == this.YColTotalCount){
                sortBy = "Member.totalOrderCount";
            }
            else if (sender == this.YColRegistDate){
                sortBy = "Member.frstRegistPnttm";
            }
            else if (sender == this.YColRecentPaidDate){
                sortBy = "Member.resentPaidDate";
            }
            else if (sender == this.YColGrade){
                sortBy = "Member.grade";
            }
            else if (sender == this.YColHabit)
            {
                sortBy = "Member.habitueYn";
            }
            else if (sender == this.YColAnniversary)
            {
                sortBy = "Member.anniversary";
            }
            else if (sender == this.YColAPP)
            {
                sortBy = "Member.appYn";
            }

            if (sortBy == null)
            {
                return;
            }

            ListViewManager.SortGrid(AppYMemberList, "CUSTOMER_APPYMEMBER_LIST", sortBy, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Same mapping for the headers of AppNMemberList.
        /// </summary>
        public void GridViewColumnHeader_Click2(object sender, RoutedEventArgs e)
        {
            string sortBy = null;
            if (sender == this.NColName){
                sortBy = "Member.userNm";
            }
            else if (sender == this.NColTelNo){
                sortBy = "Member.userId";
            }
            else if (sender == this.NColAddress){
                sortBy = "Member.adres, Member.adresDetail, Member.adresDetail2";
            }
            else if (sender == this.NColTotalCount){
                sortBy = "Member.totalOrderCount";
            }
            else if (sender == this.NColRegistDate){
                sortBy = "Member.frstRegistPnttm";
            }
            else if (sender == this.NColRecentPaidDate){
                sortBy = "Member.resentPaidDate";
            }
            else if (sender == this.NColGrade){
                sortBy = "Member.grade";
            }
            else if (sender == this.NColHabit)
            {
                sortBy = "Member.habitueYn";
            }
            else if (sender == this.NColAnniversary)
            {
                sortBy = "Member.anniversary";
            }
            else if (sender == this.NColAPP)
            {
                sortBy = "Member.appYn";
            }

            if (sortBy == null)
            {
                return;
            }

            ListViewManager.SortGrid(AppNMemberList, "CUSTOMER_APPNMEMBER_LIST", sortBy, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Same mapping for the headers of habitueMemberList; SetHabitueMe also calls it directly
        /// with HColHabit.
        /// </summary>
        public void GridViewColumnHeader_Click3(object sender, RoutedEventArgs e)
        {
            string sortBy = null;
            if (sender == this.HColName){
                sortBy = "Member.userNm";
            }
            else if (sender == this.HColTelNo){
                sortBy = "Member.userId";
            }
            else if (sender == this.HColAddress){
                sortBy = "Member.adres, Member.adresDetail, Member.adresDetail2";
            }
            else if (sender == this.HColTotalCount){
                sortBy = "Member.totalOrderCount";
            }
            else if (sender == this.HColRegistDate){
                sortBy = "Member.frstRegistPnttm";
            }
            else if (sender == this.HColRecentPaidDate){
                sortBy = "Member.resentPaidDate";
            }
            else if (sender == this.HColGrade){
                sortBy = "Member.grade";
            }
            else if (sender == this.HColHabit)
            {
                sortBy = "Member.habitueYn";
            }
            else if (sender == this.HColAnniversary)
            {
                sortBy = "Member.anniversary";
            }
            else if (sender == this.HColAPP)
            {
                sortBy = "Member.appYn";
            }

            if (sortBy == null)
            {
                return;
            }

            ListViewManager.SortGrid(habitueMemberList, "CUSTOMER_HAMEMBER_LIST", sortBy, ListSortDirection.Ascending);
        }
        
        /// <summary>
        /// Same mapping for the headers of anniversaryMemberList.
        /// </summary>
        public void GridViewColumnHeader_Click4(object sender, RoutedEventArgs e)
        {
            string sortBy = null;
            if (sender == this.AColName){
                sortBy = "Member.userNm";
            }
            else if (sender == this.AColTelNo){
                sortBy = "Member.userId";
            }
            else if (sender == this.AColAddress){
                sortBy = "Member.adres, Member.adresDetail, Member.adresDetail2";
            }
            else if (sender == this.AColTotalCount){
                sortBy = "Member.totalOrderCount";
            }
            else if (sender == this.AColRegistDate){
                sortBy = "Member.frstRegistPnttm";
            }
            else if (sender == this.AColRecentPaidDate){
                sortBy = "Member.resentPaidDate";
            }
            else if (sender == this.AColGrade){
                sortBy = "Member.grade";
            }
            else if (sender == this.AColHabit)
            {
                sortBy = "Member.habitueYn";
            }
            else if (sender == this.AColAnniversary)
            {
                sortBy = "Member.anniversary";
            }
            else if (sender == this.AColAPP)
            {
                sortBy = "Member.appYn";
            }

            if (sortBy == null)
            {
                return;
            }

            ListViewManager.SortGrid(anniversaryMemberList, "CUSTOMER_ANMEMBER_LIST", sortBy, ListSortDirection.Ascending);
        }
        /// <summary>
        /// Paths start at Order because rows are OrderOrderDetailsViewModel; UReleaseDate and
        /// UUnpaidDate both sort by Order.lastUpdtPnttm, and UOrderDate sorts by
        /// Order.member.frstRegistPnttm.
        /// </summary>
        public void GridViewColumnHeader_Click5(object sender, RoutedEventArgs e)
        {
            string sortBy = null;
            if (sender == this.UColName){
                sortBy = "Order.member.userNm";
            }
            else if (sender == this.UOrderDate){
                sortBy = "Order.member.frstRegistPnttm";
            }
            else if (sender == this.UReleaseDate){
                sortBy = "Order.lastUpdtPnttm";
            }
            else if (sender == this.UColAddress){
                sortBy = "Order.member.adres";
            }
            else if (sender == this.UColTelNo){
                sortBy = "Order.userId";
            }
            else if (sender == this.UUnpaidDate){
                sortBy = "Order.lastUpdtPnttm";
            }
            else if (sender == this.UUnpaidAMount){
                sortBy = "Order.unpayTotamt";
            }
            if (sortBy == null)
            {
                return;
            }

            ListViewManager.SortGrid(TotalUnpaidList, "TOTAL_UNPAIED_LIST", sortBy, ListSortDirection.Ascending);
        }
        #endregion

        #region 로딩 패널 조정 함수
        /// <summary>
        /// Sets LoadingPanel.DeferedVisibility by posting from a pool thread, so the change lands
        /// on the UI thread as a later queued item even when the caller is already on it. It is
        /// async void, so callers never wait for the panel change.
        /// </summary>
        public async void ShowHideLoadingPanel(bool visible)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(
                    (o) =>
                    {
                        LoadingPanel.DeferedVisibility = visible;
                    },
                    null
                );
            });
        }

        /// <summary>
        /// Runs after Member_Click for the same selection change, as subscribed in the constructor.
        /// </summary>
        private void ShowHideCustomerInfoLoading(object sender, SelectionChangedEventArgs e)
        {
            ShowHideLoadingPanel(true);
            do { } while (this.CustomerInfoControl.LoadingFlag == true);

            ShowHideLoadingPanel(false);
        }
        #endregion

        #region 캘린더
        //캘린더 표시 버튼 클릭시
        public void CalendarShow(object sender, RoutedEventArgs e)
        {
            // Toggles the month picker. When showing it, the button's top-left is translated into
            // CalendarGrid coordinates and the calendar offset by the button's width and height,
            // putting it at the button's bottom-right corner; a 40 by 30 button at (100, 50)
            // places it at (140, 80).
            if (CalendarGrid.Visibility == Visibility.Hidden)
            {
                CalendarGrid.Visibility = Visibility.Visible;

                Point point = ShowDatePopupButton.TranslatePoint(new Point(0, 0), CalendarGrid);

                MonthCalendar.RenderTransform = new TranslateTransform(point.X + ShowDatePopupButton.ActualWidth, point.Y + ShowDatePopupButton.ActualHeight);
                MonthCalendar.Visibility = Visibility.Visible;
            }
            else
            {
                CalendarGrid.Visibility = Visibility.Hidden;
                MonthCalendar.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Acts only when the user drills down into month view: the shown month becomes the combo
        /// selection, the anniversary list is rebuilt and the picker hidden. Setting DisplayMode
        /// back to Year raises this handler again, and that call returns at the first check.
        /// </summary>
        private void MonthCalendar_DisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            if (MonthCalendar.DisplayMode != CalendarMode.Month)
            {
                return;
            }

            // DisplayDate.Month is 1..12, matching the combo's int items, so AnniversaryDateSearch
            // reads the month just picked.
            Ann_Month_combo.SelectedValue = MonthCalendar.DisplayDate.Month;

            AnniversaryDateSearch();

            CalendarGrid.Visibility = Visibility.Hidden;
            MonthCalendar.Visibility = Visibility.Hidden;
            //달력 항상 초기화
            MonthCalendar.DisplayMode = CalendarMode.Year;
        }
        #endregion
        #region 탭 클릭 부분
        /// <summary>
        /// Runs at the start of every tab switch: hides the calendar, unticks the six header
        /// checkboxes and zeroes both counters before the tab's Refresh method sets TotalItems.
        /// </summary>
        private void InitTabSelected()
        {
            CalendarGrid.Visibility = Visibility.Hidden;
            MonthCalendar.Visibility = Visibility.Hidden;

            HeaderCheck1.IsChecked = false;
            HeaderCheck2.IsChecked = false;
            HeaderCheck3.IsChecked = false;
            HeaderCheck4.IsChecked = false;
            HeaderCheck5.IsChecked = false;
            HeaderCheck6.IsChecked = false;

            CheckboxCount.TotalItems = 0;
            CheckboxCount.CheckItems = 0;
        }
        /// <summary>
        /// Unchecks only items and the unpaid list; the other member tabs share the view models
        /// of items.
        /// </summary>
        private void CleanCheckedItem()
        {
            foreach (MemberViewModel vm in items)
            {
                vm.IsChecked = false;
            }
            foreach (OrderOrderDetailsViewModel oo in unpaiditems)
            {
                oo.IsChecked = false;
            }
        }
        // 모든고객 탭 Sort
        private async void GetAllMembers()
        {
            // Full reload: after a 500 ms pause on a pool thread, the member fetch,
            // ShowMemberList, the current tab's refresh and hiding the panel are posted as one UI
            // work item. ShowMemberList posts its rebuild at once, while the tab refresh posts
            // only after its own delay, so the lists are rebuilt before TotalItems is set.
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(500);
                synchronizationContext.Post(
                    (o) =>
                    {
                        var result = UserManager.Instance.SearchAgencyMembers(UserManager.Instance.MemberInfo.agencyId, false);
                        ShowMemberList(result);
                        RefreshCurrentTab();
                        ShowHideLoadingPanel(false);
                    },
                    null
                 );
            });
        }

        /// <summary>
        /// Checks the tabs in a fixed order and refreshes only the first one selected; with none
        /// selected nothing happens.
        /// </summary>
        private void RefreshCurrentTab()
        {
            if (AllTab.IsSelected)
            {
                RefreshAllTab();
            }
            else if (AppMembersTab.IsSelected)
            {
                RefreshAppMembersTab();
            }
            else if (NotAppMembersTab.IsSelected)
            {
                RefreshNotAppMembersTab();
            }
            else if (FavorateMembersTab.IsSelected)
            {
                RefreshFavorateMembersTab();
            }
            else if (CelebDatesTab.IsSelected)
            {
                RefreshCelebDatesTab();
            }
            else if (UnpayTab.IsSelected)
            {
                RefreshUnpayTab();
            }
        }
        //All Tab 처리
        private async void RefreshAllTab()
        {
            // After a 10 ms hop through a pool thread, sets TotalItems to the All list's size and
            // unchecks every row; CheckItems was already zeroed by InitTabSelected or
            // ShowMemberList.
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(10);
                synchronizationContext.Post(
                    (o) =>
                    {
                        //다른 탭에서 돌아왔을때 체크박스 카운트 초기화
                        this.CheckboxCount.TotalItems = items.Count;
                        CleanCheckedItem();
                        ShowHideLoadingPanel(false);
                    },
                    null
                );
            });
        }

        /// <summary>
        /// Posts InitTabSelected then RefreshAllTab as one UI work item, so the counters are zeroed
        /// before TotalItems is set.
        /// </summary>
        private async void DoAllTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(
                    (o) =>
                    {
                        InitTabSelected();
                        RefreshAllTab();
                    },
                    null
                );
            });
        }

        // 모든고객 탭
        private async void AllTab_Selected(object sender, RoutedEventArgs e)
        {
            // Selections before Init sets isInitialized are ignored; the other tab handlers have
            // no such check.
            if (!isInitialized)
            {
                return;
            }
            // Task.Run only moves the call to a pool thread; DoAllTabAction then posts back to the
            // UI thread.
            await Task.Run(() =>
            {
                DoAllTabAction();
            });
        }

        // App 고객 탭 처리
        private async void RefreshAppMembersTab()
        {
            // Sets TotalItems to the app-user row count and unchecks all rows, in the same way as
            // RefreshAllTab.
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(10);
                synchronizationContext.Post(
                    (o) =>
                    {
                        //다른 탭에서 돌아왔을때 체크박스 카운트 초기화
                        this.CheckboxCount.TotalItems = appYitems.Count;
                        CleanCheckedItem();
                        ShowHideLoadingPanel(false);
                    },
                    null
                );
            });
        }

        /// <summary>
        /// Posts InitTabSelected then RefreshAppMembersTab as one UI work item.
        /// </summary>
        private async void DoAppMembersTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(
                    (o) =>
                    {
                        InitTabSelected();
                        RefreshAppMembersTab();
                    },
                    null
                );
            });
        }
        // App 고객 탭
        private async void AppMembersTab_Selected(object sender, RoutedEventArgs e)
        {
            // Moves the call to a pool thread; the real work is posted back by
            // DoAppMembersTabAction.
            await Task.Run(() =>
            {
                DoAppMembersTabAction();
            });
        }

        // Not App 고객 탭 처리
        private async void RefreshNotAppMembersTab()
        {
            // Sets TotalItems to the non-app row count and unchecks all rows.
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(10);
                synchronizationContext.Post(
                    (o) =>
                    {
                        //다른 탭에서 돌아왔을때 체크박스 카운트 초기화
                        this.CheckboxCount.TotalItems = appNitems.Count;
                        CleanCheckedItem();
                        ShowHideLoadingPanel(false);
                    },
                    null
                );
            });
        }

        /// <summary>
        /// Posts InitTabSelected then RefreshNotAppMembersTab as one UI work item.
        /// </summary>
        private async void DoNotAppMembersTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(
                    (o) =>
                    {
                        InitTabSelected();
                        RefreshNotAppMembersTab();
                    },
                    null
                );
            });
        }

        // Not App 고객 탭
        private async void NotAppMembersTab_Selected(object sender, RoutedEventArgs e)
        {
            // Moves the call to a pool thread; DoNotAppMembersTabAction posts back.
            await Task.Run(() =>
            {
                DoNotAppMembersTabAction();
            });
        }

        // 단골 고객 탭 처리
        private async void RefreshFavorateMembersTab()
        {
            // Sets TotalItems to the regular row count and unchecks all rows.
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(10);
                synchronizationContext.Post(
                    (o) =>
                    {
                        //다른 탭에서 돌아왔을때 체크박스 카운트 초기화
                        this.CheckboxCount.TotalItems = habitueitems.Count;
                        CleanCheckedItem();
                        ShowHideLoadingPanel(false);
                    },
                    null
                );
            });
        }

        /// <summary>
        /// Posts InitTabSelected then RefreshFavorateMembersTab as one UI work item.
        /// </summary>
        private async void DoFavorateMembersTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(
                    (o) =>
                    {
                        InitTabSelected();
                        RefreshFavorateMembersTab();
                    },
                    null
                );
            });
        }

        // 단골 고객 탭
        private async void FavorateMembersTab_Selected(object sender, RoutedEventArgs e)
        {
            // Moves the call to a pool thread; DoFavorateMembersTabAction posts back.
            await Task.Run(() =>
            {
                DoFavorateMembersTabAction();
            });
        }

        // 기념일 고객 탭 처리
        private async void RefreshCelebDatesTab()
        {
            // Sets TotalItems to the anniversary row count and unchecks all rows; the list keeps
            // the month last chosen.
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(10);
                synchronizationContext.Post(
                    (o) =>
                    {
                        //다른 탭에서 돌아왔을때 체크박스 카운트 초기화
                        this.CheckboxCount.TotalItems = anniversaryitems.Count;
                        CleanCheckedItem();
                        ShowHideLoadingPanel(false);
                    },
                    null
                );
            });
        }

        /// <summary>
        /// Posts InitTabSelected then RefreshCelebDatesTab as one UI work item.
        /// </summary>
        private async void DoCelebDatesTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(
                    (o) =>
                    {
                        InitTabSelected();
                        RefreshCelebDatesTab();
                    },
                    null
                );
            });
        }
        // 기념일 고객 탭
        private async void CelebDatesTab_Selected(object sender, RoutedEventArgs e)
        {
            // Moves the call to a pool thread; DoCelebDatesTabAction posts back.
            await Task.Run(() =>
            {
                DoCelebDatesTabAction();
            });
        }


        // 미수금 고객 탭 처리
        private async void RefreshUnpayTab()
        {
            // Unlike the member tabs, fetches unpaid orders from OrderManager on every visit,
            // after a 500 ms pause, and hands them to ShowUnpaidMemberList, which posts the
            // rebuild and sets TotalItems.
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(500);
                synchronizationContext.Post(
                    (o) =>
                    {
                        List<OrderOrderDetailsVO> result = OrderManager.Instance.GetUnpayOrders(UserManager.Instance.MemberInfo.agencyId);
                        ShowUnpaidMemberList(result);
                        ShowHideLoadingPanel(false);
                    },
                    null
                );
            });
        }

        /// <summary>
        /// Posts InitTabSelected then RefreshUnpayTab as one UI work item.
        /// </summary>
        private async void DoUnpayTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(
                    (o) =>
                    {
                        InitTabSelected();
                        RefreshUnpayTab();
                    },
                    null
                );
            });
        }

        // 미수금 고객 탭
        private async void UnpayTab_Selected(object sender, RoutedEventArgs e)
        {
            // Moves the call to a pool thread; DoUnpayTabAction posts back.
            await Task.Run(() =>
            {
                DoUnpayTabAction();
            });
        }
        #endregion

    }
    #endregion
}
