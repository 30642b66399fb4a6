/*
 * Shows the wait cursor and raises a status message when created; disposing puts back whatever
 * override cursor was set before.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ReflectionStudio.Core.Events;

namespace ReflectionStudio.Core.Helpers
{
    /// <summary>
    /// using 块运行期间显示等待光标并发出状态消息，释放时恢复光标
    /// </summary>
    public class LongOperation : IDisposable
    {
        private Cursor cursor;

        public LongOperation(UIElement owner, string message)
        {
            // Saving the previous override lets nested operations restore the outer one.
            this.cursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            EventDispatcher.Instance.RaiseStatus(message);
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = cursor;
        }
    }
}
