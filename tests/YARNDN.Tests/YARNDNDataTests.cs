/*
 * Queries one work order the way the document does and checks the rows that come back. A known
 * order gives its three rows with readable Chinese text, and an order with transposed digits gives
 * an empty result table.
 */
using System.Data;
using System.Data.OracleClient;
using Xunit;

namespace WPFExcelReport.Tests
{
    public class YARNDNDataTests
    {
        // 如 SetUp 与 btnQuery_Click 那样接好 YARNDNData，查询一个工单
        public static DataSet Query(string FKRS, string FLFD, string FPOS)
        {
            YARNDNData m_Data = new YARNDNData();
            m_Data.OracleDB = new OracleConnection("Data Source=localhost/INTEX");
            m_Data.proxy = new IntexReptServBLClient();

            DataTable tableUI = new DataTable("UIData");
            tableUI.Columns.Add("FKRS", typeof(string));
            tableUI.Columns.Add("FLFD", typeof(string));
            tableUI.Columns.Add("FPOS", typeof(string));
            DataRow dwUI = tableUI.NewRow();
            dwUI["FKRS"] = FKRS;
            // Pads to fixed width: FLFD "1234" becomes "001234" and FPOS "1" becomes "001"; the
            // expected WORDERNO "VW-1234-1" shows them without the leading zeros.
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

            // The YARNDN table still exists; only its rows are missing.
            Assert.Equal(0, setResult.Tables["YARNDN"].Rows.Count);
        }
    }
}
