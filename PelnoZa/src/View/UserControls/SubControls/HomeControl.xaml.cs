/*
 * Runs the home screen: a tab control of order lists for one calendar date, a cleaning list, a
 * paged notice board, a memo tab and a statistics view, plus a customer search panel inside
 * CustomerInfoControl. Init wires the handlers, binds the ObservableCollections to their
 * ListViews, loads the first tab and starts a one-minute timer, and it must run before the tab
 * handlers use the lists and bottom buttons it sets up. Most refreshes wait 500 ms on a pool
 * thread through Task.Run and then post the real work back to the context captured in the
 * constructor. The manager calls and control updates therefore run on that context. Modal popups
 * for members, orders, memos and pending orders are usually followed by GetSummaryDatas and
 * GetSelectedDateDatas, which update counters on the window's MainViewModel and reload the
 * selected tab.
 */
using DevExpress.Xpf.Core;
using PelnoZa.Management;
using PelnoZa.View.ViewModel;
using PelnoZa.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using PelnoZa.View.Popup;
using PelnoZa.View.Popup.UserControls;
using System.Collections.Specialized;
using System.ComponentModel;
using PelnoZa.VO;
using PelnoZa.View.UserControls.ModuleControls.Video;
using PelnoZa.View.UserControls.SubControls.HomeControls;
using System.Threading;
using PelnoZa.View.UserControls;


namespace PelnoZa.View.UserControls.SubControls
{
    /// <summary>
    /// HomeControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class HomeControl : UserControl, ICustomUserControl
    {
        /// <summary>
        /// Context current when the control is built; every Post in this class sends work back to
        /// it, so code posted from a Task.Run thread can touch controls and the window's view
        /// model.
        /// </summary>
        readonly SynchronizationContext synchronizationContext;
        public HomeControl()
        {
            InitializeComponent();
            // Captured here rather than later because the Task.Run bodies run on pool threads,
            // where SynchronizationContext.Current would not be this one.
            synchronizationContext = SynchronizationContext.Current; 
        }

        /// <summary>
        /// Lists whose selection drives the detail pane; DeselectAllLists walks them so that only
        /// the list last clicked keeps a selected row.
        /// </summary>
        private List<ListView> listViewWithDetailList = new List<ListView>();

        /// <summary>
        /// Called once from Init, before any tab action, because InitTabAction iterates
        /// HomeBottomButtonList and DeselectAllLists iterates the list filled here.
        /// </summary>
        private void SetUpComponentList()
        {
            listViewWithDetailList.Add(ReceivedList);
            listViewWithDetailList.Add(CollectList);
            listViewWithDetailList.Add(DeliveryList);
            listViewWithDetailList.Add(MemberOrderDoneList);
            listViewWithDetailList.Add(MemberOrderList);

            // Checked before the Checked handlers are attached, so setting the default does not
            // trigger an extra RefreshCleaningTab through HomeBottomRadio_Check.
            BottomRadioTotal.IsChecked = true;
            BottomRadioTotal.Checked += HomeBottomRadio_Check;
            BottomRadio24.Checked += HomeBottomRadio_Check;
            BottomRadio48.Checked += HomeBottomRadio_Check;
            BottomRadio72.Checked += HomeBottomRadio_Check;

            // Lazy query over the panel's children; each later Count or ElementAt call
            // re-enumerates it, so buttons added to or removed from the panel are picked up.
            HomeBottomButtonList = HomeBottomButtonArea.Children.OfType<Button>();
        }

        /// <summary>
        /// Shrinks the customer panel's header to two buttons and hooks its events; the header
        /// clicks come back as menu IDs to CustomerInfoControl_HeaderButtonOn.
        /// </summary>
        private void SetCustomerInfoHeaderButtons()
        {
            this.CustomerInfoControl.dynamicallyButton.ColumnDefinitions.Remove(this.CustomerInfoControl.Button_Grid_3rd);
            this.CustomerInfoControl.HideSearchOptionGrid();
            this.CustomerInfoControl.CustomerHeaderButton_1st.Content = "등록";
            this.CustomerInfoControl.CustomerHeaderButton_2nd.Content = "접수";
            this.CustomerInfoControl.HeaderButtonOn += CustomerInfoControl_HeaderButtonOn;
            // Enter in the search box runs the same path as the search button.
            this.CustomerInfoControl.searchKeyword.KeyDown += searchKeyword_KeyDown;
        }

        private void searchKeyword_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Null sender and args are passed because SearchOrderButton_Click reads neither.
            if (e.Key == System.Windows.Input.Key.Return)
                SearchOrderButton_Click(null, null);
        }

        /// <summary>
        /// Menu ID 0 opens member registration and 1 opens order entry; any other ID does nothing.
        /// </summary>
        void CustomerInfoControl_HeaderButtonOn(int menuID)
        {
            switch (menuID)
            {
                case 0:
                    // A selected customer whose isMem is "N" is passed in so the registration form
                    // starts from that customer's data; any other case opens a blank form.
                    if (this.CustomerInfoControl.setTarget != null && this.CustomerInfoControl.setTarget.Member.isMem == "N")
                    {
                        ShowAddMemberPopup(this.CustomerInfoControl.setTarget.Member);
                    }
                    else
                    {
                        ShowAddMemberPopup();
                    }
                    break;

                case 1:
                    // With no selected customer the parameterless overload runs, which first asks
                    // for a member through the search popup.
                    if (this.CustomerInfoControl.setTarget == null)
                        ShowAddOrderPopup();
                    else
                        ShowAddOrderPopup(this.CustomerInfoControl.setTarget.Member);
                    break;
            }
        }

        /// <summary>
        /// Returns the toggle in the panel whose Tag equals indexNo, or null when that page is not
        /// in the current block of page buttons. Each child is cast to ToggleButton and its Tag
        /// unboxed to int, so the panel must hold only the page toggles built in
        /// MakeNoticePageIndex.
        /// </summary>
        private ToggleButton FindButton(int indexNo, StackPanel panel)
        {
            foreach (ToggleButton toggleButton in panel.Children)
            {
                if(toggleButton != null && indexNo == (int)toggleButton.Tag)
                {
                    return toggleButton;
                }
            }
            return null;
        }

        /// <summary>
        /// Static, so it is shared by every HomeControl instance; it is set in SetUpComponentList
        /// and read by InitTabAction.
        /// </summary>
        private static IEnumerable<Button> HomeBottomButtonList;
        /// <summary>
        /// Set by the search button so SearchMemberList skips clearing orderItems;
        /// SearchMemberListAsync resets it after its background work.
        /// </summary>
        private bool SearchFlag = false;

        /// <summary>
        /// Notices per page; GetNoticeList asks for rows (page - 1) * 10 + 1 through page * 10, so
        /// page 2 gets rows 11 to 20.
        /// </summary>
        public const int PAGE_SIZE = 10;
        /// <summary>
        /// Page buttons shown per block; a block starts at 1, 11, 21 and so on.
        /// </summary>
        public const int INDEX_SIZE = 10;
        private int noticeTotalCount;
        private int noticePageNo;
        private int noticeMaxPageNo;
        /// <summary>
        /// Toggle of the page now shown; MoveNoticePage unchecks it before checking the new one, so
        /// only one page button stays checked.
        /// </summary>
        private ToggleButton prevButton;


        /// <summary>
        /// The count must be loaded first, since MakeNoticePageIndex derives the page total from it
        /// and GetNoticeList renumbers rows against it.
        /// </summary>
        private void GetNotice()
        {
            GetNoticeListCount();
            MakeNoticePageIndex(1);
            GetNoticeList();
        }

        private void GetNoticeListCount()
        {
            noticeTotalCount = BoardManager.Instance.GetNoticeListCount();
        }

        /// <summary>
        /// Rebuilds the page buttons for the block starting at startIndex and makes startIndex the
        /// current page. Pages are rounded up: 23 notices give 2 full pages plus a remainder of 3,
        /// so 3 pages, and buttons 1 to 3; 125 notices give 13 pages, and a block started at 11
        /// shows 11 to 13.
        /// </summary>
        private void MakeNoticePageIndex( int startIndex )
        {
            noticeMaxPageNo = noticeTotalCount / PAGE_SIZE;
            if ( noticeTotalCount % PAGE_SIZE > 0 )
            {
                ++noticeMaxPageNo;
            }

            // With zero notices no page exists, so noticePageNo keeps its earlier value and the
            // loop below adds no button.
            if ( noticeMaxPageNo > 0 )
            {
                noticePageNo = startIndex;
            }

            NoticePageIndexGrid.Children.Clear();

            // Stops at whichever comes first: the last page or INDEX_SIZE buttons.
            for ( int i = 0, j = startIndex; j <= noticeMaxPageNo && i < INDEX_SIZE; ++j, ++i )
            {
                var toggleButton = new System.Windows.Controls.Primitives.ToggleButton();
                toggleButton.Width = 40;
                toggleButton.Height = 40;
                toggleButton.Content = string.Format("{0}", j);
                toggleButton.Style = Resources["PageIndexButton"] as Style;
                toggleButton.Tag = j;

                // The block's first button starts checked and becomes prevButton, matching
                // noticePageNo set above.
                if ( j == startIndex )
                {
                    toggleButton.IsChecked = true;
                    prevButton = toggleButton;
                }

                toggleButton.Click += PageIndicator_Click;

                NoticePageIndexGrid.Children.Add(toggleButton);
            }

            SetNoticeExtraIndexerVisibility();
        }

        void PageIndicator_Click( object sender, RoutedEventArgs e )
        {
            MoveNoticePage(sender as ToggleButton);
        }

