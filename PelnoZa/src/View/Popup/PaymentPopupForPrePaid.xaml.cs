/*
 * A WPF dialog takes an advance payment of payAmount plus unpayAmount, either by card through a
 * CAT terminal or as cash with an optional cash receipt. The constructor picks the visible grid
 * from payType and CashReceipt. For cash without a receipt, OnSourceInitialized runs the cancel
 * handler at once, which closes the dialog as completed. The card and cash-receipt handlers branch
 * on Settings.Default.CATMaker: "KIS" goes through KISUtil, and any other value builds an
 * FS-separated request for NICEUtil. On approval each handler stores the reply in vo, prints, and
 * sets DialogResult to true, after which Window_Closed records the payment through PaymentManager.
 */
using PelnoZa.Log;
using PelnoZa.Management;
using PelnoZa.Properties;
using PelnoZa.Util;
using PelnoZa.VO;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// 신용카드인내 팝업 클래스
    /// </summary>
    public partial class PaymentPopupForPrePaid : Window
    {
        private static ILogger logger = new Logger(typeof(PaymentPopup));

        /// <summary>
        /// This holds the terminal's result for the card or cash receipt. It stays null when the
        /// window closes without an approval; a cash top-up without a receipt is recorded with
        /// that null.
        /// </summary>
        public CATPaymentResultVO vo;
        private bool CashReceiptCheck = true;

        private MemberVO member;
        private int payAmount;
        private int unpayAmount;
        private bool isUnpayPay;
        /// <summary>
        /// True selects card payment and false selects cash, as the constructor branches show.
        /// </summary>
        private bool payType;
        /// <summary>
        /// For cash payment, this decides whether the cash-receipt grid is shown and whether
        /// cancelling counts as a completed payment.
        /// </summary>
        private bool CashReceipt;

        /// <summary>
        /// Only the non-KIS handlers set this, before sending their request, so that cancelling or
        /// closing calls CommUtil.Cancel even when the request failed.
        /// </summary>
        private bool portOpened;

        PayInfo payInfo = new PayInfo();

        /// <summary>
        /// 상품 출력 정보
        /// </summary>
        public class PrintProductInfo
        {
            public string ctgCode { get; set; }
            public string prdCode { get; set; }
            public string productName { get; set; }
            public int count { get; set; }
            public int amount { get; set; }
        }

        public class PayInfo
        {
            public int payAmount { get; set; }
        }

        #region =====[Constructor - Method]=====
        /// <summary>
        /// 결제 팝업 생성
        /// </summary>
        /// <param name="member">주문 회원</param>
        /// <param name="payAmount">결제금액</param>
        /// <param name="payType">결제수단(카드, 현금)</param>
        /// <param name="CashReceipt">현금결제시 현금영수증 처리여부</param>
        /// <param name="isUnpayPay">미수금 결제 여부</param>
        /// <param name="unpayAmount">미수금액</param>
        public PaymentPopupForPrePaid(MemberVO member, int payAmount, bool payType, bool CashReceipt, bool isUnpayPay,int unpayAmount)
        {
            // This must run before the named XAML controls, such as PayAMountLabel and the grids,
            // are touched.
            InitializeComponent();

            this.isUnpayPay = isUnpayPay;
            this.member = member;
            this.payAmount = payAmount;
            this.unpayAmount = unpayAmount;
            this.payType = payType;
            this.CashReceipt = CashReceipt;

            // The label shows the combined total, for example 50000 + 12000 is shown as "62,000".
            PayAMountLabel.Content = string.Format("{0:#,##0}", payAmount + unpayAmount);

            
            if (payType) //카드결제
            {
                CashGrid.Visibility = Visibility.Hidden;
                CardGrid.Visibility = Visibility.Visible;
            }
            else //현금결제
            {
                // Inside this branch payType is already false, so only CashReceipt decides: with a
                // receipt the cash grid is shown.
                if (!payType & CashReceipt)
                {
                    CashGrid.Visibility = Visibility.Visible;
                    CardGrid.Visibility = Visibility.Hidden;
                }
                else if (!payType)
                {
                    // Cash without a receipt hides both grids, because OnSourceInitialized closes
                    // the window as soon as it has a handle.
                    CashGrid.Visibility = Visibility.Hidden;
                    CardGrid.Visibility = Visibility.Hidden;
                }

            }
        }
        #endregion

        protected override void OnSourceInitialized(EventArgs e)
        {
            // The cancel handler is called with null arguments and takes its cash-without-receipt
            // branch, which sets DialogResult to true. Window_Closed then records the payment with
            // vo still null.
            if (!payType && !CashReceipt)
            {
                PayCancelButton_Click(null, null);
            }
        }
        /// <summary>
        /// 메시지에 개행을 추가
        /// </summary>
        /// <param name="msg">메시지</param>
        /// <param name="newline">개행 여부</param>
        /// <returns>문자열</returns>
        private string getMessage(string msg, int newline)
        {
            string message = msg;

            // The CRLF is appended only when newline is exactly 1, and any other value leaves msg
            // unchanged.
            if (newline == 1)
                message += "\r\n";

            return message;
        }

        /// <summary>
        /// 수신된 byte형 데이터를 string으로 변환
        /// </summary>
        /// <param name="msg">string형으로 변환 할 byte형 변수</param>
        /// <param name="type">string형으로 변환 할 타입 0 = 데이타 1 = ASCII 2 = 16진수 </param>
        /// <param name="newline">개행 여부</param>
        /// <returns>문자열</returns>
        private string getMessage(byte[] msg, int type, int newline)
        {
            string message = "";

            // Type 0 decodes the bytes with code page 949, type 1 maps each byte to one char, and
            // type 2 writes space-separated hex, for example {0x0A, 0xFF} gives "0A FF". Any other
            // type gives an empty string plus the optional newline.
            if (type == 0)
                message += Encoding.GetEncoding(949).GetString(msg);
            else if (type == 1)
            {
                foreach (byte b in msg)
                    message += string.Format("{0}", Convert.ToChar(b));
            }
            else if (type == 2)
            {
                for (int i = 0; i < msg.Length; i++)
                {
                    message += string.Format("{0:X2}", msg[i]);

                    if (i < msg.Length - 1)
                        message += " ";
                }
            }

            if (newline == 1)
                message += "\r\n";

            return message;
        }

        /// <summary>
        /// Prints one copy of the card slip on the shared CommUtil._serialPort, building the whole
        /// slip as one string that is encoded and written in a single call. Any exception is caught
        /// and only shown in a message box, so the payment flow that called it carries on.
        /// </summary>
        private void PrintReceipt(CATPaymentResultVO vo, bool isForCustomer)
        {
            try
            {
                // The port is closed first because SerialPort does not allow PortName to be
                // changed while the port is open. The baud rate then follows the configured
                // terminal maker.
                CommUtil._serialPort.Close();
                CommUtil._serialPort.PortName = "COM" + Settings.Default.CATCOMPort;
                CommUtil._serialPort.BaudRate = Settings.Default.CATMaker == "KIS" ? KISUtil.portSpeed : NICEUtil.portSpeed;
                CommUtil._serialPort.DataBits = 8;
                CommUtil._serialPort.StopBits = System.IO.Ports.StopBits.One;
                CommUtil._serialPort.Open();

                // Starting from null is fine, because concatenating null with a string yields that
                // string.
                String data = null;
                // Printer control sequences are byte arrays from CommUtil, decoded through
                // CommUtil.kor so they can sit inside the text and come back out as the same bytes
                // at the final GetBytes.
                data += CommUtil.kor.GetString(CommUtil.heightX2);
                data += CommUtil.kor.GetString(CommUtil.printStart);

                if (isForCustomer)
                {
                    data += "\n신용승인   (고 객 용)\n";
                }
                else
                {
                    data += "\n신용승인   (가맹점용)\n";
                }
                data += "\n";
                data += string.Format("결재일 : {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));
                data += CommUtil.kor.GetString(CommUtil.normal);
                data += ("\n");
                data += ("==========================================");
                data += ("\n");
                data += CommUtil.kor.GetString(CommUtil.heightX2);
                data += string.Format("성  명 : {0}", member.userNm);
                data += CommUtil.kor.GetString(CommUtil.normal);
                data += ("\n");

                // The second address detail is printed only when it is non-empty.
                if (!string.IsNullOrEmpty(member.adresDetail2))
                {
                    data += string.Format("주      소  : {0} {1} {2}", member.adres, member.adresDetail, member.adresDetail2);
                }
                else
                {
                    data += string.Format("주      소  : {0} {1}", member.adres, member.adresDetail);
                }
                data += ("\n");
                data += ("==========================================");
                data += ("\n");

                data += ("       내용                금액");
                data += ("\n");
                data += ("==========================================");
                data += ("\n");
                data += string.Format("{0}", (" ").PadLeft(6));
                string salesType = "선수금결제";
                // The label's byte count sets the column padding, and the pad is added twice. For
                // example, a 10-byte label gives two 4-space pads. If a label exceeded 14 bytes,
                // PadLeft would throw ArgumentOutOfRangeException and land in the catch.
                int length = Encoding.Default.GetByteCount(salesType);
                data += salesType;
                data += string.Format("{0}", (" ").PadLeft(14 - length));
                data += string.Format("{0}", (" ").PadLeft(14 - length));
                // The amount is right-aligned to 8 characters, for example 50000 becomes "50,000"
                // with two leading spaces.
                data += string.Format("{0:#,##0}", payAmount).PadLeft(8);
                data += ("\n");

                // The unpaid-balance line is printed only for an unpaid payment and is
                // right-aligned to 9 characters.
                if(isUnpayPay)
                {
                    data += string.Format("{0}", (" ").PadLeft(6));
                    salesType = "미수금결제";
                    length = Encoding.Default.GetByteCount(salesType);
                    data += salesType;
                    data += string.Format("{0}", (" ").PadLeft(14 - length));
                    data += string.Format("{0}", (" ").PadLeft(14 - length));
                    data += string.Format("{0:#,##0}", unpayAmount).PadLeft(9);
                    data += ("\n");
                }
                
                data += ("------------------------------------------");
                data += ("\n");
                data += CommUtil.kor.GetString(CommUtil.heightX2);
                data += string.Format("접수금액 :");
                // Both the received amount and the paid amount print the same total of payAmount +
                // unpayAmount.
                data += string.Format("{0:#,##0}", (payAmount + unpayAmount)).PadLeft(9);
                data += ("\n");
                // This local string hides the bool payType field for the rest of the method.
                string payType = "카드 결제 ";
                data += string.Format("결제금액 :");
                data += string.Format("{0:#,##0}", (payAmount + unpayAmount)).PadLeft(9);
                data += (" ").PadLeft(3);
                data += string.Format("결제방법 :{0}", payType);
                data += "\n";
                data += CommUtil.kor.GetString(CommUtil.normal);
                data += ("------------------------------------------");
                data += ("\n");
                data += Settings.Default.Notice;
                data += ("\n");
                data += ("------------------------------------------");
                data += ("\n");
                data += ("\n");
                data += ("\n");
                data += CommUtil.kor.GetString(CommUtil.printEnd);
                data += ("\n");

                // The whole text, including the decoded control sequences, is encoded with
                // CommUtil.kor before the write.
                byte[] b = CommUtil.kor.GetBytes(data);
                CommUtil._serialPort.Write(b, 0, b.Length);

                CommUtil._serialPort.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n" + "영수증을 인쇄할 수 없습니다.", "오류", MessageBoxButton.OK);
            }
        }

        #region [이벤트]
        /// <summary>
        /// 카드 결제 버튼 이벤트
        /// </summary>
        /// <param name="sender">인증 시도 버튼</param>
        /// <param name="e">마우스 이벤트</param>
        private void PayButton_Click(object sender, RoutedEventArgs e)
        {
            // Card payment is sent to the terminal for the full total of payAmount + unpayAmount.
            if (Settings.Default.CATMaker == "KIS")
            {
                int length = 0;
                byte[] dataSend = new byte[4096];
                // MakeSendData fills dataSend and returns the number of bytes to send.
                length = KISUtil.MakeSendData("D1", "00", payAmount + unpayAmount, length, dataSend);
                byte[] dataRecv = new byte[4096];

                // For KIS a return of 0 means the exchange succeeded, whereas the NICE branch
                // checks for 1.
                if (KISUtil.CAT_Approval2(Settings.Default.CATCOMPort, KISUtil.portSpeed, dataSend, length, dataRecv) == 0)
                {
                    vo = CommUtil.PrintCardReadData(dataRecv);

                    // "A" in rejectCode marks approval. CommUtil.Cancel runs before each print,
                    // with a 1000 ms pause between the customer copy and the merchant copy.
                    if (vo.rejectCode == "A")
                    {
                        CommUtil.Cancel();
                        
                        PrintReceipt(vo, true);

                        CommUtil.Cancel();
                        System.Threading.Thread.Sleep(1000);

                        PrintReceipt(vo, false);

                        // Setting DialogResult closes the window, which triggers Window_Closed and
                        // the payment record.
                        this.DialogResult = true;
                    }
                    else
                    {
                        // On a rejection the window stays open, so the user can try again or
                        // cancel.
                        MessageBox.Show(vo.cancelMsg1 + " " + vo.cancelMsg2);
                    }
                }
                else
                {
                    MessageBox.Show("결제가 실패했습니다. 다시 진행 해 보세요.");
                }
            }
            else
            {
                char FS = (char)0x1C;
                portOpened = true;
                // Fields are joined with the FS character and the amount is written in plain
                // digits. For example, a total of 62000 gives "D1", three FS, "00", three FS,
                // "62000", then five FS.
                string data = "D1" + FS + FS + FS + "00" + FS + FS + FS + (payAmount + unpayAmount) + FS + FS + FS + FS + FS;
                // Every character in the request is ASCII, so each one becomes one byte.
                byte[] reqData = Encoding.GetEncoding(1252).GetBytes(data);
                byte[] result = new byte[1024];

                if (NICEUtil.ReqToCat(Settings.Default.CATCOMPort, NICEUtil.portSpeed, reqData, result) == 1)
                {
                    // The byte at index 4 of the reply marks approval with 'A', and the reply is
                    // parsed into vo in both outcomes.
                    if (result[4] == (byte)'A')
                    {
                        vo = CommUtil.PrintCardReadData(result);

                        CommUtil.Cancel();

                        PrintReceipt(vo, true);

                        CommUtil.Cancel();
                        System.Threading.Thread.Sleep(1000);

                        PrintReceipt(vo, false);

                        this.DialogResult = true;
                    }
                    else
                    {
                        vo = CommUtil.PrintCardReadData(result);
                        MessageBox.Show(vo.cancelMsg1 + " " + vo.cancelMsg2);
                    }
                }
                else
                {
                    MessageBox.Show("결제가 실패했습니다. 다시 진행 해 보세요.");
                }
            }
        }

        /// <summary>
        /// 결제 취소 버튼 이벤트
        /// </summary>
        /// <param name="sender">결제 취소 버튼</param>
        /// <param name="e">마우스 이벤트</param>
        private void PayCancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (portOpened)
            {
                CommUtil.Cancel();
            }

            // The order of the checks matters: CashReceipt is tested first, so cancelling a
            // cash-receipt payment returns false. Only cash without a receipt returns true, so
            // that it is recorded.
            if (CashReceipt)
            {
                CashReceiptCheck = false;
                this.DialogResult = false;
            }
            else if (!payType && !CashReceipt)
            {
                this.DialogResult = true;
            }
            else if (payType)
            {
                this.DialogResult = false;
            }
        }
        #endregion

        /// <summary>
        /// Only a close with the payment done (DialogResult true) records it through
        /// InsertPaymentInfo; cancels and failed approvals record nothing. The isPrePaid flag is
        /// always true, and only payAmount is passed, without unpayAmount.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // The terminal is released here too, because the window can also close through its own
            // close button.
            if (portOpened)
            {
                CommUtil.Cancel();
            }

            if (DialogResult == true)
                PaymentManager.Instance.InsertPaymentInfo(member, payType, payAmount, true, vo);
        }


        /// <summary>
        /// 현금영수증 발행
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintCashReceiptButton_Click(object sender, RoutedEventArgs e)
        {
            if (Settings.Default.CATMaker == "KIS")
            {
                int length = 0;
                byte[] dataSend = new byte[4096];
                // For KIS, a selected CashReceiptType tag of "02" is sent as "01", and any other
                // tag is sent as "00". An item must be selected, because the as-cast on a null
                // SelectedItem gives null.
                length = KISUtil.MakeSendData("CC", (CashReceiptType.SelectedItem as ComboBoxItem).Tag.ToString() == "02" ? "01" : "00", payAmount + unpayAmount, length, dataSend);
                byte[] dataRecv = new byte[4096];

                if (KISUtil.CAT_Approval2(Settings.Default.CATCOMPort, KISUtil.portSpeed, dataSend, length, dataRecv) == 0)
                {
                    vo = CommUtil.PrintCashReadData(dataRecv);

                    if (vo.rejectCode == "A")
                    {
                        // A single cash receipt is printed, unlike the two copies printed for
                        // card.
                        CommUtil.PrintCashReceipt(vo);

                        this.DialogResult = true;
                    }
                    else
                    {
                        MessageBox.Show(vo.cancelMsg1 + " " + vo.cancelMsg2);
                    }
                }
            }
            else
            {
                char FS = (char)0x1C;
                portOpened = true;
                // The NICE request sends the selected tag unchanged, followed by the total amount.
                string data = "D3" + FS + (CashReceiptType.SelectedItem as ComboBoxItem).Tag + FS + FS + FS + FS + FS + (payAmount + unpayAmount) + FS + FS + FS;
                byte[] reqData = Encoding.GetEncoding(1252).GetBytes(data);
                byte[] result = new byte[1024];

                int res = NICEUtil.ReqToCat(Settings.Default.CATCOMPort, NICEUtil.portSpeed, reqData, result);
                // CommUtil.Cancel runs straight after the request, before the result is examined,
                // so the terminal is released whatever the outcome.
                CommUtil.Cancel();
                if (res == 1)
                {
                    // As in the card branch, 'A' at index 4 marks approval, and on a rejection the
                    // window stays open with the terminal's messages shown.
                    if (result[4] == (byte)'A')
                    {
                        vo = CommUtil.PrintCashReadData(result);
                        CommUtil.PrintCashReceipt(vo);

                        this.DialogResult = true;
                    }
                    else
                    {
                        vo = CommUtil.PrintCashReadData(result);
                        MessageBox.Show(vo.cancelMsg1 + " " + vo.cancelMsg2);
                    }
                }
            }


        }
    }
}
