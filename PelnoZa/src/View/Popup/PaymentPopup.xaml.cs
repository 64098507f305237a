/*
 * Runs a payment dialog for one order. It talks to a card terminal through KISUtil when the
 * CATMaker setting is "KIS" and through NICEUtil otherwise, then records the payment and prints
 * receipts. The constructor stores the amounts and shows the card or cash panel. Pay sends the
 * approval request; on approval of a CARD order it records the prepaid and main payments, reads
 * the order's point logs, and prints customer and merchant copies through PrintReceipt over the
 * shared CommUtil serial port. The cash-receipt button sends its own request and prints through
 * CommUtil. Closing the window runs Release, which records CASH orders.
 */
using log4net;
using System;
using System.IO.Ports;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using PelnoZa.Log;
using PelnoZa.Management;
using PelnoZa.Properties;
using PelnoZa.Util;
using PelnoZa.VO;
using System.Collections.Generic;

namespace PelnoZa.View.Popup
{
    public partial class PaymentPopup : Window
    {
        private static ILogger logger = new Logger(typeof(PaymentPopup));

        public class PrintProductInfo
        {
            public string ctgCode { get; set; }
            public string prdCode { get; set; }
            public string productName { get; set; }
            public int count { get; set; }
            public int amount { get; set; }
        }

        /// <summary>
        /// Holds the reply parsed by the last Pay or cash-receipt request. Release passes it to the
        /// payment record on close, so it is still null there when no reply was parsed.
        /// </summary>
        public CATPaymentResultVO vo;
        private OrderOrderDetailsVO order;
        private int point = 0;
        private int usePoint = 0;
        /// <summary>
        /// Holds the payAmount argument minus unpayPayAmount. Every amount sent to the terminal or
        /// printed as a total adds unpayPayAmount back only when isUnpayPay is true.
        /// </summary>
        private int payAmount = 0;
        /// <summary>
        /// Printed unchanged as the remaining balance line of the receipt.
        /// </summary>
        private int unpayAmount = 0;
        private bool isUnpayPay = false;
        private int unpayPayAmount = 0;
        private int prepayAmount = 0;
        private bool isDutyFree = false;
        /// <summary>
        /// Set only on the NICEUtil request paths. It gates the Cancel call when the dialog is
        /// cancelled and the cash payment record in Release.
        /// </summary>
        private bool portOpened = false;