        /// <summary>
        /// Shows the paging arrows from the current page and page total. With 13 pages on page 5:
        /// previous-block is hidden (5 is not above 10), previous and next are shown, and
        /// next-block is shown because block (13 - 1) / 10 = 1 is past block (5 - 1) / 10 = 0; on
        /// page 11 both blocks are 1, so next-block hides.
        /// </summary>
        void SetNoticeExtraIndexerVisibility()
        {
            if ( noticePageNo > INDEX_SIZE )
            {
                NoticePre10Button.Visibility = Visibility.Visible;
            }
            else
            {
                NoticePre10Button.Visibility = Visibility.Hidden;
            }

            if ( noticePageNo > 1 )
            {
                NoticePreButton.Visibility = Visibility.Visible;
            }
            else
            {
                NoticePreButton.Visibility = Visibility.Hidden;
            }

            if ( (noticeMaxPageNo - noticePageNo) > 0 )
            {
                NoticeNextButton.Visibility = Visibility.Visible;
            }
            else
            {
                NoticeNextButton.Visibility = Visibility.Hidden;
            }

            if ( ((noticeMaxPageNo - 1) / 10) - ((noticePageNo - 1) / 10) > 0 )
            {
                NoticeNext10Button.Visibility = Visibility.Visible;
            }
            else
            {
                NoticeNext10Button.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Switches to the clicked page and reloads its notices. Clicking the page already shown
        /// reloads nothing, but the click has already flipped the toggle off, so it is set back on.
        /// </summary>
        void MoveNoticePage(ToggleButton selectedButton)
        {
            int selectedPageNo = (int)selectedButton.Tag;
            if ( noticePageNo == selectedPageNo )
            {
                if ( selectedButton.IsChecked == false )
                {
                    selectedButton.IsChecked = true;
                }
                return;
            }

            // prevButton must be set, which MakeNoticePageIndex does on its first button;
            // otherwise this dereference fails.
            prevButton.IsChecked = false;
            if ( selectedButton.IsChecked == false )
            {
                selectedButton.IsChecked = true;
            }
            prevButton = selectedButton;

            noticePageNo = selectedPageNo;
            GetNoticeList();
            SetNoticeExtraIndexerVisibility();
        }

        /// <summary>
        /// Loads the current page's rows and renumbers each as total - rowNum + 1, so with 23
        /// notices row 1 is shown as 23 and row 23 as 1. A null result leaves the loop at once and
        /// clears the list.
        /// </summary>
        private void GetNoticeList()
        {
            var resultList = BoardManager.Instance.GetNoticeList((noticePageNo - 1) * PAGE_SIZE + 1, noticePageNo * PAGE_SIZE);
            for ( int i = 0; resultList != null && i < resultList.Count; ++i )
            {
                resultList[i].rowNum = noticeTotalCount - resultList[i].rowNum + 1;
            }
            NoticeList.ItemsSource = resultList;
        }

        private void NoticeList_SelectionChanged( object sender, System.Windows.Controls.SelectionChangedEventArgs e )
        {
            // Ignores the null selection the list raises when its items change, so the open notice
            // stays shown; GotoListButton_Click clears it instead.
            if ( NoticeList.SelectedItem != null )
            {
                NoticeContentGrid.DataContext = NoticeList.SelectedItem;
            }
        }

        /// <summary>
        /// Jumps to the first page of the previous block: from page 12, ((11 / 10) - 1) * 10 + 1 =
        /// 1. The button is only shown when the page is above 10, which keeps the result at 1 or
        /// more.
        /// </summary>
        void MoveMorePrev()
        {
            var prevIndex = (((noticePageNo - 1) / INDEX_SIZE) - 1) * INDEX_SIZE + 1;
            MakeNoticePageIndex(prevIndex);
            GetNoticeList();
        }

        /// <summary>
        /// Jumps to the first page of the next block: from page 3, ((2 / 10) + 1) * 10 + 1 = 11,
        /// and the buttons 11 to 13 are built for 13 pages.
        /// </summary>
        void MoveMoreNext()
        {
            var nextIndex = (((noticePageNo - 1) / INDEX_SIZE) + 1) * INDEX_SIZE + 1;
            MakeNoticePageIndex(nextIndex);
            GetNoticeList();
        }

        void NoticePre10_Click( object sender, RoutedEventArgs e )
        {
            MoveMorePrev();
        }

        void NoticeNext10_Click( object sender, RoutedEventArgs e )
        {
            MoveMoreNext();
        }

        /// <summary>
        /// Moves one page back inside the current block; on a block's first page the previous page
        /// has no button, so the previous block is built and its first page is shown. From page 11
        /// this lands on page 1.
        /// </summary>
        void NoticePre_Click( object sender, RoutedEventArgs e )
        {
            var preButton = FindButton(noticePageNo - 1, NoticePageIndexGrid);
            if ( preButton != null )
            {
                MoveNoticePage(preButton);
            }
            else
            {
                MoveMorePrev();
            }
        }

        /// <summary>
        /// Moves one page forward; from the last button of a block, for example page 10, page 11
        /// has no button yet, so the next block is built starting at 11.
        /// </summary>
        void NoticeNext_Click( object sender, RoutedEventArgs e )
        {
            var nextButton = FindButton(noticePageNo + 1, NoticePageIndexGrid);
            if ( nextButton != null )
            {
                MoveNoticePage(nextButton);
            }
            else
            {
                MoveMoreNext();
            }
        }

        void GotoListButton_Click( object sender, RoutedEventArgs e )
        {
            // Clearing the DataContext empties the notice content area, returning to the list view
            // of notices.
            NoticeContentGrid.DataContext = null;
        }


        /// <summary>
        /// Each collection below is bound in Init to one ListView and refilled in place by
        /// ShowHomeListTargets or GetCleaningOrderList, so the ListViews keep the same ItemsSource
        /// across refreshes.
        /// </summary>
        ObservableCollection<OrderOrderDetailsViewModel> cleaningOrderItems = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> CleaningOrderItemCollection { get { return cleaningOrderItems; } }

        ObservableCollection<OrderOrderDetailsViewModel> cleaningDoneOrderItems = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> CleaningDoneOrderItemCollection { get { return cleaningDoneOrderItems; } }

        ObservableCollection<OrderOrderDetailsViewModel> receiveOrderItems = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> ReceiveOrderItemCollection { get { return receiveOrderItems; } }

        ObservableCollection<OrderOrderDetailsViewModel> collectOrderItems = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> CollectOrderItemCollection { get { return collectOrderItems; } }

        ObservableCollection<OrderOrderDetailsViewModel> deliveryOrderItems = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> DeliveryOrderItemCollection { get { return deliveryOrderItems; } }

        ObservableCollection<OrderOrderDetailsViewModel> orderItems = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> OrderItemCollection { get { return orderItems; } }

        /// <summary>
        /// Daily statistics records for the year loaded by SearchStateDateAsync; replaced on each
        /// statistics refresh.
        /// </summary>
        List<AgencyStateVO> DateStates = new List<AgencyStateVO>();

        private IEnumerable<MediaInformation> mediaDeviceList;

        public IEnumerable<MediaInformation> MediaDeviceList
        {
            get { return this.mediaDeviceList; }
            set { this.mediaDeviceList = value; }
        }

        /// <summary>
        /// Reads the summary counts for the signed-in agency and copies them to the window's
        /// MainViewModel. The Task.Run only posts, so the server call itself runs on the captured
        /// context. A null result changes nothing, titles other than "WAIT" and "CLEANING" are
        /// ignored, and each property is written only when its value differs.
        /// </summary>
        private async void GetSummaryDatas()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    var summaryCounts = OrderManager.Instance.GetSummaryCounts(UserManager.Instance.MemberInfo.agencyId);
                    if (summaryCounts == null)
                        return;

                    foreach (var summary in summaryCounts)
                    {
                        if (summary.title == "WAIT")
                        {
                            // The window's DataContext must be a MainViewModel; otherwise the cast
                            // gives null and this line throws inside the posted callback.
                            if (summary.count != (Window.GetWindow(this).DataContext as MainViewModel).CollectWaitCount)
                            {
                                (Window.GetWindow(this).DataContext as MainViewModel).CollectWaitCount = summary.count;
                                (Window.GetWindow(this).DataContext as MainViewModel).ReadyCount = summary.count;
                            }
                        }
                        else if (summary.title == "CLEANING")
                        {
                            if (summary.count != (Window.GetWindow(this).DataContext as MainViewModel).CleaningCount)
                            {
                                (Window.GetWindow(this).DataContext as MainViewModel).CleaningCount = summary.count;
                            }
                        }
                    }
                }, null);
            });
        }

        /// <summary>
        /// Order whose details are shown in the detail list; DeleteOrderDetailMe uses it as the
        /// parent order.
        /// </summary>
        OrderOrderDetailsViewModel selectedOrder;
        /// <summary>
        /// List the bottom actions work on; each tab action sets it, and ChangeSatus iterates its
        /// ItemsSource.
        /// </summary>
        ListView currentFocusedListView;

        /// <summary>
        /// Ticks on the dispatcher thread, so Timer_Tick may touch controls directly.
        /// </summary>
        DispatcherTimer Timer = new DispatcherTimer();

        /// <summary>
        /// First-time setup, waited 500 ms and then run on the captured context. The steps must
        /// stay in order: handlers and lists are wired, saved column orders are restored before
        /// sorting, the collections are bound, then isInitialized is set just before the first tab
        /// loads.
        /// </summary>
        public async void Init()
        {
            // Shown here and hidden in the posted block below once setup finishes.
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(500);

                synchronizationContext.Post(o =>
                {
                    SetCustomerInfoHeaderButtons();
                    SetUpComponentList();

                    this.CustomerInfoControl.SearchedMemberList.SelectionChanged += SearchedMemberList_Click;
                    // Each order list also feeds its selection to the customer panel's
                    // Member_Click alongside the detail handling in OrderList_SelectionChanged.
                    ReceivedList.SelectionChanged += this.CustomerInfoControl.Member_Click;
                    MemberOrderList.SelectionChanged += this.CustomerInfoControl.Member_Click;
                    MemberOrderDoneList.SelectionChanged += this.CustomerInfoControl.Member_Click;
                    CollectList.SelectionChanged += this.CustomerInfoControl.Member_Click;
                    DeliveryList.SelectionChanged += this.CustomerInfoControl.Member_Click;
                    this.CustomerInfoControl.SearchButton.Click += SearchOrderButton_Click;
                    // Default search mode; SearchMemberListAsync reads this checkbox to decide
                    // whether an empty result offers registration.
                    this.CustomerInfoControl.MemberInfoCheck.IsChecked = true;

                    SetListColumnOrders();

                    ReceivedList.ItemsSource = ReceiveOrderItemCollection;
                    MemberOrderList.ItemsSource = CleaningOrderItemCollection;
                    MemberOrderDoneList.ItemsSource = CleaningDoneOrderItemCollection;
                    CollectList.ItemsSource = CollectOrderItemCollection;
                    DeliveryList.ItemsSource = deliveryOrderItems;

                    GetSummaryDatas();

                    CalendarDate.SelectedDate = DateTime.Now;
                    CalendarDate.SelectedDatesChanged += Calendar_SelectedDateChanged;

                    GetStateDate(DateTime.Now);

                    // Initial sorts use the same keys as the header click handlers and restored
                    // column orders, newest hope date first.
                    ListViewManager.SortGrid(CollectList, "HOME_COLLECT_LIST", "Order.collectHopeDt", ListSortDirection.Descending);
                    ListViewManager.SortGrid(DeliveryList, "HOME_DELIVER_LIST", "Order.dlvHopeDt", ListSortDirection.Descending);
                    HomePendingListButton.DataContext = OrderManager.Instance;

                    ShowHideLoadingPanel(false);

                    // Set before DoReceivedTabAction so the tab selection raised while it loads is
                    // no longer skipped by ReceivedTab_Selected.
                    isInitialized = true;

                    DoReceivedTabAction();


                    // Started last so the first timer refresh cannot run before the lists and view
                    // model are ready.
                    TimerStart();
                }, null);
            });
        }

        /// <summary>
        /// Called when the home menu is entered again: makes the control visible and refreshes
        /// counts and the selected tab.
        /// </summary>
        public void MenuJob()
        {
            this.Visibility = Visibility.Visible;
            DoMenuJob();
        }

        private async void DoMenuJob()
        {
            ShowHideLoadingPanel(true);

            // Clears the customer panel before the delayed refresh, so data from a previous visit
            // is not shown.
            this.CustomerInfoControl.RemoveBinding();

            await Task.Run(async () =>
            {
                await Task.Delay(500);

                synchronizationContext.Post(o =>
                {
                    // A search with no mode checked has nothing to match, so member info is turned
                    // back on as the default.
                    if (this.CustomerInfoControl.MemberInfoCheck.IsChecked == false &&
                        this.CustomerInfoControl.TagCheck.IsChecked == false &&
                        this.CustomerInfoControl.ReceiptCheck.IsChecked == false)
                    {
                        this.CustomerInfoControl.MemberInfoCheck.IsChecked = true;
                    }

                    ShowHideLoadingPanel(false);

                    GetSummaryDatas();
                    GetSelectedDateDatas();
                }, null);
            });
        }

        /// <summary>
        /// Called when leaving the home menu: hides the control and drops the open search results,
        /// so they are not shown on return.
        /// </summary>
        public void PrevMenuJob()
        {
            this.Visibility = Visibility.Collapsed;
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.CustomerInfoControl.SearchedMemberListArea.Visibility = Visibility.Collapsed;
                this.CustomerInfoControl.SearchedMemberList.ItemsSource = null;
            }));
        }

        /// <summary>
        /// Opens member registration in INSERT mode, optionally prefilled from member. When the
        /// dialog returns true and the popup asks for an order, the order popup opens for the
        /// member it produced, and the flag is reset afterward.
        /// </summary>
        private async void ShowAddMemberPopup(MemberVO member = null)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    var popup = new SetMemberInfoPopup_new(SetMemberInfoPopup_new.SetType.INSERT, member);
                    popup.Owner = Window.GetWindow(this);
                    var result = popup.ShowDialog();

                    if (result == true && popup.addOrder)
                    {
                        this.ShowAddOrderPopup(popup.member);
                        popup.addOrder = false;
                    }
                }, null);
            });
        }

        /// <summary>
        /// Opens order entry for a member and then refreshes counts and the date's lists. When a
        /// customer is selected in the panel, that customer is reloaded so the panel shows what the
        /// new order changed.
        /// </summary>
        private void ShowAddOrderPopup(MemberVO member)
        {
            var popup = new AddOrderPopup(member);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();

            GetSummaryDatas();
            GetSelectedDateDatas();
            if (this.CustomerInfoControl.setTarget != null)
                SetMemberInfo(UserManager.Instance.GetMemberInfoOne(this.CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, this.CustomerInfoControl.setTarget.Member.isMem == "Y"));
        }

        /// <summary>
        /// Order entry for the DummyMemberVO built by the non-member popup; only the counts and
        /// lists are refreshed, since no member record is reloaded.
        /// </summary>
        private void ShowAddOrderPopup(DummyMemberVO member)
        {
            var popup = new AddOrderPopup(member);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();

            GetSummaryDatas();
            GetSelectedDateDatas();
        }

        /// <summary>
        /// Opens an existing order; fromCollectCall tells the popup the row has no order yet. The
        /// selected customer is reloaded only when the dialog returns true, and the caller SetOrder
        /// does the list refresh.
        /// </summary>
        private void ShowAddOrderPopup(OrderOrderDetailsViewModel vm, bool fromCollectCall)
        {
            var popup = new AddOrderPopup(vm.Order, fromCollectCall);
            popup.Owner = Window.GetWindow(this);
            var result = popup.ShowDialog();

            if (result == true && this.CustomerInfoControl.setTarget != null)
                SetMemberInfo(UserManager.Instance.GetMemberInfoOne(this.CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, this.CustomerInfoControl.setTarget.Member.isMem == "Y"));
        }

        /// <summary>
        /// Order entry without a chosen member: dummyAnswer stays null here, so the condition is
        /// false and the member search popup decides the next step.
        /// </summary>
        private void ShowAddOrderPopup()
        {
            #region DUMMY_ANSWER_FOR_TEST
            MemberVO dummyAnswer = null;
            #endregion

            if ((dummyAnswer != null) && !String.IsNullOrWhiteSpace(dummyAnswer.userId))
            {
                ShowAddOrderPopup(dummyAnswer);
            }
            else
            {
                // A true result either asks to register a new member, which goes to registration
                // (and on to ordering when that popup asks), or gives SelectedMember, which goes
                // straight to order entry.
                var popup = new SearchMemberPopup();
                popup.Owner = Window.GetWindow(this);
                bool? dialogResult = popup.ShowDialog();
                if (dialogResult == true)
                {
                    if (popup.AddNewMember == true)
                    {
                        ShowAddMemberPopup();
                    }
                    else
                    {
                        ShowAddOrderPopup(popup.SelectedMember);
                    }
                }
            }
        }

        /// <summary>
        /// 로딩 패널
        /// </summary>
        /// <param name="visible"></param>
        public async void ShowHideLoadingPanel(bool visible)
        {
            // Queues the change on the captured context, so callers on any thread can use it; the
            // await finishes once the change is queued, not once it is shown.
            await Task.Run(() =>
                 {
                     synchronizationContext.Post(o =>
                    {
                        LoadingPanel.DeferedVisibility = visible;
                    },null);
                 });
        }

        /// <summary>
        /// 고객 정보 조회
        /// </summary>
        private void SearchOrderButton_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input is rejected with a message, but the untrimmed text is what
            // gets searched.
            if (String.IsNullOrEmpty(this.CustomerInfoControl.searchKeyword.Text.Trim()))
            {
                MessageBox.Show("검색어를 입력하세요.");
                return;
            }
            // Stops SearchMemberList from clearing orderItems for this search;
            // SearchMemberListAsync clears the flag afterward.
            SearchFlag = true;
            SearchMemberList(this.CustomerInfoControl.searchKeyword.Text);
            // Cleared right after the search starts; the keyword has already been passed by value.
            this.CustomerInfoControl.searchKeyword.Text = "";
        }

        /// <summary>
        /// orderItems is cleared only for calls not started by the search button, such as the
        /// refresh after an unpaid payment.
        /// </summary>
        private void SearchMemberList(string searchKeyword)
        {
            if (!SearchFlag)
                orderItems.Clear();

            SearchMemberListAsync(searchKeyword);
        }

        /// <summary>
        /// Searches the agency's members by keyword on a pool thread. None found offers
        /// registration in member-info mode; one found loads that member into the panel; several
        /// found show a pick list.
        /// </summary>
        private async void SearchMemberListAsync(string searchKeyword)
        {
            // Checkbox states are read here, before Task.Run, because WPF controls may only be
            // read on their own thread; .Value throws if a checkbox is in the indeterminate state.
            var MemberInfoCheck = this.CustomerInfoControl.MemberInfoCheck.IsChecked.Value;
            var TagInfoCheck = this.CustomerInfoControl.TagCheck.IsChecked.Value;
            var ReceiptInfoCheck = this.CustomerInfoControl.ReceiptCheck.IsChecked.Value;

            await Task.Run(() =>
            {
                var members = UserManager.Instance.SearchAgencyMembersByKeyword(UserManager.Instance.MemberInfo.agencyId, UserManager.Instance.MemberInfo.userId, searchKeyword);
                if (members == null || members.Count == 0)
                {
                    // An empty keyword gets only a message and returns before hiding the loading
                    // panel.
                    if (searchKeyword == String.Empty)
                    {
                        MessageBox.Show("검색된 결과가 없습니다.");
                        return;
                    }
                    if (MemberInfoCheck)
                    {
                        // Clearing the panel's binding must run on the UI thread, hence the
                        // Invoke; the Yes/No question below is shown from the pool thread.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.CustomerInfoControl.RemoveBinding();
                            MessageBox.Show("검색된 결과가 없습니다.");
                        }));

                        if (MessageBoxResult.Yes == MessageBox.Show("검색된 결과가 없습니다. 고객을 새로 등록 하시겠습니까?", "확인", MessageBoxButton.YesNo))
                        {
                            var tVO = new MemberVO();
                            int simpleNumber = 0;
                            // A keyword of 8 or more characters that parses as an Int32 is
                            // prefilled as the mobile number, anything else as the name:
                            // "12345678" goes to moblphonNo and "Kim" to userNm.
                            if (searchKeyword.Length >= 8 && Int32.TryParse(searchKeyword, out simpleNumber))
                            {
                                tVO.moblphonNo = searchKeyword;
                            }
                            else
                            {
                                tVO.userNm = searchKeyword;
                            }

                            this.ShowAddMemberPopup(tVO);
                        }
                    }
                    else
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.CustomerInfoControl.RemoveBinding();
                            MessageBox.Show("검색된 결과가 없습니다.");
                        }));
                    }
                    return;
                }
                else if (members.Count == 1)
                {
                    // SetMemberInfo posts to the captured context, so it may be called from this
                    // pool thread.
                    SetMemberInfo(UserManager.Instance.GetMemberInfoOne(members[0].userId, UserManager.Instance.MemberInfo.agencyId, (members[0].isMember == "Y")));
                }
                else if (members.Count > 1)
                {
                    // The pick list is shown on the UI thread; choosing an entry goes to
                    // SearchedMemberList_Click.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.CustomerInfoControl.SearchedMemberListArea.Visibility = Visibility.Visible;
                        this.CustomerInfoControl.SearchedMemberList.ItemsSource = members;
                    }));
                }

                ShowHideLoadingPanel(false);
            });

            // Reset only after the background work ends, so a second search started meanwhile
            // still sees the flag set.
            SearchFlag = false;
        }

        /// <summary>
        /// Loads the chosen search result into the customer panel and closes the pick list. The
        /// selection is null when the list is emptied below, which this check skips.
        /// </summary>
        private void SearchedMemberList_Click(object sender, SelectionChangedEventArgs e)
        {
            ShowHideLoadingPanel(true);
            var selected = (sender as ListView).SelectedItem as MemberSimpleVO;
            if (selected == null)
                return;

            // The list only holds MemberSimpleVO summaries, so the full record is fetched here;
            // isMember "Y" selects the member lookup.
            var info = UserManager.Instance.GetMemberInfoOne(selected.userId, UserManager.Instance.MemberInfo.agencyId, selected.isMember == "Y");
            var customer = new MemberViewModel();
            customer.Member = info;
            this.CustomerInfoControl.SetMemberInfo(customer);

            this.CustomerInfoControl.SearchedMemberListArea.Visibility = Visibility.Collapsed;
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.CustomerInfoControl.SearchedMemberListArea.Visibility = Visibility.Collapsed;
                this.CustomerInfoControl.SearchedMemberList.ItemsSource = null;
            }));
            ShowHideLoadingPanel(false);
        }

        /// <summary>
        /// Opens payment of unpaid amounts for a customer and repeats the current search when the
        /// dialog returns true, so the panel shows the new balances.
        /// </summary>
        private void UnpayPayMe(MemberViewModel target)
        {
            var popup = new UnpayPaymentPopup(target.Member);
            popup.Owner = Window.GetWindow(this);
            var result = popup.ShowDialog();
            if (result == true)
            {
                SearchMemberList(this.CustomerInfoControl.searchKeyword.Text);
            }
        }

        private void CustomerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Wraps the member in a new MemberViewModel for the customer panel; posting lets
        /// pool-thread callers use it.
        /// </summary>
        private void SetMemberInfo(MemberVO member)
        {
            synchronizationContext.Post(o =>
            {
                MemberViewModel customer = new MemberViewModel();
                customer.Member = member;
                this.CustomerInfoControl.SetMemberInfo(customer);
            },null);
        }

        /// <summary>
        /// Opens the video popup for an order.
        /// </summary>
        private void ShowPictures(OrderOrderDetailsViewModel me)
        {
            var popup = new ShowVideoPopup(me.Order);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();
        }

        /// <summary>
        /// Edits an order's store memo; hasMemo is set only when the dialog returns true and the
        /// server update succeeds, so a failed save leaves the memo icon unchanged.
        /// </summary>
        private void ShowMemo(OrderOrderDetailsViewModel me)
        {
            var popup = new SetMemoPopup(me.Order, false);
            popup.Owner = Window.GetWindow(this);
            var result = popup.ShowDialog();

            if( result == true && OrderManager.Instance.UpdateOrderStoreMemo(me.Order.sn, me.Order.storeMemo) )
            {
                me.Order.hasMemo = true;
            }
        }

        /// <summary>
        /// Deletes a row after a yes/no prompt. Rows whose orderYN is null or "N" are collect
        /// requests with no order and are removed as such; others are deleted as orders, which
        /// needs Order.sn to have a value.
        /// </summary>
        private void CollectItemDelete(OrderOrderDetailsViewModel vm)
        {
            if( MessageBox.Show("선택한 항목을 삭제하시겠습니다.", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes )
            {
                if( vm.Order.orderYN == null || vm.Order.orderYN == "N" )
                {
                    OrderManager.Instance.RemoveCollectCall(vm.Order);
                }
                else
                {
                    OrderManager.Instance.DeleteOrder(UserManager.Instance.MemberInfo.agencyId, vm.Order.sn.Value);
                }

                GetSummaryDatas();
                GetSelectedDateDatas();
            }
        }

        /// <summary>
        /// Changes an order's out date and then decides whether the row stays in the delivery list
        /// for the calendar date.
        /// </summary>
        private void SetOutDate(OrderOrderDetailsViewModel me)
        {
            var popup = new ChangeOrderDatePopup(me.Order);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();

            // A visit order leaves the delivery list, and the detail list is cleared because it
            // may show the removed order.
            if( me.Order.visitAt == "Y" )
            {
                deliveryOrderItems.Remove(me);
                OrderDetailList.ItemsSource = null;
                return;
            }

            // Days from the new hope date to the calendar date: calendar on the 10th with a hope
            // date of the 7th gives 3, kept as the delay; a hope date of the 12th gives -2, so the
            // row is removed. The cast truncates toward zero, so part of a day counts as 0.
            var diff = CalendarDate.SelectedDate.Value.Subtract(me.Order.dlvHopeDt.Value);
            if( (int)diff.TotalDays <= 0 )
            {
                deliveryOrderItems.Remove(me);
                OrderDetailList.ItemsSource = null;
                return;
            }

            me.Order.dlvHopeDtDelay = (int)diff.TotalDays;
        }

        /// <summary>
        /// Opens a row's order in the matching mode and refreshes counts and lists afterward,
        /// whatever the dialog result.
        /// </summary>
        private void SetOrder(OrderOrderDetailsViewModel vm)
        {
            if( vm.Order.orderYN == null || vm.Order.orderYN == "N" )
            {
                ShowAddOrderPopup(vm, true);
            }
            else
            {
                ShowAddOrderPopup(vm, false);
            }

            GetSummaryDatas();
            GetSelectedDateDatas();
        }

        /// <summary>
        /// Opens the order popup for a row with a different set of boolean flags from SetShow, then
        /// refreshes the lists and reloads the selected customer.
        /// </summary>
        private void SetPay(OrderOrderDetailsViewModel vm)
        {
            var popup = new AddOrderPopup(vm.Order, false, true, false, false, false);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();

            GetSelectedDateDatas();
            if( this.CustomerInfoControl.setTarget != null )
                this.CustomerInfoControl.SetMemberInfo(UserManager.Instance.GetMemberInfoOne(this.CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, this.CustomerInfoControl.setTarget.Member.isMem == "Y"));
        }

        /// <summary>
        /// Opens the order popup with another flag set and reloads the selected customer; the order
        /// lists are not refreshed here.
        /// </summary>
        private void SetShow(OrderOrderDetailsViewModel vm)
        {
            var popup = new AddOrderPopup(vm.Order, false, false, true, false, false);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();

            if( this.CustomerInfoControl.setTarget != null )
                this.CustomerInfoControl.SetMemberInfo(UserManager.Instance.GetMemberInfoOne(this.CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, this.CustomerInfoControl.setTarget.Member.isMem == "Y"));
        }

#region ORDER_DETAIL_LIST ACTION

        /// <summary>
        /// The detail list appears by giving its grid row a height of 250 and disappears by setting
        /// that height to 0 and hiding it.
        /// </summary>
        void ShowOrderDetailView()
        {
            DetailGridRow.Height = new GridLength(250);
            DetailListArea.Visibility = Visibility.Visible;
        }

        void HideOrderDetailView()
        {
            DetailListArea.Visibility = Visibility.Hidden;
            DetailGridRow.Height = new GridLength(0.0);
        }

        #endregion

#region INITIALIZE

        private enum OrderStatus
        {
            RECEIVE,
            COLLECT,
            DELIVERY,
            ALL
        }

        /// <summary>
        /// Restores each list's saved column order, then subscribes to column changes so later
        /// reorders are saved. The subscription comes after the restore, so restoring does not call
        /// the save handlers.
        /// </summary>
        private void SetListColumnOrders()
        {
            var viewUpdater = new Action(() =>
            {
                ListViewManager.SetListColumnTag(MemberOrderList);
                ListViewManager.SetListColumnTag(CollectList);
                ListViewManager.SetListColumnTag(DeliveryList);

                ListViewManager.SetListColumnOrder(MemberOrderList, "HOME_MEMBER_ORDER_LIST");
                ListViewManager.SetListColumnOrder(CollectList, "HOME_COLLECT_LIST");
                ListViewManager.SetListColumnOrder(DeliveryList, "HOME_DELIVER_LIST");

                (MemberOrderList.View as GridView).Columns.CollectionChanged += MemberOrderListColumns_CollectionChanged;
                (CollectList.View as GridView).Columns.CollectionChanged += CollectListColumns_CollectionChanged;
                (DeliveryList.View as GridView).Columns.CollectionChanged += DeliveryListColumns_CollectionChanged;
            });

            // Runs the updater synchronously on the control's dispatcher.
            Dispatcher.Invoke(viewUpdater);
        }

        void CustomerListColumns_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
        }

        /// <summary>
        /// Saves under the same key used to restore, so the next start reuses the user's column
        /// order.
        /// </summary>
        void MemberOrderListColumns_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            ListViewManager.SaveColumnOrder(MemberOrderList, "HOME_MEMBER_ORDER_LIST");
        }

        void CollectListColumns_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            ListViewManager.SaveColumnOrder(CollectList, "HOME_COLLECT_LIST");
        }

        void DeliveryListColumns_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            ListViewManager.SaveColumnOrder(DeliveryList, "HOME_DELIVER_LIST");
        }

        #endregion

