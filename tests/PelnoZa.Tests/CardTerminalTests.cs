/*
 * Checks the card terminal helpers against hand-built byte buffers. One test builds a request with
 * KISUtil.MakeSendData and checks its framing byte by byte. The others hand a fixed reply to the
 * KISUtil or NICEUtil parsers and check which field lands in which property. Every reply goes
 * through Reply, so the parsers always get a full-size buffer with zeros after the text, and
 * fields are told apart only by the FS separator.
 */
using System;
using System.Text;
using PelnoZa.Util;
using Xunit;

namespace PelnoZa.Tests
{
    /// <summary>
    /// Card payment: PaymentPopup builds the KIS request with MakeSendData and reads the
    /// terminal's reply, in a 4096-byte buffer, with the KIS or NICE parser.
    /// </summary>
    public class CardTerminalTests
    {
        /// <summary>
        /// ASCII file separator (0x1C), the byte between every pair of fields in the requests and
        /// replies built here.
        /// </summary>
        private const string FS = "\u001c";

        /// <summary>
        /// Copies the ASCII text to the start of a 4096-byte array and leaves the rest zero, so
        /// each parser must find the reply's end inside a full buffer. Encoding.ASCII turns
        /// non-ASCII characters into '?', so replies here stay plain ASCII.
        /// </summary>
        private static byte[] Reply(string text)
        {
            byte[] buffer = new byte[4096];
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            Array.Copy(bytes, buffer, bytes.Length);
            return buffer;
        }

        [Fact]
        public void KisRequestCarriesServiceMonthsAndAmountThenEtxAndLrc()
        {
            byte[] buffer = new byte[4096];

            // The returned length counts every byte written: three header bytes, the field text,
            // ETX and the LRC byte.
            int length = KISUtil.MakeSendData("D1", "00", 15000, 0, buffer);

            // The frame opens with STX (0x02), followed by the two fixed bytes checked here.
            Assert.Equal(new byte[] { 0x02, 207, 0x20 }, new[] { buffer[0], buffer[1], buffer[2] });
            // Empty fields stay as bare separators. The amount goes as decimal text (15000),
            // today's date as yyMMdd, then twelve separators and a closing Y.
            string fields = "D1" + FS + FS + FS + "00" + FS + "15000" + FS + "0" + FS + "0" + FS
                + DateTime.Now.ToString("yyMMdd") + new string('\u001c', 12) + "Y";
            // Subtracting 5 drops the three header bytes and the two trailing bytes (ETX, LRC),
            // leaving exactly the field text.
            Assert.Equal(fields, Encoding.ASCII.GetString(buffer, 3, length - 5));
            Assert.Equal(0x03, buffer[length - 2]);
            // LRC is the XOR of every byte from index 1 through ETX, skipping only STX, then OR
            // 0x20. For example, an XOR of 0x05 is sent as 0x25.
            byte lrc = 0;
            for (int i = 1; i < length - 1; i++)
            {
                lrc ^= buffer[i];
            }
            Assert.Equal((byte)(lrc | 0x20), buffer[length - 1]);
        }

        [Fact]
        public void KisApprovedReplyFillsCardFields()
        {
            // An approved reply. The card name and issuer name are padded to 20 characters, and
            // the parser keeps that padding.
            var vo = KISUtil.PrintCardCashReadData(Reply("\u000212345678D1" + FS + "123456789AB"
                + "9410-12**-****-3456" + FS + "00" + FS + "15000" + FS + "1364" + FS + "0" + FS
                + "30012345" + FS + "240101123000" + FS + "OK" + FS
                + "016" + FS + "BC CARD".PadRight(20) + FS + "026" + FS + "BC ISSUER".PadRight(20) + FS
                + "7890" + FS + "0001"));

            Assert.Equal("D1", vo.serviceCode);
            // With an approval number present the parser reports A; the next test shows B when
            // that field is empty.
            Assert.Equal("A", vo.rejectCode);
            Assert.Equal("9410-12**-****-3456", vo.cardNo);
            Assert.Equal("15000", vo.amount);
            Assert.Equal("1364", vo.vat);
            Assert.Equal("30012345", vo.approveNo);
            Assert.Equal("240101123000", vo.approveDatetime);
            Assert.Equal("BC CARD".PadRight(20), vo.cardName);
            // Two code/name pairs follow the message, and distCode takes the second code, not the
            // first.
            Assert.Equal("026", vo.distCode);
            Assert.Equal("7890", vo.deptCode);
            Assert.Equal("0001", vo.serialNo);
        }