        /// <summary>
        /// Example: payAmount 30000 with unpayPayAmount 5000 stores 25000 in this.payAmount, while
        /// the label still shows "30,000". The label adds unpayPayAmount back whatever isUnpayPay
        /// is.
        /// </summary>
        public PaymentPopup(OrderOrderDetailsVO order, int payAmount, int unpayAmount,
            int point, int usePoint, bool isUnpayPay, int unpayPayAmount, int prepayAmount = 0)
        {
            InitializeComponent();
            this.isUnpayPay = isUnpayPay;
            this.unpayPayAmount = unpayPayAmount;
            this.order = order;
            this.point = point;
            this.payAmount = payAmount - unpayPayAmount;
            this.unpayAmount = unpayAmount;
            this.usePoint = usePoint;
            this.prepayAmount = prepayAmount;

            PayAMountLabel.Content = string.Format("{0:#,##0}", this.payAmount + this.unpayPayAmount);
            PayInfoPanel.DataContext = order;

            // A purchaseType other than "CARD" or "CASH" leaves both grids as the XAML sets them.
            if (order.purchaseType == "CARD")
            {
                CashGrid.Visibility = Visibility.Hidden;
                CardGrid.Visibility = Visibility.Visible;
            }
            else if (order.purchaseType == "CASH")
            {
                CashGrid.Visibility = Visibility.Visible;
                CardGrid.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Appends CRLF only when newline is exactly 1; any other value returns msg unchanged.
        /// </summary>
        private string getMessage(string msg, int newline)
        {
            string receiptMsg = msg;
            if (newline == 1)
            {
                receiptMsg += "\r\n";
            }
            return receiptMsg;
        }
        /// <summary>
        /// Type 0 decodes with the system default code page. Type 1 maps each byte to the char of
        /// the same value. Type 2 writes space-separated hex pairs, so {0x0A, 0xFF} gives "0A FF".
        /// Any other type yields an empty string before the optional CRLF.
        /// </summary>
        private string getMessage(byte[] msg, int type, int newline)
        {
            string receiptMsg = "";
            if (type == 0)
            {
                receiptMsg += System.Text.Encoding.Default.GetString(msg);
            }
            else if (type == 1)
            {
                // Iterating a byte array with a char loop variable converts each byte to the char
                // with the same numeric value.
                foreach (char msg2 in msg)
                {
                    receiptMsg += String.Format("{0}", Convert.ToChar(msg2));
                }
            }
            else if (type == 2)
            {
                for (int i = 0; i < msg.Length; i++)
                {
                    receiptMsg += String.Format("{0:X2}", msg[i]);

                    if (i < (msg.Length - 1))
                    {
                        receiptMsg += " ";
                    }
                }
            }
            if (newline == 1)
            {
                receiptMsg += "\r\n";
            }
            return receiptMsg;
        }


        /// <summary>
        /// Reopens the shared serial port with the configured COM number and the vendor's speed. It
        /// builds the whole receipt as one string, mixing CommUtil control sequences decoded
        /// through CommUtil.kor, then encodes it back with the same encoding and writes it in a
        /// single call. Any exception, including a port failure, shows a message, and that copy is
        /// not printed.
        /// </summary>
        private void PrintReceipt(CATPaymentResultVO vo, List<PointLogVO> points, bool isForCustomer)
        {
            try
            {
                // The port must be closed before PortName is changed, because SerialPort rejects a
                // port-name change while open. Closing an already closed port does nothing.
                CommUtil._serialPort.Close();
                CommUtil._serialPort.PortName = "COM" + Settings.Default.CATCOMPort;
                CommUtil._serialPort.BaudRate = (Settings.Default.CATMaker == "KIS" ? KISUtil.portSpeed : NICEUtil.portSpeed);
                CommUtil._serialPort.DataBits = 8;
                CommUtil._serialPort.StopBits = StopBits.One;
                CommUtil._serialPort.Open();


                // Starting from null still works, because C# string concatenation treats null as
                // empty.
                string receiptMsg = null;
                receiptMsg += CommUtil.kor.GetString(CommUtil.heightX2);
                receiptMsg += CommUtil.kor.GetString(CommUtil.printStart);

                // The same layout serves both copies; only this header line differs, customer copy
                // versus merchant copy.
                if (isForCustomer)
                {
                    receiptMsg += "\n신용승인   (고 객 용)\n";
                }
                else
                {
                    receiptMsg += "\n신용승인   (가맹점용)\n";
                }
                receiptMsg += CommUtil.kor.GetString(CommUtil.normal);
                receiptMsg += "==========================================\n";


                receiptMsg += CommUtil.kor.GetString(CommUtil.heightX2);
                // The name prints in double height, and the trailing space after the newline
                // starts the address line with one column of indent.
                receiptMsg += string.Format(" 성 명 : {0}\n ", order.member.userNm);
                receiptMsg += CommUtil.kor.GetString(CommUtil.normal);

                // adresDetail2 is added to the address only when it is non-empty.
                if (!string.IsNullOrEmpty(order.member.adresDetail2))
                {
                    receiptMsg = receiptMsg + string.Format("주      소 : {0} {1} {2}\n", order.member.adres, order.member.adresDetail, order.member.adresDetail2);
                }
                else
                {
                    receiptMsg = receiptMsg + string.Format("주      소 : {0} {1}\n", order.member.adres, order.member.adresDetail);
                }
                receiptMsg += "==========================================\n";
                receiptMsg += "택번호     세탁물 품목      비고      금액\n";
                receiptMsg += "==========================================\n";

                foreach (var product in order.orderDetails)
                {
                    // A tag id splits into thousands and remainder, so 12345 prints "12-345". The
                    // remainder is not zero-padded, so 12005 prints "12-5".
                    int tagid = product.tagId;
                    int csNo = tagid / 1000;
                    int tagNo = tagid % 1000;
                    receiptMsg += string.Format("{0}-{1}", csNo, tagNo);
                    receiptMsg += " ";


                    // The product name is cut into 6-character chunks; a 15-character name gives
                    // chunks of 6, 6 and 3. Only the first chunk goes on the item's main line.
                    string remainName = product.prdNm;
                    List<string> lineNames = new List<string>();
                    while (remainName.Length > 6)
                    {
                        lineNames.Add(remainName.Substring(0, 6));
                        remainName = remainName.Substring(6, remainName.Length - 6);
                    }
                    lineNames.Add(remainName);

                    // Padding is measured in bytes of CommUtil.kor, so characters that encode to
                    // more bytes use up more of the 14-column field. A chunk of 10 bytes is
                    // followed by 4 spaces.
                    int kor = CommUtil.kor.GetByteCount(lineNames[0]);
                    receiptMsg += lineNames[0];
                    receiptMsg += string.Format("{0}", " ".PadLeft(14 - kor));

                    // From here on kor stays 0, so each later " ".PadLeft(14 - kor) adds 14
                    // spaces.
                    kor = 0;
                    List<string> repairNames = new List<string>();
                    // storeMemo is split into the same 6-character chunks; the first goes on the
                    // main line and later ones sit beside the name chunk with the same index.
                    if (!string.IsNullOrEmpty(product.storeMemo))
                    {
                        remainName = product.storeMemo;
                        while (!string.IsNullOrEmpty(remainName) && remainName.Length > 6)
                        {
                            repairNames.Add(remainName.Substring(0, 6));
                            remainName = remainName.Substring(6, remainName.Length - 6);
                        }
                        repairNames.Add(remainName);
                        receiptMsg += repairNames[0];
                    }

                    receiptMsg += string.Format("{0}", " ".PadLeft(14 - kor));
                    // The price column excludes the repair and quick-clean amounts, which print on
                    // their own lines. prdPc 15000 with repair 3000 and quick clean 2000 prints "
                    // 10,000" in 8 columns.
                    receiptMsg += string.Format("{0:#,##0}", (product.prdPc - product.repairAmount - product.quickCleanAmount)).PadLeft(8);
                    // Continuation lines start with a 6-space indent. Memo chunks past the last
                    // name chunk are not printed.
                    for (int i = 1; i < lineNames.Count; i++)
                    {
                        receiptMsg += string.Format("{0}", " ".PadLeft(6));
                        receiptMsg += lineNames[i];
                        receiptMsg += string.Format("{0}", " ".PadLeft(14 - kor));
                        if (repairNames.Count > i)
                        {
                            receiptMsg += repairNames[i];
                            receiptMsg += string.Format("{0}", " ".PadLeft(14 - kor));
                        }
                    }
                    // 수선
                    if (!string.IsNullOrWhiteSpace(product.repair))
                    {
                        // The repair line is indented 6, padded to 28 bytes, then shows
                        // repairAmount in 8 columns.
                        receiptMsg += "\n";
                        receiptMsg += string.Format("{0}", " ".PadLeft(6));
                        receiptMsg += product.repair;
                        int repairKor = CommUtil.kor.GetByteCount(product.repair);
                        // Math.Max keeps the width from going negative for repair text of 28 bytes
                        // or more, since PadLeft rejects a negative width.
                        receiptMsg += string.Format("{0}", " ".PadLeft(Math.Max(0, 28 - repairKor)));
                        receiptMsg += string.Format("{0:#,##0}", (product.repairAmount)).PadLeft(8);
                    }

                    // 급세탁
                    if (product.quickCleanAmount > 0)
                    {
                        // The quick-clean line appears only for a positive amount and uses the
                        // same 6/28/8 layout as the repair line.
                        receiptMsg += "\n";
                        receiptMsg += string.Format("{0}", " ".PadLeft(6));
                        receiptMsg += "급세탁";
                        int jobupKor = CommUtil.kor.GetByteCount("급세탁");
                        receiptMsg += string.Format("{0}", " ".PadLeft(28 - jobupKor));
                        receiptMsg += string.Format("{0:#,##0}", (product.quickCleanAmount)).PadLeft(8);
                    }

                    // 할인 추가
                    if (product.prdAddpc != null && product.prdAddpc != 0)
                    {
                        // prdAddpc is compared with null, so it may be absent; null and zero print
                        // nothing. A positive value is labelled "추가" and a negative one "할인", and
                        // -2000 prints as "-2,000".
                        receiptMsg += "\n";
                        receiptMsg += string.Format("{0}", " ".PadLeft(6));
                        string label = product.prdAddpc > 0 ? "추가" : "할인";
                        receiptMsg += label;
                        int addpcKor = CommUtil.kor.GetByteCount(label);
                        receiptMsg += string.Format("{0}", " ".PadLeft(28 - addpcKor));
                        receiptMsg += string.Format("{0:#,##0}", product.prdAddpc).PadLeft(8);
                    }

                    if (!string.IsNullOrEmpty(product.userMemo))
                    {
                        // The user memo is right-aligned to 28 bytes on its own line, with no
                        // amount column.
                        receiptMsg += "\n";
                        string userMemo = product.userMemo;
                        int userMemoKor = CommUtil.kor.GetByteCount(userMemo);
                        receiptMsg += string.Format("{0}", " ".PadLeft(Math.Max(0, 28 - userMemoKor)));
                        receiptMsg += product.userMemo;
                    }
                    receiptMsg += "\n------------------------------------------\n";
                }

                // The unpaid-balance payment line appears only when isUnpayPay is set and shows
                // unpayPayAmount.
                if (isUnpayPay)
                {
                    receiptMsg += string.Format("{0}", " ".PadLeft(6));
                    receiptMsg += "미수금결제";
                    int repairKor = CommUtil.kor.GetByteCount("미수금결제");
                    receiptMsg += string.Format("{0}", " ".PadLeft(28 - repairKor));
                    receiptMsg += string.Format("{0:#,##0}", unpayPayAmount).PadLeft(8);
                    receiptMsg += "\n";
                    receiptMsg += ("------------------------------------------");
                    receiptMsg += "\n";
                }

                // The received and paid totals in this block both equal payAmount plus
                // unpayPayAmount when isUnpayPay, and payAmount alone otherwise.
                receiptMsg += CommUtil.kor.GetString(CommUtil.heightX2);
                receiptMsg += string.Format("접수금액 :", 0);
                receiptMsg += string.Format("{0:#,##0}", (this.payAmount + (isUnpayPay ? this.unpayPayAmount : 0))).PadLeft(9);
                receiptMsg += "".PadLeft(3);
                receiptMsg += string.Format("수    량 :{0}", order.orderDetails.Count);
                receiptMsg += "\n";

                // The printed payment method is fixed text for card payment whatever the purchase
                // type.
                String paymethod = "카드 결제 ";
                // These locals hide the point field, so the printed used and earned points come
                // only from the logs.
                int point = 0;
                int pointAdd = 0;

                // Logs of type "1" add to used points and type "0" to earned points; other types
                // are ignored. A null list prints zero for both.
                if (points != null)
                {
                    foreach (var log in points)
                    {
                        point += (log.type == "1" ? log.point : 0);
                        pointAdd += (log.type == "0" ? log.point : 0);
                    }
                }


                receiptMsg += string.Format("결제금액 :", 0);
                receiptMsg += string.Format("{0:#,##0}", (this.payAmount + (isUnpayPay ? this.unpayPayAmount : 0))).PadLeft(9);
                receiptMsg += "".PadLeft(3);
                receiptMsg += string.Format("결제방법 :{0}", paymethod);
                receiptMsg += "\n";
                receiptMsg += string.Format("결제잔액 :", 0);
                // The balance printed here is unpayAmount as passed to the constructor.
                receiptMsg += string.Format("{0:#,##0}", this.unpayAmount).PadLeft(9);
                receiptMsg += "\n";
                receiptMsg += CommUtil.kor.GetString(CommUtil.normal);
                receiptMsg += string.Format("사용포인트:", 0);
                receiptMsg += string.Format("{0:#,##0}", point).PadLeft(7);
                receiptMsg += "".PadLeft(3);
                receiptMsg += string.Format("적립포인트 :", 0);
                receiptMsg += string.Format("{0:#,##0}", pointAdd).PadLeft(7);
                receiptMsg += "\n";
                receiptMsg += ("------------------------------------------\n");
                // Text from the Notice setting is printed between separators.
                receiptMsg += Settings.Default.Notice;
                receiptMsg += "\n";
                receiptMsg += ("------------------------------------------");
                receiptMsg += "\n";
                receiptMsg += "\n";
                receiptMsg += "\n";
                receiptMsg += CommUtil.kor.GetString(CommUtil.printEnd);
                receiptMsg += "\n";
                // The finished string is encoded with CommUtil.kor and written in one call, then
                // the port is closed so the next request can reopen it.
                byte[] msg = CommUtil.kor.GetBytes(receiptMsg);
                CommUtil._serialPort.Write(msg, 0, msg.Length);
                CommUtil._serialPort.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n영수증을 인쇄할 수 없습니다.", "오류", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Sends the card approval request for payAmount plus unpayPayAmount when isUnpayPay.
        /// Success is checked through the parsed reject code "A" on the KIS path and through byte 4
        /// of the reply on the other path. Exceptions from either path end in one message box.
        /// </summary>
        private void Pay()
        {
            try
            {
                if (Settings.Default.CATMaker == "KIS")
                {
                    int mBuffCnt = 0;
                    byte[] mPSendData = new byte[4096];
                    // MakeSendData fills mPSendData from the start and returns the byte count that
                    // CAT_Approval2 sends.
                    mBuffCnt = KISUtil.MakeSendData("D1", "00", this.payAmount + (isUnpayPay ? unpayPayAmount : 0), mBuffCnt, mPSendData);

                    byte[] mPReceiveData = new byte[4096];
                    // Only a result of 0 goes on to parse the reply; any other result shows the
                    // retry message.
                    if (KISUtil.CAT_Approval2(Settings.Default.CATCOMPort, KISUtil.portSpeed, mPSendData, mBuffCnt, mPReceiveData) == 0)
                    {
                        vo = CommUtil.PrintCardReadData(mPReceiveData);
                        if (vo.rejectCode == "A") // 결제 성공
                        {
                            // Only CARD orders are recorded here. Other orders just show the
                            // terminal's two messages.
                            if ((order.purchaseType == "CARD"))
                            {
                                // The prepaid part is recorded only once the card is approved.
                                if (order.isUsePrePaid)
                                {
                                    // The prepaid part is recorded first, with no terminal result
                                    // and the final flag set. The main payment with the parsed
                                    // result follows.
                                    PaymentManager.Instance.InsertPaymentInfo(order, prepayAmount, 0, true, null, true);
                                }
                                PaymentManager.Instance.InsertPaymentInfo(order, payAmount, usePoint, true, vo);
                                // Points are read after both records are inserted, and the same
                                // list feeds both receipt copies.
                                var points = UserManager.Instance.GetOrderPoints(UserManager.Instance.MemberInfo.agencyId, this.order.sn);
                                CommUtil.Cancel();
                                PrintReceipt(vo, points, true);
                                // CommUtil.Cancel runs before each copy, and the one-second pause
                                // separates the customer copy from the merchant copy.
                                CommUtil.Cancel();
                                Thread.Sleep(1000);
                                PrintReceipt(vo, points, false);
                                // Setting DialogResult closes the dialog; the Closed handler then
                                // runs Release, which records nothing for CARD orders, so the
                                // payment is not recorded twice.
                                DialogResult = true;
                            }
                            else
                            {
                                MessageBox.Show(vo.cancelMsg1 + " " + vo.cancelMsg2);
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("결제가 실패했습니다. 다시 진행 해 보세요.");
                    }
                }
                else
                {
                    // The request joins "D1", "00" and the total with 0x1c characters. Each
                    // field's position comes from how many separators precede it. For a total of
                    // 30000: "D1", three separators, "00", three separators, "30000", five
                    // separators.
                    char ch28 = (char)0x1c;
                    // The flag is set before sending, so cancel and Release see it even if the
                    // request throws.
                    portOpened = true;
                    string sendCardData = "D1" +
                                            ch28.ToString() +
                                            ch28.ToString() +
                                            ch28.ToString() +
                                            "00" +
                                            ch28.ToString() +
                                            ch28.ToString() +
                                            ch28.ToString() +
                                            (payAmount + (isUnpayPay ? unpayPayAmount : 0)) +
                                            ch28.ToString() +
                                            ch28.ToString() +
                                            ch28.ToString() +
                                            ch28.ToString() +
                                            ch28.ToString();

                    // Code page 1252 encodes the letters and digits of this request as one byte
                    // each.
                    byte[] sendBytes = System.Text.Encoding.GetEncoding(1252).GetBytes(sendCardData);
                    byte[] receiveBytes = new byte[1024];
                    int rcvMsgLen = NICEUtil.ReqToCat(Settings.Default.CATCOMPort, NICEUtil.portSpeed, sendBytes, receiveBytes);
                    // Only a return value of 1 leads to checking the reply; any other value shows
                    // the retry message.
                    if (rcvMsgLen == 1)
                    {
                        // 0x41 is ASCII 'A', matching the "A" reject-code check on the KIS path.
                        if ((byte)receiveBytes[4] == 0x41) // 결제 성공
                        {
                            vo = CommUtil.PrintCardReadData(receiveBytes);
                            if ((order.purchaseType == "CARD"))
                            {
                                if (order.isUsePrePaid)
                                {
                                    PaymentManager.Instance.InsertPaymentInfo(order, prepayAmount, 0, true, null, true);
                                }
                                PaymentManager.Instance.InsertPaymentInfo(order, payAmount, usePoint, true, vo);
                                var points = UserManager.Instance.GetOrderPoints(UserManager.Instance.MemberInfo.agencyId, this.order.sn);
                                CommUtil.Cancel();
                                PrintReceipt(vo, points, true);
                                CommUtil.Cancel();
                                Thread.Sleep(1000);
                                PrintReceipt(vo, points, false);
                                DialogResult = true;
                            }
                            else
                            {
                                // For non-CARD orders the reply is still parsed so the terminal's
                                // messages can be shown.
                                vo = CommUtil.PrintCardReadData(receiveBytes);
                                MessageBox.Show(vo.cancelMsg1 + " " + vo.cancelMsg2);
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show("결제가 실패했습니다. 다시 진행 해 보세요.");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "오류", MessageBoxButton.OK);
            }
        }

        private void PayButton_Click(object sender, RoutedEventArgs e)
        {
            Pay();
        }

        /// <summary>
        /// CommUtil.Cancel is called only after a NICEUtil request has set portOpened. Setting
        /// DialogResult to false closes the dialog and triggers Release through Window_Closed.
        /// </summary>
        private void PayCancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (portOpened)
            {
                CommUtil.Cancel();
            }
            DialogResult = false;
        }

        /// <summary>
        /// Records a CASH order only when a NICEUtil request set portOpened. The prepaid part is
        /// recorded first when prepayAmount is positive, then payAmount with the last parsed
        /// result, which may be null.
        /// </summary>
        private void Release()
        {
            if(portOpened && this.order.purchaseType == "CASH")
            {
                if (prepayAmount > 0)
                {
                    PaymentManager.Instance.InsertPaymentInfo(order, prepayAmount, 0, true, null, true);
                }
                PaymentManager.Instance.InsertPaymentInfo(order, payAmount, usePoint, true, vo);
            }
        }

        /// <summary>
        /// Runs on every close, including after a successful card payment or a cancel.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Release();
        }

        /// <summary>
        /// Requests a cash receipt for the same total as Pay, then prints it with
        /// CommUtil.PrintCashReceipt and closes the dialog. The receipt type comes from the Tag of
        /// the selected CashReceiptType item. If nothing is selected, the cast gives null and
        /// reading Tag throws, which the catch reports.
        /// </summary>
        private void PrintCashReceiptButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                
                if (Settings.Default.CATMaker == "KIS")
                {
                    int mBuffCnt = 0;
                    byte[] mPSendData = new byte[4096];
                    // Tag "02" is sent as "01"; every other tag is sent as "00".
                    mBuffCnt = KISUtil.MakeSendData("CC", ((CashReceiptType.SelectedItem as ComboBoxItem).Tag.ToString() == "02" ? "01" : "00"), this.payAmount + (isUnpayPay ? unpayPayAmount : 0), mBuffCnt, mPSendData);

                    byte[] mPReceiveData = new byte[4096];
                    // A non-zero result ends without a message and leaves the dialog open.
                    if (KISUtil.CAT_Approval2(Settings.Default.CATCOMPort, KISUtil.portSpeed, mPSendData, mBuffCnt, mPReceiveData) == 0)
                    {
                        vo = CommUtil.PrintCashReadData(mPReceiveData);

                        if (vo.rejectCode == "A") // 영수증 출력 성공
                        {
                            CommUtil.PrintCashReceipt(vo);
                            DialogResult = true;
                        }
                        else
                        {
                            MessageBox.Show(vo.cancelMsg1 + " " + vo.cancelMsg2);
                        }
                    }
                }
                else
                {
                    char ch28 = (char)0x1c;
                    portOpened = true;
                    // The selected Tag goes in the second field and the total after six
                    // separators, then three trailing separators.
                    string sendCardData = "D3" +
                                            ch28.ToString() +
                                            (CashReceiptType.SelectedItem as ComboBoxItem).Tag +
                                            ch28.ToString() +
                                            ch28.ToString() +
                                            ch28.ToString() +
                                            ch28.ToString() +
                                            ch28.ToString() +
                                            (payAmount + (isUnpayPay ? unpayPayAmount : 0)) +
                                            ch28.ToString() +
                                            ch28.ToString() +
                                            ch28.ToString() ?? "";

                    byte[] sendBytes = System.Text.Encoding.GetEncoding(1252).GetBytes(sendCardData);
                    byte[] receiveBytes = new byte[1024];
                    int rcvMsgLen = NICEUtil.ReqToCat(Settings.Default.CATCOMPort, NICEUtil.portSpeed, sendBytes, receiveBytes);
                    // Cancel runs right after the request whatever it returned, before the reply
                    // is examined.
                    CommUtil.Cancel();
                    // A return value other than 1 ends without a message; byte 4 equal to 0x41
                    // counts as success, as in Pay.
                    if (rcvMsgLen == 1)
                    {
                        if ((byte)receiveBytes[4] == 0x41) // 결제 성공
                        {
                            vo = CommUtil.PrintCashReadData(receiveBytes);
                            CommUtil.PrintCashReceipt(vo);
                            DialogResult = true;
                        }
                        else
                        {
                            vo = CommUtil.PrintCashReadData(receiveBytes);
                            MessageBox.Show(vo.cancelMsg1 + " " + vo.cancelMsg2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "오류", MessageBoxButton.OK);
            }
        }
    }
}