#region CALENDAR

        /// <summary>
        /// Marked handled so the calendar's selection event goes no further up the tree; the
        /// selected tab is then reloaded for the new date.
        /// </summary>
        void Calendar_SelectedDateChanged( object sender, SelectionChangedEventArgs e )
        {
            e.Handled = true;

            GetSelectedDateDatas();
        }

        /// <summary>
        /// 날짜별 데이터를 가져오는 함수
        /// </summary>
        private async void GetSelectedDateDatas()
        {
            await Task.Run(async () =>
            {
                await Task.Delay(500);

                synchronizationContext.Post(o =>
                {
                    if(HomeTabControl.SelectedItem == ReceivedTab)
                        RefreshReceivedTab();
                    else if (HomeTabControl.SelectedItem == CollectTab)
                        RefreshCollectTab();
                    else if (HomeTabControl.SelectedItem == DeliveryTab)
                        RefreshDeliveryTab();
                    else if (HomeTabControl.SelectedItem == OutOrderTab)
                        RefreshOutOrderTab();
                    else if (HomeTabControl.SelectedItem == CleaningTab)
                        RefreshCleaningTab();
                    else if (HomeTabControl.SelectedItem == MemoCalendarTab)
                        RefreshMemoCalendarTab();
                    else if (HomeTabControl.SelectedItem == NoticeTab)
                        RefreshNoticeTab();
                    else if (HomeTabControl.SelectedItem == StatisticsTab)
                        RefreshStatisticsTab();

                    RefreshDateOrderCount();
                }, null);
            });
        }

        #endregion

