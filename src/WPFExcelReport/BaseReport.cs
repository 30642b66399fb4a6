/*
 * Base for Excel reports: holds the source data set, print type, column list and Excel agent, and
 * by default just saves the agent's workbook.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ExcelX.ExcelLib;

namespace WPFExcelReport
{
    /// <summary>
    /// Excel 报表的基类
    /// </summary>
    public class BaseReport
    {
        #region 变量
        public DataSet dsSource;
        public string PrintType;
        public ExcelAgent exAgent;
        public ArrayList columns = new ArrayList();
        #endregion 变量

        #region 构造
        public BaseReport() { }

        public BaseReport(Dictionary<string, object> dicParamater) { }
        #endregion 构造

        #region 方法
        /// <summary>
        /// 保存报表填好的工作簿
        /// </summary>
        public virtual void WriteExcelReport(string fileType)
        {
            // exAgent must be assigned first, as the tests do with the data object's agent.
            exAgent.Save();
        }
        #endregion 方法
    }
}
