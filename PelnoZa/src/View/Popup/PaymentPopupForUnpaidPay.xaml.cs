/*
 * Takes payment of an outstanding balance through a serial-port card terminal, either by card or
 * as a cash receipt, and prints the result. The constructor stores the amount, payment type and
 * member and shows the matching grid. The pay button builds a request for the terminal maker named
 * in settings (KIS through KISUtil, otherwise NICE through an FS-delimited string sent by
 * NICEUtil.ReqToCat). It parses the reply into vo through CommUtil and, on approval, prints
 * customer and merchant receipts with PrintReceipt before closing with DialogResult true. The cash
 * receipt button follows the same path with CommUtil's cash parsing and printing. portOpened, set
 * only in the NICE branches, tells the cancel button and the Closed handler to call
 * CommUtil.Cancel.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using PelnoZa;
using PelnoZa.Util;
using PelnoZa.VO;
using PelnoZa.Properties;
using PelnoZa.Log;

namespace PelnoZa.View.Popup
{
    /// <summary>
    /// Interaction logic for PaymentPopupForUnpaidPay.xaml
    /// </summary>
    public partial class PaymentPopupForUnpaidPay : Window
    {
        /// <summary>
        /// 로그 클래스
        /// </summary>
        private static ILogger logger = new Logger(typeof(PaymentPopupForUnpaidPay));

        /// <summary>
        /// 프린트용 제품정보 클래스
        /// </summary>
        public class PrintProductInfo
        {
            /// <summary>
            /// 카테고리 코드
            /// </summary>
            public string ctgCode { get; set; }

            /// <summary>
            /// 제품 코드
            /// </summary>
            public string prdCode { get; set; }

            /// <summary>
            /// 제품명
            /// </summary>
            public string productName { get; set; }

            /// <summary>
            /// 수량
            /// </summary>
            public int count { get; set; }

            /// <summary>
            /// 금액
            /// </summary>
            public int amount { get; set; }
        }

        /// <summary>
        /// 캣 결제응답 VO
        /// </summary>
        public CATPaymentResultVO vo;

        /// <summary>
        /// 결제 금액
        /// </summary>
        private int payAmount;

        /// <summary>
        /// 결제 타입
        /// </summary>
        private string purchaseType;

        /// <summary>
        /// 회원정보
        /// </summary>
        private MemberVO member;

        /// <summary>
        /// 면세여부
        /// </summary>
        private bool isDutyFree;

        /// <summary>
        /// 결제 시작여부
        /// </summary>
        private bool payStart;

        /// <summary>
        /// 포트 오픈 여부
        /// </summary>
        private bool portOpened = false;

        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="payAmount">결제금액</param>
        /// <param name="purchaseType">결제방식</param>
        /// <param name="member">회원정보</param>
        public PaymentPopupForUnpaidPay(int payAmount, string purchaseType, MemberVO member)
        {
            // InitializeComponent must run first because the label and grids used below are
            // created by it.
            InitializeComponent();

            // Kept for the handlers: payAmount goes into every terminal request and receipt amount
            // line, and member supplies the name and address printed by PrintReceipt.
            this.payAmount = payAmount;
            this.purchaseType = purchaseType;
            this.member = member;
        
            // "#,##0" groups thousands, so 1234567 shows as 1,234,567 and 0 shows as 0.
            PayAMountLabel.Content = string.Format("{0:#,##0}", payAmount);

            //CARD = 카드 결제, CASH = 현금 결제(현금영수증만 발행)
            if (purchaseType == "CARD")
            {
                // Only exact, case-sensitive "CARD" and "CASH" are matched; any other value leaves
                // both grids as the XAML sets them. Hidden keeps the grid's layout space.
                CashGrid.Visibility = Visibility.Hidden;
                CardGrid.Visibility = Visibility.Visible;
            }
            else if (purchaseType == "CASH")
            {
                CashGrid.Visibility = Visibility.Visible;
                CardGrid.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 프린트용 문자열을 만들어서 리턴(string 데이타 처리시)
        /// </summary>
        /// <param name="msg">프린트용 문자열</param>
        /// <param name="newline">라인피드</param>
        /// <returns>구성된 프린트용 문자열</returns>
        private string getMessage(string msg, int newline)
        {
            // Example: getMessage("TOTAL", 1) returns "TOTAL\r\n"; any newline value other than 1
            // returns msg unchanged.
            string buffer = msg;

            //라인 피드
            if (newline == 1)
            {
                buffer = buffer + "\r\n";
            }

            return buffer;
        }

        /// <summary>
        /// 프린트용 문자열을 만들어서 리턴(Byte 데이타 처리시)
        /// </summary>
        /// <param name="msg">프린터 전송 Byte</param>
        /// <param name="type">
        /// 유효한 type<br/>
        /// 0 : BYTE를 euc-kr 문자열로 변환<br/>
        /// 1 : BYTE 하나를 문자 하나로 변환<br/>
        /// 2 : BYTE를 공백으로 구분된 HEX 문자열로 변환
        /// </param>
        /// <param name="newline">라인피드</param>
        /// <returns></returns>
        private string getMessage(byte[] msg, int type, int newline)
        {
            // Starting empty means an unrecognized type yields "" or just "\r\n" when newline is
            // 1.
            string buffer = "";
            //한글
            if (type == 0)
            {
                //프린터에서 한글은 euc-kr 코드
                buffer = buffer + Encoding.GetEncoding(949).GetString(msg);
            }
            else if (type == 1)
            {
                foreach (byte b in msg)
                {
                    // Convert.ToChar maps each byte to the char with the same code, so no
                    // multi-byte decoding happens here.
                    buffer = buffer + string.Format("{0}", Convert.ToChar(b));
                }
            }
            else if (type == 2)
            {
                for (int i = 0; i < msg.Length; i++)
                {
                    // Example: bytes {0x0A, 0xFF} become "0A FF"; the space goes only between
                    // bytes, never after the last.
                    buffer = buffer + string.Format("{0:X2}", msg[i]);

                    if (i < msg.Length - 1)
                    {
                        buffer = buffer + " ";
                    }
                }
            }

            //라인 피드
            if (newline == 1)
            {
                buffer = buffer + "\r\n";
            }


            return buffer;
        }

        /// <summary>
        /// 영수증 프린트
        /// </summary>
        /// <param name="vo"></param>
        /// <param name="isForCustomer"></param>
        private void PrintReceipt(CATPaymentResultVO vo, bool isForCustomer)
        {
            // Any exception from port setup, encoding or writing is caught below and shown in a
            // message box, so the caller's payment flow continues even if printing fails.
            try
            {
                // The port is closed first because SerialPort does not allow PortName to be
                // changed while it is open.
                CommUtil._serialPort.Close();
                // Example: a CATCOMPort setting of 3 gives "COM3".
                CommUtil._serialPort.PortName = "COM" + Properties.Settings.Default.CATCOMPort;
                // The speed follows the terminal maker: "KIS" uses KISUtil.portSpeed, any other
                // value NICEUtil.portSpeed, the same speeds the handlers pass to the terminal
                // calls.
                CommUtil._serialPort.BaudRate = Properties.Settings.Default.CATMaker == "KIS" ? KISUtil.portSpeed : NICEUtil.portSpeed;
                CommUtil._serialPort.DataBits = 8;
                CommUtil._serialPort.StopBits = StopBits.One;
                CommUtil._serialPort.Open();

                // Starting at null is harmless because string concatenation treats null as empty.
                string buffer = null;

                //가맹점, 고객 영수증이 나뉜다.
                buffer += CommUtil.kor.GetString(CommUtil.heightX2);
                buffer += CommUtil.kor.GetString(CommUtil.printStart);
                // isForCustomer changes only this title line; the rest of both copies is built the
                // same way.
                if (isForCustomer)
                    buffer += "\n신용승인   (고 객 용)\n";
                else
                    buffer += "\n신용승인   (가맹점용)\n";

                buffer += "\n";

                // The printed time is the local clock when the receipt is built, not a value from
                // the terminal reply.
                buffer += string.Format("결재일 : {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm"));

                buffer += CommUtil.kor.GetString(CommUtil.normal);
                buffer += "\n";
                buffer += "==========================================";
                buffer += "\n";

                buffer += CommUtil.kor.GetString(CommUtil.heightX2);
                buffer += string.Format("성  명 : {0}", member.userNm);
                buffer += CommUtil.kor.GetString(CommUtil.normal);
                buffer += "\n";

                // The second address detail is added only when it has text, so an empty field
                // leaves no extra gap.
                if (!string.IsNullOrEmpty(member.adresDetail2))
                {
                    buffer += string.Format("주      소  : {0} {1} {2}", member.adres, member.adresDetail, member.adresDetail2);
                }
                else
                {
                    buffer += string.Format("주      소  : {0} {1}", member.adres, member.adresDetail);
                }
                buffer += "\n";

                buffer += "==========================================";
                buffer += "\n";

                buffer += "       내용                금액";
                buffer += "\n";
                buffer += "==========================================";
                buffer += "\n";
                buffer += string.Format("{0}", " ".PadLeft(5));
                byte[] data;
                string strProductName = "미수금결제";
                // The gap is sized from the encoded byte count rather than the character count. "
                // ".PadLeft(n) still returns one space whenever n is 1 or less.
                int byteCount = System.Text.Encoding.Default.GetByteCount(strProductName);
                buffer += strProductName;
                buffer += string.Format("{0}", " ".PadLeft(14 - byteCount));
                buffer += string.Format("{0}", " ".PadLeft(14 - byteCount));
                // The amount is right-aligned in nine columns; for example 50000 becomes "
                // 50,000".
                buffer += string.Format("{0:#,##0}", payAmount).PadLeft(9);

                buffer += "\n";

                buffer += "------------------------------------------";

                buffer += "\n";
                buffer += CommUtil.kor.GetString(CommUtil.heightX2);
                buffer += string.Format("접수금액 :");
                // The received amount and the paid amount below both print the same payAmount
                // value.
                buffer += string.Format("{0:#,##0}", payAmount).PadLeft(9);
                buffer += "\n";

                string _purchaseType = "카드 결제 ";
                buffer += string.Format("결제금액 :");
                buffer += string.Format("{0:#,##0}", payAmount).PadLeft(9);
                buffer += "".PadLeft(3);
                buffer += string.Format("결제방법 :{0}", _purchaseType);
                buffer += "\n";
                buffer += CommUtil.kor.GetString(CommUtil.normal);

                buffer += "------------------------------------------";
                buffer += "\n";
                // The notice text from settings is inserted as-is, so any line breaks it holds go
                // straight to the printer.
                buffer += Properties.Settings.Default.Notice;
                buffer += "\n";
                buffer += "------------------------------------------";
                buffer += "\n";
                buffer += "\n";
                buffer += "\n";
                buffer += CommUtil.kor.GetString(CommUtil.printEnd);
                buffer += "\n";
                // Encoding once at the end sends the control sequences and Korean text in a single
                // write.
                data = CommUtil.kor.GetBytes(buffer);

                CommUtil._serialPort.Write(data, 0, data.Length);
                CommUtil._serialPort.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\n영수증을 인쇄할 수 없습니다.", "오류", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// 결제 버튼 클릭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PayButton_Click(object sender, RoutedEventArgs e)
        {
            // Exactly "KIS" selects KISUtil's approval call; every other maker value goes to the
            // NICE branch.
            if (Properties.Settings.Default.CATMaker == "KIS")
            {
                int nRetCode = 0;
                int nLen = 0;
                byte[] byteData = new byte[4096];
                // MakeSendData fills byteData with a "D1" request for payAmount and returns its
                // length, which tells CAT_Approval2 how much of the 4096-byte buffer to send.
                nLen = KISUtil.MakeSendData("D1", "00", this.payAmount, nLen, byteData);
                //NEW 규격의 결제 메서드 호출 부분
                byte[] byteReadData = new byte[4096];
                // A return code of 0 means a reply arrived in byteReadData; approval itself is
                // judged afterwards from the parsed rejectCode.
                nRetCode = KISUtil.CAT_Approval2(Properties.Settings.Default.CATCOMPort, KISUtil.portSpeed, byteData, nLen, byteReadData);
                if (nRetCode == 0)
                {
                    this.vo = CommUtil.PrintCardReadData(byteReadData);
                    //결제성공
                    if (vo.rejectCode == "A")
                    {
                        //고객용 영수증 인쇄
                        CommUtil.Cancel();

                        PrintReceipt(this.vo, true);
                        //가맹점용 영수증 인쇄
                        CommUtil.Cancel();

                        // CommUtil.Cancel runs before each copy, and this one-second pause
                        // separates the customer copy from the merchant copy.
                        System.Threading.Thread.Sleep(1000);

                        PrintReceipt(this.vo, false);
                        // Setting DialogResult closes the dialog and returns true to the
                        // ShowDialog caller, which can then read the approval details from the
                        // public vo.
                        DialogResult = true;
                    }
                    else
                    {
                        // On any rejectCode other than "A", the terminal's two messages are shown
                        // and the window stays open for another attempt.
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
                // FS is the ASCII field separator character that delimits the NICE request fields.
                char FS = (char)(0x1C);
                // Set before the request so that cancelling or closing the window afterwards still
                // calls CommUtil.Cancel.
                this.portOpened = true;
                payStart = true;
                //NICE는 온라인 금액결제, 온라인 금액결제 취소만 사용
                string sendFormat = String.Format("D1{0}{0}{0}{1}{0}{0}{0}{2}{0}{0}{0}{0}{0}",
                    FS,
                    "00",
                    this.payAmount
                    );

                // Example: with payAmount 5000 the request is "D1", three FS, "00", three FS,
                // "5000", then five FS; every character is ASCII, so each becomes exactly one
                // byte.
                byte[] sendMsg = Encoding.GetEncoding(1252).GetBytes(sendFormat);
                byte[] receiveMsg = new byte[1024];
                // A return of 1 counts as a completed exchange; approval is then read from the
                // fifth reply byte, index 4, compared with 'A'.
                if (NICEUtil.ReqToCat(Properties.Settings.Default.CATCOMPort, NICEUtil.portSpeed, sendMsg, receiveMsg) == 1)
                {
                    if (receiveMsg[4] == 'A')
                    {
                        this.vo = CommUtil.PrintCardReadData(receiveMsg);


                        CommUtil.Cancel();
                        //고객용 영수증 인쇄
                        PrintReceipt(this.vo, true);
                        //가맹점용 영수증 인쇄
                        CommUtil.Cancel();

                        System.Threading.Thread.Sleep(1000);

                        PrintReceipt(this.vo, false);
                        DialogResult = true;
                    }
                    else
                    {
                        // The reply is parsed even on decline so the terminal's messages can be
                        // shown.
                        this.vo = CommUtil.PrintCardReadData(receiveMsg);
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
        /// 결제 취소 버튼 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PayCancelButton_Click(object sender, RoutedEventArgs e)
        {
            // portOpened is set only in the NICE branches, so after a KIS attempt this button just
            // closes the dialog.
            if (this.portOpened)
            {
                CommUtil.Cancel();
            }

            // Setting DialogResult to false closes the window, which raises Closed; when
            // portOpened is set, CommUtil.Cancel therefore runs here and again in Window_Closed.
            DialogResult = false;
        }

        /// <summary>
        /// 창닫기
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // This also covers closing through the title bar or after a successful payment, where
            // no cancel click happens.
            if (this.portOpened)
            {
                CommUtil.Cancel();
            }
        }

        /// <summary>
        /// 현금영수증 발행
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintCashReceiptButton_Click(object sender, RoutedEventArgs e)
        {
            if (Properties.Settings.Default.CATMaker == "KIS")
            {
                int nRetCode = 0;
                int nLen = 0;
                byte[] byteData = new byte[4096];
                // The KIS request uses "CC" as its kind, and the receipt type is converted: a
                // ComboBox item tagged "02" sends "01", any other tag sends "00".
                nLen = KISUtil.MakeSendData("CC", ((this.CashReceiptType.SelectedItem as ComboBoxItem).Tag.ToString() == "02") ? "01" : "00", this.payAmount, nLen, byteData);
                //NEW 규격의 결제 메서드 호출 부분
                byte[] byteReadData = new byte[4096];
                nRetCode = KISUtil.CAT_Approval2(Properties.Settings.Default.CATCOMPort, KISUtil.portSpeed, byteData, nLen, byteReadData);
                if (nRetCode == 0)
                {
                    // Cash replies go through PrintCashReadData and PrintCashReceipt instead of
                    // the card parser and PrintReceipt, and only one receipt is printed.
                    this.vo = CommUtil.PrintCashReadData(byteReadData);
                    //발행성공
                    if (vo.rejectCode == "A")
                    {

                        CommUtil.PrintCashReceipt(this.vo);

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
                char FS = (char)(0x1C);
                this.portOpened = true;
                payStart = true;
                //NICE는 온라인 금액결제, 온라인 금액결제 취소만 사용
                string sendFormat = String.Format("D3{0}{1}{0}{0}{0}{0}{0}{2}{0}{0}"+FS,
                    FS,
                    (this.CashReceiptType.SelectedItem as ComboBoxItem).Tag,
                    this.payAmount
                    );

                // Example: with tag "01" and payAmount 5000 the request is "D3", FS, "01", five
                // FS, "5000", then three FS, the last appended as a literal character after
                // formatting. The combo tag is sent as-is here, unlike the KIS branch.
                byte[] sendMsg = Encoding.GetEncoding(1252).GetBytes(sendFormat);
                byte[] receiveMsg = new byte[1024];
                int result = NICEUtil.ReqToCat(Properties.Settings.Default.CATCOMPort, NICEUtil.portSpeed, sendMsg, receiveMsg);
                // CommUtil.Cancel runs right after the exchange and before the result is checked,
                // so it happens whether the request succeeded or not.
                CommUtil.Cancel();
                if (result == 1)
                {
                    // Approval uses the same fifth-byte 'A' check as the card branch.
                    if (receiveMsg[4] == 'A')
                    {
                        this.vo = CommUtil.PrintCashReadData(receiveMsg);
                        CommUtil.PrintCashReceipt(this.vo);
                        DialogResult = true;
                    }
                    else
                    {
                        this.vo = CommUtil.PrintCashReadData(receiveMsg);
                        MessageBox.Show(vo.cancelMsg1 + " " + vo.cancelMsg2);
                    }
                }
            }
        }
    }
}
