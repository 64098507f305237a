/*
 * Code-behind for a WPF control that shows one agency's figures across several tabs: sales per day
 * of a month, orders listed for text messaging, card and cash payment results, per-product
 * statistics for a day, and orders filtered by waiting or delivery status. Each search fetches on
 * a worker thread with Task.Run, then posts back through the captured SynchronizationContext to
 * refill ObservableCollections that the ListViews are bound to. Month and day filtering runs on
 * the UI thread over cached lists (salesitems, orderitems), so changing a filter does not refetch.
 * SelectTab and monthAmountInfo are shared state, read and reset across handlers. Init must run
 * before the searches, because the searches cast combo SelectedItem values to int, and Init is
 * what fills and selects those combos.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PelnoZa.VO;
using PelnoZa.ViewModel;
using PelnoZa.Management;
using PelnoZa.View.Popup;
using PelnoZa.Log;
using PelnoZa.View.ViewModel;

namespace PelnoZa.View.UserControls.SubControls
{
    public partial class PresentConditionControl : UserControl, ICustomUserControl
    {
        private static ILogger logger = new Logger(typeof(PresentConditionControl));
        /// <summary>
        /// Observable totals for the chosen sales month, and the DataContext of StatisticsViewGrid.
        /// ShowSaleProductList builds them up with += after SalesItemSet zeroes them. Every setter
        /// raises PropertyChanged, even when the value is unchanged.
        /// </summary>
        public class MonthAmountInfo : ObservableObject
        {
            int monthAmount;
            int cardAmount;
            int cashAmount;
            int notReleaseAmount;
            int unPaidAmount;
            public int MonthAmount
            {
                get
                {
                    return monthAmount;
                }
                set
                {
                    monthAmount = value;
                    RaisePropertyChanged(() => MonthAmount);
                }
            }

            public int CardAmount
            {
                get
                {
                    return cardAmount;
                }
                set
                {
                    cardAmount = value;
                    RaisePropertyChanged(() => CardAmount);
                }
            }

            public int CashAmount
            {
                get
                {
                    return cashAmount;
                }
                set
                {
                    cashAmount = value;
                    RaisePropertyChanged(() => CashAmount);
                }
            }

            /// <summary>
            /// The property is spelled NotreleaseAmount, unlike its field, so bindings must use
            /// exactly this name. ShowSaleProductList adds the outstanding amount of each order
            /// whose status is not DELIVERTYDONE.
            /// </summary>
            public int NotreleaseAmount
            {
                get
                {
                    return notReleaseAmount;
                }
                set
                {
                    notReleaseAmount = value;
                    RaisePropertyChanged(() => NotreleaseAmount);
                }
            }

            /// <summary>
            /// Holds the outstanding amount (total plus extra minus paid) of orders whose status is
            /// DELIVERTYDONE. Only orders that still owe a positive amount add to it.
            /// </summary>
            public int UnPaidAmount
            {
                get
                {
                    return unPaidAmount;
                }
                set
                {
                    unPaidAmount = value;
                    RaisePropertyChanged(() => UnPaidAmount);
                }
            }
        }

        /// <summary>
        /// One row of SalesList for a single day of the chosen month. Its counters start at zero
        /// and are raised with ++ while ShowSaleProductList walks the cached orders.
        /// </summary>
        public class DayCount : ObservableObject
        {
            public DayCount(string day)
            {
                this.day = day;
            }

            /// <summary>
            /// The label, such as "05일", is the lookup key. ShowSaleProductList matches it against
            /// a freshly formatted label, and ShowDayDetail parses the number back out of it.
            /// Changing the format in one place breaks the other. The label is set once in the
            /// constructor and raises no change notification.
            /// </summary>
            public string day
            {
                get;
                set;
            }

            int orderCount;
            public int OrderCount
            {
                get
                {
                    return orderCount;
                }
                set
                {
                    orderCount = value;
                    RaisePropertyChanged(() => OrderCount);
                }
            }

            /// <summary>
            /// Counts the day's orders whose status is DELIVERTYDONE.
            /// </summary>
            int releaseCount;
            public int ReleaseCount
            {
                get
                {
                    return releaseCount;
                }
                set
                {
                    releaseCount = value;
                    RaisePropertyChanged(() => ReleaseCount);
                }
            }

            /// <summary>
            /// Counts the day's orders whose unpayTotamt is above zero. That is the order's own
            /// field, not the difference that the monthly totals compute.
            /// </summary>
            int unPaidCount;
            public int UnPaidCount
            {
                get
                {
                    return unPaidCount;
                }
                set
                {
                    unPaidCount = value;
                    RaisePropertyChanged(() => UnPaidCount);
                }
            }

            /// <summary>
            /// Sums paid for the day's orders. MonthAmount, by contrast, sums totamt plus totAddpc.
            /// </summary>
            int dayAmount;
            public int DayAmount
            {
                get
                {
                    return dayAmount;
                }
                set
                {
                    dayAmount = value;
                    RaisePropertyChanged(() => DayAmount);
                }
            }

        }

        /// <summary>
        /// Captured in the constructor and used by every Post. The control must therefore be built
        /// on the UI thread, so that Current is the dispatcher's context and posted work can touch
        /// bound collections and controls.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext;
        
        /// <summary>
        /// Cache of every sales order for the agency, refilled by SetSaleProductList. Nothing binds
        /// to it directly. ShowSaleProductList and ShowDayDetail filter it by month, so a month
        /// change needs no new fetch.
        /// </summary>
        private ObservableCollection<OrderOrderDetailsViewModel> salesitems = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> SalesItemCollection
        {
            get { return salesitems; }
        }

        /// <summary>
        /// Holds one DayCount per day of the chosen sales month and is bound to SalesList.
        /// SalesItemSet rebuilds it.
        /// </summary>
        private ObservableCollection<DayCount> salesDaysitems = new ObservableCollection<DayCount>();
        public ObservableCollection<DayCount> SalesDaysItemCollection
        {
            get { return salesDaysitems; }
        }

        /// <summary>
        /// Orders of the day picked in SalesList. These are the same view model instances as in
        /// salesitems, not copies.
        /// </summary>
        private ObservableCollection<OrderOrderDetailsViewModel> salesDetailitems = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> SalesDetailItemCollection
        {
            get { return salesDetailitems; }
        }

        /// <summary>
        /// Cache of all agency orders loaded by SearchNotRelease, and the only source that
        /// ShowWAndDeList filters.
        /// </summary>
        private ObservableCollection<OrderOrderDetailsViewModel> orderitems = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> OrderItemCollection
        {
            get { return orderitems; }
        }

        /// <summary>
        /// Cloned detail rows of the order picked in NotReleaseList, so price edits made for
        /// display stay off the order.
        /// </summary>
        private ObservableCollection<OrderDetailViewModel> notReleaseDetailitems = new ObservableCollection<OrderDetailViewModel>();
        public ObservableCollection<OrderDetailViewModel> NotReleaseDetailItemCollection
        {
            get { return notReleaseDetailitems; }
        }

        /// <summary>
        /// Cloned detail rows of the order picked in WaitAndDeliveryList.
        /// </summary>
        private ObservableCollection<OrderDetailViewModel> WAndDDetailitems = new ObservableCollection<OrderDetailViewModel>();
        public ObservableCollection<OrderDetailViewModel> WAndDDetailItemCollection
        {
            get { return WAndDDetailitems; }
        }

        /// <summary>
        /// Fetched fresh on each ShowNotReleaseList with status DELIVERTYDONE. Rows the user checks
        /// here are the ones ShowSMSSendPopup collects.
        /// </summary>
        private ObservableCollection<OrderOrderDetailsViewModel> showNotReleaseitems = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> ShowNotReleaseItemCollection
        {
            get { return showNotReleaseitems; }
        }

        /// <summary>
        /// Card results only. Each item here is also in cardAndCashitems, and CardAndCashCheck
        /// swaps which of the three lists CardAndCashList shows.
        /// </summary>
        private ObservableCollection<PaymentResultViewModel> carditems = new ObservableCollection<PaymentResultViewModel>();
        public ObservableCollection<PaymentResultViewModel> CardItemCollection
        {
            get { return carditems; }
        }

        /// <summary>
        /// Cash results only, filled alongside carditems by SetCardAndCashList.
        /// </summary>
        private ObservableCollection<PaymentResultViewModel> cashitems = new ObservableCollection<PaymentResultViewModel>();
        public ObservableCollection<PaymentResultViewModel> CashItemCollection
        {
            get { return cashitems; }
        }

        /// <summary>
        /// Every positively priced result, whatever its payMethod, including values that are
        /// neither "1" nor "0".
        /// </summary>
        private ObservableCollection<PaymentResultViewModel> cardAndCashitems = new ObservableCollection<PaymentResultViewModel>();
        public ObservableCollection<PaymentResultViewModel> CardAndCashItemCollection
        {
            get { return cardAndCashitems; }
        }

        private ObservableCollection<PresentConditionViewModel> outAndSubitems = new ObservableCollection<PresentConditionViewModel>();
        public ObservableCollection<PresentConditionViewModel> OutAndSubItemCollection
        {
            get { return outAndSubitems; }
        }

        /// <summary>
        /// Rows of up to three product statistics each, built by ShowDateProductList and bound to
        /// productList.
        /// </summary>
        private ObservableCollection<ProductStatisticsViewModel> productitems = new ObservableCollection<ProductStatisticsViewModel>();
        public ObservableCollection<ProductStatisticsViewModel> ProductItemCollection
        {
            get { return productitems; }
        }

        /// <summary>
        /// Filtered subset of orderitems bound to WaitAndDeliveryList. It holds the same instances,
        /// so fields set while filtering also change those orders.
        /// </summary>
        private ObservableCollection<OrderOrderDetailsViewModel> wAndDitems = new ObservableCollection<OrderOrderDetailsViewModel>();
        public ObservableCollection<OrderOrderDetailsViewModel> WAndDItemCollection
        {
            get { return wAndDitems; }
        }

        /// <summary>
        /// Name of the tab last handled by CheckBoxChange, starting at "L1". SelectionChanged is a
        /// routed event, so selections inside combos and lists on a tab also reach CheckBoxChange.
        /// Comparing with this value stops those events from resetting the view.
        /// </summary>
        private string SelectTab = "L1";

        /// <summary>
        /// Binds each list to its collection and hooks the handlers. Nothing is loaded here.
        /// MenuJob starts the loading, and Init fills the combos.
        /// </summary>
        public PresentConditionControl()
        {
            InitializeComponent();
            synchronizationContext = SynchronizationContext.Current;
            SalesList.ItemsSource = SalesDaysItemCollection;
            NotReleaseList.ItemsSource = ShowNotReleaseItemCollection;
            // Starts on card results only. CardAndCashCheck switches this when the card or cash
            // choice changes.
            CardAndCashList.ItemsSource = CardItemCollection;
            OutAndSubList.ItemsSource = OutAndSubItemCollection;
            productList.ItemsSource= ProductItemCollection;
            SalesDetailList.ItemsSource = SalesDetailItemCollection;
            NotReleaseDetailList.ItemsSource = NotReleaseDetailItemCollection;
            WaitAndDeliveryList.ItemsSource = WAndDItemCollection;
            WAndDDetailList.ItemsSource = WAndDDetailItemCollection;
            // The same monthAmountInfo instance is kept for the control's life and only its values
            // are reset, so this binding stays valid.
            StatisticsViewGrid.DataContext = monthAmountInfo;
            // CheckBoxChange actually reacts to tab changes. Year and month changes on the
            // product-statistics combos rebuild Day_combo through ComboBoxChange.
            Tab_Con.SelectionChanged += CheckBoxChange;
            Year_combo.SelectionChanged += ComboBoxChange;
            Month_combo.SelectionChanged += ComboBoxChange;
        }

        /// <summary>
        /// Fills the year combos from 2016 up to the current year and the month combos with 1 to
        /// 12, then selects today's year, month and day. Each call adds items and column handlers
        /// again, so Init is meant to run once. If the clock reads a year before 2016, the year
        /// combos stay empty.
        /// </summary>
        public void Init()
        {
            SetListColumnOrders();
            Category_combo.ItemsSource = ProductCategoryVO.getInstance();
            for (int i = 2016; i <= DateTime.Now.Year; i++)
            {
                Year_combo.Items.Add(i);
                Sales_Year_combo.Items.Add(i);
                WAndD_Year_combo.Items.Add(i);
                CardAndCash_Year_combo.Items.Add(i);
            }
            CardAndCash_Year_combo.SelectedValue = DateTime.Now.Year;
            WAndD_Year_combo.SelectedValue = DateTime.Now.Year;
            // Selecting the year fires ComboBoxChange while Month_combo is still empty, so its
            // guard skips the rebuild. Selecting Month_combo below then fills Day_combo with that
            // month's days.
            Year_combo.SelectedValue = DateTime.Now.Year;
            Sales_Year_combo.SelectedValue = DateTime.Now.Year;
            for (int k = 1; k <= 12; k++)
            {
                CardAndCash_Month_combo.Items.Add(k);
                WAndD_Month_combo.Items.Add(k);                
                Month_combo.Items.Add(k);
                Sales_Month_combo.Items.Add(k);
            }
            CardAndCash_Month_combo.SelectedValue = DateTime.Now.Month;
            WAndD_Month_combo.SelectedValue = DateTime.Now.Month;
            Month_combo.SelectedValue = DateTime.Now.Month;
            Sales_Month_combo.SelectedValue = DateTime.Now.Month;
            // Day_combo already holds this month's days at this point, because ComboBoxChange ran
            // when Month_combo was selected.
            Day_combo.SelectedValue = DateTime.Now.Day;

        }

        #region 달력
        /// <summary>
        /// Toggles the calendar overlay. Opening it places a calendar at the clicked button's
        /// bottom-right corner: ProductCalendarButton gets DayCalendar on a 410 px grid, and any
        /// other button gets MonthCalendar. Closing restores the 300 px height and hides both
        /// calendars. The sender must be a Button.
        /// </summary>
        public void CalendarShow(object sender, RoutedEventArgs e)
        {
            if (CalendarGrid.Visibility == Visibility.Hidden)
            {
                CalendarGrid.Visibility = Visibility.Visible;
                // Converts the button's origin into CalendarGrid coordinates. For example, a
                // button at (100, 40) that is 80 by 30 puts the calendar's corner at (180, 70).
                Point pt = (sender as Button).TranslatePoint(new Point(0, 0), CalendarGrid);
                if (sender == ProductCalendarButton)
                {
                    CalendarGrid.Height = 410;
                    DayCalendar.RenderTransform = new TranslateTransform(pt.X + (sender as Button).ActualWidth, pt.Y + (sender as Button).ActualHeight);
                    DayCalendar.Visibility = Visibility.Visible;
                }
                else
                {
                    MonthCalendar.RenderTransform = new TranslateTransform(pt.X + (sender as Button).ActualWidth, pt.Y + (sender as Button).ActualHeight);
                    MonthCalendar.Visibility = Visibility.Visible;
                }
            }
            else
            {
                CalendarGrid.Height = 300;
                CalendarGrid.Visibility = Visibility.Hidden;
                MonthCalendar.Visibility = Visibility.Hidden;
                DayCalendar.Visibility = Visibility.Hidden;
            }
        }
        #endregion


        #region 결제 통계 조회
        /// <summary>
        /// Also called with null arguments from MonthCalendar_DisplayModeChanged after the month
        /// combos are set.
        /// </summary>
        private void CardAndCashSearch(object sender, RoutedEventArgs e)
        {
            SearchPayResult();
        }

        /// <summary>
        /// Rebuilds Day_combo with the days of the chosen year and month, so February in a leap
        /// year gives 1 to 29. The count guard keeps the int casts from running while either combo
        /// is still empty during Init. It then selects today's day number. If that number is past
        /// the month's end, such as 31 with February chosen, no item matches and Day_combo is left
        /// without a selection.
        /// </summary>
        private void ComboBoxChange(object sender, SelectionChangedEventArgs e)
        {
            if (Year_combo.Items.Count > 0 && Month_combo.Items.Count > 0)
            {
                Day_combo.Items.Clear();
                for (int i = 1; i <= DateTime.DaysInMonth((int)Year_combo.SelectedItem, (int)Month_combo.SelectedItem); i++)
                {
                    Day_combo.Items.Add(i);
                }
                Day_combo.SelectedValue = DateTime.Now.Day;
            }
        }

        /// <summary>
        /// Copied from the text box on the UI thread before Task.Run, because the worker thread
        /// cannot read the control.
        /// </summary>
        private string CardAndCashText;
        /// <summary>
        /// Builds the "year-MM" filter and the keyword on the UI thread, fetches payment results
        /// for the agency on a worker thread, and hands them to SetCardAndCashList, which posts
        /// back to the UI. Hiding the loading panel from the worker is allowed because
        /// ShowHideLoadingPanel posts itself.
        /// </summary>
        private async void SearchPayResult()
        {
            ShowHideLoadingPanel(true);
            // Pads single-digit months so the server sees two digits: 3 becomes "03", and 11 stays
            // "11".
            var month = (int)CardAndCash_Month_combo.SelectedItem < 10 ? "0" + CardAndCash_Month_combo.SelectedItem : CardAndCash_Month_combo.SelectedItem.ToString();
            string date = CardAndCash_Year_combo.SelectedItem + "-" + month;
            CardAndCashText = CardAndCashsearchKeyword.Text;
            await Task.Run(() =>
            {
                List<PaymentResultVO> payResults = null;
                payResults = StatisticsManager.Instance.GetAgencyPayResult(UserManager.Instance.MemberInfo.agencyId, date, CardAndCashText);
                SetCardAndCashList(payResults);
                ShowHideLoadingPanel(false);
            });
        }

        /// <summary>
        /// Runs on the UI thread through Post and clears all three lists first, so a null or empty
        /// result leaves them empty. Only results with toPrice above zero are kept. payMethod "1"
        /// goes to the card list and "0" to the cash list, and each kept result also goes to the
        /// combined list. A result priced 0 or below appears in none of them.
        /// </summary>
        private void SetCardAndCashList(List<PaymentResultVO> results)
        {
            synchronizationContext.Post(o =>
            {
                carditems.Clear();
                cashitems.Clear();
                cardAndCashitems.Clear();
                PaymentResultViewModel item = null;
                if (results != null && results.Count > 0)
                {
                    foreach (PaymentResultVO result in results)
                    {
                        item = new PaymentResultViewModel();
                        item.Result = result;
                        var price = item.Result.toPrice;
                        if (price > 0 ? true : false)
                        {
                            if (result.payMethod.Equals("1"))
                            {
                                carditems.Add(item);
                            }
                            else if (result.payMethod.Equals("0"))
                            {
                                cashitems.Add(item);
                            }
                            cardAndCashitems.Add(item);
                        }
                    }
                }
            }, null);
        }

        /// <summary>
        /// Points CardAndCashList at the card, cash or combined list, depending on which element
        /// raised the event. Any sender other than Card or Cash selects the combined list. The null
        /// check lets the handler return harmlessly if it fires before Card and CardAndCashList are
        /// assigned.
        /// </summary>
        private void CardAndCashCheck(object sender, RoutedEventArgs e)
        {
            if (Card != null && CardAndCashList != null)
            {
                if (sender == Card)
                {
                    CardAndCashList.ItemsSource = CardItemCollection;
                }
                else if (sender == Cash)
                {
                    CardAndCashList.ItemsSource = CashItemCollection;
                }
                else
                {
                    CardAndCashList.ItemsSource = CardAndCashItemCollection;
                }
            }
        }
        #endregion

        /// <summary>
        /// Year and month snapshotted by SalesItemSet. ShowDayDetail filters with these rather than
        /// the live combos, so the detail rows match the month whose days are on screen.
        /// </summary>
        Int32 SalesSearchYear;
        Int32 SalesSearchMonth;
        #region 매출 통계 조회
        /// <summary>
        /// Fetches every sales order of the agency, with no date filter, on a worker thread. Month
        /// filtering happens later, locally.
        /// </summary>
        private async void SearchSaleProduct()
        {
            ShowHideLoadingPanel(true);
            await Task.Run(() =>
            {
                List<OrderOrderDetailsVO> orders = null;
                orders = StatisticsManager.Instance.GetSalesAtAgencyMember(UserManager.Instance.MemberInfo.agencyId);
                SetSaleProductList(orders);
                ShowHideLoadingPanel(false);

            });
        }


        /// <summary>
        /// DataContext of StatisticsViewGrid. SalesItemSet zeroes it and ShowSaleProductList
        /// accumulates into it.
        /// </summary>
        MonthAmountInfo monthAmountInfo = new MonthAmountInfo();
        /// <summary>
        /// Refills the salesitems cache on the UI thread, then calls SalesItemSet to rebuild the
        /// day rows and totals for the chosen month. When orders is null or empty, SalesItemSet is
        /// not called, so the day rows and totals are not recomputed.
        /// </summary>
        private void SetSaleProductList(List<OrderOrderDetailsVO> orders)
        {
            salesitems.Clear();
            synchronizationContext.Post(o =>
            {
                OrderOrderDetailsViewModel item = null;
                if (orders != null && orders.Count > 0)
                {
                    foreach (OrderOrderDetailsVO order in orders)
                    {
                        item = new OrderOrderDetailsViewModel();
                        item.Order = order;
                        salesitems.Add(item);
                    }
                    SalesItemSet(null, null);
                }
            }, null);
        }

        /// <summary>
        /// Both a click handler and a helper. It zeroes the five totals, snapshots the sales year
        /// and month, and creates one DayCount per day. Then it queues ShowSaleProductList to fill
        /// them. The zeroing must come first, or a second run would add the same orders onto the
        /// old totals.
        /// </summary>
        private void SalesItemSet(object sender, RoutedEventArgs e)
        {
            monthAmountInfo.CardAmount = 0;
            monthAmountInfo.CashAmount = 0;
            monthAmountInfo.MonthAmount = 0;
            monthAmountInfo.UnPaidAmount = 0;
            monthAmountInfo.NotreleaseAmount = 0;
            salesDaysitems.Clear();
            SalesSearchYear = (Int32)Sales_Year_combo.SelectedItem;
            SalesSearchMonth = (Int32)Sales_Month_combo.SelectedItem;
            if (Sales_Year_combo.Items.Count > 0 && Sales_Month_combo.Items.Count > 0)
            {
                for (int i = 1; i <= DateTime.DaysInMonth((int)Sales_Year_combo.SelectedItem, (int)Sales_Month_combo.SelectedItem); i++)
                {
                    // Labels are two-digit day numbers followed by "일": day 5 gives "05일" and day
                    // 12 gives "12일". ShowSaleProductList matches exactly this format.
                    DayCount d = new DayCount(string.Format("{0:00}일", i));
                    salesDaysitems.Add(d);
                }
            }
            ShowSaleProductList();
        }

        /// <summary>
        /// Posted to the UI thread so it runs after the day rows are rebuilt. For each cached order
        /// first registered in the chosen year and month, it adds totamt plus totAddpc to
        /// MonthAmount and adds card and cash takings from the first detail only. It splits any
        /// outstanding amount into unpaid or not-released totals, and bumps that day's counters.
        /// </summary>
        private void ShowSaleProductList()
        {
            synchronizationContext.Post(o =>
            {
                if (salesitems != null && salesitems.Count > 0)
                {
                    foreach (OrderOrderDetailsViewModel item in salesitems)
                    {
                        // Year is an int and SelectedItem is a boxed object, so Equals is true
                        // only when the combo holds a boxed int of the same value. Items of
                        // another type would match nothing.
                        if (item.Order.frstRegistPnttm.Value.Year.Equals(Sales_Year_combo.SelectedItem))
                        {
                            if (item.Order.frstRegistPnttm.Value.Month.Equals(Sales_Month_combo.SelectedItem))
                            {
                                monthAmountInfo.MonthAmount += item.Order.totamt.Value + item.Order.totAddpc.Value;
                                if (item.Order.orderDetails.Count > 0)
                                {
                                    monthAmountInfo.CardAmount += item.Order.orderDetails[0].cardPrice;
                                    monthAmountInfo.CashAmount += item.Order.orderDetails[0].cashPrice;
                                }
                                // Outstanding is total plus extra minus paid. For example, 30000 +
                                // 5000 − 20000 = 15000 goes to UnPaidAmount when the status is
                                // DELIVERTYDONE and to NotreleaseAmount otherwise. With paid 35000
                                // the difference is 0, and neither total changes.
                                if(item.Order.totamt.Value + item.Order.totAddpc.Value - item.Order.paid.Value > 0)
                                {
                                    if (item.Order.orderSttus.Equals("DELIVERTYDONE"))
                                    {
                                        monthAmountInfo.UnPaidAmount += item.Order.totamt.Value + item.Order.totAddpc.Value - item.Order.paid.Value;
                                    }
                                    else
                                    {
                                        monthAmountInfo.NotreleaseAmount += item.Order.totamt.Value + item.Order.totAddpc.Value - item.Order.paid.Value;
                                    }
                                }
                                // Finds the row whose label matches the order's registration day
                                // and stops at the first hit, since labels are unique within a
                                // month.
                                foreach (DayCount day in salesDaysitems)
                                {
                                    if (day.day.Equals(string.Format("{0:00}일", item.Order.frstRegistPnttm.Value.Day)))
                                    {
                                        day.OrderCount++;
                                        day.DayAmount += (Int32)item.Order.paid;
                                        if (item.Order.orderSttus.Equals("DELIVERTYDONE"))
                                        {
                                            day.ReleaseCount++;
                                        }
                                        if (item.Order.unpayTotamt > 0)
                                        {
                                            day.UnPaidCount++;
                                        }
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }
            }, null);
        }


        /// <summary>
        /// Maps the clicked header to a DayCount property name and asks ListViewManager to sort
        /// SalesList under the key "SALES_LIST", always passing Ascending. Headers not listed here
        /// are ignored.
        /// </summary>
        public void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            string header = null;
            if (sender == SalesDay) header = "day";
            else if (sender == SalesOrder) header = "OrderCount";
            else if (sender == SalesRelease) header = "ReleaseCount";
            else if (sender == SalesUnpaid) header = "UnPaidCount";
            else if (sender == SalesAmount) header = "DayAmount";
            if (header == null) return;
            ListViewManager.SortGrid(SalesList, "SALES_LIST", header, ListSortDirection.Ascending);
        }
        #endregion

        #region 이용안한 물품 목록
        /// <summary>
        /// Loads all orders of the agency, with an empty keyword and status, into orderitems. The
        /// not-released list and the wait and delivery list are then derived from that cache.
        /// </summary>
        private async void SearchNotRelease()
        {
            ShowHideLoadingPanel(true);
            await Task.Run(() =>
            {
                List<OrderOrderDetailsVO> orders = null;
                orders = OrderManager.Instance.FindOrdersByKeywordAndStatus
                (UserManager.Instance.MemberInfo.agencyId, "", "");
                SetNotReleaseList(orders);
                ShowHideLoadingPanel(false);
            });
        }


        /// <summary>
        /// Rebuilds orderitems on the UI thread, then refreshes both lists that depend on it. When
        /// Orders is null or empty, orderitems is left empty and neither list is refreshed.
        /// </summary>
        private void SetNotReleaseList(List<OrderOrderDetailsVO> Orders)
        {
            synchronizationContext.Post(o =>
            {
                orderitems.Clear();
                OrderOrderDetailsViewModel item = null;
                if (Orders != null && Orders.Count > 0)
                {
                    foreach (OrderOrderDetailsVO order in Orders)
                    {
                        item = new OrderOrderDetailsViewModel();
                        item.Order = order;
                        orderitems.Add(item);
                    }
                    NotReleaseSearch(null, null);
                    WAndDItemSet(null, null);
                }
            }, null);
        }

        /// <summary>
        /// Clears the list before ShowNotReleaseList posts the refill, so old rows vanish at once.
        /// </summary>
        private void NotReleaseSearch(object sender, RoutedEventArgs e)
        {
            showNotReleaseitems.Clear();
            ShowNotReleaseList();
        }

        /// <summary>
        /// Runs on the UI thread and queries orders with status DELIVERTYDONE directly, not from
        /// the orderitems cache. It builds new view models with IsChecked false, so message
        /// selection starts empty on every refresh. orderTotamt is set to totamt plus totAddpc so
        /// the amount column has a value to show and sort by.
        /// </summary>
        private void ShowNotReleaseList()
        {
            synchronizationContext.Post(o =>
            {
                ShowHideLoadingPanel(true);
                List<OrderOrderDetailsVO> Orders = new List<OrderOrderDetailsVO>();
                Orders = OrderManager.Instance.FindOrdersByKeywordAndStatus
                       (UserManager.Instance.MemberInfo.agencyId, "DELIVERTYDONE", "");
                foreach (OrderOrderDetailsVO order in Orders)
                {
                    OrderOrderDetailsViewModel item = new OrderOrderDetailsViewModel();
                    item.IsChecked = false;
                    item.Order = order;
                    item.Order.orderTotamt = item.Order.totamt.Value + item.Order.totAddpc.Value;
                    showNotReleaseitems.Add(item);
                }
                ShowHideLoadingPanel(false);
            }, null);
        }

        //선택한 물품 목록
        public void GridViewColumnHeader_Click2(object sender, RoutedEventArgs e)
        {
            // Header values are property paths on the row view model, such as
            // "Order.member.userNm". The amount column sorts by orderTotamt, which
            // ShowNotReleaseList fills in.
            string header = null;
            if (sender == NRColUserNm) header = "Order.member.userNm";
            else if (sender == NRColAdres) header = "Order.member.adres";
            else if (sender == NRColAMount) header = "Order.orderTotamt";
            else if (sender == NRColCollectDate) header = "Order.collectHopeDt";
            if (header == null) return;
            ListViewManager.SortGrid(NotReleaseList, "NOT_RELEASE_LIST", header, ListSortDirection.Ascending);
        }
        #endregion

        #region 사용 기록
        //결제 통계
        public void GridViewColumnHeader_Click3(object sender, RoutedEventArgs e)
        {
            // The approval and cancel date headers both sort by frstRegisterPnttm, and the
            // approval and cancel number headers both sort by approvalNumber. The key must match
            // the one SetListColumnOrders uses for CardAndCashList.
            string header = null;
            if (sender == ApporvalDate) header = "Result.frstRegisterPnttm";
            else if (sender == CancelDate) header = "Result.frstRegisterPnttm";
            else if (sender == CaCUserNm) header = "Result.userNm";
            else if (sender == CaCUserId) header = "Result.userId";
            else if (sender == ApprovalType) header = "Result.resultCode";
            else if (sender == ApprovalNumber) header = "Result.approvalNumber";
            else if (sender == CancelNumber) header = "Result.approvalNumber";
            else if (sender == CardNumber) header = "Result.cardNumber";
            else if (sender == ApprovalAmount) header = "Result.toPrice";
            if (header == null) return;
            ListViewManager.SortGrid(CardAndCashList, "CARD_AND_CASH_LIST", header, ListSortDirection.Ascending);
        }

        //출장,수선,차감
        public void GridViewColumnHeader_Click4(object sender, RoutedEventArgs e)
        {
            string header = null;

            if (header == null) return;
            ListViewManager.SortGrid(OutAndSubList, "OUT_AND_SUB_LIST", header, ListSortDirection.Ascending);
        }
        #endregion

        #region 품목별 통계
        /// <summary>
        /// Callable from any thread, as the searches do from their workers. It moves to the thread
        /// pool and then posts the visibility change to the captured UI context.
        /// </summary>
        public async void ShowHideLoadingPanel(Boolean visible)
        {
            await Task.Run(() =>
            {
                synchronizationContext.Post(o =>
                {
                    LoadingPanel.DeferedVisibility = visible;
                }, null);
            });
        }



        /// <summary>
        /// Builds a day string from the product combos on the UI thread, fetches that day's product
        /// statistics on a worker thread, and passes them to ShowDateProductList.
        /// </summary>
        private async void SearchDateProduct()
        {
            ShowHideLoadingPanel(true);
            var month = (int)Month_combo.SelectedItem < 10 ? "0" + Month_combo.SelectedItem : Month_combo.SelectedItem.ToString();
            // The month arrives as an already padded string, so "{1:00}" prints it as is, while
            // the year and day ints are padded. For example, month 3 and day 7 give "-03-07" after
            // the four-digit year.
            string date = string.Format("{0:0000}-{1:00}-{2:00}", Year_combo.SelectedItem, month, Day_combo.SelectedItem);
            await Task.Run(() =>
            {
                List<StatisticsVO> dateProducts = null;
                dateProducts = StatisticsManager.Instance.GetDateProducts(UserManager.Instance.MemberInfo.agencyId, date);
                ShowDateProductList(dateProducts);
                ShowHideLoadingPanel(false);
            });
        }

        /// <summary>
        /// Packs products into rows of three by their index in the result. Indexes 0 to 2 fill the
        /// first row's Stat1 to Stat3, and index 3 starts a new row. A row is added for every third
        /// index even when the category filter drops products, so filtered-out products leave empty
        /// slots. For example, if only indexes 1 and 4 match, two rows show only Stat2. Choosing
        /// "CAT000" keeps every product.
        /// </summary>
        private void ShowDateProductList(List<StatisticsVO> dateProducts)
        {
            synchronizationContext.Post(o =>
            {
                productitems.Clear();
                ProductStatisticsViewModel item = null;
                StatisticsViewModel viewitem = null;
                if (dateProducts != null && dateProducts.Count > 0)
                {
                    for (int i = 0; i < dateProducts.Count; i++)
                    {
                        StatisticsVO product = dateProducts[i];
                        if (i % 3 == 0)
                        {
                            item = new ProductStatisticsViewModel();
                            productitems.Add(item);
                        }
                        if (product.category.Equals(Category_combo.SelectedValue) || Category_combo.SelectedValue.Equals("CAT000"))
                        {
                            viewitem = new StatisticsViewModel();
                            viewitem.Stat = product;
                            switch (i % 3)
                            {
                                case 0:
                                    item.Stat1 = viewitem;
                                    break;
                                case 1:
                                    item.Stat2 = viewitem;
                                    break;
                                case 2:
                                    item.Stat3 = viewitem;
                                    break;
                            }
                        }
                    }
                }
            }, null);
        }

        private void ProductDateSearch(object sender, RoutedEventArgs e)
        {
            SearchDateProduct();
        }

        #endregion

        #region 수거/배달

        /// <summary>
        /// Refilters the cached orderitems without fetching. It is called after SearchNotRelease,
        /// on the wait or delivery choice, and after a month is picked in MonthCalendar.
        /// </summary>
        private void WAndDItemSet(object sender, RoutedEventArgs e)
        {
            wAndDitems.Clear();
            ShowWAndDeList();
        }

        /// <summary>
        /// Refilters only while L6 reports IsSelected, so the wait or delivery choice has no effect
        /// on other tabs.
        /// </summary>
        private void WAndDCheck(object sender, RoutedEventArgs e)
        {
            if (L6.IsSelected)
            {
                WAndDItemSet(null, null);
            }
        }

        /// <summary>
        /// Runs on the UI thread over cached orders first registered in the chosen year and month.
        /// With Wait checked, it keeps orders whose status is not "WAIT" and that have a
        /// collectHopeDt. With DELIVERY checked, it keeps DELIVERTYDONE orders that have a
        /// dlvHopeDt. If neither is checked, the list stays empty. qty (number of details) and
        /// orderTotamt are written onto the shared order objects for display and sorting.
        /// </summary>
        private void ShowWAndDeList()
        {
            synchronizationContext.Post(o =>
            {
                ShowHideLoadingPanel(true);
                foreach (OrderOrderDetailsViewModel order in orderitems)
                {
                    if (Wait.IsChecked == true)
                    {
                        if (order.Order.frstRegistPnttm.Value.Year.Equals(WAndD_Year_combo.SelectedItem))
                        {
                            if (order.Order.frstRegistPnttm.Value.Month.Equals(WAndD_Month_combo.SelectedItem))
                            {
                                if (!order.Order.orderSttus.Equals("WAIT"))
                                {
                                    if (order.Order.collectHopeDt != null)
                                    {

                                        order.Order.qty = order.Order.orderDetails.Count();
                                        order.Order.orderTotamt = order.Order.totamt.Value + order.Order.totAddpc.Value;
                                        wAndDitems.Add(order);
                                    }
                                }
                            }
                        }
                    }
                    else if (DELIVERY.IsChecked == true)
                    {
                        if (order.Order.frstRegistPnttm.Value.Year.Equals(WAndD_Year_combo.SelectedItem))
                        {
                            if (order.Order.frstRegistPnttm.Value.Month.Equals(WAndD_Month_combo.SelectedItem))
                            {
                                if (order.Order.orderSttus.Equals("DELIVERTYDONE"))
                                {
                                    if (order.Order.dlvHopeDt != null)
                                    {
                                        order.Order.qty = order.Order.orderDetails.Count();
                                        order.Order.orderTotamt = order.Order.totamt.Value + order.Order.totAddpc.Value;
                                        wAndDitems.Add(order);
                                    }
                                }
                            }
                        }
                    }
                }
                ShowHideLoadingPanel(false);
            }, null);
        }
        #endregion

        /// <summary>
        /// Copies the header check box's state onto every row of the list behind the selected tab.
        /// L1 and L2 both act on salesitems, and other tabs are left unchanged.
        /// </summary>
        public void HeaderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (L1.IsSelected)
            {
                foreach (OrderOrderDetailsViewModel item in salesitems)
                {
                    item.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
            if (L2.IsSelected)
            {
                foreach (OrderOrderDetailsViewModel item in salesitems)
                {
                    item.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
            else if (L3.IsSelected)
            {
                foreach (OrderOrderDetailsViewModel item in showNotReleaseitems)
                {
                    item.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
            else if (L5.IsSelected)
            {
                foreach (PresentConditionViewModel item in outAndSubitems)
                {
                    item.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
        }

        /// <summary>
        /// Shows the control and starts four searches without awaiting them. They run at the same
        /// time, finish in any order, and each posts its own UI update. The sales lists are cleared
        /// first so old rows do not remain on screen while loading.
        /// </summary>
        public void MenuJob()
        {
            Visibility = Visibility.Visible;
            salesitems.Clear();
            salesDaysitems.Clear();
            SearchSaleProduct();
            SearchDateProduct();
            SearchNotRelease();
            SearchPayResult();
        }

        /// <summary>
        /// Hides the control and empties and hides all three detail panes. The cached order and
        /// result lists are kept.
        /// </summary>
        public void PrevMenuJob()
        {
            Visibility = Visibility.Hidden;
            salesDetailitems.Clear();
            SalesDetailList.Visibility = Visibility.Hidden;
            notReleaseDetailitems.Clear();
            NotReleaseDetailList.Visibility = Visibility.Hidden;
            WAndDDetailitems.Clear();
            WAndDDetailList.Visibility = Visibility.Hidden;
            DetailGrid.Height = new GridLength(0, GridUnitType.Pixel);
        }

        #region 선택한 품목 상세보기

        /// <summary>
        /// Toggles the detail pane of the current tab between hidden at 0 px and visible at 250 px.
        /// Only L1, L3 and L6 have a detail pane.
        /// </summary>
        public void ShowHideOrderDetail(object sender, RoutedEventArgs e)
        {
            if (L1.IsSelected)
            {
                if (SalesDetailList.Visibility == Visibility.Visible)
                {
                    SalesDetailList.Visibility = Visibility.Hidden;
                    DetailGrid.Height = new GridLength(0, GridUnitType.Pixel);
                }
                else
                {
                    SalesDetailList.Visibility = Visibility.Visible;
                    DetailGrid.Height = new GridLength(250, GridUnitType.Pixel);
                }
            }
            else if (L3.IsSelected)
            {
                if (NotReleaseDetailList.Visibility == Visibility.Visible)
                {
                    NotReleaseDetailList.Visibility = Visibility.Hidden;
                    DetailGrid.Height = new GridLength(0, GridUnitType.Pixel);
                }
                else
                {
                    NotReleaseDetailList.Visibility = Visibility.Visible;
                    DetailGrid.Height = new GridLength(250, GridUnitType.Pixel);
                }
            }
            else if (L6.IsSelected)
            {
                if (WAndDDetailList.Visibility == Visibility.Visible)
                {
                    WAndDDetailList.Visibility = Visibility.Hidden;
                    DetailGrid.Height = new GridLength(0, GridUnitType.Pixel);
                }
                else
                {
                    WAndDDetailList.Visibility = Visibility.Visible;
                    DetailGrid.Height = new GridLength(250, GridUnitType.Pixel);
                }
            }
        }

        /// <summary>
        /// SelectedItem becomes null when the list is refilled, so those events are skipped before
        /// the old detail rows are cleared.
        /// </summary>
        private void NotRelease_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (NotReleaseList.SelectedItem == null) return;
            notReleaseDetailitems.Clear();
            OrderOrderDetailsViewModel item = (OrderOrderDetailsViewModel)NotReleaseList.SelectedItem;
            ShowOrderDetail(item);
        }

        /// <summary>
        /// Opens a modal picture window owned by this control's window.
        /// </summary>
        private void ShowPicture(OrderDetailViewModel orderDetail)
        {
            ShowPicturePopup popup = new ShowPicturePopup(orderDetail.OrderDetail);
            popup.Owner = Window.GetWindow(this);
            popup.ShowDialog();
        }

        /// <summary>
        /// Builds a display row per detail with the memo flag, combined price and picture and memo
        /// callbacks, then opens the detail pane and checks ShowHideButton to match.
        /// </summary>
        private void ShowOrderDetail(OrderOrderDetailsViewModel selectedOrder)
        {
            foreach (OrderDetailVO result in selectedOrder.Order.orderDetails)
            {
                // The row shows its own copy, so the order's item keeps its price.
                OrderDetailViewModel item = new OrderDetailViewModel { OrderDetail = result }.Clone();
                item.OrderDetail.repair = result.repair;
                if (!string.IsNullOrEmpty(item.OrderDetail.storeMemo) || !string.IsNullOrEmpty(item.OrderDetail.userMemo))
                {
                    // hasMemo is set when either memo is non-empty, and is never cleared here.
                    item.OrderDetail.hasMemo = true;
                }
                item.IsChecked = false;
                // Shows the base price plus the extra: 8000 + 2000 gives a row price of 10000.
                item.OrderDetail.prdPc = item.OrderDetail.prdPc + item.OrderDetail.prdAddpc;
                item.SetShowPicture(ShowPicture);
                item.SetShowMemo(ShowMemo);
                notReleaseDetailitems.Add(item);
            }
            NotReleaseDetailList.Visibility = Visibility.Visible;
            ShowHideButton.IsChecked = true;
            DetailGrid.Height = new GridLength(250, GridUnitType.Pixel);
        }

        /// <summary>
        /// After the dialog closes with true, saves whatever storeMemo the detail now holds, by its
        /// idx. hasMemo is set only if the save reports success. The detail passed in is the row's
        /// clone, not the order's own detail.
        /// </summary>
        private void ShowMemo(OrderDetailViewModel orderDetail)
        {
            SetMemoPopup popup = new SetMemoPopup(orderDetail.OrderDetail, false);
            popup.Owner = Window.GetWindow(this);
            var isConfirm = popup.ShowDialog();
            if (isConfirm == true)
            {
                var updatedResult = OrderManager.Instance.UpdateOrderDetailStoreMemo(orderDetail.OrderDetail.idx, orderDetail.OrderDetail.storeMemo);
                if (updatedResult)
                {
                    orderDetail.OrderDetail.hasMemo = true;
                }
            }
        }

        /// <summary>
        /// Same pattern as NotRelease_SelectionChanged, for the wait and delivery list.
        /// </summary>
        private void WAndD_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (WaitAndDeliveryList.SelectedItem == null) return;
            WAndDDetailitems.Clear();
            OrderOrderDetailsViewModel item = (OrderOrderDetailsViewModel)WaitAndDeliveryList.SelectedItem;
            ShowWAndDOrderDetail(item);
        }

        /// <summary>
        /// Like ShowOrderDetail, but without memo or picture callbacks and without the memo flag.
        /// </summary>
        private void ShowWAndDOrderDetail(OrderOrderDetailsViewModel selectedOrder)
        {
            foreach (OrderDetailVO result in selectedOrder.Order.orderDetails)
            {
                OrderDetailViewModel item = new OrderDetailViewModel { OrderDetail = result }.Clone();
                item.IsChecked = false;
                item.OrderDetail.prdPc = item.OrderDetail.prdPc + item.OrderDetail.prdAddpc;
                WAndDDetailitems.Add(item);
            }
            WAndDDetailList.Visibility = Visibility.Visible;
            ShowHideButton.IsChecked = true;
            DetailGrid.Height = new GridLength(250, GridUnitType.Pixel);
        }

        /// <summary>
        /// Ignores the null selection that happens when SalesList is rebuilt.
        /// </summary>
        private void Sales_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


            if (SalesList.SelectedItem == null) return;
            salesDetailitems.Clear();
            DayCount item = (DayCount)SalesList.SelectedItem;
            ShowDayDetail(item);
        }

        /// <summary>
        /// Lists the cached orders registered on the picked day of the snapshotted year and month.
        /// These are the same instances as in salesitems, so setting orderTotamt and the memo
        /// action changes those orders too.
        /// </summary>
        private void ShowDayDetail(DayCount selectedDay)
        {
            foreach (OrderOrderDetailsViewModel order in salesitems)
            {
                if (order.Order.frstRegistPnttm.Value.Year == SalesSearchYear)
                {
                    if (order.Order.frstRegistPnttm.Value.Month == SalesSearchMonth)
                    {
                        // Strips "일" from the label and parses the rest: "05일" becomes "05", which
                        // becomes 5.
                        if (Int32.Parse(selectedDay.day.Replace("일", "")) == order.Order.frstRegistPnttm.Value.Day)
                        {
                            order.Order.orderTotamt = order.Order.totamt.Value + order.Order.totAddpc.Value;
                            // The takings are read off the first detail; an order with no details
                            // keeps its own.
                            if (order.Order.orderDetails?.Count > 0)
                            {
                                order.Order.cardPrice = order.Order.orderDetails[0].cardPrice;
                                order.Order.cashPrice = order.Order.orderDetails[0].cashPrice;
                                order.Order.prePaidPrice = order.Order.orderDetails[0].prePaidPrice;
                            }
                            order.SetShowMemoAction(ShowMemo);
                            salesDetailitems.Add(order);
                        }
                    }
                }
            }
            SalesDetailList.Visibility = Visibility.Visible;
            ShowHideButton.IsChecked = true;
            DetailGrid.Height = new GridLength(250, GridUnitType.Pixel);
        }

        /// <summary>
        /// Order-level counterpart of the detail memo handler. It saves storeMemo by the order's sn
        /// and sets hasMemo only when the save succeeds.
        /// </summary>
        private void ShowMemo(OrderOrderDetailsViewModel result)
        {

            SetMemoPopup popup = new SetMemoPopup(result.Order, false);
            popup.Owner = Window.GetWindow(this);
            var isConfirm = popup.ShowDialog();
            if (isConfirm == true)
            {
                var updatedResult = OrderManager.Instance.UpdateOrderStoreMemo(result.Order.sn, result.Order.storeMemo);
                if (updatedResult)
                {
                    result.Order.hasMemo = true;
                }
            }
        }
        #endregion


        /// <summary>
        /// On a real tab change, each branch hides the calendars, clears HeaderCheck5 and all three
        /// detail panes, unchecks rows in the other lists and records the new SelectTab. The
        /// branches differ in row heights: L1 shows the statistics and detail-toggle rows at 30 px,
        /// L3 and L6 show only the detail toggle, and L2, L4 and L5 hide both.
        /// </summary>
        private void CheckBoxChange(object sender, SelectionChangedEventArgs e)
        {
            // Both conditions are needed. IsSelected alone would also match routed
            // SelectionChanged events from controls inside an already active tab.
            if (!SelectTab.Equals("L1") && L1.IsSelected)
            {
                MonthCalendar.Visibility = Visibility.Hidden;
                DayCalendar.Visibility = Visibility.Hidden;
                CalendarGrid.Visibility = Visibility.Hidden;
                HeaderCheck5.IsChecked = false;
                ShowHideButton.IsChecked = false;
                SelectTab = "L1";
                salesDetailitems.Clear();
                SalesDetailList.Visibility = Visibility.Hidden;
                notReleaseDetailitems.Clear();
                NotReleaseDetailList.Visibility = Visibility.Hidden;
                WAndDDetailitems.Clear();
                WAndDDetailList.Visibility = Visibility.Hidden;
                DetailShowGrid.Height = new GridLength(30, GridUnitType.Pixel);
                StatisticsGrid.Height = new GridLength(30, GridUnitType.Pixel);
                foreach (OrderOrderDetailsViewModel item in salesitems)
                {
                    item.IsChecked = false;
                }
                foreach (OrderOrderDetailsViewModel item in orderitems)
                {
                    item.IsChecked = false;
                }
                foreach (PresentConditionViewModel item in outAndSubitems)
                {
                    item.IsChecked = false;
                }
            }
            else if (!SelectTab.Equals("L2") && L2.IsSelected)
            {
                MonthCalendar.Visibility = Visibility.Hidden;
                DayCalendar.Visibility = Visibility.Hidden;
                CalendarGrid.Visibility = Visibility.Hidden;
                HeaderCheck5.IsChecked = false;
                SelectTab = "L2";
                salesDetailitems.Clear();
                SalesDetailList.Visibility = Visibility.Hidden;
                notReleaseDetailitems.Clear();
                NotReleaseDetailList.Visibility = Visibility.Hidden;
                WAndDDetailitems.Clear();
                WAndDDetailList.Visibility = Visibility.Hidden;
                ShowHideButton.IsChecked = false;
                DetailGrid.Height = new GridLength(0, GridUnitType.Pixel);
                StatisticsGrid.Height = new GridLength(0, GridUnitType.Pixel);
                DetailShowGrid.Height = new GridLength(0, GridUnitType.Pixel);
                foreach (OrderOrderDetailsViewModel item in orderitems)
                {
                    item.IsChecked = false;
                }
                foreach (PresentConditionViewModel item in outAndSubitems)
                {
                    item.IsChecked = false;
                }
            }
            else if (!SelectTab.Equals("L3") && L3.IsSelected)
            {
                MonthCalendar.Visibility = Visibility.Hidden;
                DayCalendar.Visibility = Visibility.Hidden;
                CalendarGrid.Visibility = Visibility.Hidden;
                HeaderCheck5.IsChecked = false;
                ShowHideButton.IsChecked = false;
                SelectTab = "L3";
                salesDetailitems.Clear();
                SalesDetailList.Visibility = Visibility.Hidden;
                WAndDDetailitems.Clear();
                WAndDDetailList.Visibility = Visibility.Hidden;
                notReleaseDetailitems.Clear();
                NotReleaseDetailList.Visibility = Visibility.Hidden;
                DetailGrid.Height = new GridLength(0, GridUnitType.Pixel);
                StatisticsGrid.Height = new GridLength(0, GridUnitType.Pixel);
                DetailShowGrid.Height = new GridLength(30, GridUnitType.Pixel);
                foreach (OrderOrderDetailsViewModel item in salesitems)
                {
                    item.IsChecked = false;
                }
                foreach (PresentConditionViewModel item in outAndSubitems)
                {
                    item.IsChecked = false;
                }
                // Entering L3 always refetches the list, so a new visit shows current orders with
                // all checks cleared.
                NotReleaseSearch(null, null);
            }
            else if (!SelectTab.Equals("L4") && L4.IsSelected)
            {
                MonthCalendar.Visibility = Visibility.Hidden;
                DayCalendar.Visibility = Visibility.Hidden;
                CalendarGrid.Visibility = Visibility.Hidden;
                HeaderCheck5.IsChecked = false;
                ShowHideButton.IsChecked = false;
                SelectTab = "L4";
                salesDetailitems.Clear();
                SalesDetailList.Visibility = Visibility.Hidden;
                notReleaseDetailitems.Clear();
                NotReleaseDetailList.Visibility = Visibility.Hidden;
                WAndDDetailitems.Clear();
                WAndDDetailList.Visibility = Visibility.Hidden;
                DetailGrid.Height = new GridLength(0, GridUnitType.Pixel);
                StatisticsGrid.Height = new GridLength(0, GridUnitType.Pixel);
                DetailShowGrid.Height = new GridLength(0, GridUnitType.Pixel);
                foreach (OrderOrderDetailsViewModel item in salesitems)
                {
                    item.IsChecked = false;
                }
                foreach (OrderOrderDetailsViewModel item in orderitems)
                {
                    item.IsChecked = false;
                }
                foreach (PresentConditionViewModel item in outAndSubitems)
                {
                    item.IsChecked = false;
                }
            }
            else if (!SelectTab.Equals("L5") && L5.IsSelected)
            {
                MonthCalendar.Visibility = Visibility.Hidden;
                DayCalendar.Visibility = Visibility.Hidden;
                CalendarGrid.Visibility = Visibility.Hidden;
                HeaderCheck5.IsChecked = false;
                ShowHideButton.IsChecked = false;
                SelectTab = "L5";
                salesDetailitems.Clear();
                SalesDetailList.Visibility = Visibility.Hidden;
                notReleaseDetailitems.Clear();
                NotReleaseDetailList.Visibility = Visibility.Hidden;
                WAndDDetailitems.Clear();
                WAndDDetailList.Visibility = Visibility.Hidden;
                DetailGrid.Height = new GridLength(0, GridUnitType.Pixel);
                StatisticsGrid.Height = new GridLength(0, GridUnitType.Pixel);
                DetailShowGrid.Height = new GridLength(0, GridUnitType.Pixel);
                foreach (OrderOrderDetailsViewModel item in salesitems)
                {
                    item.IsChecked = false;
                }
                foreach (OrderOrderDetailsViewModel item in orderitems)
                {
                    item.IsChecked = false;
                }
            }
            else if (!SelectTab.Equals("L6") && L6.IsSelected)
            {
                MonthCalendar.Visibility = Visibility.Hidden;
                DayCalendar.Visibility = Visibility.Hidden;
                CalendarGrid.Visibility = Visibility.Hidden;
                HeaderCheck5.IsChecked = false;
                ShowHideButton.IsChecked = false;
                SelectTab = "L6";
                salesDetailitems.Clear();
                SalesDetailList.Visibility = Visibility.Hidden;
                notReleaseDetailitems.Clear();
                NotReleaseDetailList.Visibility = Visibility.Hidden;
                WAndDDetailitems.Clear();
                WAndDDetailList.Visibility = Visibility.Hidden;
                DetailGrid.Height = new GridLength(0, GridUnitType.Pixel);
                StatisticsGrid.Height = new GridLength(0, GridUnitType.Pixel);
                DetailShowGrid.Height = new GridLength(30, GridUnitType.Pixel);
                foreach (OrderOrderDetailsViewModel item in salesitems)
                {
                    item.IsChecked = false;
                }
                foreach (OrderOrderDetailsViewModel item in orderitems)
                {
                    item.IsChecked = false;
                }

            }
        }

        /// <summary>
        /// Only clears the keyword. The next search reads the empty text.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            CardAndCashsearchKeyword.Text = "";
        }

        /// <summary>
        /// MonthCalendar works as a month picker. When it drills down from Year to Month mode, its
        /// DisplayDate holds the picked month, which is copied into the active tab's combos before
        /// that tab is refiltered. Resetting to Year mode at the end raises this event again, but
        /// the Month check stops a second run.
        /// </summary>
        private void MonthCalendar_DisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            if (MonthCalendar.DisplayMode == CalendarMode.Month)
            {
                if (L1.IsSelected)
                {
                    // The combos are set before SalesItemSet because it reads their SelectedItem.
                    Sales_Year_combo.SelectedValue = MonthCalendar.DisplayDate.Year;
                    Sales_Month_combo.SelectedValue = MonthCalendar.DisplayDate.Month;
                    SalesItemSet(null, null);
                }
                else if (L4.IsSelected)
                {
                    CardAndCash_Year_combo.SelectedValue = MonthCalendar.DisplayDate.Year;
                    CardAndCash_Month_combo.SelectedValue = MonthCalendar.DisplayDate.Month;
                    CardAndCashSearch(null, null);
                }
                else if (L6.IsSelected)
                {
                    WAndD_Year_combo.SelectedValue = MonthCalendar.DisplayDate.Year;
                    WAndD_Month_combo.SelectedValue = MonthCalendar.DisplayDate.Month;
                    WAndDItemSet(null, null);
                }
                CalendarGrid.Visibility = Visibility.Hidden;
                MonthCalendar.Visibility = Visibility.Hidden;
                MonthCalendar.DisplayMode = CalendarMode.Year;
            }
        }

        /// <summary>
        /// Copies the picked date into the product combos and reruns the day search. The day must
        /// be set last, because setting the year and month rebuilds Day_combo through
        /// ComboBoxChange and selects today's day.
        /// </summary>
        private void DayCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            Year_combo.SelectedValue = (int)DayCalendar.SelectedDate.Value.Year;
            Month_combo.SelectedValue = (int)DayCalendar.SelectedDate.Value.Month;
            Day_combo.SelectedValue = (int)DayCalendar.SelectedDate.Value.Day;
            ProductDateSearch(null, null);
            CalendarGrid.Visibility = Visibility.Hidden;
            DayCalendar.Visibility = Visibility.Hidden;
        }

        private void CheckMemberSendSms(object sender, RoutedEventArgs e)
        {
            ShowSMSSendPopup();
        }

        /// <summary>
        /// Collects the checked rows of the not-released list as minimal members, with only name,
        /// id and SMS flag copied. If none are checked it shows a message, otherwise it opens the
        /// messaging popup as a modal window.
        /// </summary>
        public void ShowSMSSendPopup()
        {
            List<MemberViewModel> seletedNotreleaseMember = new List<MemberViewModel>();
            foreach (OrderOrderDetailsViewModel item in showNotReleaseitems)
            {
                if (item.IsChecked == true)
                {
                    MemberViewModel model = new MemberViewModel();
                    model.Member = new MemberVO();
                    model.Member.userNm = item.Order.member.userNm;
                    model.Member.userId = item.Order.member.userId;
                    model.Member.smsYn = item.Order.member.smsYn;
                    seletedNotreleaseMember.Add(model);
                }
            }
            if (seletedNotreleaseMember.Count == 0)
            {
                MessageBox.Show("문자 수신 거부 고객 이거나 체크된 회원이 없습니다.");
            }
            if (seletedNotreleaseMember.Count > 0)
            {
                SendSMSPopup_New popup = new SendSMSPopup_New(seletedNotreleaseMember);
                popup.Owner = Window.GetWindow(this);
                popup.ShowDialog();
            }

        }

        /// <summary>
        /// Tags the columns, restores each list's saved column order under its key, and then
        /// subscribes to column changes. Because the handlers are attached after the restore,
        /// restoring does not trigger a save. The keys must match those passed to SortGrid.
        /// </summary>
        private void SetListColumnOrders()
        {
            ListViewManager.SetListColumnTag(WaitAndDeliveryList);
            ListViewManager.SetListColumnTag(NotReleaseList);
            ListViewManager.SetListColumnTag(SalesList);
            ListViewManager.SetListColumnTag(OutAndSubList);
            ListViewManager.SetListColumnTag(CardAndCashList);
            ListViewManager.SetListColumnOrder(WaitAndDeliveryList, "WAITANDDELIVERY_LIST");
            ListViewManager.SetListColumnOrder(NotReleaseList, "NOT_RELEASE_LIST");
            ListViewManager.SetListColumnOrder(SalesList, "SALES_LIST");
            ListViewManager.SetListColumnOrder(OutAndSubList, "OUT_AND_SUB_LIST");
            ListViewManager.SetListColumnOrder(CardAndCashList, "CARD_AND_CASH_LIST");

            (WaitAndDeliveryList.View as GridView).Columns.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(WaitAndDeliveryListColumns_CollectionChanged);
            (NotReleaseList.View as GridView).Columns.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(NotReleaseListColumns_CollectionChanged);
            (SalesList.View as GridView).Columns.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(SalesListColumns_CollectionChanged);
            (OutAndSubList.View as GridView).Columns.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OutAndSubListColumns_CollectionChanged);
            (CardAndCashList.View as GridView).Columns.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(CardAndCashListColumns_CollectionChanged);
        }

        /// <summary>
        /// GridView raises CollectionChanged when the user drags a column to a new place, so each
        /// reorder is saved under the list's key.
        /// </summary>
        private void WaitAndDeliveryListColumns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(WaitAndDeliveryList, "WAITANDDELIVERY_LIST");
        }

        private void NotReleaseListColumns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(NotReleaseList, "NOT_RELEASE_LIST");
        }

        private void SalesListColumns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(SalesList, "SALES_LIST");
        }

        private void OutAndSubListColumns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(OutAndSubList, "OUT_AND_SUB_LIST");
        }

        private void CardAndCashListColumns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(CardAndCashList, "CARD_AND_CASH_LIST");
        }

        //수거/배달
        public void GridViewColumnHeader_Click5(object sender, RoutedEventArgs e)
        {
            // Header values are property paths on the row. qty and orderTotamt are filled by
            // ShowWAndDeList, so they sort only on rows that passed its filter.
            string header = null;
            if (sender == WUserNm) header = "Order.member.userNm";
            else if (sender == WUserCol) header = "Order.userId";
            else if (sender == WUserAdres) header = "Order.member.adres";
            else if (sender == WAmount) header = "Order.orderTotamt";
            else if (sender == WQty) header = "Order.qty";
            if (header == null) return;
            ListViewManager.SortGrid(WaitAndDeliveryList, "WAITANDDELIVERY_LIST", header, ListSortDirection.Ascending);
        }


    }
}
