/*
 * Settles all of a member's outstanding order balances at once and can add an extra amount as a
 * new paid order. The constructor loads the member's unpaid orders for the logged-in user's agency
 * and sums their remaining balances into a MetaInfo object. That object is bound to the content
 * grid, where the card or cash choice, the receipt flag and the extra amount are edited. Pay
 * either records directly or first shows a payment dialog. DoUnpayPay then records one payment per
 * loaded order, plus the extra order.
 */
using System.Collections.Generic;
using System.Windows;
using GalaSoft.MvvmLight;
using log4net;
using System.Windows.Controls;
using PelnoZa.VO;
using PelnoZa.Management;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Interaction logic for UnpayPaymentPopup.xaml
    /// </summary>
    public partial class UnpayPaymentPopup : Window
    {
        /// <summary>
        /// Bindable window state: each setter raises a change notification so the bound controls
        /// refresh.
        /// </summary>
        public class MetaInfo : ObservableObject
        {
            private bool isCard;
            public bool IsCard
            {
                get { return isCard; }
                set 
                {
                    // Refuses to clear the card flag while cash is also off, so once a method is
                    // chosen one of the two stays selected. Both flags start false.
                    if (!IsCash && !value)
                        return;

                    // isCard is set before IsCash is cleared. The IsCash setter's guard reads
                    // isCard, and while isCard is still false that guard would ignore the clear.
                    isCard = value;
                    if (value)
                        IsCash = false;

                    RaisePropertyChanged(() => IsCard);
                }
            }
            private bool isCash;
            public bool IsCash
            {
                get { return isCash; }
                set 
                {
                    if (!isCard && !value)
                        return;

                    isCash = value;
                    if(value)
                        IsCard = false;
                    RaisePropertyChanged(() => IsCash);
                }
            }
            private bool isReceiptPrint;
            public bool IsReceiptPrint
            {
                get { return isReceiptPrint; }
                set 
                {
                    // Outside cash mode the change is dropped but still notified, so a bound
                    // checkbox snaps back to the stored value. Switching to card leaves the stored
                    // flag as it was.
                    if(isCash)
                        isReceiptPrint = value;
                    RaisePropertyChanged(() => IsReceiptPrint);
                }
            }
            private int unpayTotalAmount;
            public int UnpayTotalAmount
            {
                get { return unpayTotalAmount; }
                set 
                {
                    unpayTotalAmount = value;
                    RaisePropertyChanged(() => UnpayTotalAmount);
                }
            }
            private int extraUnpayTotalAmount;
            public int ExtraUnpayTotalAmount
            {
                get { return extraUnpayTotalAmount; }
                set
                {
                    extraUnpayTotalAmount = value;
                    // Only this setter recomputes the pay total, so UnpayTotalAmount must be set
                    // first. Example: unpaid 30000 plus extra 5000 gives 35000.
                    PayUnpayTotalAmount = unpayTotalAmount + extraUnpayTotalAmount;
                    RaisePropertyChanged(() => ExtraUnpayTotalAmount);
                }
            }
            private int payUnpayTotalAmount;
            public int PayUnpayTotalAmount
            {
                get { return payUnpayTotalAmount; }
                set 
                {
                    payUnpayTotalAmount = value;
                    RaisePropertyChanged(() => PayUnpayTotalAmount);
                }
            }
        }

        private List<MemberUnpayOrderVO> userUnpayList;
        private MemberVO member;

        MetaInfo metaInfo = new MetaInfo();

        public UnpayPaymentPopup(MemberVO member)
        {
            InitializeComponent();

            this.member = member;
            userUnpayList = OrderManager.Instance.GetUserTotalMissAmount(UserManager.Instance.MemberInfo.agencyId, member.userId);

            int totalUserUnpayAmount = 0;

            foreach (var unpay in userUnpayList)
                totalUserUnpayAmount += (unpay.productPrice + unpay.addPrice - unpay.payPrice - unpay.usePoint);

            metaInfo.UnpayTotalAmount = totalUserUnpayAmount;
            // Setting the extra amount after the unpaid total is what fills PayUnpayTotalAmount.
            // An empty list gives 0.
            metaInfo.ExtraUnpayTotalAmount = 0;

            ContentGrid.DataContext = metaInfo;
        }


        /// <summary>
        /// 확인버튼을 클릭한 경우. 
        /// </summary>
        private void PayButton_Click(object sender, RoutedEventArgs e)
        {
            // For cash the payment popup is shown only when a receipt is wanted, and cancelling it
            // records nothing. Card records only when the popup returns true.
            if (metaInfo.IsCash)
            {
                if (metaInfo.IsReceiptPrint)
                {
                    // In this branch IsCard is false, so the type passed here is always CASH.
                    PaymentPopupForUnpaidPay popup = new PaymentPopupForUnpaidPay(metaInfo.PayUnpayTotalAmount, metaInfo.IsCard ? "CARD" : "CASH", member);
                    popup.Owner = this;
                    if (popup.ShowDialog() != true)
                    {
                        return;
                    }
                }

                DoUnpayPay();
                DialogResult = true;
                return;
            }

            // Only a true dialog result records payments. Otherwise this window stays open.
            PaymentPopupForUnpaidPay carpopup = new PaymentPopupForUnpaidPay(metaInfo.PayUnpayTotalAmount, metaInfo.IsCard ? "CARD" : "CASH", member);
            carpopup.Owner = this;
            var result = carpopup.ShowDialog();

            if (result == true)
            {
                DoUnpayPay();
                DialogResult = true;
            }
        }
        /// <summary>
        /// 닫기버튼을 클릭한 경우. 
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void DoUnpayPay()
        {
            foreach (var unpay in userUnpayList)
            {
                OrderOrderDetailsVO paymentForOrder = new OrderOrderDetailsVO();
                // Each payment is tied to its existing order by serial number and covers that
                // order's full remaining balance.
                paymentForOrder.sn = unpay.orderSn;
                paymentForOrder.userId = unpay.userId;
                paymentForOrder.agencyId = unpay.agencyId;
                paymentForOrder.purchaseType = metaInfo.IsCard ? "CARD" : "CASH";

                int paymentPrice = unpay.productPrice + unpay.addPrice - unpay.payPrice - unpay.usePoint;
                
                PaymentManager.Instance.InsertPaymentInfo(paymentForOrder, paymentPrice, 0, true, null);
            }

            // A zero or negative extra amount creates no order.
            if (metaInfo.ExtraUnpayTotalAmount > 0)
            {
                OrderOrderDetailsVO Inserted;
                int sysOrderSn = 0;
                OrderOrderDetailsVO inputOrder = new OrderOrderDetailsVO();
                inputOrder.agencyId = UserManager.Instance.MemberInfo.agencyId;
                inputOrder.userId = member.userId;
                inputOrder.member = member;
                inputOrder.purchaseType = metaInfo.IsCard ? "CARD" : "CASH";
                inputOrder.totamt = metaInfo.ExtraUnpayTotalAmount;
                // The extra amount becomes a new order with this status. Its payment is recorded
                // only if AddOrder reports success, against the order AddOrder returns.
                inputOrder.orderSttus = "DELIVERTYDONE";
                
                if (OrderManager.Instance.AddOrder(inputOrder, out Inserted, out sysOrderSn))
                    PaymentManager.Instance.InsertPaymentInfo(Inserted, metaInfo.ExtraUnpayTotalAmount, 0, true, null);
            }
        }
    }
}
