// 替身 (stand-in)：报表服务的客户端。真正的服务在服务器上执行报表的 Oracle 查询，以 DataSet 答复结果行；
// 此处没有该服务和 Oracle 数据库。本替身从 IntexReptServData.tsv 答复：文件第一行是查询的结果列名，
// 其后每行一条结果，文本按数据库交出的样子存放（GB2312 字节按 ISO-8859-1 读成字符）。
// 它只取 SQL 的 WHERE 中 A.GABAUFKRS、A.GABAUFLFD、A.GABAUFPOS 的值，按查询的 WORDERNO
// （FKRS-数字(FLFD)-数字(FPOS)）找出该工单的行；不计算其他条件（如当天的 GABBUCHDAT）、
// 联接、GROUP BY 和 ORDER BY，所有列都作为文本答复，行按文件中的顺序。
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace WPFExcelReport
{
    public class IntexReptServBLClient
    {
        public DataSet GetData(string sql)
        {
            Match where = Regex.Match(sql, @"A\.GABAUFKRS = '(.*?)' AND A\.GABAUFLFD = '(.*?)' AND A\.GABAUFPOS ='(.*?)'");
            string worderno = where.Groups[1].Value + "-" + Number(where.Groups[2].Value) + "-" + Number(where.Groups[3].Value);

            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IntexReptServData.tsv");
            string[] lines = File.ReadAllLines(file, Encoding.GetEncoding("ISO-8859-1"));
            DataTable table = new DataTable();
            foreach (string column in lines[0].Split('\t'))
            {
                table.Columns.Add(column);
            }
            for (int i = 1; i < lines.Length; i++)
            {
                string[] values = lines[i].Split('\t');
                if (values[table.Columns["WORDERNO"].Ordinal] == worderno)
                {
                    table.Rows.Add(values);
                }
            }
            DataSet set = new DataSet();
            set.Tables.Add(table);
            return set;
        }

        // 同 Oracle 的 TO_NUMBER：去掉前导零
        private static string Number(string text)
        {
            long number;
            return long.TryParse(text, out number) ? number.ToString() : text;
        }
    }
}
