// Stand-in for the Brimeto SSI SDK: connection types, parameters and settings.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Ssi.Connection
{
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting,
        LinkDown,
        Connect_Cancellation_Pending,
        /// <summary>Another name of Connected.</summary>
        Translating = Connected,
        Available,
        Busy,
        ConnectionFailed,
        Open,
        TimedOut,
        Unavailable,
    }

    public enum ConnectionType { TCPIP, TCPIPWifi, TCP, Serial, Bluetooth, Radio, RadioBT, Direct, BluetoothClassic, Mounted, Remote, Serialv24, USB, WiFi }

    public enum ConnectionParameterType { IPSettings, WifiSettings, SerialSettings, RadioCommonSettings, BluetoothAutoFind }

    public partial interface IConnectionParameter
    {
    }

    public partial class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionStateChangedEventArgs(ConnectionState connectionState)
        {
            ConnectionState = connectionState;
        }

        public ConnectionState ConnectionState { get; }
    }

    public partial interface IConnectionParameterIPSettings : IConnectionParameter
    {
        string Host { get; set; }
        int Port { get; set; }
    }

    public partial interface IConnectionParameterWifiSettings : IConnectionParameter
    {
        string Host { get; set; }
        int Port { get; set; }
    }

    /// <summary>A connection type with the parameters that go with it.</summary>
    public partial class ConnectionSettings
    {
        private readonly List<IConnectionParameter> _parameters;

        public ConnectionSettings(ConnectionType connectionType)
            : this(connectionType, Enumerable.Empty<IConnectionParameter>())
        {
        }

        public ConnectionSettings(ConnectionType connectionType, IConnectionParameter parameter)
            : this(connectionType, new[] { parameter })
        {
        }

        public ConnectionSettings(ConnectionType connectionType, IEnumerable<IConnectionParameter> parameters)
        {
            ConnectionType = connectionType;
            _parameters = parameters.ToList();
        }

        public ConnectionType ConnectionType { get; }

        public IEnumerable<IConnectionParameter> Parameters => _parameters;

        /// <summary>The first parameter of type T, or default when the settings hold none.</summary>
        public T GetParameter<T>()
        {
            return _parameters.OfType<T>().FirstOrDefault();
        }
    }
}
