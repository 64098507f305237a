/*
 * Checks ExcelUtil on two copies of one member workbook, one .xlsx and one .xls, each read with
 * and without taking its first row as column names. Also checks FormatPhoneNo, which puts dashes
 * into a phone cell by prefix and length and gives null for anything it can't format.
 */
using System;
using System.IO;
using PelnoZa.Util;
using Xunit;

namespace PelnoZa.Tests
{
    /// <summary>
    /// The customer import (SettingControl) reads a workbook through ExcelUtil.LoadExcel and
    /// formats every phone cell with FormatPhoneNo.
    /// </summary>
    public class ExcelUtilTests
    {
        private static string Data(string name)
        {
            // Resolves against the test output directory, so the workbooks must be copied there
            // with the build.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        [Theory]
        [InlineData("members.xlsx")]
        [InlineData("members.xls")]
        public void HeaderRowNamesTheColumns(string file)
        {
            // With true, the first row becomes the column names, so two of the three rows remain
            // as data. The table takes the sheet's name.
            var ds = ExcelUtil.LoadExcel(Data(file), true);

            var table = ds.Tables[0];
            Assert.Equal("Members", table.TableName);
            Assert.Equal("전화번호", table.Columns[1].ColumnName);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("김철수", table.Rows[0][0]);
            Assert.Equal("010-1234-5678", table.Rows[0][1]);
            // Numeric cells come back as double, not as text.
            Assert.Equal(5.0, table.Rows[1][2]);
        }

        [Theory]
        [InlineData("members.xlsx")]
        [InlineData("members.xls")]
        public void WithoutHeaderTheFirstRowIsData(string file)
        {
            // With false, the header row stays as the first of three data rows.
            var table = ExcelUtil.LoadExcel(Data(file), false).Tables[0];

            Assert.Equal(3, table.Rows.Count);
            Assert.Equal("이름", table.Rows[0][0]);
            // A phone cell read as text keeps its digits undashed; dashing is left to
            // FormatPhoneNo.
            Assert.Equal("0212345678", table.Rows[2][1]);
        }

        /// <summary>
        /// Eleven digits split 3-4-4 and ten digits 3-3-4. A two-digit prefix instead takes 2-4-4
        /// at ten digits and 2-3-4 at nine. Already-dashed input comes back as given. Letters, too
        /// few digits, empty text and a double cell all give null.
        /// </summary>
        [Theory]
        [InlineData("010-1234-5678", "010-1234-5678")]
        [InlineData("0111234567", "011-123-4567")]
        [InlineData("0212345678", "02-1234-5678")]
        [InlineData("021234567", "02-123-4567")]
        [InlineData("0311234567", "031-123-4567")]
        [InlineData("031-1234-5678", "031-1234-5678")]
        [InlineData("07012345678", "070-1234-5678")]
        [InlineData("010-12ab-5678", null)]
        [InlineData("0101234", null)]
        [InlineData("", null)]
        [InlineData(1012345678.0, null)]
        public void FormatPhoneNoDashesByPrefix(object cell, string expected)
        {
            Assert.Equal(expected, ExcelUtil.FormatPhoneNo(cell));
        }
    }
}
