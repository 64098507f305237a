using System.Windows;
using PelnoZa.VO;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Edits the shop's memo (storeMemo) of an order or of one of its items. Save writes it into
    /// the object passed in; the caller sends it to the server when this returns true.
    /// </summary>
    public partial class SetMemoPopup : Window
    {
        private OrderOrderDetailsVO order = null;
        private OrderDetailVO orderDetail = null;

        public SetMemoPopup(OrderOrderDetailsVO order, bool isReadOnly = false)
        {
            InitializeComponent();
            this.order = order;
            Init(order.storeMemo, isReadOnly);
        }

        public SetMemoPopup(OrderDetailVO orderDetail, bool isReadOnly = false)
        {
            InitializeComponent();
            this.orderDetail = orderDetail;
            Init(orderDetail.storeMemo, isReadOnly);
        }

        private void Init(string storeMemo, bool isReadOnly)
        {
            this.MemoText.Text = storeMemo;
            this.MemoText.IsReadOnly = isReadOnly;
            if (isReadOnly)
            {
                this.SaveButton.Visibility = Visibility.Hidden;
            }
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            if (order != null)
            {
                order.storeMemo = this.MemoText.Text;
            }
            else
            {
                orderDetail.storeMemo = this.MemoText.Text;
            }
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
