/*
 * Wraps the connected total-station sensor behind one shared instance and turns its SSI interfaces
 * into the app's cached data and events. AutoConnect connects; SetConnection then subscribes the
 * angle, tilt, idle-data, power, target and tracking streams through ConnectionChangedModule,
 * builds the instrument information and applies stored hardware settings. Disconnect and
 * ConnectionChangedClear undo this. Stream and observation callbacks update fields such as
 * lastAngleDataField, currentMsrDataField and LastTiltStat before raising events. Distance
 * measuring, averaging, autofocus and the non-prism crosshair shot share
 * currentMsrStatusField.Measuring, m_CurrentPrm and the static m_ResetEventGetDist, which
 * observation callbacks set when a distance arrives.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ProjectSally.Ssi;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces.Display;
using Brimeto.Ssi.Interfaces.Joystick;
using Brimeto.Ssi.Interfaces.Power;
using Brimeto.Ssi.Interfaces.StartupConfiguration;
using Brimeto.Ssi.Interfaces.StatusLight;
using Brimeto.Ssi.Interfaces.Subscriptions;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.Search;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.WifiConfiguration;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// SSIを使用したSensorデータクラスです。
    /// </summary>
    public partial class SensorDataTS : BaseSensorData
    {
        /// <summary>
        /// Holds the one instance handed out by both GetInstance overloads. It is created on the
        /// first request and only assigned while it is still null.
        /// </summary>
        private static SensorDataTS instanceField = null;
        /// <summary>
        /// Holds the number that GetInstrumentType parses from the serial. CalculatePPM,
        /// GetInstrumentName and IsSupportedStartupMode use it as the model key.
        /// </summary>
        private static int m_ConnectionMode = 0;

        /// <summary>
        /// Static state shared by the autofocus thread and the code that waits on it.
        /// m_ResetEventAutoFocusStart wakes the thread. m_ResetEventGetDist is set by observation
        /// callbacks when a distance arrives. m_ResetEventAutoFocusCompleted is set when a focus
        /// pass ends. The events are created lazily, and AutoFocusThreadAbort_Local closes them and
        /// sets them to null.
        /// </summary>
        private static Thread m_ThreadAutoFocus = null;
        private static AutoResetEvent m_ResetEventGetDist = null;
        private static AutoResetEvent m_ResetEventAutoFocusStart = null;
        internal static AutoResetEvent m_ResetEventAutoFocusCompleted = null;
        internal static bool m_AutoFocusFinished = true;
        private static bool autoFocusThreadStopField = false;
        /// <summary>
        /// CalculatePPM sets this to true for the model groups it maps to the Venus EDM type.
        /// GetLaserPointerState reads it.
        /// </summary>
        private static bool isEDMVenus = false;

        /// <summary>
        /// TS情報です。acsAPIから取得できます。
        /// </summary>
        public TSControl.TInstInformation InstInformation => instInformationField;

        /// <summary>
        /// IDLEデータを参照します。
        /// </summary>
        public ConstApiTS.IdleData LastIdleData { get; private set; } = new ConstApiTS.IdleData();

        private TSControl.TInstInformation instInformationField;
        private TSControl.TMeasureAngleData lastAngleDataField;
        private AngleV0Direction va0DirectionField;
        /// <summary>
        /// Latest raw angles from the idle-angle stream. Every angle reader here takes its values
        /// from this field through ConstApiTS.GetLastAngles: UpdateCurrentAngles, SetHAngle,
        /// GetAngleFace, Turn and GetLastAngles.
        /// </summary>
        internal Brimeto.Ssi.SphericalAngles m_AngleLast;

        private TSControl.CorrectionTiltValue correctionTiltField;
        private TSControl.TMeasureTiltData lastTiltDataField;
        /// <summary>
        /// Counts consecutive readings that agree with the pending tilt-range state; -1 means no
        /// run is in progress. See CheckTiltRange.
        /// </summary>
        private int m_TiltCounter = -1;
        private TSControl.TiltCorrStatus lastTiltStatField = TSControl.TiltCorrStatus.TILT_NON_INIT;

        private int aveCountField = 1;
        private TSControl.MsrTarget targetTypeField;
        private TSControl.TPrismType prismTypeField;
        private int prismTargetIdField;
        /// <summary>
        /// UpdateLastShot subtracts this from each measured slope distance, and CalcT360LED uses it
        /// as the offset.
        /// </summary>
        private Distance prismConstField = 0.0;
        private TSControl.TMeasureDistData currentMsrDataField;
        private TSControl.TMeasureDistStatus currentMsrStatusField;
        private IMeasurementParameterDistancePrecision m_DistancePrecisionParameter;
        private bool correctionT360LEDField;

        /// <summary>
        /// Holds the mode, target and averaging counters of the measurement in progress.
        /// MeasureStart and AutoFocusMeasureStart reinitialise it.
        /// </summary>
        private CurrentPrm m_CurrentPrm = new CurrentPrm();
        /// <summary>
        /// Raw slope distance, prism constant included, of the last shot taken with prism-LED
        /// correction on. UpdateCurrentAngles reprojects each new angle pair with it. While it is
        /// still DataEmpty, CalcT360LED returns false and the raw angles are published.
        /// </summary>
        private Distance m_SlopeDistanceBuff = Distance.DataEmpty;

        /// <summary>
        /// Second set of measuring settings, with their own properties below. MeasureStartDist2
        /// reads targetType2Field.
        /// </summary>
        private int aveCount2Field = 1;
        private TSControl.MsrTarget targetType2Field;
        private Distance prismConst2Field = 0.0;

        /// <summary>
        /// オートフォーカスを有効にするか無効にするかを設定します。
        /// falseにすると有効、trueにすると無効
        /// </summary>
        public bool AutoFocusEnable { get; set; } = true;

        /// <summary>
        /// Last observation container handed over by MeasureCompleted or
        /// MeasureCompletedTrackingMain. The autofocus and crosshair routines read its slope
        /// distance after m_ResetEventGetDist fires.
        /// </summary>
        private IObservationContainer m_AutoFocusMeasure;
        /// <summary>
        /// Start values of 20.0 and 1013.0 for the meteorological inputs. Assigning either one
        /// through its property recomputes m_PPM.
        /// </summary>
        private Temperature temperatureField = 20.0;
        private Pressure pressureField = 1013.0;

        private TSControl.CorrectionValue correctionMeteorologicalField = TSControl.CorrectionValue.ON;
        /// <summary>
        /// Atmospheric correction in whole ppm. UpdateLastShot passes it to
        /// ConstApiTS.GetLastMeasure, while the autofocus and crosshair reads pass 0 instead.
        /// </summary>
        private int m_PPM = 0;
        /// <summary>
        /// Per-EDM coefficient groups for CalculatePPM, which reads the refractive-index and
        /// carrier-wavelength pair of the group chosen by model number.
        /// </summary>
        private const double TS_5600DR200_RefractiveIndex = 274.41;
        private const double TS_5600DR200_CarrierWavelength = 79.39;
        private const double TS_5600DR200_StandardTemperature = 19.4;
        private const double TS_5600DR200_StandardPressure = 1013.0;


        private const double TS_5600DR300_RefractiveIndex = 274.11;
        private const double TS_5600DR300_CarrierWavelength = 79.30;
        private const double TS_5600DR300_StandardTemperature = 19.4;
        private const double TS_5600DR300_StandardPressure = 1013.0;

        private const double TS_5600DRSTD_RefractiveIndex = 278.23;
        private const double TS_5600DRSTD_CarrierWavelength = 80.65;
        private const double TS_5600DRSTD_StandardTemperature = 20.0;
        private const double TS_5600DRSTD_StandardPressure = 1013.25;

        private const double TS_S6DR300_RefractiveIndex = 273.57;
        private const double TS_S6DR300_CarrierWavelength = 79.30;
        private const double TS_S6DR300_StandardTemperature = 20.0;
        private const double TS_S6DR300_StandardPressure = 1013.25;

        private const double TS_S6HIPREC_RefractiveIndex = 278.23;
        private const double TS_S6HIPREC_CarrierWavelength = 80.65;
        private const double TS_S6HIPREC_StandardTemperature = 20.0;
        private const double TS_S6HIPREC_StandardPressure = 1013.25;

        private const double TS_S6DRPLUS_RefractiveIndex = 273.13;
        private const double TS_S6DRPLUS_CarrierWavelength = 79.17;
        private const double TS_S6DRPLUS_StandardTemperature = 20.0;
        private const double TS_S6DRPLUS_StandardPressure = 1013.25;

        private const double TS_S3DR_RefractiveIndex = 278.27;
        private const double TS_S3DR_CarrierWavelength = 80.66;
        private const double TS_S3DR_StandardTemperature = 20.0;
        private const double TS_S3DR_StandardPressure = 1013.25;

        private const double TS_SX_RefractiveIndex = 269.36;
        private const double TS_SX_CarrierWavelength = 78.09;
        private const double TS_SX_StandardTemperature = 20.0;
        private const double TS_SX_StandardPressure = 1013.25;

        private const double TS_Ri_RefractiveIndex = 278.78;
        private const double TS_Ri_CarrierWavelength = 80.66;
        private const double TS_Ri_StandardTemperature = 20.0;
        private const double TS_Ri_StandardPressure = 1013.25;

        /// <summary>
        /// Last raw angles accepted by UpdateCurrentAngles. They start empty, so the first streamed
        /// reading normally counts as a change.
        /// </summary>
        private Angle m_HA = Angle.DataEmpty;
        private Angle m_VA = Angle.DataEmpty;

        #region 共通

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public SensorDataTS()
        {

        }

        /// <summary>
        /// このクラスのインスタンスを取得します。
        /// </summary>
        /// <returns>このクラスのインスタンス</returns>
        public static SensorDataTS GetInstance()
        {
            // Creates the shared instance on the first call and returns the same object
            // afterwards.
            if (instanceField == null)
            {
                instanceField = new SensorDataTS();
            }
            return instanceField;
        }

        public static SensorDataTS GetInstance(SensorManagerTS.DriverType drivertype)
        {
            // If SensorManagerTS.SetSesor returns false, this overload returns null without
            // creating or touching the instance.
            if (!SensorManagerTS.SetSesor(drivertype)) { return null; }
            if (instanceField == null)
            {
                instanceField = new SensorDataTS();
            }
            return instanceField;
        }

        public override void ClearEventHandler()
        {
            base.ClearEventHandler();
            this.AngleChanged = null;
            this.TiltChanged = null;
            this.TiltOverRange = null;
            this.TiltOnRange = null;
            this.MsrDistChanged = null;
            this.MsrConditionChanged = null;
            this.CorrConditionChanged = null;
            this.PrismLockedStateChanged = null;
            this.PrismSignalStateChanged = null;
            this.AutolockStateChanged = null;
            this.F2BacklightChanged = null;
            this.ReticleChanged = null;
            this.LaserPointerChanged = null;
            this.TracklightChanged = null;
        }

        /// <summary>
        /// TreadTimerを無効にする（強制的にスレッドを終了する）
        /// 処理中のメソッドがある場合は完了後に終了する
        /// </summary>
        public static void TPSDKDispose()
        {
            // Goes through GetInstance, so calling it before any instance exists creates one
            // first.
            SensorDataTS sensor = SensorDataTS.GetInstance();
            if (sensor != null)
            {
                sensor.TPSDKDisposeMain();
            }
        }

        private void TPSDKDisposeMain()
        {
            CommandThread.Abort();
            if (this.Sensor != null)
            {
                this.Sensor.Dispose();
            }
        }

        /// <summary>
        /// 接続をします。
        /// </summary>
        /// <param name="orionInfo">orionの接続情報</param>
        /// <returns>成功時：true、失敗時：false</returns>
        public async Task<bool> AutoConnect(TSControl.TInitializeOrionInfo orionInfo)
        {
            // ConnectError carries the failure reason between attempts. _AutoConnect stores the
            // connect result, and ConnectionChangedModule sets PeripheralNotReady for any
            // unexpected exception while subscribing. Either source can trigger the single second
            // attempt 5 s later, whose result is returned as is.
            bool ret = await _AutoConnect(orionInfo);
            //周辺機器をつけた直後の場合通信エラーになる可能性があるので一回リトライする
            if (!ret && ConnectError == (int)BaseConstApi.ConnectError.PeripheralNotReady)
            {
                await Task.Delay(5 * 1000);

                ret = await _AutoConnect(orionInfo);
            }
            return ret;
        }

        private async Task<bool> _AutoConnect(TSControl.TInitializeOrionInfo orionInfo)
        {
            // An existing live connection is torn down first, so its subscriptions and streams are
            // removed before new ones are added.
            if (this.Sensor != null && this.Sensor.ConnectionState == Brimeto.Ssi.Connection.ConnectionState.Connected)
            {
                Disconnect();
            }

            // With no sensor object nothing is attempted: false is returned and ConnectError keeps
            // its old value.
            if (this.Sensor != null)
            {
                // _CommInfo keeps the connection parameters for Reconnect and ResumeConnect.
                _CommInfo = orionInfo;

                this.ConnectError = 0;

                // The command thread and the state-change handler are set up before the connect
                // call, so state changes raised during the connect reach connection_StateChanged.
                CommandThread.Start();

                Sensor.ConnectionStateChanged += connection_StateChanged;

                BaseConstApi.ConnectError ret = await ConstApiTS.AutoConnect(Sensor, orionInfo);
                if (ret == BaseConstApi.ConnectError.Success)
                {
                    // If SetConnection fails, only the state-change handler is removed here. On
                    // success, hardware button presses are routed to OnHardButtonClicked.
                    bool bRet = await SetConnection();
                    if (!bRet)
                    {
                        Sensor.ConnectionStateChanged -= connection_StateChanged;
                    }
                    else
                    {
                        ConstApiTS.SetButtonListener(this.Sensor, this.OnHardButtonClicked);
                    }

                    return bRet;
                }

                Sensor.ConnectionStateChanged -= connection_StateChanged;

                // The connect result is stored so that AutoConnect can decide whether to retry.
                this.ConnectError = (int)ret;

                // After a failed connect the sensor manager releases the device and the command
                // thread (which keeps the sensor it started with) ends, so the next attempt starts
                // from a clean state.
                SensorManagerCommon.DisconnectSensor();
                CommandThread.Abort();
            }
            return false;
        }

        /// <summary>
        /// Runs the post-connect setup in a fixed order. First come the handler subscriptions,
        /// which return false when any stream cannot be started. Then the instrument type and
        /// supported targets are saved, and CreateInstInfomation runs; SetStatusLight and
        /// SetStartupMode later read its flags. Next the stored hardware settings are applied. The
        /// focus-mode switch waits about 2 s at most.
        /// </summary>
        private async Task<bool> SetConnection()
        {
            //コネクションのイベントハンドラ生成
            if (!ConnectionChangedModule(true))
            {
                return false;
            }

            //interfaceTypeが変わる機種が存在するため保持
            VisionManager.SaveInstrumentType();

            ConstApiTS.SetSupportedTargetTypesToMemory();

            // 測定器情報を生成
            CreateInstInfomation();

            //ハードウェア設定を読み込む
            HardwarePrmIO work = new HardwarePrmIO();
            // Loads the stored hardware options; track light, autofocus and autolock are applied
            // from them. The track light is only switched on here, never off.
            work.Read();

            if (work.TrackLight)
            {
                SetTracklightState(1);
            }

            AutoFocusEnable = work.AutoFocus;
            SetAutoLockMode(work.AutoLock);

            SetStatusLight();
            SetStartupMode();

            await SetFocusMode();

            return true;
        }

        /// <summary>
        /// Translates SSI connection states into ConnectionEventType events. Connected marks the
        /// sensor accessible. TimedOut marks it inaccessible and reports ConnectionLost.
        /// Disconnected runs ConnectionChangedClear before reporting. Connecting, Disconnecting and
        /// other states are ignored. ResumeConnect reads the accessibleField value set here.
        /// </summary>
        private void connection_StateChanged(object sender, Brimeto.Ssi.Connection.ConnectionStateChangedEventArgs e)
        {
            ConnectionEventType eType = (ConnectionEventType)(-1);
            switch (e.ConnectionState)
            {
                case Brimeto.Ssi.Connection.ConnectionState.Connected:
                    {
                        eType = ConnectionEventType.Connected;
                        accessibleField = true;
                        OnConnectionChanged(this, eType);
                    }
                    break;
                case Brimeto.Ssi.Connection.ConnectionState.Disconnected:
                    {
                        eType = ConnectionEventType.Disconected;
                        ConnectionChangedClear();
                        OnConnectionChanged(this, eType);
                    }
                    break;
                case Brimeto.Ssi.Connection.ConnectionState.TimedOut:
                    {
                        accessibleField = false;
                        eType = ConnectionEventType.ConnectionLost;
                        OnConnectionChanged(this, eType);
                    }
                    break;
                case Brimeto.Ssi.Connection.ConnectionState.Connecting:
                case Brimeto.Ssi.Connection.ConnectionState.Disconnecting:
                default:
                    break;
            }
        }

        /// <summary>
        /// With mode true it subscribes every stream handler and starts the matching streams; with
        /// false it unsubscribes them and stops the streams. With mode true it returns false as
        /// soon as a stream cannot be started, and subscriptions made before that point stay
        /// attached. A SensorBusyException returns false without an error code. Any other exception
        /// sets PeripheralNotReady, which makes AutoConnect retry.
        /// </summary>
        public bool ConnectionChangedModule(bool mode)
        {
            try
            {
                if (!BaseConstApi.CheckInstance(Sensor))
                {
                    return false;
                }

                // On RiSeries an expired subscription stops the setup before any handler is
                // attached.
                if (!this.CheckSubscriptions())
                {
                    return false;
                }

                #region 接続関係

                if (mode)
                {
                    //コマンドスレッドにイベントの追加を登録
                    if (CommandThread.ConnectionChange == null)
                    {
                        CommandThread.ConnectionChange += connection_StateChanged;
                    }
                }
                else
                {
                    //コマンドスレッドのイベントを解除
                    if (CommandThread.ConnectionChange != null)
                    {
                        CommandThread.ConnectionChange -= connection_StateChanged;
                        // Assigning null after the removal also drops any other handler attached
                        // to the delegate.
                        CommandThread.ConnectionChange = null;
                    }
                }

                #endregion

                #region 角度の変更イベント

                ISsiIdleAngles ssiIdleAngles = Sensor.GetInterface<ISsiIdleAngles>();
                if (ssiIdleAngles != null)
                {
                    if (mode)
                    {
                        // The handler is attached before streaming is switched on, so it is
                        // already in place when the first streamed angles arrive.
                        ssiIdleAngles.IdleAnglesChanged += angles_IdleAnglesChanged;
                        if (!ConstApiTS.SetStreamingIdleAngles(Sensor, mode))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        ssiIdleAngles.IdleAnglesChanged -= angles_IdleAnglesChanged;
                        ConstApiTS.SetStreamingIdleAngles(Sensor, mode);
                    }
                }

                #endregion

                #region 傾斜の変更イベント

                ISsiTilt ssiTilt = Sensor.GetInterface<ISsiTilt>();
                ISsiIdleData ssiIdleData = Sensor.GetInterface<ISsiIdleData>();
                if (ssiTilt != null)
                {
                    if (mode)
                    {
                        ssiTilt.TiltChanged += tilt_TiltChanged;

                        // When the sensor offers idle data, tilt state comes through
                        // IdleDataChanged, so TiltStateChanged is subscribed only when that
                        // interface is missing. TiltChanged is subscribed either way.
                        if (ssiIdleData != null)
                        {
                            ssiIdleData.IdleDataChanged += idleData_IdleDataChanged;
                            if (!ConstApiTS.SetStreamingIdleDataValues(Sensor, mode))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            ssiTilt.TiltStateChanged += tilt_TiltStateChanged;
                            if (!ConstApiTS.SetStreamingTiltValues(Sensor, mode))
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        ConstApiTS.SetStreamingTiltValues(Sensor, mode);
                        ssiTilt.TiltChanged -= tilt_TiltChanged;
                        ssiTilt.TiltStateChanged -= tilt_TiltStateChanged;

                        if (ssiIdleData != null)
                        {
                            ConstApiTS.SetStreamingIdleDataValues(Sensor, mode);
                            ssiIdleData.IdleDataChanged -= idleData_IdleDataChanged;
                        }
                        // LastTiltStat goes back to TILT_NON_INIT so that a later connection
                        // starts from the uninitialised tilt status.
                        LastTiltStat = TSControl.TiltCorrStatus.TILT_NON_INIT;
                    }
                }

                #endregion

                #region バッテリー変更イベント

                ISsiPower ssiPower = Sensor.GetInterface<ISsiPower>();
                if (ssiPower != null)
                {
                    if (mode)
                    {
                        ssiPower.CurrentPowerSourceChanged += power_CurrentPowerSourceChanged;
                        // UpdateBattery(true) reads the battery once during setup, and its failure
                        // aborts the setup.
                        if (!UpdateBattery(true))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        ssiPower.CurrentPowerSourceChanged -= power_CurrentPowerSourceChanged;
                    }
                }

                #endregion

                #region ターゲット変更イベント

                ISsiTargets ssiTargets = Sensor.GetInterface<ISsiTargets>();
                if (ssiTargets != null)
                {
                    if (mode)
                    {
                        // TargetChanged is hooked on both the sensor interface and ConstApiTS, so
                        // target changes raised on either side reach target_TargetChanged.
                        ssiTargets.TargetChanged += target_TargetChanged;
                        ConstApiTS.TargetChanged += target_TargetChanged;
                    }
                    else
                    {
                        ssiTargets.TargetChanged -= target_TargetChanged;
                        ConstApiTS.TargetChanged -= target_TargetChanged;
                        ConstApiTS.TargetChanged = null;
                    }
                }

                #endregion

                #region Tracking

                Brimeto.Ssi.Interfaces.TotalStation.Observations.ISsiTracking ssiTracking = Sensor.GetInterface<Brimeto.Ssi.Interfaces.TotalStation.Observations.ISsiTracking>();
                if (ssiTracking != null)
                {
                    if (mode)
                    {
                        ssiTracking.NewTrackingObservations += MeasureCompleted_Tracking;
                    }
                    else
                    {
                        // Tracking is asked to stop before its observation handler is removed.
                        ConstApiTS.BeginStopTracking(Sensor);
                        ssiTracking.NewTrackingObservations -= MeasureCompleted_Tracking;
                    }
                }
                #endregion
            }
            catch (SensorBusyException)
            {
                return false;
            }
            catch (Exception)
            {
                this.ConnectError = (int)BaseConstApi.ConnectError.PeripheralNotReady;

                return false;
            }
            return true;
        }

        /// <summary>
        /// Applies only to the RiSeries driver; every other driver passes. For RiSeries it reads
        /// the first subscription's end time. Past the end, it sets SubscriptionExpired and fails.
        /// Within the 30 days before the end, it sets SubscriptionNearRenewaltime but still passes.
        /// An unsupported or unreadable subscription list also passes. For example, with 10 days
        /// left the connection goes ahead with the near-renewal code in ConnectError.
        /// </summary>
        private bool CheckSubscriptions()
        {

            if (SensorManagerTS.Drivertype != SensorManagerTS.DriverType.RiSeries)
            {
                return true;
            }

            if (IsSupportedSubscriptions())
            {
                List<ISubscription> subscriptions = GetSubscriptions();
                if (subscriptions != null)
                {
                    ISubscription sub = subscriptions[0];
                    DateTime dtEnd = sub.End;
                    dtEnd = dtEnd.AddDays(0);

                    DateTime dtWarn = sub.End;
                    dtWarn = dtWarn.AddDays(-30);

                    DateTime dtNow = DateTime.Now;

                    if (dtNow > dtEnd)
                    {
                        this.ConnectError = (int)BaseConstApi.ConnectError.SubscriptionExpired;
                        return false;
                    }
                    else if (dtWarn <= dtNow && dtNow < dtEnd)
                    {
                        this.ConnectError = (int)BaseConstApi.ConnectError.SubscriptionNearRenewaltime;
                        return true;
                    }
                    return true;

                }
                else
                {
                    //取得失敗の場合はエラーにしない
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// Undoes the subscriptions after a disconnect and resets the measuring state. Measuring
        /// drops to OFF, and ConstApiTS.IsSearchFinshed is set so no search is treated as running.
        /// The command-thread and ConstApiTS delegates are set to null outright, which also drops
        /// any other handlers on them. Sensor-side handlers are removed only when
        /// BaseConstApi.CheckInstance accepts the sensor.
        /// </summary>
        public void ConnectionChangedClear()
        {
            // コマンドスレッドのイベントを解除
            if (CommandThread.ConnectionChange != null)
            {
                CommandThread.ConnectionChange -= connection_StateChanged;
                CommandThread.ConnectionChange = null;
            }
            ConstApiTS.TargetChanged -= target_TargetChanged;
            ConstApiTS.TargetChanged = null;

            currentMsrStatusField.Measuring = TSControl.MeasuringType.OFF;

            ConstApiTS.IsSearchFinshed = true;

            if (BaseConstApi.CheckInstance(Sensor))
            {
                #region 角度の変更イベント

                ISsiIdleAngles ssiIdleAngles = Sensor.GetInterface<ISsiIdleAngles>();
                if (ssiIdleAngles != null)
                {
                    ssiIdleAngles.IdleAnglesChanged -= angles_IdleAnglesChanged;
                    ConstApiTS.SetStreamingIdleAngles(Sensor, false);
                }

                #endregion

                #region 傾斜の変更イベント

                ISsiTilt ssiTilt = Sensor.GetInterface<ISsiTilt>();
                if (ssiTilt != null)
                {
                    ConstApiTS.SetStreamingTiltValues(Sensor, false);
                    ssiTilt.TiltChanged -= tilt_TiltChanged;
                    ssiTilt.TiltStateChanged -= tilt_TiltStateChanged;

                    LastTiltStat = TSControl.TiltCorrStatus.TILT_NON_INIT;
                }

                #endregion

                #region バッテリー変更イベント

                ISsiPower ssiPower = Sensor.GetInterface<ISsiPower>();
                if (ssiPower != null)
                {
                    ssiPower.CurrentPowerSourceChanged -= power_CurrentPowerSourceChanged;
                }

                #endregion

                #region ターゲット変更イベント

                ISsiTargets ssiTargets = Sensor.GetInterface<ISsiTargets>();
                if (ssiTargets != null)
                {
                    ssiTargets.TargetChanged -= target_TargetChanged;
                }

                #endregion

                #region Tracking

                Brimeto.Ssi.Interfaces.TotalStation.Observations.ISsiTracking ssiTracking = Sensor.GetInterface<Brimeto.Ssi.Interfaces.TotalStation.Observations.ISsiTracking>();
                if (ssiTracking != null)
                {
                    ConstApiTS.BeginStopTracking(Sensor);
                    ssiTracking.NewTrackingObservations -= MeasureCompleted_Tracking;
                }

                #endregion
            }
        }

        /// <summary>
        /// Applies stored status-light settings only when the instrument reports status lights and
        /// returns a configuration list. StatusLightPrmIO.SetParmeterValue merges the stored values
        /// into that list before it is sent.
        /// </summary>
        private void SetStatusLight()
        {
            List<IStatusLightConfiguration> statusprmList = GetStatusLightConfiguration();
            //ステータスライトがOFFで終了する場合は処理を行わない
            if (statusprmList != null && instInformationField.StatusLight)
            {
                StatusLightPrmIO wk = new StatusLightPrmIO();
                wk.Read();
                statusprmList = StatusLightPrmIO.SetParmeterValue(statusprmList, wk);
                SetStatusLightState(statusprmList);
            }
        }

        /// <summary>
        /// On instruments with a startup mode, the mode is set to Tracking. Only in the Demo
        /// package is the stored StartupModePrmIO value used instead.
        /// </summary>
        private void SetStartupMode()
        {
            if (instInformationField.StartupMode)
            {
                StartupMode sMode = StartupMode.Tracking;
                if (AppPackageTool.CheckPackage(AppPackage.Demo))
                {
                    StartupModePrmIO iO = new StartupModePrmIO();
                    iO.Read();

                    sMode = iO.StartupMode;
                }
                SetStartupMode(sMode);
            }
        }

        /// <summary>
        /// Asks VisionManager to switch the focus mode, then polls every 100 ms until its callback
        /// clears isWaiting. The loop gives up once count passes 20, that is after 22 waits or
        /// about 2.2 s. It returns either way.
        /// </summary>
        private async Task SetFocusMode()
        {
            bool isWaiting = true;
            VisionManager.ChangeFocusMode(true, () =>
            {
                isWaiting = false;
            });

            int count = 0;
            while (isWaiting)
            {
                await Task.Delay(100);//100ms
                if (count > 20)
                {
                    break;
                }
                count++;
            }
        }

        /// <summary>
        /// 通信を解除します。
        /// </summary>
        /// <returns>成功時：true、失敗時：false</returns>
        public bool Disconnect()
        {
            // Always returns true. The track light is switched off while the link is still up, and
            // only if the stored hardware settings had it on. Vision and joystick helpers are
            // released, and handlers and streams are removed. Then the sensor is disconnected, and
            // the command thread is stopped last.
            if (Sensor != null)
            {
                HardwarePrmIO io = new HardwarePrmIO();
                io.Read();
                if (io.TrackLight)
                {
                    SetTracklightState(0);
                }

                VisionManager.Dispose();
                JoystickManager.Dispose();

                //イベントを解放
                ConnectionChangedClear();

                accessibleField = false;

                //測定器の切断処理
                ConstApiTS.Disconnect(this.Sensor);

                Sensor.ConnectionStateChanged -= connection_StateChanged;

                // コマンドスレッドのスレッドを終了
                CommandThread.Abort();
            }

            return true;
        }

        /// <summary>
        /// Calls Disconnect, then polls every 100 ms until the sensor is gone or reports
        /// Disconnected. It gives up after count passes 100, about 10 s. True is returned even when
        /// it times out.
        /// </summary>
        public async Task<bool> DisconnectAsync()
        {
            Disconnect();

            bool isWaiting = true;
            int count = 0;
            while (isWaiting)
            {
                await Task.Delay(100);

                if (Sensor == null)
                {
                    isWaiting = false;
                }

                if (Sensor != null && Sensor.ConnectionState == Brimeto.Ssi.Connection.ConnectionState.Disconnected)
                {
                    isWaiting = false;
                }

                if (count > 100)
                {
                    break;
                }

                count++;
            }
            return true;
        }

        #endregion

        #region Inst information

        /// <summary>
        /// Rebuilds instInformationField from fixed defaults and capability queries against the
        /// connected sensor. It also sets m_ConnectionMode, which later PPM and name lookups depend
        /// on, so it must run after the link is established.
        /// </summary>
        public void CreateInstInfomation()
        {
            // クラス2
            instInformationField.JPGrade = TSControl.JPGradeType.Class2;

            // 不明として処理する
            instInformationField.EDM = TSControl.EDMType.Other;

            // 2軸傾斜センサー
            instInformationField.TiltSensor = TSControl.TiltSensorType.Axis2;

            // ルミナイザ機能はなし
            instInformationField.LumiGuide = false;

            // TrackLightのサポートチェック
            instInformationField.Tracklight = ConstApiTS.IsSupportedTrackLight(Sensor);

            // RecticleLightのサポートチェック
            instInformationField.ReticleLight = ConstApiTS.IsSupportedReticleLithgt(Sensor);

            // LaserPointerのサポートチェック
            instInformationField.LaserPointer = ConstApiTS.IsSupportedLaser(Sensor);

            // LaserPlummetはなし
            instInformationField.LaserPlummet = false;

            // LaserPointerGreenのサポートチェック
            instInformationField.LaserPointerGreen = ConstApiTS.IsSupportedLaserGreen(Sensor);

            // Bluetoothモード搭載のサポートチェック
            instInformationField.Bluetooth = ConstApiTS.IsSupportedConnectionType(Sensor, Brimeto.Ssi.Connection.ConnectionType.Bluetooth);

            // WiFiモードのサポートチェック
            instInformationField.WiFi = ConstApiTS.IsSupportedWiFi(Sensor);

            // Radioモード搭載のサポートチェック
            instInformationField.Radio = ConstApiTS.IsSupportedRadio(Sensor);

            // AutoFocusモードのサポートチェック
            instInformationField.AutoFocus = ConstApiTS.IsSupportedServoFocus(Sensor);

            // MotoDriveのサポートチェック
            instInformationField.MotorDrive = ConstApiTS.IsSupportedServoMotor(Sensor);

            // TrackingModeのサポートチェック
            instInformationField.Tracking = ConstApiTS.IsSupportedTracking(Sensor);

            // USB（シリアルポート）接続のサポートチェック
            instInformationField.RS232Funnel = ConstApiTS.IsSupportedConnectionType(Sensor, Brimeto.Ssi.Connection.ConnectionType.Serialv24);

            // CustomPPMのサポートチェック
            instInformationField.SupportsCustomPPM = ConstApiTS.IsSupportedPpmCorrectionParameter(Sensor);

            // Face2表示のサポートチェック
            instInformationField.Face2Display = ConstApiTS.IsSupportedFace2(Sensor);

            // スキャナーのサポートチェック
            instInformationField.Scanner = ConstApiTS.IsSupportedScanner(Sensor);

            // Visionのサポートチェック
            instInformationField.Vision = ConstApiTS.IsSupportedVision(Sensor);

            // ステータスライトのサポートチェック
            instInformationField.StatusLight = ConstApiTS.IsSupportedStatusLight(Sensor);

            // Prism is always selectable. The non-prism bit is OR-ed in only when the sensor
            // reports direct-reflex support.
            instInformationField.SelectableEDMTarget = TSControl.SelectableEDMTargetBit.Prism;

            //ダイレクトリフレクスはあるバイナリと無いバイナリが存在するため
            if (ConstApiTS.IsSupportedDirectReflex(Sensor))
            {
                instInformationField.SelectableEDMTarget |= TSControl.SelectableEDMTargetBit.NonPrism;
            }

            // For the FOCUS30 driver, a 13-character serial is stored without its first three
            // characters, leaving 10. The model number is still parsed from the full serial.
            if (SensorManagerTS.Drivertype == SensorManagerTS.DriverType.FOCUS30)
            {
                string serial = BaseConstApi.GetSerialNumber(Sensor);
                if (serial.Length == 13)
                {
                    instInformationField.Serial = serial.Substring(3);
                }
                else
                {
                    instInformationField.Serial = serial;
                }
                // GetInstrumentType falls back to 904 when the serial does not start with three
                // digits.
                m_ConnectionMode = GetInstrumentType(serial);
            }
            else
            {
                instInformationField.Serial = BaseConstApi.GetSerialNumber(Sensor);
                m_ConnectionMode = GetInstrumentType(instInformationField.Serial);
            }
            instInformationField.Firmware = BaseConstApi.GetFirmware(Sensor);
            // The name comes from the model table first. An unknown model gives an empty string,
            // and the SDK's own instrument name is used instead.
            instInformationField.Name = GetInstrumentName(m_ConnectionMode);
            //ナンバーから測定器名が取得されない場合はSDKから測定器名を取得する
            if (string.IsNullOrEmpty(instInformationField.Name))
            {
                instInformationField.Name = BaseConstApi.GetInstrumentName(Sensor);
            }

            instInformationField.StartupMode = ConstApiTS.IsSupportedStartupMode(Sensor, m_ConnectionMode);

            double ppm;
            TSControl.EDMType type;
            // CalculatePPM is called here for its EDM type output, which replaces the Other value
            // set above. The ppm computed for 20 and 1024 is left in the local variable.
            CalculatePPM(m_ConnectionMode, 20.0, 1024.0, out ppm, out type);
            instInformationField.EDM = type;

            //各測器とも同じ
            instInformationField.Protocol = TSControl.TSProtocolType.Brimeto;
            instInformationField.ID = TSControl.RemoteTotalStationID;

            instInformationField.Driver = SensorManagerTS.Drivertype;
        }
        #endregion

        #region subscription

        public bool IsSupportedSubscriptions()
        {
            return ConstApiTS.IsSupportedSubscriptions(this.Sensor);
        }

        public List<ISubscription> GetSubscriptions()
        {
            return ConstApiTS.GetSubscriptions(this.Sensor);
        }

        #endregion

        #region Angle

        /// <summary>
        /// 観測角を参照します。
        /// </summary>
        public TSControl.TMeasureAngleData LastAngleData
        {
            get
            {
                return lastAngleDataField;
            }
        }

        /// <summary>
        /// Setting a different direction raises VAngle0DirectionChanged; setting the same value
        /// raises nothing.
        /// </summary>
        public AngleV0Direction VA0Direction
        {
            get
            {
                return this.va0DirectionField;
            }
            set
            {
                if (this.va0DirectionField != value)
                {
                    va0DirectionField = value;
                    OnMsrConditionChanged(this, MsrConditionEventType.VAngle0DirectionChanged);
                }
            }
        }

        /// <summary>
        /// Makes the streamed horizontal angle read ha. It shifts the instrument's HA adjustment by
        /// the normalised gap between ha and the latest streamed angle. For example, with 10
        /// degrees streamed and ha at 30 degrees, the gap is 20 degrees, and RotateHAngle adds 20
        /// degrees to the current adjustment. Returns false when no streamed angle can be read.
        /// </summary>
        public bool SetHAngle(Angle ha)
        {
            Angle ha1;
            Angle va1;
            if (ConstApiTS.GetLastAngles(m_AngleLast, out ha1, out va1))
            {
                double gap = Angle.Normalization(ha - ha1);
                return RotateHAngle((Angle)gap);
            }
            return false;
        }

        /// <summary>
        /// Reads the current adjustment, adds rotateAngle, normalises the sum and writes it back
        /// through SetHAngleOffset. Returns false when the current adjustment cannot be read.
        /// </summary>
        public bool RotateHAngle(Angle rotateAngle)
        {
            Angle ha;
            if (ConstApiTS.GetCurrentHAAdjust(Sensor, out ha))
            {
                ha = Angle.Normalization(ha + rotateAngle);
                return SetHAngleOffset(ha);
            }
            return false;
        }

        /// <summary>
        /// A value of pi or more is shifted down by one full turn before being sent; for example,
        /// 1.5 pi becomes -0.5 pi. HAngleOffsetChanged is raised only when the sensor accepts the
        /// value.
        /// </summary>
        public bool SetHAngleOffset(Angle adjustment)
        {
            if (Math.PI <= adjustment)
            {
                adjustment = adjustment - 2 * Math.PI;
            }

            if (ConstApiTS.SetCurrentHAAdjust(this.Sensor, adjustment))
            {
                OnMsrConditionChanged(this, MsrConditionEventType.HAngleOffsetChanged);
                return true;
            }
            return false;
        }

        public Angle GetHAngleOffset()
        {
            Angle ha = Angle.DataEmpty;
            ConstApiTS.GetCurrentHAAdjust(this.Sensor, out ha);
            return ha;
        }

        public TSControl.AngleFace GetAngleFace()
        {
            Angle ha;
            Angle va;
            ConstApiTS.GetLastAngles(m_AngleLast, out ha, out va);
            // A vertical angle in the range [0, pi) counts as face 1, and anything else as face 2.
            return (0 <= va && va < Math.PI) ? TSControl.AngleFace.ANGLE_FACE1 : TSControl.AngleFace.ANGLE_FACE2;
        }

        /// <summary>
        /// 観測角が変更された時に呼び出されます。
        /// </summary>
        public event EventHandler AngleChanged;
        /// <summary>
        /// The event is held back only when all three hold: a prism ID is set, LED correction is
        /// on, and a measurement is ON.
        /// </summary>
        private void OnAngleChanged()
        {
            if (AngleChanged != null)
            {
                //プリズム監視なら、LEDの予測は他で行う
                if (this.PrismTargetID != 0 && this.correctionT360LEDField && this.CurrentMsrStatus.Measuring == TSControl.MeasuringType.ON)
                {
                    return;
                }
                AngleChanged(this, EventArgs.Empty);
            }
        }

        #region 角度測定

        /// <summary>
        /// MsrConditionChangedイベントハンドラ
        /// </summary>
        public event MsrConditionEventHandler MsrConditionChanged;

        /// <summary>
        /// MsrConditionChangedイベントを発生させます。
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="eventBit">MsrConditionEventType列挙体</param>
        private void OnMsrConditionChanged(object sender, MsrConditionEventType eventBit)
        {
            if (MsrConditionChanged != null)
            {
                MsrConditionEventArgs e = new MsrConditionEventArgs(eventBit);
                MsrConditionChanged(this, e);
            }
        }

        private void angles_IdleAnglesChanged(object sender, IdleAnglesEventArgs idleAnglesEventArgs)
        {
            // The raw angles are stored first because UpdateCurrentAngles and the other angle
            // readers take them from m_AngleLast.
            m_AngleLast = idleAnglesEventArgs.Angles;
            UpdateCurrentAngles(false);
        }

        /// <summary>
        /// Filters stream noise in two stages. First it returns early when both angles, rounded
        /// through Compare, match the previous raw pair in m_HA and m_VA. Then it raises
        /// AngleChanged only when the normalised angles differ from lastAngleDataField or
        /// initialize is true. With prism-LED correction active, the published angles are replaced
        /// by the CalcT360LED projection that uses the last raw slope distance.
        /// </summary>
        private void UpdateCurrentAngles(bool initialize)
        {
            Angle ha;
            Angle va;
            if (!ConstApiTS.GetLastAngles(m_AngleLast, out ha, out va))
            {
                return;
            }
            if (Compare(ha, m_HA, 0.5) == 0 && Compare(va, m_VA, 0.5) == 0)
            {
                //更新しなくていい  
                return;
            }
            m_VA = va;
            m_HA = ha;

            Angle haNext = Angle.Normalization(ha);
            Angle vaNext = Angle.Normalization(va);

            //角度が同じかつ、強制アップデートフラグがOFFの場合は、更新しない。
            if ((haNext != lastAngleDataField.HA || vaNext != lastAngleDataField.VA) || initialize)
            {
                lastAngleDataField.HA = haNext;
                lastAngleDataField.VA = vaNext;
                lastAngleDataField.HAStatus = lastAngleDataField.VAStatus = TSControl.AngleStatus.OK;

                //プリズム監視ならLEDの予測値に置き換える
                if (this.PrismTargetID != 0 && this.correctionT360LEDField
                    && CalcT360LED(haNext, vaNext, m_SlopeDistanceBuff, PrismConst, ref currentMsrDataField))
                {
                    lastAngleDataField.HA = currentMsrDataField.HA;
                    lastAngleDataField.VA = currentMsrDataField.VA;
                }

                //角度変更イベント
                this.OnAngleChanged();

                // Moves the shared tick marker in m_StartTick forward when 30 ms or more have
                // passed since it was last set.
                DiffMilliseconds(30);
            }
        }

        /// <summary>
        /// モーメント計測用変数
        /// </summary>
        private static int m_StartTick = 0;

        /// <summary>
        /// 設定したミリ秒間隔が経過していたらTrue
        /// </summary>
        /// <param name="mSeconds">設定したミリ秒間隔</param>
        /// <returns>成功時：true、失敗時：false</returns>
        private static bool DiffMilliseconds(int mSeconds)
        {
            if (m_StartTick == 0)
            {
                m_StartTick = System.Environment.TickCount;
                return true;
            }

            int endTick = System.Environment.TickCount;
            int diff = endTick - m_StartTick;

            if (mSeconds <= diff)
            {
                m_StartTick = endTick;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// DataEmpty is passed through as is instead of being rounded.
        /// </summary>
        private static Angle Round(Angle input, AngleUnit unit, double keta)
        {
            if (input == Angle.DataEmpty)
            {
                return Angle.DataEmpty;
            }

            return input.Round(unit, keta);
        }

        /// <summary>
        /// ２つの角が比較してどちらかが大きいかを判定する。
        /// keta==0:小数点以下1位
        /// </summary>
        /// <param name="a">１つ目</param>
        /// <param name="b">２つ目</param>
        /// <param name="keta">小数点以下の桁数 keta == 0 : 1位</param>
        /// <returns>ａの方が大きい場合は１．<br />
        /// ｂの方が大きい場合は-1。<br />
        /// 同じ場合は０。</returns>
        private static int Compare(Angle a, Angle b, double keta)
        {
            a = Round(a, AngleUnit.DMS, keta);
            b = Round(b, AngleUnit.DMS, keta);

            if (a == b)
            {
                return 0;
            }

            return (a > b) ? 1 : -1;
        }


        #endregion

        #endregion

        #region TPSTilt

        /// <summary>
        /// 傾斜補正を取得／設定します。
        /// </summary>
        public TSControl.CorrectionTiltValue CorrectionTilt
        {
            get { return correctionTiltField; }
            // Any value other than OFF is treated as ON. The state is sent to the compensator
            // first. The cached value and CorrectionTiltChanged change only when the sensor
            // accepts the state and it actually differs from the cached one.
            set
            {
                TSControl.CorrectionTiltValue tiltVal = (value == TSControl.CorrectionTiltValue.OFF) ? TSControl.CorrectionTiltValue.OFF : TSControl.CorrectionTiltValue.ON;
                if (ConstApiTS.SetCompensatorState(Sensor, (tiltVal != 0)))
                {
                    if (correctionTiltField != tiltVal)
                    {
                        correctionTiltField = tiltVal;

                        OnCorrConditionChanged(this, CorrConditionEventType.CorrectionTiltChanged);
                    }
                }
            }
        }

        /// <summary>
        /// 傾斜センサーのデータを参照します。
        /// </summary>
        public TSControl.TMeasureTiltData LastTiltData
        {
            get { return lastTiltDataField; }
        }

        /// <summary>
        /// 最後に解決された傾斜補正ステータスを取得します。
        /// </summary>
        public TSControl.TiltCorrStatus LastTiltStat
        {
            get { return lastTiltStatField; }
            private set { lastTiltStatField = value; }
        }

        /// <summary>
        /// コンパセータ補正のステータスを取得します
        /// </summary>
        public bool IsCompensatorEnabled
        {
            // Asks the sensor on every read instead of using correctionTiltField.
            get { return ConstApiTS.GetIsCompensatorEnabled(Sensor); }
        }

        /// <summary>
        /// 傾斜補正値が変更された時に発生します。
        /// </summary>
        public event EventHandler TiltChanged;
        private void OnTiltChanged()
        {
            if (TiltChanged != null)
            {
                TiltChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 傾斜補正値がオーバーレンジになった場合に発生します。
        /// </summary>
        public event EventHandler TiltOverRange;

        private void OnTiltOverRange()
        {
            if (TiltOverRange != null)
            {
                TiltOverRange(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 傾斜補正値がオーバーレンジから戻った場合に発生します。
        /// </summary>
        public event EventHandler TiltOnRange;
        private void OnTiltOnRange()
        {
            if (TiltOnRange != null)
            {
                TiltOnRange(this, EventArgs.Empty);
            }
        }

        #region EventType

        /// <summary>
        /// CorrConditionChangedイベントハンドラ
        /// </summary>
        public event CorrConditionEventHandler CorrConditionChanged;

        /// <summary>
        /// CorrConditionChangedイベントを発生させます。
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="eventBit">CorrConditionType列挙体</param>
        private void OnCorrConditionChanged(object sender, CorrConditionEventType eventBit)
        {
            if (CorrConditionChanged != null)
            {
                CorrConditionEventArgs e = new CorrConditionEventArgs(eventBit);
                CorrConditionChanged(this, e);
            }
        }
        #endregion

        private void tilt_TiltChanged(object sender, Brimeto.Ssi.Interfaces.Tilt.TiltChangedEventArgs e)
        {
            UpdateTilt(e.Tilt, false);
        }

        /// <summary>
        /// Copies only the axes that changed into lastTiltDataField. It raises TiltChanged when
        /// either axis changed or initialize is set, except while ConstApiTS reports a calibration
        /// in progress. A failed tilt read leaves everything unchanged.
        /// </summary>
        private void UpdateTilt(LevelTilt tilt, bool initialize)
        {
            Angle x = Angle.DataEmpty;
            Angle y = Angle.DataEmpty;
            if (!ConstApiTS.GetCurrentTiltData(tilt, ref x, ref y))
            {
                return;
            }
            bool isChanged = false;
            if (LastTiltData.X != x)
            {
                lastTiltDataField.X = x;
                isChanged = true;
            }
            if (LastTiltData.Y != y)
            {
                lastTiltDataField.Y = y;
                isChanged = true;
            }

            if (isChanged || initialize)
            {
                if (!ConstApiTS.IsCalibrationing)
                {
                    this.OnTiltChanged();
                }
            }
        }

        private void tilt_TiltStateChanged(object sender, Brimeto.Ssi.Interfaces.Tilt.TiltStateChangedEventArgs e)
        {
            UpdateTiltStatus(e.TiltState);
        }

        /// <summary>
        /// Maps the SSI tilt state to LastTiltStat and raises the range events. OverRange and
        /// OffsetCalibration both raise TiltOverRange. For either of them, a pending field
        /// calibration in LastIdleData replaces the status with TILT_AngleSensorNeedsCalibration.
        /// RequiresCheck, RequiresSetup and Unknown leave the status and the events untouched.
        /// </summary>
        private void UpdateTiltStatus(Brimeto.Ssi.Interfaces.Tilt.TiltState tiltState)
        {
            switch (tiltState)
            {
                case Brimeto.Ssi.Interfaces.Tilt.TiltState.OnRange:
                    LastTiltStat = TSControl.TiltCorrStatus.TILT_ONRANGE;
                    OnTiltOnRange();
                    break;
                case Brimeto.Ssi.Interfaces.Tilt.TiltState.OverRange:
                    LastTiltStat = TSControl.TiltCorrStatus.TILT_OVERRANGE;
                    if (this.LastIdleData.FieldCalibrationStatus == FieldCalibrationStatus.CalibrationNeeded)
                    {
                        LastTiltStat = TSControl.TiltCorrStatus.TILT_AngleSensorNeedsCalibration;
                    }
                    OnTiltOverRange();
                    break;
                case Brimeto.Ssi.Interfaces.Tilt.TiltState.OffsetCalibration:
                    LastTiltStat = TSControl.TiltCorrStatus.TILT_NeedsCalibration;
                    if (this.LastIdleData.FieldCalibrationStatus == FieldCalibrationStatus.CalibrationNeeded)
                    {
                        LastTiltStat = TSControl.TiltCorrStatus.TILT_AngleSensorNeedsCalibration;
                    }
                    OnTiltOverRange();
                    break;
                case Brimeto.Ssi.Interfaces.Tilt.TiltState.RequiresCheck:
                case Brimeto.Ssi.Interfaces.Tilt.TiltState.RequiresSetup:
                case Brimeto.Ssi.Interfaces.Tilt.TiltState.Unknown:
                default:
                    break;
            }
        }

        /// <summary>
        /// Raises TiltOnRange or TiltOverRange only when the debounced range state from
        /// CheckTiltRange differs from LastTiltStat.
        /// </summary>
        private void CheckTiltRangeModule(LevelTilt tilt)
        {
            TSControl.TiltCorrStatus newState = CheckTiltRange(tilt) ? TSControl.TiltCorrStatus.TILT_ONRANGE : TSControl.TiltCorrStatus.TILT_OVERRANGE;
            // ステータスが変更されている場合
            if (this.LastTiltStat != newState)
            {
                this.LastTiltStat = newState;
                if (newState == TSControl.TiltCorrStatus.TILT_ONRANGE)
                {
                    OnTiltOnRange();
                }
                else
                {
                    OnTiltOverRange();
                }
            }
        }

        /// <summary>
        /// Asks the counter whether the opposite of the current state has held long enough. When
        /// the state is on range it waits for out-of-range readings; otherwise it waits for
        /// in-range ones.
        /// </summary>
        private bool CheckTiltRange(LevelTilt tilt)
        {
            if (this.LastTiltStat == TSControl.TiltCorrStatus.TILT_ONRANGE)
            {
                return CheckTiltRange(tilt, false);
            }
            return CheckTiltRange(tilt, true);
        }

        /// <summary>
        /// Debounces the range check. Each reading equal to mode increments m_TiltCounter from -1.
        /// The sixth consecutive one brings the counter to 5, returns mode and resets the counter.
        /// Any differing reading resets the counter to -1. Until then !mode, the current state, is
        /// returned.
        /// </summary>
        private bool CheckTiltRange(LevelTilt tilt, bool mode)
        {
            if (CheckCurrentTiltRange(tilt) == mode)
            {
                m_TiltCounter++;
                if (5 <= m_TiltCounter)
                {
                    m_TiltCounter = -1;
                    return mode;
                }
                else
                {
                    return !mode;
                }
            }
            m_TiltCounter = -1;
            return !mode;
        }

        /// <summary>
        /// 傾斜の範囲をチェックします。範囲内の場合はtrueを返します。
        /// </summary>
        /// <param name="tilt">傾斜情報</param>
        /// <returns>範囲内ならtrue、範囲外ならfalse</returns>
        private static bool CheckCurrentTiltRange(LevelTilt tilt)
        {
            Angle currentTiltX = Angle.DataEmpty;
            Angle currentTiltY = Angle.DataEmpty;
            if (ConstApiTS.GetCurrentTiltData(tilt, ref currentTiltX, ref currentTiltY))
            {
                const double AngleLevelRange = 360.0;
                const double TiltRange = (AngleLevelRange / 60 / 60 / 180 * Math.PI);
                currentTiltX = (Angle)Math.Abs(currentTiltX);
                currentTiltY = (Angle)Math.Abs(currentTiltY);
                if ((0.0 <= currentTiltX && currentTiltX <= TiltRange) && (0.0 <= currentTiltY && currentTiltY <= TiltRange))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the new idle data, lets SetLastTiltStat derive a status from it, then copies it
        /// into LastIdleData. The previous state and calibration status are captured first, so that
        /// outside calibration UpdateTiltStatus runs only when one of them changed. For OnRange,
        /// OverRange and OffsetCalibration, that call overwrites the status SetLastTiltStat has
        /// just set.
        /// </summary>
        private void idleData_IdleDataChanged(object sender, IdleDataChangedEventArgs e)
        {
            try
            {
                IObservationContainer container = e.GetObservationContainer();

                ConstApiTS.IdleData buff = new ConstApiTS.IdleData();

                Brimeto.Ssi.Interfaces.Tilt.TiltState before = this.LastIdleData.State;
                FieldCalibrationStatus befbrefore = this.LastIdleData.FieldCalibrationStatus;

                ConstApiTS.GetCurrentIdleData(container, ref buff);
                this.SetLastTiltStat(buff);
                LastIdleData.Copy(buff);

                if (ConstApiTS.IsCalibrationing)
                {
                    return;
                }
                if (before != LastIdleData.State || befbrefore != LastIdleData.FieldCalibrationStatus)
                {
                    this.UpdateTiltStatus(LastIdleData.State);
                }
            }
            catch
            {
                //エラー吐かれてもしょうがないので。
            }
        }

        /// <summary>
        /// A field-calibration status of CalibrationNeeded, CheckNeeded or LimitsExceeded takes
        /// precedence. The tilt state is used only for NormalOperation or Unknown. RequiresSetup
        /// and unknown tilt states leave LastTiltStat as it was.
        /// </summary>
        private void SetLastTiltStat(ConstApiTS.IdleData idleData)
        {
            switch (idleData.FieldCalibrationStatus)
            {
                case FieldCalibrationStatus.CalibrationNeeded:
                    LastTiltStat = TSControl.TiltCorrStatus.TILT_AngleSensorNeedsCalibration;
                    return;
                case FieldCalibrationStatus.CheckNeeded:
                    LastTiltStat = TSControl.TiltCorrStatus.TILT_AngleSensorNeedsCheck;
                    return;
                case FieldCalibrationStatus.LimitsExceeded:
                    LastTiltStat = TSControl.TiltCorrStatus.TILT_AngleSensorCalibrationLimitsExceeded;
                    return;
                case FieldCalibrationStatus.NormalOperation:
                case FieldCalibrationStatus.Unknown:
                default:
                    {
                        switch (idleData.State)
                        {
                            case Brimeto.Ssi.Interfaces.Tilt.TiltState.OnRange:
                                LastTiltStat = TSControl.TiltCorrStatus.TILT_ONRANGE;
                                break;
                            case Brimeto.Ssi.Interfaces.Tilt.TiltState.OverRange:
                                LastTiltStat = TSControl.TiltCorrStatus.TILT_OVERRANGE;
                                break;
                            case Brimeto.Ssi.Interfaces.Tilt.TiltState.OffsetCalibration:
                                LastTiltStat = TSControl.TiltCorrStatus.TILT_NeedsCalibration;
                                break;
                            case Brimeto.Ssi.Interfaces.Tilt.TiltState.RequiresCheck:
                                LastTiltStat = TSControl.TiltCorrStatus.TILT_NeedsCheck;
                                break;
                            case Brimeto.Ssi.Interfaces.Tilt.TiltState.RequiresSetup:
                            case Brimeto.Ssi.Interfaces.Tilt.TiltState.Unknown:
                            default:
                                break;
                        }
                    }
                    return;
            }
        }

        /// <summary>
        /// センサーからデータ中？
        /// </summary>
        /// <returns>成功時：true、失敗時：false</returns>
        public bool IsTiltStreaming()
        {
            return ConstApiTS.IsTiltStreaming(this.Sensor);
        }

        public bool TiltStopStreaming()
        {
            return ConstApiTS.TiltStopStreaming(this.Sensor);
        }

        public void TiltStartStreaming(bool flag)
        {
            ConstApiTS.TiltStartStreaming(this.Sensor, flag);
        }

        #endregion

        #region TPSM

        /// <summary>
        /// 回数を取得／設定します。
        /// </summary>
        public int AverageCount
        {
            // Number of distances to average, used when MeasureStartDist is called without a
            // count. AverageCountChanged is raised only for a new value.
            get { return aveCountField; }
            set
            {
                if (aveCountField != value)
                {
                    aveCountField = value;
                    OnMsrConditionChanged(this, MsrConditionEventType.AverageCountChanged);
                }
            }
        }

        /// <summary>
        /// 測定ターゲットを取得／設定します。
        /// </summary>
        public TSControl.MsrTarget TargetType
        {
            // Default target for MeasureStartDist, and the target the autofocus routines check for
            // direct reflex.
            get { return targetTypeField; }
            set
            {
                if (targetTypeField != value)
                {
                    targetTypeField = value;
                }
            }
        }

        /// <summary>
        /// プリズム定数を取得／設定します。（単位：m）
        /// </summary>
        public Distance PrismConst
        {
            get
            {
                return prismConstField;
            }
            // PrismConstChanged is raised only for a new value. The next UpdateLastShot subtracts
            // the new constant.
            set
            {
                if (prismConstField != value)
                {
                    prismConstField = value;
                    OnMsrConditionChanged(this, MsrConditionEventType.PrismConstChanged);
                }
            }
        }

        /// <summary>
        /// 現在設定されている反射鏡タイプを取得します。
        /// </summary>
        public TSControl.TPrismType PrismType
        {
            get { return prismTypeField; }
            private set { prismTypeField = value; }
        }

        /// <summary>
        /// 現在設定されている反射鏡ターゲットのIDを取得します。
        /// </summary>
        public int PrismTargetID
        {
            get { return prismTargetIdField; }
            private set { prismTargetIdField = value; }
        }

        /// <summary>
        /// 測定データを参照します。
        /// </summary>
        public TSControl.TMeasureDistData CurrentMsrData
        {
            get { return currentMsrDataField; }
        }

        /// <summary>
        /// 測定ステータスを取得します。
        /// </summary>
        public TSControl.TMeasureDistStatus CurrentMsrStatus
        {
            get { return currentMsrStatusField; }
        }

        #region Setting

        public bool SetWeakSignalModeEnabled(bool enabled)
        {
            return ConstApiTS.SetWeakSignalModeEnabled(Sensor, enabled);
        }

        public bool GetWeakSignalModeEnabled(out bool enabled)
        {
            enabled = false;
            return ConstApiTS.GetWeakSignalModeEnabled(Sensor, ref enabled);
        }

        /// <summary>
        /// A deviation of 0 clears the stored precision parameter. Any other value builds a new
        /// parameter when the sensor supports distance precision. Always returns true.
        /// </summary>
        public bool SetStandardDeviation(double deviation)
        {
            //0はデバイスに設定しない
            if (deviation == 0)
            {
                m_DistancePrecisionParameter = null;
            }
            else
            {
                SetStandardDeviation(Sensor, deviation, ref m_DistancePrecisionParameter);
            }
            return true;
        }

        /// <summary>
        /// Leaves prm untouched when the sensor or the precision parameter is unavailable. The
        /// return value is true on every path.
        /// </summary>
        private static bool SetStandardDeviation(ISensor sensor, double deviation, ref IMeasurementParameterDistancePrecision prm)
        {
            if (BaseConstApi.CheckInstance(sensor))
            {
                ISsiMeasurement my = sensor.GetInterface<ISsiMeasurement>();
                if (my != null)
                {
                    MeasurementType type = MeasurementType.Distance;
                    if (my.IsSupported(type, MeasurementParameterType.DistancePrecision))
                    {
                        IMeasurementParameterDistancePrecision mp;
                        mp = (IMeasurementParameterDistancePrecision)my.CreateMeasurementParameter(MeasurementParameterType.DistancePrecision);
                        mp.StandardDeviation = deviation;
                        prm = mp;
                        return true;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// プリズムIDを設定します。
        /// </summary>
        /// <param name="prismType">プリズムタイプ</param>
        /// <param name="prismID">プリズムID</param>
        /// <param name="correctionT360LED">プリズム補正</param>
        /// <param name="mode">強制的に反射鏡タイプを入れ直す。</param>
        public bool SetPrismTypeAndID(TSControl.TPrismType prismType, int prismID, bool correctionT360LED, bool mode = false)
        {
            if (PrismType != prismType || mode)
            {
                this.PrismType = prismType;
                ConstApiTS.SetTargetType(Sensor, (ConstApiTS.PRISM_MODE)prismType);
            }
            if (PrismTargetID != prismID)
            {
                PrismTargetID = prismID;
            }

            this.correctionT360LEDField = correctionT360LED;
            return ConstApiTS.SetTaregeIDandAutoLock(Sensor, prismID, (ConstApiTS.PRISM_MODE)prismType);
        }
        #endregion

        #region 測定

        /// <summary>
        /// 測定を中止します。
        /// </summary>
        private bool MeasureStopDist()
        {
            return MeasureStopDist(true);
        }

        private async Task<bool> MeasureStopSyncDist()
        {
            return await MeasureStopSyncDist(true);
        }

        /// <summary>
        /// 測定を中止します。
        /// </summary>
        /// <param name="waitOne">トラッキングタスクの終了待機</param>
        public bool MeasureStopDist(bool waitOne)
        {
            if (m_CurrentPrm.MsrMode != TSControl.MsrMode.MSR_ACCURATE)
            {
                StopTracking(this.Sensor, waitOne);
            }
            else
            {
                BeginCancelMeasure(this.Sensor);
            }
            bool isChangeState = false;
            bool isChangeFocusState = false;
            if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.ON)
            {
                currentMsrStatusField.Measuring = TSControl.MeasuringType.OFF;
                isChangeState = true;
            }
            if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.OnFocus)
            {
                currentMsrStatusField.Measuring = TSControl.MeasuringType.OFF;
                isChangeFocusState = true;
            }

            if (isChangeState)
            {
                OnMsrDistChanged(this, MsrDistEventType.StopMsr);
            }

            if (isChangeState || isChangeFocusState)
            {
                OnLaserPointerChanged();
            }
            return true;
        }

        /// <summary>
        /// Same steps as MeasureStopDist, but the tracking stop is awaited. It returns true on
        /// every path.
        /// </summary>
        public async Task<bool> MeasureStopSyncDist(bool waitOne)
        {
            if (m_CurrentPrm.MsrMode != TSControl.MsrMode.MSR_ACCURATE)
            {
                await StopSyncTracking(this.Sensor, waitOne);
            }
            else
            {
                BeginCancelMeasure(this.Sensor);
            }
            bool isChangeState = false;
            bool isChangeFocusState = false;
            if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.ON)
            {
                currentMsrStatusField.Measuring = TSControl.MeasuringType.OFF;
                isChangeState = true;
            }
            if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.OnFocus)
            {
                currentMsrStatusField.Measuring = TSControl.MeasuringType.OFF;
                isChangeFocusState = true;
            }

            if (isChangeState)
            {
                OnMsrDistChanged(this, MsrDistEventType.StopMsr);
            }

            if (isChangeState || isChangeFocusState)
            {
                OnLaserPointerChanged();
            }

            return true;
        }

        /// <summary>
        /// 測定を開始します。
        /// </summary>
        /// <param name="msrMode">測定モード</param>
        public bool MeasureStartDist(TSControl.MsrMode msrMode)
        {
            // Uses the stored TargetType and AverageCount.
            return MeasureStart(msrMode, TargetType, AverageCount);
        }

        /// <summary>
        /// 測定を開始します。
        /// </summary>
        /// <param name="msrMode">測定モード</param>
        /// <param name="target">ターゲット</param>
        public bool MeasureStartDist(TSControl.MsrMode msrMode, TSControl.MsrTarget target)
        {
            return MeasureStart(msrMode, target, AverageCount);
        }

        /// <summary>
        /// 測定を開始します。
        /// </summary>
        /// <param name="msrMode">測定モード</param>
        /// <param name="ave">観測回数</param>
        public bool MeasureStartDist(TSControl.MsrMode msrMode, int ave)
        {
            return MeasureStart(msrMode, TargetType, ave);
        }

        /// <summary>
        /// 測定を開始します。
        /// </summary>
        /// <param name="msrMode">測定モード</param>
        /// <param name="target">ターゲット</param>
        /// <param name="ave">観測回数</param>
        public bool MeasureStartDist(TSControl.MsrMode msrMode, TSControl.MsrTarget target, int ave)
        {
            return MeasureStart(msrMode, target, ave);
        }

        /// <summary>
        /// Common start path for every measuring request. In data-recorder mode, the sensor's
        /// target type is first switched to match the requested target. m_CurrentPrm is then reset
        /// with the mode, target and count. For the publishing modes, Measuring is set to ON before
        /// the sensor call, because UpdateLastShot accepts results only while ON, and it is set
        /// back to OFF when the start fails. Autofocus mode sets OnFocus only after tracking
        /// starts, so its distances reach m_AutoFocusMeasure without being published. Exceptions
        /// return false.
        /// </summary>
        private bool MeasureStart(TSControl.MsrMode msrMode, TSControl.MsrTarget target, int ave)
        {
            try
            {
                if (target == TSControl.MsrTarget.TARGET_DR)
                {
                    // Direct-reflex measuring turns servo lock and the track light off before
                    // switching the target type.
                    if (TSControl.IsDataRecorderMode)
                    {
                        ConstApiTS.SetServoMode(Sensor, false);
                        SetTracklightState(0);
                        ConstApiTS.SetTargetType(this.Sensor, Brimeto.Ssi.Interfaces.TotalStation.Targets.TargetType.DirectReflex);
                    }
                }
                else if (target == TSControl.MsrTarget.TARGET_PR)
                {
                    if (TSControl.IsDataRecorderMode)
                    {
                        TSControl.TPrismType prm = this.prismTypeField;
                        ConstApiTS.PRISM_MODE prismNo = (ConstApiTS.PRISM_MODE)prm;
                        ConstApiTS.SetTargetType(Sensor, prismNo);
                    }
                }
                m_CurrentPrm.Initalize(msrMode, target, ave);
                switch (msrMode)
                {
                    case TSControl.MsrMode.MSR_ACCURATE:
                        //フォーカス測定中なら必ず中止する
                        if (currentMsrStatusField.Measuring == TSControl.MeasuringType.OnFocus)
                        {
                            StopTracking(Sensor, true);
                        }

                        currentMsrStatusField.Measuring = TSControl.MeasuringType.ON;

                        if (!BeginMeasure(Sensor))
                        {
                            currentMsrStatusField.Measuring = TSControl.MeasuringType.OFF;
                            return false;
                        }

                        OnMsrDistChanged(this, MsrDistEventType.StartAccMsr);
                        break;
                    case TSControl.MsrMode.MSR_NORMAL:
                        //フォーカス測定中なら必ず中止する
                        if (currentMsrStatusField.Measuring == TSControl.MeasuringType.OnFocus)
                        {
                            StopTracking(Sensor, true);
                        }

                        currentMsrStatusField.Measuring = TSControl.MeasuringType.ON;
                        if (!StartTracking(Sensor))
                        {
                            currentMsrStatusField.Measuring = TSControl.MeasuringType.OFF;
                            return false;
                        }

                        OnMsrDistChanged(this, MsrDistEventType.StartNormalMsr);
                        break;
                    case TSControl.MsrMode.MSR_TRACKING:

                        currentMsrStatusField.Measuring = TSControl.MeasuringType.ON;

                        if (!StartTracking(Sensor))
                        {
                            currentMsrStatusField.Measuring = TSControl.MeasuringType.OFF;
                            return false;
                        }

                        OnMsrDistChanged(this, MsrDistEventType.StartTrackingMsr);
                        break;
                    case TSControl.MsrMode.MSR_AUTOFOCUS:
                        if (!StartTracking(Sensor))
                        {
                            currentMsrStatusField.Measuring = TSControl.MeasuringType.OFF;
                            return false;
                        }
                        currentMsrStatusField.Measuring = TSControl.MeasuringType.OnFocus;
                        break;
                }

                // LaserPointerChanged is raised after every successful start because the reported
                // laser state can depend on measuring.
                OnLaserPointerChanged();

                return true;
            }
            catch
            {
                return false;
            }
        }

        #region EventType

        /// <summary>
        /// MsrDistChangedイベントハンドラ
        /// </summary>
        public event MsrDistEventHandler MsrDistChanged;

        /// <summary>
        /// MsrDistChangedイベントを発生させます。
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="eventBit">MsrDistEventType列挙体</param>
        private void OnMsrDistChanged(object sender, MsrDistEventType eventBit)
        {
            if (MsrDistChanged != null)
            {
                MsrDistEventArgs e = new MsrDistEventArgs(eventBit);
                MsrDistChanged(this, e);
            }
        }

        #endregion

        /// <summary>
        /// トラッキング測定を開始します。
        /// </summary>
        private bool StartTracking(ISensor sensor)
        {
            // Exceptions are shown to the user through MesBox.ShowUnexpected and reported as
            // false.
            try
            {
                return ConstApiTS.BeginStartTracking(sensor, null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return false;
            }
        }

        /// <summary>
        /// トラッキング測定を停止します。
        /// </summary>
        private void StopTracking(ISensor sensor, bool waitOne)
        {
            try
            {
                ConstApiTS.BeginStopTracking(sensor, null, waitOne);
            }
            catch
            {
                //エラー吐かれてもしょうがないので。
            }
        }

        /// <summary>
        /// トラッキング測定を停止し、完了を待ちます。
        /// </summary>
        private async Task<bool> StopSyncTracking(ISensor sensor, bool waitOne)
        {
            try
            {
                return await ConstApiTS.StopTracking(sensor, null, waitOne);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// An InvalidTrackingObservationsException still carries a measurement, which is processed
        /// the same way as a valid one. Other exceptions are dropped.
        /// </summary>
        void MeasureCompleted_Tracking(object sender, TrackingObservationsEventArgs e)
        {
            try
            {
                IObservationContainer observations = e.GetMeasurement();
                MeasureCompletedTrackingMain(observations);
            }
            catch (InvalidTrackingObservationsException ex)
            {
                IObservationContainer observations = ex.Measurement;
                MeasureCompletedTrackingMain(observations);
            }
            catch
            {
                //エラー吐かれてもしょうがないので。
            }

        }

        /// <summary>
        /// Only observations that contain a slope distance count. They update the last shot, become
        /// m_AutoFocusMeasure, and wake anything waiting on m_ResetEventGetDist. The ?. skips the
        /// signal while the event has not been created or has been set to null.
        /// </summary>
        void MeasureCompletedTrackingMain(IObservationContainer observations)
        {
            if (ConstApiTS.IsExsitSlopeDistance(observations))
            {
                UpdateLastShot(observations);

                m_AutoFocusMeasure = observations;
                m_ResetEventGetDist?.Set();
            }
        }

        #endregion

        #region Measurement

        /// <summary>
        /// 測定を開始を行います。
        /// </summary>
        private bool BeginMeasure(ISensor sensor)
        {
            // Starts one accurate shot with MeasureCompleted as the callback. Exceptions return
            // false.
            try
            {
                return ConstApiTS.BeginMeasure(sensor, MeasureCompleted);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 測定を取消します。
        /// </summary>
        private void BeginCancelMeasure(ISensor sensor)
        {
            try
            {
                ConstApiTS.BeginCancelMeasure(sensor);
            }
            catch
            {
                //エラー吐かれてもしょうがないので。
            }
        }

        /// <summary>
        /// 測定終了時に呼び出されます。
        /// </summary>
        /// <param name="ar">ansyer情報</param>
        private void MeasureCompleted(IAsyncResult ar)
        {
            try
            {
                IObservationContainer observations = ConstApiTS.GetMsrObservation(Sensor, ar);
                if (observations != null)
                {
                    UpdateLastShot(observations);
                    m_AutoFocusMeasure = observations;

                    if (IsNeedRetry)
                    {
                        BeginMeasure(Sensor);
                    }
                }
                else
                {
                    if (IsNeedRetry)
                    {
                        BeginMeasure(Sensor);
                    }
                }
            }
            catch (InvalidMeasurementException ex)
            {
                IObservationContainer observations = ex.Measurement;
                // Not stopping measuring and returning data due to one of the possible reasons: 
                // 	 	Standard deviation is not reached within predefined timeout or number of observations. 
                // 	 	Tilt is out of range during measuring. 
                // 	 	Target's distance is not within defined limits, i.e. object is too close / too far away instrument or target. 

                UpdateLastShot(observations);
                m_AutoFocusMeasure = observations;

                if (IsNeedRetry)
                {
                    BeginMeasure(Sensor);
                }

                List<string> errorList = new List<string>();
                if (ex.IsStdDevNotReached)
                {
                    errorList.Add("Standard deviation not reached");
                }

                if (ex.IsTiltOutOfRange)
                {
                    errorList.Add("Tilt out of range");
                }

                if (ex.IsWrongTargetDistance)
                {
                    errorList.Add("Targets distance is not between defined limits");
                }
            }
            catch (Brimeto.Ssi.OperationCanceledException)
            {
                // 計測開始からキャンセルまでの時間が短いと 
                // MeasureCompleted にOperationCanceledExceptionが返るので特別な処置は不要
            }
            catch (OperationTimeoutException)
            {
                BeginMeasure(Sensor);
            }
            catch (NoTargetException)
            {
                BeginMeasure(Sensor);
            }
            catch (Brimeto.Ssi.NotConnectedException)
            {
                // サイレントで失敗。
            }
            catch (SensorBusyException)
            {
                ConstApiTS.BeginMeasure(Sensor, MeasureCompleted);
            }
            catch (OperationNotSupportedException)
            {
            }
            catch (NoTargetConfiguredException)
            {
            }
            catch (WrongTargetIdException)
            {
            }
            catch (DriverException)
            {
            }
            catch (SensorException)
            {
            }
            catch (SsiException)
            {
                // エラーが発生した場合は再計測する
                BeginMeasure(Sensor);
            }
            catch (Exception)
            {
            }
            finally
            {
                // The result is read again in finally; when that read succeeds, m_AutoFocusMeasure
                // ends up as whatever it returns, which can replace the data stored above.
                try
                {
                    IObservationContainer observations = ConstApiTS.GetMsrObservation(Sensor, ar);
                    m_AutoFocusMeasure = observations;
                }
                catch
                {
                    //エラー吐かれてもしょうがないので。
                }
                // Waiters on m_ResetEventGetDist are released whatever the outcome, so a failed
                // shot ends their wait without the full 5 s timeout.
                m_ResetEventGetDist?.Set();

                ConstApiTS.RemoveMeasuremntStateChanged(Sensor);
            }
        }

        /// <summary>
        /// 再計測が必要
        /// </summary>
        private bool IsNeedRetry
        {
            // True only while an accurate measurement is ON and either readings remain or the
            // count is 0. A count of 0 never decrements MsrRest, so measuring continues until
            // stopped. With a count of 3, the third reading brings MsrRest to 0 and
            // MeasureStopDist sets OFF, so no further shot starts.
            get
            {
                if ((CurrentMsrStatus.Measuring == TSControl.MeasuringType.ON)
                    && (m_CurrentPrm.MsrMode == TSControl.MsrMode.MSR_ACCURATE))
                {
                    // 継続回数
                    if (m_CurrentPrm.MsrRest > 0 || m_CurrentPrm.MsrAve == 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 最終データをセットする。
        /// </summary>
        /// <param name="observations">測定データ</param>
        private void UpdateLastShot(IObservationContainer observations)
        {
            Angle ha;
            Angle va;
            Distance sd;

            if (!ConstApiTS.GetLastMeasure(observations, m_PPM, out ha, out va, out sd))
            {
                return;
            }

            if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.ON)
            {
                currentMsrDataField.HA = ha;
                currentMsrDataField.VA = va;
                currentMsrDataField.SD = sd;

                //モーメント計測用
                m_StartTick = System.Environment.TickCount;

                //プリズム定数を使ったslope距離を現在の測定データとして保持しておく
                Distance buff = currentMsrDataField.SD;

                //現在の測定データには必ず距離から定数を引いておく
                currentMsrDataField.SD -= this.PrismConst;

                //測定値のステータスを変更
                currentMsrStatusField.DistData = TSControl.DistDataType.DIST_EXIST;

                //プリズム監視なら予測値に置き換える
                if (this.PrismTargetID != 0 && this.correctionT360LEDField)
                {
                    // The raw slope distance, constant included, is kept because CalcT360LED
                    // subtracts the constant itself. UpdateCurrentAngles reuses it for later angle
                    // updates.
                    this.m_SlopeDistanceBuff = buff;
                    CalcT360LED(ha, va, this.m_SlopeDistanceBuff, this.PrismConst, ref currentMsrDataField);
                }

                //距離取得イベント
                OnMsrDistChanged(this, MsrDistEventType.GetDistData);

                //指定回数の平均の為のカウント
                if (m_CurrentPrm.MsrRest > 0)
                {
                    m_CurrentPrm.MsrRest--;

                    // The sum uses the value after constant subtraction and any LED projection.
                    m_CurrentPrm.MsrSum += currentMsrDataField.SD;

                    m_CurrentPrm.MsrCount++;

                    if (m_CurrentPrm.MsrRest == 0)
                    {
                        currentMsrDataField.SD = m_CurrentPrm.MsrSum / m_CurrentPrm.MsrCount;

                        OnMsrDistChanged(this, MsrDistEventType.GetAveDist);

                        MeasureStopDist();
                    }
                }
            }
        }

        /// <summary>
        /// プリズム監視を現在の角度計算で求める
        /// </summary>
        private static bool CalcT360LED(Angle ha, Angle va, Distance sd, Distance prismConst, ref TSControl.TMeasureDistData outData)
        {
            if (sd == Distance.DataEmpty)
            {
                return false;
            }

            Angle ooki = (Angle)(0.5 * Math.PI) - va;

            if (Math.PI <= va)
            {
                ooki = ooki + Math.PI;
            }
            Distance sdLast = sd;

            Distance shita = sdLast * (Distance)Math.Sin(ooki);
            Distance ue = (sdLast * (Distance)Math.Cos(ooki)) + -1 * prismConst;

            if (ue != 0)
            {
                Angle atanAngle = (Angle)Math.Atan(shita / ue);
                Distance distance = (Distance)Math.Sqrt((shita * shita) + (ue * ue));
                outData.VA = (Angle)(0.5 * Math.PI) - atanAngle;
                if (Math.PI <= va)
                {
                    outData.VA = outData.VA + Math.PI;
                }

                outData.HA = ha;
                outData.SD = distance;
                return true;
            }

            return false;
        }

        #endregion

        #endregion

        #region TPSDist2

        /// <summary>
        /// ２系統目のプリズム観測の回数を取得／設定します。
        /// </summary>
        public int AverageCount2
        {
            get { return aveCount2Field; }
            // Raises the same AverageCountChanged event as AverageCount, so listeners cannot tell
            // the two counts apart from the event alone.
            set
            {
                if (aveCount2Field != value)
                {
                    aveCount2Field = value;
                    OnMsrConditionChanged(this, MsrConditionEventType.AverageCountChanged);
                }
            }
        }
        /// <summary>
        /// ２系統目のプリズム観測のプリズム定数を取得／設定します。（単位：m）
        /// </summary>
        public Distance PrismConst2
        {
            get
            {
                return prismConst2Field;
            }
            // Raises the same PrismConstChanged event as PrismConst.
            set
            {
                if (prismConst2Field != value)
                {
                    prismConst2Field = value;
                    OnMsrConditionChanged(this, MsrConditionEventType.PrismConstChanged);
                }
            }
        }
        /// <summary>
        /// ２系統目のプリズム観測の観測ターゲットを取得／設定します。
        /// </summary>
        public TSControl.MsrTarget TargetType2
        {
            get { return targetType2Field; }
            set
            {
                if (targetType2Field != value)
                {
                    targetType2Field = value;
                    OnMsrConditionChanged(this, MsrConditionEventType.TargetTypeChanged);
                }
            }
        }

        /// <summary>
        /// 測定を開始します。
        /// </summary>
        /// <param name="msrMode">測定モード</param>
        /// <param name="ave">観測回数</param>
        public bool MeasureStartDist2(TSControl.MsrMode msrMode, int ave)
        {
            // Starts measuring with the second target and the caller's count, through the same
            // MeasureStart path as the first set.
            return MeasureStart(msrMode, targetType2Field, ave);
        }

        #endregion

        #region AutoFocus

        /// <summary>
        /// 指定した距離までフォーカスを調整します。
        /// </summary>
        /// <param name="dDistance">フォーカス距離</param>
        public bool SetFocusPosition(double dDistance)
        {
            // Returns false without touching the sensor when the instrument has no servo focus.
            return instInformationField.AutoFocus && ConstApiTS.SetServoFocus(Sensor, (Distance)dDistance);
        }

        /// <summary>
        /// 現地ﾌｫｰｶｽ自動調整
        /// </summary>
        /// <remarks>計測開始、終了毎に呼ばれている。</remarks>
        public bool FocusAutoAdjustment()
        {
            // Only signals the autofocus thread; the focusing itself runs in AutoFocusThread. No
            // signal is sent while an autofocus measurement is focusing, or when AutoFocusEnable
            // is false. The method still returns true whenever the instrument has autofocus. The
            // start event must already exist, which AutoFocusThreadStart ensures.
            if (instInformationField.AutoFocus)
            {
                if ((m_CurrentPrm.MsrMode != TSControl.MsrMode.MSR_AUTOFOCUS) || (CurrentMsrStatus.Measuring != TSControl.MeasuringType.OnFocus))
                {
                    if (AutoFocusEnable)
                    {
                        m_ResetEventAutoFocusStart.Set();
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set to true at the start of AutoFocusMain and AutoFocusMainFull, and to false at their
        /// normal end.
        /// </summary>
        public bool AutoFocusing { get; set; }


        /// <summary>
        /// Runs a focus pass on the calling thread: mode false uses AutoFocusMain and mode true
        /// uses AutoFocusMainFull. AutoFocusEnable is held false during the pass so
        /// FocusAutoAdjustment cannot also wake the background thread. Afterwards it is set to
        /// true, whatever its earlier value.
        /// </summary>
        public bool FocusAutoAdjustmentNoThread(bool mode)
        {
            if (instInformationField.AutoFocus)
            {
                if ((m_CurrentPrm.MsrMode != TSControl.MsrMode.MSR_AUTOFOCUS) || (CurrentMsrStatus.Measuring != TSControl.MeasuringType.OnFocus))
                {
                    AutoFocusEnable = false;
                    if (!mode)
                    {
                        AutoFocusMain();
                    }
                    else
                    {
                        AutoFocusMainFull();
                    }
                    AutoFocusEnable = true;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Focuses on the distance of the current target. If a measurement is already ON, it simply
        /// waits for that measurement's next distance. Otherwise it stops the current mode, starts
        /// a one-shot measurement with AutoFocusMeasureStart, and sets isNotConfig so it stops that
        /// measurement again later. It waits up to 5 s for m_ResetEventGetDist, then reads
        /// m_AutoFocusMeasure with ppm 0 and drives the focus to that slope distance. A
        /// direct-reflex TargetType returns at once.
        /// </summary>
        public bool AutoFocusMain()
        {
            bool isExecute = false;
            bool isNotConfig = false;
            if (m_ResetEventGetDist == null) m_ResetEventGetDist = new AutoResetEvent(false); ;
            if (m_ResetEventAutoFocusCompleted == null) { m_ResetEventAutoFocusCompleted = new AutoResetEvent(false); }
            m_ResetEventGetDist.Reset();
            m_ResetEventAutoFocusCompleted.Reset();

            this.AutoFocusing = true;

            if ((this.TargetType == TSControl.MsrTarget.TARGET_DR))
            {
                return true;
            }

            if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.ON)
            {
                isExecute = true;
            }
            else
            {
                if (m_CurrentPrm.MsrMode != TSControl.MsrMode.MSR_ACCURATE)
                {
                    StopTracking(Sensor, true);
                }
                else
                {
                    BeginCancelMeasure(this.Sensor);
                }
                if (AutoFocusMeasureStart(m_CurrentPrm.MsrMode, TargetType))
                {
                    isExecute = true;
                    isNotConfig = true;
                }
            }

            if (isExecute)
            {
                if (m_ResetEventGetDist.WaitOne(5000, false))
                {
                    if (isNotConfig)
                    {
                        if (m_CurrentPrm.MsrMode != TSControl.MsrMode.MSR_ACCURATE)
                        {
                            StopTracking(Sensor, true);
                        }
                        else
                        {
                            BeginCancelMeasure(this.Sensor);
                        }
                        isNotConfig = false;
                    }

                    Angle ha;
                    Angle va;
                    Distance sd;
                    if (ConstApiTS.GetLastMeasure(m_AutoFocusMeasure, 0, out ha, out va, out sd))
                    {
                        SetFocusPosition((double)sd);
                        m_AutoFocusMeasure = null;
                    }
                }
                // isNotConfig is still set here only when no distance arrived within 5 s, so the
                // measurement started above is stopped.
                if (isNotConfig)
                {
                    if (m_CurrentPrm.MsrMode != TSControl.MsrMode.MSR_ACCURATE)
                    {
                        StopTracking(Sensor, true);
                    }
                    else
                    {
                        BeginCancelMeasure(this.Sensor);
                    }
                }
            }
            m_ResetEventAutoFocusCompleted.Set();
            this.AutoFocusing = false;
            return true;
        }

        /// <summary>
        /// Focus pass that can fall back to direct reflex. It records the sensor's target type to
        /// restore later, and returns at once while an accurate measurement is ON. A running
        /// tracking measurement on a locked prism is reused. A locked prism with nothing running
        /// gets a one-shot prism autofocus measurement. Anything else stops measuring, switches to
        /// direct reflex and measures that way. After up to 5 s the focus is set and the target
        /// type restored. Autolock is then re-enabled, by prism ID when one is set, if it was on.
        /// </summary>
        public void AutoFocusMainFull()
        {
            bool isExecute = false;
            bool isNotConfig = false;
            bool isAutoLock = false;

            TargetType targetType = ConstApiTS.GetTargetType(Sensor);

            TSControl.MsrMode msrMode = m_CurrentPrm.MsrMode;

            if (m_ResetEventGetDist == null) m_ResetEventGetDist = new AutoResetEvent(false); ;
            if (m_ResetEventAutoFocusCompleted == null) { m_ResetEventAutoFocusCompleted = new AutoResetEvent(false); }
            m_ResetEventGetDist.Reset();
            m_ResetEventAutoFocusCompleted.Reset();

            this.AutoFocusing = true;

            if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.ON && msrMode == TSControl.MsrMode.MSR_ACCURATE)
            {
                return;
            }

            if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.ON
                   && m_CurrentPrm.MsrMode == TSControl.MsrMode.MSR_TRACKING
                   && IsLockedOnPrismTarget())
            {
                isExecute = true;
            }
            else
            {
                if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.ON
                 && m_CurrentPrm.MsrMode == TSControl.MsrMode.MSR_TRACKING)
                {
                    isNotConfig = true;
                }

                if (TargetType == TSControl.MsrTarget.TARGET_PR
                    && IsAutoLockMode())
                {
                    isAutoLock = true;
                }

                if ((TargetType == TSControl.MsrTarget.TARGET_PR)
                    && IsLockedOnPrismTarget())
                {
                    if (CurrentMsrStatus.Measuring != TSControl.MeasuringType.ON && MeasureStart(TSControl.MsrMode.MSR_AUTOFOCUS, TSControl.MsrTarget.TARGET_PR, 1))
                    {
                        isExecute = true;
                    }
                }
                else
                {
                    MeasureStopDist();
                    ConstApiTS.SetTargetType(Sensor, Brimeto.Ssi.Interfaces.TotalStation.Targets.TargetType.DirectReflex);
                    if (MeasureStart(TSControl.MsrMode.MSR_AUTOFOCUS, TSControl.MsrTarget.TARGET_DR, 1))
                    {
                        isExecute = true;
                    }
                }
            }

            if (isExecute)
            {
                if (m_ResetEventGetDist.WaitOne(5000, false))
                {
                    if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.OnFocus)
                    {
                        MeasureStopDist();
                    }
                    Angle ha;
                    Angle va;
                    Distance sd;
                    if (ConstApiTS.GetLastMeasure(m_AutoFocusMeasure, 0, out ha, out va, out sd))
                    {
                        this.SetFocusPosition((double)sd);
                    }
                }
            }

            if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.OnFocus)
            {
                MeasureStopDist();
            }

            // Restores the type captured on entry, which undoes any switch to direct reflex made
            // above.
            ConstApiTS.SetTargetType(Sensor, targetType);

            if (isAutoLock && TargetType == TSControl.MsrTarget.TARGET_PR)
            {
                if (this.PrismTargetID >= 1)
                {
                    ConstApiTS.SetServoModeForID(this.Sensor, PrismTargetID, true);
                }
                else
                {
                    this.SetAutoLockMode(true);
                }
            }
            m_ResetEventAutoFocusCompleted.Set();
            this.AutoFocusing = false;
        }

        /// <summary>
        /// Creates any missing events before starting the thread, because AutoFocusThread waits on
        /// them without null checks. A new thread is started only while m_ThreadAutoFocus is null.
        /// </summary>
        private void AutoFocusThreadStart()
        {
            if (m_ResetEventGetDist == null) m_ResetEventGetDist = new AutoResetEvent(false); ;
            if (m_ResetEventAutoFocusStart == null) { m_ResetEventAutoFocusStart = new AutoResetEvent(false); }
            if (m_ResetEventAutoFocusCompleted == null) { m_ResetEventAutoFocusCompleted = new AutoResetEvent(false); }
            m_ResetEventGetDist.Reset();

            if (m_ThreadAutoFocus == null)
            {
                m_ThreadAutoFocus = new Thread(AutoFocusThread);
                m_ThreadAutoFocus.IsBackground = true;
                m_ThreadAutoFocus.Priority = ThreadPriority.Normal;
                m_ThreadAutoFocus.Start();
            }
            autoFocusThreadStopField = false;
        }

        /// <summary>
        /// AutoFocus用スレッドを強制終了させます。
        /// m_ThreadQueue.Threadを強制終了したときに呼び出す必要あり
        /// </summary>
        public void AutoFocusThreadAbort()
        {
            autoFocusThreadStopField = true;
            AutoFocusThreadAbort_Local();

        }

        /// <summary>
        /// AutoFocus用スレッドを強制終了させます
        /// </summary>
        private void AutoFocusThreadAbort_Local()
        {
            m_AutoFocusFinished = true;
            if (m_ThreadAutoFocus != null)
            {
                m_ThreadAutoFocus.Abort();
            }

            if (m_ResetEventGetDist != null)
            {
                m_ResetEventGetDist.Close();
                m_ResetEventGetDist = null;
            }
            if (m_ResetEventAutoFocusStart != null)
            {
                m_ResetEventAutoFocusStart.Close();
                m_ResetEventAutoFocusStart = null;
            }
            if (m_ResetEventAutoFocusCompleted != null)
            {
                m_ResetEventAutoFocusCompleted.Close();
                m_ResetEventAutoFocusCompleted = null;
            }

            MeasureStopDist();

        }

        /// <summary>
        /// Background loop that runs one focus pass per signal from FocusAutoAdjustment. Each pass
        /// resets the events, skips direct-reflex targets, and either reuses a running measurement
        /// or starts and later stops a one-shot one. It then waits up to 5 s for a distance and
        /// moves the focus. A successful focus move also resets the start event, so a signal raised
        /// meanwhile causes no extra pass. For non-direct-reflex passes, the completion event is
        /// set unless a stop was requested. Any exception ends the thread, and the finally block
        /// clears m_ThreadAutoFocus.
        /// </summary>
        private void AutoFocusThread()
        {
            try
            {

                bool isExecute = false;
                bool isNotConfig = false;

                while (autoFocusThreadStopField == false)
                {
                    m_AutoFocusFinished = true;
                    m_ResetEventAutoFocusStart.WaitOne();
                    m_ResetEventAutoFocusStart.Reset();
                    m_ResetEventGetDist.Reset();
                    m_ResetEventAutoFocusCompleted.Reset();
                    isExecute = false; isNotConfig = false;
                    if ((TargetType != TSControl.MsrTarget.TARGET_DR))
                    {
                        if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.ON)
                        {
                            isExecute = true;
                        }
                        else
                        {
                            if (m_CurrentPrm.MsrMode != TSControl.MsrMode.MSR_ACCURATE)
                            {
                                StopTracking(Sensor, true);
                            }
                            else
                            {
                                BeginCancelMeasure(this.Sensor);
                            }
                            if (AutoFocusMeasureStart(m_CurrentPrm.MsrMode, TargetType))
                            {
                                isExecute = true;
                                isNotConfig = true;
                            }
                        }

                        if (isExecute)
                        {
                            //距離データの取得を待つ
                            if (m_ResetEventGetDist.WaitOne(5000, false))
                            {
                                if (isNotConfig)
                                {
                                    if (m_CurrentPrm.MsrMode != TSControl.MsrMode.MSR_ACCURATE)
                                    {
                                        StopTracking(Sensor, true);
                                    }
                                    else
                                    {
                                        BeginCancelMeasure(this.Sensor);
                                    }
                                    isNotConfig = false;
                                }

                                Angle ha;
                                Angle va;
                                Distance sd;
                                if (ConstApiTS.GetLastMeasure(m_AutoFocusMeasure, 0, out ha, out va, out sd))
                                {
                                    if (SetFocusPosition((double)sd))
                                    {
                                        m_ResetEventAutoFocusStart.Reset();
                                    }
                                    m_AutoFocusMeasure = null;
                                }
                            }
                            if (isNotConfig)
                            {
                                if (m_CurrentPrm.MsrMode != TSControl.MsrMode.MSR_ACCURATE)
                                {
                                    StopTracking(Sensor, true);
                                }
                                else
                                {
                                    BeginCancelMeasure(this.Sensor);
                                }
                            }
                        }
                        if (autoFocusThreadStopField) break;
                        m_ResetEventAutoFocusCompleted.Set();
                    }
                }

            }
            catch (ThreadAbortException)
            {

            }
            catch (Exception)
            {

            }
            finally
            {
                if (m_ThreadAutoFocus != null)
                {
                    m_ThreadAutoFocus = null;
                }
            }
        }

        /// <summary>
        /// Starts a one-shot measurement (count 1) for autofocus. Direct reflex is refused;
        /// otherwise the sensor is switched to the stored prism type, and the mode chooses between
        /// one accurate shot and tracking. Unlike MeasureStart, it does not change Measuring, so
        /// UpdateLastShot does not publish these distances, but they still reach
        /// m_AutoFocusMeasure.
        /// </summary>
        private bool AutoFocusMeasureStart(TSControl.MsrMode msrMode, TSControl.MsrTarget target)
        {
            if (target == TSControl.MsrTarget.TARGET_DR)
            {
                return false;
            }
            else
            {
                TSControl.TPrismType prm = prismTypeField;
                ConstApiTS.PRISM_MODE prismNo = (ConstApiTS.PRISM_MODE)prm;
                ConstApiTS.SetTargetType(Sensor, prismNo);

                m_CurrentPrm.Initalize(msrMode, target, 1);

                //フォーカス測定中なら必ず中止する
                if (currentMsrStatusField.Measuring == TSControl.MeasuringType.OnFocus)
                {
                    StopTracking(Sensor, true);
                }

                switch (msrMode)
                {
                    case TSControl.MsrMode.MSR_ACCURATE:
                        return BeginMeasure(Sensor);
                    case TSControl.MsrMode.MSR_NORMAL:
                    case TSControl.MsrMode.MSR_TRACKING:
                    case TSControl.MsrMode.MSR_AUTOFOCUS:
                        return StartTracking(Sensor);
                }
            }
            return true;
        }

        #endregion

        #region FactorCorrection

        /// <summary>
        /// 温度を取得／設定します。
        /// </summary>
        public Temperature Temperature
        {
            get { return temperatureField; }
            set
            {
                // Every assignment, even of the same value, recomputes m_PPM and raises
                // TemperatureChanged.
                temperatureField = value;
                AdjustPPM();
                OnCorrConditionChanged(this, CorrConditionEventType.TemperatureChanged);
            }
        }

        /// <summary>
        /// 気圧を取得／設定します。
        /// </summary>
        public Pressure Pressure
        {
            get { return pressureField; }
            set
            {
                // Every assignment, even of the same value, recomputes m_PPM and raises
                // PressureChanged.
                pressureField = value;
                AdjustPPM();
                OnCorrConditionChanged(this, CorrConditionEventType.PressureChanged);
            }
        }

        /// <summary>
        /// 気象補正を取得／設定します。
        /// </summary>
        public TSControl.CorrectionValue CorrectionMeteorological
        {
            get { return correctionMeteorologicalField; }
            set
            {
                // Only a real change recomputes the PPM. With OFF, GetPPM yields 0, so m_PPM
                // becomes 0.
                if (correctionMeteorologicalField != value)
                {
                    correctionMeteorologicalField = value;
                    AdjustPPM();
                    OnCorrConditionChanged(this, CorrConditionEventType.CorrectionMeteorologicalChanged);
                }
            }
        }

        /// <summary>
        /// PPM値を取得／設定します。
        /// </summary>
        public int PPM
        {
            // A value set directly bypasses temperature and pressure. The next change to either of
            // them, or to the correction switch, overwrites it.
            get { return m_PPM; }
            set { m_PPM = value; }
        }

        /// <summary>
        /// 気圧、温度、PPM値を調整します。
        /// </summary>
        private void AdjustPPM()
        {
            double ppm = 0;
            if (GetPPM(ref ppm))
            {
                m_PPM = (int)ppm;
            }
        }

        /// <summary>
        /// 測器の気圧センサーの値を取得します。
        /// </summary>
        /// <returns>気圧</returns>
        public Pressure GetPressureSensorValue()
        {
            Pressure p = Pressure.DataEmpty;
            ConstApiTS.GetPressure(Sensor, out p);
            return p;
        }

        /// <summary>
        /// 測器に設定されている温度、気圧で補正した場合におけるPPM値を取得できます。
        /// </summary>
        /// <param name="ppm">温度、気圧補正時のPPM</param>
        public bool GetPPM(ref double ppm)
        {
            return GetPPM(temperatureField, pressureField, ref ppm);
        }

        /// <summary>
        /// 測器に設定されている温度、気圧で補正した場合におけるPPM値を取得できます。
        /// </summary>
        /// <param name="temperature">温度</param>
        /// <param name="pressure">気圧</param>
        /// <param name="ppm">温度、気圧補正時のPPM</param>
        public bool GetPPM(Temperature temperature, Pressure pressure, ref double ppm)
        {
            if (Sensor != null)
            {
                ppm = 0;
                if (correctionMeteorologicalField != TSControl.CorrectionValue.OFF)
                {
                    TSControl.EDMType edmType = TSControl.EDMType.Other;
                    return CalculatePPM(m_ConnectionMode, temperature, pressure, out ppm, out edmType);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Picks the refractive-index and carrier-wavelength pair for the model group and computes
        /// the correction at 60% relative humidity. PSAT is 60% of the exponential saturation
        /// vapour pressure term, and ppm = index - wavelength * P / (273.15 + T) + 11.27 * PSAT /
        /// (273.15 + T). Unlisted models use the default group. For the default group at 20 and
        /// 1013.25, PSAT is about 14.03 and ppm is about 278.27 - 278.80 + 0.54, close to 0. Always
        /// returns true.
        /// </summary>
        private static bool CalculatePPM(int modelNumber, Temperature temperature, Pressure pressure, out double ppm, out TSControl.EDMType edmType)
        {
            double TS_RefractiveIndex = TS_S6HIPREC_RefractiveIndex;
            double TS_CarrierWavelength = TS_S6HIPREC_CarrierWavelength;
            edmType = TSControl.EDMType.Other;
            // 製品別手順に従がいPPM計算
            switch (modelNumber)
            {
                case 304://SX10
                case 307://SX12
                    TS_RefractiveIndex = TS_SX_RefractiveIndex;
                    TS_CarrierWavelength = TS_SX_CarrierWavelength;
                    edmType = TSControl.EDMType.DRPlus;
                    break;
                case 380:
                case 381:
                case 382:
                case 383:
                case 384:
                case 385:
                case 386:
                case 737:
                case 738:
                case 879:
                case 880:
                case 881:
                case 882:
                case 883:
                case 884:
                case 887:
                case 888:
                case 889:
                case 890:
                case 891:
                case 892:
                case 921:
                case 922:
                case 923:
                case 924:
                case 980:
                case 981:
                case 987:
                case 988:
                case 989:
                    TS_RefractiveIndex = TS_5600DRSTD_RefractiveIndex;
                    TS_CarrierWavelength = TS_5600DRSTD_CarrierWavelength;
                    isEDMVenus = true;
                    edmType = TSControl.EDMType.Venus;
                    break;
                case 712:
                case 714:
                case 715:
                case 718:
                case 721:
                case 722:
                case 723:
                case 925:
                case 926:
                case 927:
                case 928:
                case 986:
                    TS_RefractiveIndex = TS_S6DR300_RefractiveIndex;
                    TS_CarrierWavelength = TS_S6DR300_CarrierWavelength;
                    edmType = TSControl.EDMType.DRPlus;
                    break;
                case 368:
                case 369:
                case 370:
                case 371:
                case 372:
                case 373:
                case 374:
                case 375:
                case 376:
                case 378:
                case 379:
                case 724:
                case 725:
                case 726:
                case 729:
                case 739:
                case 742:
                case 844:
                case 845:
                case 929:
                case 930:
                case 931:
                case 932:
                case 938:
                case 990:
                    TS_RefractiveIndex = TS_S6DRPLUS_RefractiveIndex;
                    TS_CarrierWavelength = TS_S6DRPLUS_CarrierWavelength;
                    edmType = TSControl.EDMType.DRPlus;
                    break;
                case 867:
                    TS_RefractiveIndex = TS_Ri_RefractiveIndex;
                    TS_CarrierWavelength = TS_Ri_CarrierWavelength;
                    edmType = TSControl.EDMType.DRPlus;
                    break;
                default:
                    TS_RefractiveIndex = TS_S3DR_RefractiveIndex;
                    TS_CarrierWavelength = TS_S3DR_CarrierWavelength;
                    isEDMVenus = true;
                    edmType = TSControl.EDMType.Venus;
                    break;
            }
            double PSAT = (60.0) / 100.0 * 6.1078 * Math.Exp(((Temperature)17.269 * temperature) / ((Temperature)237.3 + temperature));
            double tmp = (Temperature)(TS_RefractiveIndex - TS_CarrierWavelength * ((double)pressure / (double)((Temperature)273.15 + temperature))) + (Temperature)11.27 * ((Temperature)PSAT / ((Temperature)273.15 + temperature));
            ppm = tmp;
            return true;
        }

        /// <summary>
        /// Reads the first three characters of the serial as the model number when all three are
        /// digits; a serial starting with 880 gives 880. A null, short or non-numeric prefix gives
        /// the default 904.
        /// </summary>
        internal static int GetInstrumentType(string serealNo)
        {
            int mode = 904;
            if (!string.IsNullOrEmpty(serealNo) && 3 <= serealNo.Length)
            {
                string substr = serealNo.Substring(0, 3);
                // 数字のみ
                if (substr.Length == 3 && System.Text.RegularExpressions.Regex.Match(substr, "^[0-9]+$").Success)
                {
                    mode = int.Parse(substr);
                }
            }
            return mode;
        }

        /// <summary>
        /// Maps the model number to a display name made of a model name, an angle accuracy followed
        /// by a double-quote sign, and an optional EDM label. Unlisted numbers give an empty
        /// string, which CreateInstInfomation replaces with the SDK's name.
        /// </summary>
        private static string GetInstrumentName(int modelNumber)
        {
            switch (modelNumber)
            {
                case 844:
                case 845:
                    return CreateInstrumentName("FOCUS50", 5, string.Empty);
                case 879:
                case 880:
                case 881:
                    return CreateInstrumentName("FOCUS35", 1, string.Empty);
                case 882:
                case 887:
                    return CreateInstrumentName("FOCUS35", 2, string.Empty);
                case 883:
                case 888:
                case 891:
                    return CreateInstrumentName("FOCUS35", 3, string.Empty);
                case 884:
                case 889:
                case 890:
                case 892:
                    return CreateInstrumentName("FOCUS35", 5, string.Empty);
                case 921:
                    return CreateInstrumentName("S6", 1, "High Precision");
                case 922:
                    return CreateInstrumentName("S6", 2, "High Precision");
                case 923:
                    return CreateInstrumentName("S6", 3, "High Precision");
                case 924:
                    return CreateInstrumentName("S6", 5, "High Precision");
                case 980:
                    return CreateInstrumentName("S8", 1, "High Precision");
                case 981:
                    return CreateInstrumentName("S8", 1, "High Precision");
                case 987:
                case 988:
                case 989:
                    return CreateInstrumentName("S8", 1, "High Precision");
                case 712:
                    return CreateInstrumentName("SPS700", 5, "DR 300+");
                case 714:
                    return CreateInstrumentName("SPS730", 3, "DR 300+");
                case 715:
                    return CreateInstrumentName("SPS930", 1, "DR 300+");
                case 718:
                    return CreateInstrumentName("SPS710", 3, "DR 300+");
                case 721:
                    return CreateInstrumentName("SPS630", 5, "DR 300+");
                case 722:
                    return CreateInstrumentName("SPS730", 3, "DR 300+");
                case 723:
                    return CreateInstrumentName("SPS930", 1, "DR 300+");
                case 729:
                    return CreateInstrumentName("SPS620", 5, "DR Plus");
                case 739:
                    return CreateInstrumentName("SPS720", 3, "DR Plus");
                case 925:
                    return CreateInstrumentName("S6", 1, "DR 300+");
                case 926:
                    return CreateInstrumentName("S6", 2, "DR 300+");
                case 927:
                    return CreateInstrumentName("S6", 3, "DR 300+");
                case 928:
                    return CreateInstrumentName("S6", 5, "DR 300+");
                case 986:
                    return CreateInstrumentName("S8", 1, "DR 300+");
                case 724:
                    return CreateInstrumentName("SPS630", 5, "DR Plus");
                case 725:
                    return CreateInstrumentName("SPS730", 3, "DR Plus");
                case 726:
                    return CreateInstrumentName("SPS930", 1, "DR Plus");
                case 929:
                    return CreateInstrumentName("S6", 1, "DR Plus");
                case 930:
                    return CreateInstrumentName("S6", 2, "DR Plus");
                case 931:
                    return CreateInstrumentName("S6", 3, "DR Plus");
                case 932:
                    return CreateInstrumentName("S6", 5, "DR Plus");
                case 938:
                    return CreateInstrumentName("S6", 5, "DR Plus");
                case 990:
                    return CreateInstrumentName("S8", 2, "DR Plus");
                case 727:
                    return CreateInstrumentName("SPS620", 5, "DR");
                case 728:
                    return CreateInstrumentName("SPS720", 3, "DR");
                case 903:
                    return CreateInstrumentName("S3", 2, "DR");
                case 904:
                    return CreateInstrumentName("S3", 5, "DR");
                case 910:
                    return CreateInstrumentName("S3", 2, "DR");
                case 911:
                    return CreateInstrumentName("S3", 5, "DR");
                case 912:
                    return CreateInstrumentName("S3", 2, "DR");
                case 913:
                    return CreateInstrumentName("S3", 5, "DR");
                case 914:
                    return CreateInstrumentName("S3", 2, "DR");
                case 915:
                    return CreateInstrumentName("S3", 5, "DR");
                case 916:
                    return CreateInstrumentName("S3", 2, "DR");
                case 917:
                    return CreateInstrumentName("S3", 2, "DR");
                case 380:
                case 381:
                case 382:
                    // The 0.5 accuracy picks the double overload, which formats it with one
                    // decimal.
                    return CreateInstrumentName("S9", 0.5, "DR");
                case 383:
                case 384:
                case 385:
                case 386:
                    return CreateInstrumentName("S9", 1, "DR");
                case 738:
                    return CreateInstrumentName("RTS", 1, "DR");
                case 737:
                    return CreateInstrumentName("RTS", 3, "DR");
                case 376:
                case 378:
                    return CreateInstrumentName("S9", 0.5, "DR Plus");
                case 379:
                    return CreateInstrumentName("S9", 1, "DR Plus");
                case 372:
                    return CreateInstrumentName("S7", 1, "DR Plus");
                case 373:
                    return CreateInstrumentName("S7", 2, "DR Plus");
                case 374:
                    return CreateInstrumentName("S7", 3, "DR Plus");
                case 375:
                    return CreateInstrumentName("S7", 5, "DR Plus");
                case 368:
                    return CreateInstrumentName("S5", 1, "DR Plus");
                case 369:
                    return CreateInstrumentName("S5", 2, "DR Plus");
                case 370:
                    return CreateInstrumentName("S5", 3, "DR Plus");
                case 371:
                    return CreateInstrumentName("S5", 5, "DR Plus");
                case 742:
                    return CreateInstrumentName("RTS", 3, "DR Plus");
                case 304:
                    return "SX10";
                case 307:
                    return "SX12";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Joins the name, the accuracy and a double-quote sign with a space between name and
        /// accuracy, and appends the EDM label after a space when the label is not empty.
        /// </summary>
        private static string CreateInstrumentName(string instrumentName, int angleAccuracy, string edmType)
        {
            if (string.IsNullOrEmpty(edmType))
            {
                return string.Format("{0} {1}\"", instrumentName, angleAccuracy);
            }
            return string.Format("{0} {1}\" {2}", instrumentName, angleAccuracy, edmType);
        }

        /// <summary>
        /// Same layout, with the accuracy formatted as F1, so 0.5 prints as 0.5 and 1 as 1.0. The
        /// decimal separator follows the current culture.
        /// </summary>
        private static string CreateInstrumentName(string instrumentName, double angleAccuracy, string edmType)
        {
            if (string.IsNullOrEmpty(edmType))
            {
                return string.Format("{0} {1}\"", instrumentName, angleAccuracy.ToString("F1"));
            }
            return string.Format("{0} {1}\" {2}", instrumentName, angleAccuracy.ToString("F1"), edmType);
        }
        #endregion

        #region Appearance

        /// <summary>
        /// F2表示の背景光の状態を返します。
        /// </summary>
        /// <returns>背景光がONならtrue、OFFならfalse</returns>
        public bool GetF2BacklightState()
        {
            return ConstApiTS.GetFace2Backlight(Sensor);
        }

        /// <summary>
        /// F2表示の背景光を変更します。
        /// </summary>
        /// <param name="newState">指定する状態（ON：true、OFF：false）</param>
        /// <returns>成功した場合、trueが、失敗した場合はfalseが返ります。</returns>
        public bool SetF2BacklightState(bool newState)
        {
            // F2BacklightChanged is raised for any accepted set, even when the backlight was
            // already in the requested state.
            if (ConstApiTS.SetFace2Backlight(Sensor, newState))
            {
                OnF2BacklightChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// レチクル照明の状態を返します。
        /// </summary>
        /// <returns>状態</returns>
        public int GetReticleLevel()
        {
            int newState = 0;
            ConstApiTS.GetReticleIlluminationPercentage(Sensor, ref newState);
            if (newState == 0)
            {
                return 0;
            }
            else if (0 < newState && newState <= 60)
            {
                return 1;
            }
            else if (60 < newState && newState <= 80)
            {
                return 2;
            }
            return 3;
        }

        /// <summary>
        /// レチクル照明を変更します。
        /// </summary>
        /// <param name="newState">指定する状態</param>
        /// <returns>成功した場合、trueが、失敗した場合はfalseが返る</returns>
        public bool SetReticleLevel(int newState)
        {
            int level = GetReticleLevel();
            if (newState == 0)
            {
                bool ret = ConstApiTS.SetReticleIlluminationPercentage(Sensor, 0);
                OnReticleChanged();
                return ret;
            }

            int state = 0;

            switch (newState)
            {
                case 1:
                    state = 60;
                    break;
                case 2:
                    state = 80;
                    break;
                case 3:
                default:
                    state = 100;
                    break;
            }

            if (!ConstApiTS.SetReticleIlluminationPercentage(Sensor, state))
            {
                return false;
            }

            if (level != newState)
            {
                OnReticleChanged();
            }
            return true;
        }

        /// <summary>
        /// レーザーのＯＮ／ＯＦＦ状態を返します。
        /// </summary>
        /// <returns>ＯＮならtrue、ＯＦＦならfalse</returns>
        public bool GetLaserPointerState()
        {
            //Venus EDMでノンプリズム測定中はレーザー照射中として返す
            if (isEDMVenus)
            {
                if (m_CurrentPrm.Target == TSControl.MsrTarget.TARGET_DR)
                {
                    if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.ON ||
                        CurrentMsrStatus.Measuring == TSControl.MeasuringType.OnFocus)
                    {
                        return true;
                    }
                }
            }
            return ConstApiTS.GetLaserPointerState(Sensor);
        }

        /// <summary>
        /// レーザーのＯＮ／ＯＦＦを処理を行います
        /// </summary>
        /// <param name="bOn"> ON：true、OFF：false</param>
        /// <returns>成功した場合、trueが、失敗した場合はfalseが返ります。</returns>
        public bool SetLaserPointerState(bool bOn)
        {
            if (!ConstApiTS.IsUseLaserPointer(ConstApiTS.GetTargetType(Sensor)))
            {
                //レーザー命令時はリフレクスタイプに合わせる
                ConstApiTS.SetServoMode(Sensor, false);
                ConstApiTS.SetTargetType(Sensor, Brimeto.Ssi.Interfaces.TotalStation.Targets.TargetType.DirectReflex);
            }
            if (ConstApiTS.SetLaserPointerState(Sensor, bOn))
            {
                OnLaserPointerChanged();
                return true;
            }
            return false;
        }

        /// <summary>
        /// トラックライトのＯＮ／ＯＦＦ状態を返します。
        /// </summary>
        /// <returns>0:ＯＦＦ、1:ＯＮ</returns>
        public int GetTracklightState()
        {
            Brimeto.Ssi.Interfaces.TotalStation.TrackLightState mode = ConstApiTS.GetTracklightMode(Sensor);
            if (mode != Brimeto.Ssi.Interfaces.TotalStation.TrackLightState.On)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// トラックライトを設定します。
        /// </summary>
        /// <param name="newState">指定する状態</param>
        /// <returns>成功した場合、trueが、失敗した場合はfalseが返ります。</returns>
        public bool SetTracklightState(int newState)
        {
            if (newState < 0 || 1 < newState)
            {
                return false;
            }
            Brimeto.Ssi.Interfaces.TotalStation.TrackLightState mode = Brimeto.Ssi.Interfaces.TotalStation.TrackLightState.Off;
            switch (newState)
            {
                case 0://Off
                    mode = Brimeto.Ssi.Interfaces.TotalStation.TrackLightState.Off;
                    break;
                case 1://On
                    mode = Brimeto.Ssi.Interfaces.TotalStation.TrackLightState.On;
                    break;
            }

            if (ConstApiTS.GetTracklightMode(Sensor) != mode)
            {
                if (!ConstApiTS.SetTracklightMode(Sensor, mode))
                {
                    return false;
                }
                OnTracklightChanged();
            }
            return true;
        }

        /// <summary>
        /// レーザーＰＩＮポインタのＯＮ／ＯＦＦ状態を返します。
        /// </summary>
        /// <returns>ＯＮならtrue、ＯＦＦならfalse</returns>
        public bool GetLaserPointerGreenState()
        {
            return ConstApiTS.GetLaserPointerGreenState(Sensor);
        }

        /// <summary>
        /// ノンプリズム測距で取得した照準位置のデータです。
        /// </summary>
        public TSRawData TSRawDataCrosshair { get; set; } = new TSRawData();

        /// <summary>
        /// グリーンポインタレーザーの状態を指定します。
        /// Sxのみ反応する。
        /// Distanceの場合は、入力値-1で最大照射
        /// </summary>
        /// <param name="input">入力値</param>
        public async Task SetLaserPointerGreenStateAsync(ConstApiTS.GreenLaserPrmSXSeries input)
        {
            if (input == null)
            {
                if (ConstApiTS.GetLaserPointerGreenState(Sensor))
                {
                    await ConstApiTS.SetLaserPointerGreenStateAsync(Sensor, input);
                }
            }
            else
            {
                await ConstApiTS.SetLaserPointerGreenStateAsync(Sensor, input);
            }
            OnLaserPointerChanged();
        }

        /// <summary>
        /// グリーンポインタレーザーの状態を指定します。
        /// Sx以外：Distanceが-1のときはプリズムまでの長さで自動アイミングを行う。
        /// 照射中は、hz/vaは指定できるが、距離が指定できないため、
        /// 再度ここを経由して距離指定して照射する
        /// </summary>
        /// <param name="input">入力値</param>
        public async Task SetLaserPointerGreenStateSSeriesAsync(ConstApiTS.GreenLaserPrmSSeries input)
        {
            if (input == null)
            {
                if (ConstApiTS.GetLaserPointerGreenSSeriesState(Sensor))
                {
                    await ConstApiTS.SetLaserPointerGreenStateSSeriesAsync(Sensor, input);
                }
            }
            else
            {
                //距離が負の場合はノンプリズム測距で距離を求める
                if (input != null && input.Distance < 0)
                {
                    var tsRawData = await GetSlopeLengthWithNonPri();
                    input.Distance = (double)tsRawData.SlopeDistance;
                    this.TSRawDataCrosshair = tsRawData;
                }
                await ConstApiTS.SetLaserPointerGreenStateSSeriesAsync(Sensor, input);
            }
            OnLaserPointerChanged();
        }

        /// <summary>
        /// Takes one direct-reflex shot in autofocus mode. Any running measurement is stopped and
        /// the shot started; the first distance within 5 s is read with ppm 0 into a new TSRawData.
        /// The measurement is stopped again on every path, and the completion event is set. Without
        /// a distance, the returned object stays as newly constructed.
        /// </summary>
        private async Task<TSRawData> GetSlopeLengthWithNonPri()
        {
            TSRawData tsRawData = new TSRawData();
            await Task.Delay(10);

            if (m_ResetEventGetDist == null) m_ResetEventGetDist = new AutoResetEvent(false); ;
            if (m_ResetEventAutoFocusCompleted == null) { m_ResetEventAutoFocusCompleted = new AutoResetEvent(false); }
            m_ResetEventGetDist.Reset();
            m_ResetEventAutoFocusCompleted.Reset();

            TSControl.MsrTarget target = TSControl.MsrTarget.TARGET_DR;
            MeasureStopDist();
            if (MeasureStart(TSControl.MsrMode.MSR_AUTOFOCUS, target, 1))
            {
                //距離が確定するまで待つ
                if (m_ResetEventGetDist.WaitOne(5000))
                {
                    if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.OnFocus)
                    {
                        MeasureStopDist();
                    }
                    Angle ha;
                    Angle va;
                    Distance sd;
                    if (ConstApiTS.GetLastMeasure(m_AutoFocusMeasure, 0, out ha, out va, out sd))
                    {
                        tsRawData.SetData(ha, va, sd, 0);
                    }
                }
            }
            if (CurrentMsrStatus.Measuring == TSControl.MeasuringType.OnFocus)
            {
                MeasureStopDist();
            }
            m_ResetEventAutoFocusCompleted.Set();
            return tsRawData;
        }

        #region StatusLight

        /// <summary>
        /// ステータスライトの状態を設定します。
        /// </summary>
        /// <param name="prmList">測定器に発光条件を送る</param>
        public void SetStatusLightState(List<IStatusLightConfiguration> prmList)
        {
            ConstApiTS.StartStatusLight(Sensor, prmList);
        }

        /// <summary>
        /// ステータスライトの状態を初期状態に戻します。
        /// </summary>
        public void StopStatusLight()
        {
            ConstApiTS.StopStatusLight(Sensor);
        }

        /// <summary>
        /// 測器のステータスライトの設定を取得します
        /// </summary>
        /// <returns>測器のステータスライトの設定</returns>
        public List<IStatusLightConfiguration> GetStatusLightConfiguration()
        {
            return ConstApiTS.GetStatusLightConfiguration(Sensor);
        }

        /// <summary>
        /// ステータスライトの種類をサポートしているのかどうか
        /// </summary>
        /// <param name="statusLightType">ステータスライトの種類</param>
        /// <returns>サポートしていればtrue</returns>
        public bool IsSupportedStatusLightType(StatusLightType statusLightType)
        {
            return ConstApiTS.IsSupportedStatusLightType(Sensor, statusLightType);
        }

        /// <summary>
        /// ステータスライトの色状態をサポートしているのかどうか
        /// </summary>
        /// <param name="statusLightState">ステータスライトの色状態</param>
        /// <returns>サポートしていればtrue</returns>
        public bool IsSupportedStatusLightState(StatusLightState statusLightState)
        {
            return ConstApiTS.IsSupportedStatusLightState(Sensor, statusLightState);
        }

        #endregion

        #region StartupConfiguration

        /// <summary>
        /// 起動モード設定
        /// </summary>
        /// <returns>起動モードを返す</returns>
        public StartupMode GetStartupMode()
        {
            return ConstApiTS.GetStartupMode(Sensor);
        }

        /// <summary>
        /// 起動モード設定
        /// </summary>
        /// <param name="startupMode">起動モード</param>
        /// <returns>成功ならtrue、失敗ならfalse</returns>
        public bool SetStartupMode(StartupMode startupMode)
        {
            return ConstApiTS.SetStartupMode(Sensor, startupMode);
        }

        /// <summary>
        /// 起動モードをサポートしているのかどうか
        /// </summary>
        /// <param name="startupMode">起動モード</param>
        /// <returns>サポートしていればtrue</returns>
        public bool IsSupportedStartupMode(StartupMode startupMode)
        {
            return ConstApiTS.IsSupportedStartupMode(Sensor, startupMode);
        }

        #endregion

        #region EventMethod

        /// <summary>
        /// F2Backlightが変更された時に発生します。
        /// </summary>
        public event EventHandler F2BacklightChanged;
        private void OnF2BacklightChanged()
        {
            if (F2BacklightChanged != null)
            {
                F2BacklightChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reticleの状態が変更された時に発生します。
        /// </summary>
        public event EventHandler ReticleChanged;
        private void OnReticleChanged()
        {
            if (ReticleChanged != null)
            {
                ReticleChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Laserの状態が変更された時に発生します。
        /// </summary>
        public event EventHandler LaserPointerChanged;
        private void OnLaserPointerChanged()
        {
            if (LaserPointerChanged != null)
            {
                LaserPointerChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Tracklightの状態が変更された時に発生します。
        /// </summary>
        public event EventHandler TracklightChanged;
        private void OnTracklightChanged()
        {
            if (TracklightChanged != null)
            {
                TracklightChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// TSが持つハードボタンが押された時ににおくられる
        /// </summary>
        public event HarButtonClickedEventHandler HardButtonClicked;
        /// <summary>
        /// Invoked through the button listener that _AutoConnect registers with ConstApiTS after a
        /// successful connection.
        /// </summary>
        private void OnHardButtonClicked(ButtonClickedEventType eventType, ButtonType buttonType)
        {
            if (HardButtonClicked != null)
            {
                HardButtonClicked(this, new HardButtonClickedEventArgs(eventType, buttonType));
            }
        }

        #endregion

        #endregion

        #region Operation

        /// <summary>
        /// Turns by an offset from the latest streamed angles, normalising both target angles.
        /// Nothing moves, and false is returned, when GetLastAngles fails.
        /// </summary>
        public bool Turn(ObveDex.Mobile.Common.Angle deltaHA, ObveDex.Mobile.Common.Angle deltaVA, bool bWaitForFinish, bool turnSlow, Action callBack)
        {
            ObveDex.Mobile.Common.Angle ha;
            ObveDex.Mobile.Common.Angle va;

            //最新の情報を持っていない場合は以下の処理は読み飛ばす
            if (!ConstApiTS.GetLastAngles(m_AngleLast, out ha, out va))
            {
                return false;
            }

            ObveDex.Mobile.Common.Angle newHA = ObveDex.Mobile.Common.Angle.Normalization(ha + deltaHA);
            ObveDex.Mobile.Common.Angle newVA = ObveDex.Mobile.Common.Angle.Normalization(va + deltaVA);

            return TurnTo(newHA, newVA, bWaitForFinish, turnSlow, callBack);
        }

        public bool TurnTo(ObveDex.Mobile.Common.Angle targetHA, ObveDex.Mobile.Common.Angle targetVA, bool bWaitForFinish, bool turnSlow, Action callBack)
        {
            return ConstApiTS.SetPosition(Sensor, targetHA, targetVA, bWaitForFinish, turnSlow, callBack);
        }

        public bool Flip(bool mode, Action callBack)
        {
            return ConstApiTS.Flip(Sensor, mode, callBack);
        }
        /// <summary>
        /// Wraps the started joystick motion in a TsOperation, or returns null when ConstApiTS
        /// could not start it.
        /// </summary>
        public async Task<TsOperation> JoystickTurn(int horzSpeed, int vertSpeed, int acceleration)
        {
            ISsiJoystick res = await ConstApiTS.JoystickTurn(Sensor, horzSpeed, vertSpeed, acceleration);
            if (res != null)
            {
                return new TsOperation(this.Sensor, res);
            }
            return null;
        }

        public ISsiJoystick BeginStartJoystick(DirectionPreset direction, double speed, Action<Exception> callBack)
        {
            return ConstApiTS.BeginStartJoystick(this.Sensor, direction, speed, callBack);
        }

        public bool JoystickStop()
        {
            return ConstApiTS.JoystickStop(Sensor);
        }

        public double GetJoysticTrackSpeedMaximum()
        {
            return ConstApiTS.GetJoysticTrackSpeedMaximum(Sensor);
        }

        private void power_CurrentPowerSourceChanged(object sender, PowerSourceEventArgs e)
        {
            UpdateBattery(false, e);
        }

        #endregion

        #region Target

        /// <summary>
        /// Snapshot of the previous target; target_TargetChanged uses it to detect which parts
        /// changed.
        /// </summary>
        private TargetInfoCompare m_TargetPrm = new TargetInfoCompare();

        /// <summary>
        /// ターゲットがロックしている場合はtrueを返す
        /// </summary>
        public bool IsLockedOnPrismTarget()
        {
            return ConstApiTS.GetTargetState(Sensor) == Brimeto.Ssi.Interfaces.TotalStation.Targets.TargetState.OK;
        }

        public static bool IsLockedOnPrismTarget(Brimeto.Ssi.Interfaces.TotalStation.Targets.ITarget target)
        {
            return ConstApiTS.GetTargetState(target) == Brimeto.Ssi.Interfaces.TotalStation.Targets.TargetState.OK;
        }

        /// <summary>
        /// ターゲットがロックしているIDを取得する
        /// </summary>
        /// <returns>ID</returns>
        public int GetTargetLockID()
        {
            if (ConstApiTS.GetTargetState(Sensor) == TargetState.OK && ConstApiTS.IsUseTargetID(ConstApiTS.GetTargetType(Sensor)))
            {
                return ConstApiTS.GetTargetID(Sensor);
            }
            return -1;
        }

        /// <summary>
        /// ターゲットモードの　Turn to target のON/OFFを行います
        /// </summary>
        /// <param name="autoLockEnabled">ON:true OFF:false</param>
        public bool SetAutoLockMode(bool autoLockEnabled)
        {
            bool ret = ConstApiTS.SetServoMode(Sensor, autoLockEnabled);
            if (!ret)
            {
                Brimeto.Ssi.Interfaces.TotalStation.Targets.ITarget target = ConstApiTS.GetTarget();
                ConstApiTS.PRISM_MODE type = (ConstApiTS.PRISM_MODE)this.PrismType;
                ConstApiTS.SetTargetType(Sensor, type);
                ret = ConstApiTS.SetServoMode(this.Sensor, autoLockEnabled);
            }
            return ret;
        }

        /// <summary>
        /// ターゲットモードの　Turn to target がONかどうかを返します
        /// </summary>
        /// <returns>ON:true OFF:false</returns>
        public bool IsAutoLockMode()
        {
            bool autoLockEnabled = false;
            ConstApiTS.GetServoMode(Sensor, out autoLockEnabled);
            return autoLockEnabled;
        }

        public static bool IsAutoLockMode(Brimeto.Ssi.Interfaces.TotalStation.Targets.ITarget target)
        {
            bool autoLockEnabled = false;
            ConstApiTS.GetServoMode(target, out autoLockEnabled);
            return autoLockEnabled;
        }

        /// <summary>
        /// targetを返す
        /// </summary>
        /// <returns>ターゲット</returns>
        public Brimeto.Ssi.Interfaces.TotalStation.Targets.ITarget GetTarget()
        {
            return ConstApiTS.GetTarget();
        }

        public bool IsSupportedTarget(TargetType targetType)
        {
            return ConstApiTS.IsSupportedTarget(Sensor, targetType);
        }

        public int ModelNumber
        {
            get
            {
                return ConstApiTS.GetModelNumber(Sensor);
            }
        }

        /// <summary>
        /// Updated only when a prism-lock change reaches OnPrismLockedStateChanged.
        /// </summary>
        public bool IsTargetLocked { get; private set; }

        /// <summary>
        /// ターゲットのオートロック状態を返す
        /// </summary>
        /// <returns>オートロックまたは双方向モードならtrue</returns>
        private bool GetTargetLocked(ITarget target)
        {
            IPrismAdvancedTarget prism = target as IPrismAdvancedTarget;
            if (prism != null)
            {
                if ((prism.WorkingMode == WorkingMode.Auto_Lock) || (prism.WorkingMode == WorkingMode.Two_Way))
                {
                    return true;
                }
            }
            return false;
        }

        #region Angle

        private Brimeto.Ssi.SphericalAngles _AngleLastLocked = null;

        public bool GetLastAnglesLocked(out ObveDex.Mobile.Common.Angle ha, out ObveDex.Mobile.Common.Angle va)
        {
            return ConstApiTS.GetLastAngles(_AngleLastLocked, out ha, out va);
        }

        /// <summary>
        /// 測定角度値を取得します。
        /// </summary>
        public bool GetLastAngles(out ObveDex.Mobile.Common.Angle ha, out ObveDex.Mobile.Common.Angle va)
        {
            return ConstApiTS.GetLastAngles(m_AngleLast, out ha, out va);
        }
        #endregion

        #region EventMethod

        /// <summary>
        /// PrismLockedStateChangedイベントハンドラ
        /// </summary>
        public event EventHandler PrismLockedStateChanged;

        /// <summary>
        /// PrismLockedStateChangedイベントを発生させます。
        /// </summary>
        /// <param name="e">イベント発生時に渡す引数</param>
        private void OnPrismLockedStateChanged(TargetChangedEventArgs e)
        {
            // IsTargetLocked is refreshed before subscribers run, so they read the new value.
            IsTargetLocked = GetTargetLocked(e.Target);

            if (PrismLockedStateChanged != null)
            {
                PrismLockedStateChanged(this, e);
            }
        }

        public event EventHandler PrismSignalStateChanged;
        private void OnPrismSignalStateChanged()
        {
            if (PrismSignalStateChanged != null)
            {
                PrismSignalStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// AutolockStateChangedイベントハンドラ
        /// </summary>
        public event EventHandler AutolockStateChanged;

        /// <summary>
        /// AutolockStateChangedイベントを発生させます。
        /// </summary>
        /// <param name="e">イベント発生時に渡す引数</param>
        private void OnAutolockStateChanged(TargetChangedEventArgs e)
        {
            if (AutolockStateChanged != null)
            {
                AutolockStateChanged(this, e);
            }
        }

        /// <summary>
        /// TargetTypeChangedイベントハンドラ
        /// </summary>
        public event EventHandler TargetTypeChanged;

        /// <summary>
        /// TargetTypeChangedイベントを発生させます。
        /// </summary>
        /// <param name="e">イベント発生時に渡す引数</param>
        private void OnTargetTypeChanged(TargetChangedEventArgs e)
        {
            if (TargetTypeChanged != null)
            {
                TargetTypeChanged(this, e);
            }
        }

        /// <summary>
        /// Ignored while ConstApiTS.TargetChangedBlock is set. Otherwise each difference from the
        /// stored snapshot raises its event, and a laser change raises both the laser and the
        /// track-light events. The snapshot is replaced afterwards, so the next event compares
        /// against this target.
        /// </summary>
        private void target_TargetChanged(object sender, TargetChangedEventArgs e)
        {
            //入力する必要性がなくループハンドラ中を避けるための処理
            if (ConstApiTS.TargetChangedBlock)
            {
                return;
            }
            if (m_TargetPrm != null)
            {
                foreach (var stat in m_TargetPrm.Compare(e.Target))
                {
                    switch (stat)
                    {
                        case TargetInfoCompare.State.LaserPointerChanged:
                            this.OnLaserPointerChanged();
                            this.OnTracklightChanged();
                            break;
                        case TargetInfoCompare.State.AutolockStateChanged:
                            this.OnAutolockStateChanged(e);
                            break;
                        case TargetInfoCompare.State.TargetTypeChanged:
                            this.OnTargetTypeChanged(e);
                            break;
                        case TargetInfoCompare.State.PrismLockedStateChanged:
                            this.OnPrismLockedStateChanged(e);
                            break;
                    }
                }
                m_TargetPrm.SetTarget(e.Target);
            }
        }
        #endregion
        #endregion

        #region Simulation

        public bool IsUseDiagnostics()
        {
            return ConstApiTS.IsUseDiagnostics(this.Sensor);
        }
        #endregion

        #region Sensor

        public void GetStationInfoFromTS(Action<Station> action)
        {
            // The scratchpad read completes in the callback. The converted Station is passed to
            // action, and a null action is skipped.
            ConstApiTS.BeginSendGetCommand(Sensor, (input) =>
            {
                Station value = SCRATCHPADDATAConvert.CovertToStation(input);
                action?.Invoke(value);
            });
        }

        public void SetStationInfoToTS(Station station, Action callBack = null)
        {
            // The current HA adjustment held by ConstApiTS goes into the record's correction
            // field.
            TSControl.SCRATCHPADDATA scratchPad = SCRATCHPADDATAConvert.CovertToSCRATCHPADDATA(station, ConstApiTS.AngleCurrentHAAdjust);
            ConstApiTS.BeginSendSetCommand(Sensor, scratchPad, callBack);
        }
        #endregion

        #region WifiSetting

        /// <summary>
        /// Wifiネットワーク設定をする
        /// </summary>
        /// <param name="wifiChannel">利用する周波数</param>
        /// <param name="indoorOnly">屋内のみ利用</param>
        /// <param name="callBack">メソッド完了後に処理する</param>
        /// <returns>通信スレッドに入ればtrue</returns>
        public bool SetWifiSettings(Channel wifiChannel, bool indoorOnly, Action callBack)
        {
            return ConstApiTS.SetWifiSettings(this.Sensor, wifiChannel, indoorOnly, callBack);
        }

        /// <summary>
        /// Wifi情報の取得を行う　callBackがnullの場合、優先通信
        /// </summary>
        /// <param name="wifiChannel">利用する周波数</param>
        /// <param name="indoorOnly">屋内のみ利用</param>
        public bool GetChannelParameter(ref Channel wifiChannel, ref bool indoorOnly)
        {
            return ConstApiTS.GetChannelParameter(this.Sensor, ref wifiChannel, ref indoorOnly);
        }

        /// <summary>
        /// Wifiパスワードを指定して、コールバックを受け取ることができる
        /// </summary>
        /// <param name="wifiPassword">Wifiパスワード</param>
        /// <param name="callBack">完了後コールバック</param>
        public bool SetWifiPassword(string wifiPassword, Action<bool> callBack)
        {
            return ConstApiTS.SetWifiPassword(this.Sensor, wifiPassword, callBack);
        }

        /// <summary>
        /// Wifiパスワードを取得する　優先的に通信する
        /// </summary>
        /// <param name="wifiPassword">wifiパスワード</param>
        public bool GetWifiPassword(ref string wifiPassword)
        {
            return ConstApiTS.GetWifiPassword(this.Sensor, ref wifiPassword);
        }

        /// <summary>
        /// サポートしているWifiモードの取得
        /// </summary>
        /// <returns>サポートしてるチャンネル</returns>
        public List<Channel> GetListSupportedWifiChannels()
        {
            return ConstApiTS.GetListSupportedWifiChannels(this.Sensor);
        }

        #endregion

        #region Calibration

        /// <summary>
        /// 自動現地キャリブレーション開始
        /// </summary>
        /// <param name="callBack">完了後処理</param>
        public void BeginStartFieldCalibrationAutomatic(Action<Exception> callBack)
        {
            ConstApiTS.BeginStartFieldCalibrationAutomatic(this.Sensor, callBack);
        }

        /// <summary>
        /// コンペセータキャリブレーション開始
        /// </summary>
        /// <param name="callBack">完了後処理</param>
        public void BeginStartCompensatorCalibration(Action<Exception> callBack)
        {
            ConstApiTS.BeginStartCompensatorCalibration(this.Sensor, callBack);
        }

        /// <summary>
        /// 実行中の測器のキャリブレーションを強制的に中断する
        /// </summary>
        /// <returns>成功時：true、失敗時：false</returns>
        public bool CancelCompensatorOrFieldCalibrationAutomaticCalibration()
        {
            return ConstApiTS.CancelCompensatorOrFieldCalibrationAutomaticCalibration(this.Sensor);
        }

        #endregion

        #region HeadLight

        /// <summary>
        ///　トラッキング時に標的を見失った時のトラッキング継続時間を取得する
        /// </summary>
        /// <returns>トラッキング継続時間</returns>
        public double GetLostTargetFollowTime()
        {
            return ConstApiTS.GetLostTargetFollowTime(this.Sensor);
        }

        /// <summary>
        ///　トラッキング時に標的を見失った時のトラッキング継続時間を設定する
        /// </summary>
        /// <returns>成功時：true、失敗時：false</returns>
        public bool SetLostTargetFollowTime(double input)
        {
            return ConstApiTS.SetLostTargetFollowTime(this.Sensor, input);
        }

        #endregion

        #region TsSerach

        /// <summary>
        /// サーチを行う
        /// </summary>
        /// <param name="horizontalRange">水平範囲</param>
        /// <param name="verticalRange">垂直範囲</param>
        /// <returns>サーチに成功したか</returns>
        public bool SearchEx(Angle horizontalRange, Angle verticalRange)
        {
            // Turns autolock on first when it is off. The search runs only when that succeeded.
            bool result = true;
            if (!IsAutoLockMode())
            {
                result = SetAutoLockMode(true);
            }
            return result && ConstApiTS.Search(this.Sensor, horizontalRange, verticalRange, true);
        }

        /// <summary>
        /// サーチの中断
        /// </summary>
        public void CancelSearch()
        {
            ConstApiTS.CancelSearch(Sensor);
        }

        /// <summary>
        /// Switches to IM_PRISM only when the current target type cannot use target lock.
        /// </summary>
        private void ForceChangeTargetType()
        {
            if (!ConstApiTS.IsUseTargetLock(ConstApiTS.GetTargetType(Sensor)))
            {
                ConstApiTS.SetTargetType(Sensor, ConstApiTS.PRISM_MODE.IM_PRISM);
            }
        }

        /// <summary>
        /// サーチを行う
        /// </summary>
        /// <param name="horizontalRange">水平範囲</param>
        /// <param name="verticalRange">垂直範囲</param>
        /// <returns>非同期のオペレーションクラス</returns>
        public TsSearchOperation Search(Angle horizontalRange, Angle verticalRange)
        {
            // Returns null when autolock could not be enabled, the sensor check fails, or either
            // range has no value.
            bool result = true;

            if (!IsAutoLockMode())
            {
                result = SetAutoLockMode(true);
            }

            if (result)
            {
                return SearchAsyncMain(horizontalRange, verticalRange);
            }
            else
            {
                return null;
            }
        }

        private TsSearchOperation SearchAsyncMain(Angle horizontalRange, Angle verticalRange)
        {
            if (BaseConstApi.CheckInstance(this.Sensor))
            {
                if (horizontalRange.HasValue && verticalRange.HasValue)
                {
                    ISsiSearch result = ConstApiTS.SearchAsync(this.Sensor, horizontalRange, verticalRange);
                    return new TsSearchOperation(this.Sensor, result);
                }
            }
            return null;
        }
        #endregion

        #region VisionSearch
        /// <summary>
        /// モータ付きのみ可能
        /// 各チャンネルにいるスキャン用のプリズムを探しに行く
        /// 探し終わると　視野角を大きくしてtimeoutまでまつ
        /// </summary>
        /// <returns>成功なら　true</returns>
        public bool ScanTrackerChannel(ref int prismID)
        {
            // Autolock is switched on before the channel scan starts.
            SetAutoLockMode(true);
            return ConstApiTS.ScanTrackerChannel(Sensor, ref prismID);
        }

        #endregion

        #region ResumeConnect

        public async Task<bool> ResumeConnect()
        {
            // Reconnects with the stored parameters only while accessibleField is true. After a
            // timeout or an explicit Disconnect, it returns false without trying.
            return accessibleField ? await AutoConnect(_CommInfo) : false;
        }

        public bool ResumeConnection()
        {
            return true;
        }

        /// <summary>
        /// 再接続します。
        /// </summary>
        /// <returns>成功時：true、失敗時：false</returns>
        public async Task<bool> Reconnect()
        {
            return await AutoConnect(_CommInfo);
        }

        public void SuspendDisconnect()
        {
        }

        public void ResumeConnectThreadStart()
        {
        }

        public void ResumeConnectThreadStop()
        {
        }

        public void ResumeConnectThreadWait()
        {

        }

        public TSControl.TThreadState ResumeConnectThreadState
        {
            get
            {
                return TSControl.TThreadState.Running;
            }
        }

        #endregion

        #region News

        #region Measure

        public bool MeasureResetDist()
        {
            return true;
        }
        #endregion

        #region Message

        public bool DeleteMessage_DistanceShot()
        {
            return true;
        }
        #endregion
        #endregion

        #region SdkOld

        /// <summary>
        /// Ｆ２ロック照準状態を取得する。
        /// </summary>
        public int GetTargetLockStatus()
        {
            return 1;
        }

        #endregion

        /// <summary>
        /// 現在の測定条件を保持します。
        /// </summary>
        private class CurrentPrm
        {
            private TSControl.MsrMode m_MsrMode = (TSControl.MsrMode)(-1);
            private TSControl.MsrTarget m_Target;
            private int m_MsrAve;
            private int m_MsrRest;
            private int m_MsrCount;
            private Distance m_MsrSum = 0.0;

            /// <summary>
            /// 測定条件を初期化します。
            /// </summary>
            /// <param name="msrMode">測定モード</param>
            /// <param name="target">ターゲット</param>
            /// <param name="ave">観測回数</param>
            public void Initalize(TSControl.MsrMode msrMode, TSControl.MsrTarget target, int ave)
            {
                MsrMode = msrMode;
                Target = target;
                MsrAve = MsrRest = ave;
                MsrCount = 0;
                MsrSum = 0.0;
            }

            /// <summary>
            /// 測定モードです。未設定の場合は設定ファイルの精度から決定します。
            /// </summary>
            public TSControl.MsrMode MsrMode
            {
                // A mode of -1 means unset. The first read then fixes the mode from the stored
                // accuracy setting: Accurate gives MSR_ACCURATE, anything else MSR_NORMAL. Later
                // reads return the cached value until the setter or Initalize replaces it.
                get
                {
                    if (m_MsrMode == (TSControl.MsrMode)(-1))
                    {
                        if (TargetSetReg.ReadCurrent().Accuracy == MeasureAccuracy.Accurate)
                        {
                            m_MsrMode = TSControl.MsrMode.MSR_ACCURATE;
                        }
                        else
                        {
                            m_MsrMode = TSControl.MsrMode.MSR_NORMAL;
                        }
                    }
                    return m_MsrMode;
                }
                set { m_MsrMode = value; }
            }

            /// <summary>
            /// 測定ターゲットです。
            /// </summary>
            public TSControl.MsrTarget Target
            {
                get { return m_Target; }
                set { m_Target = value; }
            }

            /// <summary>
            /// 観測回数です。
            /// </summary>
            public int MsrAve
            {
                get { return m_MsrAve; }
                set { m_MsrAve = value; }
            }

            /// <summary>
            /// 残りの観測回数です。
            /// </summary>
            public int MsrRest
            {
                get { return m_MsrRest; }
                set { m_MsrRest = value; }
            }

            /// <summary>
            /// 観測済みの回数です。
            /// </summary>
            public int MsrCount
            {
                get { return m_MsrCount; }
                set { m_MsrCount = value; }
            }

            /// <summary>
            /// 観測距離の合計です。
            /// </summary>
            public Distance MsrSum
            {
                get { return m_MsrSum; }
                set { m_MsrSum = value; }
            }
        }
    }
}
