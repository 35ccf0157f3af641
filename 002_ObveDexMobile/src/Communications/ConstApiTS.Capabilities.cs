/*
 * Queries and drives a connected total-station sensor through its interface lookup: measurement
 * end and cancel, capability checks, prism-mode to target-type mapping, a hardware button listener
 * and a background reconnect loop. Most public methods build a CommandItem around a private
 * ...InThread worker and read the typed result back with GetCommand, passing a fallback such as
 * false or null. Each capability worker returns null or false for a null item. Otherwise it runs
 * CheckInstance and asks the sensor for one interface, either inline or through a ...Main method.
 * The reconnect loop shares m_Thread, m_AutoResetEvent and m_ThreadStop with TimeoutThreadStart
 * and TimeoutThreadAbort, so those two must be called as a pair. _MeasurementState,
 * m_Face2ButtonListener and Sensor are static, so every caller shares them.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.DriverManagement;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Display;
using Brimeto.Ssi.Interfaces.StartupConfiguration;
using Brimeto.Ssi.Interfaces.StatusLight;
using Brimeto.Ssi.Interfaces.Scanner;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.RadioConfigurationTS;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.Servo;
using Brimeto.Ssi.Interfaces.WifiConfiguration;
using Brimeto.Ssi.Interfaces.Vision;
using Brimeto.Ssi.Interfaces.Gnss;
using Brimeto.Sil.SpatialImageProvider;
using Brimeto.Ssi;
using static ObveDex.Mobile.Communications.TSControl;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// Brimeto製トータルステーション用コマンドメソッド(テレスコ用)
    /// </summary>
    public partial class ConstApiTS : BaseConstApi
    {
        /// <summary>
        /// 測定終了処理(キャンセル)
        /// </summary>
        private static bool EndCancelMeasureMain(ISensor sensor, IAsyncResult asyncResult)
        {
            // When the sensor yields no measurement interface, asyncResult is left untouched and
            // false is returned. Otherwise EndCancelMeasure is called with it and true is
            // returned, so an exception thrown by EndCancelMeasure reaches the caller.
            ISsiMeasurement mes = GetISsiMeasurement(sensor);
            if (mes != null)
            {
                mes.EndCancelMeasure(asyncResult);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 観測値を取得する
        ///   BeginMeasureで指定した種類の観測値だけが返ります。
        ///   返す値はMeasurementDataTSです。
        /// </summary>
        public static IObservationContainer GetMsrObservation(ISensor sensor, IAsyncResult ar)
        {
            // The worker calls EndMeasure on the handle stored here as input, and GetCommand
            // receives null as its fallback, so a failed or missing observation comes back as
            // null.
            CommandItem item = new CommandItem();
            item.GetFunction<IAsyncResult>(sensor, ar, GetMsrObservationInThread);
            IObservationContainer observationcontainer = item.GetCommand<IObservationContainer>(null);
            // Both branches return the container unchanged. A null result is the caller's only
            // sign that EndMeasure threw or that the sensor lacked the measurement interface.
            if (observationcontainer == null)
            {
                Exception exception = item.Exception;
                return observationcontainer;
            }
            else
            {
                return observationcontainer;
            }
        }

        /// <summary>
        /// 観測値を取得する
        /// </summary>
        private static object GetMsrObservationInThread(CommandItem data)
        {
            if (data != null)
            {
                // Reads the IAsyncResult stored by GetFunction, with null as the fallback.
                // EndMeasure is attempted only when both the handle and the measurement interface
                // are present.
                IAsyncResult ar = data.GetInput<IAsyncResult>(null);
                ISsiMeasurement mes = GetISsiMeasurement(data.Sensor);
                if (mes != null && ar != null)
                {
                    try
                    {
                        return mes.EndMeasure(ar);
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from EndMeasure are stored on the CommandItem instead of
                        // being thrown, and control falls through to return null.
                        data.Exception = ex;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// 測定用インスタンスを取得する
        /// </summary>
        private static ISsiMeasurement GetISsiMeasurement(ISensor sensor)
        {
            // Returns null when CheckInstance rejects the sensor, so every caller null-checks the
            // result before using the interface.
            if (CheckInstance(sensor))
            {
                return sensor.GetInterface<ISsiMeasurement>();
            }

            return null;
        }

        /// <summary>
        /// 測定中止(スレッドオブジェクトタスク)
        /// </summary>
        private static bool CancelMeasureStatus(ISensor sensor)
        {
            // When GetMeasureStatus reports no measurement, nothing is queued and the call reports
            // success at once.
            if (!GetMeasureStatus(sensor))
            {
                return true;
            }
            CommandItem item = new CommandItem();
            // The item is queued with the MeasureCancel ID and the Normal attribute, and the
            // method's result is whatever SetCommand reports for it.
            item.SetFunction(sensor, true, CancelMeasureStatusInThread, null);
            const CommandItem.ID id = CommandItem.ID.MeasureCancel;
            const CommandItem.Attribute attribute = CommandItem.Attribute.Normal;
            return item.SetCommand(attribute, id);
        }

        /// <summary>
        /// 測定中止
        /// </summary>
        private static bool CancelMeasureStatusInThread(CommandItem data)
        {
            return true;
        }

        /// <summary>
        /// 測定状態取得
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns>True = 測定中</returns>
        public static bool GetMeasureStatus(ISensor sensor)
        {
            // True only when all three hold: CheckInstance accepts the sensor, the sensor exposes
            // ISsiMeasurement, and _MeasurementState equals Ready. Because that state is a static
            // field, the answer is the same for every sensor that passes the first two checks.
            return CheckInstance(sensor) && GetISsiMeasurement(sensor) != null && _MeasurementState == MeasurementState.Ready;
        }

        /// <summary>
        /// TargetTypeが、TargetLockが必要かどうか？
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        internal static bool IsUseTargetLock(TargetType target)
        {
            // The nine listed types return false, and every other value, including unlisted ones,
            // reaches the default and returns true. For example, TargetType_Prismless gives false
            // and TargetType_LightHouse gives true.
            switch (target)
            {
                case TargetType.TargetType_BareDirectReflex:

                case TargetType.TargetType_Kodak2X:
                case TargetType.TargetType_KodakDR200:
                case TargetType.TargetType_KodakPhotoGrammetry:
                case TargetType.TargetType_KodakPro2X:
                case TargetType.TargetType_Prismless:
                case TargetType.TargetType_PrismlessD:
                case TargetType.TargetType_PrismlessF:
                case TargetType.TargetType_GreenDirectReflex:
                    return false;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// TargetTypeが、ポインタ用かどうかを判断する
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        internal static bool IsUseLaserPointer(TargetType target)
        {
            // Only the four listed types break out of the switch to return true. Any other value
            // returns false from the default, including TargetType_PrismlessF even though it is a
            // reflectorless type.
            switch (target)
            {
                case TargetType.TargetType_BareDirectReflex:
                case TargetType.TargetType_Prismless:
                case TargetType.TargetType_PrismlessD:
                case TargetType.TargetType_GreenDirectReflex:
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// TargetTypeが、ターゲットID入力用かどうかを判断する
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        internal static bool IsUseTargetID(TargetType target)
        {
            // Only the five types in the second group break out to return true. The first group
            // returns false explicitly, exactly as the default would. So
            // TargetType_360PrismNikkoOrient and TargetType_Prismless both give false, while
            // TargetType_Oscar gives true.
            switch (target)
            {
                case TargetType.TargetType_360PrismNikkoOrient:
                case TargetType.TargetType_BareDirectReflex:
                case TargetType.TargetType_Kodak2X:
                case TargetType.TargetType_KodakDR200:
                case TargetType.TargetType_KodakPhotoGrammetry:
                case TargetType.TargetType_KodakPro2X:
                case TargetType.TargetType_GPSRover:
                case TargetType.TargetType_PrismlessF:
                    return false;
                case TargetType.TargetType_360PrismCustomOrient:
                case TargetType.TargetType_360PrismCustomSeparated:
                case TargetType.TargetType_360PrismNikkoSeparated:
                case TargetType.TargetType_LightHouse:
                case TargetType.TargetType_Oscar:
                    break;
                default:
                    return false;
            }
            return true;
        }


        /// <summary>
        /// PrismModeをTargetTypeに変換
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <param name="prismMode">ターゲットモード</param>
        /// <returns>[TargetType]</returns>
        private static TargetType ConvertPismModeToTargetType(ISensor sensor, PRISM_MODE prismMode)
        {
            // Maps the mode first, then keeps the result only if it appears in the supported list;
            // otherwise TargetType_None is returned. For example, IM_SPLIT maps to
            // TargetType_360PrismNikkoSeparated, which is returned if listed and replaced by
            // TargetType_None if not.
            TargetType target = ConvertPismModeToTargetTypeMain(prismMode);
            return IsSupoprtedTargetType(sensor, target);  // サポートしていないだったら|Noneに戻る
        }

        /// <summary>
        /// PrismModeをTargetTypeに変換
        /// </summary>
        /// <param name="prismMode">ターゲットモード</param>
        /// <returns>[TargetType]</returns>
        private static TargetType ConvertPismModeToTargetTypeMain(PRISM_MODE prismMode)
        {
            // Several modes share a target: IM_SIMPLE_ID, IM_SIMPLE_ID_MEASURE and IM_SPLIT all
            // give the separated 360 prism type. Any unlisted mode falls back to the same orient
            // type as IM_PRISM, so this mapping itself never yields TargetType_None.
            switch (prismMode)
            {
                case PRISM_MODE.IM_LIGHTHOUSE:
                    return TargetType.TargetType_LightHouse;
                case PRISM_MODE.IM_OSCAR:
                    return TargetType.TargetType_Oscar;
                case PRISM_MODE.IM_PRISM:
                    return TargetType.TargetType_360PrismNikkoOrient;
                case PRISM_MODE.IM_SIMPLE_ID:
                case PRISM_MODE.IM_SIMPLE_ID_MEASURE:
                case PRISM_MODE.IM_SPLIT:
                    return TargetType.TargetType_360PrismNikkoSeparated;
                case PRISM_MODE.IM_360DEGREE:
                    return TargetType.TargetType_GPSRover;
                case PRISM_MODE.IM_CATEYE360DEGREE:
                    return TargetType.TargetType_GPSRTK;
                case PRISM_MODE.IM_REFLECTIVEFOILSTICKER:
                    return TargetType.TargetType_PrismlessReflectiveFoilSticker;
                default:
                    return TargetType.TargetType_360PrismNikkoOrient;
            }
        }

        /// <summary>
        /// ボタンリスナー登録
        /// </summary>
        public static bool SetButtonListener(ISensor sensor, Action<ButtonClickedEventType, ButtonType> callback)
        {
            // Registration goes through the command queue with the callback carried as the item's
            // payload. A sensor rejected by CheckInstance returns false before anything is queued.
            if (CheckInstance(sensor))
            {
                CommandItem item = new CommandItem();
                item.SetFunction(sensor, false, SetButtonListenerInThread, callback);
                return item.SetCommand();
            }
            return false;
        }

        /// <summary>
        /// ボタンリスナーの登録(内部)
        /// </summary>
        private static bool SetButtonListenerInThread(CommandItem data)
        {
            // Returns false for a null item; otherwise the stored callback is passed on untyped,
            // and its type is checked later by the as cast.
            return data != null && SetButtonListenerMain(data.Sensor, data.Callback);
        }

        /// <summary>
        /// ボタンリスナーの登録(外部)
        /// </summary>
        private static bool SetButtonListenerMain(ISensor sensor, object callback)
        {
            if (CheckInstance(sensor))
            {
                // Buttons are wired through the beta display interface. Sensors without that
                // interface get false and no listener.
                ISsiDisplayBeta disp = sensor.GetInterface<ISsiDisplayBeta>();
                if (disp != null)
                {
                    // The listener is built once and cached in the static m_Face2ButtonListener,
                    // so the callback from the first registration is the one kept and later
                    // callbacks are ignored. The as cast yields null if the payload is not an
                    // Action<ButtonClickedEventType, ButtonType>.
                    if (m_Face2ButtonListener == null)
                    {
                        m_Face2ButtonListener = new ButtonListener(callback as Action<ButtonClickedEventType, ButtonType>);
                    }
                    // The cached listener is handed to the display on every call, so registering
                    // against another sensor reuses the same instance and the same callback.
                    disp.SetButtonListener(m_Face2ButtonListener);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// タイムアウトカウンター スレッド開始
        /// </summary>
        private static void TimeoutThreadStart()
        {
            // The stop flag is cleared first, so a restart after TimeoutThreadAbort does not make
            // the loop exit on its first wake-up.
            m_ThreadStop = false;
            if (m_AutoResetEvent == null)
            {
                // Created lazily in the non-signalled state. The Reset below clears any leftover
                // signal, so the loop does not start a reconnect pass immediately.
                m_AutoResetEvent = new AutoResetEvent(false);
            }
            m_AutoResetEvent.Reset();

            // Only one worker thread is started; while m_Thread is set, further calls only clear
            // the flag and the event. As a background thread it does not keep the process alive on
            // exit.
            if (m_Thread == null)
            {
                m_Thread = new Thread(TimeoutTreadMain);
                m_Thread.IsBackground = true;
                m_Thread.Priority = ThreadPriority.Normal;
                m_Thread.Start();
            }
        }

        /// <summary>
        /// タイムアウトカウンター スレッド終了
        /// </summary>
        private static void TimeoutThreadAbort()
        {
            // The flag must be set before Set is called, so the woken thread sees it and leaves
            // the loop instead of attempting another connection.
            m_ThreadStop = true;
            if (m_AutoResetEvent != null)
            {
                m_AutoResetEvent.Set();
            }
            if (m_Thread != null)
            {
                // Join can block for more than a second if the loop is in its pre-connect sleep or
                // its polling. The thread and event are discarded only after Join returns, so the
                // worker never waits on a closed handle.
                m_Thread.Join();
                m_Thread = null;
            }

            if (m_AutoResetEvent != null)
            {
                // Closed only after the thread has finished, so the WaitOne at the top of the loop
                // never runs on a disposed event.
                m_AutoResetEvent.Close();
                m_AutoResetEvent = null;
            }
        }

        /// <summary>
        /// タイムアウトカウンターのメインスレッド
        /// </summary>
        private static void TimeoutTreadMain()
        {
            while (true)
            {
                // Each pass blocks until something calls Set on the shared event.
                // TimeoutThreadAbort also signals it, to wake the loop for shutdown.
                m_AutoResetEvent.WaitOne();
                // Clears a further Set that arrived just after the wake-up, so a burst of signals
                // leads to a single reconnect pass.
                m_AutoResetEvent.Reset();
                // The shared Sensor is read once per pass, so the connection attempt and the
                // polling below use the same instance even if Sensor changes meanwhile.
                ISensor sensor = Sensor;
               
                if (m_ThreadStop)
                    break;
                // Waits one second, then calls ConnectForTimeout with the shared _CommInfo. The
                // returned task is not awaited, so polling starts as soon as the call returns. If
                // GetConnectionSettings completes asynchronously, that can be before
                // sensor.Connect has run.
                Thread.Sleep(1000);
                ConnectForTimeout(sensor, _CommInfo);
                // Polls ConnectionState up to 50 times at 200 ms, about 10 seconds in all.
                // Afterwards the loop goes back to waiting for the next signal, unless the stop
                // flag is seen, in which case the method returns and the thread ends.
                for (int i = 0; i < 50; i++)
                {
                    if (sensor.ConnectionState == Brimeto.Ssi.Connection.ConnectionState.Connected)
                    {
                        break;
                    }

                    Thread.Sleep(200);
                    if (m_ThreadStop)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 接続試行
        /// </summary>
        private static async Task<bool> ConnectForTimeout(ISensor sensor, TInitializeOrionInfo orionInfo)
        {
            // Builds settings from the sensor and the given info, then calls Connect. Any
            // exception from either step is swallowed and reported as false.
            try
            {
                ConnectionSettings con = await GetConnectionSettings(sensor, orionInfo);
                sensor.Connect(con);
                return true;
            }
            catch
            {

            }

            return false;
        }

        /// <summary>
        /// LASER対応のセンサーか判定
        /// </summary>
        ///<param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedLaser(ISensor sensor)
        {
            // The capability checks below all follow this pattern: the worker runs with the sensor
            // through CommandItem, and GetCommand<bool> receives false as its fallback value.
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedLaserInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// LASER対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedLaserInThread(CommandItem data)
        {
            // Returns null for a null item; otherwise it returns the boxed bool from
            // IsSupportedLaserMain.
            if (data != null)
            {
                return IsSupportedLaserMain(data.Sensor);
            }
            return null;
        }

        /// <summary>
        /// LASER対応のセンサーか判定
        /// </summary>
        private static bool IsSupportedLaserMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                // TargetType_BareDirectReflex が ターゲットリストにある、かつ、IDirectReflexTargetインスタンスが作成できるのなら...    
                ISsiTargets targets = sensor.GetInterface<ISsiTargets>();
                if (targets != null)
                {
                    // Three gates must pass: the target interface exists, the sensor lists
                    // TargetType_BareDirectReflex, and CreateTarget returns an
                    // IDirectReflexTarget. Only then does the target's own IsLaserSupported
                    // decide. A new target object is created on every call.
                    if (targets.ListSupportedTargetTypes().Contains(TargetType.TargetType_BareDirectReflex))
                    {
                        IDirectReflexTarget reflexTarget = targets.CreateTarget(TargetType.TargetType_BareDirectReflex) as IDirectReflexTarget;
                        if (reflexTarget != null)
                        {
                            return reflexTarget.IsLaserSupported; // レーザーポインタが使えるかどうか。
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// GreenレーザーがサポートされているかIsSupportedツールを使って判定する
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedLaserGreen(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedLaserGreenInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// Greenターゲット対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedLaserGreenInThread(CommandItem data)
        {
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    ISsiTargets targets = data.Sensor.GetInterface<ISsiTargets>();
                    if (targets != null)
                    {
                        // Support for either green direct-reflex or TargetType_PrismlessF counts
                        // as green-laser support. When the sensor or interface check fails, this
                        // worker returns null rather than a boxed false.
                        return targets.IsSupported(TargetType.TargetType_GreenDirectReflex) || targets.IsSupported(TargetType.TargetType_PrismlessF);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// TrackLightがサポートされているかIsSupportedツールを使って判定する
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedTrackLight(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedTrackLightInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// TrackLight対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedTrackLightInThread(CommandItem data)
        {
            if (data != null)
            {
                return IsSupportedTrackLightMain(data.Sensor);
            }
            return null;
        }

        /// <summary>
        /// TrackLighho対応のセンサーか判定
        /// </summary>
        private static bool IsSupportedTrackLightMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                ISsiTrackLight trackLight = sensor.GetInterface<ISsiTrackLight>();
                if (trackLight != null)
                {
                    // Asking whether TrackLightState.Off is supported is used as the test; sensors
                    // without ISsiTrackLight give false.
                    return trackLight.IsSupported(TrackLightState.Off);
                }
            }
            return false;
        }

        /// <summary>
        /// WiFiがサポートされているかIsSupportedツールを使って判定する
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedWiFi(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedWiFiInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// WiFi対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedWiFiInThread(CommandItem data)
        {
            if (data != null)
            {
                return IsSupportedWiFiMain(data.Sensor);
            }
            return null;
        }

        /// <summary>
        /// WiFi対応のセンサーか判定
        /// </summary>
        private static bool IsSupportedWiFiMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                ISsiWifiConfiguration wifi = sensor.GetInterface<ISsiWifiConfiguration>();
                if (wifi != null)
                {
                    // 処理無し
                }
            }
            return false;
        }

        /// <summary>
        /// ServoFocusがサポートされているかIsSupportedツールを使って判定する
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedServoFocus(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedServoFocusInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// ServoFocus対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedServoFocusInThread(CommandItem data)
        {
            if (data != null)
            {
                return IsSupportedServoFocusMain(data.Sensor);
            }
            return null;
        }

        /// <summary>
        /// ServoFocus対応のセンサーか判定
        /// </summary>
        private static bool IsSupportedServoFocusMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                // A servo-focus interface is enough on its own. Without one, the answer is whether
                // GetCameraFeatureFocus() returns an object, a call that takes no sensor argument.
                ISsiServoFocus servo = sensor.GetInterface<ISsiServoFocus>();
                if (servo != null)
                {
                    return true;
                }
                else
                {
                    return GetCameraFeatureFocus() != null;
                }
            }
            return false;
        }

        /// <summary>
        /// ServoMotorがサポートされているかIsSupportedツールを使って判定する
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedServoMotor(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedServoMotorInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// ServoMotor対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedServoMotorInThread(CommandItem data)
        {
            if (data != null)
            {
                return IsSupportedServoMotorMain(data.Sensor);
            }
            return null;
        }

        /// <summary>
        /// ServoMotor対応のセンサーか判定
        /// </summary>
        private static bool IsSupportedServoMotorMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                // The presence of ISsiServo alone decides; no further query is made on it.
                return sensor.GetInterface<ISsiServo>() != null;
            }
            return false;
        }

        /// <summary>
        /// Tracking対応のセンサーか判定
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedTracking(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedTrackingInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// Tracking対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedTrackingInThread(CommandItem data)
        {
            if (data != null)
            {
                return IsSupportedTrackingMain(data.Sensor);
            }
            return null;
        }

        /// <summary>
        /// Tracking対応のセンサーか判定
        /// </summary>
        private static bool IsSupportedTrackingMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                ISsiTracking tracking = sensor.GetInterface<ISsiTracking>();
                if (tracking != null)
                {
                    // Support for TrackingMode.None is used as the test of tracking support;
                    // sensors without ISsiTracking give false.
                    return tracking.IsSupported(TrackingMode.None);
                }
            }
            return false;
        }

        /// <summary>
        /// RasioがサポートされているかIsSupportedツールを使って判定する
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedRadio(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedRadioInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// Rasio対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedRadioInThread(CommandItem data)
        {
            if (data != null)
            {
                return IsSupportedRadioMain(data.Sensor);
            }
            return null;
        }

        /// <summary>
        /// Rasio対応のセンサーか判定
        /// </summary>
        private static bool IsSupportedRadioMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                ISsiRadioConfigurationTS radio = sensor.GetInterface<ISsiRadioConfigurationTS>();
                if (radio != null)
                {
                    // At least one radio mode must be listed; a null list and an empty list both
                    // give false. Count() enumerates the whole sequence to get the total.
                    IEnumerable<RadioMode> list = radio.ListSupportedRadioModes();
                    return list != null && list.Count() > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// PPMがサポートされているかIsSupportedツールを使って判定する
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedPpmCorrectionParameter(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedPpmCorrectionParameterInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// PPM対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedPpmCorrectionParameterInThread(CommandItem data)
        {
            if (data != null)
            {
                return IsSupportedPpmCorrectionParameterMain(data.Sensor);
            }
            return null;
        }

        /// <summary>
        /// PPM対応のセンサーか判定
        /// </summary>
        private static bool IsSupportedPpmCorrectionParameterMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                return sensor.GetInterface<ISsiPpmCorrectionParameter>() != null;
            }
            return false;
        }

        /// <summary>
        /// Face2がサポートされているかIsSupportedツールを使って判定する
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedFace2(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedFace2InThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// Face2対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedFace2InThread(CommandItem data)
        {
            if (data != null)
            {
                return IsSupportedFace2Main(data.Sensor);
            }
            return null;
        }

        /// <summary>
        /// Face2対応のセンサーか判定
        /// </summary>
        private static bool IsSupportedFace2Main(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                ISsiFace face = sensor.GetInterface<ISsiFace>();
                if (face != null)
                {
                    // True only when the face interface reports InstrumentFace.Face2 as supported.
                    return face.IsSupported(InstrumentFace.Face2);
                }
            }
            return false;
        }

        /// <summary>
        /// DirectReflexTargetがサポートされているかIsSupportedツールを使って判定する
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedDirectReflex(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedDirectReflexInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// DirectReflexTarget対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedDirectReflexInThread(CommandItem data)
        {
            if (data != null)
            {
                return IsSupportedDirectReflexMain(data.Sensor);
            }
            return null;
        }

        /// <summary>
        /// DirectReflexTarget対応のセンサーか判定
        /// </summary>
        private static bool IsSupportedDirectReflexMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                ISsiTargets target = sensor.GetInterface<ISsiTargets>();
                if (target != null)
                {
                    // Asks the target interface directly, whereas IsSupportedLaserMain also
                    // creates the target in order to read IsLaserSupported.
                    return target.IsSupported(TargetType.TargetType_BareDirectReflex);
                }
            }
            return false;
        }

        /// <summary>
        /// 接続機器種別がサポートされているかIsSupportedツールを使って判定する
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <param name="type"></param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedConnectionType(ISensor sensor, ConnectionType type)
        {
            // The connection type is stored as the item's input and read back by the worker.
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, type, IsSupportedConnectionTypeInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// 接続機器種別対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedConnectionTypeInThread(CommandItem data)
        {
            ConnectionType type;

            if (data != null)
            {
                // (ConnectionType)(-1) is passed as the fallback for a missing input, and whatever
                // comes back is handed to sensor.IsSupported as it is.
                type = data.GetInput((ConnectionType)(-1));
                return IsSupportedConnectionTypeMain(data.Sensor, type);
            }
            return null;
        }

        /// <summary>
        /// 接続機器種別対応のセンサーか判定
        /// </summary>
        public static bool IsSupportedConnectionTypeMain(ISensor sensor, ConnectionType type)
        {
            // Public, so it can be called directly without going through CommandItem. It defers to
            // the sensor's own IsSupported for the connection type.
            if (CheckInstance(sensor))
            {
                return sensor.IsSupported(type);
            }
            return false;
        }

        /// <summary>
        /// ターゲットタイプの機能があるか
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <param name="targetType"></param>
        private static TargetType IsSupoprtedTargetType(ISensor sensor, TargetType targetType)
        {
            // The list comes from GetSupportedTargetTypes(). A null list, an exception while
            // searching it, or a missing entry all give TargetType_None.
            IEnumerable<TargetType> list = GetSupportedTargetTypes();
            if (list != null)
            {
                try
                {
                    return list.Contains(targetType) ? targetType : TargetType.TargetType_None;
                }
                catch
                {
                }
            }

            return TargetType.TargetType_None;
        }


        /// <summary>
        /// ReticleLithgtがサポートされているかどうか
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedReticleLithgt(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedReticleLithgtInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// ReticleLithgt対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedReticleLithgtInThread(CommandItem data)
        {
            // This worker and the scanner, vision, status-light and startup workers below return
            // false, not null, both for a null item and for a sensor that CheckInstance rejects.
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    ISsiReticle reticle = data.Sensor.GetInterface<ISsiReticle>();
                    return reticle != null;
                }
            }
            return false;
        }

        /// <summary>
        /// Scannerがサポートされているかどうか
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedScanner(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedScannerInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// Scanner対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedScannerInThread(CommandItem data)
        {
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    ISsiScanner scanner = data.Sensor.GetInterface<ISsiScanner>();
                    return scanner != null;
                }
            }
            return false;
        }

        /// <summary>
        /// Visionがサポートされているかどうか
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedVision(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedVisionInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// Vision対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedVisionInThread(CommandItem data)
        {
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    ISsiVision vision = data.Sensor.GetInterface<ISsiVision>();
                    return vision != null;
                }
            }
            return false;
        }

        /// <summary>
        /// ステータスライトがサポートされているかどうか
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedStatusLight(ISensor sensor)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, IsSupportedStatusLightInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// ステータスライト対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedStatusLightInThread(CommandItem data)
        {
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    ISsiStatusLight vision = data.Sensor.GetInterface<Brimeto.Ssi.Interfaces.StatusLight.ISsiStatusLight>();
                    return vision != null;
                }
            }
            return false;
        }

        /// <summary>
        /// スタートアップモードに対応しているデバイスかどうかを判定
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        /// <returns>true:対応 false：非対応</returns>
        public static bool IsSupportedStartupMode(ISensor sensor, int modelNumber)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, modelNumber, IsSupportedStartupModeInThread);
            return item.GetCommand<bool>(false);
        }

        /// <summary>
        /// スタートアップモード対応のセンサーか判定
        /// </summary>
        /// <param name="data">構造体</param>
        /// <returns></returns>
        private static object IsSupportedStartupModeInThread(CommandItem data)
        {
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    ISsiStartupConfiguration vision = data.Sensor.GetInterface<ISsiStartupConfiguration>();
                    // The model number is read from the item's input with 0 as the fallback. The
                    // non-short-circuit & evaluates both sides, and the result is true only when
                    // the startup interface exists and the number equals 867. So 0, or any other
                    // value, gives false even when the interface is present.
                    int modelNumber = data.GetInput<int>(0);
                    return (vision != null & modelNumber == 867);
                }
            }
            return false;
        }

        /// <summary>
        /// 気圧・気温を取得する
        /// </summary>
        /// <param name="sensor">ISensorインスタンス</param>
        public static bool GetPressure(ISensor sensor, out Pressure pressure)
        {
            CommandItem item = new CommandItem();
            item.GetFunction(sensor, GetPressureInThread);
            // Pressure.DataEmpty is the fallback, so the out parameter is always assigned. The
            // bool result is simply pressure.HasValue, which lets callers test for success and
            // read the value in one call.
            pressure = item.GetCommand<Pressure>(Pressure.DataEmpty);
            return pressure.HasValue;
        }

        /// <summary>
        /// 気圧・気温を取得する
        /// </summary>
        /// <param name="data">構造体</param>
        private static object GetPressureInThread(CommandItem data)
        {
            if (data != null)
            {
                // GetPressureMain does the sensor query; this worker only guards against a null
                // item and returns null in that case.
                return GetPressureMain(data.Sensor);
            }
            return null;
        }
    }
}
