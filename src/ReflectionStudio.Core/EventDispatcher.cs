/*
 * One shared dispatcher relays status messages to OnStatusChange subscribers. The one-argument
 * RaiseStatus sends them as Information, and a message with no subscriber is dropped.
 */
using System;

namespace ReflectionStudio.Core.Events
{
    public enum StatusEventType
    {
        Information,
        Completed
    }

    /// <summary>
    /// 发出状态事件，由宿主程序显示
    /// </summary>
    public class EventDispatcher
    {
        public static readonly EventDispatcher Instance = new EventDispatcher();

        public event Action<string, StatusEventType> OnStatusChange;

        public void RaiseStatus(string message)
        {
            RaiseStatus(message, StatusEventType.Information);
        }

        public void RaiseStatus(string message, StatusEventType type)
        {
            // Copied to a local so the null check and the call see the same handler list.
            Action<string, StatusEventType> handler = OnStatusChange;
            if (handler != null)
            {
                handler(message, type);
            }
        }
    }
}
