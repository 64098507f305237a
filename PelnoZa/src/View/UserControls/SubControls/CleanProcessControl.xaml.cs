/*
 * Runs the cleaning workflow screen for one customer: it finds the customer, loads all of their
 * orders into one collection, and splits them by status into in-progress, cleaning-done and
 * delivery-done lists, with the chosen order's line items in a fourth grid. Buttons move checked
 * orders through WAIT, CLEANING, CLEANINGDONE and DELIVERTYDONE via OrderManager, then reload or
 * move view models between the collections while keeping MainViewModel's counters in step. Most
 * popups end by reloading through SearchData. Work is posted to the UI thread's
 * SynchronizationContext captured in the constructor. Grid column visibility, width and order are
 * stored through ColumnManger and ListViewManager under fixed list keys.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using PelnoZa.Log;
using PelnoZa.Management;
using PelnoZa.VO;
using PelnoZa.View.Popup;
using PelnoZa.View.ViewModel;
using PelnoZa.ViewModel;
using System.Windows;
using System.Collections.Generic;
using System.Threading;

namespace PelnoZa.View.UserControls.SubControls
{
    public partial class CleanProcessControl : UserControl, ICustomUserControl
    {
        static ILogger logger = new Logger(typeof(CleanProcessControl));

        /// <summary>
        /// Codes passed to ShowDeleteConfirmPopup to pick which collection's checked orders are
        /// deleted; any value that matches none of its branches, TOTALORDER_LIST among them, falls
        /// through to the full order collection.
        /// </summary>
        static private short TOTALORDER_LIST = 0;
        static private short MEMBERORDER_LIST = 1;
        static private short MEMBERORDERDONE_LIST = 2;
        static private short MEMBERDELIVERYDONE_LIST = 3;
        static private short MEMBERORDERDETAIL_LIST = 4;

        /// <summary>
        /// Captured in the constructor, so it is the context of the thread that built the control;
        /// every callback posted to it later runs on that thread, which is why the posted lambdas
        /// for searching, loading orders and the loading panel can touch controls directly.
        /// </summary>
        SynchronizationContext synchronizationContext;

        /// <summary>
        /// The order list that last took a selection. The line-item delete and status buttons read
        /// the parent order from its SelectedItem, so it stays null until one of the three order
        /// lists has had an item selected.
        /// </summary>
        ListView currentFocusedListView;

        /// <summary>
        /// Every order of the current customer as built by GetMemberOrderList. The three
        /// collections below are rebuilt from it by FilterItemsMain; an order whose status matches
        /// none of their rules stays only here and shows in no list.
        /// </summary>
        ObservableCollection<OrderOrderDetailsViewModel> items = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> ItemCollection { get { return items; } }

        /// <summary>
        /// Orders in WAIT, CLEANING or COLLECTDONE, shown in MemberOrderList.
        /// </summary>
        ObservableCollection<OrderOrderDetailsViewModel> ItemsProceeding = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> ItemProceedingCollection { get { return ItemsProceeding; } }

        /// <summary>
        /// CLEANINGDONE orders, shown in MemberOrderDoneList.
        /// </summary>
        ObservableCollection<OrderOrderDetailsViewModel> ItemsDone = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> ItemDoneCollection { get { return ItemsDone; } }

        /// <summary>
        /// DELIVERTYDONE orders, shown in MemberDeliveryDoneList; the status string is matched
        /// exactly as spelled in this file and in the server calls.
        /// </summary>
        ObservableCollection<OrderOrderDetailsViewModel> ItemsDeliDone = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> ItemDeliDoneCollection { get { return ItemsDeliDone; } }

        ObservableCollection<OrderOrderDetailsViewModel> filterItems = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> FilterItemCollection { get { return filterItems; } }

        /// <summary>
        /// The order whose line items fill MemberOrderDetailList; set by the selection handler and
        /// cleared each time GetMemberOrderList reloads.
        /// </summary>
        OrderOrderDetailsViewModel selectedOrder = null;
        OrderDetailViewModel selectedDetailOrder = null;

        /// <summary>
        /// The customer the screen works on. It is set by search, by the header's prepaid-money
        /// event and by ShowOrderDetail, and SearchData uses it to choose between a new keyword
        /// search and a direct reload.
        /// </summary>
        MemberVO selectedMember = null;

        private int currentMenuId = -1;
        /// <summary>
        /// True only while the last search ran in member-info mode; it decides whether an empty
        /// result offers to register a new customer.
        /// </summary>
        private bool searchFlag = false;

        /// <summary>
        /// Binds each status list to its collection once; later code clears and refills these same
        /// collection instances instead of replacing them, so the bindings keep working. Each
        /// list's selection change is also passed to the customer header's Member_Click.
        /// </summary>
        public CleanProcessControl()
        {
            InitializeComponent();
            synchronizationContext = SynchronizationContext.Current;

            // These ItemsSource assignments are repeated after status changes and after the column
            // settings popup, always with the same three collections.
            MemberOrderList.ItemsSource = ItemProceedingCollection;
            MemberOrderDoneList.ItemsSource = ItemDoneCollection;
            MemberDeliveryDoneList.ItemsSource = ItemDeliDoneCollection;

            SetCustomerInfoHeaderButtons();

            MemberOrderList.SelectionChanged += this.CustomerInfoControl.Member_Click;
            MemberOrderDoneList.SelectionChanged += this.CustomerInfoControl.Member_Click;
            MemberDeliveryDoneList.SelectionChanged += this.CustomerInfoControl.Member_Click;
        }

        /// <summary>
        /// Restores saved column orders, sorts each order list by receipt number with the highest
        /// first, and then applies saved visibility and widths. SetColumns maps column IDs through
        /// the same saved orders that SetListColumnOrders applies to the grids, so the orders are
        /// restored first.
        /// </summary>
        internal void Init()
        {
            SetListColumnOrders();

            // The list keys given here are the same keys used to save and restore column order, so
            // sort and layout settings are kept per list.
            ListViewManager.SortGrid(MemberOrderList, "CLEAN_MEMBER_ORDER_LIST", "ReceiptNo", ListSortDirection.Descending);
            ListViewManager.SortGrid(MemberOrderDoneList, "CLEAN_MEMBER_DONE_ORDER_LIST", "ReceiptNo", ListSortDirection.Descending);
            ListViewManager.SortGrid(MemberDeliveryDoneList, "CLEAN_MEMBER_DONE_DELIVERY_LIST", "ReceiptNo", ListSortDirection.Descending);

            // Bindings on the pending-order button resolve against the OrderManager singleton.
            OpenPendingOrderButton.DataContext = OrderManager.Instance;

            // Each grid's first two columns (the check box and "No") are fixed, so only the rest
            // are counted against the saved column settings. With 12, 12 and 13 columns that is 10
            // + 10 + 11 = 31 entries; if the stored count differs, the settings are rebuilt from
            // the three lists before they are applied.
            if (ColumnManger.Instance.GetColumnInfos().Count != (OrderGridView.Columns.Count - 2) + (OrderDoneGridView.Columns.Count - 2) + (OrderDetailGridView.Columns.Count - 2))
            {
                // Only the in-progress, cleaning-done and detail grids take part in the column
                // settings; the delivery-done list is tagged and ordered but not shown or hidden
                // through ColumnManger.
                List<ListView> testList = new List<ListView>();

                testList.Add(MemberOrderList);
                testList.Add(MemberOrderDoneList);
                testList.Add(MemberOrderDetailList);

                InitColumns(testList);
                SetColumns();
            }
            else
            {
                SetColumns();
            }
        }
        /// <summary>
        /// A thin wrapper over System.Convert.ChangeType; it throws when the source does not
        /// implement IConvertible or cannot be turned into the target type.
        /// </summary>
        public static object Convert(object source, System.Type dest)
        {
            return System.Convert.ChangeType(source, dest);
        }

        /// <summary>
        /// Walks the saved column settings and applies each one to a single grid column. ColumnType
        /// 0, 1 or 2 picks the in-progress, cleaning-done or detail grid; the ID becomes a grid
        /// index past the two fixed leading columns and is then passed through that list's saved
        /// column order, if one exists. Widths read from the grids are written into the settings
        /// and saved at the end, so the stored widths follow what the user last resized.
        /// </summary>
        public void SetColumns()
        {
            int col = 0;
            List<ColumnVO> nowList = ColumnManger.Instance.GetColumnInfos();

            List<int> countOrderList     = ListViewManager.GetListColumnOrders("CLEAN_MEMBER_ORDER_LIST");
            List<int> countOrderDoneList   = ListViewManager.GetListColumnOrders("CLEAN_MEMBER_DONE_ORDER_LIST");
            List<int> countOrderDetailList = ListViewManager.GetListColumnOrders("CLEAN_MEMBER_ORDER_DETAIL_LIST");

            for (int i = 0; i < nowList.Count; i++)
            {
                var data = nowList[i];

                if (data.ColumnType == 0) //세탁목록
                {
                    // IDs of this grid start at 0; adding 2 skips the check box and number
                    // columns, so ColumnID 0 is grid column 2 and ColumnID 9 is grid column 11.
                    col = data.ColumnID + 2;

                    if (countOrderList != null)
                        col = countOrderList[col];

                    // Width 0 is how a column is hidden. Before hiding, a non-zero width is kept
                    // in data.ColumnWidth so it can be restored later; a width of 0 here means the
                    // column was already hidden and the remembered width is left alone.
                    if (data.IsChecked == false)
                    {
                        //숨기기
                        (OrderGridView.Columns[col].Header as GridViewColumnHeader).Visibility = System.Windows.Visibility.Collapsed;
                        if (OrderGridView.Columns[col].Width != 0)
                            data.ColumnWidth = OrderGridView.Columns[col].Width;
                        OrderGridView.Columns[col].Width = 0;
                    }
                    else
                    {
                        // 활성화
                        (OrderGridView.Columns[col].Header as GridViewColumnHeader).Visibility = System.Windows.Visibility.Visible;
                        // For a visible column the on-screen width wins when it is non-zero, so a
                        // column the user resized to 150 saves 150; a column coming back from
                        // hidden reads 0 and gets the width remembered when it was hidden.
                        if (OrderGridView.Columns[col].Width != 0)
                            data.ColumnWidth = OrderGridView.Columns[col].Width;
                        OrderGridView.Columns[col].Width = data.ColumnWidth;
                    }

                }
                else if (data.ColumnType == 1) //세탁완료
                {
                    // IDs for the done list continue after the in-progress list's 10 configurable
                    // columns. For example, ColumnID 10 becomes 10 - 10 + 2 = 2, the done list's
                    // first configurable column.
                    col = data.ColumnID - (OrderGridView.Columns.Count - 2) + 2;

                    // Same translation as for the in-progress grid, through the cleaning-done
                    // list's saved order.
                    if (countOrderDoneList != null)
                        col = countOrderDoneList[col];

                    if (data.IsChecked == false)
                    {
                        (OrderDoneGridView.Columns[col].Header as GridViewColumnHeader).Visibility = System.Windows.Visibility.Collapsed;
                        if (OrderDoneGridView.Columns[col].Width != 0)
                            data.ColumnWidth = OrderDoneGridView.Columns[col].Width;
                        OrderDoneGridView.Columns[col].Width = 0;
                    }
                    else
                    {
                        (OrderDoneGridView.Columns[col].Header as GridViewColumnHeader).Visibility = System.Windows.Visibility.Visible;
                        if (OrderDoneGridView.Columns[col].Width != 0)
                            data.ColumnWidth = OrderDoneGridView.Columns[col].Width;
                        OrderDoneGridView.Columns[col].Width = data.ColumnWidth;
                    }

                }
                else if (data.ColumnType == 2) //상세주문목록
                {
                    // Detail IDs come after both order lists (10 + 10 = 20). For example, ColumnID
                    // 20 becomes 20 - 20 + 2 = 2.
                    col = data.ColumnID - (OrderGridView.Columns.Count - 2 + (OrderDoneGridView.Columns.Count - 2)) + 2;

                    // Same translation through the detail list's saved order.
                    if (countOrderDetailList != null)
                        col = countOrderDetailList[col];

                    if (data.IsChecked == false)
                    {
                        (OrderDetailGridView.Columns[col].Header as GridViewColumnHeader).Visibility = System.Windows.Visibility.Collapsed;
                        if (OrderDetailGridView.Columns[col].Width != 0)
                            data.ColumnWidth = OrderDetailGridView.Columns[col].Width;
                        OrderDetailGridView.Columns[col].Width = 0;
                    }
                    else
                    {
                        (OrderDetailGridView.Columns[col].Header as GridViewColumnHeader).Visibility = System.Windows.Visibility.Visible;
                        if (OrderDetailGridView.Columns[col].Width != 0)
                            data.ColumnWidth = OrderDetailGridView.Columns[col].Width;
                        OrderDetailGridView.Columns[col].Width = data.ColumnWidth;
                    }
                }
            }

            // Writes the settings back, including widths captured from the grids above.
            ColumnManger.Instance.Save(nowList);
        }

        /// <summary>
        /// Rebuilds the stored column settings from the given list views; Init calls it when the
        /// stored entry count no longer matches the grids.
        /// </summary>
        private void InitColumns(List<ListView> listViews)
        {
            ColumnManger.Instance.InitSave(listViews);
        }

        /// <summary>
        /// Tags each grid's columns, restores each grid's column order from its key, and only then
        /// subscribes to column changes. Because the handlers are attached after the restore,
        /// column moves made while restoring do not trigger a save.
        /// </summary>
        private void SetListColumnOrders()
        {
            ListViewManager.SetListColumnTag(MemberOrderList);
            ListViewManager.SetListColumnTag(MemberOrderDoneList);
            ListViewManager.SetListColumnTag(MemberDeliveryDoneList);
            ListViewManager.SetListColumnTag(MemberOrderDetailList);
             
            ListViewManager.SetListColumnOrder(MemberOrderList, "CLEAN_MEMBER_ORDER_LIST");
            ListViewManager.SetListColumnOrder(MemberOrderDoneList, "CLEAN_MEMBER_DONE_ORDER_LIST");
            ListViewManager.SetListColumnOrder(MemberDeliveryDoneList, "CLEAN_MEMBER_DONE_DELIVERY_LIST");
            ListViewManager.SetListColumnOrder(MemberOrderDetailList, "CLEAN_MEMBER_ORDER_DETAIL_LIST");
            
            (MemberOrderList.View as GridView).Columns.CollectionChanged += MemberOrderListColumns_CollectionChanged;
            (MemberOrderDoneList.View as GridView).Columns.CollectionChanged += MemberOrderDoneListColumns_CollectionChanged;
            (MemberDeliveryDoneList.View as GridView).Columns.CollectionChanged += MemberDeliveryDoneListColumns_CollectionChanged;
            (MemberOrderDetailList.View as GridView).Columns.CollectionChanged += MemberOrderDetailListColumns_CollectionChanged;
        }

        /// <summary>
        /// Runs whenever this grid's column collection changes, such as when the user drags a
        /// header to a new place, and stores the current order under the list key that
        /// SetListColumnOrders and SetColumns read back.
        /// </summary>
        void MemberOrderListColumns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(MemberOrderList, "CLEAN_MEMBER_ORDER_LIST");
        }

        void MemberOrderDoneListColumns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(MemberOrderDoneList, "CLEAN_MEMBER_DONE_ORDER_LIST");
        }

        void MemberDeliveryDoneListColumns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(MemberDeliveryDoneList, "CLEAN_MEMBER_DONE_DELIVERY_LIST");
        }

        void MemberOrderDetailListColumns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(MemberOrderDetailList, "CLEAN_MEMBER_ORDER_DETAIL_LIST");
        }

        /// <summary>
        /// Rebuilds the three status collections from the full order list. The detail grid is
        /// emptied first because the order it showed may now sit in another list or be gone. For
        /// example, a CLEANING order lands in ItemsProceeding and a CLEANINGDONE order in
        /// ItemsDone. The loading panel is hidden at the end.
        /// </summary>
        private void FilterItemsMain()
        {

            MemberOrderDetailList.ItemsSource = null;

            ItemsProceeding.Clear();
            ItemsDone.Clear();
            ItemsDeliDone.Clear();

            foreach (var item in ItemCollection)
            {
                if (item.Order.orderSttus == "WAIT" ||
                    item.Order.orderSttus == "CLEANING" ||
                    item.Order.orderSttus == "COLLECTDONE")
                {
                    ItemsProceeding.Add(item);
                }
                else if (item.Order.orderSttus == "CLEANINGDONE")
                {
                    ItemsDone.Add(item);
                }
                else if (item.Order.orderSttus == "DELIVERTYDONE")
                {
                    ItemsDeliDone.Add(item);
                }
            }

            ShowHideLoadingPanel(false);
        }
        #region 헤더 버튼
        /// <summary>
        /// Adapts the shared customer header to this screen: it removes the third button column,
        /// labels the remaining two, and routes the header's search button, Enter key, result
        /// picker and prepaid-money event to this control.
        /// </summary>
        private void SetCustomerInfoHeaderButtons()
        {
            CustomerInfoControl.dynamicallyButton.ColumnDefinitions.Remove(CustomerInfoControl.Button_Grid_3rd);

            CustomerInfoControl.CustomerHeaderButton_1st.Content = "등록";
            CustomerInfoControl.CustomerHeaderButton_2nd.Content = "접수";

            CustomerInfoControl.HeaderButtonOn += CustomerInfoControl_HeaderButtonOn;

            CustomerInfoControl.SearchButton.Click += SearchMemberButton_Click;
            CustomerInfoControl.SearchedMemberList.SelectionChanged += SearchedMemberList_Click;
            CustomerInfoControl.OnPrepayMoney += SetSelectedMember;

            CustomerInfoControl.searchKeyword.KeyDown += searchKeyword_KeyDown;
        }

        /// <summary>
        /// Menu 0 opens member registration, prefilled with the shown customer when that customer's
        /// isMem is "N", or empty otherwise; 1 opens a new order through the customer-choosing
        /// logic; 2 opens the pending orders.
        /// </summary>
        private void CustomerInfoControl_HeaderButtonOn(int menuID)
        {
            switch (menuID)
            {
                case 0:
                    if (CustomerInfoControl.setTarget != null && CustomerInfoControl.setTarget.Member.isMem == "N")
                    {
                        ShowAddMemberPopup(CustomerInfoControl.setTarget.Member);
                        break;
                    }
                    ShowAddMemberPopup();
                    break;
                case 1:
                    ShowAddOrderPopup(false);
                    break;
                case 2:
                    OpenPendingList();
                    break;
            }
        }

        /// <summary>
        /// Runs when a customer is picked from the multi-result list. Clearing the list's
        /// ItemsSource at the end raises SelectionChanged again with nothing selected, which the
        /// null check turns into an early return.
        /// </summary>
        private void SearchedMemberList_Click(object sender, SelectionChangedEventArgs e)
        {
            MemberSimpleVO searchedMember = (sender as ListView).SelectedItem as MemberSimpleVO;

            if (searchedMember == null)
                return;

            ShowHideLoadingPanel(true);

            // The picked row is only a summary, so the full member is fetched first; the last
            // argument is true only when the summary's isMember is "Y".
            selectedMember = UserManager.Instance.GetMemberInfoOne(searchedMember.userId, UserManager.Instance.MemberInfo.agencyId, searchedMember.isMember == "Y" ? true : false);

            MemberViewModel model = new MemberViewModel();
            model.Member = selectedMember;
            CustomerInfoControl.SetMemberInfo(model);

            GetMemberOrderList(model.Member.userId);

            this.Dispatcher.Invoke((Action)(() =>
            {
                CustomerInfoControl.SearchedMemberListArea.Visibility = System.Windows.Visibility.Hidden;
                CustomerInfoControl.SearchedMemberList.ItemsSource = null;
            }), System.Windows.Threading.DispatcherPriority.Normal, null);

            ShowHideLoadingPanel(false);
        }

        #endregion



        #region 상단 서비스 메뉴
        /// <summary>
        /// Stores the chosen top menu in currentMenuId.
        /// </summary>
        private void StatusMenuControl_OnMenuJob(int menuID)
        {
            currentMenuId = menuID;
        }
        #endregion        

        /// <summary>
        /// Handler for the header's prepaid-money event; keeps selectedMember equal to the customer
        /// the header reports.
        /// </summary>
        private void SetSelectedMember(MemberVO member)
        {
            selectedMember = member;
        }

        #region 버튼 컨트롤 이벤트 메소드

        /// <summary>
        /// Needs a selected order with both lat and lng set; in any other case it only shows a
        /// message.
        /// </summary>
        private void ShowMapButton_Click(object sender, RoutedEventArgs e)
        {
            if (selectedOrder != null)
            {
                if (selectedOrder.Order.lat == null || selectedOrder.Order.lng == null)
                {
                    MessageBox.Show("주문에 저장된 위치정보가 없습니다.");
                    return;
                }

                ShowLocationPopup showLocationPopup = new ShowLocationPopup(selectedOrder.Order.lat, selectedOrder.Order.lng, true);
                showLocationPopup.ShowDialog();
            }
            else
            {
                MessageBox.Show("주문이 선택되지 않았습니다.");
            }

        }

        /// <summary>
        /// Shared by two buttons: SetToDeliveryDoneButton works on checked in-progress orders and
        /// SetToDeliveryButton on checked cleaning-done orders, and both aim for DELIVERTYDONE.
        /// Orders with unpayTotamt above zero are held back and only the first of them is kept.
        /// Example: checked A (paid) with B and C (unpaid) gives updateTargets [A] and unpaidOrders
        /// [B], so the general unpaid message is shown and then only A changes.
        /// </summary>
        private void SetToDeliveryButton_Click(object sender, RoutedEventArgs e)
        {
            List<OrderOrderDetailsVO> updateTargets = new List<OrderOrderDetailsVO>();
            List<OrderOrderDetailsViewModel> updateItems = new List<OrderOrderDetailsViewModel>();
            bool containUnpaid = false;
            List<OrderOrderDetailsViewModel> unpaidOrders = new List<OrderOrderDetailsViewModel>();
            ObservableCollection<OrderOrderDetailsViewModel> tItems = null;

            if (sender == SetToDeliveryDoneButton)
            {
                tItems = ItemsProceeding;
            }
            else if (sender == SetToDeliveryButton)
            {
                tItems = ItemsDone;
            }

            foreach (var item in tItems)
            {
                if (item.IsChecked == true)
                {
                    if (item.Order.unpayTotamt > 0)
                    {
                        if (containUnpaid == false)
                        {
                            containUnpaid = true;
                            unpaidOrders.Add(item);
                        }
                    }
                    else
                    {
                        updateTargets.Add(item.Order);
                        updateItems.Add(item);
                    }
                }
            }

            // The warning comes first. With one unpaid order and nothing paid it may open the
            // payment flow, after which updateTargets is still empty and the method returns below.
            if (containUnpaid == true)
            {
                WarnUnpaidOrderChangeToDone(updateTargets, unpaidOrders);
            }

            if (updateTargets.Count == 0)
                return;

            // Passing tItems lets ChangeOrderStatus remove the items from the list they came from
            // and lower that list's counter.
            ChangeOrderStatus(updateTargets, updateItems, "DELIVERTYDONE", tItems);
        }

        private void ModifyOrderButton_Click(object sender, RoutedEventArgs e)
        {
            UpdateMe(selectedOrder);
        }

        /// <summary>
        /// All-or-nothing on status: if any checked in-progress order is not WAIT, a message is
        /// shown and nothing is deleted. With nothing checked it returns silently; otherwise the
        /// confirm popup performs the deletes.
        /// </summary>
        private void DeleteWaitOrderButton_Click(object sender, RoutedEventArgs e)
        {
            bool anyChecked = false;

            foreach (var item in ItemsProceeding)
            {
                if (item.IsChecked == true)
                {
                    if (item.Order.orderSttus != "WAIT")
                    {
                        MessageBox.Show("세탁대기중인 항목만 삭제가 가능합니다.");
                        return;
                    }

                    anyChecked = true;
                }
            }

            if (anyChecked)
            {
                ShowDeleteConfirmPopup(MEMBERORDER_LIST);
            }
        }

        /// <summary>
        /// Moves checked in-progress orders from WAIT to CLEANING. Every checked order must be
        /// WAIT; one CLEANING or COLLECTDONE order among them blocks the whole batch with a
        /// message.
        /// </summary>
        private void SetToCleaningButton_Click(object sender, RoutedEventArgs e)
        {
            List<OrderOrderDetailsVO> updateTargets = new List<OrderOrderDetailsVO>();
            List<OrderOrderDetailsViewModel> updateItems = new List<OrderOrderDetailsViewModel>();
            bool orderStatusAbnormal = false;

            foreach (var item in ItemsProceeding)
            {
                if (item.IsChecked == true)
                {
                    if (item.Order.orderSttus != "WAIT")
                    {
                        orderStatusAbnormal = true;
                    }

                    updateTargets.Add(item.Order);
                    updateItems.Add(item);
                }
            }

            if (orderStatusAbnormal == true)
            {
                MessageBox.Show("해당 주문상태로 변경하기엔 부적절한 주문이 있습니다.\n" + "선택하신 주문상태를 확인해주세요.");
                return;
            }

            if (updateTargets.Count == 0)
                return;

            ChangeOrderStatus(updateTargets, updateItems, "CLEANING");
        }

        /// <summary>
        /// Same check as SetToCleaningButton_Click but requiring CLEANING, so a WAIT or COLLECTDONE
        /// order in the batch blocks it.
        /// </summary>
        private void SetToCleaningDoneButton_Click(object sender, RoutedEventArgs e)
        {
            List<OrderOrderDetailsVO> updateTargets = new List<OrderOrderDetailsVO>();
            List<OrderOrderDetailsViewModel> updateItems = new List<OrderOrderDetailsViewModel>();
            bool orderStatusAbnormal = false;

            foreach (var item in ItemsProceeding)
            {
                if (item.IsChecked == true)
                {
                    if (item.Order.orderSttus != "CLEANING")
                    {
                        orderStatusAbnormal = true;
                    }

                    updateTargets.Add(item.Order);
                    updateItems.Add(item);
                }
            }

            if (orderStatusAbnormal == true)
            {
                MessageBox.Show("해당 주문상태로 변경하기엔 부적절한 주문이 있습니다.\n" + "선택하신 주문상태를 확인해주세요.");
                return;
            }

            if (updateTargets.Count == 0)
                return;

            ChangeOrderStatus(updateTargets, updateItems, "CLEANINGDONE");
        }

        private void SetToDeliveryDoneButton_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        private void ShowMapButton2_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Asks for confirmation, sends one status update for all targets, and on success updates
        /// the screen by new status: CLEANING reloads everything through SearchData, while
        /// CLEANINGDONE and DELIVERTYDONE send the customer notice and move view models between
        /// collections locally. updateTargets and updateItems describe the same orders, since the
        /// server receives the first and the screen changes the second.
        /// </summary>
        private void ChangeOrderStatus(List<OrderOrderDetailsVO> updateTargets,
                                       List<OrderOrderDetailsViewModel> updateItems,
                                       string orderStatus,
                                       ObservableCollection<OrderOrderDetailsViewModel> tItems = null)
        {
            if (MessageBoxResult.Yes == MessageBox.Show("선택한 주문들의 상태를 변경하시겠습니까?", "확인", MessageBoxButton.YesNo))
            {

                if (orderStatus != null)
                {
                    bool result = OrderManager.Instance.UpdateOrderStatus(orderStatus, UserManager.Instance.MemberInfo.userId, updateTargets);

                    if (result)
                    {
                        // Counter example: moving 3 orders to CLEANINGDONE when the in-progress
                        // count is 5 and the done count is 1 leaves 2 and 4.
                        int targetCount = updateItems.Count;

                        if (orderStatus == "CLEANING")
                        {
                            this.SearchData();
                        }
                        else if (orderStatus == "CLEANINGDONE")
                        {
                            OrderManager.Instance.SendCleaningDoneMessage(updateTargets);

                            // The items are taken out first, then their status and every line
                            // item's prdSttus are set locally, because this path does not reload
                            // from the server.
                            ObservCollectionRemove(ItemsProceeding, updateItems);
                            (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessCleaningCount -= targetCount;

                            foreach (var item in updateItems)
                            {
                                item.Order.orderSttus = "CLEANINGDONE";

                                foreach (var detail in item.Order.orderDetails)
                                {
                                    detail.prdSttus = "CLEANINGDONE";
                                }
                            }

                            ObservCollectionAddRange(ItemsDone, updateItems);
                            (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessCleaningDoneCount += targetCount;
                        }
                        else if (orderStatus == "DELIVERTYDONE")
                        {
                            OrderManager.Instance.SendCompleteOrderMessageToClient(updateTargets);

                            // The source list is known only through tItems. When it is null, as
                            // when SetASOrder calls, no collection or counter is lowered, while
                            // the items are still added to the delivery-done list below.
                            if (tItems == ItemsProceeding)
                            {
                                ObservCollectionRemove(ItemsProceeding, updateItems);
                                (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessCleaningCount -= targetCount;
                            }
                            else if (tItems == ItemsDone)
                            {
                                ObservCollectionRemove(ItemsDone, updateItems);
                                (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessCleaningDoneCount -= targetCount;
                            }

                            foreach (var item in updateItems)
                            {
                                item.Order.orderSttus = "DELIVERTYDONE";
                            }

                            ObservCollectionAddRange(ItemsDeliDone, updateItems);
                            (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessDeliveryDoneCount += targetCount;
                        }

                        MessageBox.Show("상태 변경 성공");

                        // The unread count is fetched again after every successful change; a null
                        // response is shown as 0.
                        CountInfoVO countnotread = OrderManager.Instance.GetNotReadCount(UserManager.Instance.MemberInfo.agencyId);
                        (Window.GetWindow(this).DataContext as MainViewModel).NotReadCount = countnotread == null ? 0 : countnotread.count;

                        if(selectedOrder != null)
                        {
                            ShowOrderDetail(selectedOrder);
                        }
                    }
                    else
                    {
                        MessageBox.Show(OrderManager.LastError);
                    }

                    // Runs after every confirmed attempt, success or failure: the lists are bound
                    // to the same collections again and the detail grid is emptied.
                    MemberOrderList.ItemsSource = ItemProceedingCollection;
                    MemberOrderDoneList.ItemsSource = ItemDoneCollection;
                    MemberDeliveryDoneList.ItemsSource = ItemDeliDoneCollection;
                    MemberOrderDetailList.ItemsSource = null;
                }
            }
        }

        /// <summary>
        /// With no payable orders left and exactly one unpaid order, offers to open payment for it
        /// through SetPayAndSetFinal. In every other case it only explains that unpaid orders are
        /// skipped, and the caller goes on to change the paid ones.
        /// </summary>
        private void WarnUnpaidOrderChangeToDone(List<OrderOrderDetailsVO> updateTargets, List<OrderOrderDetailsViewModel> unpaidOrders)
        {
            if (updateTargets.Count == 0 && unpaidOrders.Count == 1)
            {
                if (MessageBox.Show("결제가 완료되지 않은 주문은 출고완료로 변경할 수 없습니다.\n" + "결제 창으로 이동 하시겠습니까?", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    SetPayAndSetFinal(unpaidOrders[0]);
                }
            }
            else
            {
                MessageBox.Show("선택한 항목중에는 지불이 완료되지 않은 주문이 있습니다.\n" + "해당 주문은 출고완료 상태로 변경할 수 없습니다.\n" + "지불이 완료 된 주문만 출고완료로 변경합니다.");
            }
        }

        /// <summary>
        /// Adds one item at a time, so the bound list receives one collection-changed notification
        /// per item.
        /// </summary>
        private void ObservCollectionAddRange(ObservableCollection<OrderOrderDetailsViewModel> targetList, List<OrderOrderDetailsViewModel> listToAdd)
        {
            foreach (var item in listToAdd)
            {
                targetList.Add(item);
            }
        }

        /// <summary>
        /// Removes by reference; an item that is not in the collection is passed over, since Remove
        /// then just returns false.
        /// </summary>
        private void ObservCollectionRemove(ObservableCollection<OrderOrderDetailsViewModel> targetList, List<OrderOrderDetailsViewModel> listToAdd)
        {
            foreach (var item in listToAdd)
            {
                targetList.Remove(item);
            }
        }

        /// <summary>
        /// Called when this screen becomes the active menu: shows it and, when none of the three
        /// search mode boxes is checked, checks member-info search so a search has a mode to use.
        /// </summary>
        public void MenuJob()
        {
            this.Visibility = System.Windows.Visibility.Visible;

            if (CustomerInfoControl.MemberInfoCheck.IsChecked.Value == false &&
                CustomerInfoControl.TagCheck.IsChecked.Value == false &&
                CustomerInfoControl.ReceiptCheck.IsChecked.Value == false)
            {
                CustomerInfoControl.MemberInfoCheck.IsChecked = true;
            }
        }

        /// <summary>
        /// Called when leaving the screen: hides it, unbinds the header, forgets the customer and
        /// empties the lists and counters, so the next visit starts with no customer loaded.
        /// </summary>
        public void PrevMenuJob()
        {
            this.Visibility = System.Windows.Visibility.Hidden;
            CustomerInfoControl.RemoveBinding();

            selectedMember = null;

            ItemsProceeding.Clear();
            ItemsDone.Clear();
            ItemsDeliDone.Clear();
            filterItems.Clear();

            MemberOrderDetailList.ItemsSource = null;

            (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessCleaningCount = 0;
            (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessDeliveryDoneCount = 0;
            (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessCleaningDoneCount = 0;

            // Clears and hides the header's result picker so a stale list of matches is not shown
            // on return.
            this.Dispatcher.Invoke((Action)(() =>
            {
                CustomerInfoControl.SearchedMemberListArea.Visibility = System.Windows.Visibility.Hidden;
                CustomerInfoControl.SearchedMemberList.ItemsSource = null;
            }), System.Windows.Threading.DispatcherPriority.Normal, null);
        }

        private void SearchMemberButton_Click(object sender, RoutedEventArgs e)
        {
            DoSearch();
        }

        /// <summary>
        /// Blank or whitespace-only keywords stop here with a message; otherwise the search starts
        /// without waiting for it.
        /// </summary>
        private void DoSearch()
        {
            if (string.IsNullOrWhiteSpace(CustomerInfoControl.searchKeyword.Text.Trim()))
            {
                MessageBox.Show("검색어를 입력해 주세요.");
                return;
            }

            SearchMemberByKeywordAsync();
        }

        /// <summary>
        /// Task.Run only posts the real work back to the UI thread's context, so the lookups run on
        /// the UI thread and the await ends as soon as the work is queued, not when the search
        /// finishes. The mode boxes are tested in the order member info, tag number, receipt
        /// number, and the first checked one decides the lookup.
        /// </summary>
        private async void SearchMemberByKeywordAsync()
        {
            ShowHideLoadingPanel(true);

            await Task.Run(() =>
            {
                synchronizationContext.Post(new SendOrPostCallback(o =>
            {
                string keyword = CustomerInfoControl.searchKeyword.Text;

                List<MemberSimpleVO> members = null;
                // Reset for each search so an earlier member-info search does not change how an
                // empty tag or receipt result is handled.
                searchFlag = false;

                if (CustomerInfoControl.MemberInfoCheck.IsChecked == true)
                {
                    members = UserManager.Instance.SearchAgencyMembersByKeyword(UserManager.Instance.MemberInfo.agencyId, UserManager.Instance.MemberInfo.userId, keyword);

                    searchFlag = true;
                }
                else if (CustomerInfoControl.TagCheck.IsChecked == true)
                {
                    members = UserManager.Instance.SearchAgencyMembersByTagNo(UserManager.Instance.MemberInfo.agencyId, UserManager.Instance.MemberInfo.userId, keyword);
                }
                else if (CustomerInfoControl.ReceiptCheck.IsChecked == true)
                {
                    members = UserManager.Instance.SearchAgencyMembersByReceiptNo(UserManager.Instance.MemberInfo.agencyId, UserManager.Instance.MemberInfo.userId, keyword);
                }

                if (members == null || members.Count == 0)
                {
                    if (searchFlag == false) //고객정보 검색이 아닌 경우
                    {
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            CustomerInfoControl.RemoveBinding();

                            MessageBox.Show("검색된 결과가 없습니다.");
                        }), System.Windows.Threading.DispatcherPriority.Normal, null);
                    }
                    else
                    {
                        if (MessageBoxResult.Yes == MessageBox.Show("검색 된 고객이 없습니다." + "\n" + "고객을 등록 하시겠습니까?", "확인", MessageBoxButton.YesNo))
                        {
                            int a;
                            MemberVO member = new MemberVO();

                            // A keyword of at least 8 characters that parses as a 32-bit integer
                            // prefills the phone number, anything else the name. For example
                            // 01012345678 parses as 1012345678 and becomes a phone number, while
                            // 99912345678 is above 2147483647, fails to parse and becomes a name.
                            if (keyword.Length >= 8 && Int32.TryParse(keyword, out a) == true)
                                member.moblphonNo = keyword;
                            else
                                member.userNm = keyword;

                            ShowAddMemberPopup(member); //바로 멤버등록
                        }
                    }
                }
                else
                {
                    string userId = "";

                    // A single match is loaded and shown at once; several matches open the picker,
                    // and SearchedMemberList_Click carries on from the user's choice.
                    if (members.Count == 1)
                    {
                        selectedMember = UserManager.Instance.GetMemberInfoOne(members[0].userId, UserManager.Instance.MemberInfo.agencyId, members[0].isMember == "Y" ? true : false);
                        userId = selectedMember.userId;

                        MemberViewModel model = new MemberViewModel();
                        model.Member = selectedMember;

                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            CustomerInfoControl.SetMemberInfo(model);

                            GetMemberOrderList(userId);
                        }), System.Windows.Threading.DispatcherPriority.Normal, null);
                    }
                    else if (members.Count > 1)
                    {
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            CustomerInfoControl.SearchedMemberListArea.Visibility = System.Windows.Visibility.Visible;
                            CustomerInfoControl.SearchedMemberList.ItemsSource = members;
                        }), System.Windows.Threading.DispatcherPriority.Normal, null);
                    }

                    ShowHideLoadingPanel(false);
                }

                // Reached on every path, including an empty result and after the registration
                // popup closes, so the loading panel does not stay up.
                ShowHideLoadingPanel(false);
            }), null);
            });
        }

        /// <summary>
        /// The common refresh after edits: with no current customer it falls back to a new keyword
        /// search, otherwise it fetches that customer again and reloads their orders.
        /// GetMemberOrderList posts its reload, so the lists are rebuilt after this method returns.
        /// </summary>
        private void SearchData()
        {
            if (selectedMember == null)
            {
                DoSearch();
                return;
            }

            // Full members carry isMem while search summaries carry isMember; either way the last
            // argument is true only for "Y".
            selectedMember = UserManager.Instance.GetMemberInfoOne(selectedMember.userId, UserManager.Instance.MemberInfo.agencyId, selectedMember.isMem == "Y" ? true : false);

            MemberViewModel model = new MemberViewModel();
            model.Member = selectedMember;

            this.Dispatcher.Invoke((Action)(() =>
            {
                CustomerInfoControl.SetMemberInfo(model);
            }), System.Windows.Threading.DispatcherPriority.Normal, null);

            GetMemberOrderList(selectedMember.userId);
        }

        /// <summary>
        /// Opens the receipt print popup for the selected order, owned by this window so it stays
        /// in front of it.
        /// </summary>
        private void ShowPrintReceipt()
        {
            if (selectedOrder != null)
            {
                ReceiptPrintPopup popup = new ReceiptPrintPopup(selectedOrder.Order, 0, false, 0, false);
                popup.Owner = Window.GetWindow(this);
                popup.ShowDialog();
            }
            else
            {
                MessageBox.Show("주문을 선택해주세요.");
            }
        }

        /// <summary>
        /// Adds one recipient per checked order across all of the customer's orders, so a customer
        /// with two checked orders appears twice. With none checked it falls back to the order
        /// selected in the in-progress list; with neither, no popup opens.
        /// </summary>
        private void ShowSMSSendPopup()
        {
            List<MemberViewModel> phoneNumList = new List<MemberViewModel>();

            foreach (OrderOrderDetailsViewModel item in items)
            {
                if (item.IsChecked == true)
                {
                    phoneNumList.Add(new MemberViewModel() { Member = item.Order.member });
                }
            }

            if (phoneNumList.Count == 0 && MemberOrderList.SelectedItem != null)
            {
                phoneNumList.Add(new MemberViewModel() { Member = (MemberOrderList.SelectedItem as OrderOrderDetailsViewModel).Order.member });
            }

            if (phoneNumList.Count > 0)
            {
                SendSMSPopup_New p = new SendSMSPopup_New(phoneNumList);
                p.Owner = Window.GetWindow(this);
                p.ShowDialog();
            }
        }

        /// <summary>
        /// Chooses the customer for a new order: the current customer if there is one; otherwise
        /// the customer shared by all checked orders; otherwise, when nothing is checked, the
        /// customer of the order selected in the in-progress list; and failing that, a search
        /// popup. Checked orders from two customers go straight to the search popup. With isClaim
        /// the popup opens in claim mode for checkedItems.
        /// </summary>
        private void ShowAddOrderPopup(bool isClaim, List<OrderDetailViewModel> checkedItems = null)
        {
            if (!isClaim)
            {//일반주문 생성
                if (selectedMember == null)
                {
                    bool isChecked = false;
                    MemberVO sameMember = null;
                    foreach (OrderOrderDetailsViewModel item in items)
                    {
                        if (item.IsChecked == true)
                        {
                            if (!isChecked)
                            {
                                isChecked = true;
                            }
                            if (sameMember == null)
                            {
                                // The first checked order sets the candidate; a later checked
                                // order with another userId clears it and ends the scan.
                                sameMember = item.Order.member;
                            }
                            else if (sameMember.userId != item.Order.member.userId)
                            {
                                sameMember = null;
                                break;
                            }
                        }
                    }
                    if (sameMember != null && isChecked && !string.IsNullOrWhiteSpace(sameMember.userId))
                    {
                        AddOrderPopup popup = new AddOrderPopup(sameMember);
                        ShowAddOrderPopup(popup);
                        return;
                    }
                    //주문 리스트에서 선택이 하나도 되지 않은 경우
                    if (!isChecked)
                    {
                        if (sameMember == null || string.IsNullOrWhiteSpace(sameMember.userId))
                        {//아무것도 선택이 안 되어있는 경우
                            if (MemberOrderList.SelectedItem != null)
                            {
                                AddOrderPopup popup = new AddOrderPopup((MemberOrderList.SelectedItem as OrderOrderDetailsViewModel).Order.member);
                                ShowAddOrderPopup(popup);
                                return;
                            }
                        }
                    }

                    // The search popup either asks to register a new member or returns an existing
                    // one to order for.
                    SearchMemberPopup searchMemberPopup = new SearchMemberPopup();
                    searchMemberPopup.Owner = Window.GetWindow(this);
                    if (searchMemberPopup.ShowDialog() == true)
                    {
                        if (searchMemberPopup.AddNewMember == true)
                        {
                            ShowAddMemberPopup();
                        }
                        else
                        {
                            AddOrderPopup popup = new AddOrderPopup(searchMemberPopup.SelectedMember);
                            ShowAddOrderPopup(popup);
                        }
                    }
                }
                else
                {
                    AddOrderPopup popup = new AddOrderPopup(selectedMember);
                    ShowAddOrderPopup(popup);
                    return;
                }
            }
            else
            {//AS 주문 생성
                AddOrderPopup popup = new AddOrderPopup(selectedMember, isClaim, checkedItems);
                ShowAddOrderPopup(popup);
            }
        }

        /// <summary>
        /// Posts the registration popup to the UI thread's context, so it opens after the current
        /// handler has returned. member may be null or a prefilled MemberVO. If the user saved and
        /// asked to add an order, the order popup opens at once for the new member.
        /// </summary>
        private async void ShowAddMemberPopup(MemberVO member = null)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(new SendOrPostCallback(o =>
                {
                SetMemberInfoPopup_new joinMemberPopup = new SetMemberInfoPopup_new(SetMemberInfoPopup_new.SetType.INSERT, member);
                joinMemberPopup.Owner = Window.GetWindow(this);
                if (joinMemberPopup.ShowDialog() == true && joinMemberPopup.addOrder)
                {
                    ShowAddOrderPopup(joinMemberPopup.member);
                    joinMemberPopup.addOrder = false;
                }
                }), null);
            });
        }

        /// <summary>
        /// Unlike the overload taking a popup, this one does not reload the order list; it only
        /// refreshes the header's customer, whatever the dialog returned.
        /// </summary>
        private void ShowAddOrderPopup(MemberVO member)
        {
            AddOrderPopup popup = new AddOrderPopup(member);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();
            if (CustomerInfoControl.setTarget != null)
            {
                CustomerInfoControl.SetMemberInfo(UserManager.Instance.GetMemberInfoOne(CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, CustomerInfoControl.setTarget.Member.isMem == "Y" ? true : false));
            }
        }

        /// <summary>
        /// Only a confirmed popup (ShowDialog true) reloads the orders, selects the saved order by
        /// its serial number and refreshes the header's customer.
        /// </summary>
        private void ShowAddOrderPopup(AddOrderPopup addOrderPopup)
        {
            addOrderPopup.Owner = Window.GetWindow(this);
            if (addOrderPopup.ShowDialog() == true)
            {
                SearchData();
                SetSelectedOrder(addOrderPopup.orderSn);
                if (CustomerInfoControl.setTarget != null)
                {
                    CustomerInfoControl.SetMemberInfo(UserManager.Instance.GetMemberInfoOne(CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, CustomerInfoControl.setTarget.Member.isMem == "Y" ? true : false));
                }
            }
        }


        /// <summary>
        /// Per-row delete wired into each order view model: only WAIT orders, only after
        /// confirmation, with a reload on success.
        /// </summary>
        private void DeleteMe(OrderOrderDetailsViewModel me)
        {
            if (me.Order.orderSttus == "WAIT")
            {
                if (MessageBoxResult.Yes == MessageBox.Show("이 주문을 삭제하시겠습니까?", "확인", MessageBoxButton.YesNo))
                {
                    if (OrderManager.Instance.DeleteOrder(me.Order))
                    {
                        MessageBox.Show("주문 삭제 성공");
                        SearchData();
                    }
                    else
                    {
                        MessageBox.Show("주문 삭제 실패");
                    }
                }
            }
            else
            {
                MessageBox.Show("대기 상태의 주문만 삭제가 가능합니다.");
            }
        }

        private void GetMemberOrderList()
        {
            GetMemberOrderList(null);
        }

        /// <summary>
        /// Fetches the agency's orders for userId with a null status filter, rebuilds every view
        /// model and counter, and repartitions them through FilterItemsMain. The work is posted, so
        /// selectedOrder is cleared before the new list exists.
        /// </summary>
        private void GetMemberOrderList(string userId)
        {
            MemberOrderDetailList.ItemsSource = null;

            // Counters are zeroed inside the posted work so they are recounted from the fetched
            // orders rather than added to old values.
            synchronizationContext.Post(new SendOrPostCallback(o =>
            {
                (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessCleaningCount = 0;
                (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessCleaningDoneCount = 0;
                (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessDeliveryDoneCount = 0;
                (Window.GetWindow(this).DataContext as MainViewModel).ClaimCount = 0;

                List<OrderOrderDetailsVO> orders = null;
                // AllCount is taken from the raw result, before any order is sorted into a status
                // list.
                orders = OrderManager.Instance.FindOrdersByUserIdAndStatus(UserManager.Instance.MemberInfo.agencyId, null, userId);
                (Window.GetWindow(this).DataContext as MainViewModel).AllCount = orders.Count;

                items.Clear();
                foreach (OrderOrderDetailsVO ordered in orders)
                {
                    OrderOrderDetailsViewModel vm = new OrderOrderDetailsViewModel();
                    vm.Order = ordered;
                    vm.IsChecked = false;
                    // The memo flag is set when either memo is non-blank and the picture flag when
                    // either photo field is non-blank; this loop only ever sets them to true.
                    if (!string.IsNullOrWhiteSpace(vm.Order.userMemo) || !string.IsNullOrWhiteSpace(vm.Order.storeMemo))
                        vm.Order.hasMemo = true;
                    if (!string.IsNullOrWhiteSpace(vm.Order.userPhoto1) || !string.IsNullOrWhiteSpace(vm.Order.userPhoto2))
                        vm.Order.hasPicture = true;

                    int receiptNo;
                    // ReceiptNo is kept as a number so sorting puts 100 after 99 rather than
                    // before it; a receipt number that does not parse leaves the view model's
                    // default.
                    if (Int32.TryParse(ordered.receiptNo, out receiptNo))
                        vm.ReceiptNo = receiptNo;

                    // Row-level actions point back at this control, so every order row opens its
                    // popups through the handlers below.
                    vm.SetUpdateAction(UpdateMe);
                    vm.SetDeleteAction(DeleteMe);
                    vm.SetShowMemoAction(ShowMemoMe);
                    vm.SetShowPictureAction(ShowPictureMe);
                    vm.SetOutDate(SetOutDate);
                    vm.SetContainerNo(SetContainerNo);
                    vm.SetPay(SetPay);

                    items.Add(vm);

                    // These rules match FilterItemsMain, so each counter equals the size of its
                    // list after filtering.
                    if (ordered.orderSttus == "WAIT" ||
                        ordered.orderSttus == "CLEANING" ||
                        ordered.orderSttus == "COLLECTDONE")
                    {
                        (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessCleaningCount += 1;
                    }
                    else if (ordered.orderSttus == "CLEANINGDONE")
                    {
                        (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessCleaningDoneCount += 1;
                    }
                    else if (ordered.orderSttus == "DELIVERTYDONE")
                    {
                        (Window.GetWindow(this).DataContext as MainViewModel).CleanProcessDeliveryDoneCount += 1;
                    }

                    // AS purchases are counted in ClaimCount on top of their status counter.
                    if (ordered.purchaseType == "AS")
                    {
                        (Window.GetWindow(this).DataContext as MainViewModel).ClaimCount += 1;
                    }
                }

                FilterItemsMain();
            }), null);

            selectedOrder = null;
        }

        /// <summary>
        /// Opens the order in payment mode; if the dialog is confirmed the order is set to
        /// DELIVERTYDONE directly, without the confirmation ChangeOrderStatus asks for, and the
        /// list is reloaded.
        /// </summary>
        private void SetPayAndSetFinal(OrderOrderDetailsViewModel me)
        {
            AddOrderPopup popup = new AddOrderPopup(me.Order, false, true, false, false, true);
            popup.Owner = Window.GetWindow(this);
            if (popup.ShowDialog() == true)
            {
                List<OrderOrderDetailsVO> updateTargets = new List<OrderOrderDetailsVO>();
                updateTargets.Add(me.Order);//주문 전체 상태 변경 _출고완료
                OrderManager.Instance.UpdateOrderStatus("DELIVERTYDONE", UserManager.Instance.MemberInfo.userId, updateTargets);
                SearchData();
                SetSelectedOrder(popup.orderSn);

                if (CustomerInfoControl.setTarget != null)
                {
                    CustomerInfoControl.SetMemberInfo(UserManager.Instance.GetMemberInfoOne(CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, CustomerInfoControl.setTarget.Member.isMem == "Y" ? true : false));
                }
            }
        }

        /// <summary>
        /// For an order that has a serial number it first finishes it: unpaid orders get the unpaid
        /// warning and stop here, paid ones go through ChangeOrderStatus to DELIVERTYDONE. Then, or
        /// straight away without a serial number, the claim popup opens and the list is reloaded
        /// whatever it returns.
        /// </summary>
        private void SetASOrder(OrderOrderDetailsViewModel vo)
        {
            AddOrderPopup popup;

            if (vo.Order.sn != null)
            {
                List<OrderOrderDetailsVO> updateTargets = new List<OrderOrderDetailsVO>();
                List<OrderOrderDetailsViewModel> updateItems = new List<OrderOrderDetailsViewModel>();

                if (vo.Order.unpayTotamt > 0)
                {//결제 완료되지 않은 경우
                    updateItems.Add(vo);

                    WarnUnpaidOrderChangeToDone(updateTargets, updateItems);
                    return;
                }
                else//주문 전체 상태 변경 _출고완료
                {
                    updateTargets.Add(vo.Order);
                    updateItems.Add(vo);
                    ChangeOrderStatus(updateTargets, updateItems, "DELIVERTYDONE");
                }
            }

            popup = new AddOrderPopup(vo.Order, false, false, false, true, false);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();
            SearchData();
            SetSelectedOrder(popup.orderSn);

            if (CustomerInfoControl.setTarget != null)
            {
                CustomerInfoControl.SetMemberInfo(UserManager.Instance.GetMemberInfoOne(CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, CustomerInfoControl.setTarget.Member.isMem == "Y" ? true : false));
            }
        }

        /// <summary>
        /// Payment popup without the final status step; the list is reloaded and the order
        /// reselected however the dialog closed.
        /// </summary>
        private void SetPay(OrderOrderDetailsViewModel me)
        {
            AddOrderPopup popup = new AddOrderPopup(me.Order, false, true, false, false, false);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();
            SearchData();
            SetSelectedOrder(popup.orderSn);
            if (CustomerInfoControl.setTarget != null)
            {
                CustomerInfoControl.SetMemberInfo(UserManager.Instance.GetMemberInfoOne(CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, CustomerInfoControl.setTarget.Member.isMem == "Y" ? true : false));
            }
        }

        /// <summary>
        /// Edit popup for an order, reached from the modify button with the current selection,
        /// which may be null, and from each row.
        /// </summary>
        private void UpdateMe(OrderOrderDetailsViewModel me)
        {
            if (me == null)//왼쪽 탭이 아무것도 선택되지 않았을 경우 메세지를 보냄
            {
                MessageBox.Show("수정할 주문을 선택 해 주세요.");
                return;
            }

            AddOrderPopup popup = new AddOrderPopup(me.Order, false);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();
            SearchData();
            SetSelectedOrder(popup.orderSn);

            if (CustomerInfoControl.setTarget != null)
            {
                CustomerInfoControl.SetMemberInfo(UserManager.Instance.GetMemberInfoOne(CustomerInfoControl.setTarget.Member.userId, UserManager.Instance.MemberInfo.agencyId, CustomerInfoControl.setTarget.Member.isMem == "Y" ? true : false));
            }
        }

        /// <summary>
        /// Searches only the in-progress list, so an order that now sits in another list is not
        /// selected. Setting SelectedItem raises the selection handler, which shows the order's
        /// line items.
        /// </summary>
        private void SetSelectedOrder(int orderSn)
        {
            foreach (OrderOrderDetailsViewModel item in MemberOrderList.Items)
            {
                if (item.Order.sn == orderSn)
                {
                    MemberOrderList.SelectedItem = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Container numbers can be set only on CLEANINGDONE orders; the local value changes only
        /// after the server accepts the new number.
        /// </summary>
        private void SetContainerNo(OrderOrderDetailsViewModel me)
        {
            if (me.Order.orderSttus == "CLEANINGDONE")
            {
                SetContainerNoPopup p = new SetContainerNoPopup(me.Order.containerNo);
                p.Owner = Window.GetWindow(this);
                if (p.ShowDialog() == true)
                {
                    if (OrderManager.Instance.UpdateOrderContainerNo(me.Order.sn, p.ContainerNo))
                    {
                        MessageBox.Show("컨테이너 번호 설정 성공.");
                        me.Order.containerNo = p.ContainerNo;
                    }
                    else
                    {
                        MessageBox.Show("컨테이너 번호 설정 실패 : " + OrderManager.LastError);
                    }
                }
            }
            else
            {
                MessageBox.Show("세탁 완료인 주문만 설정할 수 있습니다.");
            }
        }

        /// <summary>
        /// Date change popup; nothing is reloaded afterwards.
        /// </summary>
        private void SetOutDate(OrderOrderDetailsViewModel me)
        {
            ChangeOrderDatePopup popup = new ChangeOrderDatePopup(me.Order);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();
        }

        private void ShowPictureMe(OrderOrderDetailsViewModel me)
        {
            ShowVideoPopup showVideoPopup = new ShowVideoPopup(me.Order);
            showVideoPopup.Owner = Window.GetWindow(this);
            showVideoPopup.ShowDialog();
            return;
        }

        /// <summary>
        /// The popup edits me.Order.storeMemo; once it is confirmed the memo is sent to the server,
        /// and only on success is the memo flag raised.
        /// </summary>
        private void ShowMemoMe(OrderOrderDetailsViewModel me)
        {
            SetMemoPopup popup = new SetMemoPopup(me.Order);
            popup.Owner = Window.GetWindow(this);
            if ((popup.ShowDialog() == true) && OrderManager.Instance.UpdateOrderStoreMemo(me.Order.sn, me.Order.storeMemo))
            {
                me.Order.hasMemo = true;
            }
        }

        /// <summary>
        /// Enter in the search box runs the same search as the button.
        /// </summary>
        private void searchKeyword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                DoSearch();
            }
        }

        /// <summary>
        /// Shared by the three order lists. Selecting in one clears the other two with UnselectAll,
        /// which raises this handler again for them with nothing selected; the null checks return
        /// early so that call does not overwrite selectedOrder. It also records
        /// currentFocusedListView and enables only the buttons that fit the list and status.
        /// </summary>
        private void MemberOrderList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender == MemberOrderList)
            {
                if (MemberOrderList.SelectedItem == null)
                {
                    return;
                }

                selectedOrder = MemberOrderList.SelectedItem as OrderOrderDetailsViewModel;
                MemberOrderDoneList.UnselectAll();
                MemberDeliveryDoneList.UnselectAll();
                currentFocusedListView = MemberOrderList;

                // A WAIT order can be edited, deleted and sent to cleaning; any other in-progress
                // status can only be marked cleaning done.
                if (selectedOrder.Order.orderSttus == "WAIT")
                {
                    ModifyOrderButton.IsEnabled = true;
                    DeleteWaitOrderButton.IsEnabled = true;

                    SetToCleaningButton.IsEnabled = true;
                    SetToCleaningDoneButton.IsEnabled = false;
                }
                else
                {
                    ModifyOrderButton.IsEnabled = false;
                    DeleteWaitOrderButton.IsEnabled = false;

                    SetToCleaningButton.IsEnabled = false;
                    SetToCleaningDoneButton.IsEnabled = true;
                }

                DeleteOrderButton.IsEnabled = true;
                CleaningDoneOrderButton.IsEnabled = true;
                DeliveryDoneOrderButton.IsEnabled = false;
            }
            else if (sender == MemberOrderDoneList)
            {
                if (MemberOrderDoneList.SelectedItem == null)
                {
                    return;
                }

                selectedOrder = MemberOrderDoneList.SelectedItem as OrderOrderDetailsViewModel;
                MemberOrderList.UnselectAll();
                MemberDeliveryDoneList.UnselectAll();
                currentFocusedListView = MemberOrderDoneList;

                DeleteOrderButton.IsEnabled = true;
                CleaningDoneOrderButton.IsEnabled = false;
                DeliveryDoneOrderButton.IsEnabled = true;

            }
            else if (sender == MemberDeliveryDoneList)
            {
                if (MemberDeliveryDoneList.SelectedItem == null)
                {
                    return;
                }

                selectedOrder = MemberDeliveryDoneList.SelectedItem as OrderOrderDetailsViewModel;
                MemberOrderList.UnselectAll();
                MemberOrderDoneList.UnselectAll();
                currentFocusedListView = MemberDeliveryDoneList;

                DeleteOrderButton.IsEnabled = false;
                CleaningDoneOrderButton.IsEnabled = false;
                DeliveryDoneOrderButton.IsEnabled = false;

            }
            else
            {
                selectedOrder = null;
            }

            ShowOrderDetail(selectedOrder);
        }

        private void MemberOrderDetailList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            selectedDetailOrder = MemberOrderDetailList.SelectedItem as OrderDetailViewModel;
        }

        /// <summary>
        /// Builds fresh detail view models every time, so the line-item check boxes start
        /// unchecked. It also makes the order's customer the current customer, which later
        /// refreshes and new orders then use.
        /// </summary>
        private void ShowOrderDetail(OrderOrderDetailsViewModel selectedOrder)
        {
            List<OrderDetailVO> details = selectedOrder.Order.orderDetails;
            selectedMember = selectedOrder.Order.member;

            List<OrderDetailViewModel> detailViewModels = new List<OrderDetailViewModel>();
            foreach (OrderDetailVO detail in details)
            {
                OrderDetailViewModel model = new OrderDetailViewModel();
                model.OrderDetail = detail;
                if (!string.IsNullOrEmpty(model.OrderDetail.storeMemo) || !string.IsNullOrEmpty(model.OrderDetail.userMemo))
                    model.OrderDetail.hasMemo = true;
                model.IsChecked = false;
                model.SetHasPicture();
                model.SetDeleteAction(DeleteOrderDetailMe);
                model.SetShowMemo(ShowMemo);
                model.SetShowPicture(ShowPicture);

                detailViewModels.Add(model);
            }

            MemberOrderDetailList.ItemsSource = detailViewModels;
        }

        /// <summary>
        /// Same pattern as ShowMemoMe, for one line item identified by idx.
        /// </summary>
        private void ShowMemo(OrderDetailViewModel orderDetail)
        {
            SetMemoPopup popup = new SetMemoPopup(orderDetail.OrderDetail);
            popup.Owner = Window.GetWindow(this);
            if ((popup.ShowDialog() == true) && OrderManager.Instance.UpdateOrderDetailStoreMemo(orderDetail.OrderDetail.idx, orderDetail.OrderDetail.storeMemo))
            {
                orderDetail.OrderDetail.hasMemo = true;
            }
        }

        private void ShowPicture(OrderDetailViewModel orderDetail)
        {
            ShowPicturePopup showPicture = new ShowPicturePopup(orderDetail.OrderDetail);
            showPicture.Owner = Window.GetWindow(this);
            showPicture.ShowDialog();
        }

        /// <summary>
        /// Row-level delete for a line item: only WAIT items, with the parent order taken from the
        /// in-progress list's selection. The detail grid is not rebuilt afterwards.
        /// </summary>
        private void DeleteOrderDetailMe(OrderDetailViewModel orderDetail)
        {
            if (orderDetail.OrderDetail.prdSttus == "WAIT")
            {
                if (MessageBoxResult.Yes == MessageBox.Show("선택한 세부 주문을 삭제하시겠습니까?", "확인", MessageBoxButton.YesNo))
                {
                    // The parent comes from MemberOrderList alone, whichever list
                    // currentFocusedListView points at.
                    OrderOrderDetailsViewModel order = MemberOrderList.SelectedItem as OrderOrderDetailsViewModel;
                    if (OrderManager.Instance.DeleteOrderDetail(order.Order.agencyId, order.Order.sn, orderDetail.OrderDetail))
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


        /// <summary>
        /// After the confirm popup, deletes every checked order in the collection picked by
        /// listType with one server call each, carrying on past failures. If anything was checked
        /// it reports partial failure and reloads; if nothing was checked it deletes the order
        /// selected in the in-progress list instead, without reloading.
        /// </summary>
        private void ShowDeleteConfirmPopup(int listType)
        {
            DeleteConfirmPopup popup = new DeleteConfirmPopup("선택된 주문");
            popup.Owner = Window.GetWindow(this);
            if (popup.ShowDialog() == true)
            {
                bool somethingError = false;
                bool somethingChecked = false;

                // This local hides the items field; the fallback branch reaches the field as
                // this.items.
                ObservableCollection<OrderOrderDetailsViewModel> items = new ObservableCollection<OrderOrderDetailsViewModel>();
                if (listType == MEMBERORDER_LIST)
                {
                    items = ItemsProceeding;
                }
                else if (listType == MEMBERORDERDONE_LIST)
                {
                    items = ItemsDone;
                }
                else if (listType == MEMBERDELIVERYDONE_LIST)
                {
                    items = ItemsDeliDone;
                }
                else if (listType == MEMBERORDERDETAIL_LIST)
                {
                    items = ItemsDeliDone;
                }
                else
                {
                    items = this.items;
                }

                foreach (OrderOrderDetailsViewModel item in items)
                {
                    if (item.IsChecked == true)
                    {
                        if (!somethingChecked)
                        {
                            somethingChecked = true;
                        }

                        if (!OrderManager.Instance.DeleteOrder(item.Order))
                        {
                            somethingError = true;
                        }
                    }
                }

                if (somethingChecked)
                {
                    if (somethingError)
                    {
                        MessageBox.Show("선택한 주문 중 일부는 삭제에 실패했습니다.");
                    }
                    SearchData();
                }
                else
                {
                    if (!OrderManager.Instance.DeleteOrder((MemberOrderList.SelectedItem as OrderOrderDetailsViewModel).Order))
                    {
                        MessageBox.Show("선택한 주문 삭제에 실패했습니다.");
                    }
                }
            }
        }

        /// <summary>
        /// Copies the header box's nullable IsChecked value to every row of the matching list, so
        /// the rows follow the header exactly.
        /// </summary>
        private void HeaderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (sender == MemberOrderList_CheckBox)
            {
                foreach (OrderOrderDetailsViewModel item in ItemsProceeding)
                {
                    item.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
            else if (sender == MemberOrderDoneList_CheckBox)
            {
                foreach (OrderOrderDetailsViewModel item in ItemsDone)
                {
                    item.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
            else if (sender == MemberDeliveryDoneList_CheckBox)
            {
                foreach (OrderOrderDetailsViewModel item in ItemsDeliDone)
                {
                    item.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
        }

        /// <summary>
        /// Same for the line items of the detail grid; does nothing while no order's items are
        /// shown.
        /// </summary>
        private void SubHeaderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (MemberOrderDetailList.ItemsSource == null)
                return;

            foreach (var item in MemberOrderDetailList.ItemsSource)
            {
                (item as OrderDetailViewModel).IsChecked = (sender as CheckBox).IsChecked;
            }
        }

        private void MemberOrderList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Pending orders are held by OrderManager as AddOrderPopup windows. With one it is
        /// reopened directly, with several the user picks one; either way it is removed from the
        /// pending list before it is shown again.
        /// </summary>
        private void OpenPendingList()
        {
            //보류주문 리스트에 보류중인 주문이 있는경우
            if (OrderManager.Instance.PendingOrders.Count > 0)
            {
                //리스트에 여러개의 보류주문이 있는 경우
                if (OrderManager.Instance.PendingOrders.Count > 1)
                {
                    SelectPendingOrderPopup selectPendingOrderPopup = new SelectPendingOrderPopup();
                    selectPendingOrderPopup.Owner = Window.GetWindow(this);
                    if (selectPendingOrderPopup.ShowDialog() == true)
                    {
                        AddOrderPopup selectedPopup = selectPendingOrderPopup.SelectedPopup;
                        OrderManager.Instance.RemovePendingOrder(selectedPopup);

                        selectedPopup.ShowDialog();
                    }
                }
                else
                {
                    AddOrderPopup selectedPopup = OrderManager.Instance.PendingOrders[0];
                    OrderManager.Instance.RemovePendingOrder(selectedPopup);
                    selectedPopup.ShowDialog();
                }
            }
            else
            {
                MessageBox.Show("보류된 주문이 없습니다.");
            }
        }

        /// <summary>
        /// Maps the clicked header to the property path to sort by and sorts ascending under this
        /// list's key; any header not listed returns without sorting.
        /// </summary>
        private void GridViewProceedingColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            string direction = null;
            if (sender == ColAmount)
            {
                direction = "Order.totamt";
            }
            else if (sender == ColAddAmount)
            {
                direction = "Order.totAddpc";
            }
            else if (sender == ColOrderDate)
            {
                direction = "Order.frstRegistPnttm";
            }
            else if (sender == ColQty)
            {
                direction = "Order.orderQy";
            }
            else if (sender == ColStatus)
            {
                direction = "Order.orderSttus";
            }
            else if (sender == ColReceiptNo)
            {
                direction = "ReceiptNo";
            }
            if (direction == null)
            {
                return;
            }
            ListViewManager.SortGrid(MemberOrderList, "CLEAN_MEMBER_ORDER_LIST", direction, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Same as the in-progress handler for the cleaning-done list, where the container number
        /// takes the order date's place.
        /// </summary>
        private void GridViewDoneColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            string direction = null;
            if (sender == ColAmountDone)
            {
                direction = "Order.totamt";
            }
            else if (sender == ColAddAmountDone)
            {
                direction = "Order.totAddpc";
            }
            else if (sender == ColContainerDone)
            {
                direction = "Order.containerNo";
            }
            else if (sender == ColQtyDone)
            {
                direction = "Order.orderQy";
            }
            else if (sender == ColStatusDone)
            {
                direction = "Order.orderSttus";
            }
            else if (sender == ColReceiptNoDone)
            {
                direction = "ReceiptNo";
            }
            if (direction == null)
            {
                return;
            }
            ListViewManager.SortGrid(MemberOrderDoneList, "CLEAN_MEMBER_DONE_ORDER_LIST", direction, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Same again for the delivery-done list, with the same six sort fields as the in-progress
        /// list.
        /// </summary>
        private void GridViewDeliveryDoneColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            string direction = null;
            if (sender == ColAmountDeliDone)
            {
                direction = "Order.totamt";
            }
            else if (sender == ColAddAmountDeliDone)
            {
                direction = "Order.totAddpc";
            }
            else if (sender == ColOrderDateDeliDone)
            {
                direction = "Order.frstRegistPnttm";
            }
            else if (sender == ColQtyDeliDone)
            {
                direction = "Order.orderQy";
            }
            else if (sender == ColStatusDeliDone)
            {
                direction = "Order.orderSttus";
            }
            else if (sender == ColReceiptNoDeliDone)
            {
                direction = "ReceiptNo";
            }
            if (direction == null)
            {
                return;
            }
            ListViewManager.SortGrid(MemberDeliveryDoneList, "CLEAN_MEMBER_DONE_DELIVERY_LIST", direction, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Sorts the detail grid by line-item fields under the detail list's key.
        /// </summary>
        private void DetailGridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            string direction = null;
            if (sender == DColStatus)
            {
                direction = "OrderDetail.prdSttus";
            }
            else if (sender == DColQuickClean)
            {
                direction = "OrderDetail.quickClean";
            }
            else if (sender == DColRepair)
            {
                direction = "OrderDetail.repair";
            }
            else if (sender == DColTag)
            {
                direction = "OrderDetail.tagId";
            }
            else if (sender == DColColor)
            {
                direction = "OrderDetail.prdColor";
            }
            else if (sender == DColAmount)
            {
                direction = "OrderDetail.prdPc";
            }
            else if (sender == DColAddAmount)
            {
                direction = "OrderDetail.prdAddpc";
            }
            if (direction == null)
            {
                return;
            }
            ListViewManager.SortGrid(MemberOrderDetailList, "CLEAN_MEMBER_ORDER_DETAIL_LIST", direction, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Posts the visibility change from a pool thread to the UI thread's context, so it takes
        /// effect after the work already queued there, and the caller does not wait for it.
        /// </summary>
        private async void ShowHideLoadingPanel(bool visible)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(
                    new SendOrPostCallback(
                        o =>
                        {
                            LoadingPanel.DeferedVisibility = visible;
                        }
                    )
                    , null
                );
            });
        }

        private void SourcingOrderButton_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Deletes checked line items of the order selected in whichever list last had a selection.
        /// Checked items not in WAIT are skipped without notice. Example: 3 checked WAIT items with
        /// one failure report 2 successes and 1 failure.
        /// </summary>
        private void DeleteOrderButton_Click(object sender, RoutedEventArgs e)
        {
            if (MemberOrderDetailList.ItemsSource == null)
                return;

            List<OrderDetailVO> checkedItems = new List<OrderDetailVO>();

            foreach (var item in MemberOrderDetailList.ItemsSource)
            {
                OrderDetailViewModel vm = (OrderDetailViewModel)item;

                if (vm.IsChecked == true && vm.OrderDetail.prdSttus == "WAIT")
                {
                    checkedItems.Add(vm.OrderDetail);
                }
            }
            if (checkedItems.Count > 0)
            {
                int deleteSuccessCount = 0;
                int deleteFailCount = 0;

                // currentFocusedListView is set only by the selection handler, so it refers to the
                // list where an order was last picked.
                OrderOrderDetailsViewModel viewModel = currentFocusedListView.SelectedItem as OrderOrderDetailsViewModel;
                foreach (OrderDetailVO od in checkedItems)
                {
                    if (OrderManager.Instance.DeleteOrderDetail(viewModel.Order.agencyId, viewModel.Order.sn, od))
                    {
                        deleteSuccessCount++;
                    }
                    else
                    {
                        deleteFailCount++;
                    }
                }
                // The order is fetched again from the server so the grid shows what remains;
                // sn.Value throws if the order has no serial number.
                OrderOrderDetailsVO order = OrderManager.Instance.FindOrder(UserManager.Instance.MemberInfo.agencyId, viewModel.Order.sn.Value);//리스트 영역
                viewModel.Order = order;
                ShowOrderDetail(viewModel);

                MessageBox.Show(string.Format("대기중인 상세주문이 삭제되었습니다.(성공 {0}개, 실패 {1}개)", deleteSuccessCount, deleteFailCount));
            }
            else
            {
                MessageBox.Show("선택된 대기중의 상세주문이 없습니다.");
            }

        }

        /// <summary>
        /// Collects every checked line item, whatever its status, and passes them to
        /// ChangeDetailOrderStatus; with none checked it only shows a message.
        /// </summary>
        private void ChangeSelectedOrderDetailsStatus(string orderStatus)
        {
            if (MemberOrderDetailList.ItemsSource == null)
                return;

            List<OrderDetailVO> updateTargets = new List<OrderDetailVO>();

            foreach (var item in MemberOrderDetailList.ItemsSource)
            {
                OrderDetailViewModel vm = (OrderDetailViewModel)item;

                if (vm.IsChecked == true)
                {
                    updateTargets.Add(vm.OrderDetail);
                }
            }

            if (updateTargets.Count > 0)
            {
                ChangeDetailOrderStatus(orderStatus, updateTargets);
            }
            else
            {
                MessageBox.Show("체크된 상세주문이 없습니다.");
            }
        }

        private void CleaningDoneOrderButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectedOrderDetailsStatus("CLEANINGDONE");
        }

        private void DeliveryDoneOrderButton_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectedOrderDetailsStatus("DELIVERTYDONE");
        }

        private void ReceiptOrderButton_Click(object sender, RoutedEventArgs e)
        {
            ShowPrintReceipt();
        }

        /// <summary>
        /// Wraps the checked line items and the current customer in a new order view model, opens
        /// the claim flow through SetASOrder, and then marks those items DELIVERTYDONE on the order
        /// selected in the focused list.
        /// </summary>
        private void ASButton_Click(object sender, RoutedEventArgs e)
        {
            //체크된 상세주문으로 를 클레임_상세_생성

            if (MemberOrderDetailList.ItemsSource == null)
                return;

            List<OrderDetailVO> checkedItems = new List<OrderDetailVO>();

            foreach (var item in MemberOrderDetailList.ItemsSource)
            {
                OrderDetailViewModel vm = (OrderDetailViewModel)item;

                if (vm.IsChecked == true)
                {
                    checkedItems.Add(vm.OrderDetail);
                }
            }

            if (checkedItems.Count > 0)
            {

                OrderOrderDetailsViewModel o = new OrderOrderDetailsViewModel();
                OrderOrderDetailsVO amo = new OrderOrderDetailsVO();

                amo.member = selectedMember;
                amo.orderDetails = checkedItems;
                o.Order = amo;

                SetASOrder(o);
                ChangeDetailOrderStatus("DELIVERTYDONE", checkedItems);
            }
            else
            {
                MessageBox.Show("체크된 상세주문이 없습니다.");
            }
        }

        /// <summary>
        /// The settings popup receives this control; once it closes, the lists are bound to their
        /// collections again.
        /// </summary>
        private void CellSettingButton_Click(object sender, RoutedEventArgs e)
        {
            CleanProcessCellSettingPopup _setControl = new CleanProcessCellSettingPopup(this);
            _setControl.Owner = Window.GetWindow(this);
            _setControl.ShowDialog();

            MemberOrderList.ItemsSource = ItemProceedingCollection;
            MemberOrderDoneList.ItemsSource = ItemDoneCollection;
            MemberDeliveryDoneList.ItemsSource = ItemDeliDoneCollection;
        }

        private void OpenPendingOrderButton_Click(object sender, RoutedEventArgs e)
        {
            OpenPendingList();
        }

        /// <summary>
        /// Updates line items of the order selected in the focused list, then reloads the list and
        /// fetches that order again. If the order's own status did not change, the detail grid is
        /// redrawn from the fresh order and a cleaning-done notice is sent when that status is
        /// CLEANINGDONE; if it changed, the lists are repartitioned because the order may belong to
        /// another list now.
        /// </summary>
        private void ChangeDetailOrderStatus(string orderStatus, List<OrderDetailVO> checkedItems)
        {
            OrderOrderDetailsViewModel viewModel = currentFocusedListView.SelectedItem as OrderOrderDetailsViewModel;

            if (OrderManager.Instance.UpdateOrderDetailStatus((int)viewModel.Order.sn, orderStatus, UserManager.Instance.MemberInfo.userId, checkedItems))
            {
                MessageBox.Show("상태 변경 성공");
                GetMemberOrderList(selectedMember.userId);
                OrderOrderDetailsVO order = OrderManager.Instance.FindOrder(UserManager.Instance.MemberInfo.agencyId, (int)viewModel.Order.sn);//리스트 영역
                if (viewModel.Order.orderSttus == order.orderSttus)
                {
                    if (viewModel.Order.orderSttus == "CLEANINGDONE")//세탁완료 일때 sms 보낸다.
                    {
                        List<OrderOrderDetailsVO> updateTargets = new List<OrderOrderDetailsVO>();
                        updateTargets.Add(viewModel.Order);
                        OrderManager.Instance.SendCleaningDoneMessage(updateTargets);
                    }

                    viewModel.Order = order;
                    ShowOrderDetail(viewModel);
                }
                else
                {
                    FilterItemsMain();
                }
            }
            else
            {
                MessageBox.Show("상태 변경 실패");
            }
        }

        /// <summary>
        /// SelectionChanged is a routed event that bubbles, so selections inside the list views on
        /// the tabs also reach this handler; the Source check keeps only changes of the tab itself.
        /// Tab 0 shows the cleaning-done buttons and any other tab the delivery-done buttons.
        /// </summary>
        private void DoneTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl tabControl = sender as TabControl;

            if (e.Source != tabControl)
            {
                return;
            }

            if (tabControl != null)
            {
                if (tabControl.SelectedIndex == 0)
                {
                    OrderDoneListButtonGrid.Visibility = System.Windows.Visibility.Visible;
                    DeliveryDoneListButtonGrid.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    OrderDoneListButtonGrid.Visibility = System.Windows.Visibility.Collapsed;
                    DeliveryDoneListButtonGrid.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }
    }
}