#region COLLECT ACTIONS

        /// <summary>
        /// Opens the collect request popup and reloads the date's lists when it closes, whatever
        /// its result.
        /// </summary>
        private void ShowCollectCall()
        {
            var popup = new CollectCallPopup();
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();
            GetSelectedDateDatas();
        }

        /// <summary>
        /// Moves checked collect rows to "CLEANING". Only rows whose orderYN is "Y" go into the
        /// update; checked rows without an order are counted in unpaid and left out.
        /// </summary>
        private void CollectDone_Click( object sender, RoutedEventArgs e )
        {
            var targetList = new List<OrderOrderDetailsVO>();
            int unpaid = 0;

            foreach ( var order in collectOrderItems )
            {
                if ( order.IsChecked == true )
                {
                    if ( order.Order.orderYN == "Y" )
                    {
                        targetList.Add(order.Order);
                    }
                    else
                    {
                        ++unpaid;
                    }
                }
            }

            // The selected row is used only when nothing checked qualified, and only when it has
            // an order, as checked rows must.
            if ( targetList.Count == 0 && CollectList.SelectedItem != null && (CollectList.SelectedItem as OrderOrderDetailsViewModel).Order.orderYN == "Y" )
            {
                targetList.Add((CollectList.SelectedItem as OrderOrderDetailsViewModel).Order);
            }

            // Nothing happens without a target row or an excluded one.
            if ( targetList.Count > 0 || unpaid > 0 )
            {
                if ( MessageBoxResult.Yes == MessageBox.Show("선택한 항목들의 상태를 변경하시겠습니까?", "확인", MessageBoxButton.YesNo) )
                {
                    bool changeState = false;

                    // With excluded rows, a second prompt gives their count, and the update goes
                    // ahead only on Yes.
                    if ( unpaid > 0 )
                    {
                        if ( MessageBoxResult.Yes == MessageBox.Show(String.Format("{0}개는 주문이 없으므로 상태를 변경할 수 없습니다.\n해당 항목을 제외하고 나머지의 상태를 변경하시겠습니까?", unpaid), "확인", MessageBoxButton.YesNo) )
                        {
                            changeState = true;
                        }
                    }
                    else
                    {
                        changeState = true;
                    }

                    if ( changeState )
                    {
                        var state = "CLEANING";
                        // On success the counts and lists are reloaded; on failure
                        // OrderManager.LastError is shown.
                        if ( OrderManager.Instance.UpdateOrderStatus(state, UserManager.Instance.MemberInfo.userId, targetList) )
                        {
                            MessageBox.Show("상태 변경 성공");
                            GetSummaryDatas();
                            GetSelectedDateDatas();
                        }
                        else
                        {
                            MessageBox.Show(OrderManager.LastError);
                        }
                    }
                }
            }
        }

        #endregion

