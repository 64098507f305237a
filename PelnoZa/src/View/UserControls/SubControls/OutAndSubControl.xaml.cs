/*
 * Hosts two list views, OutList and SubList, each bound to its own collection of
 * OutAndSubViewModel rows, above an OutAndSubInfoControl whose four header buttons it labels and
 * listens to. The constructor wires up the lists and buttons. Init must then be called to restore
 * each list's saved column order and to start saving reorders through ListViewManager under the
 * keys OUT_LIST and SUB_LIST. A header click turns the clicked column into a sort expression for
 * ListViewManager.SortGrid, and a header checkbox copies its state onto every row of the selected
 * list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PelnoZa.Log;
using PelnoZa.ViewModel;
using PelnoZa.Management;
using System.Collections.Specialized;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;

namespace PelnoZa.View.UserControls.SubControls
{
    /// <summary>
    /// OutAndSubControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class OutAndSubControl : UserControl, ICustomUserControl
    {
        /// <summary>
        /// Captured in the constructor so that ShowHideLoadingPanel can post visibility changes
        /// back to the thread that created the control.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext;
        private static readonly ILogger logger = new Logger(typeof(OutAndSubControl));

        /// <summary>
        /// Item ItemsSource
        /// </summary>
        public ObservableCollection<OutAndSubViewModel> OutItemCollection
        {
            get { return this.outitems; }
        }

        /// <summary>
        /// Backs SubList, so rows added to or removed from this collection show up in that list
        /// because it is assigned as the list's ItemsSource.
        /// </summary>
        public ObservableCollection<OutAndSubViewModel> SubItemCollection
        {
            get { return this.subitems; }
        }

        /// <summary>
        /// OutAndSub 화면 ObservableCollection
        /// </summary>
        private ObservableCollection<OutAndSubViewModel> outitems = new ObservableCollection<OutAndSubViewModel>();
        private ObservableCollection<OutAndSubViewModel> subitems = new ObservableCollection<OutAndSubViewModel>();

        /// <summary>
        /// OutAndSub 화면 Constructor
        /// </summary>
        public OutAndSubControl()
        {
            // Taken from the creating thread, normally the UI thread, before anything else runs.
            this.synchronizationContext = SynchronizationContext.Current;

            InitializeComponent();

            // The lists exist only after InitializeComponent, so binding must come after it; the
            // same collection instances stay bound because this class never reassigns the fields.
            this.OutList.ItemsSource = this.OutItemCollection;
            this.SubList.ItemsSource = this.SubItemCollection;

            this.SetCustomerInfoHeaderButtons();
        }

        public void Init()
        {
            // The constructor does not restore column order, so callers must invoke Init once.
            // Each call attaches another pair of CollectionChanged handlers.
            this.SetListColumnOrders();
        }

        private void SetCustomerInfoHeaderButtons()
        {
            this.outAndSubInfoControl.CustomerHeaderButton_1st.Content = "추가";
            this.outAndSubInfoControl.CustomerHeaderButton_2nd.Content = "수정";
            this.outAndSubInfoControl.CustomerHeaderButton_3rd.Content = "삭제";
            this.outAndSubInfoControl.CustomerHeaderButton_4th.Content = "품목설정";

            // Clicks on the child's buttons arrive here with a menuID from 0 to 3, matching
            // OutAndSubInfoControl.ButtonID.
            this.outAndSubInfoControl.HeaderButtonOn += new OutAndSubInfoControl.OutAndSubInfoHeaderDelegate(OutAndSubInfoControl_HeaderButtonOn);
        }

        private void OutAndSubInfoControl_HeaderButtonOn(int menuID)
        {
        }

        /// <summary>
        /// 고객 리스트 컬럼 순서 저장
        /// </summary>
        private void SetListColumnOrders()
        {
            // Tags are set before the saved order is applied, and the handlers below are attached
            // only after it, so restoring the order does not itself trigger a save.
            ListViewManager.SetListColumnTag(this.SubList);
            ListViewManager.SetListColumnTag(this.OutList);

            // These keys must match the ones used by the save handlers and the sort calls, or a
            // saved order would not be found again.
            ListViewManager.SetListColumnOrder(this.SubList, "SUB_LIST");
            ListViewManager.SetListColumnOrder(this.OutList, "OUT_LIST");

            (this.SubList.View as GridView).Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(this.SubListColumns_CollectionChanged);
            (this.OutList.View as GridView).Columns.CollectionChanged += new NotifyCollectionChangedEventHandler(this.OutListColumns_CollectionChanged);
        }

        /// <summary>
        /// 고객 리스트 컬럼 CollectionChanged
        /// </summary>
        private void SubListColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs on any change to the column collection, such as a drag-reorder, and writes the
            // whole current order back under SUB_LIST.
            ListViewManager.SaveColumnOrder(this.SubList, "SUB_LIST");
        }

        private void OutListColumns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ListViewManager.SaveColumnOrder(this.OutList, "OUT_LIST");
        }

        /// <summary>
        /// 고객 리스트 헤더 클릭
        /// </summary>
        public void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Maps the clicked OutList header to the field expression passed to SortGrid. For
            // example, clicking MColAddress sorts by the three address fields together. A sender
            // that is none of these headers leaves the list unsorted.
            string columnHeaderTag = null;
            if (sender == this.MColGrade)
            {
                columnHeaderTag = "Member.grade";
            }
            else if (sender == this.MColPushYN)
            {
                columnHeaderTag = "Member.pushYn";
            }
            else if (sender == this.MColSMSYN)
            {
                columnHeaderTag = "Member.smsYn";
            }
            else if (sender == this.MColHabit)
            {
                columnHeaderTag = "Member.habitueYn";
            }
            else if (sender == this.MColTelNo)
            {
                columnHeaderTag = "Member.userId";
            }
            else if (sender == this.MColRegistDate)
            {
                columnHeaderTag = "Member.frstRegistPnttm";
            }
            else if (sender == this.MColName)
            {
                columnHeaderTag = "Member.userNm";
            }
            else if (sender == this.MColAddress)
            {
                columnHeaderTag = "Member.adres, Member.adresDetail, Member.adresDetail2";
            }
            else if (sender == this.MColRecentOrderDate)
            {
                columnHeaderTag = "Member.recentOrderDate";
            }
            else if (sender == this.MColTotalCount)
            {
                columnHeaderTag = "Member.totalOrderCount";
            }
            else if (sender == this.MColTotalAmount)
            {
                columnHeaderTag = "Member.totalOrderAmount";
            }
            else if (sender == this.MColTotalAddAmount)
            {
                columnHeaderTag = "Member.totalAddOrderAmount";
            }
            else if (sender == this.MColTotalPayAmount)
            {
                columnHeaderTag = "Member.totalPayAmount";
            }
            else if (sender == this.MColMemo)
            {
                columnHeaderTag = "Member.memo";
            }
            else if (sender == this.MColApp)
            {
                columnHeaderTag = "Member.appYn";
            }
            else
            {
                return;
            }

            // This method passes Ascending on every click, whichever header was clicked.
            ListViewManager.SortGrid(this.OutList, "OUT_LIST", columnHeaderTag, ListSortDirection.Ascending);
        }


        public void GridViewColumnHeader_Click1(object sender, RoutedEventArgs e)
        {
            // Uses the same mapping as GridViewColumnHeader_Click, but for the Y-prefixed headers
            // of SubList, sorted under the SUB_LIST key.
            string columnHeaderTag = null;
            if (sender == this.YColGrade)
            {
                columnHeaderTag = "Member.grade";
            }
            else if (sender == this.YColPushYN)
            {
                columnHeaderTag = "Member.pushYn";
            }
            else if (sender == this.YColSMSYN)
            {
                columnHeaderTag = "Member.smsYn";
            }
            else if (sender == this.YColHabit)
            {
                columnHeaderTag = "Member.habitueYn";
            }
            else if (sender == this.YColTelNo)
            {
                columnHeaderTag = "Member.userId";
            }
            else if (sender == this.YColRegistDate)
            {
                columnHeaderTag = "Member.frstRegistPnttm";
            }
            else if (sender == this.YColName)
            {
                columnHeaderTag = "Member.userNm";
            }
            else if (sender == this.YColAddress)
            {
                columnHeaderTag = "Member.adres, Member.adresDetail, Member.adresDetail2";
            }
            else if (sender == this.YColRecentOrderDate)
            {
                columnHeaderTag = "Member.recentOrderDate";
            }
            else if (sender == this.YColTotalCount)
            {
                columnHeaderTag = "Member.totalOrderCount";
            }
            else if (sender == this.YColTotalAmount)
            {
                columnHeaderTag = "Member.totalOrderAmount";
            }
            else if (sender == this.YColTotalAddAmount)
            {
                columnHeaderTag = "Member.totalAddOrderAmount";
            }
            else if (sender == this.YColTotalPayAmount)
            {
                columnHeaderTag = "Member.totalPayAmount";
            }
            else if (sender == this.YColMemo)
            {
                columnHeaderTag = "Member.memo";
            }
            else if (sender == this.YColApp)
            {
                columnHeaderTag = "Member.appYn";
            }
            else
            {
                return;
            }

            ListViewManager.SortGrid(this.SubList, "SUB_LIST", columnHeaderTag, ListSortDirection.Ascending);
        }


        /// <summary>
        /// Task.Run moves the work to a pool thread, which only posts the change back to the
        /// captured context. The call returns at the first await, so the panel updates later rather
        /// than when this method returns.
        /// </summary>
        public async void ShowHideLoadingPanel(Visibility visible)
        {
            await Task.Run(() =>
            {
                this.synchronizationContext.Post(new SendOrPostCallback(o =>
                {
                    // Runs on the captured context's thread, because WPF elements may only be
                    // touched from the thread that owns them.
                    this.LoadingPanel.Visibility = visible;
                }), null);
            });
        }

        public void HeaderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Applies the header checkbox state to the rows of whichever list L1 or L2 marks as
            // selected; if neither is selected, no row changes. IsChecked is a nullable bool, so
            // an indeterminate checkbox sets each row to null.
            if (L1.IsSelected)
            {
                foreach (OutAndSubViewModel model in outitems)
                {
                    model.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
            else if (L2.IsSelected)
            {
                foreach (OutAndSubViewModel model in subitems)
                {
                    model.IsChecked = (sender as CheckBox).IsChecked;
                }
            }
        }

        public void MenuJob()
        {
            // Hidden keeps the control's layout space, unlike Collapsed.
            this.Visibility = Visibility.Visible;
        }

        public void PrevMenuJob()
        {
            this.Visibility = Visibility.Hidden;
        }
    }
}
