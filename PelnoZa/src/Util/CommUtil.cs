/*
 * Builds a cash-receipt slip from a CATPaymentResultVO and writes it as raw bytes to a serial port
 * whose number and speed come from the application settings. It also routes card and cash result
 * parsing, and cancellation, to KISUtil or NICEUtil according to the CATMaker setting. All members
 * are static and share one SerialPort, which PrintCashReceipt closes, reconfigures, opens, writes
 * to and closes again on every call.
 */
using System;
using System.Text;
using System.IO.Ports;
using System.Windows;
using PelnoZa.VO;

namespace PelnoZa.Util
{
    class CommUtil
    {
        /// <summary>
        /// Shared by every caller. PrintCashReceipt closes it before changing its settings because
        /// SerialPort rejects a PortName change while the port is open. That Close also releases a
        /// port left open by an earlier print that failed.
        /// </summary>
        public static SerialPort _serialPort = new SerialPort();

        /// <summary>
        /// Printer control sequences. They are turned into text with kor, spliced into the receipt
        /// string, and then encoded again with the same encoding, so they go out in the order they
        /// appear in the text.
        /// </summary>
        public static byte[] widthX2 = new byte[] { 0x1b, 0x21, 0x20 };
        public static byte[] heightX2 = new byte[] { 0x1b, 0x21, 0x10 };
        public static byte[] normal = new byte[] { 0x1b, 0x21, 0x00 };

        public static byte[] printStart = new byte[] { 0x1c, 0x70, 0x02, 0x00 };
        public static byte[] preFeeding = new byte[] { 0x1b, 0x64, 0x06 };
        public static byte[] printEnd = new byte[] { 0x1b, 0x69 };
        public static byte[] postFeeding = new byte[] { 0x1b, 0x64, 0x01 };

        /// <summary>
        /// Used both to turn the control bytes into text and to encode the finished slip, so the
        /// Korean labels and the sequences go through one encoding.
        /// </summary>
        public static Encoding kor = Encoding.Default;

        /// <summary>
        /// When CATMaker is "KIS", card and cash results go through the same KISUtil parser. Any
        /// other value uses the NICEUtil card parser.
        /// </summary>
        public static CATPaymentResultVO PrintCardReadData(byte[] readData)
        {
            if (Properties.Settings.Default.CATMaker == "KIS")
            {
                return KISUtil.PrintCardCashReadData(readData);
            }
            else
            {
                return NICEUtil.PrintCardReadData(readData);
            }
        }

        /// <summary>
        /// Same split as PrintCardReadData, except that the non-KIS branch uses the NICEUtil cash
        /// parser.
        /// </summary>
        public static CATPaymentResultVO PrintCashReadData(byte[] readData)
        {
            if (Properties.Settings.Default.CATMaker == "KIS")
            {
                return KISUtil.PrintCardCashReadData(readData);
            }
            else
            {
                return NICEUtil.PrintCashReadData(readData);
            }
        }

        public static void PrintCashReceipt(CATPaymentResultVO vo)
        {
            try
            {
                _serialPort.Close();
                _serialPort.PortName = "COM" + Properties.Settings.Default.CATCOMPort;
                // The speed follows the same KIS/other split as the parsers, while data bits and
                // stop bits are fixed.
                _serialPort.BaudRate = Properties.Settings.Default.CATMaker == "KIS" ? KISUtil.portSpeed : NICEUtil.portSpeed;
                _serialPort.DataBits = 8;
                _serialPort.StopBits = StopBits.One;
                _serialPort.Open();

                // 매출표 현금영수증
                String strCashData = kor.GetString(printStart);
                strCashData += "\n";
                strCashData += "------------------------------------------";
                strCashData += "\n";
                strCashData += kor.GetString(widthX2);
                strCashData += vo.distName;
                strCashData += kor.GetString(normal);
                strCashData += "매출표 현금승인";
                strCashData += "\n";
                strCashData += "CATID:  " + vo.catId + "         " + "일련번호:  " + vo.serialNo;
                strCashData += "\n";
                strCashData += kor.GetString(widthX2);
                strCashData += vo.cardNo;
                strCashData += kor.GetString(normal);
                strCashData += "\n";
                strCashData += "거래일시: " + vo.approveDatetime;
                strCashData += "\n";
                strCashData += "승인번호: ";
                strCashData += kor.GetString(widthX2);
                strCashData += vo.approveNo;
                strCashData += "\n";

                // Codes "01" to "04" each pick a label. Any other code leaves acquire null, and
                // concatenating null in C# adds nothing, so the line prints only its prefix.
                string acquire = null;
                switch (vo.cashReceiptCode)
                {
                    case "01": acquire = "소비자"; break;
                    case "02": acquire = "사업자"; break;
                    case "03": acquire = "자진발급"; break;
                    case "04": acquire = "일반영수증"; break;
                }
                strCashData += kor.GetString(normal);
                strCashData += "매입사명: " + acquire;
                strCashData += "\n";
                strCashData += "------------------------------------------";
                strCashData += "\n";
                // The supply amount is the total minus VAT: amount "11000" and vat "1000" give
                // 10000, formatted with group separators as "10,000" and left-padded to 8
                // characters. A null or non-numeric amount or vat makes Int32.Parse throw, so the
                // catch runs and nothing is written.
                strCashData += "거래  금액                        " + string.Format("{0:#,##0}", (Int32.Parse(vo.amount) - Int32.Parse(vo.vat))).PadLeft(8);
                strCashData += "\n";
                strCashData += "부  가  세                        " + string.Format("{0:#,##0}", (Int32.Parse(vo.vat))).PadLeft(8);
                strCashData += "\n";
                strCashData += "총  합  계                        " + string.Format("{0:#,##0}", (Int32.Parse(vo.amount))).PadLeft(8);
                strCashData += "\n";
                strCashData += "------------------------------------------";

                strCashData += "\n";
                strCashData += vo.cashMsg1;
                strCashData += "\n";
                strCashData += "\n";
                strCashData += kor.GetString(printEnd);
                strCashData += "\n";

                // The whole slip is encoded and sent in one Write before the port closes. If
                // anything above throws, this Close is not reached and the port stays open until
                // the next call closes it first.
                byte[] writeData = kor.GetBytes(strCashData);
                _serialPort.Write(writeData, 0, writeData.Length);
                _serialPort.Close();
            }
            catch (Exception exp)
            {
                // Every failure lands here, from opening the port to an unparsable amount, and the
                // user sees only the exception message and a fixed Korean notice.
                MessageBox.Show(exp.Message + "\n" + "현금 영수증을 인쇄할 수 없습니다.", "오류", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Only a non-KIS terminal gets a stop request; with CATMaker "KIS" this method does
        /// nothing.
        /// </summary>
        public static void Cancel()
        {
            if(Properties.Settings.Default.CATMaker != "KIS")
            {
                NICEUtil.ReqStop();
            }            
        }
    }
}
