/*
 * Prints work orders through YARNDNData and YARNDNReport in a temporary folder, then reopens the
 * day's Excel file and checks each order's sheet cell by cell against the queried rows. The folder
 * holds the template and is made the current directory, so the relative template and output paths
 * resolve inside it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using ReflectionStudio.Core.Database;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class YARNDNReportTests : IDisposable
    {
        /// <summary>
        /// A new random folder per test class instance, which xUnit creates for each test.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string previousFolder = Environment.CurrentDirectory;

        // 临时工作目录，模板放在代码打开的路径（在 Linux 上这个 Windows 路径是一个文件名）
        public YARNDNReportTests()
        {
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZENVARELStandard.xls"),
                Path.Combine(folder, "C:\\intex.w\\Report\\ZENVAREL\\ZENVARELStandard.xls"));
            Environment.CurrentDirectory = folder;
        }

        public void Dispose()
        {
            // Restored before deleting so the folder is not the current directory while it is
            // removed.
            Environment.CurrentDirectory = previousFolder;
            Directory.Delete(folder, true);
        }

        // 如 GenerateReport 那样接好 YARNDNData 与 YARNDNReport，打印 setUI
        private static void Print(DataSet setUI, string FKRS, string FLFD, string FPOS)
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>
            {
                { "Company", "ZENVAREL" },
                { "ExcelFile", "ZENVAREL\\ZENVARELStandard.xls" },
                { "ABPAUFKRS", FKRS },
                { "ABPAUFLFD", FLFD },
                { "ABPAUFPOS", FPOS }
            };
            YARNDNData m_DataX = new YARNDNData(dicParamater);
            m_DataX.exAgent._app.Visible = false;
            YARNDNReport m_rpt = new YARNDNReport(dicParamater);
            m_rpt.dsSource = setUI;
            m_rpt.PrintType = "JustExcel";
            // The report writes through the data object's agent; without this its exAgent is null.
            m_rpt.exAgent = m_DataX.exAgent;
            m_rpt.WriteExcelReport("EXCEL");
        }

        private static HSSFWorkbook DayFile()
        {
            using (FileStream stream = File.OpenRead("Warehouse\\发纱单" + DateTime.Now.ToString("yyyyMMdd") + ".xls"))
            {
                return new HSSFWorkbook(stream);
            }
        }

        private static string Cell(ISheet sheet, int row, int column)
        {
            // 1-based like ExcelAgent; a missing row or cell throws, failing the test.
            return sheet.GetRow(row - 1).GetCell(column - 1).StringCellValue;
        }

        private static void AssertSheet(ISheet sheet, DataTable table)
        {
            string[] columns = { "ARTICLE", "COLORDES", "SPINNINGLOT", "DYELOT", "QTY", "WEI", "REQARTICLE", "SPACE", "FACTORY" };
            for (int i = 0; i < table.Rows.Count; i++)
            {
                for (int j = 0; j < columns.Length; j++)
                {
                    // Data row i lands on sheet row 4 + i, in columns 1 to 9 in the order above:
                    // the first row's ARTICLE is at row 4, column 1.
                    Assert.Equal(table.Rows[i][columns[j]].ToString(), Cell(sheet, 4 + i, 1 + j));
                }
            }
            // GetRow is 0-based, so this is sheet row 4 + count, the row right after the data,
            // which must not exist.
            Assert.Null(sheet.GetRow(3 + table.Rows.Count));
            // The header in row 2 is expected to come from the last data row.
            DataRow last = table.Rows[table.Rows.Count - 1];
            Assert.Equal("客户：" + last["SUPPLIER"], Cell(sheet, 2, 1));
            Assert.Equal(last["WORDERNO"], Cell(sheet, 2, 3));
            Assert.Equal(last["SORDERNO"], Cell(sheet, 2, 5));
            Assert.Equal(last["ISSUEDAT"], Cell(sheet, 2, 9));
        }

        [Fact]
        public void PrintWritesEachOrdersSheetIntoTheDaysFile()
        {
            INTEXDataSet setUI = new INTEXDataSet();
            setUI.Merge(YARNDNDataTests.Query("VW", "1234", "1"));
            Print(setUI, "VW", "1234", "1");
            // Copied before Clear empties setUI's tables.
            DataTable first = setUI.Tables["YARNDN"].Copy();

            setUI.Clear();
            setUI.Merge(YARNDNDataTests.Query("AB", "567", "2"));
            Print(setUI, "AB", "567", "2");
            // Printing the same order twice must still leave one sheet for it, hence two sheets in
            // all.
            Print(setUI, "AB", "567", "2");

            HSSFWorkbook workbook = DayFile();
            Assert.Equal(2, workbook.NumberOfSheets);
            // The later prints must have unselected the first order's sheet.
            Assert.False(workbook.GetSheet("VW-1234-1").IsSelected);
            AssertSheet(workbook.GetSheet("VW-1234-1"), first);
            AssertSheet(workbook.GetSheet("AB-567-2"), setUI.Tables["YARNDN"]);
        }

        [Fact]
        public void PrintBeforeAnyQueryWritesNoRows()
        {
            // An empty data set: the sheet must still carry the template's header in row 3 and
            // have no row 4.
            Print(new INTEXDataSet(), "VW", "1234", "1");

            ISheet sheet = DayFile().GetSheet("VW-1234-1");
            Assert.Equal("纱线品种", Cell(sheet, 3, 1));
            Assert.Null(sheet.GetRow(3));
        }
    }
}
