// Stand-in for the Logicross logger's trace and error levels (written to System.Diagnostics.Trace).
using System;

namespace Logicross
{
    public static partial class Logger
    {
        public static void Trace(string message)
        {
            Write("TRACE", message);
        }

        public static void Error(string message)
        {
            Write("ERROR", message);
        }

        public static void Error(Exception exception)
        {
            Write("ERROR", exception?.ToString());
        }
    }
}
