// 替身 (stand-in)：Microsoft Excel 应用程序。此处没有 Excel，工作簿由 ExcelAgent 用 NPOI 读写；
// 这里只留 ExcelAgent._app 上被调用的 Visible。
namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public bool Visible { get; set; }
    }
}
