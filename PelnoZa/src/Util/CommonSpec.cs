/*
 * Splits a received byte frame into named fields according to a text layout, then renders those
 * fields for display. Spec carries the layout as comma-separated strings. The CommonSpec
 * constructor turns the frame into a semicolon-separated hex string, walks it with a running
 * offset to fill 값, and reports count mismatches in message boxes. Print then lists each field,
 * either as raw hex text or decoded through HexArrToString, depending on 인코딩여부.
 */
using System;
using System.Text;
using System.Windows;

namespace PelnoZa.Util
{
    /// <summary>
    /// Layout strings read by CommonSpec. 필드개수 must parse as an integer, and the three arr members
    /// are comma lists read by position, so entry i of each one describes field i.
    /// </summary>
    internal class Spec
    {
        public string 전문 = string.Empty;
        public string 필드개수 = string.Empty;
        public string arr필드명 = string.Empty;
        public string arr길이 = string.Empty;
        public string arr인코딩여부 = string.Empty;

        public Spec(string 전문, string 필드개수, string arr필드명, string arr길이, string arr인코딩여부)
        {
            this.전문 = 전문;
            this.필드개수 = 필드개수;
            this.arr필드명 = arr필드명;
            this.arr길이 = arr길이;
            this.arr인코딩여부 = arr인코딩여부;
        }
    }

    internal class CommonSpec
    {
        public int 필드개수;
        public string[] 필드명;
        public int[] 길이;
        public int[] 인코딩여부;
        public string[] 값;
        public int offset;
        public string 전문 = string.Empty;
        public int DL = 3;

        public CommonSpec(Spec spec, byte[] aInputStr, int DL)
        {
            string hexStr = string.Empty;
            try
            {
                hexStr = byteStrToString(aInputStr);
                this.DL = DL;
                전문 = spec.전문;
                필드개수 = Convert.ToInt32(spec.필드개수);
                필드명 = spec.arr필드명.Split(',');

                string[] lengths = spec.arr길이.Split(',');
                길이 = new int[lengths.Length];
                for (int i = 0; i < lengths.Length; i++)
                {
                    // A length entry starting with F is split at the underscore and its second
                    // part is taken, so "FSS_10" gives 10 while "4" gives 4. An F entry with no
                    // underscore throws, and the catch below handles it.
                    길이[i] = Convert.ToInt32(lengths[i].Substring(0, 1) == "F" ? lengths[i].Split('_')[1] : lengths[i]);
                }

                string[] encodings = spec.arr인코딩여부.Split(',');
                인코딩여부 = new int[encodings.Length];
                for (int i = 0; i < encodings.Length; i++)
                {
                    // These are field indices: Print treats field i as listed when i appears
                    // anywhere in this array.
                    인코딩여부[i] = Convert.ToInt32(encodings[i]);
                }

                값 = new string[필드개수];
                for (int i = 0; i < 필드개수; i++)
                {
                    // Fields tagged F are delimited by the FS byte, which appears in hexStr as
                    // "1C;". Every byte takes exactly three characters ending in ';', so "1C;" can
                    // only match on a byte boundary. The number after the underscore plays no part
                    // in cutting these fields.
                    if (lengths[i].Substring(0, 1) == "F")
                    {
                        switch (lengths[i].Substring(0, 3))
                        {
                            case "FSS":
                            case "FSC":
                                // The value starts DL characters past offset, skipping the
                                // separator that offset points at, and runs up to the next "1C;".
                                // Offset is left on that separator for the next field. Example
                                // with DL 3: hexStr "1C;41;42;1C;" at offset 0 gives value
                                // "41;42;" and a new offset of 9.
                                값[i] = hexStr.Substring(offset + DL, hexStr.IndexOf("1C;", offset + DL) - (offset + DL));
                                offset = hexStr.IndexOf("1C;", offset + DL);
                                continue;
                            case "FSE":
                                값[i] = hexStr.Substring(offset + DL, hexStr.IndexOf("1C;", offset + DL) - (offset + DL));
                                offset = hexStr.IndexOf("1C;", offset + DL);
                                // Unlike FSS and FSC, FSE also steps over the closing separator,
                                // so a fixed field that follows starts right after it.
                                offset += DL;
                                continue;
                            default:
                                // Any other F code leaves 값[i] null and does not move offset.
                                continue;
                        }
                    }
                    // A fixed field of 길이[i] bytes spans 길이[i] * DL characters. A length of 4 with
                    // DL 3 takes 12 characters, such as "41;42;43;44;".
                    값[i] = hexStr.Substring(offset, 길이[i] * DL);
                    offset += 길이[i] * DL;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(offset.ToString() + " (" + ex.StackTrace + ")");
            }
            finally
            {
                // Runs even after a failure, comparing the parsed name and length counts with
                // 필드개수.
                if (필드개수 != 필드명.Length)
                {
                    MessageBox.Show(필드명.Length.ToString() + "필드개수, 필드명 카운트 불일치");
                }
                if (필드개수 != 길이.Length)
                {
                    MessageBox.Show(길이.Length.ToString() + "필드개수, 길이 카운트 불일치");
                }
            }
        }

        /// <summary>
        /// Drops the first five and last five bytes and writes each remaining byte as two uppercase
        /// hex digits plus ';'. A 12-byte array yields only bytes 5 and 6, such as "41;42;". An
        /// array of 10 bytes or fewer yields an empty string.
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

        /// <summary>
        /// Rebuilds bytes from text like "41;42;", ignoring the empty piece after the last ';'. It
        /// returns "[decoded], [input]", for example "[AB], [41;42;]" under an ASCII-compatible
        /// default code page. An empty input gives "[], []", and null or non-hex input gives the
        /// "[!ERR]" form.
        /// </summary>
        public static string HexArrToString(string str)
        {
            string returnStr = string.Empty;
            try
            {
                string[] hexArr = str.Split(';');
                byte[] bytes = new byte[hexArr.Length - 1];
                for (int i = 0; i < bytes.Length; i++)
                {
                    bytes[i] = Convert.ToByte(hexArr[i], 16);
                }
                returnStr = string.Format("[{0}], [{1}]", Encoding.Default.GetString(bytes), str);
            }
            catch
            {
                returnStr = string.Format("[!ERR], [{0}]", str);
            }
            return returnStr;
        }

        public string Print()
        {
            string result = string.Empty;
            try
            {
                for (int i = 0; i < 필드개수; i++)
                {
                    bool encoded = false;
                    foreach (int index in 인코딩여부)
                    {
                        if (i == index)
                        {
                            encoded = true;
                            break;
                        }
                    }
                    // The name is padded to 25 characters and then cut to its first 25 bytes in
                    // the default encoding, so every name column is 25 bytes wide even when names
                    // hold multi-byte characters.
                    string name = Encoding.Default.GetString(Encoding.Default.GetBytes(필드명[i].PadRight(25, ' ')), 0, 25);
                    // Each line looks like "[03] [004] name: value". Listed fields show the stored
                    // hex text unchanged; all other fields go through HexArrToString.
                    result += string.Format("\r\n[{0:00}] [{1:000}] {2}: {3}", i, 길이[i], name, encoded ? 값[i] : HexArrToString(값[i]));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(offset.ToString() + " (" + ex.StackTrace + ")");
            }
            return result;
        }
    }
}
