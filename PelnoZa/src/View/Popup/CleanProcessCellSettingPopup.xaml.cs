/*
 * Loads column definitions from ColumnManger, sorts them into three lists by ColumnType and binds
 * each list to a list control. On save, items are read back from the three controls, passed to
 * ColumnManger.Instance.Save, and the owning CleanProcessControl reruns its SetColumns before the
 * window closes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelnoZa.Management;
using PelnoZa.View.UserControls.SubControls;
using PelnoZa.VO;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// CleanProcessCellSettingPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CleanProcessCellSettingPopup : System.Windows.Window
    {
        #region Member

        ObservableCollection<ColumnVO> columnItems;
        /// <summary>
        /// One collection per ColumnType value (0, 1, 2), filled by SetColumns.
        /// </summary>
        ObservableCollection<ColumnVO> columnOrderItems = new ObservableCollection<ColumnVO>();
        ObservableCollection<ColumnVO> columnOrderDoneItems = new ObservableCollection<ColumnVO>();
        ObservableCollection<ColumnVO> columnDetailItems = new ObservableCollection<ColumnVO>();

        CleanProcessControl Cpc;
        #endregion

        public CleanProcessCellSettingPopup(CleanProcessControl cpc)
        {
            // InitializeComponent must run first because SetColumns sets ItemsSource on controls
            // it creates.
            InitializeComponent();
            SetColumns();
            Cpc = cpc;
        }

        private void SetColumns()
        {
            List<ColumnVO> columns = new List<ColumnVO>();
            columns = ColumnManger.Instance.GetColumnInfos();

            columnItems = new ObservableCollection<ColumnVO>(columns);
            foreach(ColumnVO v in columnItems)
            {
                // A column with any other ColumnType goes into no collection, so it is neither
                // shown nor included in saveColumns.
                switch(v.ColumnType)
                {
                    case 0:
                        columnOrderItems.Add(v);
                        break;
                    case 1:
                        columnOrderDoneItems.Add(v);
                        break;
                    case 2:
                        columnDetailItems.Add(v);
                        break;
                }
            }


            CleaningColumnList.ItemsSource = columnOrderItems;
            CleaningDoneColumnList.ItemsSource = columnOrderDoneItems;
            DetailColumnList.ItemsSource = columnDetailItems;
        }

        private void ExitMenuButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // The saved list follows the controls' current item order: CleaningColumnList items
            // first, then CleaningDoneColumnList, then DetailColumnList.
            List<ColumnVO> saveColumns = new List<ColumnVO>();
            saveColumns.AddRange(CleaningColumnList.Items.OfType<ColumnVO>().ToList());
            saveColumns.AddRange(CleaningDoneColumnList.Items.OfType<ColumnVO>().ToList());
            saveColumns.AddRange(DetailColumnList.Items.OfType<ColumnVO>().ToList());

            ColumnManger.Instance.Save(saveColumns);
            // Called after Save, so the control's SetColumns runs only once the new list has been
            // handed to the manager.
            Cpc.SetColumns();

            Close();
        }
    }
}
