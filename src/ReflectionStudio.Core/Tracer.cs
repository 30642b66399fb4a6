/*
 * Writes an error to the trace listeners: the exception message, then the caller's message on the
 * next line.
 */
using System;
using System.Diagnostics;

namespace ReflectionStudio.Core.Events
{
    /// <summary>
    /// 把错误写入跟踪日志
    /// </summary>
    public static class Tracer
    {
        public static void Error(string message, Exception exception)
        {
            Trace.TraceError(exception.Message + Environment.NewLine + message);
        }
    }
}
