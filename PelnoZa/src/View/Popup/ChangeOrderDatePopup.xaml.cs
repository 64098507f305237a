using System;
using System.Windows;
using PelnoZa.Management;
using PelnoZa.VO;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Changes how a finished order leaves the shop: picked up at the shop (visitAt "Y") or
    /// delivered on dlvHopeDt. Save sends the order to the server and leaves the new values on the
    /// order passed in; a failed save puts the old values back.
    /// </summary>
    public partial class ChangeOrderDatePopup : Window
    {
        private OrderOrderDetailsVO order;

        public ChangeOrderDatePopup(OrderOrderDetailsVO order)
        {
            InitializeComponent();
            this.order = order;

            if (order.visitAt == "Y")
            {
                VisitButton.IsChecked = true;
            }
            else
            {
                DeliveryButton.IsChecked = true;
            }
            DeliveryDatePicker.SelectedDate = order.dlvHopeDt ?? DateTime.Now.AddDays(Properties.Settings.Default.CompleteDueDate);
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            if (DeliveryButton.IsChecked == true && DeliveryDatePicker.SelectedDate == null)
            {
                MessageBox.Show("배송일을 선택하세요.");
                return;
            }

            string oldVisitAt = order.visitAt;
            DateTime? oldDlvHopeDt = order.dlvHopeDt;

            // As in the order popup, a visit keeps the earlier delivery date.
            if (VisitButton.IsChecked == true)
            {
                order.visitAt = "Y";
            }
            else
            {
                order.visitAt = "N";
                order.dlvHopeDt = DeliveryDatePicker.SelectedDate;
            }

            if (OrderManager.Instance.UpdateOrderDelivery(order))
            {
                this.DialogResult = true;
            }
            else
            {
                order.visitAt = oldVisitAt;
                order.dlvHopeDt = oldDlvHopeDt;
                MessageBox.Show("저장 실패");
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
