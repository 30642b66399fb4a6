using System.Windows.Controls;

namespace Labs.Filtering
{
    /// <summary>
    /// 显示文档数据行的表格
    /// </summary>
    public class FilteringDataGrid : DataGrid
    {
    }
}
