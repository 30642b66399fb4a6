/*
 * Starts a WPF application and sets up the YARNDN document with a database connection, the report
 * service client, the company and its template path. It then shows the document in a window and
 * appends each status message to the window title.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.OracleClient;
using System.Windows;
using ReflectionStudio.Core.Events;
using WPFExcelReport;

namespace Host
{
    /// <summary>
    /// 最简单的宿主：建立纱线发货单文档，SetUp 后在窗口中显示，并在窗口标题显示状态消息
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application app = new Application();
            YARNDN document = new YARNDN();
            document.SetUp(new Dictionary<string, object>
            {
                { "OracleDB", new OracleConnection(ConfigurationManager.ConnectionStrings["OracleDB"].ConnectionString) },
                { "proxy", new IntexReptServBLClient() },
                { "Company", "ZENVAREL" },
                { "ExcelFile", "ZENVAREL\\ZENVARELStandard.xls" }
            });
            Window window = new Window { Title = document.Title, Content = document };
            // The title is rebuilt from the document title each time, so only the latest message
            // shows.
            EventDispatcher.Instance.OnStatusChange += (message, type) => window.Title = document.Title + " - " + message;
            app.Run(window);
        }
    }
}
