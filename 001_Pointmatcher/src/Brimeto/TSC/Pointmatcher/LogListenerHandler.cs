/*
 * Adapts an application ILogListener to the proxy's log callback. The proxy calls OnLog with a
 * LogTypeProxy, which is translated to the public LogType and passed to the listener with the
 * message unchanged.
 */
using System;

namespace Brimeto.TSC.Pointmatcher
{
    public enum LogType
    {
        Error = 0,
        Warning = 1,
        Info = 2
    }

    public interface ILogListener
    {
        void OnLog(LogType type, string message);
    }

    internal class LogListenerHandler : LogListenerProxy
    {
        private readonly ILogListener _listener;

        public LogListenerHandler(ILogListener listener)
        {
            _listener = listener;
        }

        public override void OnLog(LogTypeProxy type, string message)
        {
            _listener.OnLog(Map(type), message);
        }

        /// <summary>
        /// Maps by member name through the switch. Any value outside the three known members throws
        /// ArgumentOutOfRangeException and never reaches the listener.
        /// </summary>
        private static LogType Map(LogTypeProxy type)
        {
            switch (type)
            {
                case LogTypeProxy.LogType_Error:
                    return LogType.Error;
                case LogTypeProxy.LogType_Warning:
                    return LogType.Warning;
                case LogTypeProxy.LogType_Info:
                    return LogType.Info;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }
        }
    }
}
