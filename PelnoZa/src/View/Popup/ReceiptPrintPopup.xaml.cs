/*
 * Prints a customer's laundry order receipt to a device reached through the shared serial port in
 * CommUtil, from a WPF popup. The constructor stores the order and payment amounts, loads the
 * order's point log and picks a background image. The print button reads a copy count from the
 * selected combo item's Tag and calls PrintReceipt that many times, one second apart, then closes
 * the dialog; FinalPrint runs the same loop from outside without closing it. PrintReceipt
 * reconfigures and reopens the shared port, builds the whole receipt as one string, encodes it
 * with CommUtil.kor and writes it in a single call.
 */
using System;
using System.Windows;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Text;
using PelnoZa.VO;
using PelnoZa.Log;
using System.Threading;
using PelnoZa.Management;
using System.Drawing.Printing;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using PelnoZa.Util;

namespace PelnoZa.View.Popup {
    /// <summary>
    /// ReceiptPrintPopup.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ReceiptPrintPopup : Window {

        private static ILogger logger = new Logger(typeof(PaymentPopup));

        /// <summary>
        /// Point log entries for this order, loaded once at construction; type "1" entries are
        /// summed as points used and type "0" entries as points earned.
        /// </summary>
        private List<PointLogVO> points;

        private OrderOrderDetailsVO order;

        /// <summary>
        /// Chooses the background image, and whether the printed received date is the current time
        /// or the order's first registration time.
        /// </summary>
        private bool fromOrderComplete;

        /// <summary>
        /// When set, an unpaid-balance payment line is printed and unpayPayAmount is added to the
        /// received and paid totals.
        /// </summary>
        private bool isUnpayPay;

        private int unpayPayAmount;

        /// <summary>
        /// Subtracted from the totals, or printed as the whole amount when the order is fully
        /// prepaid.
        /// </summary>
        private int usePrePayAmount;

        public ReceiptPrintPopup(OrderOrderDetailsVO order, int usePrePayAmount, bool isUnpayPay, int unpayPayAmount, bool fromOrderComplete) {
            InitializeComponent();
            this.fromOrderComplete = fromOrderComplete;
            this.order = order;
            this.isUnpayPay = isUnpayPay;
            this.unpayPayAmount = unpayPayAmount;
            this.usePrePayAmount = usePrePayAmount;
            // Points are fetched here with the signed-in member's agencyId and the order's sn, so
            // the point totals on the receipt reflect the log as it was when the popup opened.
            this.points = UserManager.Instance.GetOrderPoints(UserManager.Instance.MemberInfo.agencyId, order.sn);

            if (fromOrderComplete)
                BackgroundImageBrush.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/PelnoZa;component/images/AddOrder/Receipt2/bg2.png", UriKind.Absolute));
            else
                BackgroundImageBrush.ImageSource = new BitmapImage(new Uri(@"pack://application:,,,/PelnoZa;component/images/AddOrder/Receipt2/bg.png", UriKind.Absolute));
        }

        /// <summary>
        /// Appends CRLF only when newline is exactly 1; any other value returns msg unchanged.
        /// </summary>
        private string getMessage(string msg, int newline) {
            string data = msg;
            if (newline == 1) data += "\r\n";
            return data;
        }

        /// <summary>
        /// type picks the conversion: 0 decodes with Encoding.Default, 1 maps each byte to the char
        /// with that code, and 2 writes each byte as two uppercase hex digits separated by spaces,
        /// e.g. {0x1B, 0x40} gives "1B 40". Any other type yields an empty string before the
        /// optional CRLF.
        /// </summary>
        private string getMessage(byte[] msg, int type, int newline) {
            string data = "";

            if (type == 0)  //hex byte -> text message
                data += System.Text.Encoding.Default.GetString(msg);
            else if (type == 1)   // hex byte -> ascii message
                foreach (byte Member in msg)
                    data += String.Format("{0}", Convert.ToChar(Member));
            else if (type == 2)   // hex byte -> Hex message 
                for (int i = 0; i < msg.Length; i++) {
                    data += String.Format("{0:X2}", msg[i]);
                    if (i < msg.Length - 1) data += " ";
                }
            if (newline == 1) data += "\r\n";
            return data;
        }

