/*
 * Static helpers query a connected sensor through the Brimeto.Ssi interfaces for its name, model,
 * serial number, firmware, battery and internal antenna ID, and return neutral defaults (empty
 * string or 0) when there is no usable answer. Every query first passes through CheckInstance, so
 * a null or not-connected sensor never reaches an interface lookup. The two battery queries go
 * through a CommandItem: GetFunction is given a worker method that calls the matching Main method,
 * and the result is then read back with GetCommand<uint>(0).
 */
using System;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces.Gnss.Antenna;
using Brimeto.Ssi.Interfaces.Power;
using Brimeto.Ssi.Interfaces.SensorProperties;
using Brimeto.Ssi.Interfaces.TotalStation;

namespace ObveDex.Mobile.Communications
{
    public abstract class BaseConstApi
    {
        public enum ConnectError
        {
            None,
            /// <summary>
            /// Success is an alias of None, so the two names compare equal.
            /// </summary>
            Success = None,
            Fail,
            BatteryLow,
            Timeout,
            SubscriptionNotSupported,
            SubscriptionExpired,
            SubscriptionExpireSoon,
            /// <summary>
            /// SubscriptionNearRenewaltime is an alias of SubscriptionExpireSoon, not a separate
            /// code.
            /// </summary>
            SubscriptionNearRenewaltime = SubscriptionExpireSoon,
            Disconnected,
            PeripheralNotReady,
        }

        #region Variable
        protected static TSControl.TInitializeOrionInfo _CommInfo;
        public static EventHandler OnCalibrationFailed;
        protected static ConnectError m_Error;
        protected static bool _isEnd = false;
        protected static bool _result = false;
        protected static object _syncObject = new object();

