/*
 * Base for report documents: a settable title plus a SetUp hook that does nothing here and takes
 * named parameters.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace ReflectionStudio.Components.UserControls
{
    /// <summary>
    /// 报表文档的基类：宿主程序以 Title 显示它，并在显示前调用 SetUp
    /// </summary>
    public class DocumentBase : UserControl
    {
        public string Title { get; set; }

        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}