#region LIST COLUMN HEADER CLICK ACTION

        /// <summary>
        /// Maps the clicked header of the received list to the property path it sorts by; headers
        /// not listed leave field null and sort nothing.
        /// </summary>
        void ReceiveGridViewColumnHeader_Click( object sender, RoutedEventArgs e )
        {
            string field = null;
            if ( sender == RColName )
            {
                field = "Order.member.userNm";
            }
            else if ( sender == RColOrderDate )
            {
                field = "Order.frstRegistPnttm";
            }
            else if ( sender == RColPaid )
            {
                field = "Order.paid";
            }
            else if ( sender == RColAddAmount )
            {
                field = "Order.totAddpc";
            }
            else if ( sender == RColAmount )
            {
                field = "Order.totamt";
            }
            else if ( sender == RColUnpaid )
            {
                field = "Order.unpayTotamt";
            }
            else if ( sender == RColStatusDone )
            {
                field = "Order.orderSttus";
            }
            else if ( sender == RColQty )
            {
                field = "Order.orderQy";
            }
            else if ( sender == RColReceiptNo )
            {
                field = "Order.receiptNo";
            }

            if ( field == null )
            {
                return;
            }

            // Sorts ascending under the list's own key, the same key family used for saved column
            // orders.
            ListViewManager.SortGrid(ReceivedList, ListViewManager.HOME_RECEIVE_LIST, field, ListSortDirection.Ascending);
        }

        void CollectGridViewColumnHeader_Click( object sender, RoutedEventArgs e )
        {
            string field = null;
            if ( sender == CColAmount )
            {
                field = "Order.totamt";
            }
            else if ( sender == CColReqDate )
            {
                field = "Order.collectHopeDt";
            }
            else if ( sender == CColMobilePhoneNumber )
            {
                field = "Order.member.moblphonNo";
            }
            else if ( sender == CColPhoneNumber )
            {
                field = "Order.phoneNumber";
            }
            else if ( sender == CColName )
            {
                field = "Order.member.userNm";
            }
            else if ( sender == CColAddress )
            {
                // Address sorts pass all three address parts as one comma-separated string to
                // SortGrid.
                field = "Order.member.adres, Order.member.adresDetail, Order.member.adresDetail2";
            }

            if ( field == null )
            {
                return;
            }

            ListViewManager.SortGrid(CollectList, "HOME_COLLECT_LIST", field, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Same mapping for the delivery list; DColPaidSttus has a branch but sets no field, so
        /// clicking it sorts nothing.
        /// </summary>
        void DeliveryGridViewColumnHeader_Click( object sender, RoutedEventArgs e )
        {
            string field = null;
            if ( sender == DColAmount )
            {
                field = "Order.totamt";
            }
            else if ( sender == DColUnpaid )
            {
                field = "Order.unpayTotamt";
            }
            else if ( sender == DColPaidSttus )
            {
            }
            else if ( sender == DColOutDate )
            {
                field = "Order.dlvHopeDt";
            }
            else if ( sender == DColOutDateDelay )
            {
                field = "Order.dlvHopeDtDelay";
            }
            else if ( sender == DColContainer )
            {
                field = "Order.containerNo";
            }
            else if ( sender == DColReceiptNo )
            {
                field = "Order.receiptNo";
            }
            else if ( sender == DColName )
            {
                field = "Order.member.userNm";
            }
            else if ( sender == DColAddress )
            {
                field = "Order.member.adres, Order.member.adresDetail, Order.member.adresDetail2";
            }

            if ( field == null )
            {
                return;
            }

            ListViewManager.SortGrid(DeliveryList, "HOME_DELIVER_LIST", field, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Same mapping for the cleaning list bound to MemberOrderList.
        /// </summary>
        void OrderGridViewColumnHeader_Click( object sender, RoutedEventArgs e )
        {
            string field = null;
            if ( sender == OColName )
            {
                field = "Order.member.userNm";
            }
            else if ( sender == OColOrderDate )
            {
                field = "Order.frstRegistPnttm";
            }
            else if ( sender == OColAddress )
            {
                field = "Order.orderAdres";
            }
            else if ( sender == OColOutDate )
            {
                field = "Order.dlvHopeDt";
            }
            else if ( sender == OColReceiptNo )
            {
                field = "Order.receiptNo";
            }
            else if ( sender == OColQty )
            {
                field = "Order.orderQy";
            }
            if ( field == null )
            {
                return;
            }

            ListViewManager.SortGrid(MemberOrderList, "HOME_MEMBER_ORDER_LIST", field, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Same mapping for the delivered list; its sort key differs in prefix from the keys used
        /// for its columns elsewhere.
        /// </summary>
        void GridViewDoneColumnHeader_Click( object sender, RoutedEventArgs e )
        {
            string field = null;
            if ( sender == ColAmountDone )
            {
                field = "Order.totamt";
            }
            else if ( sender == ColReceiptNo )
            {
                field = "Order.receiptNo";
            }
            else if ( sender == ColAddressDone )
            {
                field = "Order.member.adres";
            }
            else if ( sender == ColUnpaid )
            {
                field = "Order.unpayTotamt";
            }
            else if ( sender == ColNameDone )
            {
                field = "Order.member.userNm";
            }
            else if ( sender == ColOutDateDone )
            {
                field = "Order.dlvHopeDt";
            }
            else if ( sender == ColQtyDone )
            {
                field = "Order.orderQy";
            }
            if ( field == null )
            {
                return;
            }

            ListViewManager.SortGrid(MemberOrderDoneList, "CLEAN_MEMBER_DONE_ORDER_LIST", field, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Same mapping for the detail list, whose rows expose OrderDetail instead of Order.
        /// </summary>
        void DetailGridViewColumnHeader_Click( object sender, RoutedEventArgs e )
        {
            string field = null;
            if ( sender == DTColStatus )
            {
                field = "OrderDetail.prdSttus";
            }
            else if ( sender == DTColQuickClean )
            {
                field = "OrderDetail.quickClean";
            }
            else if ( sender == DTColRepair )
            {
                field = "OrderDetail.repair";
            }
            else if ( sender == DTColPrdName )
            {
                field = "OrderDetail.prdNm";
            }
            else if ( sender == DTColTag )
            {
                field = "OrderDetail.tagId";
            }
            else if ( sender == DTColColor )
            {
                field = "OrderDetail.prdColor";
            }
            else if ( sender == DTColAmount )
            {
                field = "OrderDetail.prdPc";
            }
            else if ( sender == DTColAddAmount )
            {
                field = "OrderDetail.prdAddpc";
            }
            if ( field == null )
            {
                return;
            }

            ListViewManager.SortGrid(OrderDetailList, "CLEAN_MEMBER_ORDER_DETAIL_LIST", field, ListSortDirection.Ascending);
        }
#endregion

#region TIMER
        /// <summary>
        /// Refreshes the summary counts every minute; Init calls this once, and each call would add
        /// the Tick handler again.
        /// </summary>
        private void TimerStart()
        {
            Timer.Interval = TimeSpan.FromMinutes( 1 );
            Timer.Tick += Timer_Tick;

            Timer.Start();
        }

        void Timer_Tick( object sender, EventArgs e )
        {
            GetSummaryDatas();
        }        
        #endregion

        /// <summary>
        /// Stopping here ends the refreshes once the control leaves the tree.
        /// </summary>
        void UserControl_Unloaded( object sender, RoutedEventArgs e )
        {
            Timer.Stop();
        }

        /// <summary>
        /// Sends a push through PushManager with fixed arguments and shows a message when it
        /// returns false.
        /// </summary>
        private void Button_Click( object sender, RoutedEventArgs e )
        {
            //if message push fail 
            if( PushManager.Instance.SendPush("01000000000", "테스트 입니다.", PushManager.TYPE_COLLECT_DONE) == false)
            {
                MessageBox.Show("PUSH 실패");
            }
        }
        

        private void CollectRefresh_Click( object sender, RoutedEventArgs e )
        {
            GetSelectedDateDatas();
        }

        private void DeliveryRefresh_Click( object sender, RoutedEventArgs e )
        {
            GetSelectedDateDatas();
        }

#region DELIVERY ACTIONS

        /// <summary>
        /// Copies a header checkbox's state to every row of its list. The delivery and cleaning
        /// headers are exclusive branches; the detail header is tested separately, and its list
        /// must have an ItemsSource of OrderDetailViewModel, since a null one makes the loop throw.
        /// </summary>
        private void HeaderCheckBox_Click( object sender, RoutedEventArgs e )
        {
            if ( sender == DeliveryListCheckAll)
            {
                foreach ( var item in deliveryOrderItems )
                {
                    item.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
            else if(sender == CleaningListCheckAll)
            {
                foreach(var item in cleaningOrderItems)
                {
                    item.IsChecked = (sender as CheckBox).IsChecked;
                }
            }

            if(sender == DetailListCheckAll)
            {
                foreach(OrderDetailViewModel item in this.OrderDetailList.ItemsSource)
                {
                    item.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
        }

        #endregion

#region DETAIL LIST ACTIONS

        private void OrderDetailList_SelectionChanged()
        {
        }
#endregion

        /// <summary>
        /// Toggles the detail pane from its current visibility, not from the button's checked
        /// state.
        /// </summary>
        private void PopDetail_Click(object sender, RoutedEventArgs e)
        {
            if( DetailListArea.Visibility == Visibility.Visible )
            {
                HideOrderDetailView();
            }
            else
            {
                ShowOrderDetailView();
            }
        }

        /// <summary>
        /// Records the row chosen in any order list and shows its details. A null selection, which
        /// DeselectAllLists causes in the other lists, returns early, so clearing those lists does
        /// not replace the selection just made.
        /// </summary>
        private void OrderList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if( sender == ReceivedList )
            {
                if( ReceivedList.SelectedItem == null )
                {
                    return;
                }
                selectedOrder = ReceivedList.SelectedItem as OrderOrderDetailsViewModel;
                currentFocusedListView = ReceivedList;
                DeselectAllLists(ReceivedList);
            }
            else if( sender == CollectList )
            {
                if( CollectList.SelectedItem == null )
                {
                    return;
                }
                selectedOrder = CollectList.SelectedItem as OrderOrderDetailsViewModel;
                currentFocusedListView = CollectList;
                DeselectAllLists(CollectList);
            }
            else if( sender == DeliveryList )
            {
                if( DeliveryList.SelectedItem == null )
                {
                    return;
                }
                selectedOrder = DeliveryList.SelectedItem as OrderOrderDetailsViewModel;
                currentFocusedListView = DeliveryList;
                DeselectAllLists(DeliveryList);
            }
            else if( sender == MemberOrderDoneList )
            {
                if( MemberOrderDoneList.SelectedItem == null )
                {
                    return;
                }
                selectedOrder = MemberOrderDoneList.SelectedItem as OrderOrderDetailsViewModel;
                currentFocusedListView = MemberOrderDoneList;
                DeselectAllLists(MemberOrderDoneList);
            }
            else if( sender == MemberOrderList )
            {
                if( MemberOrderList.SelectedItem == null )
                {
                    return;
                }
                selectedOrder = MemberOrderList.SelectedItem as OrderOrderDetailsViewModel;
                currentFocusedListView = MemberOrderList;
                DeselectAllLists(MemberOrderList);
            }

            // A sender not matched above leaves selectedOrder as it was, which then must be
            // non-null here.
            ShowOrderDetail(selectedOrder);
        }

        /// <summary>
        /// Resets the shared bottom area before each tab action shows its own buttons: clears the
        /// detail list and hides every bottom button and the radio group.
        /// </summary>
        private void InitTabAction()
        {
            OrderDetailList.ItemsSource = null;
            for( int i = 0; i < HomeBottomButtonList.Count(); ++i )
            {
                HomeBottomButtonList.ElementAt(i).Visibility = Visibility.Collapsed;
            }

            HomeBottomRadioArea.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Unselects every detail-capable list except the one given; each unselect raises
        /// OrderList_SelectionChanged with a null selection, which returns early.
        /// </summary>
        private void DeselectAllLists(ListView listivew)
        {
            for( int i = 0; i < listViewWithDetailList.Count; ++i )
            {
                if( listViewWithDetailList.ElementAt(i) != listivew )
                {
                    listViewWithDetailList.ElementAt(i).UnselectAll();
                }
            }
        }

        /// <summary>
        /// Builds a view model per order detail and shows them in the detail list. orderDetails
        /// must be non-null. Every row starts checked, gets a memo flag when either memo is
        /// non-empty, and gets delete, memo and picture actions bound to this control.
        /// </summary>
        private void ShowOrderDetail(OrderOrderDetailsViewModel selectedOrder)
        {
            var orderDetails = selectedOrder.Order.orderDetails;
            var orderDetailVMs = new List<OrderDetailViewModel>();

            foreach(var item in orderDetails)
            {

                var detailViewmodel = new OrderDetailViewModel
                {
                    OrderDetail = item
                };

                if(!String.IsNullOrEmpty(detailViewmodel.OrderDetail.storeMemo) || !String.IsNullOrEmpty(detailViewmodel.OrderDetail.userMemo))
                {
                    detailViewmodel.OrderDetail.hasMemo = true;
                }

                detailViewmodel.IsChecked = true;
                detailViewmodel.SetHasPicture();
                detailViewmodel.SetDeleteAction(DeleteOrderDetailMe);
                detailViewmodel.SetShowMemo(ShowMemo);
                detailViewmodel.SetShowPicture(ShowPicture);

                orderDetailVMs.Add(detailViewmodel);

            }
            OrderDetailList.ItemsSource = orderDetailVMs;
        }

        /// <summary>
        /// Deletes a detail only when its prdSttus is "WAIT" and the user confirms; the list is not
        /// reloaded here.
        /// </summary>
        private void DeleteOrderDetailMe(OrderDetailViewModel orderDetail)
        {
            if( orderDetail.OrderDetail.prdSttus == "WAIT" )
            {
                if( MessageBoxResult.Yes == MessageBox.Show("선택한 세부 주문을 삭제하시겠습니까?", "확인", MessageBoxButton.YesNo) )
                {
                    // The parent order is the one whose details are shown (selectedOrder), whichever
                    // list showed them.
                    if( OrderManager.Instance.DeleteOrderDetail(selectedOrder.Order.agencyId, selectedOrder.Order.sn, orderDetail.OrderDetail) )
                    {
                        MessageBox.Show("삭제 성공");
                    }
                    else
                    {
                        MessageBox.Show("삭제 실패");
                    }
                }
            }
            else
            {
                MessageBox.Show("대기 상태만 삭제가 가능합니다.");
            }
        }

        private void ShowMemo(OrderDetailViewModel orderDetail)
        {
            var popup = new SetMemoPopup(orderDetail.OrderDetail);
            popup.Owner = Window.GetWindow(this);
            var result = popup.ShowDialog();

            //변경된 사항이 있다면 이것만 변경해 준다.
            if( result == true )
            {
                // The memo icon is set only when the server update succeeds.
                if( OrderManager.Instance.UpdateOrderDetailStoreMemo(orderDetail.OrderDetail.idx, orderDetail.OrderDetail.storeMemo) )
                {
                    orderDetail.OrderDetail.hasMemo = true;
                }
            }
        }
        private void ShowPicture(OrderDetailViewModel orderDetail)
        {
            var popup = new ShowPicturePopup(orderDetail.OrderDetail);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();
        }

        /// <summary>
        /// The bottom refresh reloads the selected tab for the calendar date.
        /// </summary>
        private void HomeBottomRefreshList_Click(object sender, RoutedEventArgs e)
        {
            GetSelectedDateDatas();
        }

        private void HomeBottomDeliveryConfirm_Click(object sender, RoutedEventArgs e)
        {
            ChangeSatus("DELIVERTYDONE");
        }

        private void HomeBottomCleaningDone_Click(object sender, RoutedEventArgs e)
        {
            ChangeSatus("CLEANINGDONE");
        }

        /// <summary>
        /// Changes the state of the checked rows of the list in focus. For "DELIVERTYDONE", rows
        /// with unpayTotamt above zero (null counts as 0) are left out: checked rows A with 0 and B
        /// with 5000 send only A. If no row remains, nothing is asked or shown.
        /// </summary>
        private void ChangeSatus( string orderStatus )
        {
            var targetList = new List<OrderOrderDetailsVO>();
            var targetOrderList = new List<OrderOrderDetailsViewModel>();

            bool hasUnPaid = false;
            var hasUnPaidOrderList = new List<OrderOrderDetailsViewModel>();
            // currentFocusedListView must be set and hold OrderOrderDetailsViewModel rows; the
            // cleaning and delivery tabs that show these buttons set it.
            foreach ( OrderOrderDetailsViewModel item in currentFocusedListView.ItemsSource )
            {
                if ( item.IsChecked == true )
                {
                    if ( orderStatus == "DELIVERTYDONE" )
                    {
                        if ( (item.Order.unpayTotamt ?? 0) > 0 )
                        {
                            if ( !hasUnPaid )
                            {
                                hasUnPaid = true;
                            }
                            hasUnPaidOrderList.Add(item);
                            continue;
                        }
                    }
                    targetOrderList.Add(item);
                    targetList.Add(item.Order);
                }
            }

            if ( targetList.Count == 0 )
                return;
            
            if(MessageBoxResult.Yes == MessageBox.Show("선택한 주문들의 상태를 변경하시겠습니까?", "확인", MessageBoxButton.YesNo))
            {
                bool keepLoop = true;
                // With rows left out for unpaid amounts, a second prompt asks to go on with the
                // rest; No cancels the whole change.
                if ( hasUnPaid )
                {
                    if ( MessageBoxResult.Yes != MessageBox.Show("선택한 항목중에는 지불이 완료되지 않은 주문이 있습니다.\n해당 주문은 출고완료 상태로 변경할 수 없습니다.\n지불이 완료 된 주문만 출고완료로 변경하겠습니까?\n'아니요'를 선택하면 상태변경 작업을 취소합니다.", "확인", MessageBoxButton.YesNo) )
                    {
                        keepLoop = false;
                    }
                }

                if ( keepLoop )
                {
                    // On success the counts and lists are reloaded; on failure
                    // OrderManager.LastError is shown.
                    if ( OrderManager.Instance.UpdateOrderStatus(orderStatus, UserManager.Instance.MemberInfo.userId, targetList) )
                    {
                        GetSummaryDatas();
                        GetSelectedDateDatas();
                    }
                    else
                    {
                        MessageBox.Show(OrderManager.LastError);
                    }
                }
            }
        }


        private void HomeBottomWriteMemo_Click(object sender, RoutedEventArgs e)
        {
        }

        private void HomeBottomMemoDelete_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Removes each given row from the collection; each Remove raises its own change
        /// notification.
        /// </summary>
        void ObservCollectionRemove( ObservableCollection<OrderOrderDetailsViewModel> targetList, List<OrderOrderDetailsViewModel> listToAdd )
        {
            foreach ( var item in listToAdd )
            {
                targetList.Remove(item);
            }
        }

        /// <summary>
        /// Appends each given row in order, raising one notification per row.
        /// </summary>
        void ObservCollectionAddRange( ObservableCollection<OrderOrderDetailsViewModel> targetList, List<OrderOrderDetailsViewModel> listToAdd )
        {
            foreach ( var item in listToAdd )
            {
                targetList.Add(item);
            }
        }


        /// <summary>
        /// Checking any period radio reloads the cleaning list for that period; the handler is
        /// attached after the default is set in SetUpComponentList.
        /// </summary>
        private void HomeBottomRadio_Check(object sender, RoutedEventArgs e)
        {
            RefreshCleaningTab();
        }




        /// <summary>
        /// Collects a non-member's details; when the dialog returns true and asks for an order,
        /// order entry opens with the DummyMemberVO it built.
        /// </summary>
        private void NonMemberOrderButton_Click(object sender, RoutedEventArgs e)
        {
            var popup = new SetNonMemberInfoPopup();
            popup.Owner = Window.GetWindow(this);
            bool? ret = popup.ShowDialog();

            if (ret == true && popup.addOrder)
            {
                this.ShowAddOrderPopup(popup.dmVo);
            }
        }

        #region TAB CHANGED ACTION

        /// <summary>
        /// 달력 표출
        /// </summary>
        private void ShowCalendar()
        {
            // Opens a 320-wide calendar column and shifts the tab headers by the same amount; the
            // empty catch ignores any failure, such as no window yet or a DataContext that is not
            // a MainViewModel.
            try
            {
                this.CalendarArea.Width = new GridLength(320);
                (Window.GetWindow(this).DataContext as MainViewModel).TabHeaderMargin = new Thickness(-310, 0, 310, 0);
            }
            catch { }
        }

        /// <summary>
        /// 달력 숨김
        /// </summary>
        private void HideCalendar()
        {
            // Closes the calendar column and moves the tab headers back; failures are ignored as
            // in ShowCalendar.
            try
            {
                this.CalendarArea.Width = new GridLength(0);
                (Window.GetWindow(this).DataContext as MainViewModel).TabHeaderMargin = new Thickness(10, 0, -10, 0);
            }
            catch { }
        }
        
        /// <summary>
        /// Loads the received orders for the calendar date into receiveOrderItems after the usual
        /// 500 ms wait; the date is sent as yyyy-MM-dd.
        /// </summary>
        private async void RefreshReceivedTab()
        {
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(500);

                synchronizationContext.Post(o =>
                {
                    var dataSource = OrderManager.Instance.FindMemberOrderForReceiveByDate(
                       UserManager.Instance.MemberInfo.agencyId,
                       CalendarDate.SelectedDate.Value.ToString("yyyy-MM-dd"));

                    ShowHomeListTargets(dataSource, receiveOrderItems);
                    ShowHideLoadingPanel(false);
                }, null);
            });
        }

        /// <summary>
        /// Set at the end of Init; ReceivedTab_Selected does nothing until then, so the selection
        /// raised while the XAML loads cannot run a tab action early.
        /// </summary>
        bool isInitialized = false;
        /// <summary>
        /// Sets up the received tab: resets the bottom area, focuses ReceivedList, hides the detail
        /// checkbox column and the detail pane, opens the calendar and loads the list.
        /// </summary>
        private async void DoReceivedTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    InitTabAction();
                    currentFocusedListView = ReceivedList;


                    DetailListExpandButton.Visibility = Visibility.Visible;
                    // Width 0 together with the collapsed header hides the detail checkbox column
                    // on this tab.
                    DetailCheckBox.Width = 0;
                    (DetailCheckBox.Header as GridViewColumnHeader).Visibility = Visibility.Collapsed;

                    PopDetailListButton.IsChecked = false;
                    HideOrderDetailView();

                    ShowCalendar();

                    RefreshReceivedTab();
                }, null);
            });
        }

        private async void ReceivedTab_Selected(object sender, RoutedEventArgs e)
        {
            if (!isInitialized)
            {
                return;
            }

            // DoReceivedTabAction is started from a pool thread here; it only posts, so its work
            // still runs on the captured context.
            await Task.Run(() =>
            {
                DoReceivedTabAction();
            });
        }


        /// <summary>
        /// Loads the collect requests for the calendar date into collectOrderItems.
        /// </summary>
        private async void RefreshCollectTab()
        {
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(500);

                synchronizationContext.Post(o =>
                {
                    var dataSource = OrderManager.Instance.FindMemberOrderForCollectByDate(UserManager.Instance.MemberInfo.agencyId,
                        CalendarDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
                    ShowHomeListTargets(dataSource, collectOrderItems);
                    ShowHideLoadingPanel(false);
                }, null);
            });
        }

        /// <summary>
        /// Sets up the collect tab with the refresh and collect-done buttons and loads its list.
        /// </summary>
        private async void DoCollectTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    InitTabAction();
                    currentFocusedListView = CollectList;

                    HomeBottomRefreshList.Visibility = Visibility.Visible;
                    HomeBottomCollectDone.Visibility = Visibility.Visible;


                    DetailListExpandButton.Visibility = Visibility.Visible;
                    DetailCheckBox.Width = 0;
                    (DetailCheckBox.Header as GridViewColumnHeader).Visibility = Visibility.Collapsed;

                    PopDetailListButton.IsChecked = false;
                    HideOrderDetailView();

                    ShowCalendar();

                    RefreshCollectTab();
                }, null);
            });
        }

        /// <summary>
        /// Unlike ReceivedTab_Selected this does not check isInitialized.
        /// </summary>
        private async void CollectTab_Selected(object sender, RoutedEventArgs e)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    DoCollectTabAction();
                }, null);
            });
        }


        /// <summary>
        /// Loads the deliveries for the calendar date into deliveryOrderItems.
        /// </summary>
        private async void RefreshDeliveryTab()
        {
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(500);

                synchronizationContext.Post(o =>
                {
                    var dataSource = OrderManager.Instance.FindMemberOrderForDeliveryByDate(UserManager.Instance.MemberInfo.agencyId,
                        CalendarDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
                    ShowHomeListTargets(dataSource, deliveryOrderItems);
                    ShowHideLoadingPanel(false);
                }, null);
            });
        }

        /// <summary>
        /// Sets up the delivery tab with the delivery-confirm and refresh buttons and loads its
        /// list.
        /// </summary>
        private async void DoDeliveryTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    InitTabAction();
                    currentFocusedListView = DeliveryList;

                    HomeBottomDeliveryConfirm.Visibility = Visibility.Visible;
                    HomeBottomRefreshList.Visibility = Visibility.Visible;


                    DetailListExpandButton.Visibility = Visibility.Visible;
                    PopDetailListButton.IsChecked = false;
                    DetailCheckBox.Width = 0;
                    (DetailCheckBox.Header as GridViewColumnHeader).Visibility = Visibility.Collapsed;

                    HideOrderDetailView();

                    ShowCalendar();

                    RefreshDeliveryTab();
                }, null);
            });
        }

        private async void DeliveryTab_Selected(object sender, RoutedEventArgs e)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    DoDeliveryTabAction();
                }, null);
            });
        }


        /// <summary>
        /// Loads the delivered orders for the calendar date into cleaningDoneOrderItems, which
        /// backs MemberOrderDoneList.
        /// </summary>
        private async void RefreshOutOrderTab()
        {
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(500);

                synchronizationContext.Post(o =>
                {
                    var dataSource = OrderManager.Instance.FindMemberOrderForDeliveryDoneByDate(UserManager.Instance.MemberInfo.agencyId,
                        CalendarDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
                    ShowHomeListTargets(dataSource, cleaningDoneOrderItems);
                    ShowHideLoadingPanel(false);
                }, null);
            });
        }

        /// <summary>
        /// Sets up the delivered tab; it shows no bottom buttons.
        /// </summary>
        private async void DoOutOrderTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    InitTabAction();
                    currentFocusedListView = MemberOrderDoneList;

                    DetailListExpandButton.Visibility = Visibility.Visible;
                    DetailCheckBox.Width = 0;
                    (DetailCheckBox.Header as GridViewColumnHeader).Visibility = Visibility.Collapsed;

                    PopDetailListButton.IsChecked = false;
                    HideOrderDetailView();

                    ShowCalendar();

                    RefreshOutOrderTab();
                }, null);
            });
        }

        private async void OutOrderTab_Selected(object sender, RoutedEventArgs e)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    DoOutOrderTabAction();
                }, null);
            });
        }


        /// <summary>
        /// Maps the checked radio to a period number for GetCleaningOrderList: total gives 0, then
        /// 24, 48 and 72 give 1, 2 and 3. With none checked nothing loads and the loading panel
        /// stays up.
        /// </summary>
        private async void RefreshCleaningTab()
        {
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(500);

                synchronizationContext.Post(o =>
                {
                    if (BottomRadioTotal.IsChecked == true)
                    {
                        GetCleaningOrderList(0);
                    }
                    else if (BottomRadio24.IsChecked == true)
                    {
                        GetCleaningOrderList(1);
                    }
                    else if (BottomRadio48.IsChecked == true)
                    {
                        GetCleaningOrderList(2);
                    }
                    else if (BottomRadio72.IsChecked == true)
                    {
                        GetCleaningOrderList(3);
                    }
                }, null);
            });
        }

        /// <summary>
        /// Sets up the cleaning tab: shows the cleaning-done button and the period radios, hides
        /// the calendar, since this list is not filtered by date, and loads the list.
        /// </summary>
        private async void DoCleaningTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    InitTabAction();
                    currentFocusedListView = MemberOrderList;

                    HomeBottomCleaningDone.Visibility = Visibility.Visible;
                    HomeBottomMemoDelete.Visibility = Visibility.Collapsed;
                    HomeBottomRadioArea.Visibility = Visibility.Visible;
                    DetailListExpandButton.Visibility = Visibility.Visible;

                    DetailCheckBox.Width = 0;
                    (DetailCheckBox.Header as GridViewColumnHeader).Visibility = Visibility.Collapsed;

                    PopDetailListButton.IsChecked = false;
                    HideOrderDetailView();
                    HideCalendar();
                    RefreshCleaningTab();
                }, null);
            });
        }

        private async void CleaningTab_Selected(object sender, RoutedEventArgs e)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    DoCleaningTabAction();
                }, null);
            });
        }







        /// <summary>
        /// Only waits and hides the loading panel; no memo data is loaded.
        /// </summary>
        private async void RefreshMemoCalendarTab()
        {
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(500);

                synchronizationContext.Post(o =>
                {
                    ShowHideLoadingPanel(false);
                }, null);
            });
        }

        /// <summary>
        /// Sets up the memo tab: focuses MemoList, hides the detail toggle, the detail pane and the
        /// calendar.
        /// </summary>
        private async void DoMemoCalendarTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    InitTabAction();
                    currentFocusedListView = MemoList;

                    DetailListExpandButton.Visibility = Visibility.Collapsed;
                    HideOrderDetailView();
                    HideCalendar();
                    RefreshMemoCalendarTab();
                }, null);
            });
        }

        private async void MemoCalendarTab_Selected(object sender, RoutedEventArgs e)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    DoMemoCalendarTabAction();
                }, null);
            });
        }



        



        /// <summary>
        /// Reloads the notice count, rebuilds the page buttons from page 1 and loads that page.
        /// </summary>
        private async void RefreshNoticeTab()
        {
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(500);

                synchronizationContext.Post(o =>
                {
                    GetNotice();
                    ShowHideLoadingPanel(false);
                }, null);
            });
        }

        /// <summary>
        /// Sets up the notice tab without the detail pane or calendar.
        /// </summary>
        private async void DoNoticeTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    InitTabAction();
                    currentFocusedListView = NoticeList;

                    DetailListExpandButton.Visibility = Visibility.Collapsed;
                    HideOrderDetailView();
                    HideCalendar();
                    RefreshNoticeTab();
                }, null);
            });
        }

        private async void NoticeTab_Selected(object sender, RoutedEventArgs e)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    DoNoticeTabAction();
                }, null);
            });
        }


        /// <summary>
        /// Loads the day's state for the calendar date into the status view and then the day, week,
        /// month and year comparisons. With no record, an empty AgencyStateVO carrying only the
        /// date is bound, so the view still shows the date.
        /// </summary>
        private async void RefreshStatisticsTab()
        {
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(500);

                synchronizationContext.Post(o =>
                {
                    nowDate = StatisticsManager.Instance.GetNowDateState(UserManager.Instance.MemberInfo.agencyId, CalendarDate.SelectedDate.Value.ToString("yyyy-MM-dd"));
                    if (nowDate != null)
                    {
                        // The net income shown is the pay amount as returned.
                        nowDate.netIncomeAmount = nowDate.payAmount;
                        HomeStatusViewControl.nowDateGrid.DataContext = nowDate;

                    }
                    else
                    {
                        nowDate = new AgencyStateVO();
                        nowDate.stateDate = CalendarDate.SelectedDate.Value;
                        HomeStatusViewControl.nowDateGrid.DataContext = nowDate;
                    }

                    SearchStateDate(CalendarDate.SelectedDate.Value);
                    ShowHideLoadingPanel(false);
                }, null);
            });
        }

        /// <summary>
        /// Sets up the statistics tab; currentFocusedListView is set to null because this tab has
        /// no order list for the bottom actions.
        /// </summary>
        private async void DoStatisticsTabAction()
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    InitTabAction();
                    currentFocusedListView = null;

                    DetailListExpandButton.Visibility = Visibility.Collapsed;
                    HideOrderDetailView();

                    ShowCalendar();

                    RefreshStatisticsTab();
                }, null);
            });
        }

        private async void StatisticsTab_Selected(object sender, RoutedEventArgs e)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    DoStatisticsTabAction();
                }, null);
            });
        }

        /// <summary>
        /// Reloads the day's received and delivered counters through GetStateDate;
        /// GetSelectedDateDatas runs this after every tab refresh.
        /// </summary>
        private async void RefreshDateOrderCount()
        {
            ShowHideLoadingPanel(true);
            await Task.Run(async () =>
            {
                await Task.Delay(500);

                synchronizationContext.Post(o =>
                {
                    GetStateDate(CalendarDate.SelectedDate.Value);
                    ShowHideLoadingPanel(false);
                }, null);
            });
        }

