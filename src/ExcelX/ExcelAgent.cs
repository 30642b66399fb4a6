/*
 * Loads a template .xls with NPOI, copies one of its sheets under a new name into the target
 * file's workbook (or a new workbook), reads and writes cells on that copy, and saves it back.
 * Open must run before CreateNewSheet, which sets the workbook, sheet and file name that the other
 * methods use.
 */
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelX.ExcelLib
{
    /// <summary>
    /// 用 NPOI 读写 .xls 工作簿：打开模板，从模板复制工作表，写入单元格，保存
    /// 行、列从 1 开始，与 Excel 的 Cells 相同
    /// </summary>
    public class ExcelAgent
    {
        #region 变量
        /// <summary>
        /// Created with every agent; the tests set its Visible to false before printing.
        /// </summary>
        public Microsoft.Office.Interop.Excel.Application _app = new Microsoft.Office.Interop.Excel.Application();
        public string Company;
        public string strExcelFile;

        private HSSFWorkbook template;
        private HSSFWorkbook workbook;
        private ISheet sheet;
        private string fileName;
        #endregion 变量

        #region 方法
        public void Open(string fileTemplate)
        {
            template = Read(fileTemplate);
        }

        /// <summary>
        /// 打开当天的文件（没有则新建），把模板的 sheetType 工作表复制为 sheetName（同名的先删除）
        /// </summary>
        public void CreateNewSheet(string fileName, string sheetType, string sheetName, string sheetNameX, string sheetNameY)
        {
            this.fileName = fileName;
            // Reading an existing file keeps the sheets written to it earlier.
            workbook = File.Exists(fileName) ? Read(fileName) : new HSSFWorkbook();
            int index = workbook.GetSheetIndex(sheetName);
            // Removing a same-named sheet first lets a repeated print replace its sheet instead of
            // clashing on the name.
            if (index >= 0)
            {
                workbook.RemoveSheetAt(index);
            }
            ((HSSFSheet)template.GetSheet(sheetType)).CopyTo(workbook, sheetName, true, true);
            // Looked up again rather than reused, since the removal can shift indexes.
            index = workbook.GetSheetIndex(sheetName);
            sheet = workbook.GetSheetAt(index);
            // 复制来的工作表都带着选中标记：只选中并激活新的一张，免得 Excel 打开时成组
            workbook.SetActiveSheet(index);
            workbook.SetSelectedTab(index);
        }

        public void SetCellValue(int row, int column, string value)
        {
            // Converts to 0-based and creates a missing row or cell; an existing cell is reused,
            // so the template's formatting stays. Example: (4, 1) writes row index 3, cell index
            // 0.
            IRow sheetRow = sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1);
            ICell cell = sheetRow.GetCell(column - 1) ?? sheetRow.CreateCell(column - 1);
            cell.SetCellValue(value);
        }

        private string GetCellValue(int row, int column)
        {
            // A missing row or cell reads as an empty string.
            ICell cell = sheet.GetRow(row - 1)?.GetCell(column - 1);
            return cell == null ? "" : cell.ToString();
        }

        public string GetRangeValue(int rowStart, int rowEnd, int columnStart, int columnEnd)
        {
            string value = "";
            // Concatenates cells row by row with no separator, so rows 1–2 by columns 1–2 give
            // A1+B1+A2+B2; a start past its end gives an empty string.
            for (int row = rowStart; row <= rowEnd; row++)
                for (int column = columnStart; column <= columnEnd; column++)
                    value += GetCellValue(row, column);
            return value;
        }

        public void HideRows(int rowStart, int columnStart, int rowEnd, int columnEnd)
        {
            for (int row = rowStart; row <= rowEnd; row++)
            {
                (sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1)).ZeroHeight = true;
            }
        }

        /// <summary>
        /// 保存工作簿，文件夹不存在时先建立
        /// </summary>
        public void Save()
        {
            // A relative file name resolves against the current directory.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            using (FileStream stream = File.Create(fileName))
            {
                workbook.Write(stream);
            }
        }

        private static HSSFWorkbook Read(string file)
        {
            // The stream is closed after loading, so Save can overwrite the same file.
            using (FileStream stream = File.OpenRead(file))
            {
                return new HSSFWorkbook(stream);
            }
        }
        #endregion 方法
    }
}
