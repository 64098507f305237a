/*
 * Dialog that tops up a member's prepaid balance and can settle the member's outstanding unpaid
 * orders in the same payment. The constructor binds the member to the grid and starts a background
 * order lookup. The results are filtered on the UI thread, through the captured synchronization
 * context, down to orders with an unpaid total above zero. As the amount is typed, Text_Converter
 * reformats it and recomputes the projected balance. PrePaidPay_Click splits the amount into
 * prepaid and unpaid portions, runs the payment dialog, and on success records each unpaid order
 * before closing with a true result.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelnoZa.Management;
using PelnoZa.View.ViewModel;
using PelnoZa.VO;
using System.Threading;
using System.Threading.Tasks;

namespace PelnoZa.View.Popup

{
    public partial class SetPrePaidPopup : Window
    {
        private MemberVO member = new MemberVO();
        private MemberViewModel target = new MemberViewModel();
        private CATPaymentResultVO vo;
        private List<OrderOrderDetailsVO> userUnpayList;
        /// <summary>
        /// Stays null until the lookup's posted delegate runs, and also stays null when the member
        /// has no orders; PrePaidPay_Click refuses payment while it is null and unPaid is above
        /// zero.
        /// </summary>
        private List<OrderOrderDetailsVO> payUnPaidList;
        /// <summary>
        /// Captured in the constructor on the UI thread so that worker-thread code can post control
        /// and list updates back to it.
        /// </summary>
        private readonly SynchronizationContext synchronizationContext;
        /// <summary>
        /// These three are filled by PrePaidPay_Click and handed to the payment dialog; isUnPaid
        /// also decides whether DoUnpayPay runs afterwards.
        /// </summary>
        private bool isUnPaid;
        private int payPrePaid;
        private int payUnPaid;

        public SetPrePaidPopup(MemberViewModel target)
        {
            InitializeComponent();
            this.synchronizationContext = SynchronizationContext.Current;
            this.target = target;
            this.member = target.Member;
            MasterGrid.DataContext = this.member;
            // async void, so the constructor returns before the orders are loaded.
            SearchMemberByUnpaid();
        }

        private async void SearchMemberByUnpaid()
        {
            this.ShowHideLoadingPanel(true);

            await Task.Run(() =>
            {
                // Runs on a worker thread; the loading panel is hidden from here because
                // ShowHideLoadingPanel posts to the UI context itself.
                this.userUnpayList = OrderManager.Instance.FindOrdersByUserIdAndStatus(UserManager.Instance.MemberInfo.agencyId, "", member.userId);
                this.SetUnPaidOrderList(this.userUnpayList);
                this.ShowHideLoadingPanel(false);
            });
        }

        private void SetUnPaidOrderList(List<OrderOrderDetailsVO> orders)
        {
            // Post queues the work, so payUnPaidList is assigned some time after this method
            // returns.
            this.synchronizationContext.Post(
                 delegate
                 {
                     // Null or empty results return early, leaving payUnPaidList null.
                     if (orders == null || orders.Count == 0)
                     {
                         return;
                     }

                     this.payUnPaidList = new List<OrderOrderDetailsVO>();

                     foreach (OrderOrderDetailsVO vo in orders)
                     {
                         if (vo.unpayTotamt > 0)
                         {
                             this.payUnPaidList.Add(vo);
                         }
                     }
                 }
                 , null);
        }

        private void RadioChecked(object sender, RoutedEventArgs e)
        {
            // The null check covers Checked events raised while the XAML is still loading, before
            // CashReceipt is assigned.
            if (this.CashReceipt != null)
            {
                if (sender == this.Card)
                {
                    this.CashReceipt.IsChecked = false;
                    this.CashReceipt.IsEnabled = false;
                }
                else if (sender == this.Cash)
                {
                    // Cash only re-enables the receipt option; it does not re-check it.
                    this.CashReceipt.IsEnabled = true;
                }
            }
        }

        private void Only_Number(object sender, TextCompositionEventArgs e)
        {
            string text = e.Text;

            for (int i = 0; i < text.Length; i++)
            {
                char textValue = text[i];

                // e.Text is compared as a whole, so a single "," is accepted while "1a" or "1," is
                // blocked at its first non-digit.
                if (e.Text != "," && !Char.IsDigit(textValue))
                {
                    e.Handled = true;
                    return;
                }
            }
        }

        private void Text_Converter(object sender, TextChangedEventArgs e)
        {
            int parsedMoney;
            if (!string.IsNullOrWhiteSpace(SetMoney.Text))
            {
                // Text that does not parse, or any amount at or below 0 or at or above
                // 100,000,000, is cleared. Setting Text raises this handler again.
                if (SetMoney.Text.Equals(",") || !int.TryParse(SetMoney.Text.Replace(",", ""), out parsedMoney) || parsedMoney <= 0 || parsedMoney >= 100000000)
                {
                    SetMoney.Text = "";
                    member.afterPrePaid = member.prePaid - member.unPaid;
                }
            }

            // Amounts above 999 get thousands separators, e.g. "12345" becomes "12,345"; the caret
            // is moved to the end so typing continues after the last digit.
            if (!string.IsNullOrWhiteSpace(SetMoney.Text) && int.Parse(SetMoney.Text.Replace(",", "")) > 999)
            {
                SetMoney.Text = string.Format("{0:#,##0}", int.Parse(SetMoney.Text.Replace(",", "")));
                SetMoney.SelectionStart = SetMoney.Text.Length;
                SetMoney.Focus();
            }

            if (!string.IsNullOrWhiteSpace(SetMoney.Text))
            {
                // Projected balance, e.g. prePaid 5,000 plus typed 20,000 minus unPaid 3,000 gives
                // 22,000.
                member.afterPrePaid = member.prePaid + int.Parse(SetMoney.Text.Replace(",", "")) - member.unPaid;
            }

            if (string.IsNullOrWhiteSpace(SetMoney.Text))
            {
                member.afterPrePaid = member.prePaid - member.unPaid;
            }
        }

        private void PrePaidPay_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(SetMoney.Text))
            {
                // The amount must strictly exceed unPaid; with unPaid 3,000, an amount of exactly
                // 3,000 is rejected.
                if (int.Parse(SetMoney.Text.Replace(",", "")) - member.unPaid <= 0)
                {
                    MessageBox.Show("미수금 보다 충전하는 금액이 많아야합니다.");
                    return;
                }

                // If the projected balance is not positive, the click does nothing.
                if (member.afterPrePaid > 0)
                {
                    if (member.unPaid > 0)
                    {
                        if (this.payUnPaidList == null)
                        {
                            MessageBox.Show("미수금 내역을 불러오는 중입니다. 잠시 후 다시 시도하세요.");
                            return;
                        }

                        this.isUnPaid = true;
                        // The unpaid part is carved out of the amount, e.g. 10,000 with unPaid
                        // 3,000 yields payPrePaid 7,000 and payUnPaid 3,000.
                        this.payPrePaid = int.Parse(SetMoney.Text.Replace(",", "")) - member.unPaid;
                        this.payUnPaid = member.unPaid;
                    }
                    else
                    {
                        this.isUnPaid = false;
                        this.payPrePaid = int.Parse(SetMoney.Text.Replace(",", ""));
                        this.payUnPaid = 0;
                    }

                    PaymentPopupForPrePaid PaymentStatusPopup = new PaymentPopupForPrePaid(this.member, this.payPrePaid, this.Card.IsChecked.Value, this.CashReceipt.IsChecked.Value, this.isUnPaid, this.payUnPaid);
                    PaymentStatusPopup.Owner = Window.GetWindow(this);
                    if (PaymentStatusPopup.ShowDialog() == true)
                    {
                        // The payment result must be stored before DoUnpayPay, which passes it
                        // with each order.
                        this.vo = PaymentStatusPopup.vo;

                        if (this.isUnPaid)
                        {
                            this.DoUnpayPay();
                        }

                        this.DialogResult = true;
                    }
                }
            }
            else
            {
                MessageBox.Show("금액을 입력하세요.");
            }
        }

        private void ExitMenuButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Records one payment per unpaid order for its full unpaid total, tagged CARD or CASH from
        /// the radio buttons. The list was filtered to unpayTotamt &gt; 0, so .Value has a value
        /// here.
        /// </summary>
        private void DoUnpayPay()
        {
            foreach (OrderOrderDetailsVO o in this.payUnPaidList)
            {
                int unpayTotamt = o.unpayTotamt.Value;
                o.purchaseType = this.Card.IsChecked.Value ? "CARD" : "CASH";
                PaymentManager.Instance.InsertPaymentInfo(o, unpayTotamt, 0, true, this.vo, false);
            }
        }

        /// <summary>
        /// Safe to call from any thread, because the visibility change is always posted to the
        /// captured UI context.
        /// </summary>
        public async void ShowHideLoadingPanel(bool visible)
        {
            await Task.Run(() =>
            {
                this.synchronizationContext.Post(delegate
                {
                    this.LoadingPanel.DeferedVisibility = visible;

                }, null);
            });
        }
    }
}
