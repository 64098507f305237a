using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using PelnoZa.View.ViewModel;
using PelnoZa.VO;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Edits the money book's cost types: add by name, delete the ticked ones. On true the caller
    /// saves CostTypeItemCollection as the whole new list.
    /// </summary>
    public partial class CostTypePopup : Window
    {
        private ObservableCollection<AgencyCostTypeViewModel> costTypeItems = new ObservableCollection<AgencyCostTypeViewModel>();

        /// <summary>
        /// A copy of the list passed in: the caller clears its own list before it reads this one,
        /// and Cancel leaves its list untouched.
        /// </summary>
        public ObservableCollection<AgencyCostTypeViewModel> CostTypeItemCollection
        {
            get { return costTypeItems; }
        }

        public CostTypePopup(ObservableCollection<AgencyCostTypeViewModel> costTypes)
        {
            InitializeComponent();

            foreach (AgencyCostTypeViewModel item in costTypes)
            {
                AddCostType(item.CostType.costType);
            }
            CostTypeList.ItemsSource = costTypeItems;
        }

        private void AddCostType(string costType)
        {
            AgencyCostTypeViewModel model = new AgencyCostTypeViewModel();
            model.CostType = new AgencyCostTypeVO() { costType = costType };
            model.IsChecked = false;
            costTypeItems.Add(model);
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(CostTypeText.Text))
            {
                return;
            }
            AddCostType(CostTypeText.Text.Trim());
            CostTypeText.Text = string.Empty;
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            foreach (AgencyCostTypeViewModel item in costTypeItems.Where(i => i.IsChecked == true).ToList())
            {
                costTypeItems.Remove(item);
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