#endregion

#region HOME LIST ACTION

        /// <summary>
        /// Refills one order collection from members' orders and updates the matching counter on
        /// the MainViewModel. The counter is set to 0 first, so an empty or null result leaves it
        /// at 0, and at the end it is set to the number of rows added.
        /// </summary>
        private async void ShowHomeListTargets( List<MemberOrdersVO> memberOrders, ObservableCollection<OrderOrderDetailsViewModel> target )
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    target.Clear();

                    // Collections are told apart by reference; cleaningDoneOrderItems has no
                    // counter.
                    if ( target == receiveOrderItems)
                    {
                        (Window.GetWindow(this).DataContext as MainViewModel).ReceiveCount = 0;
                    }
                    else if ( target == collectOrderItems)
                    {
                        (Window.GetWindow(this).DataContext as MainViewModel).CollectWaitCount = 0;
                    }
                    else if ( target == deliveryOrderItems)
                    {
                        (Window.GetWindow(this).DataContext as MainViewModel).DeliveryCount = 0;
                    }

                    if( memberOrders == null || memberOrders.Count == 0 )
                    {
                        return;
                    }

                    var result = memberOrders;
                    foreach ( var member in result )
                    {
                        if ( member.orders == null )
                        {
                            // A member with null orders ends the whole rebuild at this point,
                            // keeping the rows added so far, the counter at 0 and the loading
                            // panel unchanged.
                            return;
                        }

                        foreach ( var item in member.orders )
                        {
                            var vm = new OrderOrderDetailsViewModel();
                            vm.IsChecked = false;
                            vm.Order = item;

                            vm.SetShowMemoAction(ShowMemo);

                            if ( vm.Order.collectHopeDt != null )
                            {
                                // Delay is the calendar date minus the hope date in whole days:
                                // calendar on the 10th and collect hope on the 8th give 2; a later
                                // hope date gives a negative number.
                                var diff = CalendarDate.SelectedDate.Value.Subtract(vm.Order.collectHopeDt.Value);
                                vm.Order.collectHopeDtDelay = (int)diff.TotalDays;
                            }

                            // Each row carries callbacks to this control's handlers, so its
                            // buttons open the popups defined above.
                            vm.SetOrder(SetOrder);

                            if ( vm.Order.dlvHopeDt != null )
                            {
                                var diff = CalendarDate.SelectedDate.Value.Subtract(vm.Order.dlvHopeDt.Value);
                                vm.Order.dlvHopeDtDelay = (int)diff.TotalDays;
                            }

                            vm.SetOutDate(SetOutDate);
                            vm.SetPay(SetPay);
                            vm.SetShowAction(SetShow);
                            vm.SetDeleteAction(CollectItemDelete);

                            // Memo and picture flags are set only to true here, from non-blank
                            // memo or photo fields.
                            if ( String.IsNullOrWhiteSpace(vm.Order.userMemo) == false || String.IsNullOrWhiteSpace(vm.Order.storeMemo) == false )
                            {
                                vm.Order.hasMemo = true;
                            }

                            if ( String.IsNullOrWhiteSpace(vm.Order.userPhoto1) == false || String.IsNullOrWhiteSpace(vm.Order.userPhoto2) == false )
                            {
                                vm.Order.hasPicture = true;
                            }

                            target.Add(vm);
                        }
                    }

                    if( target == receiveOrderItems )
                    {
                        (Window.GetWindow(this).DataContext as MainViewModel).ReceiveCount = target.Count;
                    }
                    else if( target == collectOrderItems )
                    {
                        (Window.GetWindow(this).DataContext as MainViewModel).CollectWaitCount = target.Count;
                    }
                    else if( target == deliveryOrderItems )
                    {
                        (Window.GetWindow(this).DataContext as MainViewModel).DeliveryCount = target.Count;
                    }

                    ShowHideLoadingPanel(false);
                }, null);
            });
        }

        /// <summary>
        /// Loads orders in cleaning for the period number from RefreshCleaningTab and rebuilds
        /// cleaningOrderItems. Rows start checked for periods 1 to 3 and unchecked for 0, so a
        /// period filter is ready for cleaning-done at once. The result must be non-null for the
        /// loop.
        /// </summary>
        private async void GetCleaningOrderList( int day )
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    // Cleared first so the detail list cannot keep showing an order from the
                    // previous list.
                    OrderDetailList.ItemsSource = null;

                    var result = OrderManager.Instance.FindOrderForCleaning(UserManager.Instance.MemberInfo.agencyId, day);

                    cleaningOrderItems.Clear();

                    foreach ( var item in result )
                    {
                        var vm = new OrderOrderDetailsViewModel();
                        vm.Order = item;
                        vm.IsChecked = day > 0;
                        if ( String.IsNullOrWhiteSpace(vm.Order.userMemo) == false || String.IsNullOrWhiteSpace(vm.Order.storeMemo) == false )
                        {
                            vm.Order.hasMemo = true;
                        }
                        if ( String.IsNullOrWhiteSpace(vm.Order.userPhoto1) == false || String.IsNullOrWhiteSpace(vm.Order.userPhoto2) == false )
                        {
                            vm.Order.hasPicture = true;
                        }
                        vm.SetShowMemoAction(ShowMemo);
                        vm.SetOutDate(SetOutDate);

                        cleaningOrderItems.Add(vm);
                    }
                    ShowHideLoadingPanel(false);
                }, null);
            });
        }

