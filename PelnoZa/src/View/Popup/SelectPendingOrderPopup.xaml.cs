using System.Linq;
using System.Windows;
using PelnoZa.Management;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Lists the orders put on hold (OrderManager.PendingOrders) and hands back the one to reopen.
    /// A ticked row wins over the selected row. The caller takes it off the hold list and shows it.
    /// </summary>
    public partial class SelectPendingOrderPopup : Window
    {
        /// <summary>
        /// Set only when OK is clicked with a row chosen.
        /// </summary>
        public AddOrderPopup SelectedPopup { get; private set; }

        public SelectPendingOrderPopup()
        {
            InitializeComponent();
            // Each row wraps its window, so the list never holds a Window as an item.
            PendingOrderList.ItemsSource = OrderManager.Instance.PendingOrders.Select(p => new { Popup = p }).ToList();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedPopup = OrderManager.Instance.PendingOrders.FirstOrDefault(p => p.PendingIsChecked)
                ?? (PendingOrderList.SelectedIndex < 0 ? null : OrderManager.Instance.PendingOrders[PendingOrderList.SelectedIndex]);

            if (SelectedPopup == null)
            {
                MessageBox.Show("보류 주문을 선택하세요.");
                return;
            }
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
