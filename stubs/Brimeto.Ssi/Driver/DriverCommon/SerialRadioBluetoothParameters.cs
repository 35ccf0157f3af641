// Stand-in for the Brimeto SSI SDK: the serial, radio and Bluetooth connection parameters a driver
// hands out (the IP settings are in ConnectionParameters.cs).
using Brimeto.Sil;
using Brimeto.Ssi.Connection;

namespace Brimeto.Ssi.DriverCommon.Connection
{
    public partial class ConnectionParameterSerialSettings : IConnectionParameterSerialSettings
    {
        public int Port { get; set; }
    }

    public partial class ConnectionParameterRadioCommonSettings : IConnectionParameterRadioCommonSettings
    {
        public int Channel { get; set; }
        public int NetworkId { get; set; }
    }

    /// <summary>A Bluetooth device reached through the virtual COM port of the given number.</summary>
    public partial class BluetoothParameterComPort : IBluetoothParameterComPort
    {
        public BluetoothParameterComPort(int port)
        {
            Port = port;
        }

        public int Port { get; }
    }

    public partial class ConnectionParameterBluetoothSocketSettings : IConnectionParameterBluetoothSocketSettings
    {
        public IBluetoothParameter BluetoothParameter { get; set; }

        public ISerialCommunicator Communicator { get; set; }

        public IBluetoothParameter CreateBluetoothParameter(int comPort)
        {
            return new BluetoothParameterComPort(comPort);
        }
    }
}
