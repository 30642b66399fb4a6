/*
 * Base for report data classes, holding the database connection, report service client and Excel
 * agent, plus string and query helpers.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using ExcelX.ExcelLib;

namespace WPFExcelReport
{
    /// <summary>
    /// 报表数据类的基类
    /// </summary>
    public class BaseFunction
    {
        #region 变量
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        public ExcelAgent exAgent;
        public string ABPOS;
        #endregion 变量

        #region 构造
        public BaseFunction() { }

        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            // Only this constructor creates the Excel agent; the parameterless one leaves it null.
            this.exAgent = new ExcelAgent();
        }
        #endregion 构造

        #region 方法
        /// <summary>
        /// 取最右边的 length 个字符，字符串较短时取整个字符串
        /// </summary>
        public string Right(string str, int length)
        {
            // Example: Right("0000001234", 6) gives "001234", which is how the tests zero-pad
            // order numbers.
            return str.Length > length ? str.Substring(str.Length - length) : str;
        }

        /// <summary>
        /// 把命令的 SQL 交给报表服务执行，返回服务答复的数据集
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand oraCommand)
        {
            // Only the command text is sent to the service; the command's connection and
            // parameters are not passed.
            return proxy.GetData(oraCommand.CommandText);
        }
        #endregion 方法
    }
}
