/*
 * A WPF document page that looks up the goods-issue records of one work order and exports them to
 * Excel. SetUp takes the Oracle connection and service proxy from the shared parameter dictionary
 * and builds the UIData schema. Window_Loaded then creates the detached dwUI row from that schema,
 * so SetUp has to run first. The Query button fills dwUI with the three order keys, has YARNDNData
 * run the query, and merges the result into the setUI resource shown in MasterDg. The Report
 * button hands that same setUI to YARNDNReport, so a report contains only what the last query
 * loaded.
 */
using ExcelX.ExcelLib;
using Labs.Filtering;
using Microsoft.Win32;
using ReflectionStudio.Components.UserControls;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OracleClient;
using System.Diagnostics;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Xps.Packaging;
using WPFExcelReport;
using ReflectionStudio.Core.Database;
using System.Diagnostics.CodeAnalysis;

namespace WPFExcelReport
{
    /// <summary>
    /// YARNDN.xaml 的交互逻辑
    /// </summary>
    
    public partial class YARNDN : DocumentBase
    {
        #region 变量

        private int ThreadCount = 0;
        private int finishedcount = 0;
        private int totalrecord = 0;

        public OracleConnection OracleDB;
        public OracleCommand orlReadCommand = new OracleCommand();
        public IntexReptServBLClient proxy;
        private Dictionary<string, object> dicParamater;
        private YARNDNData m_Data;
        private YARNDNData m_DataX;
        public DataSet setResult;
        private DataRow dwUI;
        private YARNDNReport m_rpt;

        bool flagRegenerateLastMonthData = false;
        ExcelAgent m_exAgent;
        private DatePicker dateChooser;

        #endregion 变量

        #region 构造
        public YARNDN()
        {
            InitializeComponent();
            this.Name = "纱线发货单";
            this.Title = "纱线发货单";
        }
        #endregion 构造

        #region 获取数据

        /// <summary>
        /// Looked up from the page resources on every access. TryFindResource yields null when the
        /// key is missing, which is why Window_Loaded tests it before use.
        /// </summary>
        public INTEXDataSet setUI
        {
            get
            {
                return (INTEXDataSet)TryFindResource("iNTEXDataSet");
            }
        }

        private DataSet setANINFOR = new DataSet();
        private DataTable tableUI;
        private string LASTINVDATE;

        #endregion 获取数据

        #region 方法

        public override void SetUp(Dictionary<string, object> dicParamater)
        {
            try
            {
                base.SetUp(dicParamater);
                InitializeComponent();

                this.dicParamater = dicParamater;
                this.OracleDB = (OracleConnection)dicParamater["OracleDB"];
                this.proxy = (IntexReptServBLClient)dicParamater["proxy"];

                this.orlReadCommand = this.OracleDB.CreateCommand();
                this.orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";

                this.m_Data = new YARNDNData();
                this.m_Data.OracleDB = this.OracleDB;
                this.m_Data.proxy = this.proxy;

                // Schema for dwUI: one string column per order key, named as GetRawData reads them
                // back.
                tableUI = new DataTable("UIData");
                tableUI.Columns.Add("FKRS", typeof(string));
                tableUI.Columns.Add("FLFD", typeof(string));
                tableUI.Columns.Add("FPOS", typeof(string));

                flagRegenerateLastMonthData = false;
            }
            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing and accepting changes empties the shared dataset, so the merge below
                // does not add to rows left from an earlier query.
                finishedcount = 0;
                setUI.Clear();
                setUI.AcceptChanges();

                string FKRS, FLFD, FPOS;

                FKRS = this.txtFKRS.Text;
                // Zeros are prefixed before Right is applied with widths 6 and 3, so a short entry
                // such as 12 can reach the fixed width that the query compares against.
                FLFD = m_Data.Right("000000" + this.txtFLFD.Text, 6);
                FPOS = m_Data.Right("000" + this.txtFPOS.Text, 3);

                dwUI["FKRS"] = FKRS;
                dwUI["FLFD"] = FLFD;
                dwUI["FPOS"] = FPOS;

                using (new LongOperation(this, "读取符合条件的记录"))
                {
                    // BuildGBBEW catches its own failures and returns an empty set. In that case
                    // no YARNDN table exists and the grid's DataContext becomes null.
                    setResult = m_Data.BuildGBBEW(dwUI);
                    setUI.Merge(setResult);
                    this.MasterDg.DataContext = setUI.Tables["YARNDN"];
                }

            }
            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.dateChooser = (DatePicker)FindName("DateChooser");
                // NewRow gives a row with the UIData columns that is never added to the table; it
                // only carries the query keys to BuildGBBEW.
                dwUI = tableUI.NewRow();

                if ( setUI != null)
                {
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        public void ItemsControls_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DataRowView drv = null;
            try
            {
                if (e.AddedItems.Count > 0)
                {
                    drv = e.AddedItems[0] as DataRowView;
                }
            }
            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);
            }
        }
        #endregion 方法

        #region 报表输出
        private void btnReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string PrintType = "JustExcel";
                GenerateReport(PrintType);
            }
            catch (Exception err)
            {
                Tracer.Error(err.StackTrace, err);
            }

        }

        public void GenerateReport(string PrintType)
        {
            // The raw box texts, not the zero-padded keys, go into the dictionary. YARNDNReport
            // reads these three keys in its constructor and builds its sheet name from them.
            dicParamater["ABPAUFKRS"] = this.txtFKRS.Text;
            dicParamater["ABPAUFLFD"] = this.txtFLFD.Text;
            dicParamater["ABPAUFPOS"] = this.txtFPOS.Text;

            using (new LongOperation(this, "读取符合条件的记录"))
            {
                // This instance is created for its exAgent, through which the report writes. Its
                // Excel application is hidden before any writing starts.
                m_DataX = new YARNDNData(dicParamater);

                m_DataX.exAgent._app.Visible = false;

                m_DataX.OracleDB = this.OracleDB;
                m_DataX.proxy = this.proxy;

                m_rpt = new YARNDNReport(dicParamater);

                // The report reads setUI, so Query has to be run before Report for any rows to
                // appear.
                this.m_rpt.dsSource = setUI;
                this.m_rpt.PrintType = PrintType;
                this.m_rpt.exAgent = m_DataX.exAgent;
                this.m_rpt.WriteExcelReport("EXCEL");
            }
        }
        #endregion 报表输出

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void btnRegenerateLastInv_Click(object sender, RoutedEventArgs e)
        {
            flagRegenerateLastMonthData = true;
            // btnQuery_Click does not use its arguments, so passing null for both is accepted.
            btnQuery_Click(null, null);
            flagRegenerateLastMonthData = false;
        }

    }
}
