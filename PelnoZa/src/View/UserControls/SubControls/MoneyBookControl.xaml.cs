/*
 * Runs an agency's expense ledger screen: a form that saves one expense with its date, cost type
 * and cash-or-card choice, and a monthly listing split into all, cash and card tabs with totals.
 * Searches run the service calls on a worker thread. Each result goes back to the UI thread
 * through the SynchronizationContext captured in the constructor, where the three observable
 * collections and the AmountInfo totals bound to MasterGrid are rebuilt. Init fills the year,
 * month and day combos, whose selections the save and search paths cast to int. Selection handlers
 * keep the search year, month and cost-type combos of the three tabs in step, with flag fields
 * that stop their own change events from re-entering.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using PelnoZa.Log;
using PelnoZa.Management;
using PelnoZa.View.Popup;
using PelnoZa.View.ViewModel;
using PelnoZa.VO;
using System.Windows.Controls.Primitives;
using System.Threading;
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight;

namespace PelnoZa.View.UserControls.SubControls
{
    /// <summary>
    /// MoneyBookControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MoneyBookControl : UserControl, ICustomUserControl
    {
        private static PelnoZa.Log.ILogger logger = new Logger(typeof(MoneyBookControl));
        /// <summary>
        /// Captured on the constructing thread, which must be the UI thread. Every Set* method and
        /// ShowHideLoadingPanel post their work through it, so the bound collections, combos and
        /// totals are changed on that thread even when the caller runs inside Task.Run.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext;

        /// <summary>
        /// The cash and card collections hold the same view-model instances as this one, split by
        /// payType. A checkbox change on one entry therefore shows in every tab that lists it, and
        /// DeleteMe removes the entry from all three.
        /// </summary>
        private ObservableCollection<AgencyMoneyBookViewModel> allitems = new ObservableCollection<AgencyMoneyBookViewModel>();
        private ObservableCollection<AgencyMoneyBookViewModel> cashitems = new ObservableCollection<AgencyMoneyBookViewModel>();
        private ObservableCollection<AgencyMoneyBookViewModel> carditems = new ObservableCollection<AgencyMoneyBookViewModel>();
        /// <summary>
        /// Cost types loaded for the agency. The same instance is handed to CostTypePopup for
        /// editing and is rebuilt by SetCostType.
        /// </summary>
        private ObservableCollection<AgencyCostTypeViewModel> costTypeitems = new ObservableCollection<AgencyCostTypeViewModel>();

        public ObservableCollection<AgencyMoneyBookViewModel> AllItemCollection
        {
            get
            {
                return allitems;
            }
        }

        /// <summary>
        /// Item을 담고있는 List 입니다.
        /// ObservableCollection 이기 때문에 List에 Item을 생성/변경/삭제 하는것은 UI에도 반영이 됩니다.
        /// </summary>
        public ObservableCollection<AgencyMoneyBookViewModel> CashItemCollection
        {
            get
            {
                return cashitems;
            }
        }

        public ObservableCollection<AgencyMoneyBookViewModel> CardItemCollection
        {
            get
            {
                return carditems;
            }
        }

        public ObservableCollection<AgencyCostTypeViewModel> CostTypeItemCollection
        {
            get
            {
                return costTypeitems;
            }
        }

        /// <summary>
        /// Totals bound to MasterGrid. Each Set* callback zeroes and re-sums its own fields, and
        /// ViewAmount copies whichever expense total the selected tab shows.
        /// </summary>
        private AmountInfo amountInfo = new AmountInfo();


        /// <summary>
        /// Year Month Day
        /// </summary>
        private string Month, lastMonth;
        /// <summary>
        /// Search months in yyyy-MM form, for example 2020-01 and the month before it, 2019-12.
        /// SearchMoneyBookItems sets them and its worker task reads them.
        /// </summary>
        private string date, lastMonthDate;
        /// <summary>
        /// Starts as L, which matches no tab name, so the first TabChange call always copies a
        /// total.
        /// </summary>
        private string SelectTab = "L";

        /// <summary>
        /// Re-entrance guards for the three Same*ComboValue handlers. Each is cleared while its
        /// handler sets the linked combos, so the change events those sets raise fall through.
        /// </summary>
        private bool yearFlag = true;
        private bool monthFlag = true;
        private bool costFlag = true;

        public MoneyBookControl()
        {
            InitializeComponent();
            synchronizationContext = SynchronizationContext.Current;
            // The list views are bound once. Later searches clear and refill these same collection
            // instances rather than replacing them, so the bindings stay valid.
            MoneyBookList.ItemsSource = AllItemCollection;//리스트뷰에 아이템리스트 집어넣습니다.
            MoneyBookCashList.ItemsSource = CashItemCollection;
            MoneyBookCardList.ItemsSource = CardItemCollection;
            // Year and month changes rebuild the day list. ComboBoxChange ignores these events
            // until both combos have items.
            Year_combo.SelectionChanged += new SelectionChangedEventHandler(ComboBoxChange);
            Month_combo.SelectionChanged += new SelectionChangedEventHandler(ComboBoxChange);
            MasterGrid.DataContext = amountInfo;
            // Besides tab switches, TabChange also receives SelectionChanged events that bubble up
            // from selectors inside the tabs.
            Tab_Con.SelectionChanged += new SelectionChangedEventHandler(TabChange);
        }

        /// <summary>
        /// Fills the date pickers with the years from 2016 to the current year and the months 1 to
        /// 12, then selects today. Year_combo is selected while Month_combo is still empty, so
        /// ComboBoxChange skips that event. Selecting the month then fills Day_combo with that
        /// month's days, which is why the day is selected last.
        /// </summary>
        public void Init()
        {
            SetListColumnOrders();
            for (int i = 2016; i <= DateTime.Now.Year; i++)
            {
                Year_combo.Items.Add(i);
                Search_Year_combo.Items.Add(i);
                Search_Cash_Year_combo.Items.Add(i);
                Search_Card_Year_combo.Items.Add(i);
            }
            Year_combo.SelectedValue = DateTime.Now.Year;
            Search_Year_combo.SelectedValue = DateTime.Now.Year;
            Search_Cash_Year_combo.SelectedValue = DateTime.Now.Year;
            Search_Card_Year_combo.SelectedValue = DateTime.Now.Year;

            for (int i = 1; i <= 12; i++)
            {
                Month_combo.Items.Add(i);
                Search_Month_combo.Items.Add(i);
                Search_Cash_Month_combo.Items.Add(i);
                Search_Card_Month_combo.Items.Add(i);
            }
            Month_combo.SelectedValue = DateTime.Now.Month;
            Search_Month_combo.SelectedValue = DateTime.Now.Month;
            Search_Cash_Month_combo.SelectedValue = DateTime.Now.Month;
            Search_Card_Month_combo.SelectedValue = DateTime.Now.Month;

            Day_combo.SelectedValue = DateTime.Now.Day;
        }

        #region 리스트 컬럼순서 기억
        /// <summary>
        /// Applies the stored column order for each list under its own key, and only then
        /// subscribes to column changes. Each later drag of a column header is saved under that
        /// same key.
        /// </summary>
        private void SetListColumnOrders()
        {
            ListViewManager.SetListColumnTag(MoneyBookList);
            ListViewManager.SetListColumnTag(MoneyBookCashList);
            ListViewManager.SetListColumnTag(MoneyBookCardList);
            ListViewManager.SetListColumnOrder(MoneyBookList, "MONEYBOOK_LIST");
            ListViewManager.SetListColumnOrder(MoneyBookCashList, "MONEYBOOKCASH_LIST");
            ListViewManager.SetListColumnOrder(MoneyBookCardList, "MONEYBOOKCARD_LIST");
            (MoneyBookList.View as GridView).Columns.CollectionChanged += MoneyBookListColumns_CollectionChanged;
            (MoneyBookCashList.View as GridView).Columns.CollectionChanged += MoneyBookCashListColumns_CollectionChanged;
            (MoneyBookCardList.View as GridView).Columns.CollectionChanged += MoneyBookCardListColumns_CollectionChanged;
        }
        /// <summary>
        /// Runs on any add, remove or move in the all list's columns and stores the current order
        /// under the key used to restore it.
        /// </summary>
        private void MoneyBookListColumns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(MoneyBookList, "MONEYBOOK_LIST");
        }
        private void MoneyBookCashListColumns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(MoneyBookCashList, "MONEYBOOKCASH_LIST");
        }
        private void MoneyBookCardListColumns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(MoneyBookCardList, "MONEYBOOKCARD_LIST");
        }
        #endregion
        /// <summary>
        /// Rebuilds Day_combo for the selected year and month. For example, year 2020 and month 2
        /// give the days 1 to 29, and 2021 and 2 give 1 to 28.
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

                // Reselects today's day number, or the month's last day when it has fewer days.
                Day_combo.SelectedValue = Math.Min(DateTime.Now.Day, Day_combo.Items.Count);
            }
        }

        /// <summary>
        /// Shows the control and starts both loads. Neither load is awaited, so the method returns
        /// at once and the results arrive through posted callbacks.
        /// </summary>
        public void MenuJob()
        {
            this.Visibility = Visibility.Visible;
            SearchMoneyBookItems();
            SearchCostTypeItems();
        }

        /// <summary>
        /// 이전에 보고있던 메뉴 UI를 숨김 처리하기 위한 함수입니다.
        /// </summary>
        public void PrevMenuJob()
        {
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Fetches the cost types on a worker thread, hands them to SetCostType, which posts the
        /// combo rebuild to the UI thread, and then asks for the loading panel to be hidden.
        /// </summary>
        private async void SearchCostTypeItems()
        {
            await Task.Run(() => 
            {
                List<AgencyCostTypeVO> costtypes = null;
                costtypes = MoneyBookManager.Instance.GetCostTypeItems(UserManager.Instance.MemberInfo.agencyId);

                SetCostType(costtypes);
                ShowHideLoadingPanel(false);
            });
        }

        /// <summary>
        /// Rebuilds the four cost-type combos. Each starts with a ---- entry, the no-choice and
        /// no-filter value that the save check and the list filter test for, followed by each cost
        /// type's text in the order given. On null or empty input only ---- remains.
        /// </summary>
        private void SetCostType(List<AgencyCostTypeVO> CostTypes)
        {
            synchronizationContext.Post(new SendOrPostCallback(o =>
            {
                costTypeitems.Clear();
                CostType_combo.Items.Clear();
                CostType_Select_combo.Items.Clear();
                CostType_Card_Select_combo.Items.Clear();
                CostType_Cash_Select_combo.Items.Clear();

                AgencyCostTypeViewModel item = null;
                CostType_combo.Items.Add("----");
                CostType_Select_combo.Items.Add("----");
                CostType_Card_Select_combo.Items.Add("----");
                CostType_Cash_Select_combo.Items.Add("----");
                CostType_combo.SelectedValue = "----";
                CostType_Card_Select_combo.SelectedValue = "----";
                CostType_Cash_Select_combo.SelectedValue = "----";
                CostType_Select_combo.SelectedValue = "----";

                if (CostTypes == null || CostTypes.Count == 0)
                {
                    return;
                }

                // costTypeitems keeps the whole VO for each entry, while the combos hold only the
                // costType text, which is what list filtering and saving compare.
                foreach (AgencyCostTypeVO costtype in CostTypes)
                {
                    item = new AgencyCostTypeViewModel();
                    item.CostType = costtype;
                    CostType_combo.Items.Add(costtype.costType);
                    CostType_Card_Select_combo.Items.Add(costtype.costType);
                    CostType_Cash_Select_combo.Items.Add(costtype.costType);
                    CostType_Select_combo.Items.Add(costtype.costType);
                    costTypeitems.Add(item);
                }

            }), null);
        }

        /// <summary>
        /// Derives the searched month and the month before it, from the search combos or from today
        /// when the month combo has no selection. It then loads both months' expenses and the
        /// searched month's payment results on a worker thread. The results flow back through
        /// posted Set* callbacks, and the loading panel is requested at the start and hidden when
        /// the worker finishes.
        /// </summary>
        private async void SearchMoneyBookItems()
        {
            ShowHideLoadingPanel(true);
            if (Search_Month_combo.SelectedItem == null)
            {
                // Months are zero-padded to two digits, for example 3 gives 03, so the date
                // strings match the yyyy-MM form.
                if (DateTime.Now.Month < 10)
                {
                    Month = "0" + DateTime.Now.Month.ToString();
                }
                else
                {
                    Month = DateTime.Now.Month.ToString();
                }

                // January's previous month is 12 of the year before, and the year step is handled
                // below. Months 2 to 10 give a padded value (10 gives 09), and 11 and 12 give 10
                // and 11.
                if (DateTime.Now.Month == 1)
                {
                    lastMonth = "12";
                }
                else if (DateTime.Now.Month < 11)
                {
                    lastMonth = "0" + (DateTime.Now.Month - 1).ToString();
                }
                else
                {
                    lastMonth = (DateTime.Now.Month - 1).ToString();
                }
            }
            else
            {
                // Same derivation from the selected search month: for example, 1 gives Month 01
                // and lastMonth 12.
                if ((int)Search_Month_combo.SelectedItem < 10)
                {
                    Month = "0" + Search_Month_combo.SelectedItem;
                }
                else
                {
                    Month = Search_Month_combo.SelectedItem + "";
                }

                if ((int)Search_Month_combo.SelectedItem == 1)
                {
                    lastMonth = "12";
                }
                else if ((int)Search_Month_combo.SelectedItem < 11)
                {
                    lastMonth = "0" + ((int)Search_Month_combo.SelectedItem - 1).ToString();
                }
                else
                {
                    lastMonth = ((int)Search_Month_combo.SelectedItem - 1).ToString();
                }
            }

            // The year steps back only for January. Year 2020 with month 1 gives date 2020-01 and
            // lastMonthDate 2019-12, while month 5 gives 2020-05 and 2020-04.
            if (Search_Year_combo.SelectedItem == null)
            {
                date = DateTime.Now.Year.ToString() + "-" + Month;
                if (DateTime.Now.Month == 1)
                {
                    lastMonthDate = (DateTime.Now.Year - 1) + "-" + lastMonth;
                }
                else
                {
                    lastMonthDate = DateTime.Now.Year.ToString() + "-" + lastMonth;
                }
            }
            else
            {
                date = Search_Year_combo.SelectedItem + "-" + Month;
                if ((int)Search_Month_combo.SelectedItem == 1)
                {
                    lastMonthDate = ((int)Search_Year_combo.SelectedItem - 1) + "-" + lastMonth;
                }
                else
                {
                    lastMonthDate = (int)Search_Year_combo.SelectedItem + "-" + lastMonth;
                }

            }
            // Each Set* callback zeroes the totals it sums, so when several searches overlap the
            // last one's figures stand.
            await Task.Run(() => 
            {
                List<AgencyMoneyBookVO> items = null;
                // Three blocking service calls run one after another on the worker: the searched
                // month's expenses, the previous month's expenses for LastMonthExpenseAmount, and
                // the searched month's payment results, whose toPrice values become the income
                // total.
                items = MoneyBookManager.Instance.GetMoneyBookItems(UserManager.Instance.MemberInfo.agencyId, date);

                List<AgencyMoneyBookVO> lastmonthitems = null;
                lastmonthitems = MoneyBookManager.Instance.GetMoneyBookItems(UserManager.Instance.MemberInfo.agencyId, lastMonthDate);

                List<PaymentResultVO> results = null;
                results = StatisticsManager.Instance.GetAgencyPayResult(UserManager.Instance.MemberInfo.agencyId, date, "");
                SetMoneyBookList(items);
                // Posted after the list is summed: TabChange shows the selected tab's new total.
                synchronizationContext.Post(o => { SelectTab = "L"; TabChange(null, null); }, null);
                SetAmount(results);
                SetLastMonthExpenseAmount(lastmonthitems);
                ShowHideLoadingPanel(false);
            });
        }

        /// <summary>
        /// Posts a callback that sums the amount of every previous-month entry, with no cost-type
        /// filter, into LastMonthExpenseAmount. Null or empty input leaves it at 0.
        /// </summary>
        private void SetLastMonthExpenseAmount(List<AgencyMoneyBookVO> items)
        {
            synchronizationContext.Post(new SendOrPostCallback(o =>
            {
                amountInfo.LastMonthExpenseAmount = 0;
                if(items == null || items.Count ==0)
                {
                    return;
                }

                foreach(AgencyMoneyBookVO item in items)
                {
                    amountInfo.LastMonthExpenseAmount += item.amount;
                }
            }), null);
        }

        /// <summary>
        /// Posts a callback that sums the toPrice of each payment result into NowMonthIncomeAmount.
        /// Null or empty input leaves it at 0.
        /// </summary>
        private void SetAmount(List<PaymentResultVO> results)
        {
            synchronizationContext.Post(new SendOrPostCallback(o =>
            {
                amountInfo.NowMonthIncomeAmount = 0;
                if(results == null || results.Count == 0)
                {
                    return;
                }

                foreach(PaymentResultVO vo in results)
                {
                    amountInfo.NowMonthIncomeAmount += (int)vo.toPrice;
                }

            }), null);
        }

        /// <summary>
        /// Posts a callback that refills the three lists and their totals from the fetched month.
        /// Entries that pass the cost-type filter go to the all list, then to the cash list for
        /// payType 0 or to the card list for any other value. For example, 10000 in cash and 5000
        /// by card with no filter give totals of 15000, 10000 and 5000.
        /// </summary>
        private void SetMoneyBookList(List<AgencyMoneyBookVO> items)
        {
            synchronizationContext.Post(new SendOrPostCallback(o =>
            {
                allitems.Clear();
                cashitems.Clear();
                carditems.Clear();
                amountInfo.NowMonthExpenseAmount = 0;
                amountInfo.NowMonthCashExpenseAmount = 0;
                amountInfo.NowMonthCardExpenseAmount = 0;

                AgencyMoneyBookViewModel item = null;

                if (items == null || items.Count == 0)
                {
                    return;
                }

                foreach (AgencyMoneyBookVO moneybook in items)
                {
                    // Each entry gets a fresh view model wired to DeleteMe, so its delete action
                    // asks for confirmation and removes the entry from every list.
                    item = new AgencyMoneyBookViewModel();
                    item.MoneyBook = moneybook;
                    item.SetDeleteAction(DeleteMe);
                    item.IsChecked = false;
                    // The "----" entry in the cost-type filter, or no entry while the cost types
                    // are still loading, means no filter, and every item is kept. Otherwise only
                    // items whose costType equals the selected text are listed and summed.
                    if (item.MoneyBook.costType.Equals(CostType_Select_combo.SelectedValue) 
                        || (CostType_Select_combo.SelectedValue ?? "----").Equals("----"))
                    {
                        allitems.Add(item);
                        amountInfo.NowMonthExpenseAmount += item.MoneyBook.amount;
                        
                        if (moneybook.payType == 0)
                        {
                            cashitems.Add(item);
                            amountInfo.NowMonthCashExpenseAmount += item.MoneyBook.amount;
                        }
                        else
                        {
                            carditems.Add(item);
                            amountInfo.NowMonthCardExpenseAmount += item.MoneyBook.amount;
                        }
                    }
                }

            }), null);
        }

        /// <summary>
        /// Opens the memo editor as a modal dialog seeded with the current memo. The edited text is
        /// copied back only when the dialog returns true.
        /// </summary>
        private void EditMemo(object sender, RoutedEventArgs e)
        {
            SetMoneyBookMemoPopup popup = new SetMoneyBookMemoPopup(AddMemo.Text);
            popup.Owner = Window.GetWindow(this);
            if (popup.ShowDialog() == true)
            {
                AddMemo.Text = popup.moneyBookMemo;
            }
        }

        /// <summary>
        /// Copies the picked date into the entry combos. Year and month go first because each
        /// raises ComboBoxChange, which rebuilds Day_combo; the day is set afterwards so it lands
        /// in the rebuilt list.
        /// </summary>
        private void DayCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            Year_combo.SelectedValue = DayCalendar.SelectedDate.Value.Year;
            Month_combo.SelectedValue = DayCalendar.SelectedDate.Value.Month;
            Day_combo.SelectedValue = DayCalendar.SelectedDate.Value.Day;

            CalendarGrid.Visibility = Visibility.Hidden;
            DayCalendar.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Toggles the calendar overlay. Opening places the calendar at the button's lower-right
        /// corner in CalendarGrid's coordinates: a button at (100, 20) that is 30 wide and 25 high
        /// puts it at (130, 45). TopCalendarButton opens the day picker for the entry form, and any
        /// other button opens the month picker for searches. Closing hides both calendars.
        /// </summary>
        public void CalendarShow(object sender, RoutedEventArgs e)
        {
            if (CalendarGrid.Visibility == Visibility.Hidden)
            {
                CalendarGrid.Visibility = Visibility.Visible;
                if (sender == TopCalendarButton)
                {
                    Point transFrom = (sender as Button).TranslatePoint(new Point(0.0, 0.0), CalendarGrid);
                    DayCalendar.RenderTransform = new TranslateTransform(transFrom.X + (sender as Button).ActualWidth, transFrom.Y + (sender as Button).ActualHeight);
                    DayCalendar.Visibility = Visibility.Visible;
                }
                else
                {
                    Point transFrom = (sender as Button).TranslatePoint(new Point(0.0, 0.0), CalendarGrid);
                    MonthCalendar.RenderTransform = new TranslateTransform(transFrom.X + (sender as Button).ActualWidth, transFrom.Y + (sender as Button).ActualHeight);
                    MonthCalendar.Visibility = Visibility.Visible;
                }
            }
            else
            {
                CalendarGrid.Visibility = Visibility.Hidden;
                DayCalendar.Visibility = Visibility.Hidden;
                MonthCalendar.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Validates the entry form and saves one expense. When the entry falls in the searched
        /// year and month and passes the cost-type filter, it is added to the lists without a new
        /// search. The form is reset afterwards, but a failed save shows a message and keeps the
        /// form as entered.
        /// </summary>
        private void SaveMoneyBookItem(object sender, RoutedEventArgs e)
        {
            if (CostType_combo.SelectedValue.Equals("----"))
            {
                MessageBox.Show("경비구분을 선택해주세요.");
                return;
            }

            if (string.IsNullOrWhiteSpace(AmountText.Text))
            {
                MessageBox.Show("지출금액을 입력해주세요.");
                return;
            }

            if (Cash.IsChecked != true && Card.IsChecked != true)
            {
                MessageBox.Show("지출구분을 선택해주세요.");
                return;
            }
            AgencyMoneyBookVO item = new AgencyMoneyBookVO();
            item.agencyId = UserManager.Instance.MemberInfo.agencyId;
            string month;
            // The date text is built as year-MM-day, so 2020, 3 and 5 give 2020-03-5, which
            // Convert.ToDateTime parses under the current culture.
            if ((int)Month_combo.SelectedItem < 10)
            {
                month = "0" + Month_combo.SelectedItem;
            }
            else
            {
                month = Month_combo.SelectedItem.ToString();
            }
            item.date = Convert.ToDateTime(Year_combo.SelectedItem + "-" + month + "-" + Day_combo.SelectedItem);
            // Cash checked gives payType 0, otherwise 1, the same split SetMoneyBookList uses for
            // its tabs.
            item.payType = (bool)Cash.IsChecked ? 0 : 1;
            // Thousands separators are stripped first, so 12,000 parses as 12000.
            item.amount = int.Parse(AmountText.Text.Replace(",",""));
            item.memo = AddMemo.Text;
            item.costType = CostType_combo.SelectedValue + "";
            if (!MoneyBookManager.Instance.SaveMoneyBookItem(item))
            {
                MessageBox.Show("저장 실패! 다시 시도해주세요.");
                return;
            }

            // Only an entry that belongs to the month being viewed is added, which keeps the lists
            // matched to the current search.
            if(Year_combo.SelectedValue.Equals(Search_Year_combo.SelectedValue)
                && Month_combo.SelectedValue.Equals(Search_Month_combo.SelectedValue))
            {
                if(CostType_Select_combo.SelectedValue.Equals("----") 
                    || CostType_combo.SelectedValue.Equals(CostType_Select_combo.SelectedValue))
                {
                    // The save answers no idx: the month is read back and its newest entry (the
                    // highest idx) is the one just saved, so its 삭제 finds it.
                    foreach (AgencyMoneyBookVO saved in MoneyBookManager.Instance.GetMoneyBookItems(item.agencyId, item.date.ToString("yyyy-MM")) ?? new List<AgencyMoneyBookVO>())
                        item.idx = Math.Max(item.idx, saved.idx);
                    AgencyMoneyBookViewModel model = new AgencyMoneyBookViewModel();
                    model.IsChecked = false;
                    model.MoneyBook = item;
                    model.SetDeleteAction(DeleteMe);
                    allitems.Add(model);

                    if (item.payType == 0)
                    {
                        cashitems.Add(model);
                    }
                    else
                    {
                        carditems.Add(model);
                    }
                }
            }
            RemoveMoneyBookItem(null, null);
        }

        /// <summary>
        /// Resets the entry form to today with no pay type, amount, memo or cost type. It also runs
        /// after each successful save.
        /// </summary>
        private void RemoveMoneyBookItem(object sender, RoutedEventArgs e)
        {
            Cash.IsChecked = false;
            Card.IsChecked = false;
            // Setting the year and month rebuilds Day_combo before the day is selected.
            Year_combo.SelectedValue = DateTime.Now.Year;
            Month_combo.SelectedValue = DateTime.Now.Month;
            Day_combo.SelectedValue = DateTime.Now.Day;
            AmountText.Text = "";
            AddMemo.Text = "";
            CostType_combo.SelectedValue = "----";
        }

        /// <summary>
        /// 로딩 패널 보여주기
        /// </summary>
        /// <param name="visible"></param>
        public async void ShowHideLoadingPanel(bool visible)
        {
            // The visibility change is posted to the UI thread, so this may be called from worker
            // threads. The change shows when the UI thread handles the post, not when this method
            // returns.
            await Task.Run(() => 
            {
                synchronizationContext.Post(new SendOrPostCallback(o =>
                {
                    LoadingPanel.DeferedVisibility = visible;
                }), null);
            });

        }

        /// <summary>
        /// Re-runs the month search with the current search combos and cost-type filter.
        /// </summary>
        private void AllSearch(object sender, RoutedEventArgs e)
        {
            SearchMoneyBookItems();
        }

        /// <summary>
        /// Copies a year choice to the three search year combos, one per tab. While MonthCalendar
        /// is open, the calendar's displayed year is used instead of the sender's value.
        /// </summary>
        private void SameYearComboValue(object sender, SelectionChangedEventArgs e)
        {
            if((sender as ComboBox).SelectedValue != null && yearFlag)
            {
                if (MonthCalendar.Visibility == Visibility.Hidden)
                {
                    yearFlag = false;
                    Search_Year_combo.SelectedValue = (sender as ComboBox).SelectedValue;
                    Search_Card_Year_combo.SelectedValue = (sender as ComboBox).SelectedValue;
                    Search_Cash_Year_combo.SelectedValue = (sender as ComboBox).SelectedValue;
                    yearFlag = true;
                }
                else
                {
                    yearFlag = false;
                    Search_Year_combo.SelectedValue = MonthCalendar.DisplayDate.Year;
                    Search_Card_Year_combo.SelectedValue = MonthCalendar.DisplayDate.Year;
                    Search_Cash_Year_combo.SelectedValue = MonthCalendar.DisplayDate.Year;
                    yearFlag = true;
                }
            }
        }

        /// <summary>
        /// Works like SameYearComboValue for the month, guarded by monthFlag.
        /// </summary>
        private void SameMonthComboValue(object sender, SelectionChangedEventArgs e)
        {
            if ((sender as ComboBox).SelectedValue != null && monthFlag)
            {
                if (MonthCalendar.Visibility == Visibility.Hidden)
                {
                    monthFlag = false;
                    Search_Month_combo.SelectedValue = (sender as ComboBox).SelectedValue;
                    Search_Card_Month_combo.SelectedValue = (sender as ComboBox).SelectedValue;
                    Search_Cash_Month_combo.SelectedValue = (sender as ComboBox).SelectedValue;
                    monthFlag = true;
                }
                else
                {
                    monthFlag = false;
                    Search_Month_combo.SelectedValue = MonthCalendar.DisplayDate.Month;
                    Search_Card_Month_combo.SelectedValue = MonthCalendar.DisplayDate.Month;
                    Search_Cash_Month_combo.SelectedValue = MonthCalendar.DisplayDate.Month;
                    monthFlag = true;
                }
            }
        }

        /// <summary>
        /// MonthCalendar serves as a month picker: it is shown in Year mode, and choosing a month
        /// switches it to Month mode, which triggers this handler to search that month and close.
        /// Setting Year mode back raises this event again, but the Month check stops that second
        /// call.
        /// </summary>
        private void MonthCalendar_DisplayModeChanged(object sender, CalendarModeChangedEventArgs e)
        {
            if (MonthCalendar.DisplayMode == CalendarMode.Month)
            {
                Search_Year_combo.SelectedValue = MonthCalendar.DisplayDate.Year;
                Search_Month_combo.SelectedValue = MonthCalendar.DisplayDate.Month;
                SearchMoneyBookItems();
                CalendarGrid.Visibility = Visibility.Hidden;
                MonthCalendar.Visibility = Visibility.Hidden;

                MonthCalendar.DisplayMode = CalendarMode.Year;
            }
        }

        /// <summary>
        /// Closes the month picker when a search combo is used and returns it to Year mode, so its
        /// next opening starts at choosing a month.
        /// </summary>
        private void SearchComboClick(object sender, EventArgs e)
        {
            CalendarGrid.Visibility = Visibility.Hidden;
            MonthCalendar.Visibility = Visibility.Hidden;
            MonthCalendar.DisplayMode = CalendarMode.Year;
        }

        /// <summary>
        /// Asks for confirmation and deletes by the entry's idx. Only on a true result is the view
        /// model removed from all three lists; Remove does nothing on a list that lacks it.
        /// </summary>
        public void DeleteMe(AgencyMoneyBookViewModel target)
        {
            if (new DeleteConfirmPopup("지출 내역") { Owner = Window.GetWindow(this) }.ShowDialog() == true)
            {
                if (MoneyBookManager.Instance.DeleteMoneyBookItem(target.MoneyBook.idx))
                {
                    allitems.Remove(target);
                    carditems.Remove(target);
                    cashitems.Remove(target);
                }
            }
        }

        /// <summary>
        /// Sets every entry in the selected tab's list to the header checkbox's state. Because the
        /// tabs share instances, the checks also show in the other tabs.
        /// </summary>
        public void HeaderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (L1.IsSelected)
            {
                foreach (AgencyMoneyBookViewModel item in allitems)
                {
                    item.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
            if (L2.IsSelected)
            {
                foreach (AgencyMoneyBookViewModel item in cashitems)
                {
                    item.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
            else if (L3.IsSelected)
            {
                foreach (AgencyMoneyBookViewModel item in carditems)
                {
                    item.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
        }

        /// <summary>
        /// Maps the clicked header of the all list to its bound property path and sorts ascending
        /// by it under the list's key. An unknown sender returns without sorting. Click2 and Click3
        /// do the same for the cash and card lists.
        /// </summary>
        public void GridViewColumnHeader_Click1(object sender, RoutedEventArgs e)
        {
            string column = null;

            if (sender == AllDate)
            {
                column = "MoneyBook.date";
            }
            else if (sender == AllCost)
            {
                column = "MoneyBook.costType";
            }
            else if (sender == AllPay)
            {
                column = "MoneyBook.payType";
            }
            else if (sender == AllAmount)
            {
                column = "MoneyBook.amount";
            }
            else if (sender == AllMemo)
            {
                column = "MoneyBook.memo";
            }

            if (column == null)
            {
                return;
            }

            ListViewManager.SortGrid(MoneyBookList, "MONEYBOOK_LIST", column, ListSortDirection.Ascending);
        }

        public void GridViewColumnHeader_Click2(object sender, RoutedEventArgs e)
        {
            string column = null;

            if (sender == CashDate)
            {
                column = "MoneyBook.date";
            }
            else if (sender == CashCost)
            {
                column = "MoneyBook.costType";
            }
            else if (sender == CashPay)
            {
                column = "MoneyBook.payType";
            }
            else if (sender == CashAmount)
            {
                column = "MoneyBook.amount";
            }
            else if (sender == CashMemo)
            {
                column = "MoneyBook.memo";
            }

            if (column == null)
            {
                return;
            }

            ListViewManager.SortGrid(MoneyBookCashList, "MONEYBOOKCASH_LIST", column, ListSortDirection.Ascending);
        }

        public void GridViewColumnHeader_Click3(object sender, RoutedEventArgs e)
        {
            string column = null;

            if (sender == CardDate)
            {
                column = "MoneyBook.date";
            }
            else if (sender == CardCost)
            {
                column = "MoneyBook.costType";
            }
            else if (sender == CardPay)
            {
                column = "MoneyBook.payType";
            }
            else if (sender == CardAmount)
            {
                column = "MoneyBook.amount";
            }
            else if (sender == CardMemo)
            {
                column = "MoneyBook.memo";
            }

            if (column == null)
            {
                return;
            }

            ListViewManager.SortGrid(MoneyBookCardList, "MONEYBOOKCARD_LIST", column, ListSortDirection.Ascending);
        }

        /// <summary>
        /// Copies the matching expense total into ViewAmount and changes its label. The SelectTab
        /// check lets a call through only when the selected tab differs from the last one handled,
        /// so SelectionChanged events bubbling from combos or lists inside a tab change nothing.
        /// </summary>
        private void TabChange(object sender, SelectionChangedEventArgs e)
        {
            if (!SelectTab.Equals("L1") && L1.IsSelected)
            {
                SelectTab = "L1";
                // ViewAmount is copied when the tab changes and again after each search
                // (SearchMoneyBookItems resets SelectTab), so it shows the selected tab's total.
                amountInfo.ViewAmount = amountInfo.NowMonthExpenseAmount;
                ExpenceText.Content = "총 지출금액";
            }
            else if (!SelectTab.Equals("L2") && L2.IsSelected)
            {
                SelectTab = "L2";
                amountInfo.ViewAmount = amountInfo.NowMonthCashExpenseAmount;
                ExpenceText.Content = "현금 지출금액";
            }
            else if (!SelectTab.Equals("L3") && L3.IsSelected)
            {
                SelectTab = "L3";
                amountInfo.ViewAmount = amountInfo.NowMonthCardExpenseAmount;
                ExpenceText.Content = "카드 지출금액";
            }
        }

        /// <summary>
        /// Opens the cost-type editor on the current list. On OK, every entry it returns is stamped
        /// with the agency id and sent in one insert, and on success SetCostType rebuilds the
        /// combos from that list.
        /// </summary>
        private void ShowCostTypePopup(object sender, RoutedEventArgs e)
        {
            CostTypePopup popup = new CostTypePopup(CostTypeItemCollection);
            popup.Owner = Window.GetWindow(this);
            if(popup.ShowDialog() == true)
            {
                List<AgencyCostTypeVO> items = new List<AgencyCostTypeVO>();
                costTypeitems.Clear();
                CostTypeItemCollection.Clear();
                foreach(AgencyCostTypeViewModel vo in popup.CostTypeItemCollection)
                {
                    vo.CostType.agencyId = UserManager.Instance.MemberInfo.agencyId;
                    items.Add(vo.CostType);
                }
                if (MoneyBookManager.Instance.InsertCostTypeItems(items))
                {
                    SetCostType(items);
                }
            }
        }

        /// <summary>
        /// Copies a cost-type choice to the three filter combos, one per tab, then searches again
        /// so the lists and totals show only that type, or every type for ----.
        /// </summary>
        private void SameCostTypeComboValue(object sender, SelectionChangedEventArgs e)
        {
            if((sender as ComboBox).SelectedValue != null)
            {
                if (costFlag)
                {
                    costFlag = false;
                    CostType_Select_combo.SelectedValue = (sender as ComboBox).SelectedValue;
                    CostType_Cash_Select_combo.SelectedValue = (sender as ComboBox).SelectedValue;
                    CostType_Card_Select_combo.SelectedValue = (sender as ComboBox).SelectedValue;
                    costFlag = true;
                }
                AllSearch(null, null);
            }
        }

        /// <summary>
        /// Totals shown through MasterGrid bindings. Each setter raises PropertyChanged through
        /// MvvmLight's ObservableObject, so every += in the Set* callbacks updates the bound text.
        /// </summary>
        public class AmountInfo : ObservableObject
        {
            private int nowMonthExpenseAmount;
            private int nowMonthCardExpenseAmount;
            private int nowMonthCashExpenseAmount;
            private int nowMonthIncomeAmount;
            private int lastMonthExpenseAmount;
            private int viewAmount;

            /// <summary>
            /// 이번달 비용
            /// </summary>
            public int NowMonthExpenseAmount
            {
                get
                {
                    return nowMonthExpenseAmount;
                }
                set
                {
                    nowMonthExpenseAmount = value;
                    RaisePropertyChanged(() => NowMonthExpenseAmount);
                }
            }

            /// <summary>
            /// 이번달 카드 비용
            /// </summary>
            public int NowMonthCardExpenseAmount
            {
                get
                {
                    return nowMonthCardExpenseAmount;
                }
                set
                {
                    nowMonthCardExpenseAmount = value;
                    RaisePropertyChanged(() => NowMonthCardExpenseAmount);
                }
            }

            /// <summary>
            /// 이번달 현금 비용
            /// </summary>
            public int NowMonthCashExpenseAmount
            {
                get
                {
                    return nowMonthCashExpenseAmount;
                }
                set
                {
                    nowMonthCashExpenseAmount = value;
                    RaisePropertyChanged(() => NowMonthCashExpenseAmount);
                }
            }

            /// <summary>
            /// 이번달 수입
            /// </summary>
            public int NowMonthIncomeAmount
            {
                get
                {
                    return nowMonthIncomeAmount;
                }
                set
                {
                    nowMonthIncomeAmount = value;
                    RaisePropertyChanged(() => NowMonthIncomeAmount);
                }
            }
            /// <summary>
            /// 전월 비용
            /// </summary>
            public int LastMonthExpenseAmount
            {
                get
                {
                    return lastMonthExpenseAmount;
                }
                set
                {
                    lastMonthExpenseAmount = value;
                    RaisePropertyChanged(() => LastMonthExpenseAmount);
                }
            }

            /// <summary>
            /// 현재 탭에 보여지는 금액
            /// </summary>
            public int ViewAmount
            {
                get
                {
                    return viewAmount;
                }
                set
                {
                    viewAmount = value;
                    RaisePropertyChanged(() => ViewAmount);
                }
            }
        }
    }
}
