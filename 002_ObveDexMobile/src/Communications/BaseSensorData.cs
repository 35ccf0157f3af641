/*
 * Tracks a sensor's connection status and battery level for derived communication classes.
 * Connection state and link type are worked out on each read from the shared Sensor and the
 * accessibleField flag. Battery readings come either straight from the sensor or from a power
 * source event. UpdateBattery or UpdateBatteryTPSDK stores them in IntBattelyLevel or
 * ExtBattelyLevel and lastBattLevelFiled, raises BatteryChanged, and then calls UpdateBatteryStat,
 * which moves a Normal/Low/Empty state with hysteresis and raises BatteryLevelWaning on each
 * transition. The threshold setters keep Empty below Low and re-run that state check.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using Brimeto.Ssi.Interfaces.Power;
using static ObveDex.Mobile.Communications.TSControl;
using System.Threading;

namespace ObveDex.Mobile.Communications
{
    public abstract class BaseSensorData
    {
        protected TInitializeOrionInfo _CommInfo;
        /// <summary>
        /// Along with Sensor, this decides between Lost and Connected in ConnectionState: a sensor
        /// that is present and not disconnected counts as Connected only while this is true.
        /// </summary>
        protected bool accessibleField = false;


        public BaseSensorData()
        {

        }

        private TConnectionType m_ConnectionType = TConnectionType.UNCONNECTED;

        /// <summary>
        /// Returns the sensor held by SensorManagerCommon, not one stored in this object.
        /// </summary>
        public Brimeto.Ssi.ISensor Sensor
        {
            get
            {
                return SensorManagerCommon.Sensor;
            }
        }

        public ActivityWPF Activity { get; set; }

        public TConnectionState ConnectionState
        {
            get
            {
                // Disconnected wins over everything else: a missing sensor or one reporting
                // Disconnected gives Disconnected, whatever accessibleField says.
                if (Sensor == null ||
                    (Sensor != null && Sensor.ConnectionState == Brimeto.Ssi.Connection.ConnectionState.Disconnected))
                {
                    return TConnectionState.Disconnected;
                }
                else if (!accessibleField)
                {
                    return TConnectionState.Lost;
                }
                else
                {
                    return TConnectionState.Connected;
                }
            }
        }

        public TConnectionType ConnectionType
        {
            get
            {
                // The link type is queried only while not disconnected. Otherwise the last queried
                // value is returned, starting as UNCONNECTED.
                if (ConnectionState != TConnectionState.Disconnected)
                {
                    Brimeto.Ssi.Connection.ConnectionType type = (Brimeto.Ssi.Connection.ConnectionType)(-1);
                    BaseConstApi.GetConnectionType(Sensor, out type);
                    switch (type)
                    {
                        case Brimeto.Ssi.Connection.ConnectionType.BluetoothClassic:
                            m_ConnectionType = TConnectionType.BLUETOOTH;
                            break;
                        case Brimeto.Ssi.Connection.ConnectionType.Mounted:
                            m_ConnectionType = TConnectionType.MOUNTED;
                            break;
                        case Brimeto.Ssi.Connection.ConnectionType.Remote:
                            m_ConnectionType = TConnectionType.REMOTE;
                            break;
                        case Brimeto.Ssi.Connection.ConnectionType.Serial:
                            m_ConnectionType = TConnectionType.SERIAL;
                            break;
                        case Brimeto.Ssi.Connection.ConnectionType.USB:
                            m_ConnectionType = TConnectionType.USB;
                            break;
                        case Brimeto.Ssi.Connection.ConnectionType.WiFi:
                            m_ConnectionType = TConnectionType.WIFI;
                            break;
                        // Connection types not listed above leave m_ConnectionType at its previous
                        // value rather than resetting it.
                        default:
                            break;
                    }
                }
                return m_ConnectionType;
            }
        }

        public int ConnectError { get; protected set; }


        #region event ConnectionChanged

        public event ConnectionEventHandler ConnectionChanged;

        /// <summary>
        /// The sender argument is not used; subscribers always receive this object as the sender.
        /// </summary>
        protected void OnConnectionChanged(object sender, ConnectionEventType eventType)
        {
            if (ConnectionChanged != null)
            {
                ConnectionEventArgs e = new ConnectionEventArgs(eventType);
                ConnectionChanged(this, e);
            }
        }

        /// <summary>
        /// Drops every subscriber of ConnectionChanged, BatteryChanged and BatteryLevelWaning at
        /// once. It is virtual so derived classes can clear their own events as well.
        /// </summary>
        public virtual void ClearEventHandler()
        {
            ConnectionChanged = null;
            BatteryChanged = null;
            BatteryLevelWaning = null;
        }


        #endregion

        #region バッテリー残量関係
        /// <summary>
        /// 外部バッテリーが利用されて居る場合に true
        /// </summary>
        public bool IsExtBattely { get; private set; }

        public int IntBattelyLevel { get; private set; }

        public int ExtBattelyLevel { get; private set; }

        /// <summary>
        /// Holds the level last fed to the Normal/Low/Empty state check in UpdateBatteryStat. It is
        /// compared against new readings to decide whether a change happened.
        /// </summary>
        private int lastBattLevelFiled;

        /// <summary>
        /// A recovery must exceed a threshold by more than this width, so a level wavering around a
        /// threshold does not flip the state back and forth.
        /// </summary>
        const int BatteryHysteresisWidth = 1;
        const int MinBatteryLowThreshold = 2;
        const int MaxBatteryLowThreshold = 90;
        const int DefaultBatteryLowThreshold = 10;
        int batteryLowThresholdField = DefaultBatteryLowThreshold;

        /// <summary>
        /// BatteryLevelLow となるバッテリ残量のしきい値を得る／設定する。単位は%。
        /// わずかに剰余を持たせて、残高 BatteryLowThreshold(%) 以下で初めて BatteryLevelLow とする。
        /// </summary>
        public int BatteryLowThreshold
        {
            get { return this.batteryLowThresholdField; }
            set
            {
                // Clamps to [2, 90]. If Empty would then be at or above Low, Empty is pushed to
                // Low - 1, which never goes below 1. Example: Empty 6, setting Low to 5 makes
                // Empty 4.
                var newValue = (value > MaxBatteryLowThreshold) ? MaxBatteryLowThreshold : (value < MinBatteryLowThreshold) ? MinBatteryLowThreshold : value;
                if (this.BatteryLowThreshold != newValue)
                {
                    this.batteryLowThresholdField = newValue;
                    if (this.BatteryEmptyThreshold >= this.BatteryLowThreshold)
                    {
                        this.batteryEmptyThresholdField = this.BatteryLowThreshold - 1;
                    }
                    if (BaseConstApi.CheckInstance(Sensor))
                    {
                        UpdateBatteryStat();
                    }
                }
            }
        }


        const int MinBatteryEmptyThreshold = 1;
        const int MaxBatteryEmptyThreshold = 89;
        const int DefaultBatteryEmptyThreshold = 6;
        int batteryEmptyThresholdField = DefaultBatteryEmptyThreshold;

        /// <summary>
        /// BatteryLevelEmpty となるバッテリ残量のしきい値を得る／設定する。単位は%。
        /// わずかに剰余を持たせて、残量 BatteryEmptyThreshold(%) 以下で初めて BatteryLevelEmpty とする。
        /// </summary>
        public int BatteryEmptyThreshold
        {
            get { return this.batteryEmptyThresholdField; }
            set
            {
                // Clamps to [1, 89]. If Low would then be at or below Empty, Low is pushed to
                // Empty + 1, which never exceeds 90. Example: Low 10, setting Empty to 50 makes
                // Low 51.
                var newValue = (value > MaxBatteryEmptyThreshold) ? MaxBatteryEmptyThreshold : (value < MinBatteryEmptyThreshold) ? MinBatteryEmptyThreshold : value;
                if (this.BatteryEmptyThreshold != newValue)
                {
                    this.batteryEmptyThresholdField = newValue;
                    if (this.BatteryLowThreshold <= this.BatteryEmptyThreshold)
                    {
                        this.batteryLowThresholdField = this.BatteryEmptyThreshold + 1;
                    }
                    if (BaseConstApi.CheckInstance(Sensor))
                    {
                        UpdateBatteryStat();
                    }
                }
            }
        }

        /// <summary>
        /// Starts as Empty, so the first reading above BatteryLowThreshold + 1 moves it to Normal
        /// and raises a Normal warning event.
        /// </summary>
        BatteryConditionType lastBatteryconditionField = BatteryConditionType.Empty;

        /// <summary>
        /// バッテリー残量関係に変化のあった時に返すイベント
        /// </summary>
        public event EventHandler BatteryChanged;

        /// <summary>
        /// BatteryChanged イベントを発生させる。
        /// </summary>
        private void OnBatteryChanged()
        {
            if (BatteryChanged != null)
            {
                BatteryChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// バッテリー残量関係に変化のあり、かつ危険な場合に返すイベント
        /// </summary>
        public event BatteryLevelWaningEventHandler BatteryLevelWaning;

        /// <summary>
        /// BatteryLevelWaning イベントを発生させる。
        /// </summary>
        private void OnBatteryLevelWaning(object sender, BatteryConditionType type)
        {
            if (BatteryLevelWaning != null)
            {
                BatteryLevelWaning(this, new BatteryWaningEventArgs(type));
            }
        }

        /// <summary>
        /// Reads the battery from the sensor itself (no power source event at hand).
        /// </summary>
        protected bool UpdateBattery(bool forceUpdate)
        {
            // The force flag is boxed into the sender argument and unboxed again by the
            // two-argument overload. Passing null for the event makes that overload query the
            // sensor directly.
            return UpdateBattery(forceUpdate, null);
        }

        protected bool UpdateBattery(object sender, Brimeto.Ssi.Interfaces.Power.PowerSourceEventArgs e)
        {
            // This cast expects sender to be a boxed bool.
            bool forceUpdate = (bool)sender;
            uint battLevel = 0;
            uint battType = 0;
            // Makes up to five attempts to get a non-zero level, sleeping one second after each
            // zero reading. The fifth zero returns false after its sleep, so a failing call can
            // block for about five seconds. Any failed query also returns false at once.
            for (int i = 0; i < 5; i++)
            {
                if (e == null)
                {
                    if (!BaseConstApi.GetBatteryInUse(Sensor, out battType))
                    {
                        return false;
                    }
                }
                else
                {
                    // For events, a source whose name contains "Internal" is type 0 (internal).
                    // Any other source is treated as external.
                    battType = (uint)(e.PowerSource.Name.Contains("Internal") ? 0 : 1);
                }
                if (e == null)
                {
                    if (!BaseConstApi.GetBatteryLevel(Sensor, out battLevel))
                    {
                        return false;
                    }
                }
                else
                {
                    IBattery battery = e.PowerSource as IBattery;
                    if (battery != null)
                    {
                        battLevel = (uint)battery.Level;
                    }
                    else
                    {
                        return false;
                    }
                }
                if (battLevel > 0)
                {
                    break;
                }
                System.Threading.Thread.Sleep(1000);
                if (i == 4)
                {
                    return false;
                }
            }
            var isExtBattery = (battType != 0);
            // Nothing is published unless the battery type or level changed, or the caller forces
            // it. Only the level field of the battery currently in use is updated.
            if (isExtBattery != this.IsExtBattely || battLevel != lastBattLevelFiled || forceUpdate)
            {
                this.IsExtBattely = isExtBattery;
                if (isExtBattery)
                {
                    this.ExtBattelyLevel = (int)battLevel;
                }
                else
                {
                    this.IntBattelyLevel = (int)battLevel;
                }
                OnBatteryChanged();

                // The state check runs only when the level itself changed or the update is forced.
                // A change in battery type alone raises BatteryChanged without re-evaluating
                // Low/Empty.
                if (battLevel != lastBattLevelFiled || forceUpdate)
                {
                    lastBattLevelFiled = (int)battLevel;
                    UpdateBatteryStat();
                }
            }
            return true;
        }

        protected void UpdateBatteryTPSDK(object sender, Brimeto.Ssi.Interfaces.Power.PowerSourceEventArgs e)
        {
            bool isIntBattery = false;
            uint battLevel = 0;
            if (e == null)
            {
                // Without an event, reads the level up to three times, sleeping 500 ms between
                // zero readings. After the third read the last value is kept even if it is zero.
                for (int i = 0; i < 3; i++)
                {
                    if (!BaseConstApi.GetBatteryLevel(Sensor, out battLevel))
                    {
                        return;        // error!
                    }
                    if (battLevel != 0 || i == 2)
                    {
                        break;
                    }
                    System.Threading.Thread.Sleep(500);
                }
                // In this path a zero level is taken to mean an external supply, not an internal
                // battery.
                isIntBattery = (battLevel != 0);
            }
            else if (e.PowerSource.Name.StartsWith("Internal"))
            {
                IBattery battery = e.PowerSource as IBattery;
                if (battery != null)
                {
                    battLevel = (uint)battery.Level;
                    isIntBattery = true;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Any power source whose name does not start with "Internal" is treated as
                // external, without reading a level.
                isIntBattery = false;
            }
            if (isIntBattery)
            {
                this.IntBattelyLevel = (int)battLevel;
                this.IsExtBattely = false;
            }
            else
            {
                // External supply is reported as 1000. That is above any possible Low threshold
                // plus hysteresis (at most 91), so UpdateBatteryStat always settles on Normal.
                // Example: from Empty with Low 10, 1000 > 11 gives Normal.
                battLevel = 1000;
                this.ExtBattelyLevel = (int)battLevel;
                this.IsExtBattely = true;
            }
            OnBatteryChanged();
            lastBattLevelFiled = (int)battLevel;
            UpdateBatteryStat();
        }

        /// <summary>
        /// Evaluates lastBattLevelFiled against the thresholds, with the defaults Low 10 and Empty
        /// 6. Normal drops to Low at 10 or below and to Empty at 6 or below. Low returns to Normal
        /// only above 11 and falls to Empty at 6 or below. Empty rises to Low above 7 and to Normal
        /// above 11.
        /// </summary>
        private void UpdateBatteryStat()
        {
            switch (lastBatteryconditionField)
            {
                case BatteryConditionType.Normal:
                    if (lastBattLevelFiled <= this.BatteryEmptyThreshold)
                    {
                        this.lastBatteryconditionField = BatteryConditionType.Empty;
                        OnBatteryLevelWaning(this, this.lastBatteryconditionField);
                    }
                    else if (lastBattLevelFiled <= this.BatteryLowThreshold)
                    {
                        this.lastBatteryconditionField = BatteryConditionType.Low;
                        OnBatteryLevelWaning(this, this.lastBatteryconditionField);
                    }
                    break;
                case BatteryConditionType.Low:
                    if (lastBattLevelFiled <= this.BatteryEmptyThreshold)
                    {
                        this.lastBatteryconditionField = BatteryConditionType.Empty;
                        OnBatteryLevelWaning(this, this.lastBatteryconditionField);
                    }
                    else if (lastBattLevelFiled > this.BatteryLowThreshold + BatteryHysteresisWidth)
                    {
                        this.lastBatteryconditionField = BatteryConditionType.Normal;
                        OnBatteryLevelWaning(this, this.lastBatteryconditionField);
                    }
                    break;
                case BatteryConditionType.Empty:
                    if (lastBattLevelFiled > this.BatteryLowThreshold + BatteryHysteresisWidth)
                    {
                        this.lastBatteryconditionField = BatteryConditionType.Normal;
                        OnBatteryLevelWaning(this, this.lastBatteryconditionField);
                    }
                    else if (lastBattLevelFiled > this.BatteryEmptyThreshold + BatteryHysteresisWidth)
                    {
                        this.lastBatteryconditionField = BatteryConditionType.Low;
                        OnBatteryLevelWaning(this, this.lastBatteryconditionField);
                    }
                    else if (lastBattLevelFiled < this.BatteryEmptyThreshold)
                    {
                        OnBatteryLevelWaning(this, this.lastBatteryconditionField);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
