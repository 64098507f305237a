using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PelnoZa.Management;
using PelnoZa.ViewModel;
using PelnoZa.VO;

namespace PelnoZa.View.UserControls.SubControls
{
    /// <summary>
    /// The statistics menu page: the category, product, day, month or year report of the agency
    /// for the dates picked (the product report also for the category picked), one row per
    /// figure.
    /// </summary>
    public partial class StatisticsControl : UserControl, ICustomUserControl
    {
        private readonly SynchronizationContext synchronizationContext;

        private ObservableCollection<StatisticsViewModel> statisticsItems = new ObservableCollection<StatisticsViewModel>();
        public ObservableCollection<StatisticsViewModel> StatisticsItemCollection
        {
            get { return statisticsItems; }
        }

        public StatisticsControl()
        {
            InitializeComponent();
            synchronizationContext = SynchronizationContext.Current;
            StatisticsList.ItemsSource = statisticsItems;
        }

        /// <summary>
        /// Loads the categories and starts with this month up to today.
        /// </summary>
        internal void Init()
        {
            Category_combo.ItemsSource = ProductCategoryVO.getInstance();
            Category_combo.SelectedIndex = 0;
            StartDatePicker.SelectedDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            EndDatePicker.SelectedDate = DateTime.Today;
        }

        public void MenuJob()
        {
            Visibility = Visibility.Visible;
            SearchStatistics();
        }

        public void PrevMenuJob()
        {
            Visibility = Visibility.Hidden;
        }

        public async void ShowHideLoadingPanel(bool visible)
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
        /// Asks for the report the radio buttons pick, with the picked dates as yyyy-MM-dd. With a
        /// date cleared there is nothing to ask.
        /// </summary>
        private async void SearchStatistics()
        {
            if (StartDatePicker.SelectedDate == null || EndDatePicker.SelectedDate == null)
            {
                return;
            }
            string startDate = StartDatePicker.SelectedDate.Value.ToString("yyyy-MM-dd");
            string endDate = EndDatePicker.SelectedDate.Value.ToString("yyyy-MM-dd");
            string categoryCode = Category_combo.SelectedValue as string;

            // Day, month and year rows are titled by their period, which the server gives in
            // startDate.
            Func<StatisticsVO, string> titleOf = stat => stat.startDate;
            Func<List<StatisticsVO>> query;
            if (CategoryRadio.IsChecked == true)
            {
                titleOf = CategoryName;
                query = () => StatisticsManager.Instance.GetCategoryStatistics(startDate, endDate);
            }
            else if (ProductRadio.IsChecked == true)
            {
                titleOf = stat => stat.prdNm;
                query = () => StatisticsManager.Instance.GetProductyStatistics(startDate, endDate, categoryCode);
            }
            else if (DayRadio.IsChecked == true)
            {
                query = () => StatisticsManager.Instance.GetDayStatistics(startDate, endDate);
            }
            else if (MonthRadio.IsChecked == true)
            {
                query = () => StatisticsManager.Instance.GetMonthStatistics(startDate, endDate);
            }
            else
            {
                query = () => StatisticsManager.Instance.GetYearStatistics(startDate, endDate);
            }

            ShowHideLoadingPanel(true);
            await Task.Run(() =>
            {
                List<StatisticsVO> statistics = query();
                ShowStatistics(statistics, titleOf);
                ShowHideLoadingPanel(false);
            });
        }

        /// <summary>
        /// A category row is titled by the category's name, or by its code when it is not in the
        /// category list.
        /// </summary>
        private static string CategoryName(StatisticsVO stat)
        {
            var category = ProductCategoryVO.getInstance().FirstOrDefault(c => c.ctgryCode == stat.category);
            return category != null ? category.ctgryNm : stat.category;
        }

        private void ShowStatistics(List<StatisticsVO> statistics, Func<StatisticsVO, string> titleOf)
        {
            synchronizationContext.Post(o =>
            {
                statisticsItems.Clear();
                if (statistics == null)
                {
                    return;
                }

                foreach (StatisticsVO stat in statistics)
                {
                    statisticsItems.Add(new StatisticsViewModel { Title = titleOf(stat), Stat = stat });
                }
            }, null);
        }

        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            SearchStatistics();
        }
    }
}
