/*
 * Drives a card terminal through the imported ReqToCat function and parses its replies into
 * CATPaymentResultVO objects. SearchCOMPort and OpenPort send the same three-byte request, "D5"
 * followed by FS. They treat a port as answering when the call returns 1 and reply byte 4 is 'A'.
 * SearchCOMPort tries every serial port; OpenPort tries only the port stored in
 * Settings.Default.CATCOMPort. PrintCardReadData and PrintCashReadData share one reply layout up
 * to the approval number, then continue with card-specific or cash-specific fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO.Ports;
using System.Drawing.Imaging;
using PelnoZa.VO;
using PelnoZa.Properties;

namespace PelnoZa.Util
{
    public class NICEUtil
    {
        #region DllImport
        /// <summary>
        /// ReqToCat takes a port number, a baud rate, the request bytes and a reply buffer. No
        /// lengths are passed, so the caller sizes RecvBuf. ReqStop takes no arguments.
        /// </summary>
        [DllImport("PosToCatReq.dll", CharSet = CharSet.Unicode)]
        public static extern int ReqToCat(int Port, int Baud, byte[] SendBuf, byte[] RecvBuf);

        [DllImport("PosToCatReq.dll", CharSet = CharSet.Unicode)]
        public static extern int ReqStop();
        #endregion

        /// <summary>
        /// Baud rate used by both probes.
        /// </summary>
        public static int portSpeed = 9600;
        /// <summary>
        /// Decoder for every reply field. Encoding.Default follows the runtime: the ANSI code page
        /// on .NET Framework, UTF-8 on .NET Core and later.
        /// </summary>
        public static Encoding kor = Encoding.Default;

        #region 캣포트 검색
        /// <summary>
        /// 캣포트 검색
        /// 단말기마다 캣에 연결되어 있는 포트가 다르기 때문에,
        /// 캣포트를 검색하여 Setting 한다.
        /// </summary>
        public static int SearchCOMPort()
        {
            int port = -1;
            string[] ports = SerialPort.GetPortNames();
            for (int i = 0; i < ports.Length; i++)
            {   // curPort (ex: "COM3")
                // A name like "COM3" becomes 3 once "COM" is removed.
                int portNo = Convert.ToInt32((ports[i]).Replace("COM", ""));
                byte[] buf = new byte[3];

                // Code page 1252 maps "D" and "5" to their ASCII bytes, so the request is those
                // two bytes followed by FS (0x1C).
                byte[] tmp = Encoding.GetEncoding(1252).GetBytes("D5");
                buf[0] = tmp[0];
                buf[1] = tmp[1];
                buf[2] = 0x1C;

                // Seven bytes are allocated for the reply; only byte 4 is examined.
                byte[] recvBuf = new byte[7];

                int error = ReqToCat(portNo, portSpeed, buf, recvBuf);

                // Byte 4 is the position the parsers below read as the one-byte result code. A
                // port counts as found only when the call returns 1 and that code is 'A'. The
                // first port that passes is returned; -1 means none did.
                if (error == 1 && recvBuf[4] == 'A')
                {
                    port = portNo;
                    break;
                }

            }
            return port;
        }
        #endregion

        #region Port Open
        /// <summary>
        /// Port Open
        /// </summary>
        /// <returns></returns>
        public static bool OpenPort()
        {
            // Sends the same probe as SearchCOMPort to the stored port. Returns true only for
            // return value 1 with 'A' at byte 4; any other return value or reply byte gives false.
            byte[] buf = new byte[3];

            byte[] tmp = Encoding.GetEncoding(1252).GetBytes("D5");
            buf[0] = tmp[0];
            buf[1] = tmp[1];
            buf[2] = 0x1C;

            byte[] recvBuf = new byte[7];

            // The port number comes from application settings rather than from a search.
            if (ReqToCat(Settings.Default.CATCOMPort, portSpeed, buf, recvBuf) == 1)
            {
                if(recvBuf[4] == (byte)'A')
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region 전문포멧

        /// <summary>
        /// Reads a card reply. The command is at bytes 1-2 and the result code at byte 4, and the
        /// remaining fields are delimited by FS, each scanned within its own window. A window with
        /// no FS takes the full window length and skips one more byte. Exceptions, including reads
        /// past the end of a short buffer, are swallowed, and the fields filled so far are
        /// returned.
        /// </summary>
        public static PelnoZa.VO.CATPaymentResultVO PrintCardReadData(byte[] readData)
        {
            PelnoZa.VO.CATPaymentResultVO cATPaymentResultVO = new PelnoZa.VO.CATPaymentResultVO();
            try
            {
                int nlength = 0;
                byte FSBytes = (byte)0x1C;
                byte[] szCommand = new byte[2];
                // Index 0 is skipped. The command occupies bytes 1-2 and byte 3 is its separator,
                // so the result code is at 4 and the first scanned field starts at 6.
                int readIndex = 1;
                Array.Copy(readData, readIndex, szCommand, 0, 2);
                readIndex = readIndex + 3;

                cATPaymentResultVO.serviceCode = kor.GetString(szCommand);

                byte[] szResultCode = new byte[1];
                Array.Copy(readData, readIndex, szResultCode, 0, 1);
                readIndex = readIndex + 2;

                cATPaymentResultVO.rejectCode = kor.GetString(szResultCode);

                // cancelMsg1 window: at most 21 bytes, readIndex through readIndex + 20. Example:
                // "OK" followed by FS gives length 2 and moves readIndex forward 3.
                for (int i = readIndex; i <= readIndex + 20; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szCancelData1 = new byte[nlength];
                Array.Copy(readData, readIndex, szCancelData1, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.cancelMsg1 = kor.GetString(szCancelData1);

                nlength = 0;

                // cancelMsg2 uses the same 21-byte window.
                for (int i = readIndex; i <= readIndex + 20; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szCancelData2 = new byte[nlength];
                Array.Copy(readData, readIndex, szCancelData2, 0, nlength);
                readIndex = readIndex + nlength + 1;
                cATPaymentResultVO.cancelMsg2 = kor.GetString(szCancelData2);

                nlength = 0;

                // The approval date here is delimited by FS within 13 bytes, unlike KISUtil's
                // parser, which copies 12 fixed bytes.
                for (int i = readIndex; i <= readIndex + 12; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szApprovalDate = new byte[nlength];

                Array.Copy(readData, readIndex, szApprovalDate, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.approveDatetime = kor.GetString(szApprovalDate);

                nlength = 0;

                // The amount window is 10 bytes, followed by 9 bytes for VAT and 13 for the
                // approval number.
                for (int i = readIndex; i <= readIndex + 9; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szAmount = new byte[nlength];

                Array.Copy(readData, readIndex, szAmount, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.amount = kor.GetString(szAmount);

                nlength = 0;

                for (int i = readIndex; i <= readIndex + 8; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szVat = new byte[nlength];

                Array.Copy(readData, readIndex, szVat, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.vat = kor.GetString(szVat);

                nlength = 0;

                for (int i = readIndex; i <= readIndex + 12; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szApprovalNo = new byte[nlength];

                Array.Copy(readData, readIndex, szApprovalNo, 0, nlength);
                readIndex = readIndex + nlength + 1;


                cATPaymentResultVO.approveNo = kor.GetString(szApprovalNo);

                //발급사코드 
                nlength = 0;

                // Two fixed two-byte codes follow, each with one separator byte: distCode, then
                // cardCode.
                byte[] szDistCode = new byte[2];
                Array.Copy(readData, readIndex, szDistCode, 0, 2);
                readIndex = readIndex + 3;

                cATPaymentResultVO.distCode = kor.GetString(szDistCode);

                //신용카드코드 
                byte[] szCardCode = new byte[2];
                Array.Copy(readData, readIndex, szCardCode, 0, 2);
                readIndex = readIndex + 3;

                cATPaymentResultVO.cardCode = kor.GetString(szCardCode);

                // distName and cardName each scan up to 21 bytes. nlength is still 0 here because
                // the fixed reads above leave it unchanged.
                for (int i = readIndex; i <= readIndex + 20; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szDistName = new byte[nlength];
                Array.Copy(readData, readIndex, szDistName, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.distName = kor.GetString(szDistName);

                nlength = 0;

                for (int i = readIndex; i <= readIndex + 20; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szCardName = new byte[nlength];
                Array.Copy(readData, readIndex, szCardName, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.cardName = kor.GetString(szCardName);

                nlength = 0;

                // deptCode window is 16 bytes; the card number window after it is 23.
                for (int i = readIndex; i <= readIndex + 15; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szDeptCode = new byte[nlength];
                Array.Copy(readData, readIndex, szDeptCode, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.deptCode = kor.GetString(szDeptCode);

                nlength = 0;
                for (int i = readIndex; i <= readIndex + 22; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szCardNo = new byte[nlength];
                Array.Copy(readData, readIndex, szCardNo, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.cardNo = kor.GetString(szCardNo);

                nlength = 0;

                // Installment months, serialNo and catId are fixed at 2, 4 and 10 bytes, each
                // followed by one separator.
                byte[] szDivideMonths = new byte[2];


                Array.Copy(readData, readIndex, szDivideMonths, 0, 2);
                readIndex = readIndex + 3;

                cATPaymentResultVO.divideMonths = kor.GetString(szDivideMonths);

                byte[] szStoreNo = new byte[4];
                Array.Copy(readData, readIndex, szStoreNo, 0, 4);
                readIndex = readIndex + 5;

                cATPaymentResultVO.serialNo = kor.GetString(szStoreNo);

                byte[] szIdCode = new byte[10];
                Array.Copy(readData, readIndex, szIdCode, 0, 10);
                readIndex = readIndex + 11;

                cATPaymentResultVO.catId = kor.GetString(szIdCode);

                // The signature window allows up to 2097 bytes. Those bytes are decoded through
                // kor, so signData holds that decoded text, not the raw bytes.
                for (int i = readIndex; i <= readIndex + 2096; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szSignData = new byte[nlength];
                Array.Copy(readData, readIndex, szSignData, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.signData = kor.GetString(szSignData);

                nlength = 0;
            }
            catch (Exception)
            {
            }
            return cATPaymentResultVO;
        }
        /// <summary>
        /// Reads a cash reply using the same opening layout as PrintCardReadData through approveNo.
        /// It then reads distName, a two-byte cashReceiptCode, the card number, serialNo, catId and
        /// a fixed 72-byte cashMsg1. Exceptions are swallowed as in the card parser, so a short
        /// reply returns a partly filled object.
        /// </summary>
        public static PelnoZa.VO.CATPaymentResultVO PrintCashReadData(byte[] readData)
        {
            PelnoZa.VO.CATPaymentResultVO cATPaymentResultVO = new PelnoZa.VO.CATPaymentResultVO();
            try
            {
                int nlength = 0;
                byte FSBytes = (byte)0x1C;
                byte[] szCommand = new byte[2];

                int readIndex = 1;
                Array.Copy(readData, readIndex, szCommand, 0, 2);
                readIndex = readIndex + 3;

                cATPaymentResultVO.serviceCode = kor.GetString(szCommand);

                byte[] szResultCode = new byte[1];
                Array.Copy(readData, readIndex, szResultCode, 0, 1);
                readIndex = readIndex + 2;

                cATPaymentResultVO.rejectCode = kor.GetString(szResultCode);

                // The leading variable fields use the same windows as the card parser: 21, 21, 13,
                // 10, 9 and 13 bytes.
                for (int i = readIndex; i <= readIndex + 20; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }
                    nlength = nlength + 1;
                }

                byte[] szCancelData1 = new byte[nlength];
                Array.Copy(readData, readIndex, szCancelData1, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.cancelMsg1 = kor.GetString(szCancelData1);

                nlength = 0;

                for (int i = readIndex; i <= readIndex + 20; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szCancelData2 = new byte[nlength];
                Array.Copy(readData, readIndex, szCancelData2, 0, nlength);
                readIndex = readIndex + nlength + 1;
                cATPaymentResultVO.cancelMsg2 = kor.GetString(szCancelData2);

                nlength = 0;

                for (int i = readIndex; i <= readIndex + 12; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szApprovalDate = new byte[nlength];

                Array.Copy(readData, readIndex, szApprovalDate, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.approveDatetime = kor.GetString(szApprovalDate);

                nlength = 0;

                for (int i = readIndex; i <= readIndex + 9; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szAmount = new byte[nlength];

                Array.Copy(readData, readIndex, szAmount, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.amount = kor.GetString(szAmount);

                nlength = 0;

                for (int i = readIndex; i <= readIndex + 8; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szVat = new byte[nlength];

                Array.Copy(readData, readIndex, szVat, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.vat = kor.GetString(szVat);

                nlength = 0;

                for (int i = readIndex; i <= readIndex + 12; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szApprovalNo = new byte[nlength];

                Array.Copy(readData, readIndex, szApprovalNo, 0, nlength);
                readIndex = readIndex + nlength + 1;
                cATPaymentResultVO.approveNo = kor.GetString(szApprovalNo);

                //발급사명
                nlength = 0;

                // distName comes straight after the approval number here, where the card reply
                // first has two fixed codes.
                for (int i = readIndex; i <= readIndex + 20; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szDistName = new byte[nlength];

                Array.Copy(readData, readIndex, szDistName, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.distName = kor.GetString(szDistName);

                nlength = 0;

                //현금영수증코드
                byte[] szCashReceiptCode = new byte[2];
                // cashReceiptCode is two fixed bytes plus a separator.
                Array.Copy(readData, readIndex, szCashReceiptCode, 0, 2);
                readIndex = readIndex + 3;

                cATPaymentResultVO.cashReceiptCode = kor.GetString(szCashReceiptCode);

                // The number after the receipt code scans at most 20 bytes, while the card reply
                // allows 23.
                for (int i = readIndex; i <= readIndex + 19; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                byte[] szCardNo = new byte[nlength];
                Array.Copy(readData, readIndex, szCardNo, 0, nlength);
                readIndex = readIndex + nlength + 1;

                cATPaymentResultVO.cardNo = kor.GetString(szCardNo);

                nlength = 0;

                // serialNo and catId are fixed at 4 and 10 bytes, each followed by a separator.
                byte[] szStoreNo = new byte[4];
                Array.Copy(readData, readIndex, szStoreNo, 0, 4);
                readIndex = readIndex + 5;

                cATPaymentResultVO.serialNo = kor.GetString(szStoreNo);

                byte[] szIDCode = new byte[10];
                Array.Copy(readData, readIndex, szIDCode, 0, 10);
                readIndex = readIndex + 11;

                cATPaymentResultVO.catId = kor.GetString(szIDCode);

                // The final message is copied as exactly 72 bytes. If readData is shorter, the
                // copy throws, the handler swallows it, and cashMsg1 is never assigned.
                byte[] szCashMsg1 = new byte[72];
                Array.Copy(readData, readIndex, szCashMsg1, 0, 72);
                readIndex = readIndex + 73;
                cATPaymentResultVO.cashMsg1 = kor.GetString(szCashMsg1);
            }
            catch (Exception)
            {
            }
            return cATPaymentResultVO;

        }

        #endregion
    }
}
