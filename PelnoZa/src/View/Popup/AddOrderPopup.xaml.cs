/*
 * Runs one order-intake window: item lines are collected into an order, totals, points and prepaid
 * balance are worked out, and the order is then saved, paid, printed and messaged. Three
 * constructors cover an existing or prebuilt order, a new member order (optionally seeded with
 * claim lines), and a new non-member order; all set mode flags and then call Init, which fills the
 * shared OrderDetailsMetaInfo and binds it to the sum and payment grids. Product categories from
 * ProductManager feed AddOrderDetail, and every price change on a line goes through
 * CalcOrderDetailPrdPcSum and CalcOrderSum. DoPayment reads the shared order, orderDetails and
 * orderDetailMetaInfo and takes one of two paths. New orders are inserted with
 * OrderManager.AddOrder, existing ones are sent with UpdateOrder, and payments, receipt printing,
 * client messages and status changes follow. Window_Closed removes an inserted order and the
 * camera recording whenever the window closes without DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interop;
using GalaSoft.MvvmLight;
using MessageBox = System.Windows.MessageBox;

using PelnoZa.VO;
using PelnoZa.Management;
using PelnoZa.ViewModel;
using PelnoZa.View.ViewModel;
using Xceed.Wpf.Toolkit;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// AddOrderPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddOrderPopup : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Captured on the UI thread at construction; DoPayment and ShowHideLoadingPanel post their
        /// UI work back through it from Task.Run, so a window built on a thread with no
        /// SynchronizationContext would fail there with a NullReferenceException.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext;

        #region 멤버변수
        /// <summary>
        /// True only when an order with an sn is opened outside AS mode; it selects UpdateOrder
        /// over AddOrder in DoPayment and the defaults Init applies.
        /// </summary>
        private bool isUpdate = false;
        /// <summary>
        /// When true, OrderManager.RemoveCollectCall is called for the order after a successful
        /// insert, and after a successful PaymentPopup on the update path.
        /// </summary>
        private bool fromCollectCall = false;

        /// <summary>
        /// Set by the first constructor and flipped by the to-payment and to-order buttons; it is
        /// copied to each line view model and decides whether the recording name is stored in
        /// userPhoto2 or userPhoto1.
        /// </summary>
        private bool isPayMode = false;
        /// <summary>
        /// View-only mode: Init shows the payment grid with the form hidden and the accept button
        /// collapsed, and skips loading products.
        /// </summary>
        private bool isShow = false;
        /// <summary>
        /// AS mode forces isUpdate false even for an order that has an sn, and makes Init call
        /// DoPayment at once with IsAS set.
        /// </summary>
        private bool isASMode = false;
        private bool isSetPayAndFinal = false;
        /// <summary>
        /// Set only by the DummyMemberVO constructor; it hides the member-favorites category and
        /// makes DoPayment create and register a generated member before inserting the order.
        /// </summary>
        private bool isNonMemberOrder = false;

        /// <summary>
        /// Set by the member and dummy-member constructors and stays null with the order
        /// constructor; DoUnpayPay attaches it to every settlement record it creates.
        /// </summary>
        private MemberVO currentMember;
        private DummyMemberVO dummyMember;
        /// <summary>
        /// Payment result handed to PaymentManager in DoUnpayPay: the PaymentPopup result after a
        /// card or receipt payment, or a fresh empty CATPaymentResultVO on the paths that pay
        /// locally.
        /// </summary>
        private CATPaymentResultVO vo = null;

        private bool isClaim = false;

        /// <summary>
        /// Lines shown in both OrderDetailList and OrderDetailPayList; it is the single source for
        /// the sums, for Count after deletes and for the order.orderDetails that DoPayment sends.
        /// </summary>
        private ObservableCollection<OrderDetailViewModel> orderDetails = new ObservableCollection<OrderDetailViewModel>();

        /// <summary>
        /// The order being built; DoPayment writes the form into it, and after a successful insert
        /// replaces it with the copy read back by OrderManager.FindOrder.
        /// </summary>
        OrderOrderDetailsVO order;
        /// <summary>
        /// Shared totals and choices object; the same instance is the DataContext of three grids,
        /// so every property it raises is seen by all of them.
        /// </summary>
        OrderDetailsMetaInfo orderDetailMetaInfo = new OrderDetailsMetaInfo();

        /// <summary>
        /// All orders of this member for the logged-in agency, fetched in Init with an empty status
        /// argument.
        /// </summary>
        private List<OrderOrderDetailsVO> userOrderList;
        /// <summary>
        /// Orders from userOrderList with unpayTotamt above 0; Init sums it into UnpayTotalAmount
        /// and DoUnpayPay settles each entry other than the current order.
        /// </summary>
        private List<OrderOrderDetailsVO> userUnpayList = new List<OrderOrderDetailsVO>();

        private string prevPayType = string.Empty;

        /// <summary>
        /// Passed to ReceiptPrintPopup.FinalPrint on every print; the receipt radio buttons replace
        /// it with the number in their Tag.
        /// </summary>
        private int receiptCount = 1;
        #endregion


        #region 생성자
        /// <summary>
        /// isPayMode must be assigned before the detail loop, because AddOrderDetail copies it onto
        /// each line view model.
        /// </summary>
        public AddOrderPopup(OrderOrderDetailsVO order, bool fromCollectCall, bool isPayMode = false, bool isShow = false, bool isAS = false, bool isSetPayAndFinal = false)
        {
            InitializeComponent();
            this.synchronizationContext = SynchronizationContext.Current;

            this.fromCollectCall = fromCollectCall;

            this.isPayMode = isPayMode;
            this.isShow = isShow;
            this.isASMode = isAS;
            this.isSetPayAndFinal = isSetPayAndFinal;

            this.order = order;
            // Overwrites collectDate on the caller's object, not on a copy.
            this.order.collectDate = DateTime.Now;
            this.AgencyMemo.Text = order.storeMemo;

            // Example: an order with sn null, or any order opened with isAS true, is handled as a
            // new insert; an order with sn 57 and isAS false is updated.
            if (order.sn == null || this.isASMode == true)
            {
                this.isUpdate = false;
            }
            else
            {
                this.isUpdate = true;
            }

            prevPayType = order.purchaseType;
            // A null usePoint counts as 0.
            orderDetailMetaInfo.AlreadyUsePoint = (order.usePoint == null) ? 0 : order.usePoint.Value;

            // Each existing line is re-added through AddOrderDetail, which adds its prices to
            // MasterSum and AddAmount; Init must run afterwards so that CalcOrderSum and the
            // UsePrePaid reset already see these sums. A null orderDetails list makes the foreach
            // throw.
            foreach (OrderDetailVO orderDetail in order.orderDetails)
            {
                AddOrderDetail(orderDetail);
            }

            Init();
        }

        /// <summary>
        /// New order for a known member; claimTargets, when given, are cloned as zero-price RETURN
        /// lines before Init runs.
        /// </summary>
        public AddOrderPopup(MemberVO member, bool isClaim = false, List<OrderDetailViewModel> claimTargets = null)
        {
            InitializeComponent();
            this.currentMember = member;

            this.synchronizationContext = SynchronizationContext.Current;

            this.isClaim = isClaim;

            this.order = new OrderOrderDetailsVO();
            this.order.member = member;
            // Only a starting value: Init sets IsCash for every new order, so DoPayment normally
            // replaces it with CASH or the method chosen later.
            this.order.purchaseType = "AS";
            if (claimTargets != null)
            {
                AddASTargets(claimTargets);
            }
            this.isUpdate = false;

            Init();
        }

        /// <summary>
        /// New order for a non-member; the DummyMemberVO supplies the member data and an optional
        /// collect date that Init copies into CollectDate.
        /// </summary>
        public AddOrderPopup(DummyMemberVO dummyMember)
        {
            InitializeComponent();
            this.currentMember = dummyMember.memberVo;
            this.synchronizationContext = SynchronizationContext.Current;
            this.dummyMember = new DummyMemberVO();
            this.dummyMember = dummyMember;
            this.order = new OrderOrderDetailsVO();
            this.order.member = dummyMember.memberVo;
            this.order.purchaseType = "AS";
            this.isUpdate = false;
            isNonMemberOrder = true;

            Init();
        }

        /// <summary>
        /// Clones each claim line so the caller's view models are not changed, sets its price to 0
        /// and its status to RETURN, and wires the same change, delete and colour handlers as a
        /// normal line; Count is raised but MasterSum is left as it is.
        /// </summary>
        private void AddASTargets(List<OrderDetailViewModel> claimTargets)
        {
            foreach (OrderDetailViewModel item in claimTargets)
            {
                OrderDetailViewModel newOrder = item.Clone();

                newOrder.OrderDetail.prdPc = 0;
                newOrder.OrderDetail.prdSttus = "RETURN";
                orderDetailMetaInfo.Count++;

                newOrder.OrderDetail.PropertyChanged += new PropertyChangedEventHandler(OrderDetail_PropertyChanged);

                newOrder.SetDeleteAction(new Action<OrderDetailViewModel>(OrderDetailDelete));
                newOrder.SetSelectColorAction(new Action<OrderDetailViewModel>(SelectColor));
                orderDetails.Add(newOrder);
            }
        }

        #endregion



        #region 초기값 세팅

        /// <summary>
        /// After a successful insert this returns the order read back from the server, not the
        /// object first passed in.
        /// </summary>
        public OrderOrderDetailsVO Order
        {
            get { return this.order; }
        }

        /// <summary>
        /// Order matters: the meta object is filled with member data, the unpaid list is fetched,
        /// defaults for a new or an edited order are applied, the grids are bound, and only then
        /// does the mode-specific step run (immediate AS payment, pay panel, view panel, or product
        /// list).
        /// </summary>
        private void Init()
        {
            this.PayGrid.Visibility = System.Windows.Visibility.Collapsed;
            if (isNonMemberOrder)
            {
                // A non-null collect hope date later makes DoPayment give the non-member order and
                // its lines the WAIT status.
                if (dummyMember.collectHopeDate != null)
                {
                    orderDetailMetaInfo.CollectDate = dummyMember.collectHopeDate;
                }                
            }

            // The camera model is created and loaded here so that the control is ready when
            // Window_Loaded starts recording.
            CameraViewModel model = new CameraViewModel();
            model.OnWindowLoaded();
            this.CameraVideoDeviceControl.DataContext = model;

            // Reset to 0 here; only the pay-mode branch of an edited order recomputes it from the
            // stored totals.
            orderDetailMetaInfo.PayCompleteAmount = 0;
            MainGrid.DataContext = order.member;
            orderDetailMetaInfo.PropertyChanged += new PropertyChangedEventHandler(OrderDetailMetaInfo_PropertyChanged);
            // A null member point balance counts as 0.
            orderDetailMetaInfo.Point = order.member.point == null ? 0 : (int)order.member.point;
            orderDetailMetaInfo.MyPrePaidAmount = order.member.prePaid;
            // Goes through the UsePrePaid setter, which fills PrePaid with the balance set on the
            // line above and rebuilds TotalPayAmount and PayAmount, so MyPrePaidAmount has to be
            // set first.
            orderDetailMetaInfo.UsePrePaid = 0;
            orderDetailMetaInfo.IsSendSMS = true;

            // The list must not be null and every order in it must have an unpayTotamt value;
            // .Value on a null unpayTotamt throws InvalidOperationException.
            userOrderList = OrderManager.Instance.FindOrdersByUserIdAndStatus(UserManager.Instance.MemberInfo.agencyId, "", order.member.userId);
            userUnpayList.Clear();
            foreach (OrderOrderDetailsVO item in userOrderList)
            {
                if (item.unpayTotamt.Value > 0)
                {
                    userUnpayList.Add(item);
                }
            }

            //수정주문이 아니면
            if (!isUpdate)
            {
                // The default due date is today plus the CompleteDueDate setting in days; cash
                // payment and a store visit are preselected.
                orderDetailMetaInfo.DeliveryDate = DateTime.Now.AddDays(PelnoZa.Properties.Settings.Default.CompleteDueDate);
                orderDetailMetaInfo.IsCash = true;
                orderDetailMetaInfo.IsVisitAt = true;

                // Example: two unpaid orders of 5000 and 7000 give UnpayTotalAmount 12000.
                int unpaidAmount = 0;
                foreach (OrderOrderDetailsVO item in userUnpayList)
                {
                    unpaidAmount += item.unpayTotamt.Value;
                }
                orderDetailMetaInfo.UnpayTotalAmount = unpaidAmount;
                orderDetailMetaInfo.ExtraUnpayTotalAmount = 0;
            }
            else
            {
                // The order being edited is left out so its own balance is not counted as an old
                // debt. Example: unpaid orders sn 10 (5000) and sn 11 (7000) while sn 11 is edited
                // give 5000.
                int unpaidAmount = 0;
                foreach (OrderOrderDetailsVO item in userUnpayList)
                {
                    if (item.sn != order.sn)
                    {
                        unpaidAmount += item.unpayTotamt.Value;
                    }
                }
                orderDetailMetaInfo.UnpayTotalAmount = unpaidAmount;
                orderDetailMetaInfo.ExtraUnpayTotalAmount = 0;
                // A null dlvHopeDt falls back to the same default as a new order.
                orderDetailMetaInfo.DeliveryDate = order.dlvHopeDt == null ? DateTime.Now.AddDays(PelnoZa.Properties.Settings.Default.CompleteDueDate) : order.dlvHopeDt.Value;

                // Two separate chains, as in DoPayment: the first maps CARD or CASH and the second
                // UNPAIED or AS, and because the flag setters clear each other only the last one
                // set stays true.
                if (order.purchaseType == "CARD")
                {
                    orderDetailMetaInfo.IsCard = true;
                }
                else if (order.purchaseType == "CASH")
                {
                    orderDetailMetaInfo.IsCash = true;
                }
                if (order.purchaseType == "UNPAIED")
                {
                    orderDetailMetaInfo.IsUnpaid = true;
                }
                else if (order.purchaseType == "AS")
                {
                    orderDetailMetaInfo.IsAS = true;
                }

                if (isPayMode)
                {
                    // Amount already paid = totamt + AddAmount - unpayTotamt. Example: totamt
                    // 30000, AddAmount 2000 and unpayTotamt 12000 give 20000; CalcOrderSum then
                    // sets TotalPayAmount to 32000 - 20000 = 12000 when no points are used, and
                    // PayAmount 12000 fits that cap, so UnpayAmount becomes 0.
                    orderDetailMetaInfo.PayCompleteAmount = order.totamt.Value + orderDetailMetaInfo.AddAmount - order.unpayTotamt.Value;
                    CalcOrderSum(orderDetailMetaInfo.MasterSum, orderDetailMetaInfo.AddAmount);
                    orderDetailMetaInfo.PayAmount = order.unpayTotamt.Value;
                    // An order stored as unpaid gets cash preselected, so the payment panel opens
                    // with a method chosen.
                    if (order.purchaseType == "UNPAIED")
                    {
                        orderDetailMetaInfo.IsCash = true;
                    }
                }

                // visitAt "Y" means a visit; any other value, including null, means delivery.
                if (order.visitAt == "Y")
                {
                    orderDetailMetaInfo.IsVisitAt = true;
                    orderDetailMetaInfo.IsDelivery = false;
                }
                else
                {
                    orderDetailMetaInfo.IsVisitAt = false;
                    orderDetailMetaInfo.IsDelivery = true;
                }
                orderDetailMetaInfo.IsCollect = false;
            }

            // One meta object and one line collection back both the order view and the payment
            // view, so switching panels needs no copying.
            OrderDetailSumGrid.DataContext = orderDetailMetaInfo;
            OrderDetailPaySumGrid.DataContext = orderDetailMetaInfo;
            PayInfoGrid.DataContext = orderDetailMetaInfo;
            OrderDetailList.ItemsSource = orderDetails;
            OrderDetailPayList.ItemsSource = orderDetails;

            isInit = true;

            // In AS mode the payment starts straight from Init, without the loading panel and
            // without restoring column order.
            if (isASMode)
            {
                orderDetailMetaInfo.IsAS = true;
                DoPayment();
            }
            else
            {
                // Column order is restored in every mode except AS.
                SetListColumnOrders();

                if (isPayMode)
                {
                    OrderGrid.Visibility = System.Windows.Visibility.Collapsed;
                    PayGrid.Visibility = System.Windows.Visibility.Visible;
                    PayInfoChildArea.Visibility = System.Windows.Visibility.Visible;

                    // PrePaid here is the member's remaining balance, filled when UsePrePaid was
                    // reset earlier in Init.
                    if(orderDetailMetaInfo.PrePaid > 0)
                    {
                        CheckAndSetPrePaid();
                    }
                }

                // View-only: the payment panel is shown with its form hidden and the accept button
                // collapsed.
                if (isShow)
                {
                    this.PayInfoFormGrid.Visibility = System.Windows.Visibility.Hidden;
                    OrderGrid.Visibility = System.Windows.Visibility.Collapsed;
                    PayGrid.Visibility = System.Windows.Visibility.Visible;
                    this.AcceptOrderButton.Visibility = System.Windows.Visibility.Collapsed;
                }

                // Products and categories are loaded only when the window is used to enter lines.
                if (!isPayMode && !isShow)
                {
                    GetProducts();
                    SetFisrtCategoryOn();
                }
            }
        }

        /// <summary>
        /// Items[0] always exists after GetProducts, because the agency favorites category is
        /// always added; it is the member favorites for a member order and the agency favorites for
        /// a non-member order.
        /// </summary>
        private void SetFisrtCategoryOn()
        {
            ProductCategoryViewModel cate = CategoryListView.Items[0] as ProductCategoryViewModel;
            cate.IsChecked = true;
            SelectCategory(cate);
        }

        private void OrderDetailMetaInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            
        }

        #region 리스트 뷰 컬럼 순서
        /// <summary>
        /// Both lists are tagged and then restored under the same key, so a column moved in either
        /// list is saved for both. The CollectionChanged handlers are attached only after the
        /// restore, so the moves made while restoring are not saved back.
        /// </summary>
        private void SetListColumnOrders()
        {
            ListViewManager.SetListColumnTag(OrderDetailList);
            ListViewManager.SetListColumnOrder(OrderDetailList, "ADD_ORDER_ORDER_DETAIL_LIST");
            (OrderDetailList.View as GridView).Columns.CollectionChanged += OrderDetailListColumns_CollectionChanged;

            ListViewManager.SetListColumnTag(OrderDetailPayList);
            ListViewManager.SetListColumnOrder(OrderDetailPayList, "ADD_ORDER_ORDER_DETAIL_LIST");
            (OrderDetailPayList.View as GridView).Columns.CollectionChanged += OrderDetailPayListColumns_CollectionChanged;
        }

        /// <summary>
        /// Runs on every change to the column collection, so each move is saved at once.
        /// </summary>
        private void OrderDetailListColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(OrderDetailList, "ADD_ORDER_ORDER_DETAIL_LIST");
        }

        private void OrderDetailPayListColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(OrderDetailPayList, "ADD_ORDER_ORDER_DETAIL_LIST");
        }
        #endregion

        #endregion



        #region 종료 버튼
        /// <summary>
        /// Setting DialogResult to false marks the window as not accepted, so Window_Closed deletes
        /// any order already inserted and the recording file.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #endregion

        #region 주문서
        /// <summary>
        /// Wraps a stored line for display and adds its prices to the running sums. Example: lines
        /// priced 10000 with 2000 extra and 5000 with 0 extra give MasterSum 15000, AddAmount 2000
        /// and OrderSum 17000. prdAddpc and prdPc must have values, since .Value on null throws.
        /// </summary>
        private void AddOrderDetail(OrderDetailVO orderDetail)
        {
            OrderDetailViewModel newOrder = new OrderDetailViewModel();
            newOrder.OrderDetail = orderDetail;
            orderDetailMetaInfo.AddAmount += orderDetail.prdAddpc.Value;
            orderDetailMetaInfo.MasterSum += orderDetail.prdPc.Value;
            CalcOrderSum(orderDetailMetaInfo.MasterSum, orderDetailMetaInfo.AddAmount);
            orderDetailMetaInfo.Count++;
            // Subscribing here makes later edits to prdAddpc, quickClean or repair on this line
            // recompute the sums through OrderDetail_PropertyChanged.
            orderDetail.PropertyChanged += new PropertyChangedEventHandler(OrderDetail_PropertyChanged);

            newOrder.SetDeleteAction(new Action<OrderDetailViewModel>(OrderDetailDelete));
            newOrder.SetSelectColorAction(new Action<OrderDetailViewModel>(SelectColor));
            newOrder.SetShowMemo(new Action<OrderDetailViewModel>(ShowMemo));
            newOrder.isPayMode = isPayMode; 
            orderDetails.Add(newOrder);
        }

        /// <summary>
        /// Builds a new line from a clicked product: status CLEANING, quantity 1, opaque black ARGB
        /// colour, no ironing, no quick cleaning and no repair. prdAddpc stays unset, which
        /// CalcOrderDetailPrdPcSum treats as 0. The product must have a price, because prdPc.Value
        /// is read.
        /// </summary>
        private void AddOrderDetail(AgencyProductViewModel model)
        {
            OrderDetailVO orderDetail = new OrderDetailVO();
            orderDetail.ctgryCode = model.Product.ctgryCode;
            orderDetail.ctgryNm = model.Product.ctgryNm;
            // Concatenation with an empty string stores the product code as a string.
            orderDetail.prdCode = model.Product.prdCode + "";
            orderDetail.prdNm = model.Product.prdNm;
            orderDetail.prdPc = model.Product.prdPc;
            orderDetail.prdSttus = "CLEANING";
            orderDetail.prdQy = 1;
            orderDetail.prdColor = "#FF000000";
            orderDetail.ironing = "N";
            orderDetail.quickClean = "N";
            orderDetail.repairAmount = 0;

            OrderDetailViewModel newOrder = new OrderDetailViewModel();
            newOrder.OrderDetail = orderDetail;
            orderDetailMetaInfo.MasterSum += orderDetail.prdPc.Value;
            CalcOrderSum(orderDetailMetaInfo.MasterSum, orderDetailMetaInfo.AddAmount);
            orderDetailMetaInfo.Count++;
            orderDetail.PropertyChanged += new PropertyChangedEventHandler(OrderDetail_PropertyChanged);

            newOrder.SetDeleteAction(new Action<OrderDetailViewModel>(OrderDetailDelete));
            newOrder.SetSelectColorAction(new Action<OrderDetailViewModel>(SelectColor));
            newOrder.SetShowMemo(new Action<OrderDetailViewModel>(ShowMemo));

            orderDetails.Add(newOrder);

            // The new line is selected and scrolled into view, so it is visible after a product is
            // clicked.
            OrderDetailList.SelectedItem = newOrder;
            OrderDetailList.ScrollIntoView(OrderDetailList.SelectedItem);
        }

        /// <summary>
        /// Modal memo editor for one line, owned by this window.
        /// </summary>
        private void ShowMemo(OrderDetailViewModel orderDetail)
        {
            SetMemberMemoPopup popup = new SetMemberMemoPopup(orderDetail, false);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();
        }

        public void SelectColor(OrderDetailViewModel orderDetail)
        {

        }

        /// <summary>
        /// Called from a line's delete action; the sums are rebuilt from the remaining lines, not
        /// by subtracting. Example: removing a 5000 line from 10000 and 5000 leaves MasterSum 10000
        /// and Count 1.
        /// </summary>
        public void OrderDetailDelete(OrderDetailViewModel orderDetail)
        {
            orderDetails.Remove(orderDetail);
            orderDetailMetaInfo.Count--;
            CalcOrderDetailPrdPcSum();
        }

        /// <summary>
        /// Rebuilds both sums from scratch over every line. A null prdAddpc counts as 0, but prdPc
        /// must have a value. Example: lines (10000, no extra) and (5000, 3000 extra) give sum
        /// 15000 and addSum 3000, and CalcOrderSum then makes OrderSum 18000.
        /// </summary>
        private void CalcOrderDetailPrdPcSum()
        {
            int sum = 0;
            int addSum = 0;

            foreach (OrderDetailViewModel item in orderDetails)
            {
                addSum += item.OrderDetail.prdAddpc == null ? 0 : Convert.ToInt32(item.OrderDetail.prdAddpc.Value);
                sum += Convert.ToInt32(item.OrderDetail.prdPc.Value);
            }

            CalcOrderSum(sum, addSum);
        }

        /// <summary>
        /// masterSum is the item prices and detailSum the extra charges. Example: 20000 and 3000
        /// give OrderSum 23000; with 7000 of unpaid ticked, TotalPayAmount is 30000. TotalPayAmount
        /// is rebuilt here less UsePoint and the amount already paid (PayCompleteAmount), without
        /// UsePrePaid.
        /// </summary>
        private void CalcOrderSum(int masterSum, int detailSum)
        {   
            // Both values are overwritten, not added to, so callers must pass full totals.
            orderDetailMetaInfo.AddAmount = detailSum;
            orderDetailMetaInfo.MasterSum = masterSum;
            orderDetailMetaInfo.OrderSum = orderDetailMetaInfo.MasterSum + orderDetailMetaInfo.AddAmount;

            if (orderDetailMetaInfo.IsUnpayPayChecked)
            {
                orderDetailMetaInfo.TotalPayAmount = orderDetailMetaInfo.OrderSum + orderDetailMetaInfo.UnpayTotalAmount - orderDetailMetaInfo.PayCompleteAmount - orderDetailMetaInfo.UsePoint;
            }
            else
            {
                orderDetailMetaInfo.TotalPayAmount = orderDetailMetaInfo.OrderSum - orderDetailMetaInfo.PayCompleteAmount - orderDetailMetaInfo.UsePoint;
            }
        }

        /// <summary>
        /// Sender is the OrderDetailVO whose property changed. Setting prdPc inside this handler
        /// raises a prdPc change, which is ignored here, so no loop forms; each handled change ends
        /// in a full resum.
        /// </summary>
        void OrderDetail_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "prdAddpc")
            {
                CalcOrderDetailPrdPcSum();
            }
            else if (e.PropertyName == "quickClean")
            {
                OrderDetailVO orderDetail = sender as OrderDetailVO;

                // Example with an agency quick amount of 2000: a price of 8000 becomes 10000 and
                // quickCleanAmount 2000 when set to "Y"; setting it back to any other value makes
                // the price 8000 and quickCleanAmount 0. A null agency amount counts as 0.
                if (orderDetail.quickClean == "Y")
                {
                    orderDetail.quickCleanAmount = UserManager.Instance.MemberInfo.quickCleanAmount == null ? 0 : UserManager.Instance.MemberInfo.quickCleanAmount.Value;
                    orderDetail.prdPc = orderDetail.prdPc + (UserManager.Instance.MemberInfo.quickCleanAmount == null ? 0 : UserManager.Instance.MemberInfo.quickCleanAmount);
                }
                else
                {
                    orderDetail.quickCleanAmount = orderDetail.quickCleanAmount - (UserManager.Instance.MemberInfo.quickCleanAmount == null ? 0 : UserManager.Instance.MemberInfo.quickCleanAmount.Value);
                    orderDetail.prdPc = orderDetail.prdPc - (UserManager.Instance.MemberInfo.quickCleanAmount == null ? 0 : UserManager.Instance.MemberInfo.quickCleanAmount);
                }
                CalcOrderDetailPrdPcSum();
            }
            else if (e.PropertyName == "repair")
            {
                OrderDetailVO orderDetail = sender as OrderDetailVO;
                // The old repair charge is removed before the new one is added, so changing the
                // repair replaces the charge instead of stacking it. Example: 9000 including a
                // 1000 repair with a new 3000 repair gives 8000, then 11000; an unknown repair
                // leaves 8000 and repairAmount 0.
                orderDetail.prdPc = orderDetail.prdPc - orderDetail.repairAmount;

                RepairItemVO repairItem = RepairItemInfoManager.FindRepairItem(orderDetail.repair);
                if (repairItem != null)
                {
                    orderDetail.repairAmount = repairItem.amount;
                    orderDetail.prdPc = orderDetail.prdPc + orderDetail.repairAmount;
                }
                else
                {
                    orderDetail.repairAmount = 0;
                }
                CalcOrderDetailPrdPcSum();
            }
        }
        #endregion

        #region 상품 목록
        /// <summary>
        /// Fills the category list in this order: member favorites (member orders only), agency
        /// favorites, every category from ProductManager.Products, then every category from
        /// ProductManager.Categories whose code is not yet present, added with an empty product
        /// list. Both favorites entries use the code "CAT000", which AddProduct refuses.
        /// Dispatcher.Invoke runs this on the UI thread and does not return until the list is set.
        /// </summary>
        private void GetProducts()
        {
           this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
            {
                ObservableCollection<ProductCategoryViewModel> list = new ObservableCollection<ProductCategoryViewModel>();
                // Both sources are cleared first, so the list views never show the old products
                // while the new list is built.
                ProductListView.ItemsSource = null;
                CategoryListView.ItemsSource = null;

                if (!isNonMemberOrder)
                {
                    ProductCategoryViewModel memFav = new ProductCategoryViewModel();
                    ProductCategoryAgencyProductsVO memFavAgencyProducts = new ProductCategoryAgencyProductsVO();
                    memFavAgencyProducts.agencyProducts = ProductManager.Instance.GetMemFavorite(UserManager.Instance.MemberInfo.agencyId, order.member.userId);
                    memFavAgencyProducts.ctgryCode = "CAT000";
                    memFavAgencyProducts.ctgryNm = "고객즐겨찾기";
                    memFav.Category = memFavAgencyProducts;
                    memFav.SetSelectAction(new Action<ProductCategoryViewModel>(SelectCategory));
                    list.Add(memFav);
                }

                ProductCategoryViewModel favorites = new ProductCategoryViewModel();
                ProductCategoryAgencyProductsVO favoritesAgencyProducts = new ProductCategoryAgencyProductsVO();
                favoritesAgencyProducts.agencyProducts = ProductManager.Favorites;
                favoritesAgencyProducts.ctgryCode = "CAT000";
                favoritesAgencyProducts.ctgryNm = "즐겨찾기";
                favorites.Category = favoritesAgencyProducts;
                favorites.SetSelectAction(new Action<ProductCategoryViewModel>(SelectCategory));
                list.Add(favorites);

                foreach (ProductCategoryAgencyProductsVO item in ProductManager.Products)
                {
                    ProductCategoryViewModel newItem = new ProductCategoryViewModel();
                    newItem.Category = item;
                    newItem.SetSelectAction(new Action<ProductCategoryViewModel>(SelectCategory));
                    list.Add(newItem);
                }

                // Match by ctgryCode only: a category that already came in with products, or one
                // with code "CAT000", is not added a second time.
                foreach (ProductCategoryVO item in ProductManager.Categories)
                {
                    bool isExist = false;
                    foreach (ProductCategoryViewModel exist in list)
                    {
                        if (item.ctgryCode == exist.Category.ctgryCode)
                        {
                            isExist = true;
                            break;
                        }
                    }
                    
                    if (!isExist)
                    {
                        ProductCategoryAgencyProductsVO newItem = new ProductCategoryAgencyProductsVO();
                        newItem.ctgryCode = item.ctgryCode;
                        newItem.ctgryNm = item.ctgryNm;
                        newItem.agencyProducts = new List<PelnoZa.VO.AgencyProductVO>();

                        ProductCategoryViewModel newItemVM = new ProductCategoryViewModel();
                        newItemVM.Category = newItem;
                        newItemVM.SetSelectAction(new Action<ProductCategoryViewModel>(SelectCategory));
                        list.Add(newItemVM);
                    }
                }

                CategoryListView.ItemsSource = list;
            });
        }
        /// <summary>
        /// Last selected category; SelectCategory unchecks it when another one is chosen, and
        /// AddProduct adds new products to it.
        /// </summary>
        ProductCategoryViewModel currentCategory = null;
        ProductCategoryViewModel categoryMemFav = new ProductCategoryViewModel();
        /// <summary>
        /// Selecting the current category again does nothing, so its product list is not rebuilt.
        /// </summary>
        private void SelectCategory(ProductCategoryViewModel me)
        {
            if (currentCategory == me) return;

            if (currentCategory != null)
            {
                currentCategory.IsChecked = false;
            }
            currentCategory = me;
            ShowProductList(me);
        }

        /// <summary>
        /// Wraps each product of the category with an add action that calls AddOrderDetail. When
        /// the category has no product list (null), ProductListView keeps its previous items.
        /// </summary>
        private void ShowProductList(ProductCategoryViewModel me)
        {
            ObservableCollection<AgencyProductViewModel> list = new ObservableCollection<AgencyProductViewModel>();
            if (me.Category.agencyProducts != null)
            {
                foreach (AgencyProductVO item in me.Category.agencyProducts)
                {
                    AgencyProductViewModel newOne = new AgencyProductViewModel();
                    newOne.Product = item;
                    newOne.SetAddAction(new Action<AgencyProductViewModel>(AddOrderDetail));
                    list.Add(newOne);
                }
                ProductListView.ItemsSource = list;
            }
            else
            {
                (CategoryListView.ItemsSource as ObservableCollection<ProductCategoryViewModel>).Remove(categoryMemFav);
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        #endregion

        #region 주문서 버튼
        /// <summary>
        /// Set after AddOrder succeeds. A later DoPayment deletes that order before inserting
        /// again, and Window_Closed deletes it when the window closes without acceptance.
        /// </summary>
        private bool isAlreadyOrderInserted = false;
        /// <summary>
        /// sn of the order inserted by this window, 0 until an insert succeeds.
        /// </summary>
        public int orderSn = 0;
        /// <summary>
        /// Path set in Window_Loaded; Window_Closed deletes the file when the window closes without
        /// acceptance.
        /// </summary>
        private string recordFileName = string.Empty;

        /// <summary>
        /// Set when the order is parked with OrderManager.AddPendingOrder; pendingTime records when
        /// that happened.
        /// </summary>
        public bool IsPending = false;
        private DateTime pendingTime;
        private bool pendingIsChecked = false;

        /// <summary>
        /// Change notification for this window's own properties; only PendingIsChecked raises it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Undoes points applied earlier. Point returns to the member's full balance. When prepaid
        /// is in use, points go back onto UsePrePaid as long as the balance allows and only the
        /// excess returns to PayAmount. Example: UsePoint 2000, UsePrePaid 5000, balance 10000 give
        /// UsePrePaid 7000. With UsePrePaid 9000 they give UsePrePaid 10000 and PayAmount raised by
        /// 1000. With no prepaid, PayAmount rises by 2000.
        /// </summary>
        private void ResetUsePoint()
        {
            int customerPoint = order.member.point == null ? 0 : order.member.point.Value;

            orderDetailMetaInfo.Point = customerPoint;
            int usePoint = orderDetailMetaInfo.UsePoint;

            if (orderDetailMetaInfo.UsePrePaid > 0)
            {
                if (orderDetailMetaInfo.UsePrePaid + usePoint <= orderDetailMetaInfo.MyPrePaidAmount)
                {
                    // SetUsePrePaid and SetPayAmount bypass their setters, so no cap check, no
                    // PrePaid update and no total rebuild happen here; TotalPayAmount is copied
                    // from PayAmount by hand.
                    orderDetailMetaInfo.SetUsePrePaid(orderDetailMetaInfo.UsePrePaid + orderDetailMetaInfo.UsePoint);
                    usePoint = 0;
                }
                else
                {
                    usePoint = (orderDetailMetaInfo.UsePrePaid + orderDetailMetaInfo.UsePoint) - orderDetailMetaInfo.MyPrePaidAmount;
                    orderDetailMetaInfo.SetUsePrePaid(orderDetailMetaInfo.MyPrePaidAmount);
                }
            }

            if (usePoint > 0)
            {
                orderDetailMetaInfo.SetPayAmount(orderDetailMetaInfo.PayAmount + usePoint);
                orderDetailMetaInfo.TotalPayAmount = orderDetailMetaInfo.PayAmount;
                usePoint = 0;
            }

            orderDetailMetaInfo.UsePoint = 0;
        }

        /// <summary>
        /// Checks run in this order: 1 to 999 is refused, 0 only undoes earlier points, any earlier
        /// points are undone, and then more than the balance, negatives, and more than OrderSum are
        /// refused. Because the undo runs before the later checks, a refused second entry leaves no
        /// points applied.
        /// </summary>
        private void UsePointButton_Click(object sender, RoutedEventArgs e)
        {
            int customerPoint = order.member.point == null ? 0 : order.member.point.Value;

            if (orderDetailMetaInfo.TempUsePoint < 1000 && orderDetailMetaInfo.TempUsePoint > 0)
            {
                MessageBox.Show("1000포인트 이상만 사용가능합니다.");
                return;
            }

            if (orderDetailMetaInfo.TempUsePoint == 0)
            {
                ResetUsePoint();
                return;
            }

            if (orderDetailMetaInfo.UsePoint > 0)
            {
                ResetUsePoint();
            }

            if (orderDetailMetaInfo.TempUsePoint > customerPoint)
            {
                MessageBox.Show("보유하신 포인트 보다 큰 포인트는 사용 할 수 없습니다.");
                return;
            }

            if (orderDetailMetaInfo.TempUsePoint < 0)
            {
                MessageBox.Show("잘못 입력하셨습니다.");
                return;
            }

            if (orderDetailMetaInfo.OrderSum - orderDetailMetaInfo.TempUsePoint < 0)
            {
                MessageBox.Show("포인트가 결제금액보다 많을 수 없습니다.");
                return;
            }

            // Example: balance 5000, entry 3000, TotalPayAmount and PayAmount 20000 give PayAmount
            // and TotalPayAmount 17000 and Point 2000.
            orderDetailMetaInfo.UsePoint = orderDetailMetaInfo.TempUsePoint;

            orderDetailMetaInfo.Point = customerPoint - orderDetailMetaInfo.UsePoint;

            int usePoint = orderDetailMetaInfo.UsePoint;

            if (orderDetailMetaInfo.TotalPayAmount > 0)
            {
                if (orderDetailMetaInfo.TotalPayAmount >= orderDetailMetaInfo.UsePoint)
                {
                    orderDetailMetaInfo.SetPayAmount(orderDetailMetaInfo.PayAmount - orderDetailMetaInfo.UsePoint);
                    orderDetailMetaInfo.TotalPayAmount = orderDetailMetaInfo.PayAmount;
                    usePoint = 0;
                }
                else
                {
                    usePoint = usePoint - orderDetailMetaInfo.TotalPayAmount;
                    orderDetailMetaInfo.SetPayAmount(0);
                    orderDetailMetaInfo.TotalPayAmount = orderDetailMetaInfo.PayAmount;
                }
            }

            if (usePoint > 0 && orderDetailMetaInfo.UsePrePaid > 0 && orderDetailMetaInfo.UsePrePaid >= usePoint)
            {
                orderDetailMetaInfo.SetUsePrePaid(orderDetailMetaInfo.UsePrePaid - usePoint);
                usePoint = 0;
            }
        }

        /// <summary>
        /// The loading panel is shown first; DoPayment hides it after the insert or update work.
        /// </summary>
        private void AcceptOrderButton_Click(object sender, RoutedEventArgs e)
        {
            ShowHideLoadingPanel(true);
            DoPayment();
        }

        /// <summary>
        /// async void, so callers cannot await it and an exception after the first await is not
        /// returned to them. After a 500 ms pause on a pool thread, the work is posted back to the
        /// captured UI context. All UI, server and dialog calls then run on the UI thread in this
        /// order: check lines, fill new-order fields, copy the form into order, choose the purchase
        /// type, rebuild the detail list, then insert or update.
        /// </summary>
        async void DoPayment()
        {
            await Task.Run(async () =>
            {
                await Task.Delay(500);

                // Post returns at once, so the awaited Task.Run finishes before this callback
                // runs; Dispatcher.Invoke waits until the delegate has run on the UI thread.
                synchronizationContext.Post(new SendOrPostCallback(o =>
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
                        {
                            if (orderDetails == null || orderDetails.Count == 0)
                            {
                                ShowHideLoadingPanel(false);
                                MessageBox.Show("상세 주문이 없습니다.");
                                return;
                            }

                            // Only new orders get the starting status, the ownership fields and,
                            // for non-members, a generated member.
                            if (!isUpdate)
                            {
                                order.orderSttus = "CLEANING";

                                if (isNonMemberOrder)
                                {
                                    // id is 0, so the suffix is "00"; the id is an 18-digit
                                    // timestamp in yyyyMMddhhmmssffff form (12-hour clock)
                                    // followed by that suffix, 20 characters in all, and the
                                    // password is its last four characters.
                                    int id = 0;
                                    string strId = (id < 10) ? "0" + id : "" + id;
                                    order.member.userId = DateTime.Now.ToString("yyyyMMddhhmmssffff").ToString() + strId;
                                    order.member.password = order.member.userId.Substring(order.member.userId.Length - 4);
                                    order.isNonMemOrder = "Y";
                                    // A collect date makes the order wait for pickup; without it
                                    // the order goes straight to cleaning, and the lines get the
                                    // same status further down.
                                    if (orderDetailMetaInfo.CollectDate != null)
                                    {
                                        order.orderSttus = "WAIT";
                                        order.collectHopeDt = orderDetailMetaInfo.CollectDate;
                                    }
                                    else
                                    {
                                        order.orderSttus = "CLEANING";
                                    }
                                    // When AddMember fails, the id is rebuilt from its first 18
                                    // characters and a two-digit suffix, and AddMember is called
                                    // up to 100 times; if every call fails, a message is shown and
                                    // the order is not inserted.
                                    if (!UserManager.Instance.AddMember(order.member, UserManager.Instance.MemberInfo.agencyId))
                                    {
                                        int count = 0;
                                        bool isRegi = false;
                                        int baseInt = Int32.Parse(order.member.userId.Substring(order.member.userId.Length - 2));
                                        string baseId = order.member.userId.Substring(0, order.member.userId.Length - 2);
                                        if (baseInt < 10)
                                        {
                                            strId = "0" + baseInt;
                                        }
                                        else
                                        {
                                            strId = id + "";
                                        }
                                        while (count < 100)
                                        {
                                            order.member.userId = baseId + strId;
                                            if (UserManager.Instance.AddMember(order.member, UserManager.Instance.MemberInfo.agencyId))
                                            {
                                                isRegi = true;
                                                break;
                                            }
                                            count++;
                                        }
                                        if (!isRegi)
                                        {
                                            MessageBox.Show("비회원정보 삽입 실패");
                                            return;
                                        }
                                    }   
                                }
                                else
                                {
                                    order.isNonMemOrder = "N";
                                }

                                // Agency and first registrant come from the logged-in user; the
                                // order's userId is the member's, generated or existing.
                                order.agencyId = UserManager.Instance.MemberInfo.agencyId;
                                order.userId = order.member.userId;
                                order.frstRegisterId = UserManager.Instance.MemberInfo.userId;
                            }

                            // The agency memo is copied for both new and edited orders.
                            order.storeMemo = this.AgencyMemo.Text;

                            order.orderQy = orderDetails.Count;
                            // totamt holds only the item prices; the receipt and unpaid formulas
                            // below add AddAmount separately.
                            order.totamt = orderDetailMetaInfo.MasterSum;
                            // First chain: card or cash. The second chain can override it with
                            // unpaid, AS (which zeroes totamt) or fully prepaid. IsAllPrePaid is
                            // not one of the exclusive flags, so a cash or card choice becomes
                            // PREPAID when the whole amount is prepaid.
                            if (orderDetailMetaInfo.IsCard)
                            {
                                order.purchaseType = "CARD";

                            }
                            else if (orderDetailMetaInfo.IsCash)
                            {
                                order.purchaseType = "CASH";
                            }

                            if (orderDetailMetaInfo.IsUnpaid)
                            {
                                order.purchaseType = "UNPAIED";
                            }
                            else if (orderDetailMetaInfo.IsAS)
                            {
                                order.purchaseType = "AS";
                                order.totamt = 0;
                            }
                            else if (orderDetailMetaInfo.IsAllPrePaid)
                            {
                                order.purchaseType = "PREPAID";
                            }

                            // Only reached with a null purchaseType, which happens when the order
                            // came in without one and no flag was set; IsNotPay skips the check.
                            if (!orderDetailMetaInfo.IsNotPay && order.purchaseType == null)
                            {
                                MessageBox.Show("결제 수단을 선택하세요.");
                                return;
                            }

                            if (orderDetailMetaInfo.IsVisitAt)
                            {
                                order.visitAt = "Y";
                            }
                            else
                            {
                                order.visitAt = "N";
                            }
                            order.readAt = "Y";

                            // With a visit, dlvHopeDt keeps whatever value the order already had.
                            if (orderDetailMetaInfo.IsDelivery)
                            {
                                order.dlvHopeDt = orderDetailMetaInfo.DeliveryDate;
                            }

                            // The list is rebuilt from the view models, so deleted lines disappear
                            // and added ones are sent.
                            order.orderDetails = new List<OrderDetailVO>();
                            foreach (OrderDetailViewModel item in orderDetails)
                            {
                                // For AS the amounts are zeroed on the shared line objects
                                // themselves, so the lines on screen change as well.
                                if (order.purchaseType == "AS")
                                {
                                    item.OrderDetail.prdPc = 0;
                                    item.OrderDetail.prdAddpc = 0;
                                    item.OrderDetail.quickCleanAmount = 0;
                                    item.OrderDetail.repairAmount = 0;

                                    item.OrderDetail.prdSttus = "CLEANING";
                                }

                                // Non-member lines follow the order status chosen above: WAIT with
                                // a collect date, CLEANING without.
                                if (isNonMemberOrder)
                                {
                                    if (orderDetailMetaInfo.CollectDate != null)
                                    {
                                        item.OrderDetail.prdSttus = "WAIT";
                                    }
                                    else
                                    {
                                        item.OrderDetail.prdSttus = "CLEANING";
                                    }
                                }

                                order.orderDetails.Add(item.OrderDetail);
                            }


                            Properties.Settings.Default.Save();

                            // The same recording name goes to the second photo field in pay mode
                            // and the first otherwise.
                            if (isPayMode)
                            {
                                order.userPhoto2 = CameraVideoDeviceControl.RecordingFileName;
                            }
                            else
                            {
                                order.userPhoto1 = CameraVideoDeviceControl.RecordingFileName;
                            }

                            this.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate
                            {
                                if (!isUpdate)
                                {
                                    // A previously inserted order is deleted first, so pressing
                                    // accept again does not leave two orders.
                                    if (isAlreadyOrderInserted)
                                    {
                                        OrderManager.Instance.DeleteOrder(UserManager.Instance.MemberInfo.agencyId, orderSn);
                                    }

                                    OrderOrderDetailsVO newOrder;
                                    int addPoint = 0;
                                    // AddOrder reports addPoint; only the value 1 triggers the
                                    // welcome SMS, and only for a member order.
                                    if (OrderManager.Instance.AddOrder(order, out newOrder, out addPoint))
                                    {
                                        if (addPoint == 1 && !isNonMemberOrder)
                                        {
                                            SendFirstOrderWelcomeMessage();
                                        }

                                        // The order is read back by sn and replaces the local
                                        // object; the prepaid flags are copied onto it because the
                                        // payment and receipt calls below take them from the
                                        // order.
                                        isAlreadyOrderInserted = true;
                                        orderSn = newOrder.sn.Value;

                                        order = OrderManager.Instance.FindOrder(UserManager.Instance.MemberInfo.agencyId, orderSn);
                                        order.isUsePrePaid = this.orderDetailMetaInfo.IsUsePrePaid;
                                        order.isAllPrePaid = this.orderDetailMetaInfo.IsAllPrePaid;

                                        // Orders that take no money now (AS or unpaid) get the
                                        // next receipt number formatted to five digits (42 becomes
                                        // "00042"), a printed receipt and a client message. In AS
                                        // mode DialogResult is left unset, so the window is not
                                        // closed here.
                                        if ((order.purchaseType == "AS") || (order.purchaseType == "UNPAIED"))
                                        {
                                            order.receiptNo = string.Format("{0:00000}", UserManager.Instance.GetNextRceiptNo(UserManager.Instance.MemberInfo.agencyId));
                                            OrderManager.Instance.UpdateOrderReceiptNo(orderSn, order.receiptNo);
                                            ReceiptPrintPopup receiptPrintWin = new ReceiptPrintPopup(order, orderDetailMetaInfo.UsePrePaid, orderDetailMetaInfo.IsUnpayPayChecked, orderDetailMetaInfo.UseUnpayAmount, true);
                                            receiptPrintWin.FinalPrint(receiptCount);

                                            OrderManager.Instance.SendAcceptOrderMessageToClient(order, orderDetailMetaInfo.IsSendSMS);

                                            if (!this.isASMode)
                                            {
                                                DialogResult = true;
                                            }
                                        }
                                        else if ((order.purchaseType == "CASH" && !orderDetailMetaInfo.IsReceiptPrint) || orderDetailMetaInfo.IsAllPrePaid)
                                        {
                                            order.receiptNo = string.Format("{0:00000}", UserManager.Instance.GetNextRceiptNo(UserManager.Instance.MemberInfo.agencyId));
                                            OrderManager.Instance.UpdateOrderReceiptNo(orderSn, order.receiptNo);

                                            if (orderDetailMetaInfo.IsUsePrePaid)
                                            {
                                                PaymentManager.Instance.InsertPaymentInfo(order, orderDetailMetaInfo.UsePrePaid, orderDetailMetaInfo.IsAllPrePaid ? orderDetailMetaInfo.UsePoint : 0, true, null, true);
                                            }

                                            if (!orderDetailMetaInfo.IsAllPrePaid)
                                            {
                                                PaymentManager.Instance.InsertPaymentInfo(order, orderDetailMetaInfo.PayAmount - (orderDetailMetaInfo.IsUnpayPayChecked ? orderDetailMetaInfo.UseUnpayAmount : 0), orderDetailMetaInfo.UsePoint, true, null, false);
                                            }

                                            // Example: totamt 20000, AddAmount 3000, PayAmount
                                            // 10000, no old-unpaid share, no points and UsePrePaid
                                            // 5000 give unpayTotamt 8000.
                                            order.unpayTotamt = (order.totamt + orderDetailMetaInfo.AddAmount) - orderDetailMetaInfo.PayAmount - (orderDetailMetaInfo.IsUnpayPayChecked ? orderDetailMetaInfo.UseUnpayAmount : 0) - orderDetailMetaInfo.UsePoint - orderDetailMetaInfo.UsePrePaid;

                                            ReceiptPrintPopup printWindow = new ReceiptPrintPopup(order, orderDetailMetaInfo.UsePrePaid, orderDetailMetaInfo.IsUnpayPayChecked, orderDetailMetaInfo.UseUnpayAmount, true);
                                            printWindow.FinalPrint(receiptCount);
                                            OrderManager.Instance.SendAcceptOrderMessageToClient(order, orderDetailMetaInfo.IsSendSMS);
                                            // An empty result object, so DoUnpayPay always has a
                                            // non-null value to pass.
                                            vo = new CATPaymentResultVO();

                                            if (orderDetailMetaInfo.IsUnpayPayChecked)
                                            {
                                                DoUnpayPay();
                                            }

                                            DialogResult = true;
                                        }
                                        else
                                        {
                                            // Card, or cash with a cash receipt, goes through
                                            // PaymentPopup; on success its result becomes vo and
                                            // the receipt number, unpaid amount, print and message
                                            // follow as on the cash path.
                                            PaymentPopup payWindow = new PaymentPopup(order
                                                , orderDetailMetaInfo.PayAmount
                                                , orderDetailMetaInfo.UnpayAmount
                                                , orderDetailMetaInfo.Point
                                                , orderDetailMetaInfo.UsePoint
                                                , orderDetailMetaInfo.IsUnpayPayChecked
                                                , orderDetailMetaInfo.UseUnpayAmount
                                                , orderDetailMetaInfo.UsePrePaid);
                                            payWindow.Owner = Window.GetWindow(this);

                                            if (payWindow.ShowDialog() == true)
                                            {
                                                vo = payWindow.vo;
                                                order.receiptNo = string.Format("{0:00000}", UserManager.Instance.GetNextRceiptNo(UserManager.Instance.MemberInfo.agencyId));
                                                OrderManager.Instance.UpdateOrderReceiptNo(orderSn, order.receiptNo);
                                                order.unpayTotamt = (order.totamt + orderDetailMetaInfo.AddAmount) - orderDetailMetaInfo.PayAmount - (orderDetailMetaInfo.IsUnpayPayChecked ? orderDetailMetaInfo.UseUnpayAmount : 0) - orderDetailMetaInfo.UsePoint - orderDetailMetaInfo.UsePrePaid;
                                                ReceiptPrintPopup printWindow = new ReceiptPrintPopup(order, orderDetailMetaInfo.UsePrePaid, orderDetailMetaInfo.IsUnpayPayChecked, orderDetailMetaInfo.UseUnpayAmount, true);
                                                printWindow.FinalPrint(receiptCount);
                                                OrderManager.Instance.SendAcceptOrderMessageToClient(order, orderDetailMetaInfo.IsSendSMS);

                                                if (orderDetailMetaInfo.IsUnpayPayChecked)
                                                {
                                                    DoUnpayPay();
                                                }

                                                DialogResult = true;
                                            }
                                            else
                                            {
                                                // The payment dialog failed or was cancelled. For
                                                // card, the user is asked whether to take the order
                                                // as unpaid, and then, when a prepaid balance
                                                // exists, whether to pay from it. Every card path
                                                // ends by setting DialogResult to true and
                                                // returning, so RemoveCollectCall below is not
                                                // reached on them. For cash only a message is shown
                                                // and the inserted order stays until the window
                                                // closes.
                                                if (order.purchaseType == "CARD")
                                                {
                                                    if (MessageBox.Show("현재 주문을 후불로 처리 하시겠습니까?", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                                    {
                                                        if (orderDetailMetaInfo.PrePaid > 0)
                                                        {
                                                            if (MessageBox.Show("회원의 선수금이 존재합니다. 선수금으로 결제하시겠습니까?", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                                            {
                                                                // Example: PayAmount 15000, UsePrePaid 0 and a
                                                                // balance of 10000 make the order UNPAIED, record
                                                                // 10000 from prepaid and then 5000 with the points;
                                                                // a balance of 20000 makes it PREPAID and records
                                                                // 15000 and 0.
                                                                int needPrePaid = orderDetailMetaInfo.PayAmount + orderDetailMetaInfo.UsePrePaid;
                                                                int usePrePaid = 0;

                                                                // A receipt number is taken only when the order has
                                                                // none, so an existing number is kept.
                                                                if (string.IsNullOrWhiteSpace(order.receiptNo))
                                                                {
                                                                    order.receiptNo = string.Format("{0:00000}", UserManager.Instance.GetNextRceiptNo(UserManager.Instance.MemberInfo.agencyId));
                                                                    OrderManager.Instance.UpdateOrderReceiptNo(order.sn.Value, order.receiptNo);
                                                                }

                                                                if (orderDetailMetaInfo.PrePaid >= needPrePaid)
                                                                {
                                                                    order.purchaseType = "PREPAID";
                                                                    usePrePaid = needPrePaid;
                                                                }
                                                                else
                                                                {
                                                                    order.purchaseType = "UNPAIED";
                                                                    usePrePaid = orderDetailMetaInfo.PrePaid;
                                                                }
                                                                PaymentManager.Instance.InsertPaymentInfo(order, usePrePaid, 0, true, null, true);

                                                                PaymentManager.Instance.InsertPaymentInfo(order, needPrePaid - usePrePaid, orderDetailMetaInfo.UsePoint, true, null, false);
                                                                order.unpayTotamt = (order.totamt + orderDetailMetaInfo.AddAmount) - orderDetailMetaInfo.PayAmount - (orderDetailMetaInfo.IsUnpayPayChecked ? orderDetailMetaInfo.UseUnpayAmount : 0) - orderDetailMetaInfo.UsePoint - orderDetailMetaInfo.UsePrePaid;
                                                                ReceiptPrintPopup printWindow = new ReceiptPrintPopup(order, orderDetailMetaInfo.UsePrePaid, orderDetailMetaInfo.IsUnpayPayChecked, orderDetailMetaInfo.UseUnpayAmount, true);
                                                                printWindow.FinalPrint(receiptCount);
                                                                OrderManager.Instance.SendAcceptOrderMessageToClient(order, orderDetailMetaInfo.IsSendSMS);

                                                                vo = new CATPaymentResultVO();

                                                                if (orderDetailMetaInfo.IsUnpayPayChecked)
                                                                {
                                                                    DoUnpayPay();
                                                                }
                                                            }
                                                            else
                                                            {
                                                                OrderManager.Instance.DeleteOrder(order);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            order.purchaseType = "UNPAIED";
                                                            if (string.IsNullOrWhiteSpace(order.receiptNo))
                                                            {
                                                                order.receiptNo = string.Format("{0:00000}", UserManager.Instance.GetNextRceiptNo(UserManager.Instance.MemberInfo.agencyId));
                                                                OrderManager.Instance.UpdateOrderReceiptNo(order.sn.Value, order.receiptNo);
                                                            }
                                                            ReceiptPrintPopup printWindow = new ReceiptPrintPopup(order, orderDetailMetaInfo.UsePrePaid, orderDetailMetaInfo.IsUnpayPayChecked, orderDetailMetaInfo.UseUnpayAmount, true);
                                                            printWindow.FinalPrint(receiptCount);

                                                            OrderManager.Instance.SendAcceptOrderMessageToClient(order, orderDetailMetaInfo.IsSendSMS);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        OrderManager.Instance.DeleteOrder(order);
                                                    }

                                                    DialogResult = true;
                                                    return;
                                                }
                                                else
                                                {
                                                    MessageBox.Show("현금 영수증 발급 실패");
                                                    return;
                                                }
                                            }
                                        }

                                        // Reached after the AS or unpaid path, the local cash path
                                        // and a successful payment dialog.
                                        if (fromCollectCall)
                                        {
                                            OrderManager.Instance.RemoveCollectCall(order);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show("접수 실패");
                                        return;
                                    }
                                }
                                else
                                {
                                    // Edit path: the order is sent with UpdateOrder and, in pay
                                    // mode, the payment is taken; outside pay mode the stored
                                    // payment is checked and taken only when needed.
                                    if (OrderManager.Instance.UpdateOrder(order))
                                    {
                                        order.isUsePrePaid = this.orderDetailMetaInfo.IsUsePrePaid;
                                        order.isAllPrePaid = this.orderDetailMetaInfo.IsAllPrePaid;

                                        if (isPayMode)
                                        {
                                            // Nothing is collected; only the status is moved on.
                                            if (orderDetailMetaInfo.IsNotPay)
                                            {
                                                ChangeOrderStatus();
                                                DialogResult = true;
                                            }
                                            else if ((order.purchaseType == "CASH" && !orderDetailMetaInfo.IsReceiptPrint) || order.purchaseType == "PREPAID")
                                            {
                                                if (orderDetailMetaInfo.UsePrePaid > 0)
                                                {
                                                    PaymentManager.Instance.InsertPaymentInfo(order, orderDetailMetaInfo.UsePrePaid, 0, true, null, true);
                                                }

                                                PaymentManager.Instance.InsertPaymentInfo(order, orderDetailMetaInfo.PayAmount - (orderDetailMetaInfo.IsUnpayPayChecked ? orderDetailMetaInfo.UseUnpayAmount : 0), orderDetailMetaInfo.UsePoint, true, null, false);
                                                ChangeOrderStatus();
                                                if (orderDetailMetaInfo.IsUnpayPayChecked)
                                                {
                                                    DoUnpayPay();
                                                }

                                                order.unpayTotamt = OrderManager.Instance.FindOrder(UserManager.Instance.MemberInfo.agencyId, order.sn.Value).unpayTotamt;
                                                ReceiptPrintPopup printWindow = new ReceiptPrintPopup(order, orderDetailMetaInfo.UsePrePaid, orderDetailMetaInfo.IsUnpayPayChecked, orderDetailMetaInfo.UseUnpayAmount, true);
                                                printWindow.FinalPrint(receiptCount);
                                                OrderManager.Instance.SendAcceptOrderMessageToClient(order, orderDetailMetaInfo.IsSendSMS);
                                                DialogResult = true;
                                            }
                                            else
                                            {
                                                PaymentPopup popup = new PaymentPopup(order
                                                    , orderDetailMetaInfo.PayAmount
                                                    , orderDetailMetaInfo.UnpayAmount
                                                    , orderDetailMetaInfo.Point
                                                    , orderDetailMetaInfo.UsePoint
                                                    , orderDetailMetaInfo.IsUnpayPayChecked
                                                    , orderDetailMetaInfo.UseUnpayAmount
                                                    , orderDetailMetaInfo.UsePrePaid);
                                                popup.Owner = Window.GetWindow(this);

                                                // On success only the status change and the
                                                // settlement of old unpaid orders run here.
                                                if (popup.ShowDialog() == true)
                                                {
                                                    ChangeOrderStatus();

                                                    if (orderDetailMetaInfo.IsUnpayPayChecked)
                                                    {
                                                        DoUnpayPay();
                                                    }
                                                    DialogResult = true;
                                                }
                                                else
                                                {
                                                    
                                                    // Same questions as on the insert path, but only the
                                                    // prepaid part is recorded and no receipt is
                                                    // printed; every card path ends with DialogResult
                                                    // true.
                                                    if (order.purchaseType == "CARD")
                                                    {
                                                        if (MessageBox.Show("현재 주문을 후불로 처리 하시겠습니까?", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                                        {
                                                            if (orderDetailMetaInfo.PrePaid > 0)
                                                            {
                                                                if (MessageBox.Show("회원의 선수금이 존재합니다. 선수금으로 결제하시겠습니까?", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                                                {
                                                                    int needPrePaid = orderDetailMetaInfo.PayAmount + orderDetailMetaInfo.UsePrePaid;
                                                                    int usePrePaid = 0;

                                                                    if (orderDetailMetaInfo.PrePaid >= needPrePaid)
                                                                    {
                                                                        order.purchaseType = "PREPAID";
                                                                        usePrePaid = needPrePaid;
                                                                    }
                                                                    else
                                                                    {
                                                                        order.purchaseType = "UNPAIED";
                                                                        usePrePaid = orderDetailMetaInfo.PrePaid;
                                                                    }
                                                                    PaymentManager.Instance.InsertPaymentInfo(order, usePrePaid, 0, true, null, true);
                                                                    ChangeOrderStatus();

                                                                    if (orderDetailMetaInfo.IsUnpayPayChecked)
                                                                    {
                                                                        DoUnpayPay();
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    OrderManager.Instance.DeleteOrder(order);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                order.purchaseType = "UNPAIED";
                                                                ChangeOrderStatus();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            OrderManager.Instance.DeleteOrder(order);
                                                        }

                                                        DialogResult = true;
                                                    }
                                                    else
                                                    {
                                                        MessageBox.Show("현금 영수증 발급 실패");
                                                        return;
                                                    }
                                                }
                                                
                                            }
                                        }
                                        else
                                        {
                                            // No money is taken for AS or unpaid: a receipt number
                                            // is taken if missing, the receipt is printed, the
                                            // client is messaged and the status moves on.
                                            if ((order.purchaseType == "AS") || (order.purchaseType == "UNPAIED"))
                                            {
                                                if (string.IsNullOrWhiteSpace(order.receiptNo))
                                                {
                                                    order.receiptNo = string.Format("{0:00000}", UserManager.Instance.GetNextRceiptNo(UserManager.Instance.MemberInfo.agencyId));
                                                    OrderManager.Instance.UpdateOrderReceiptNo(order.sn.Value, order.receiptNo);
                                                }
                                                ReceiptPrintPopup printWindow = new ReceiptPrintPopup(order, orderDetailMetaInfo.UsePrePaid, orderDetailMetaInfo.IsUnpayPayChecked, orderDetailMetaInfo.UseUnpayAmount, true);
                                                printWindow.FinalPrint(receiptCount);
                                                OrderManager.Instance.SendAcceptOrderMessageToClient(order, orderDetailMetaInfo.IsSendSMS);
                                                ChangeOrderStatus();
                                                DialogResult = true;
                                                return;
                                            }
                                            else if (order.purchaseType == "CASH" && !orderDetailMetaInfo.IsReceiptPrint)
                                            {
                                                if (string.IsNullOrWhiteSpace(order.receiptNo))
                                                {
                                                    order.receiptNo = string.Format("{0:00000}", UserManager.Instance.GetNextRceiptNo(UserManager.Instance.MemberInfo.agencyId));
                                                    OrderManager.Instance.UpdateOrderReceiptNo(order.sn.Value, order.receiptNo);
                                                }

                                                PaymentRequestVO paymentreq = PaymentManager.Instance.GetPaymentRequest(order.agencyId.Value, order.sn.Value);
                                                PaymentResultVO payment = PaymentManager.Instance.GetPaymentResult(order.agencyId.Value, order.sn.Value);
                                                // New payment records are written only when no
                                                // request or result is stored or the stored total
                                                // differs from PayAmount. Example: a stored result
                                                // of 20000 with PayAmount 20000 writes nothing, so
                                                // saving a paid order again does not record it
                                                // twice.
                                                if (paymentreq == null || payment == null || payment.priceTotal != orderDetailMetaInfo.PayAmount)
                                                {
                                                    if (orderDetailMetaInfo.UsePrePaid > 0)
                                                    {
                                                        PaymentManager.Instance.InsertPaymentInfo(order, orderDetailMetaInfo.UsePrePaid, 0, true, null, true);
                                                    }
                                                    PaymentManager.Instance.InsertPaymentInfo(order, orderDetailMetaInfo.PayAmount, orderDetailMetaInfo.UsePoint, true, null, false);
                                                }

                                                order.unpayTotamt = OrderManager.Instance.FindOrder(UserManager.Instance.MemberInfo.agencyId, order.sn.Value).unpayTotamt;
                                                ReceiptPrintPopup printWindow = new ReceiptPrintPopup(order, orderDetailMetaInfo.UsePrePaid, orderDetailMetaInfo.IsUnpayPayChecked, orderDetailMetaInfo.UseUnpayAmount, true);
                                                printWindow.FinalPrint(receiptCount);
                                                OrderManager.Instance.SendAcceptOrderMessageToClient(order, orderDetailMetaInfo.IsSendSMS);
                                                ChangeOrderStatus();

                                                if (orderDetailMetaInfo.IsUnpayPayChecked)
                                                {
                                                    DoUnpayPay();
                                                }

                                                DialogResult = true;
                                            }
                                            else
                                            {
                                                PaymentRequestVO paymentreq = PaymentManager.Instance.GetPaymentRequest(order.agencyId.Value, order.sn.Value);
                                                PaymentResultVO payment = PaymentManager.Instance.GetPaymentResult(order.agencyId.Value, order.sn.Value);

                                                // The dialog opens only when the stored payment does
                                                // not match; when it matches, nothing else happens
                                                // here.
                                                if (paymentreq == null || payment == null || payment.priceTotal != orderDetailMetaInfo.PayAmount)
                                                {
                                                    PaymentPopup popup = new PaymentPopup(order
                                                    , orderDetailMetaInfo.PayAmount
                                                    , orderDetailMetaInfo.UnpayAmount
                                                    , orderDetailMetaInfo.Point
                                                    , orderDetailMetaInfo.UsePoint
                                                    , orderDetailMetaInfo.IsUnpayPayChecked
                                                    , orderDetailMetaInfo.UseUnpayAmount
                                                    , orderDetailMetaInfo.UsePrePaid);

                                                    popup.Owner = Window.GetWindow(this);

                                                    if (popup.ShowDialog() == true)
                                                    {
                                                        if (fromCollectCall)
                                                        {
                                                            OrderManager.Instance.RemoveCollectCall(order);
                                                        }

                                                        if (string.IsNullOrWhiteSpace(order.receiptNo))
                                                        {
                                                            order.receiptNo = string.Format("{0:00000}", UserManager.Instance.GetNextRceiptNo(UserManager.Instance.MemberInfo.agencyId));
                                                            OrderManager.Instance.UpdateOrderReceiptNo(order.sn.Value, order.receiptNo);
                                                        }
                                                        order.unpayTotamt = OrderManager.Instance.FindOrder(UserManager.Instance.MemberInfo.agencyId, order.sn.Value).unpayTotamt;
                                                        ReceiptPrintPopup printWindow = new ReceiptPrintPopup(order, orderDetailMetaInfo.UsePrePaid, orderDetailMetaInfo.IsUnpayPayChecked, orderDetailMetaInfo.UseUnpayAmount, true);
                                                        printWindow.FinalPrint(receiptCount);
                                                        OrderManager.Instance.SendAcceptOrderMessageToClient(order, orderDetailMetaInfo.IsSendSMS);
                                                        ChangeOrderStatus();

                                                        if (orderDetailMetaInfo.IsUnpayPayChecked)
                                                        {
                                                            DoUnpayPay();
                                                        }

                                                        DialogResult = true;
                                                    }
                                                    else
                                                    {
                                                        // Failure message chosen by payment type; the order
                                                        // stays updated.
                                                        if (order.purchaseType == "CARD")
                                                        {
                                                            MessageBox.Show("결제 실패");
                                                            return;
                                                        }
                                                        else
                                                        {
                                                            MessageBox.Show("현금 영수증 발급 실패");
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show("접수 실패");
                                        return;
                                    }
                                }
                            });

                            // Hides the panel after the insert or update work has run.
                            ShowHideLoadingPanel(false);
                        });
                }), null);
            });
        }

        /// <summary>
        /// Settles the member's old debts with the current payment method (CARD when IsCard,
        /// otherwise CASH). Each unpaid order other than the current one gets a payment record for
        /// its whole unpayTotamt, and its purchase type is updated. A positive
        /// ExtraUnpayTotalAmount is recorded as a separate order with status DELIVERTYDONE and paid
        /// in full; Init sets that amount to 0.
        /// </summary>
        private void DoUnpayPay()
        {
            foreach (OrderOrderDetailsVO item in userUnpayList)
            {
                // The current order is skipped; its own balance is handled by the payment that was
                // just taken.
                if (item.sn != order.sn)
                {
                    OrderOrderDetailsVO receiveAmtInfo = new OrderOrderDetailsVO();
                    receiveAmtInfo.sn = item.sn;
                    receiveAmtInfo.userId = item.userId;
                    receiveAmtInfo.agencyId = item.agencyId;

                    receiveAmtInfo.member = this.currentMember;
                    receiveAmtInfo.purchaseType = (orderDetailMetaInfo.IsCard) ? "CARD" : "CASH";

                    int usePoint = item.unpayTotamt.Value;

                    PaymentManager.Instance.InsertPaymentInfo(receiveAmtInfo, usePoint, 0, true, this.vo, false);

                    OrderManager.Instance.UpdateOrderPurchaseType(receiveAmtInfo);
                }
            }

            if (orderDetailMetaInfo.ExtraUnpayTotalAmount > 0)
            {
                OrderOrderDetailsVO preOrder = new OrderOrderDetailsVO();
                preOrder.agencyId = order.agencyId;
                preOrder.userId = order.userId;

                preOrder.purchaseType = (orderDetailMetaInfo.IsCard) ? "CARD" : "CASH";
                preOrder.totamt = orderDetailMetaInfo.ExtraUnpayTotalAmount;
                preOrder.orderSttus = "DELIVERTYDONE";
                preOrder.visitAt = "N";
                preOrder.readAt = "N";
                preOrder.member = this.currentMember;

                OrderOrderDetailsVO newOrder;
                int addPoint = 0;
                // The payment is recorded against the order returned by AddOrder, and only when
                // the insert succeeds.
                if(OrderManager.Instance.AddOrder(preOrder, out newOrder, out addPoint))
                {
                    PaymentManager.Instance.InsertPaymentInfo(newOrder, orderDetailMetaInfo.ExtraUnpayTotalAmount, 0, true, this.vo, false);
                }
            }
        }

        /// <summary>
        /// Moves the order on after a payment or edit, based on the stored copy. A WAIT order moves
        /// to CLEANING only after a yes answer. A CLEANING order with nothing unpaid becomes
        /// CLEANINGDONE and the done message is sent. A null unpayTotamt does not equal 0, so such
        /// an order stays in CLEANING.
        /// </summary>
        private void ChangeOrderStatus()
        {
            OrderOrderDetailsVO vo = OrderManager.Instance.FindOrder(UserManager.Instance.MemberInfo.agencyId, order.sn.Value);

            List<OrderOrderDetailsVO> list = new List<OrderOrderDetailsVO>();
            list.Add(vo);
            if (vo != null)
            {
                if (vo.orderSttus == "WAIT")
                {
                    if (MessageBox.Show("현재 주문의 상태를 '세탁중'으로 변경 하시겠습니까?", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        OrderManager.Instance.UpdateOrderStatus("CLEANING", UserManager.Instance.MemberInfo.userId, list);
                    }
                }
                else if (vo.orderSttus == "CLEANING")
                {
                    if (vo.unpayTotamt == 0)
                    {
                        OrderManager.Instance.UpdateOrderStatus("CLEANINGDONE", UserManager.Instance.MemberInfo.userId, list);

                        OrderManager.Instance.SendCleaningDoneMessage(list);
                    }
                }

                // For AS orders the flag turns true as soon as one line is DELIVERTYDONE or
                // CLEANINGDONE; then every line of the order is set back to CLEANING.
                if (vo.purchaseType == "AS")
                {
                    bool isAllDone = false;

                    foreach (OrderDetailVO item in vo.orderDetails)
                    {
                        if (item.prdSttus == "DELIVERTYDONE" || item.prdSttus == "CLEANINGDONE")
                        {
                            isAllDone = true;
                        }
                    }

                    if (isAllDone)
                    {
                        OrderManager.Instance.UpdateOrderDetailStatus(vo.sn.Value, "CLEANING", UserManager.Instance.MemberInfo.userId, vo.orderDetails);
                    }
                }
            }
        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The recording path is
                // {SaveFileDirectory}\SolsaNor\Record\{yyyy-MM-dd}\{hour}\{userId}.avi. The hour is
                // DateTime.Hour, 0 to 23 without padding, so a second intake for the same member
                // in the same hour gets the same name. A failure only shows a message; the window
                // still opens.
                recordFileName =
                        string.Format(@"{0}\SolsaNor\Record\{1}\{2}\{3}.avi",
                        PelnoZa.Properties.Settings.Default.SaveFileDirectory,
                        DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.Hour, order.member.userId);

                CameraVideoDeviceControl.StartRecord(recordFileName, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message + "\n" + ex.StackTrace);		
            }

            
        }

        /// <summary>
        /// Modal memo editor for the whole order, owned by this window.
        /// </summary>
        private void AddMemoButton_Click(object sender, RoutedEventArgs e)
        {
            SetMemoPopup popup = new SetMemoPopup(order);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();
        }

        /// <summary>
        /// Recording is stopped first and any error is ignored, so the file is no longer being
        /// written when it may be deleted; FileInfo.Delete throws IOException on a file that is
        /// still in use.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                CameraVideoDeviceControl.StopRecord();
            }
            catch (Exception)
            {
            }

            // Null covers a window closed without any result, for example through the exit button;
            // false covers cancel.
            if (!DialogResult.HasValue || DialogResult == false)
            {
                if (isAlreadyOrderInserted)
                {
                    OrderManager.Instance.DeleteOrder(UserManager.Instance.MemberInfo.agencyId, orderSn);
                } 
                
                if(!string.IsNullOrWhiteSpace(recordFileName))
                {
                    FileInfo file = new FileInfo(recordFileName);
                    if (file.Exists)
                    {
                        file.Delete();
                    }
                }
            }
		}

        private void ShowHideCamButton_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// When the order was parked, set by the pending buttons.
        /// </summary>
        public DateTime PendingTime
        {
            get { return pendingTime; }
        }

        /// <summary>
        /// Raises this window's PropertyChanged, so bindings on the pending entry update; both
        /// pending buttons reset it to false.
        /// </summary>
        public bool PendingIsChecked
        {
            get
            {
                return this.pendingIsChecked;
            }
            set
            {
                this.pendingIsChecked = value;
                OnPropertyChanged("PendingIsChecked");
            }
        }

        /// <summary>
        /// Hide, not Close, keeps the window alive: Window_Closed does not run, so an inserted
        /// order and the recording stay in place while the order is pending.
        /// </summary>
        private void PendingOrderButton_Click(object sender, RoutedEventArgs e)
        {
            IsPending = true;
            pendingTime = DateTime.Now;
            PendingIsChecked = false;

            OrderManager.Instance.AddPendingOrder(this);

            this.Hide();
        }
        #region 품목 Tab
        /// <summary>
        /// Adds a product to the selected real category. A favorites category (code "CAT000") or no
        /// selection is refused, an empty name or price is ignored without a message, and the price
        /// must parse as an int. On success the product is added both to the category's list and to
        /// the visible list, which must be the ObservableCollection set by ShowProductList.
        /// </summary>
        private void AddProduct()
        {
            if(currentCategory == null || currentCategory.Category.ctgryCode == "CAT000")
            {
                MessageBox.Show("품목을 추가할 대분류(카테고리)를 선택하세요.");
                return;
            }

            if (string.IsNullOrWhiteSpace(AddProductName.Text) || string.IsNullOrWhiteSpace(AddProductPrice.Text))
            {
                return;
            }

            AgencyProductVO newProduct;
            int price;
            if (!Int32.TryParse(AddProductPrice.Text, out price))
            {
                MessageBox.Show("가격은 숫자만 입력 하세요");
                return;
            }

            AgencyProductVO productVO = new AgencyProductVO();
            productVO.ctgryCode = currentCategory.Category.ctgryCode;
            productVO.agencyId = UserManager.Instance.MemberInfo.agencyId;
            productVO.prdNm = AddProductName.Text;
            productVO.prdPc = price;
            productVO.favorite = "N";
            productVO.prdNm = AddProductName.Text;

            // A null return from ProductManager means the product was not added.
            newProduct = ProductManager.Instance.AddProduct(productVO);

            if (newProduct != null)
            {
                MessageBox.Show("등록 성공!");
                productVO = newProduct;
                currentCategory.Category.agencyProducts.Add(productVO);

                AgencyProductViewModel newOne = new AgencyProductViewModel();
                newOne.Product = productVO;
                newOne.SetAddAction(new Action<AgencyProductViewModel>(AddOrderDetail));
                
                (ProductListView.ItemsSource as ObservableCollection<AgencyProductViewModel>).Add(newOne);
                ProductListView.SelectedItem = newOne;
                ProductListView.ScrollIntoView(ProductListView.SelectedItem);
            }
            else
            {
                MessageBox.Show("등록 실패");
                return;
            }
        }

        /// <summary>
        /// Opens the edit dialog for the selected product with the kind of change (name or price);
        /// nothing happens without a selection.
        /// </summary>
        private void UpdateProduct(ProductManager.ProductUpdateType type)
        {
            if (ProductListView.SelectedItem != null)
            {
                AgencyProductVO selectedProduct = (ProductListView.SelectedItem as AgencyProductViewModel).Product;
                SetAgencyProductPopup popup = new SetAgencyProductPopup(selectedProduct, type);
                popup.Owner = Window.GetWindow(this);
                popup.ShowDialog();
            }
        }

        /// <summary>
        /// After a yes answer, a copy of the selected product with favorite "Y" is sent to
        /// ProductManager. On success the copy is added to ProductManager.Favorites. That is the
        /// same list the agency favorites category was built with, so it shows the next time that
        /// category is selected.
        /// </summary>
        private void SetToFavorite()
        {
            if (ProductListView.SelectedItem != null)
            {
                AgencyProductViewModel model = (ProductListView.SelectedItem as AgencyProductViewModel);
                AgencyProductVO selectedProduct = (ProductListView.SelectedItem as AgencyProductViewModel).Product;
                string name = model.Product.prdNm;
                if (MessageBox.Show(string.Format("'{0}'을 즐겨찾기에 추가하시겠습니까?", name), "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    AgencyProductVO newProduct = new AgencyProductVO();
                    newProduct.agencyId = selectedProduct.agencyId;
                    newProduct.ctgryCode = selectedProduct.ctgryCode;
                    newProduct.prdCode = selectedProduct.prdCode;
                    newProduct.prdPc = selectedProduct.prdPc;
                    newProduct.prdNm = selectedProduct.prdNm;
                    newProduct.favorite = "Y";

                    if (PelnoZa.Management.ProductManager.Instance.UpdateProduct(newProduct))
                    {
                        MessageBox.Show("즐겨찾기에 추가되었습니다.");
                        PelnoZa.Management.ProductManager.Favorites.Add(newProduct);
                    }
                    else
                    {
                        MessageBox.Show("즐겨찾기에 추가가 실패했습니다.");
                        return;
                    }
                }
            }
            else
            {
                MessageBox.Show("즐겨찾기에 추가할 품목을 선택하세요.");
            }
        }

        private void AddProduct_Click(object sender, RoutedEventArgs e)
        {
            AddProduct();
        }

        private void SetFavorite_Click(object sender, RoutedEventArgs e)
        {
            SetToFavorite();
        }

        private void UpdateProductName_Click(object sender, RoutedEventArgs e)
        {
            UpdateProduct(ProductManager.ProductUpdateType.NAME);
        }

        private void UpdatePrice_Click(object sender, RoutedEventArgs e)
        {
            UpdateProduct(ProductManager.ProductUpdateType.PRICE);
        }
        #endregion

        /// <summary>
        /// Setting DialogResult on a modal window closes it, and Window_Closed then deletes any
        /// inserted order and the recording.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Called right after AddOrder, so order is still the local object, before FindOrder
        /// replaces it and before a receipt number is set. The SMS template gets, in order: member
        /// name, agency name, current time, totamt, paid-in-full text or the unpaid amount, receipt
        /// number and line count. It is sent from the agency's mobile number to the member's
        /// userId.
        /// </summary>
        private void SendFirstOrderWelcomeMessage()
        {
            string msg = string.Format(PelnoZa.Management.SmsManager.SMS_WELCOME_JOIN, order.member.userNm, UserManager.Instance.MemberInfo.agencyNm, DateTime.Now.ToString("yyyy.MM.dd HH:mm"), order.totamt, ((order.unpayTotamt == 0) ? "완납" : "에서 " + order.unpayTotamt+ "원을 미납"), order.receiptNo, order.orderDetails.Count);
            string to = order.member.userId;

            SmsManager.Instance.SendSMS(UserManager.Instance.MemberInfo.member.moblphonNo, to, msg);

        }

        /// <summary>
        /// Applies the member's balance MyPrePaidAmount, up to what is now due (TotalPayAmount
        /// and the prepaid already applied), through the UsePrePaid setter, which then rebuilds
        /// the totals.
        /// </summary>
        private void SetPrePaid()
        {
            // Due is what remains plus the prepaid already applied, because the UsePrePaid setter
            // rebuilds the totals from the full OrderSum.
            int due = orderDetailMetaInfo.TotalPayAmount + orderDetailMetaInfo.UsePrePaid;
            if (orderDetailMetaInfo.MyPrePaidAmount > due)
            {
                orderDetailMetaInfo.UsePrePaid = due;
            }
            else
            {
                orderDetailMetaInfo.UsePrePaid = orderDetailMetaInfo.MyPrePaidAmount;
            }
        }

        /// <summary>
        /// Example: TotalPayAmount 20000, old debts 12000, balance 50000 and no points: the total
        /// becomes 32000, SetPrePaid applies 32000 of prepaid, PrePaid drops to 18000 and
        /// TotalPayAmount and PayAmount become 0.
        /// </summary>
        private void UnpayAllPay_Checked(object sender, RoutedEventArgs e)
        {
            orderDetailMetaInfo.IsUnpayPayChecked = true;
            orderDetailMetaInfo.UseUnpayAmount = orderDetailMetaInfo.UnpayTotalAmount;
            orderDetailMetaInfo.TotalPayAmount = orderDetailMetaInfo.TotalPayAmount + orderDetailMetaInfo.UnpayTotalAmount;
            SetPrePaid();
        }

        /// <summary>
        /// Reverses the checked handler; SetPrePaid then reapplies the prepaid balance to the
        /// smaller amount due.
        /// </summary>
        private void UnpayAllPay_Unchecked(object sender, RoutedEventArgs e)
        {
            orderDetailMetaInfo.IsUnpayPayChecked = false;
            orderDetailMetaInfo.UseUnpayAmount = 0;
            orderDetailMetaInfo.TotalPayAmount = orderDetailMetaInfo.TotalPayAmount - orderDetailMetaInfo.UnpayTotalAmount;
            SetPrePaid();
        }

        /// <summary>
        /// Close without a DialogResult, so Window_Closed deletes any inserted order and the
        /// recording.
        /// </summary>
        private void ExitMenuButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// One handler for the bottom buttons, chosen by sender. Cancel closes the window. AS pays
        /// at once as AS. Pay-later first offers the payment panel when the member has a prepaid
        /// balance, otherwise it pays as unpaid. Pending parks the window. To-payment and to-order
        /// switch the panels and the pay mode of every line.
        /// </summary>
        private void AddOrderPopupButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender == AddOrderCancelButton)
            {
                this.Close();
            }
            else if (sender == AddOrderPayCancelButton)
            {
                this.Close();
            }
            else if (sender == AddOrderASButton)
            {
                orderDetailMetaInfo.IsAS = true;
                DoPayment();
            }
            else if (sender == AddOrderPayLaterButton)
            {
                // With a prepaid balance, the order is not saved here; a yes answer only switches
                // to the payment panel with prepaid applied.
                if (orderDetailMetaInfo.PrePaid > 0)
                {
                    if (MessageBox.Show("회원의 선수금이 존재합니다. 결제창으로 이동하시겠습니까?", "확인", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        OrderGrid.Visibility = System.Windows.Visibility.Collapsed;
                        PayGrid.Visibility = System.Windows.Visibility.Visible;
                        CheckAndSetPrePaid();
                    }
                }
                else
                {
                    orderDetailMetaInfo.IsUnpaid = true;
                    DoPayment();
                }
            }
            else if (sender == AddOrderPendingButton)
            {
                // Same steps as PendingOrderButton_Click.
                IsPending = true;
                pendingTime = DateTime.Now;
                PendingIsChecked = false;
                OrderManager.Instance.AddPendingOrder(this);
                this.Hide();
            }
            else if (sender == AddOrderToPaymentButton)
            {
                isPayMode = true;

                if (orderDetails.Count <= 0)
                {
                    MessageBox.Show("선택 된 상품이 없습니다.");
                    return;
                }
                foreach (var item in orderDetails)
                {
                    item.isPayMode = true;
                }

                OrderGrid.Visibility = System.Windows.Visibility.Collapsed;
                PayGrid.Visibility = System.Windows.Visibility.Visible;
                PayInfoChildArea.Visibility = System.Windows.Visibility.Visible;
                // The PayAmount setter caps the value at TotalPayAmount, so PayAmount equals the
                // total and UnpayAmount becomes 0.
                orderDetailMetaInfo.PayAmount = orderDetailMetaInfo.TotalPayAmount;

                if (order.member.prePaid > 0)
                {
                    CheckAndSetPrePaid();
                }
                
            }
            else if (sender == AddOrderToOrderButton)
            {
                isPayMode = false;
                foreach (var item in orderDetails)
                {
                    item.isPayMode = false;
                }

                OrderGrid.Visibility = System.Windows.Visibility.Visible; 
                PayGrid.Visibility = System.Windows.Visibility.Collapsed;
                PayInfoChildArea.Visibility = System.Windows.Visibility.Visible;
                CashPaymentArea.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Applies the member's prepaid balance. When it covers TotalPayAmount, the whole total
        /// comes from prepaid and the card and cash panel is hidden. Otherwise the whole balance is
        /// used. Example: balance 8000 and total 20000 give UsePrePaid 8000, TotalPayAmount 12000
        /// and PrePaid 0; balance 30000 gives UsePrePaid 20000, TotalPayAmount 0 and IsAllPrePaid
        /// true.
        /// </summary>
        private void CheckAndSetPrePaid()
        {
            if (order.member.prePaid >= orderDetailMetaInfo.TotalPayAmount)
            {
                PayInfoChildArea.Visibility = System.Windows.Visibility.Hidden;
                orderDetailMetaInfo.UsePrePaid = orderDetailMetaInfo.TotalPayAmount;
                orderDetailMetaInfo.IsUsePrePaid = true;
                orderDetailMetaInfo.IsAllPrePaid = true;
            }
            else
            {
                PayInfoChildArea.Visibility = System.Windows.Visibility.Visible;
                orderDetailMetaInfo.UsePrePaid = order.member.prePaid;

                if (order.member.prePaid > 0)
                {
                    orderDetailMetaInfo.IsUsePrePaid = true;
                }
                else
                {
                    orderDetailMetaInfo.IsUsePrePaid = false;
                }
                orderDetailMetaInfo.IsAllPrePaid = false;
            }
        }

        /// <summary>
        /// The Tag must be a numeric string; int.Parse throws on any other text or on a missing
        /// Tag.
        /// </summary>
        private void ReceiptRadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender == CashReceiptType1)
            {
                receiptCount = int.Parse((sender as RadioButton).Tag as string);
            }
            else if(sender == CashReceiptType2)
            {
                receiptCount = int.Parse((sender as RadioButton).Tag as string);
            }
        }

        /// <summary>
        /// Only sets the chosen flag to true; the setter of each flag clears the other one.
        /// </summary>
        private void DeliveryRadioBotton_Checked(object sender, RoutedEventArgs e)
        {
            if(sender == VisitButton)
            {
                orderDetailMetaInfo.IsVisitAt = true;
            }
            
            else if(sender == DeliveryButton)
            {
                orderDetailMetaInfo.IsDelivery = true;
            }
        }

        /// <summary>
        /// The cash panel is visible only while the cash button is the one checked.
        /// </summary>
        private void PaymentType_Checked(object sender, RoutedEventArgs e)
        {
            if (sender == this.CashPayButton)
            {
                CashPaymentArea.Visibility = Visibility.Visible;
            }
            else
            {
                CashPaymentArea.Visibility = Visibility.Hidden;
            }
        }

        bool isInit = false;

        /// <summary>
        /// async void and Post: the call returns before the panel changes, and the change runs
        /// later on the UI thread through the captured context.
        /// </summary>
        public async void ShowHideLoadingPanel(bool visible)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(new SendOrPostCallback(o =>
                {
                    LoadingPanel.DeferedVisibility = visible;
                }), null);
            });
        }

        /// <summary>
        /// Totals and choices behind the sum rows and the payment panel. OrderSum = MasterSum (item
        /// prices) + AddAmount (extra charges). TotalPayAmount = OrderSum, plus UnpayTotalAmount
        /// when old unpaid orders are paid together, minus the prepaid and points applied and, in
        /// pay mode, what the order had already been paid (PayCompleteAmount). Point
        /// and PrePaid are what the member has left after UsePoint and UsePrePaid. MyPrePaidAmount
        /// is the balance at opening.
        /// </summary>
        public class OrderDetailsMetaInfo : ObservableObject
        {
            private int myPrePaidAmount;
            /// <summary>
            /// Balance read when the window opened; the UsePrePaid setter caps at it and derives
            /// PrePaid from it.
            /// </summary>
            public int MyPrePaidAmount
            {
                get
                {
                    return this.myPrePaidAmount;
                }
                set
                {
                    myPrePaidAmount = value;
                    RaisePropertyChanged(() => this.MyPrePaidAmount);
                }
            }
            private int totalPayAmount;
            /// <summary>
            /// A plain setter: changing it does not touch PayAmount or UnpayAmount, but the
            /// PayAmount setter uses it as its cap, so it must be set first.
            /// </summary>
            public int TotalPayAmount
            {
                get
                {
                    return totalPayAmount;
                }
                set
                {
                    totalPayAmount = value;
                    RaisePropertyChanged(() => this.TotalPayAmount);
                }
            }

            private int orderSum;
            public int OrderSum
            {
                get
                {
                    return orderSum;
                }
                set
                {
                    orderSum = value;
                    RaisePropertyChanged(() => this.OrderSum);
                }
            }

            private int masterSum;
            public int MasterSum
            {
                get
                {
                    return masterSum;
                }
                set
                {
                    masterSum = value;
                    RaisePropertyChanged(() => this.MasterSum);
                }
            }

            private int count;
            /// <summary>
            /// Kept by the callers that add or remove lines; nothing here derives it.
            /// </summary>
            public int Count
            {
                get
                {
                    return count;
                }
                set
                {
                    count = value;
                    RaisePropertyChanged(() => this.Count);
                }
            }

            int payAmount;
            /// <summary>
            /// Bypasses the cap and leaves UnpayAmount unchanged; used by the point handlers, which
            /// set TotalPayAmount right after.
            /// </summary>
            public void SetPayAmount(int amount)
            {
                payAmount = amount;
                RaisePropertyChanged(() => this.PayAmount);
            }
            /// <summary>
            /// PayAmount never exceeds TotalPayAmount; a larger entry is clamped to it and leaves
            /// UnpayAmount 0. A smaller entry puts the difference in UnpayAmount, which is shown
            /// beside the field as the unpaid amount. Example: total 30000 and an entry of 20000 give PayAmount 20000 and
            /// UnpayAmount 10000.
            /// </summary>
            public int PayAmount
            {
                get
                {
                    return payAmount;
                }
                set
                {
                    int va = value;
                    if (va >= totalPayAmount)
                    {
                        payAmount = totalPayAmount;
                        unpayAmount = 0;
                        RaisePropertyChanged(() => this.UnpayAmount);
                    }
                    else
                    {
                        payAmount = va;
                        unpayAmount = totalPayAmount - payAmount;
                        RaisePropertyChanged(() => this.UnpayAmount);
                    }
                    RaisePropertyChanged(() => this.PayAmount);
                }
            }

            private int addAmount;
            public int AddAmount
            {
                get
                {
                    return addAmount;
                }
                set
                {
                    addAmount = value;
                    RaisePropertyChanged(() => this.AddAmount);
                }
            }

            int prePaid;
            /// <summary>
            /// Remaining prepaid balance, written by the UsePrePaid setter as MyPrePaidAmount minus
            /// UsePrePaid.
            /// </summary>
            public int PrePaid
            {
                get
                {
                    return this.prePaid;
                }
                set
                {
                    prePaid = value;
                    RaisePropertyChanged(() => this.PrePaid);
                }
            }

            int usePrePaid;
            /// <summary>
            /// Bypasses the checks: PrePaid, TotalPayAmount and PayAmount stay as they are.
            /// </summary>
            public void SetUsePrePaid(int amount)
            {
                usePrePaid = amount;
                RaisePropertyChanged(() => this.UsePrePaid);
            }
            /// <summary>
            /// Setting UsePrePaid re-derives the payment totals. The amount is first capped at
            /// OrderSum plus the unpaid share (when that box is ticked) minus points and the amount
            /// already paid. Failing that check, it is capped at the whole balance MyPrePaidAmount.
            /// PrePaid then shows what is left. TotalPayAmount and PayAmount are rebuilt as
            /// OrderSum + unpaid share - UsePrePaid - UsePoint - PayCompleteAmount. Example:
            /// OrderSum 30000, no unpaid, no points, balance 20000; setting 15000 gives PrePaid
            /// 5000, TotalPayAmount 15000 and PayAmount 15000.
            /// </summary>
            public int UsePrePaid
            {
                get
                {
                    return usePrePaid;
                }
                set
                {
                    int temp = value;

                    int unpayPayAmt = 0;

                    if (this.isUnpayPayChecked)
                    {
                        unpayPayAmt = unpayTotalAmount;
                    }

                    // When the value is too large, the replacement is the current TotalPayAmount
                    // minus UsePoint, read before this setter rebuilds the total. The balance
                    // check compares the raw value and runs only when the first check passes.
                    if (temp > (orderSum + unpayPayAmt - usePoint - payCompleteAmount))
                    {
                        MessageBox.Show("결제금액대상 보다 큰 금액은 결제할 수 없습니다.");
                        temp = totalPayAmount - usePoint;
                    }
                    else if (value > myPrePaidAmount)
                    {
                        MessageBox.Show("보유한 선수금 이상은 사용할 수 없습니다.");
                        temp = myPrePaidAmount;
                    }

                    usePrePaid = temp;
                    PrePaid = myPrePaidAmount - usePrePaid;

                    RaisePropertyChanged(() => this.UsePrePaid);

                    totalPayAmount = orderSum + unpayPayAmt - usePrePaid - usePoint - payCompleteAmount;
                    RaisePropertyChanged(() => this.TotalPayAmount);

                    payAmount = totalPayAmount;
                    RaisePropertyChanged(() => this.PayAmount);
                }
            }

            private int unpayAmount;
            /// <summary>
            /// Part of TotalPayAmount left unpaid; the PayAmount setter keeps it up to date.
            /// </summary>
            public int UnpayAmount
            {
                get
                {
                    return unpayAmount;
                }
                set
                {
                    unpayAmount = value;
                    RaisePropertyChanged(() => this.UnpayAmount);
                }
            }
            private int payCompleteAmount;
            /// <summary>
            /// Amount paid before this session; CalcOrderSum and the UsePrePaid setter subtract it
            /// from the total due.
            /// </summary>
            public int PayCompleteAmount
            {
                get
                {
                    return payCompleteAmount;
                }
                set
                {
                    payCompleteAmount = value;
                    RaisePropertyChanged(() => this.PayCompleteAmount);
                }
            }

            private string receiptPhoneNumber;
            public string ReceiptPhoneNumber
            {
                get
                {
                    return receiptPhoneNumber;
                }
                set
                {
                    receiptPhoneNumber = value;
                    RaisePropertyChanged(() => this.ReceiptPhoneNumber);
                }
            }

            private int point;
            /// <summary>
            /// Points left after UsePoint, shown to the user.
            /// </summary>
            public int Point
            {
                get
                {
                    return point;
                }
                set
                {
                    point = value;
                    RaisePropertyChanged(() => this.Point);
                }
            }
            private int usePoint;
            /// <summary>
            /// A plain setter with no recompute; the point handlers adjust PayAmount and
            /// TotalPayAmount themselves.
            /// </summary>
            public int UsePoint
            {
                get
                {
                    return usePoint;
                }
                set
                {
                    usePoint = value;
                    RaisePropertyChanged(() => this.UsePoint);
                }
            }
            private int alreadyUsePoint;
            /// <summary>
            /// Points the stored order had already used, filled from order.usePoint.
            /// </summary>
            public int AlreadyUsePoint
            {
                get
                {
                    return alreadyUsePoint;
                }
                set
                {
                    alreadyUsePoint = value;
                    RaisePropertyChanged(() => this.AlreadyUsePoint);
                }
            }
            private int tempUsePoint;
            /// <summary>
            /// Value typed in the point field; UsePointButton_Click checks it before copying it
            /// into UsePoint.
            /// </summary>
            public int TempUsePoint
            {
                get
                {
                    return tempUsePoint;
                }
                set
                {
                    tempUsePoint = value;
                    RaisePropertyChanged(() => this.TempUsePoint);
                }
            }

            DateTime deliveryDate;
            public DateTime DeliveryDate
            {
                get
                {
                    return deliveryDate;
                }
                set
                {
                    deliveryDate = value;
                    RaisePropertyChanged(() => this.DeliveryDate);
                }
            }
            private DateTime? collectDate;
            /// <summary>
            /// Nullable; a value makes a non-member order and its lines start as WAIT.
            /// </summary>
            public DateTime? CollectDate
            {
                get
                {
                    return collectDate;
                }
                set
                {
                    collectDate = value;
                    RaisePropertyChanged(() => this.CollectDate);
                }
            }

            private bool isCard;
            /// <summary>
            /// IsCard, IsCash, IsNotPay, IsUnpaid and IsAS act as one radio group: setting one true
            /// clears the others, and setting one false is ignored while no other is true, so once
            /// one is chosen one always stays chosen. isCard is assigned before the others are
            /// cleared, so their setters see a true flag and accept false.
            /// </summary>
            public bool IsCard
            {
                get
                {
                    return isCard;
                }
                set
                {
                    if ((IsCash == true || IsUnpaid == true || IsNotPay == true || IsAS == true) == false && value == false)
                    {
                        return;
                    }

                    isCard = value;

                    if (value == true)
                    {
                        IsCash = false;
                        IsUnpaid = false;
                        IsAS = false;
                        IsNotPay = false;
                    }
                    RaisePropertyChanged(() => this.IsCard);
                }
            }
            private bool isCash;
            /// <summary>
            /// Same rules as IsCard.
            /// </summary>
            public bool IsCash
            {
                get
                {
                    return isCash;
                }
                set
                {
                    // Reads the field isCard where the others read the property; both give the
                    // same value.
                    if ((isCard == true || IsUnpaid == true || IsNotPay == true || IsAS == true) == false && value == false)
                    {
                        return;
                    }

                    isCash = value;

                    if (value == true)
                    {
                        IsCard = false;
                        IsUnpaid = false;
                        IsAS = false;
                        IsNotPay = false;
                    }
                    RaisePropertyChanged(() => this.IsCash);
                }
            }
            private bool isNotPay;
            /// <summary>
            /// Same rules as IsCard; chosen, it makes DoPayment skip the payment method check, and
            /// in pay mode only the status changes.
            /// </summary>
            public bool IsNotPay
            {
                get
                {
                    return isNotPay;
                }
                set
                {
                    if ((IsCard == true || IsCash == true || IsUnpaid == true || IsAS == true) == false && value == false)
                    {
                        return;
                    }

                    isNotPay = value;

                    if (value == true)
                    {
                        IsCard = false;
                        IsCash = false;
                        IsAS = false;
                        IsUnpaid = false;
                    }

                    RaisePropertyChanged(() => this.IsNotPay);
                }
            }


            private bool isUnpaid;
            /// <summary>
            /// Same rules as IsCard; chosen, it makes DoPayment save the order as UNPAIED.
            /// </summary>
            public bool IsUnpaid
            {
                get
                {
                    return isUnpaid;
                }
                set
                {
                    if ((IsCard == true || IsCash == true || IsNotPay == true || IsAS == true) == false && value == false)
                    {
                        return;
                    }

                    isUnpaid = value;
                    if (value == true)
                    {
                        IsCard = false;
                        IsCash = false;
                        IsAS = false;
                        IsNotPay = false;
                    }
                    RaisePropertyChanged(() => this.IsUnpaid);
                }
            }
            private bool isAS;
            /// <summary>
            /// Same rules as IsCard; chosen, it makes DoPayment save the order as AS with all
            /// amounts zeroed.
            /// </summary>
            public bool IsAS
            {
                get
                {
                    return isAS;
                }
                set
                {
                    if ((IsCard == true || IsCash == true || IsNotPay == true || IsUnpaid == true) == false && value == false)
                    {
                        return;
                    }

                    isAS = value;

                    if (value == true)
                    {
                        IsCard = false;
                        IsCash = false;
                        IsUnpaid = false;
                        IsNotPay = false;
                    }
                    RaisePropertyChanged(() => this.IsAS);
                }
            }
            private bool isReceiptPrint;
            /// <summary>
            /// The value is stored only while cash is chosen; the change is still raised, so a
            /// binding re-reads the old value.
            /// </summary>
            public bool IsReceiptPrint
            {
                get
                {
                    return isReceiptPrint;
                }
                set
                {
                    if (isCash == true)
                    {
                        isReceiptPrint = value;
                    }
                    RaisePropertyChanged(() => this.IsReceiptPrint);
                }
            }
            private bool isVisitAt;
            /// <summary>
            /// IsVisitAt and IsDelivery form a pair with the same rules as the payment flags: one
            /// true clears the other, and false is ignored while the other is false.
            /// </summary>
            public bool IsVisitAt
            {
                get
                {
                    return isVisitAt;
                }
                set
                {
                    if (IsDelivery == false && value == false)
                    {
                        return;
                    }
                    isVisitAt = value;
                    if (value == true)
                    {
                        IsDelivery = false;
                    }
                    RaisePropertyChanged(() => this.IsVisitAt);
                }
            }
            private bool isCollect;
            public bool IsCollect
            {
                get
                {
                    return isCollect;
                }
                set
                {
                    isCollect = value;
                    RaisePropertyChanged(() => this.IsCollect);
                }
            }
            private bool isDelivery;
            public bool IsDelivery
            {
                get
                {
                    return isDelivery;
                }
                set
                {
                    if (IsVisitAt == false && value == false)
                    {
                        return;
                    }
                    isDelivery = value;
                    if (value == true)
                    {
                        IsVisitAt = false;
                    }
                    RaisePropertyChanged(() => this.IsDelivery);
                }
            }

            private bool isSendSMS;
            /// <summary>
            /// Passed to SendAcceptOrderMessageToClient on every path that sends the acceptance
            /// message; Init sets it to true.
            /// </summary>
            public bool IsSendSMS
            {
                get
                {
                    return isSendSMS;
                }
                set
                {
                    isSendSMS = value;
                    RaisePropertyChanged(() => this.IsSendSMS);
                }
            }

            private bool isUnpayPayChecked;
            /// <summary>
            /// A plain setter; the unpaid checkbox handlers adjust TotalPayAmount and
            /// UseUnpayAmount around it.
            /// </summary>
            public bool IsUnpayPayChecked
            {
                get
                {
                    return isUnpayPayChecked;
                }
                set
                {
                    isUnpayPayChecked = value;
                    RaisePropertyChanged(() => this.IsUnpayPayChecked);
                }
            }

            private bool isUsePrePaid;
            /// <summary>
            /// Set by CheckAndSetPrePaid and copied onto the order; on the local cash path a true
            /// value adds a separate prepaid payment record.
            /// </summary>
            public bool IsUsePrePaid
            {
                get
                {
                    return isUsePrePaid;
                }
                set
                {
                    isUsePrePaid = value;
                    RaisePropertyChanged(() => this.IsUsePrePaid);
                }
            }

            private bool isAllPrePaid;
            /// <summary>
            /// True only when the prepaid balance covers the whole total; it makes DoPayment choose
            /// PREPAID and skip both the payment dialog and the cash record.
            /// </summary>
            public bool IsAllPrePaid
            {
                get
                {
                    return isAllPrePaid;
                }
                set
                {
                    isAllPrePaid = value;
                    RaisePropertyChanged(() => this.IsAllPrePaid);
                }
            }

            int useUnpayAmount;
            /// <summary>
            /// Old-unpaid share taken with this payment; DoPayment subtracts it from the cash
            /// record because DoUnpayPay records those debts separately.
            /// </summary>
            public int UseUnpayAmount
            {
                get
                {
                    return useUnpayAmount;
                }
                set
                {
                    useUnpayAmount = value;
                    RaisePropertyChanged(() => this.UseUnpayAmount);
                }
            }

            int unpayTotalAmount;
            /// <summary>
            /// Setting it does not refresh PayUnpayTotalAmount; only the ExtraUnpayTotalAmount
            /// setter does, so Init sets this one first.
            /// </summary>
            public int UnpayTotalAmount
            {
                get
                {
                    return unpayTotalAmount;
                }
                set
                {
                    unpayTotalAmount = value;
                    RaisePropertyChanged(() => this.UnpayTotalAmount);
                }
            }
            int extraUnpayTotalAmount;
            /// <summary>
            /// Example: UnpayTotalAmount 12000 and an extra 0 make PayUnpayTotalAmount 12000.
            /// </summary>
            public int ExtraUnpayTotalAmount
            {
                get
                {
                    return extraUnpayTotalAmount;
                }
                set
                {
                    extraUnpayTotalAmount = value;
                    PayUnpayTotalAmount = unpayTotalAmount + extraUnpayTotalAmount; 
                    RaisePropertyChanged(() => this.ExtraUnpayTotalAmount);
                }
            }
            int payUnpayTotalAmount;
            /// <summary>
            /// Combined old debt plus extra amount; written by the ExtraUnpayTotalAmount setter.
            /// </summary>
            public int PayUnpayTotalAmount
            {
                get
                {
                    return payUnpayTotalAmount;
                }
                set
                {
                    payUnpayTotalAmount = value;
                    RaisePropertyChanged(() => this.PayUnpayTotalAmount);
                }
            }
        }
    }
}
