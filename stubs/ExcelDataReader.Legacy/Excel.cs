// Stand-in for ExcelDataReader 2.x's API (namespace Excel), which ExcelUtil is written against:
// it hands the workbook to the served ExcelDataReader 3.6 and fills the DataSet itself, since
// 3.6's AsDataSet lives in ExcelDataReader.DataSet, which is not served.
using System;
using System.Data;
using System.IO;

namespace Excel
{
    public interface IExcelDataReader : IDisposable
    {
        /// <summary>
        /// When true, AsDataSet takes each sheet's first row as its column names.
        /// </summary>
        bool IsFirstRowAsColumnNames { get; set; }

        /// <summary>
        /// One DataTable per sheet, named after it.
        /// </summary>
        DataSet AsDataSet();

        void Close();
    }

    public static class ExcelReaderFactory
    {
        public static IExcelDataReader CreateBinaryReader(Stream fileStream)
        {
            return new Reader(ExcelDataReader.ExcelReaderFactory.CreateBinaryReader(fileStream));
        }

        public static IExcelDataReader CreateOpenXmlReader(Stream fileStream)
        {
            return new Reader(ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(fileStream));
        }

        private class Reader : IExcelDataReader
        {
            private readonly ExcelDataReader.IExcelDataReader reader;

            public Reader(ExcelDataReader.IExcelDataReader reader)
            {
                this.reader = reader;
            }

            public bool IsFirstRowAsColumnNames { get; set; }

            public DataSet AsDataSet()
            {
                DataSet ds = new DataSet();
                do
                {
                    DataTable table = ds.Tables.Add(reader.Name);
                    bool header = IsFirstRowAsColumnNames;
                    while (reader.Read())
                    {
                        for (int i = table.Columns.Count; i < reader.FieldCount; i++)
                        {
                            string name = header ? Convert.ToString(reader.GetValue(i)) : null;
                            table.Columns.Add(string.IsNullOrEmpty(name) || table.Columns.Contains(name) ? "Column" + i : name, typeof(object));
                        }
                        if (header)
                        {
                            header = false;
                            continue;
                        }
                        DataRow row = table.NewRow();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            row[i] = reader.GetValue(i) ?? DBNull.Value;
                        }
                        table.Rows.Add(row);
                    }
                } while (reader.NextResult());
                return ds;
            }

            public void Close()
            {
                reader.Close();
            }

            public void Dispose()
            {
                reader.Dispose();
            }
        }
    }
}
