/*
 * Talks to a card payment terminal on a serial port through imported native functions, building
 * request frames and parsing replies. SearchCOMPort probes each serial port with CAT_Status at
 * portSpeed to locate the terminal. MakeSendData writes a request frame into a caller-owned buffer
 * and closes it with setLRC, which appends a check byte after ETX. PrintCardCashReadData walks a
 * reply buffer through fixed offsets and FS-delimited fields, decodes text with kor, and fills a
 * CATPaymentResultVO.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.IO.Ports;
using System.Drawing.Imaging;
using PelnoZa.VO;


namespace PelnoZa.Util
{
    public class KISUtil
    {
        /// <summary>
        /// ASCII control codes. STX, ETX and CR feed setLRC, and FS (0x1C) is the field separator
        /// that MakeSendData writes as byte 28.
        /// </summary>
        private const Int32 STX = 0x02;

        private const Int32 EOT = 0x04;
        private const Int32 ACK = 0x06;
        private const Int32 NAK = 0x15;
        private const Int32 DC4 = 0x14;
        private const Int32 ESC = 0x1b;
        private const Int32 ENQ = 0x05;
        private const Int32 ETX = 0x03;
        private const Int32 FS = 0x1c;
        private const Int32 CR = 0x0D;


        #region DllImport

        /// <summary>
        /// Every import takes a COM port number and a baud rate. Byte arrays are passed to the
        /// native side as buffers, so the caller must size them.
        /// </summary>
        [DllImport("KisCatDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CAT_Status(Int32 ComNo, Int32 iBaudRate);

        [DllImport("KisCatDll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CAT_Approval(Int32 ComNo, Int32 iBaudRate, byte[] szSendData, Int32 SendLen, byte[] szRecvData);

        [DllImport("KisCatDll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CAT_Approval2(Int32 ComNo, Int32 iBaudRate, byte[] szSendData, Int32 SendLen, byte[] szRecvData);

        [DllImport("KisCatDll.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CAT_KickDrawer(Int32 ComNo, Int32 iBaudRate);

        /// <summary>
        /// CharSet.Unicode marshals the amount and file name strings as UTF-16.
        /// </summary>
        [DllImport("KisCatDll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CAT_GetSign(Int32 ComNo, Int32 iBaudRate, string szTranAmt, string szFileName, Int32 szFileNameLen);

        [DllImport("KisCatDll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CAT_Print(Int32 ComNo, Int32 iBaudRate, byte[] szPrtData, Int32 szPrtDatalen);

        [DllImport("KisCatDll.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 CAT_UploadData(Int32 ComNo, Int32 iBaudRate, byte[] szRecvData);
        #endregion

        /// <summary>
        /// Baud rate that SearchCOMPort passes to CAT_Status; it is public and static, so a single
        /// value serves every caller.
        /// </summary>
        public static int portSpeed = 9600;
        /// <summary>
        /// Decoder for reply fields. Encoding.Default follows the runtime: the ANSI code page on
        /// .NET Framework, UTF-8 on .NET Core and later.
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
            // Returns the first port, in GetPortNames order, for which CAT_Status returns zero or
            // more. Returns -1 when no port answers that way. A name like "COM3" becomes 3 once
            // "COM" is removed.
            int port = -1;
            string[] ports = SerialPort.GetPortNames();
            foreach (string curPort in ports)
            {   // curPort (ex: "COM3")
                int portNo = Convert.ToInt32(curPort.Replace("COM", ""));
                if (KISUtil.CAT_Status(portNo, portSpeed) >= 0)
                {
                    port = portNo;
                    break;
                }
            }
            return port;
        }


        #endregion


        #region LRC 설정
        /// <summary>
        /// LRC 설정 처리
        /// </summary>
        /// <param name="m_iSendLen"></param>
        /// <param name="m_szSendData"></param>
        /// <returns></returns>
        private static Int32 setLRC(Int32 m_iSendLen, byte[] m_szSendData)
        {
            // The check byte starts at 0 for a frame beginning with STX and at CR otherwise. It
            // XORs every byte from index 1 through ETX, sets bit 0x20, stores the result right
            // after ETX and returns the length plus one. Example: 02 41 03 with length 3 goes
            // 0x41, then 0x42, then 0x62, which is stored at index 3, and 4 is returned.
            byte LRC = 0;

            if (m_szSendData[0] != STX)
                LRC = (byte)CR;
            Int32 iCnt = 0;
            iCnt = 1;
            // The scan stops at the first ETX or when iCnt reaches m_iSendLen. In the second case
            // the byte at iCnt is still XORed in, and the check byte goes one past it.
            while (m_szSendData[iCnt] != ETX)
            {
                if (iCnt >= m_iSendLen)
                    break;
                LRC = (byte)(LRC ^ m_szSendData[iCnt++]);
            }

            LRC = (byte)(LRC ^ m_szSendData[iCnt++]);
            // Setting 0x20 keeps the check byte at 0x20 or above, so it can never equal STX, ETX
            // or FS.
            LRC = (byte)(LRC | 0x20);
            // The buffer needs one spare byte after ETX for this write.
            m_szSendData[iCnt] = LRC;
            m_iSendLen++;
            return m_iSendLen;
        }

        #endregion


        #region Send시 : Byte 배열을 String으로

        /// <summary>
        /// Same conversion as CommonSpec.byteStrToString: five bytes are skipped at each end and
        /// each remaining byte becomes three characters, so 0x1C becomes "1C;".
        /// </summary>
        public static string byteStrToString(byte[] str)
        {
            string returnStr = string.Empty;
            for (int i = 5; i < str.Length - 5; i++)
            {
                returnStr += (str[i].ToString("X2")) + ";";
            }
            return returnStr;
        }

        #endregion

        #region Send 전문 만들기
        /// <summary>
        /// 카드서비스
        /// </summary>
        /// <param name="serviceCode">서비스코드(신용승인:D1, 승인취소:D2, IC승인:DJ)</param>
        /// <param name="divideMonths">할부개월</param>
        /// <param name="price">결제금액</param>
        /// <param name="m_iSendLen"></param>
        /// <param name="m_szSendData"></param>
        /// <returns></returns>
        public static int MakeSendData(string serviceCode, string divideMonths,  int price,
            Int32 m_iSendLen, byte[] m_szSendData)
        {
            // Appends a complete frame to m_szSendData starting at m_iSendLen and returns the new
            // length, check byte included. If the caller's buffer is too small, an index write or
            // Array.ConstrainedCopy throws. Starting at 0 with serviceCode "D1", divideMonths "00"
            // and price 15000, the frame is 41 bytes through ETX and 42 with the check byte.
            byte[] bytes = null;
            // Never reassigned, so the field written from it below carries no bytes, only its
            // separators.
            string bizSeNo = string.Empty;


            m_szSendData[m_iSendLen] = 2; m_iSendLen++; //STX
            m_szSendData[m_iSendLen] = 207; m_iSendLen++; //송수신 코드(Payment CAT:207)
            m_szSendData[m_iSendLen] = 32; m_iSendLen++; //공백삽입
            // Encoding.Default gives one byte per character for ASCII codes such as "D1".
            bytes = System.Text.Encoding.Default.GetBytes(serviceCode);
            Array.ConstrainedCopy(bytes, 0, m_szSendData, m_iSendLen, bytes.Length);
            m_iSendLen += bytes.Length;  //서비스 코드(신용승인:D1, 승인취소:D2, IC승인:DJ, 카드조회:C1, 현금승인:G1, 현금조회:B1)

            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS

            bytes = System.Text.Encoding.Default.GetBytes(divideMonths);
            Array.ConstrainedCopy(bytes, 0, m_szSendData, m_iSendLen, bytes.Length);
            m_iSendLen += bytes.Length;  //할부개월

            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS

            // The amount is written as unpadded decimal text, so 15000 takes five bytes and the
            // following FS marks its end.
            bytes = System.Text.Encoding.Default.GetBytes(price.ToString());
            Array.ConstrainedCopy(bytes, 0, m_szSendData, m_iSendLen, bytes.Length);
            m_iSendLen += bytes.Length;  //거래금액

            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            bytes = System.Text.Encoding.Default.GetBytes("0");
            Array.ConstrainedCopy(bytes, 0, m_szSendData, m_iSendLen, bytes.Length);
            m_iSendLen += bytes.Length;  //면세금액

            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            bytes = System.Text.Encoding.Default.GetBytes("0");
            Array.ConstrainedCopy(bytes, 0, m_szSendData, m_iSendLen, bytes.Length);
            m_iSendLen += bytes.Length; //부가세

            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS

            // Today's date from the local clock as yyMMdd, always six bytes.
            bytes = System.Text.Encoding.Default.GetBytes(DateTime.Now.ToString("yyMMdd"));
            Array.ConstrainedCopy(bytes, 0, m_szSendData, m_iSendLen, bytes.Length);
            m_iSendLen += bytes.Length; //카드유효기간

            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            // Encoding an empty string appends nothing, so this field is empty between its
            // separators.
            bytes = System.Text.Encoding.Default.GetBytes("");
            Array.ConstrainedCopy(bytes, 0, m_szSendData, m_iSendLen, bytes.Length);
            m_iSendLen += bytes.Length;

            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS FS (거래상대방 정보)
            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            bytes = System.Text.Encoding.Default.GetBytes(bizSeNo);
            Array.ConstrainedCopy(bytes, 0, m_szSendData, m_iSendLen, bytes.Length);
            m_iSendLen += bytes.Length; //사업자번호 > 주패스제휴시 학생증번호 뒷자리(현금영수증상품권결제시)

            // Nine separators in a row leave eight empty fields before the final "Y" value.
            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            m_szSendData[m_iSendLen] = 28; m_iSendLen++; //FS
            bytes = System.Text.Encoding.Default.GetBytes("Y"); //Spotion ID 조회 여부(승인:Y, 당일취소:N)
            Array.ConstrainedCopy(bytes, 0, m_szSendData, m_iSendLen, bytes.Length);
            m_iSendLen += bytes.Length;
            // setLRC looks for this ETX to know where the check byte goes.
            m_szSendData[m_iSendLen] = 3; m_iSendLen++; //ETX

            m_iSendLen = setLRC(m_iSendLen, m_szSendData);

            return m_iSendLen;

        }



        #endregion

        #region 전문포멧

        /// <summary>
        /// Walks readData with readIndex. Fixed-width fields are copied by count; variable ones are
        /// found by scanning for FS inside a bounded window. Each step past a field adds one byte
        /// for its separator. Any exception, such as a read past the end of a short reply, is
        /// swallowed, and the object is returned with the fields set so far.
        /// </summary>
        public static PelnoZa.VO.CATPaymentResultVO PrintCardCashReadData(byte[] readData)
        {
            PelnoZa.VO.CATPaymentResultVO cATPaymentResultVO = new PelnoZa.VO.CATPaymentResultVO();
            try
            {
                int nlength = 0;
                byte FSBytes = (byte)0x1C;
                string strRejectCode = "";
                byte[] szServiceCode = new byte[2];
                // The service code sits at bytes 9 and 10. The jumps of 3, 9 and 2 that follow put
                // the card number at index 23.
                int readIndex = 9;
                Array.Copy(readData, readIndex, szServiceCode, 0, 2);
                readIndex = readIndex + 3;

                cATPaymentResultVO.serviceCode = kor.GetString(szServiceCode);

                readIndex = readIndex + 9;

                readIndex = readIndex + 2;

                // Scans at most 22 bytes, readIndex through readIndex + 21, for FS. If none is
                // found, the field is taken as 22 bytes and the next byte is skipped as if it were
                // the separator. Example: "1234" followed by FS gives length 4 and moves readIndex
                // forward 5.
                for (int i = readIndex; i <= readIndex + 21; i++)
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

                // Installment months are read as exactly two bytes plus one separator, with no
                // scan.
                byte[] szDivideMonths = new byte[2];

                Array.Copy(readData, readIndex, szDivideMonths, 0, 2);
                readIndex = readIndex + 3;

                cATPaymentResultVO.divideMonths = kor.GetString(szDivideMonths);

                // The amount window and the VAT window after it are each 10 bytes.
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

                for (int i = readIndex; i <= readIndex + 9; i++)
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

                // This field is stepped over; its bytes are not stored.
                for (int i = readIndex; i <= readIndex + 9; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                readIndex = readIndex + nlength + 1;

                nlength = 0;

                // The window here is 13 bytes. An empty field sets rejectCode to B and a non-empty
                // one to A. That choice later decides where the approval number and the 20-byte
                // name block are stored.
                for (int i = readIndex; i <= readIndex + 12; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                if (nlength == 0)
                {
                    strRejectCode = "B";
                }
                else
                {
                    strRejectCode = "A";
                }
                cATPaymentResultVO.rejectCode = strRejectCode;

                byte[] szApprovalNo = new byte[nlength];

                Array.Copy(readData, readIndex, szApprovalNo, 0, nlength);
                readIndex = readIndex + nlength + 1;
                cATPaymentResultVO.approveNo = kor.GetString(szApprovalNo);

                nlength = 0;

                // The 12-byte date is read by count, and readIndex moves exactly 12, with no
                // separator skipped after it.
                byte[] szApprovalDate = new byte[12];
                Array.Copy(readData, readIndex, szApprovalDate, 0, 12);
                readIndex = readIndex + 12;
                cATPaymentResultVO.approveDatetime = kor.GetString(szApprovalDate);

                // Up to 17 bytes are stepped over without being stored.
                for (int i = readIndex; i <= readIndex + 16; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }
                readIndex = readIndex + nlength + 1;

                nlength = 0;

                for (int i = readIndex; i <= readIndex + 22; i++)
                {
                    if (readData[i].Equals(FSBytes))
                    {
                        break;
                    }

                    nlength = nlength + 1;
                }

                // For a B reply the approval number comes from this field, up to 23 bytes,
                // replacing the empty one read earlier.
                if (strRejectCode == "B")
                {
                    szApprovalNo = new byte[nlength];

                    Array.Copy(readData, readIndex, szApprovalNo, 0, nlength);
                    cATPaymentResultVO.approveNo = kor.GetString(szApprovalNo);
                }

                readIndex = readIndex + nlength + 1;

                //신용카드코드 
                nlength = 0;

                // The card code is 3 bytes plus a separator, followed by a 20-byte block plus a
                // separator.
                byte[] szCardCode = new byte[3];
                Array.Copy(readData, readIndex, szCardCode, 0, 3);
                readIndex = readIndex + 4;

                cATPaymentResultVO.cardCode = kor.GetString(szCardCode);

                byte[] szCardName = new byte[20];
                Array.Copy(readData, readIndex, szCardName, 0, 20);

                // The same 20 bytes go to cardName for an A reply and to cancelMsg1 for a B reply.
                if (strRejectCode == "A")
                {
                    cATPaymentResultVO.cardName = kor.GetString(szCardName);
                }
                else
                {
                    cATPaymentResultVO.cancelMsg1 = kor.GetString(szCardName);
                }
                readIndex = readIndex + 21;

                nlength = 0;

                //발급사코드 
                byte[] szDistCode = new byte[3];
                // distCode and distName use the same 3 + 1 and 20 + 1 byte layout as the card code
                // and name.
                Array.Copy(readData, readIndex, szDistCode, 0, 3);
                readIndex = readIndex + 4;
                cATPaymentResultVO.distCode = kor.GetString(szDistCode);

                byte[] szDistName = new byte[20];
                Array.Copy(readData, readIndex, szDistName, 0, 20);
                readIndex = readIndex + 21;

                cATPaymentResultVO.distName = kor.GetString(szDistName);

                // deptCode window: up to 16 bytes, followed by a fixed four-byte serialNo.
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

                byte[] szStoreNo = new byte[4];
                Array.Copy(readData, readIndex, szStoreNo, 0, 4);
                readIndex = readIndex + 5;
                cATPaymentResultVO.serialNo = kor.GetString(szStoreNo);
            }
            catch (Exception)
            {
            }
            return cATPaymentResultVO;

        }

        #endregion
    }
}