#endregion

        void PendingListButton_Click( object sender, RoutedEventArgs e )
        {
            OpenPendingList();
        }

        /// <summary>
        /// With several held orders, a chooser picks one; with exactly one, it is taken directly;
        /// with none, a message is shown. The chosen dialog is removed from the pending list before
        /// it is shown modally.
        /// </summary>
        private void OpenPendingList()
        {
            if ( OrderManager.Instance.PendingOrders.Count > 0 )
            {
                if ( OrderManager.Instance.PendingOrders.Count > 1 )
                {
                    var listDialog = new SelectPendingOrderPopup();
                    listDialog.Owner = Window.GetWindow(this);
                    var dialogResult = listDialog.ShowDialog();

                    if ( dialogResult == true )
                    {
                        var detailDialog = listDialog.SelectedPopup;
                        OrderManager.Instance.RemovePendingOrder(detailDialog);
                        detailDialog.ShowDialog();
                    }
                }
                else
                {
                    //단 하나 밖에 없다.
                    var detailDialog = OrderManager.Instance.PendingOrders[0];
                    OrderManager.Instance.RemovePendingOrder(detailDialog);
                    detailDialog.ShowDialog();
                }
            }
            else
            {
                MessageBox.Show("보류된 주문이 없습니다.");
            }
        }

        private void StatisticsGridShowHideButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void AddCustomerButton_Click(object sender, RoutedEventArgs e)
        {
            ShowAddMemberPopup();
        }

        private void AddOrderButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void CollectButton_Click(object sender, RoutedEventArgs e)
        {
            ShowCollectCall();
        }
