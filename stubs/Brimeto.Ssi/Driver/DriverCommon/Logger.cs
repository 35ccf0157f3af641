// Stand-in for the Brimeto SSI SDK: the driver log (written to System.Diagnostics.Trace).
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Brimeto.Ssi.DriverCommon
{
    public partial class Logger
    {
        public Logger(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>The tag for a log line: the calling method's name.</summary>
        public static string GetMethodName([CallerMemberName] string name = "")
        {
            return name;
        }

        public void Info(string tag, string message)
        {
            Trace.WriteLine(Format("INFO", tag, message));
        }

        public void Error(string tag, string message)
        {
            Trace.WriteLine(Format("ERROR", tag, message));
        }

        private string Format(string level, string tag, string message)
        {
            return $"{Name} {level} [{tag}] {message}";
        }
    }
}