        /// <summary>
        /// Maps a purchase type code to its Korean label with a trailing space; an unrecognised or
        /// null code returns null, which later string concatenation treats as empty.
        /// </summary>
        private string GetTypeString(String purchaseType) {
            string paymentType = null;
            if (purchaseType == "CARD") {
                paymentType = "카드 결제 ";
            } else if (purchaseType == "CASH") {
                paymentType = "현금 결제 ";
            } else if (purchaseType == "AS") {
                paymentType = "A/S ";
            } else if (purchaseType == "UNPAIED") {
                paymentType = "후불 ";
            } else if (purchaseType == "PREPAID") {
                paymentType = "선수금 ";
            }
            return paymentType;
        }

        private void PrintReceipt() {
            try {

                // The port is closed first because its name and baud rate are reassigned below;
                // the baud rate comes from KISUtil when the CAT maker setting is "KIS" and from
                // NICEUtil for any other value.
                CommUtil._serialPort.Close();
                CommUtil._serialPort.PortName = "COM" + Properties.Settings.Default.CATCOMPort;
                CommUtil._serialPort.BaudRate = Properties.Settings.Default.CATMaker == "KIS" ? PelnoZa.Util.KISUtil.portSpeed : PelnoZa.Util.NICEUtil.portSpeed;
                CommUtil._serialPort.DataBits = 8;
                CommUtil._serialPort.StopBits = StopBits.One;
                CommUtil._serialPort.Open();

                string data = null;
                //접수증
                data += CommUtil.kor.GetString(CommUtil.heightX2);
                data += CommUtil.kor.GetString(CommUtil.printStart);
                data += "\n";
                data += "       인 수 증     ";
                // The receipt number is zero-padded to five digits and then right-aligned in 20
                // columns, e.g. 123 becomes "00123" preceded by 15 spaces.
                data += string.Format("{0:00000}", order.receiptNo).PadLeft(20);
                data += "\n";
                data += CommUtil.kor.GetString(CommUtil.normal);
                data += "==========================================";
                data += "\n";
                data += string.Format("성  명 : {0}", order.member.userNm);
                data += "\n";
                // A userId that already contains a hyphen is printed as is; otherwise 10
                // characters are grouped 3-3-4 and any other length 3-4-4, e.g. "01012345678"
                // becomes "010-1234-5678". If the pattern does not match, Regex.Replace returns
                // the text unchanged.
                if (order.member.userId.Contains("-")) {
                    data += string.Format("핸  드  폰  : {0}", order.member.userId);
                } else {
                    string userId = null;
                    if (order.member.userId.Length == 10) {
                        userId = Regex.Replace(order.member.userId,
                      @"(\d{3})(\d{3})(\d{4})", "$1-$2-$3");
                    } else {
                        userId = Regex.Replace(order.member.userId,
                                  @"(\d{3})(\d{4})(\d{4})", "$1-$2-$3");
                    }
                    data += string.Format("핸  드  폰  : {0}", userId);
                }
                data += "\n";
                // The third address part and its separating space are added only when that part is
                // non-empty.
                if (!string.IsNullOrEmpty(order.member.adresDetail2)) {
                    data += string.Format("주      소  : {0} {1} {2}", order.member.adres, order.member.adresDetail, order.member.adresDetail2);
                } else {
                    data += string.Format("주      소  : {0} {1}", order.member.adres, order.member.adresDetail);
                }
                data += "\n";
                data += "------------------------------------------";
                data += "\n";
                DateTime dueDate = DateTime.Now;
                // The due date is the received date plus CompleteDueDate days; in the else branch
                // a null frstRegistPnttm throws, which the catch below turns into an error
                // message.
                if (fromOrderComplete) {
                    data += string.Format("접  수  일 : {0}", DateTime.Now.ToString("yyyy-MM-dd(ddd) HH:mm"));
                    dueDate = DateTime.Now.AddDays(Properties.Settings.Default.CompleteDueDate);
                } else {
                    data += string.Format("접  수  일 : {0}", order.frstRegistPnttm.Value.ToString("yyyy-MM-dd(ddd) HH:mm"));
                    dueDate = order.frstRegistPnttm.Value.AddDays(Properties.Settings.Default.CompleteDueDate);
                }
                data += "\n";
                data += string.Format("납품예정일 : {0} 이후", dueDate.ToString("yyyy-MM-dd(ddd)"));
                data += "\n";
                data += "==========================================";
                data += "\n";
                data += "택번호     세탁물 품목      비고      금액";
                data += "\n";
                data += "==========================================";
                data += "\n";
                // Accumulates only the per-item extra or discount amounts (prdAddpc), which are
                // added to order.totamt when the totals are computed.
                int realTotalamt = 0;
                foreach (OrderDetailVO detail in order.orderDetails) {
                    var len = 0;
                    // The tag id is split at the thousands, e.g. 12345 prints as "12-345" and
                    // 12005 as "12-5", since the remainder is not zero-padded; the tag column is
                    // then padded out to 11 characters.
                    var total = detail.tagId;
                    var tagOne = total / 1000;
                    var tagTwo = total % 1000;
                    var tag = string.Format("{0}-{1}", tagOne, tagTwo);
                    len = tag.Length;
                    data += tag;
                    data += string.Format("{0}", " ".PadLeft(11 - len));

                    string msg = detail.prdNm;
                    List<string> msgs = new List<string>();
                    // The product name is cut into 6-character chunks; the first goes on the item
                    // line and the rest on continuation lines below, e.g. a 14-character name
                    // gives chunks of 6, 6 and 2.
                    while (msg.Length > 6) {
                        msgs.Add(msg.Substring(0, 6));
                        msg = msg.Substring(6, msg.Length - 6);
                    }
                    msgs.Add(msg);

                    // Padding is measured in bytes of Encoding.Default rather than characters, so
                    // a character that encodes to two bytes takes two columns in the 14-column
                    // name field.
                    var orgLen = Encoding.Default.GetByteCount(msgs[0]);
                    data += msgs[0];
                    data += string.Format("{0}", " ".PadLeft(14 - orgLen));
                    len = 0;
                    List<string> repairs = new List<string>();
                   
                    // The store memo is chunked the same way and its first chunk shares the item
                    // line; later chunks are printed only beside a name chunk of the same index.
                    if (!string.IsNullOrEmpty(detail.storeMemo)) {
                        string repair = detail.storeMemo;
                        while (!string.IsNullOrEmpty(repair) && repair.Length > 6) {
                            repairs.Add(repair.Substring(0, 6));
                            repair = repair.Substring(6, repair.Length - 6);
                        }
                        repairs.Add(repair);
                        var repairLen = Encoding.Default.GetByteCount(repairs[0]);
                        data += repairs[0];
                    }
                    // len was reset to 0 above, so this always pads nine spaces before the price.
                    data += string.Format("{0}", " ".PadLeft(9 - len));


                    // The item price excludes the repair and quick-clean amounts, which get their
                    // own lines below; A/S orders print 0. Example: prdPc 15000, repairAmount
                    // 3000, quickCleanAmount 0 prints "  12,000" in 8 columns.
                    data += string.Format("{0:#,##0}", (order.purchaseType == "AS" ? 0 : (detail.prdPc- detail.repairAmount - detail.quickCleanAmount))).PadLeft(8);
                    data += "\n";
                    // Continuation lines start at index 1, since chunk 0 is already on the item
                    // line.
                    for (int i = 1; i < msgs.Count; i++) {
                        data += string.Format("{0}", " ".PadLeft(11));
                        data += msgs[i];
                        data += string.Format("{0}", " ".PadLeft(9 - len));
                        if (repairs.Count > i) {
                            data += repairs[i];
                            data += string.Format("{0}", " ".PadLeft(14 - len));
                        }
                        data += "\n";
                    }
                    // Sub-lines use an 11-space indent plus a label padded to 23 bytes plus an
                    // 8-column amount, which fills the 42 columns of the separator lines.
                    if (!string.IsNullOrWhiteSpace(detail.repair)) {
                        data += string.Format("{0}", " ".PadLeft(11));
                        data += detail.repair;
                        var repairLen = Encoding.Default.GetByteCount(detail.repair);
                        data += string.Format("{0}", " ".PadLeft(Math.Max(0, 23 - repairLen)));
                        data += string.Format("{0:#,##0}", (order.purchaseType == "AS" ? 0 : detail.repairAmount)).PadLeft(8);
                        data += "\n";
                    }

                    if(detail.quickCleanAmount > 0) {
                        data += string.Format("{0}", " ".PadLeft(11));
                        data += "급세탁";
                        var repairLen = Encoding.Default.GetByteCount("급세탁");
                        data += string.Format("{0}", " ".PadLeft(23 - repairLen));
                        data += string.Format("{0:#,##0}", (order.purchaseType == "AS" ? 0 : detail.quickCleanAmount)).PadLeft(8);
                        data += "\n";
                    }

                    // prdAddpc is nullable; a positive value is labelled as an extra charge and a
                    // negative one as a discount, printed with its sign and added to realTotalamt,
                    // so -1000 lowers both totals by 1,000.
                    if (detail.prdAddpc != null && detail.prdAddpc != 0) {
                        data += string.Format("{0}", " ".PadLeft(11));
                        string purchaseType = ((detail.prdAddpc > 0 ? detail.prdAddpc : null) != null) ? "추가" : "할인";
                        data += purchaseType;
                        var repairLen = Encoding.Default.GetByteCount(purchaseType);
                        data += string.Format("{0}", " ".PadLeft(23 - repairLen));
                        data += string.Format("{0:#,##0}", (order.purchaseType == "AS" ? 0 : detail.prdAddpc)).PadLeft(8);
                        data += "\n";
                        realTotalamt += ((order.purchaseType == "AS") ? 0 : detail.prdAddpc.Value);
                    }

                    if (!string.IsNullOrEmpty(detail.userMemo)) {
                        string storeMemo = detail.userMemo;
                        int repairLen = CommUtil.kor.GetByteCount(storeMemo);
                        // The customer memo is right-aligned to byte column 28. A memo longer than
                        // 28 bytes is printed without alignment padding.
                        data += string.Format("{0}", " ".PadLeft(Math.Max(0, 28 - repairLen)));
                        data += detail.userMemo;
                        data += "\n";
                    }

                    data += "------------------------------------------";
                    data += "\n";
                }

                // An unpaid-balance payment gets its own line and separator after all items.
                if (isUnpayPay) {
                    data += string.Format("{0}", " ".PadLeft(11));
                    data += "미수금결제";
                    var repairLen = Encoding.Default.GetByteCount("미수금결제");
                    data += string.Format("{0}", " ".PadLeft(23 - repairLen));
                    data += string.Format("{0:#,##0}", unpayPayAmount).PadLeft(8);
                    data += "\n";
                    data += "------------------------------------------";
                    data += "\n";
                }

                data += CommUtil.kor.GetString(CommUtil.heightX2);
                data += string.Format("접수금액 :");
                // Fully prepaid orders show only the prepaid amount; otherwise received = totamt +
                // realTotalamt - usePrePayAmount + unpayPayAmount when isUnpayPay. Example: 20000
                // + (-1000) - 5000 = 14,000.
                if (order.isAllPrePaid) {
                    data += string.Format("{0:#,##0}", usePrePayAmount).PadLeft(9);
                } else {
                    data += string.Format("{0:#,##0}", order.totamt.Value + realTotalamt - usePrePayAmount + (isUnpayPay ? unpayPayAmount : 0)).PadLeft(9);
                }
                data += "".PadLeft(3);
                // Quantity is the number of detail lines, not a sum of any per-item count.
                data += string.Format("수    량 :{0}", order.orderDetails.Count);
                data += "\n";

                // A null unpaid total counts as 0 in the paid amount and balance below.
                var upTotamt = order.unpayTotamt == null ? 0 : (int)order.unpayTotamt;

                var typeString = GetTypeString(order.purchaseType);

                // A partly prepaid order appends the prepaid label to the payment method; with an
                // unrecognised purchase type this leaves just ",선수금".
                if(order.isUsePrePaid && !order.isAllPrePaid) {
                    typeString += ",선수금";
                }

                var pointUse = 0;
                var pointRemain = 0;
                // A null point list leaves both point totals at 0; entries whose type is neither
                // "0" nor "1" are ignored.
                if (points != null) {
                    foreach (PointLogVO point in points) {
                        pointUse += point.type == "1" ? point.point : 0;
                        pointRemain += point.type == "0" ? point.point : 0;
                    }
                }

                data += string.Format("결제금액 :");
                // Paid amount is the received amount minus points used and the unpaid total;
                // continuing the example with pointUse 500 and upTotamt 2000 gives 11,500.
                if (order.isAllPrePaid) {
                    data += string.Format("{0:#,##0}", usePrePayAmount).PadLeft(9);
                } else {
                    data += string.Format("{0:#,##0}", order.totamt.Value + realTotalamt - usePrePayAmount - pointUse - upTotamt + (isUnpayPay ? unpayPayAmount : 0)).PadLeft(9);
                }
                data += "".PadLeft(3);
                data += string.Format("결제방법 :{0}", typeString);
                data += "\n";
                data += string.Format("결제잔액 :");
                // The balance is forced to 0 for fully prepaid orders and is otherwise the order's
                // unpaid total.
                if (order.isAllPrePaid) {
                    data += string.Format("{0:#,##0}", (0)).PadLeft(9);
                } else {
                    data += string.Format("{0:#,##0}", upTotamt).PadLeft(9);
                }
                data += "\n";
                data += CommUtil.kor.GetString(CommUtil.normal);
                data += string.Format("사용포인트:");
                data += string.Format("{0:#,##0}", pointUse).PadLeft(8);
                data += "".PadLeft(3);
                data += string.Format("적립포인트 :");
                data += string.Format("{0:#,##0}", pointRemain).PadLeft(7);
                data += "\n";

                // Customer and store memo sections are printed only when the memo has
                // non-whitespace text.
                if (!string.IsNullOrWhiteSpace(order.userMemo)) {
                    data += "\n";
                    data += "*고객메모--------------------------------";
                    data += "\n";
                    data += order.userMemo;
                    data += "\n";
                }
               
                data += "\n";
                if (!string.IsNullOrWhiteSpace(order.storeMemo)) {
                    data += "\n";
                    data += "*점주메모--------------------------------";
                    data += "\n";
                    data += order.storeMemo;
                    data += "\n";
                }
                data += "\n";
                data += "*세탁소 주소-----------------------------";
                data += "\n";
                data += UserManager.Instance.MemberInfo.member.adres;
                data += "\n";

                // An empty or already hyphenated shop phone number is printed as is; otherwise 9
                // digits are grouped 2-3-4 (e.g. "021234567" becomes "02-123-4567"), 10 digits
                // 3-3-4 and any other length 3-4-4.
                if (string.IsNullOrWhiteSpace(UserManager.Instance.MemberInfo.member.tlphonNo) || UserManager.Instance.MemberInfo.member.tlphonNo.Contains("-")) {
                    data += string.Format("전화  : {0}", UserManager.Instance.MemberInfo.member.tlphonNo);
                } else {
                    string tel = null;

                    if (UserManager.Instance.MemberInfo.member.tlphonNo.Length == 9) {
                        tel = Regex.Replace(UserManager.Instance.MemberInfo.member.tlphonNo,
                      @"(\d{2})(\d{3})(\d{4})", "$1-$2-$3");

                    }else if (UserManager.Instance.MemberInfo.member.tlphonNo.Length == 10) {
                        tel = Regex.Replace(UserManager.Instance.MemberInfo.member.tlphonNo,
                      @"(\d{3})(\d{3})(\d{4})", "$1-$2-$3");
                    } else {
                        tel = Regex.Replace(UserManager.Instance.MemberInfo.member.tlphonNo,
                                  @"(\d{3})(\d{4})(\d{4})", "$1-$2-$3");
                    }

                    data += string.Format("전화  : {0}", tel);
                }
                data += "\n";
                data += string.Format("{0} ({1})", UserManager.Instance.MemberInfo.agencyNm, UserManager.Instance.MemberInfo.bizrno);
                data += "\n";
                data += "\n";
                data += "*공지 사항-------------------------------";
                data += "\n";

                // The notice text from settings is appended verbatim, including any line breaks it
                // contains.
                data += Properties.Settings.Default.Notice;
                data += "\n";
                data += "------------------------------------------";
                data += "\n";
                data += "\n";
                data += CommUtil.kor.GetString(CommUtil.printEnd);
                data += "\n";

                // The whole receipt, control sequences included, is encoded with CommUtil.kor and
                // sent in a single Write before the port is closed.
                byte[] messageBuffer = CommUtil.kor.GetBytes(data);
                CommUtil._serialPort.Write(messageBuffer, 0, messageBuffer.Length);
                CommUtil._serialPort.Close();
            } catch (Exception ex) {
                // Any failure while opening, building or writing only shows a message box and is
                // not rethrown, so a multi-copy loop goes on to the next copy.
                MessageBox.Show($"{ex.Message}\n인수증을 인쇄할 수 없습니다.", "오류", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Set by either print path before printing starts, even if printing then fails; it only
        /// decides whether closing or cancelling calls CommUtil.Cancel.
        /// </summary>
        private bool portOpened = false;

        /// <summary>
        /// Requires a combo selection whose Tag parses as an integer; a Tag of 0 prints nothing but
        /// still returns true. Each copy is followed by a one-second Thread.Sleep on the calling
        /// thread, including the last one.
        /// </summary>
        private void PrintReceiptButton_Click(object sender, RoutedEventArgs e) {
            portOpened = true;
            var selectedItem = CashReceiptType.SelectedItem as System.Windows.Controls.ComboBoxItem;
            //Do printing
            var count = int.Parse(string.Format("{0}", selectedItem.Tag));
            for (int i = 0; i < count; i++) {
                PrintReceipt();
                Thread.Sleep(1000);
            }
            DialogResult = true;
        }

        /// <summary>
        /// Same print loop as the button handler but leaves DialogResult untouched, so the caller
        /// decides when the window closes.
        /// </summary>
        public void FinalPrint(int count) {
            portOpened = true;
            for (int i = 0; i < count; i++) {
                PrintReceipt();
                Thread.Sleep(1000);
            }
        }
        /// <summary>
        /// Setting DialogResult closes the window, which raises Window_Closed, so after a print
        /// CommUtil.Cancel can run both here and there.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            if (portOpened) {
                CommUtil.Cancel();
            }
            DialogResult = false;
        }

        /// <summary>
        /// Covers closing the window by any route, including after the print button has set
        /// DialogResult to true.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e) {
            if (portOpened) {
                CommUtil.Cancel();
            }
        }
    }
}