#region STATISTICS
        /// <summary>
        /// Queues the day's counters for the date; the work runs later on the captured context.
        /// </summary>
        private void GetStateDate(DateTime selectedDate)
        {
            GetStateDateAsync(selectedDate);
        }

        /// <summary>
        /// Writes the day's orderCount to ReceiveCount and deliveryCount to CleaningDoneCount, or 0
        /// to both when no statistics exist. ShowHomeListTargets also writes ReceiveCount, so
        /// whichever posted write runs last stands.
        /// </summary>
        private async void GetStateDateAsync(DateTime selectedDate)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    AgencyStateVO asvo = new AgencyStateVO();
                    asvo.agencyId = UserManager.Instance.MemberInfo.agencyId;
                    asvo.stateDate = selectedDate;
                    var dayStatistics = StatisticsManager.Instance.GetAgencyDateStatistics(asvo);

                    if (dayStatistics != null)
                    {
                        (Window.GetWindow(this).DataContext as MainViewModel).ReceiveCount = dayStatistics.orderCount;
                        (Window.GetWindow(this).DataContext as MainViewModel).CleaningDoneCount = dayStatistics.deliveryCount;
                    }
                    else
                    {
                        (Window.GetWindow(this).DataContext as MainViewModel).ReceiveCount = 0;
                        (Window.GetWindow(this).DataContext as MainViewModel).CleaningDoneCount = 0;
                    }
                }, null);
            });
        }

        private void SearchStateDate(DateTime selectedDate)
        {
            SearchStateDateAsync(selectedDate);
        }

        /// <summary>
        /// Previous day, month and year used by SearchStateDateAsync for the comparison columns;
        /// kept as fields between calls.
        /// </summary>
        private int preDay;
        private int preMonth;
        private int preYear;

        /// <summary>
        /// Builds the day, week, month and year comparisons from one year of daily records and
        /// binds them to the status view. New Info objects are made first so sums from an earlier
        /// date do not carry over.
        /// </summary>
        private async void SearchStateDateAsync(DateTime selectedDate)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    HomeStatusViewControl.dayInfo = new Info();
                    HomeStatusViewControl.weekInfo = new Info();
                    HomeStatusViewControl.monthInfo = new Info();
                    HomeStatusViewControl.yearInfo = new Info();


                    // The selected year's records hold that year's days and the year before's, so
                    // January's previous month (December) and previous-year totals are found.
                    DateStates = StatisticsManager.Instance.GetAgencyDateStatisticsList(UserManager.Instance.MemberInfo.agencyId, selectedDate.ToString("yyyy"));

                    // On the 1st, the previous day is the last day of the previous month:
                    // 2024-03-01 gives preDay 29, preMonth 2 and preYear 2023; 2024-01-01 gives
                    // preDay 31, preMonth 12 and preYear 2023.
                    if (selectedDate.Day == 1)
                    {
                        preDay = DateTime.DaysInMonth(selectedDate.AddMonths(-1).Year, selectedDate.AddMonths(-1).Month);
                        if (selectedDate.Month == 1)
                        {
                            preMonth = 12;
                            preYear = selectedDate.Year - 1;
                        }
                        else
                        {
                            preMonth = selectedDate.Month - 1;
                            preYear = selectedDate.Year - 1;
                        }
                    }
                    else
                    {
                        // Any other day steps back one: 2024-03-15 gives preDay 14, preMonth 2 and
                        // preYear 2023.
                        preDay = selectedDate.Day - 1;
                        // The month before; January gives 12 (December of the year before).
                        preMonth = selectedDate.AddMonths(-1).Month;
                        preYear = selectedDate.Year - 1;
                    }

                    HomeStatusViewControl.monthInfo.NowDate = selectedDate.ToString("MM");
                    // Pads to two digits to match the "MM" format of NowDate: month 2 becomes
                    // "02".
                    if (preMonth <= 9)
                    {
                        HomeStatusViewControl.monthInfo.PreDate = "0" + preMonth;
                    }
                    else
                    {
                        HomeStatusViewControl.monthInfo.PreDate = "" + preMonth;
                    }

                    HomeStatusViewControl.dayInfo.NowDate = selectedDate.ToString("dd");
                    HomeStatusViewControl.dayInfo.PreDate = "" + preDay;
                    // Pads the previous day the same way: 9 becomes "09", 14 stays "14".
                    if (preDay <= 9)
                    {
                        HomeStatusViewControl.dayInfo.PreDate = "0" + preDay;
                    }
                    else
                    {
                        HomeStatusViewControl.dayInfo.PreDate = "" + preDay;
                    }
                    HomeStatusViewControl.yearInfo.NowDate = selectedDate.ToString("yyyy");
                    HomeStatusViewControl.yearInfo.PreDate = "" + preYear;

                    // Midnight of the selected date, so the week bounds below are whole days.
                    DateTime nowToDateTime = new DateTime(selectedDate.Year, selectedDate.Month, selectedDate.Day, 0, 0, 0);
                    // DayOfWeek counts Sunday = 0, so it is shifted to count from Monday; the start is
                    // this week's Monday and the end is the following Monday at 00:00, which is left
                    // out. For example, on Wednesday the 10th the range runs from the 8th up to the
                    // 15th, shown as "08 ~ 14". A Sunday ends the week that began six days before.
                    DateTime nowToStartDateTime = nowToDateTime.AddDays(-((Convert.ToInt32(selectedDate.DayOfWeek) + 6) % 7));
                    DateTime nowToEndDateTime = nowToStartDateTime.AddDays(7);
                    DateTime preToStartDateTime = nowToStartDateTime.AddDays(-7);
                    DateTime preToEndDateTime = nowToStartDateTime;


                    HomeStatusViewControl.weekInfo.WeekYear  = selectedDate.ToString("yyyy");
                    HomeStatusViewControl.weekInfo.NowDate = nowToStartDateTime.ToString("MM-dd") + " ~ " + nowToEndDateTime.AddDays(-1).ToString("MM-dd");
                    HomeStatusViewControl.weekInfo.PreDate = preToStartDateTime.ToString("MM-dd") + " ~ " + preToEndDateTime.AddDays(-1).ToString("MM-dd");

                    // One pass over the records adds each into every range it falls in; a single
                    // day can count toward the week, month and year at once.
                    foreach (AgencyStateVO asvo in DateStates)
                    {
                        //이번주 비교
                        if (asvo.stateDate >= nowToStartDateTime && asvo.stateDate < nowToEndDateTime)
                        {
                            HomeStatusViewControl.weekInfo.OrderCount += asvo.orderCount;
                            HomeStatusViewControl.weekInfo.PickupCount += asvo.pickupCount;
                            HomeStatusViewControl.weekInfo.DeliveryCount += asvo.deliveryCount;
                            HomeStatusViewControl.weekInfo.PayAmount += asvo.payAmount;
                        }

                        //전주 비교
                        if (asvo.stateDate >= preToStartDateTime && asvo.stateDate < preToEndDateTime)
                        {
                            HomeStatusViewControl.weekInfo.PreOrderCount += asvo.orderCount;
                            HomeStatusViewControl.weekInfo.PrePickupCount += asvo.pickupCount;
                            HomeStatusViewControl.weekInfo.PreDeliveryCount += asvo.deliveryCount;
                            HomeStatusViewControl.weekInfo.PrePayAmount += asvo.payAmount;
                        }

                        //일별 비교
                        if (asvo.stateDate.ToString("yyyy-MM-dd").Equals(selectedDate.ToString("yyyy-MM-dd")))
                        {
                            HomeStatusViewControl.dayInfo.OrderCount = asvo.orderCount;
                            HomeStatusViewControl.dayInfo.PickupCount = asvo.pickupCount;
                            HomeStatusViewControl.dayInfo.DeliveryCount = asvo.deliveryCount;
                            HomeStatusViewControl.dayInfo.PayAmount = asvo.payAmount;
                        }
                        // The previous-day figures come from a record whose day equals preDay in
                        // the selected month and year; on the 15th that is the 14th's record.
                        if (asvo.stateDate.Day == preDay)
                        {
                            if (asvo.stateDate.Month == selectedDate.Month)
                            {
                                if (asvo.stateDate.Year == selectedDate.Year)
                                {
                                    HomeStatusViewControl.dayInfo.PreOrderCount = asvo.orderCount;
                                    HomeStatusViewControl.dayInfo.PrePickupCount = asvo.pickupCount;
                                    HomeStatusViewControl.dayInfo.PreDeliveryCount = asvo.deliveryCount;
                                    HomeStatusViewControl.dayInfo.PrePayAmount = asvo.payAmount;
                                }

                            }
                        }

                        //지난달 비교
                        if (asvo.stateDate.Month == preMonth)
                        {
                            // Records in preMonth count only in the year of the month before: for
                            // January 2024 that is December 2023.
                            if (asvo.stateDate.Year == selectedDate.AddMonths(-1).Year)
                            {
                                HomeStatusViewControl.monthInfo.PreOrderCount += asvo.orderCount;
                                HomeStatusViewControl.monthInfo.PrePickupCount += asvo.pickupCount;
                                HomeStatusViewControl.monthInfo.PreDeliveryCount += asvo.deliveryCount;
                                HomeStatusViewControl.monthInfo.PrePayAmount += asvo.payAmount;
                            }
                        }

                        //이번달 비교
                        if (asvo.stateDate.Month == selectedDate.Month)
                        {
                            if (asvo.stateDate.Year == selectedDate.Year)
                            {
                                HomeStatusViewControl.monthInfo.OrderCount += asvo.orderCount;
                                HomeStatusViewControl.monthInfo.PickupCount += asvo.pickupCount;
                                HomeStatusViewControl.monthInfo.DeliveryCount += asvo.deliveryCount;
                                HomeStatusViewControl.monthInfo.PayAmount += asvo.payAmount;
                            }
                        }

                        //올해년도 비교
                        if (asvo.stateDate.Year == selectedDate.Year)
                        {
                            HomeStatusViewControl.yearInfo.OrderCount += asvo.orderCount;
                            HomeStatusViewControl.yearInfo.PickupCount += asvo.pickupCount;
                            HomeStatusViewControl.yearInfo.DeliveryCount += asvo.deliveryCount;
                            HomeStatusViewControl.yearInfo.PayAmount += asvo.payAmount;
                        }
                        //지난년도 비교
                        if (asvo.stateDate.Year == preYear)
                        {
                            HomeStatusViewControl.yearInfo.PreOrderCount += asvo.orderCount;
                            HomeStatusViewControl.yearInfo.PrePickupCount += asvo.pickupCount;
                            HomeStatusViewControl.yearInfo.PreDeliveryCount += asvo.deliveryCount;
                            HomeStatusViewControl.yearInfo.PrePayAmount += asvo.payAmount;
                        }
                        
                    }

                    // The grids are rebound after all sums are done, so the status view shows the
                    // new Info objects.
                    HomeStatusViewControl.dayGrid.DataContext = HomeStatusViewControl.dayInfo;
                    HomeStatusViewControl.weekGrid.DataContext = HomeStatusViewControl.weekInfo;
                    HomeStatusViewControl.monthGrid.DataContext = HomeStatusViewControl.monthInfo;
                    HomeStatusViewControl.yearGrid.DataContext = HomeStatusViewControl.yearInfo;
                }, null);
            });
        }
#endregion

        /// <summary>
        /// Latest day state bound in the status view; RefreshStatisticsTab replaces it on each
        /// load.
        /// </summary>
        AgencyStateVO nowDate = new AgencyStateVO();
    }
}
