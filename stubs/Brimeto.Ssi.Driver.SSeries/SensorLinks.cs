// Stand-in for the SSI instrument drivers' link parameters: the connection parameters each link of a
// sensor takes, and new parameters of those kinds. Linked into each driver stand-in (the mock total
// station and the sensors that find no instrument).
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.DriverCommon.Connection;

namespace Brimeto.Ssi.Driver.Links
{
    internal static class SensorLinks
    {
        public static IEnumerable<ConnectionParameterType> ParameterTypes(ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.TCP:
                    return new[] { ConnectionParameterType.IPSettings };
                case ConnectionType.Serial:
                    return new[] { ConnectionParameterType.SerialSettings };
                case ConnectionType.Bluetooth:
                    return new[] { ConnectionParameterType.BluetoothAutoFind };
                case ConnectionType.Radio:
                    return new[] { ConnectionParameterType.RadioCommonSettings, ConnectionParameterType.SerialSettings };
                case ConnectionType.RadioBT:
                    return new[] { ConnectionParameterType.RadioCommonSettings, ConnectionParameterType.BluetoothAutoFind };
                default:
                    return Enumerable.Empty<ConnectionParameterType>();
            }
        }

        /// <param name="driver">The driver named in the error when it has no such parameter.</param>
        public static IConnectionParameter CreateParameter(ConnectionParameterType parameterType, string driver)
        {
            switch (parameterType)
            {
                case ConnectionParameterType.IPSettings:
                    return new ConnectionParameterIPSettings();
                case ConnectionParameterType.SerialSettings:
                    return new ConnectionParameterSerialSettings();
                case ConnectionParameterType.RadioCommonSettings:
                    return new ConnectionParameterRadioCommonSettings();
                case ConnectionParameterType.BluetoothAutoFind:
                    return new ConnectionParameterBluetoothSocketSettings();
                default:
                    throw new OperationNotSupportedException($"The {driver} has no {parameterType} parameter.");
            }
        }
    }
}
