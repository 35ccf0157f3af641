/*
 * Builds the connection settings for a total-station sensor from an initialization info record. It
 * picks one link type by the first enabled flag, checked in a fixed order: radio, serial,
 * Bluetooth radio, WiFi, then internal. The partial class also declares a prism mode enumeration.
 * The static method only reads its inputs and returns null when nothing matches.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.TotalStation;

namespace ObveDex.Mobile.Communications
{
    public partial class ConstApiTS : BaseConstApi
    {
        public enum PRISM_MODE
        {
            IM_PRISM,
            IM_SIMPLE_ID,
            IM_SIMPLE_ID_MEASURE,
            IM_LIGHTHOUSE,
            IM_OSCAR,
            IM_SPLIT,
            IM_360DEGREE,
            IM_CATEYE360DEGREE,
            IM_REFLECTIVEFOILSTICKER
        }

        public static async Task<ConnectionSettings> GetConnectionSettings(ISensor sensor, TSControl.TInitializeOrionInfo orionInfo)
        {
            ConnectionSettings cs = null;
            if (sensor != null)
            {
                // Flags are checked in this order, so if both bEnableRadio and bEnableWiFi are
                // true, the radio branch wins and WiFi is ignored. The radio link sends two
                // parameters together: the channel and network id, plus a serial port taken from
                // iRadioSerialPort.
                if (orionInfo.bEnableRadio)
                {
                    var connPars = new System.Collections.Generic.List<IConnectionParameter>();
                    var radio = (IConnectionParameterRadioCommonSettings)sensor.CreateConnectionParameter(ConnectionParameterType.RadioCommonSettings);
                    radio.Channel = orionInfo.iRadioChannel;
                    radio.NetworkId = orionInfo.iRadioAddress;
                    connPars.Add(radio);
                    var serial = (IConnectionParameterSerialSettings)sensor.CreateConnectionParameter(ConnectionParameterType.SerialSettings);
                    serial.Port = orionInfo.iRadioSerialPort;
                    connPars.Add(serial);
                    cs = new ConnectionSettings(ConnectionType.Radio, connPars);
                }
                else if (orionInfo.bEnableSerial)
                {
                    // With the serial flag set, a sensor that lacks serial support falls back to
                    // Bluetooth auto-find. If it supports neither, cs stays null.
                    if (sensor.IsSupported(ConnectionType.Serial))
                    {
                        var serial = (IConnectionParameterSerialSettings)sensor.CreateConnectionParameter(ConnectionParameterType.SerialSettings);
                        serial.Port = orionInfo.iRadioSerialPort;
                        cs = new ConnectionSettings(ConnectionType.Serial, serial);
                    }
                    else if (sensor.IsSupported(ConnectionType.Bluetooth))
                    {
                        var bluetooth = sensor.CreateConnectionParameter(ConnectionParameterType.BluetoothAutoFind) as IConnectionParameterBluetoothSocketSettings;
                        IBluetoothSettings bluettingSettings = bluetooth as IBluetoothSettings;
                        // A Bluetooth parameter is built from the port number only when the
                        // created object also implements IBluetoothSettings. Otherwise
                        // BluetoothParameter keeps whatever value the sensor gave it.
                        if (bluettingSettings != null)
                        {
                            bluetooth.BluetoothParameter = bluettingSettings.CreateBluetoothParameter(orionInfo.iRadioSerialPort);
                        }
                        IBluetoothParameterComPort port = bluetooth.BluetoothParameter as IBluetoothParameterComPort;
                        // A SerialCommunicator is attached only when the Bluetooth parameter is a
                        // COM-port kind, and it reuses that parameter's port.
                        if (port != null)
                        {
                            bluetooth.Communicator = new SerialCommunicator { Port = port.Port };
                        }
                        cs = new ConnectionSettings(ConnectionType.Bluetooth, bluetooth);
                    }

                }
                else if (orionInfo.bEnableBTRadio)
                {
                    var connPars = new System.Collections.Generic.List<IConnectionParameter>();
                    var radio = (IConnectionParameterRadioCommonSettings)sensor.CreateConnectionParameter(ConnectionParameterType.RadioCommonSettings);
                    radio.Channel = orionInfo.iRadioChannel;
                    radio.NetworkId = orionInfo.iRadioAddress;
                    connPars.Add(radio);
                    // This branch uses a direct cast, so a parameter of another type throws
                    // InvalidCastException. The serial branch above uses 'as' instead. The radio
                    // settings and the Bluetooth parameter share the same iRadioSerialPort value
                    // as their port.
                    var bluetooth = (IConnectionParameterBluetoothSocketSettings)sensor.CreateConnectionParameter(ConnectionParameterType.BluetoothAutoFind);
                    bluetooth.BluetoothParameter = bluetooth.CreateBluetoothParameter(orionInfo.iRadioSerialPort);
                    connPars.Add(bluetooth);
                    cs = new ConnectionSettings(ConnectionType.RadioBT, connPars);
                }
                else if (orionInfo.bEnableWiFi)
                {
                    // The WiFi link is a TCP connection to sWiFiAdress on iPort.
                    var ipsettings = (IConnectionParameterIPSettings)sensor.CreateConnectionParameter(ConnectionParameterType.IPSettings);
                    ipsettings.Host = orionInfo.sWiFiAdress;
                    ipsettings.Port = orionInfo.iPort;
                    cs = new ConnectionSettings(ConnectionType.TCP, ipsettings);
                }
                else if (orionInfo.bEnableInternal)
                {
                    // An internal connection needs no parameters.
                    cs = new ConnectionSettings(ConnectionType.Direct);
                }
            }
            // The result is null when the sensor is null, when no flag is enabled, or when serial
            // is requested but neither serial nor Bluetooth is supported.
            return cs;
        }
    }
}
