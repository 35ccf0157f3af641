/// <summary>
/// Log severity from the proxy, translated to LogType by LogListenerHandler.
/// </summary>
public enum LogTypeProxy
{
    LogType_Error = 0,
    LogType_Warning = 1,
    LogType_Info = 2
};
