using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Threading;
using ReflectionStudio.Core.Events;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class YARNDNDataTests
    {
        // 如 SetUp 与 btnQuery_Click 那样接好 YARNDNData，查询一个工单；serviceReachable 为 false 时调用报表服务出错
        public static DataSet Query(string FKRS, string FLFD, string FPOS, bool serviceReachable = true)
        {
            YARNDNData m_Data = new YARNDNData();
            m_Data.OracleDB = new OracleConnection("Data Source=localhost/INTEX");
            m_Data.proxy = serviceReachable ? new IntexReptServBLClient() : null;

            DataTable tableUI = new DataTable("UIData");
            tableUI.Columns.Add("FKRS", typeof(string));
            tableUI.Columns.Add("FLFD", typeof(string));
            tableUI.Columns.Add("FPOS", typeof(string));
            DataRow dwUI = tableUI.NewRow();
            dwUI["FKRS"] = FKRS;
            dwUI["FLFD"] = m_Data.Right("000000" + FLFD, 6);
            dwUI["FPOS"] = m_Data.Right("000" + FPOS, 3);
            return m_Data.BuildGBBEW(dwUI);
        }

        [Fact]
        public void QueryGivesTheOrdersRowsWithReadableText()
        {
            DataTable table = Query("VW", "1234", "1").Tables["YARNDN"];

            Assert.Equal(3, table.Rows.Count);
            foreach (DataRow dr in table.Rows)
            {
                Assert.Equal("VW-1234-1", dr["WORDERNO"]);
            }
            Assert.Equal("10025#精梳棉32S/2", table.Rows[0]["ARTICLE"]);
            Assert.Equal("藏青", table.Rows[0]["COLORDES"]);
            Assert.Equal("江阴华丰针织有限公司", table.Rows[0]["SUPPLIER"]);
            Assert.Equal("常州纺织加工厂", table.Rows[0]["FACTORY"]);
        }

        [Fact]
        public void MistypedOrderGivesNoRows()
        {
            DataSet setResult = Query("VW", "1243", "1");

            Assert.Equal(0, setResult.Tables["YARNDN"].Rows.Count);
        }

        [Fact]
        public void FailedQueryIsNotShownAsCompleted()
        {
            // 只记下本测试线程发出的状态，别的测试同时也在查询
            List<string> status = new List<string>();
            int thread = Thread.CurrentThread.ManagedThreadId;
            Action<string, StatusEventType> record = (message, type) =>
            {
                if (Thread.CurrentThread.ManagedThreadId == thread) status.Add(type + " " + message);
            };
            EventDispatcher.Instance.OnStatusChange += record;
            try
            {
                Query("VW", "1234", "1", false);
            }
            finally
            {
                EventDispatcher.Instance.OnStatusChange -= record;
            }

            Assert.StartsWith("Information 查询失败：", status[status.Count - 1]);
        }
    }
}