        /// <summary>
        /// Read from SensorManagerCommon on each access rather than stored in this class.
        /// </summary>
        internal static ISensor Sensor
        {
            get { return SensorManagerCommon.Sensor; }
        }
        /// <summary>
        /// Returns false for a null sensor and for any ConnectionState other than Connected, which
        /// makes it the gate for every query below.
        /// </summary>
        public static bool CheckInstance(ISensor sensor)
        {
            if (sensor == null)
                return false;
            if (sensor.ConnectionState != ConnectionState.Connected)
                return false;
            return true;
        }
        public static bool GetConnectionType(ISensor sensor, out ConnectionType connectionType)
        {
            // -1 is not a named member of ConnectionType, so the out value means nothing when this
            // returns false.
            connectionType = (ConnectionType)(-1);
            if (CheckInstance(sensor))
            {
                connectionType = sensor.ConnectionSettings.ConnectionType;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Always returns true, so a missing or disconnected sensor shows up only as batteryId 0.
        /// </summary>
        public static bool GetBatteryInUse(ISensor sensor, out uint batteryId)
        {
            CommandItem commandItem = new CommandItem();
            commandItem.GetFunction(sensor, GetBatteryInUseInThread, null);
            batteryId = commandItem.GetCommand<uint>(0);
            return true;
        }

        /// <summary>
        /// Worker handed to GetFunction; returns null for a null CommandItem and otherwise the
        /// result of GetBatteryInUseMain for the item's sensor.
        /// </summary>
        private static object GetBatteryInUseInThread(CommandItem data)
        {
            if (data != null)
            {
                return GetBatteryInUseMain(data.Sensor);
            }
            return null;
        }

        private static uint GetBatteryInUseMain(ISensor sensor)
        {
            uint batteryId = 0;
            if (CheckInstance(sensor))
            {
                ISsiPower power = sensor.GetInterface<ISsiPower>();
                if (power != null)
                {
                    // Gives 1 when the current power source type differs from the enum's default
                    // value and 0 otherwise, so the result is a 0 or 1 flag, not a battery index.
                    batteryId = (power.CurrentPowerSource.PowerSourceType != default(PowerSourceType)) ? 1u : 0;
                }
            }
            return batteryId;
        }

        /// <summary>
        /// Like GetBatteryInUse, this always returns true and relies on the level being 0 when
        /// nothing could be read.
        /// </summary>
        public static bool GetBatteryLevel(ISensor sensor, out uint level)
        {
            CommandItem commandItem = new CommandItem();
            commandItem.GetFunction(sensor, GetBatteryLevelInThread, null);
            level = commandItem.GetCommand<uint>(0);
            return true;
        }
        private static object GetBatteryLevelInThread(CommandItem data)
        {
            if (data != null)
            {
                return GetBatteryLevelMain(data.Sensor);
            }
            return null;
        }

        private static uint GetBatteryLevelMain(ISensor sensor)
        {
            uint level = 0;
            if (CheckInstance(sensor))
            {
                var power = sensor.GetInterface<ISsiPower>();
                if (power != null)
                {
                    // Only an internal battery reports a real level; any other current power
                    // source is reported as 100, and a sensor without ISsiPower stays at 0.
                    if (power.CurrentPowerSource is IInternalBattery)
                    {
                        // If the internal battery does not also implement IBattery, the level
                        // stays 0; a Level of 57 becomes 57.
                        var battery = power.CurrentPowerSource as IBattery;
                        if (battery != null) level = (uint)battery.Level;
                    }
                    else level = 100;
                }
            }
            return level;
        }

        public static string GetInstrumentName(ISensor sensor)
        {
            return GetProperty<ISensorNameProperty, string>(sensor, SensorPropertyType.Name);
        }

        public static string GetInstrumentModel(ISensor sensor)
        {
            return GetProperty<ISensorModelProperty, string>(sensor, SensorPropertyType.Model);
        }

        /// <summary>
        /// Default formatting boxes the value and uses its ToString.
        /// </summary>
        private static string GetProperty<TSensorProperty, T>(ISensor sensor, SensorPropertyType<TSensorProperty> propertyType)
        where TSensorProperty : class, ISensorProperty<T>
        {
            return GetProperty<TSensorProperty, T>(sensor, propertyType, value => ((object)value).ToString());
        }

        /// <summary>
        /// Returns string.Empty when the sensor is not connected, has no properties interface, or
        /// lacks the requested property; otherwise the delegate formats property.Value.
        /// </summary>
        private static string GetProperty<TSensorProperty, T>(ISensor sensor, SensorPropertyType<TSensorProperty> propertyType, Func<T, string> toStringDelegate)
              where TSensorProperty : class, ISensorProperty<T>
        {
            string resultString = string.Empty;
            if (CheckInstance(sensor))
            {
                var properties = sensor.GetInterface<Brimeto.Ssi.Interfaces.SensorProperties.ISsiSensorProperties>();
                if (properties != null)
                {
                    var property = properties.GetProperty<TSensorProperty>(propertyType);
                    if (property != null)
                    {
                        resultString = toStringDelegate(property.Value);
                    }
                }
            }
            return resultString;
        }

        public static string GetSerialNumber(ISensor sensor)
        {
            return GetProperty<ISensorSerialNumberProperty, string>(sensor, SensorPropertyType.SerialNumber);
        }

        /// <summary>
        /// Reads the firmware property directly rather than through GetProperty, with the same
        /// empty-string fallbacks.
        /// </summary>
        public static string GetFirmware(ISensor sensor)
        {
            var firmware = string.Empty;
            if (!CheckInstance(sensor))
                return firmware;

            var properties = sensor.GetInterface<Brimeto.Ssi.Interfaces.SensorProperties.ISsiSensorProperties>();
            if (properties != null)
            {
                var property = properties.GetProperty<ISensorFirmwareProperty>(SensorPropertyType.Firmware);
                if (property == null)
                    return firmware;
                firmware = property.Value;
            }
            return firmware;
        }

        /// <summary>
        /// Returns the Callback of the CommandItem carried in AsyncState, or null when the result
        /// or its state is missing or of another type.
        /// </summary>
        protected static object GetCallBack(IAsyncResult ar)
        {
            if (ar != null)
            {
                CommandItem item = ar.AsyncState as CommandItem;
                if (item != null)
                {
                    return item.Callback;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns 0 when the sensor is not connected, has no ISsiAntenna interface, or has no
        /// internal antenna.
        /// </summary>
        public static int GetAntennaID(ISensor sensor)
        {
            if (!CheckInstance(sensor))
                return 0;
            ISsiAntenna sensorAntenna = sensor.GetInterface<ISsiAntenna>();
            if (sensorAntenna != null)
            {
                IAntenna sensorAntennaInfo = sensorAntenna.GetAntenna(AntennaType.Internal);

                if (sensorAntennaInfo == null)
                {
                    return 0;
                }
                // The ID is read through the IAntennaInternal view of the antenna returned for
                // AntennaType.Internal.
                return ((IAntennaInternal)sensorAntennaInfo).ID;
            }
            return 0;
        }
        #endregion
    }
}
