// Stand-in for the Logicross logger: writes log lines to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace Logicross
{
    public static partial class Logger
    {
        public static void Info(string message)
        {
            Write("INFO", message);
        }

        private static void Write(string level, string message)
        {
            System.Diagnostics.Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {message}");
        }
    }
}
