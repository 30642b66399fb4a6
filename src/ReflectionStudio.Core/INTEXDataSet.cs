using System.Data;

namespace ReflectionStudio.Core.Database
{
    /// <summary>
    /// 文档数据行所在的数据集
    /// </summary>
    public class INTEXDataSet : DataSet
    {
    }
}
