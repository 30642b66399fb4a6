/*
 * Writes the queried YARNDN rows into a copy of a fixed Excel template through the exAgent
 * supplied by the window. The constructor reads the order keys and company from the parameter
 * dictionary and fixes the column order. WriteExcelReport opens the template, creates the output
 * sheet and fills it, then leaves the remaining work to BaseReport.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Data;
using System.Data.OracleClient;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using ReflectionStudio.Core.Events;

namespace WPFExcelReport
{
    public class YARNDNReport : BaseReport
    {
        #region 变量
        private String ABPAUFFKRS;
        private String ABPAUFFLFD;
        private String ABPAUFFPOS;
        private String strCompany = "ZENVAREL";
        private String strExcelFile = "";
        private String sheetName = "";
        #endregion 变量

        String Standard = "YARNDN";
        String filePath = @"C:\intex.w\Report\ZENVAREL\ZENVARELStandard.xls";

        #region 构造

        public YARNDNReport() { }

        /// <summary>
        /// Throws if any of the keys ABPAUFKRS, ABPAUFLFD, ABPAUFPOS, Company or ExcelFile is
        /// missing. The ExcelFile value is read but then replaced by the fixed template path.
        /// </summary>
        public YARNDNReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {
            this.ABPAUFFKRS = dicParamater["ABPAUFKRS"].ToString().Trim();
            this.ABPAUFFLFD = dicParamater["ABPAUFLFD"].ToString().Trim();
            this.ABPAUFFPOS = dicParamater["ABPAUFPOS"].ToString().Trim();

            this.strCompany = dicParamater["Company"].ToString().Trim();
            this.strExcelFile = dicParamater["ExcelFile"].ToString().Trim();

            this.strExcelFile = "ZENVAREL\\ZENVARELStandard.xls";

            // This order fixes the sheet layout: ARTICLE is written at y equal to yStart, and
            // FACTORY at yStart plus 8.
            columns.Add("ARTICLE");
            columns.Add("COLORDES");            
            columns.Add("SPINNINGLOT");
            columns.Add("DYELOT");
            columns.Add("QTY");
            columns.Add("WEI");                       
            columns.Add("REQARTICLE");            
            columns.Add("SPACE");            
            columns.Add("FACTORY");

        }

        #endregion 构造

        #region 方法

        /// <summary>
        /// x advances once per DataRow, starting at xStart, and y once per listed column, starting
        /// again at yStart for each row. A missing YARNDN table makes dt null, and the error is
        /// only logged.
        /// </summary>
        public void FillInExcelData(ArrayList columns, DataSet setSoruce, int xStart = 2, int yStart = 1)
        {
            try
            {
                int x = xStart;
                int y = yStart;
                DataTable dt = setSoruce.Tables["YARNDN"];
                foreach (DataRow dr in dt.Rows)
                {
                    y = yStart;
                    foreach (string colName in columns)
                    {                       
                         exAgent.SetCellValue(x, y, dr[colName].ToString());                       
                        y++;
                    }

                    x++;
                    // These header cells are rewritten for every row, so they end up holding the
                    // values of the last row.
                    exAgent.SetCellValue(2, 9, dr["ISSUEDAT"].ToString());
                    exAgent.SetCellValue(2, 1, "客户：" + dr["SUPPLIER"].ToString());
                    exAgent.SetCellValue(2, 3, dr["WORDERNO"].ToString());
                    exAgent.SetCellValue(2, 5, dr["SORDERNO"].ToString());
                }
            }

            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);
            }
        }

        private void HideNullRows()
        {
            try
            {
                string RID;

                int y = 5;
                int yEnd = 26;
                int yQty = 7;
                int cmpQty = 6;
                for (int i = y; i <= yEnd; i++)
                {
                    RID = exAgent.GetRangeValue(i, i, cmpQty, yQty).Trim();
                    if (RID != "0")
                    {
                        exAgent.HideRows(i, cmpQty, i, yQty);                   
                    }
                }
            }
            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);
            }
        }

        public override void WriteExcelReport(string fileType)
        {
            String FileName = "";
            String sheetName = "";
            String SheetType = "YARNDN";

            strExcelFile = "ZENVAREL\\ZENVARELStandard.xls";
            String fileTemplate = "C:\\intex.w\\Report\\" + strExcelFile;
            exAgent.Open(fileTemplate);

            exAgent.Company = this.strCompany;
            exAgent.strExcelFile = this.strExcelFile;

			string NewDate = System.DateTime.Now.ToString("yyyyMMdd");
            // The output name joins the Warehouse folder, a fixed prefix and today's date
            // formatted as yyyyMMdd.
            FileName = "Warehouse\\发纱单" + NewDate + @".xls";

            // The sheet is named from the unpadded order keys, for example F1-12-3.
            sheetName = this.ABPAUFFKRS + "-" + this.ABPAUFFLFD + "-" + this.ABPAUFFPOS;

            //建立基础文件
            exAgent.CreateNewSheet(FileName, SheetType, sheetName, "", "");

            //写入模板数据
            FillInExcelData(this.columns, this.dsSource, 4, 1);

            // The base class runs last, after the sheet holds all the data.
            base.WriteExcelReport(fileType);
        }

        #endregion 方法
    }
}