        [Fact]
        public void KisReplyWithoutApprovalNumberIsDeclinedWithItsMessage()
        {
            // A declined reply: the approval-number field is empty and the next field holds the
            // reason.
            var vo = KISUtil.PrintCardCashReadData(Reply("\u000212345678D1" + FS + "123456789AB"
                + "9410-12**-****-3456" + FS + "00" + FS + "15000" + FS + "1364" + FS + "0" + FS
                + FS + "240101123000" + FS + "LIMIT EXCEEDED" + FS
                + "000" + FS + "CALL THE ISSUER".PadRight(20) + FS));

            Assert.Equal("B", vo.rejectCode);
            // On a decline, approveNo carries the reason text and the padded notice goes to
            // cancelMsg1. cardName stays null.
            Assert.Equal("LIMIT EXCEEDED", vo.approveNo);
            Assert.Equal("CALL THE ISSUER".PadRight(20), vo.cancelMsg1);
            Assert.Null(vo.cardName);
        }

        [Fact]
        public void NiceCardReplyFillsCardFields()
        {
            // A NICE reply starts with the service code straight after STX and carries its own
            // reject code field.
            var vo = NICEUtil.PrintCardReadData(Reply("\u0002D1" + FS + "A" + FS + FS + FS
                + "240101123000" + FS + "15000" + FS + "1364" + FS + "30012345" + FS
                + "02" + FS + "11" + FS + "SHINHAN" + FS + "SHINHAN CARD" + FS + "7890" + FS
                + "9410-12**-****-3456" + FS + "03" + FS + "0001" + FS + "CAT0000001" + FS + "SIGN" + FS));

            Assert.Equal("D1", vo.serviceCode);
            Assert.Equal("A", vo.rejectCode);
            Assert.Equal("240101123000", vo.approveDatetime);
            Assert.Equal("15000", vo.amount);
            Assert.Equal("30012345", vo.approveNo);
            Assert.Equal("SHINHAN CARD", vo.cardName);
            Assert.Equal("9410-12**-****-3456", vo.cardNo);
            Assert.Equal("03", vo.divideMonths);
            Assert.Equal("CAT0000001", vo.catId);
            Assert.Equal("SIGN", vo.signData);
        }

        [Fact]
        public void NiceCashReplyFillsReceiptFields()
        {
            // Padded to 72 characters, and cashMsg1 keeps that padding. As the last field, the
            // message has no separator after it.
            string message = "CASH RECEIPT ISSUED".PadRight(72);
            var vo = NICEUtil.PrintCashReadData(Reply("\u0002B1" + FS + "A" + FS + FS + FS
                + "240101123000" + FS + "15000" + FS + "1364" + FS + "123456789" + FS
                + "NTS" + FS + "01" + FS + "010****5678" + FS + "0001" + FS + "CAT0000001" + FS + message));

            Assert.Equal("B1", vo.serviceCode);
            Assert.Equal("123456789", vo.approveNo);
            Assert.Equal("NTS", vo.distName);
            Assert.Equal("01", vo.cashReceiptCode);
            Assert.Equal("010****5678", vo.cardNo);
            Assert.Equal("CAT0000001", vo.catId);
            Assert.Equal(message, vo.cashMsg1);
        }
    }
}
