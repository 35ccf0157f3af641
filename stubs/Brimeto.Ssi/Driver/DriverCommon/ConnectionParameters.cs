// Stand-in for the Brimeto SSI SDK: the connection parameters a driver hands out.
using Brimeto.Ssi.Connection;

namespace Brimeto.Ssi.DriverCommon.Connection
{
    public partial class ConnectionParameterIPSettings : IConnectionParameterIPSettings
    {
        public string Host { get; set; }
        public int Port { get; set; }
    }

    public partial class ConnectionParameterWifiSettings : IConnectionParameterWifiSettings
    {
        public string Host { get; set; }
        public int Port { get; set; }
    }
}

namespace Brimeto.Ssi.DriverCommon.Core.Windows
{
    /// <summary>Marks the namespace the drivers import; it holds nothing else in this stand-in.</summary>
    internal static class NamespaceDoc
    {
    }
}
