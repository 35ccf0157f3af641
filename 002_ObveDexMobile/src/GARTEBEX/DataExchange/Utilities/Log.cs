using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.ComponentModel;

namespace GARTEBEX.DataExchange.Utilities
{
    /// <summary>
    /// Logging support
    /// </summary>
    internal static class Log
    {
        /// <summary>
        /// AddStringLimitSize replaces this instance when trimming, so anyone holding the old
        /// reference keeps the old list.
        /// </summary>
        public static BindingList<string> LogStrings = new BindingList<string>();
        
        /// <summary>
        /// Log an informational message.
        /// </summary>
        /// <param name="message">The incoming message.</param>
        public static void Info(string message)
        {
            AddMessage(string.Format("{0}-[{1}] {2}: {3}", "INFO", Thread.CurrentThread.ManagedThreadId, DateTime.Now, message));       
        }

        /// <summary>
        /// Log an Error message.
        /// </summary>
        /// <param name="message">The incoming message.</param>
        public static void Error(string message)
        {
            AddMessage(string.Format("{0}-[{1}] {2}: {3}", "INFO", Thread.CurrentThread.ManagedThreadId, DateTime.Now, message));       
        }

        /// <summary>
        /// Log an Error message.
        /// </summary>
        /// <param name="message">The incoming message.</param>
        public static void Error(string message, Exception e)
        {
            AddMessage(string.Format("{0}-[{1}] {2}: {3}", "INFO", Thread.CurrentThread.ManagedThreadId, DateTime.Now, message));       
            // Only the stack trace follows the message; the exception's own message is logged only
            // if the caller passes it in.
            AddMessage(e.StackTrace);        
        }

        /// <summary>
        /// Log a debug message.
        /// </summary>
        /// <param name="message">The incoming message.</param>
        public static void Debug(string message)
        {
 
        }

        /// <summary>
        /// Log a verbose message.
        /// </summary>
        /// <param name="message">The incoming message.</param>
        public static void WebVerbose(string message)
        {
            // Added as given, with no level, thread or time prefix.
            AddMessage(message);
        }

        /// <summary>
        /// Add a Log message.
        /// </summary>
        /// <param name="message">The incoming message.</param>
        public static void AddMessage(string message)
        {
            // Posts to the UI thread when the invoker exists. Before CreateInstance, or after
            // DeleteInstance, the getter throws and the message is added directly on the calling
            // thread. After AppIsExiting, posted messages are dropped.
            try
            {
                MainThreadInvoker.Instance.BeginInvokeOnMainThread(() =>
                {
                    AddStringLimitSize(message);
                });
            }
            catch (SingletonNotInitializedException)
            {
                AddStringLimitSize(message);
            }
        }

        private static void AddStringLimitSize(string message)
        {
            // Once the list holds 21 entries, the next add keeps the newest 10 and appends,
            // leaving 11. The size therefore cycles from 11 up to 21.
            if (LogStrings.Count > 20)
            {
                // Reverse, Take and Reverse keep the last 10 entries in their original order.
                LogStrings = new BindingList<string>(LogStrings.Reverse().Take(10).Reverse().ToList());
            }

            LogStrings.Add(message);
        }

    }
}
