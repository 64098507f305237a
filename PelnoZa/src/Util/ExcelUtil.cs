/*
 * Reads an .xls or .xlsx workbook into a DataSet through ExcelDataReader, picking the binary or
 * Open XML reader by file extension. It also formats digit strings into hyphenated phone numbers,
 * choosing the grouping by prefix and length.
 */
using Excel;
using System;
using System.Data.OleDb;
using System.IO;

namespace PelnoZa.Util
{
    public class ExcelUtil
    {

        //엑셀 2003용
        private static string Excel03ConString = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties='Excel 8.0;HDR={1}'";
        //엑셀 2007용
        private static string Excel07ConString = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties='Excel 8.0;HDR={1}'";


        public static System.Data.DataSet LoadExcel(string filePath,bool rbHeaderYes)
        {
            // The switch compares the extension case-sensitively, so only the lowercase ".xls" and
            // ".xlsx" select a reader.
            string fileExt = Path.GetExtension(filePath);

            // Opened for reading only; File.Open throws if the file does not exist.
            FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read);

            IExcelDataReader reader = null;

            switch(fileExt)
            {
                case ".xls":
                    reader = ExcelReaderFactory.CreateBinaryReader(fs);
                    break;
                case ".xlsx":
                    reader = ExcelReaderFactory.CreateOpenXmlReader(fs);
                    break;
                default:
                    break;
            }

            // When true, the first row of each sheet supplies the column names instead of being
            // read as data.
            reader.IsFirstRowAsColumnNames = rbHeaderYes;
            // ExcelDataReader produces one DataTable per worksheet.
            System.Data.DataSet ds = reader.AsDataSet();
            reader.Close();
            return ds;

        }

        /// <summary>
        /// Returns null for a non-string, an empty value, non-digits, or a number too short for its
        /// pattern. Examples: "010-1234-5678" gives "010-1234-5678", "0111234567" gives
        /// "011-123-4567", "0212345678" gives "02-1234-5678", "021234567" gives "02-123-4567".
        /// </summary>
        public static string FormatPhoneNo(object obj)
        {
            if(System.String.IsNullOrEmpty(obj as string)){ return null; }

            string tel = obj as string;
            string ret = null;

            //하이픈을 지운다.
            tel = tel.Replace("-", "");
            try
            {
                // This only checks that every character is a digit. It parses as long, so any
                // 11-digit number fits ("03112345678" would overflow an int).
                long.Parse(tel);
                // Prefix 01 keeps three leading digits. The middle group has three digits when the
                // total is 10 and four otherwise, and only the digits the pattern covers are kept.
                if(tel.StartsWith("01"))
                {
                    ret = tel.Substring(0, 3) + "-" + (tel.Length == 10 ? tel.Substring(3, 3) : tel.Substring(3, 4)) + "-" +
                    (tel.Length == 10 ? tel.Substring(6, 4) : tel.Substring(7, 4));
                }
                else if(tel.StartsWith("02"))
                {
                    // Prefix 02 keeps two leading digits. Ten digits split 4-4 after it, and any
                    // other length splits 3-4 from index 2, as "021234567" does.
                    ret = tel.Substring(0, 2) + "-" + (tel.Length == 10 ? tel.Substring(2, 4) : tel.Substring(2, 3)) + "-" +
                    (tel.Length == 10 ? tel.Substring(6, 4) : tel.Substring(5, 4));
                }
                else
                {
                    // Every other prefix keeps three leading digits and uses a four-digit middle
                    // group only at length 11. For example, "0311234567" becomes "031-123-4567".
                    ret = tel.Substring(0, 3) + "-" + (tel.Length == 11 ? tel.Substring(3, 4) : tel.Substring(3, 3)) + "-" +
                    (tel.Length == 11 ? tel.Substring(7, 4) : tel.Substring(6, 4));
                }
                return ret;
            }
            catch
            {
                // Both long.Parse failures and out-of-range Substring calls end up here.
                return null;
            }
        }


        
    }
}
