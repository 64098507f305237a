/*
 * Window for paying a member's unpaid orders. On construction it loads the member's orders on a
 * background task and lists those with an outstanding unpaid amount, and the user ticks the orders
 * to pay. MetaInfo, bound to MasterGrid, holds the card-or-cash choice, the receipt flag and three
 * totals: unpaid, scheduled (the sum of ticked orders) and rest, which is recomputed as unpaid
 * minus scheduled after each change. Background work reaches the controls through the
 * SynchronizationContext captured in the constructor. Paying collects the ticked orders, may show
 * PaymentPopupForUnpaidPay, records one payment per order through PaymentManager and closes with
 * true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GalaSoft.MvvmLight;
using PelnoZa.Management;
using PelnoZa.VO;
using System.Drawing;
using Microsoft.Maps.MapControl.WPF;
using Image = System.Windows.Controls.Image;
using PelnoZa.View.ViewModel;
using System.Threading;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// UnpayPaymentPopup_new.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class UnpayPaymentPopup_new : System.Windows.Window
    {
        /// <summary>
        /// Result object from the payment dialog, passed with every recorded payment. It stays null
        /// when cash is paid without a receipt.
        /// </summary>
        public CATPaymentResultVO vo;


        /// <summary>
        /// Shared source of both order lists. It holds only orders whose unpaid amount is above
        /// zero.
        /// </summary>
        private ObservableCollection<OrderOrderDetailsViewModel> unpaiditems = new ObservableCollection<OrderOrderDetailsViewModel>();
        
        OrderOrderDetailsViewModel selectedOrder;

        List<OrderOrderDetailsVO> userUnpayList;
        List<OrderOrderDetailsVO> payUnPaidList;
        MemberVO member;

        public ObservableCollection<OrderOrderDetailsViewModel> UnpaidItemCollection
        {
            get { return unpaiditems; }
        }

        private MetaInfo metaInfo = new MetaInfo();
        /// <summary>
        /// Captured on the constructing thread, which must be the UI thread for posted callbacks to
        /// reach the controls.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext;

        public UnpayPaymentPopup_new(MemberViewModel member)
        {
            this.InitializeComponent();
            // Taken before SearchMemberByUnpaid starts, because that method's background work
            // posts through it.
            this.synchronizationContext = SynchronizationContext.Current;

            this.member = member.Member;

            // This call is not awaited. It returns at its first await, so the bindings below are
            // set before the list is filled by a later post.
            SearchMemberByUnpaid();

            MasterGrid.DataContext = this.metaInfo;
            OrederDetailList.ItemsSource = this.UnpaidItemCollection;
            TotalUnpaidList.ItemsSource = this.UnpaidItemCollection;

            // Card is the default payment type. MetaInfo then allows at most one of card and cash
            // to be on.
            metaInfo.IsCard = true;
        }

        private async void SearchMemberByUnpaid()
        {
            ShowHideLoadingPanel(true);

            await Task.Run(() =>
            {
                // Runs on a thread pool thread, scoped to the logged-in agency and this member
                // with an empty status argument.
                userUnpayList = OrderManager.Instance.FindOrdersByUserIdAndStatus(UserManager.Instance.MemberInfo.agencyId, string.Empty, this.member.userId);
                ShowOrderList(userUnpayList);
                ShowHideLoadingPanel(false);
            });            
        }

        private void ShowOrderList(List<OrderOrderDetailsVO> orders)
        {
            this.synchronizationContext.Post(new SendOrPostCallback(o =>
            {
                // The list is cleared before the null check, so a null or empty result leaves it
                // empty and the totals untouched.
                this.unpaiditems.Clear();

                OrderOrderDetailsViewModel target = null;
                if (orders == null || orders.Count == 0)
                    return;

                foreach (OrderOrderDetailsVO order in orders)
                {
                    target = new OrderOrderDetailsViewModel();
                    target.IsChecked = false;
                    target.SetCheckbox_ClickAction(CheckBox_Checked);

                    target.Order = order;

                    // Only orders with a positive unpaid amount are listed and added to the total.
                    // For one of these orders, totamt and totAddpc must both have values. For
                    // example, unpaid amounts of 3000 and 5000 give a total of 8000 and a rest of
                    // 8000 while nothing is ticked.
                    if (order.unpayTotamt > 0)
                    {
                        target.Order.orderTotamt = target.Order.totamt.Value + target.Order.totAddpc.Value;

                        this.metaInfo.UnpayTotalAmountView += order.unpayTotamt.Value;
                        this.unpaiditems.Add(target);
                    }
                }

                this.metaInfo.PayRestAmountView = this.metaInfo.UnpayTotalAmountView - this.metaInfo.PayScheduleAmountView;
            }), null);
        }

        /// <summary>
        /// Called by a row's checkbox after its IsChecked has changed, adding or removing that
        /// order's unpaid amount. For example, ticking 3000 out of 8000 gives scheduled 3000 and
        /// rest 5000.
        /// </summary>
        public void CheckBox_Checked(OrderOrderDetailsViewModel target)
        {
            if (target.IsChecked.Value)
            {
                this.metaInfo.PayScheduleAmountView += target.Order.unpayTotamt.Value;
            }
            else
            {
                this.metaInfo.PayScheduleAmountView -= target.Order.unpayTotamt.Value;                
            }

            this.metaInfo.PayRestAmountView = this.metaInfo.UnpayTotalAmountView - this.metaInfo.PayScheduleAmountView;
        }

        public async void ShowHideLoadingPanel(bool visible)
        {
            // The task only posts the change, so the panel is updated on the UI thread whichever
            // thread calls this.
            await Task.Run(() =>
            {
                this.synchronizationContext.Post(new SendOrPostCallback(o =>
                {
                    this.LoadingPanel.DeferedVisibility = visible;
                }), null);
            });
        }

        public void ShowHideOrderDetail(object sender, RoutedEventArgs e)
        {
            if (OrederDetailList.Visibility == Visibility.Visible)
            {
                OrederDetailList.Visibility = Visibility.Hidden;
                // Collapses the row to 0 pixels while hidden and restores 200 when shown.
                OrderDetailGrid.Height = new GridLength (0, GridUnitType.Pixel);
            }
            else
            {
                OrederDetailList.Visibility = Visibility.Visible;
                OrderDetailGrid.Height = new GridLength(200, GridUnitType.Pixel);
            }
        }

        /// <summary>
        /// Every row follows the header checkbox, and the scheduled amount becomes either the full
        /// unpaid total or 0. With no rows the scheduled amount is left as it was and only the rest
        /// is recomputed.
        /// </summary>
        public void HeaderCheckBox_Click(object sender, RoutedEventArgs e)
        {
            foreach (OrderOrderDetailsViewModel vo in this.unpaiditems)
            {
                vo.IsChecked = (sender as System.Windows.Controls.CheckBox).IsChecked;

                if ((sender as System.Windows.Controls.CheckBox).IsChecked.Value)
                {
                    this.metaInfo.PayScheduleAmountView = this.metaInfo.UnpayTotalAmountView;

                }
                else
                {
                    this.metaInfo.PayScheduleAmountView = 0;
                }
            }

            this.metaInfo.PayRestAmountView = this.metaInfo.UnpayTotalAmountView - this.metaInfo.PayScheduleAmountView;
        }

        private void UnPaid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection is ignored, so the detail list keeps the last order shown.
            if (TotalUnpaidList.SelectedItem == null)
            {
                return;
            }            

            selectedOrder = (TotalUnpaidList.SelectedItem as OrderOrderDetailsViewModel);
            ShowOrderDetail(selectedOrder);
        }

        /// <summary>
        /// Builds fresh row models per selection, each on its own copy of the detail; its price is
        /// shown as price plus extra charge.
        /// </summary>
        private void ShowOrderDetail(OrderOrderDetailsViewModel selectedOrder)
        {
            List<OrderDetailVO> orderDetails = selectedOrder.Order.orderDetails;

            List<OrderDetailViewModel> tmo = new List<OrderDetailViewModel>();
            foreach (OrderDetailVO vo in orderDetails)
            {
                OrderDetailViewModel elementVO = new OrderDetailViewModel { OrderDetail = vo }.Clone();
                elementVO.IsChecked = false;

                elementVO.OrderDetail.prdPc = elementVO.OrderDetail.prdPc + elementVO.OrderDetail.prdAddpc;
                tmo.Add(elementVO);
            }

            OrederDetailList.Visibility = Visibility.Visible;
            OrderDetailGrid.Height = new GridLength(200, GridUnitType.Pixel);
            // This replaces the source set in the constructor, so after the first selection this
            // list shows the detail lines of the chosen order.
            OrederDetailList.ItemsSource = tmo;
        }

        private void ExitMenuButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RadioChecked(object sender, RoutedEventArgs e)
        {
            // The check guards against this handler running before CashReceipt exists. Card
            // unticks and disables the receipt option, and cash only enables it.
            if (this.CashReceipt != null)
            {
                if (sender == this.Card)
                {
                    this.CashReceipt.IsChecked = false;
                    this.CashReceipt.IsEnabled = false;
                }
                else if (sender == this.Cash)
                {
                    this.CashReceipt.IsEnabled = true;
                }
            }
        }

        private void PayButton_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilt on each press from the rows ticked at that moment. Unticked rows are
            // skipped.
            payUnPaidList = new List<OrderOrderDetailsVO>();

            foreach (OrderOrderDetailsViewModel target in this.unpaiditems)
            {
                OrderOrderDetailsVO order = new OrderOrderDetailsVO();

                if (target.IsChecked==true)
                {
                    order = target.Order;
                    payUnPaidList.Add(order);
                }
            }

            // For cash, the payment dialog only opens when a receipt is requested; otherwise
            // payments are recorded with no result object. Cancelling that dialog records nothing
            // and leaves this window open, as for card.
            if (metaInfo.IsCash)
            {
                if (this.metaInfo.IsReceiptPrint)
                {
                    PaymentPopupForUnpaidPay popup = new PaymentPopupForUnpaidPay(this.metaInfo.PayScheduleAmountView, this.metaInfo.IsCard ? "CARD" : "CASH", this.member);
                    popup.Owner = this;
                    if (popup.ShowDialog() != true)
                    {
                        return;
                    }
                    this.vo = popup.vo;
                }

                DoUnpayPay();
                this.DialogResult = true;
            }
            else
            {
                // For card, the payment dialog is always shown. Only a true result records the
                // payments and closes this window; otherwise nothing is recorded and the window
                // stays open.
                PaymentPopupForUnpaidPay popup = new PaymentPopupForUnpaidPay(this.metaInfo.PayScheduleAmountView, this.metaInfo.IsCard ? "CARD" : "CASH", this.member);
                popup.Owner = this;
                bool? result = popup.ShowDialog();

                if (result == true)
                {
                    this.vo = popup.vo;

                    DoUnpayPay();

                    this.DialogResult = true;
                }
            }
        }

        /// <summary>
        /// Each selected order is paid its full unpaid amount and tagged CARD or CASH from the
        /// current choice, with the same result object for every order.
        /// </summary>
        private void DoUnpayPay()
        {
            foreach (OrderOrderDetailsVO vo in payUnPaidList)
            {
                int payMoney = vo.unpayTotamt.Value;

                vo.purchaseType = this.metaInfo.IsCard ? "CARD" : "CASH";
                PaymentManager.Instance.InsertPaymentInfo(vo, payMoney, 0, true, this.vo, false);
            }
        }

        /// <summary>
        /// Bindable state of the payment panel. IsCard and IsCash exclude each other: setting one
        /// to true clears the other, and setting one to false is ignored while the other is already
        /// false, so once one is on they can never both be off.
        /// </summary>
        public class MetaInfo : ObservableObject
        {
            private bool isCard = false;
            public bool IsCard
            {
                get { return this.isCard; }
                set
                {
                    if (this.IsCash == false && value == false)
                        return;
                    this.isCard = value;
                    if (value == true)
                        this.IsCash = false;
                    RaisePropertyChanged(() => this.IsCard);
                }
            }

            private bool isCash = false;
            public bool IsCash
            {
                get { return this.isCash; }
                set
                {
                    if (this.isCard == false && value == false)
                        return;
                    this.isCash = value;
                    if (value == true)
                        this.IsCard = false;

                    RaisePropertyChanged(() => this.IsCash);
                }
            }

            /// <summary>
            /// The value is stored only while cash is chosen. The change is raised either way, so a
            /// bound control is pushed back to the stored value.
            /// </summary>
            private bool isReceiptPrint = false;
            public bool IsReceiptPrint
            {
                get { return this.isReceiptPrint; }
                set
                {
                    if (this.isCash)
                        this.isReceiptPrint = value;

                    RaisePropertyChanged(() => this.IsReceiptPrint);
                }
            }

            /// <summary>
            /// The amounts are whole ints. Rest is never derived here; callers set it after
            /// changing the total or scheduled amount.
            /// </summary>
            private int unpayTotalAmountView;
            public int UnpayTotalAmountView
            {
                get { return this.unpayTotalAmountView; }
                set
                {
                    this.unpayTotalAmountView = value;
                    this.RaisePropertyChanged(() => this.UnpayTotalAmountView);
                }
            }

            private int payScheduleAmountView;
            public int PayScheduleAmountView 
            { 
                get { return this.payScheduleAmountView; } 
                set
                {
                    this.payScheduleAmountView = value;
                    this.RaisePropertyChanged(() => this.PayScheduleAmountView);
                }
            }

            private int payRestAmountView;
            public int PayRestAmountView 
            {
                get { return this.payRestAmountView; }
                set
                {
                    this.payRestAmountView = value;
                    this.RaisePropertyChanged(() => this.PayRestAmountView);
                }
            }
        }
    }
}
