/*
 * Wraps a sensor's SSI interfaces for Wi-Fi channel lookup, automatic field and compensator
 * calibration, status lights and startup mode, and holds static state and nested helper types for
 * the rest of the partial class. Most operations do not call the SDK directly: they build a
 * CommandItem around a worker delegate and queue it with SetCommand or GetCommand, and the
 * "InThread" worker reads its input back from that CommandItem. Calibration is a two-stage chain.
 * A Begin method queues BeginStartCalibrationInThread, which starts the container's asynchronous
 * run with a [container, callback] list as its state. Completion then queues
 * EndStartCalibrationInThread, which finishes the run and reports through the callback. The static
 * _CalibrationSteps list is refilled on each start and read by the step-changed handler.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ProjectSally.Ssi;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Calibration;
using Brimeto.Ssi.Interfaces.Display;
using Brimeto.Ssi.Interfaces.StartupConfiguration;
using Brimeto.Ssi.Interfaces.StatusLight;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation.Calibration;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.Vision;
using Brimeto.Ssi.Interfaces.WifiConfiguration;
using DisplayInterface = Brimeto.Ssi.Interfaces.Display;

namespace ObveDex.Mobile.Communications
{
    public partial class ConstApiTS : BaseConstApi
    {
        #region Wi-Fi config
        /// <summary>
        /// Returns null when the sensor fails CheckInstance or has no Wi-Fi configuration
        /// interface, but an empty list when the interface exists and carries no Channel parameter,
        /// so callers can tell the two cases apart.
        /// </summary>
        public static List<Channel> GetListSupportedWifiChannels(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                var wifiConfiguration = GetWifiConfigurationInterface(sensor);
                if (wifiConfiguration != null)
                {
                    // Takes the first Wi-Fi parameter of type Channel. If the settings have none,
                    // no channel is supported and an empty list is returned.
                    return (wifiConfiguration.GetWifiSettings().Parameters.FirstOrDefault(x => x.Type == WifiParameterType.Channel) as IWifiParameterChannel)
                    ?.ListSupportedChannels().ToList() ?? new List<Channel>();
                }
            }

            return null;
        }
        #endregion

        #region Checked Calibration
        public static bool IsCalibrationing { get; set; }
        /// <summary>
        /// Returns true only when the start command was queued; the calibration outcome arrives
        /// later through the callback, which receives null on success. On either failure path the
        /// callback is invoked at once with the failure resource message, before this method
        /// returns false.
        /// </summary>
        public static bool BeginStartFieldCalibrationAutomatic(ISensor sensor, Action<Exception> callBack)
        {
            if (CheckInstance(sensor))
            {
                CommandItem cmd = new CommandItem();
                // The calibration type is stored as the command input and the callback rides
                // along, so the shared worker can read them back as GetInput and data.Callback.
                cmd.SetFunction<CalibrationType<FieldCalibrationAutomatic>>(sensor, CalibrationTypeTotalStation.FieldCalibrationAutomatic, BeginStartCalibrationInThread, callBack);
                if (!cmd.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.StartCalibration, 5000))
                {
                    if (callBack != null)
                        callBack.Invoke(new Exception(Resources.CompensatorCalibrationErrorMessage_Failed));
                    return false;
                }
                return true;
            }
            if (callBack != null)
                callBack.Invoke(new Exception(Resources.CompensatorCalibrationErrorMessage_Failed));
            return false;
        }
        /// <summary>
        /// Same flow as BeginStartFieldCalibrationAutomatic, differing only in the Compensator
        /// calibration type; both share one worker and the same failure message.
        /// </summary>
        public static bool BeginStartCompensatorCalibration(ISensor sensor, Action<Exception> callBack)
        {
            if (CheckInstance(sensor))
            {
                CommandItem cmd = new CommandItem();
                cmd.SetFunction<CalibrationType<CompensatorCalibration>>(sensor, CalibrationTypeTotalStation.Compensator, BeginStartCalibrationInThread, callBack);
                if (!cmd.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.StartCalibration, 5000))
                {
                    if (callBack != null)
                        callBack.Invoke(new Exception(Resources.CompensatorCalibrationErrorMessage_Failed));
                    return false;
                }
                return true;
            }
            if (callBack != null)
                callBack.Invoke(new Exception(Resources.CompensatorCalibrationErrorMessage_Failed));
            return false;
        }

        /// <summary>
        /// Shared worker for both Begin methods: looks up the container for the stored type, hooks
        /// step-change handling and starts the asynchronous run. Returns false when the sensor
        /// check fails, ISsiCalibration is missing or no container exists for the type; in those
        /// cases the callback is not invoked here.
        /// </summary>
        private static bool BeginStartCalibrationInThread(CommandItem data)
        {
            if (CheckInstance(data.Sensor))
            {
                CalibrationContainer calibrationContainer = null;
                ISsiCalibration ssiCalibration = data.Sensor.GetInterface<ISsiCalibration>();
                // Falls back to Compensator when no calibration type was stored as input.
                CalibrationType calibrationType = data.GetInput<CalibrationType>(CalibrationTypeTotalStation.Compensator);
                if (ssiCalibration != null)
                    calibrationContainer = ssiCalibration.GetCalibration(calibrationType);
                if (calibrationContainer != null)
                {
                    // Must precede BeginRunCalibration so the step snapshot and handler are in
                    // place before any step changes are raised.
                    SetupCalibrationStepChanged(calibrationContainer);
                    // Positional async state: index 0 is the container and index 1 the caller's
                    // callback. OnRunCalibrationCompleted and EndStartCalibrationInThread read
                    // these exact indices, so the order must stay as is.
                    List<object> list = new List<object>();
                    list.Add(calibrationContainer);
                    list.Add(data.Callback);
                    calibrationContainer.BeginRunCalibration(OnRunCalibrationCompleted, list);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Completion callback for BeginRunCalibration. It does not end the run itself; it queues
        /// EndStartCalibrationInThread with the IAsyncResult as input, so EndRunCalibration goes
        /// through the same command path. It uses the class-level Sensor, not the sensor the run
        /// was started with.
        /// </summary>
        private static void OnRunCalibrationCompleted(IAsyncResult ar)
        {
            CommandItem cmd = new CommandItem();
            cmd.SetFunction<IAsyncResult>(Sensor, ar, EndStartCalibrationInThread);
            if (!cmd.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.StartCalibration, 5000))
            {
                // When queuing fails, the callback is recovered from index 1 of the state list and
                // told the calibration failed; EndRunCalibration is not called on this path.
                List<object> list = ar.AsyncState as List<object>;
                Action<Exception> callBack = list[1] as Action<Exception>;
                if (callBack != null)
                    callBack.Invoke(new Exception(Resources.CompensatorCalibrationErrorMessage_Failed));
            }
        }
        /// <summary>
        /// Reports the outcome through the callback: null on success, the exception on cancellation
        /// or failure. Only the general failure path also raises OnCalibrationFailed; a
        /// cancellation does not. Every path returns true, so the command result never reflects the
        /// calibration outcome.
        /// </summary>
        private static bool EndStartCalibrationInThread(CommandItem data)
        {
            // Declared outside the try so the catch blocks can reach the callback. If the
            // exception occurs before index 1 is read, callBack stays null and only
            // OnCalibrationFailed is raised.
            CalibrationContainer calibrationContainer = null;
            Action<Exception> callBack = null;
            try
            {
                IAsyncResult ar = data.GetInput<IAsyncResult>();
                List<object> list = ar.AsyncState as List<object>;
                calibrationContainer = list[0] as CalibrationContainer;
                callBack = list[1] as Action<Exception>;
                // EndRunCalibration surfaces whatever the run raised, which routes the outcome
                // into the catch blocks below.
                calibrationContainer.EndRunCalibration(ar);

                if (callBack != null)
                    callBack.Invoke(null);
                return true;
            }
            catch (Brimeto.Ssi.OperationCanceledException error)
            {
                if (callBack != null)
                    callBack.Invoke(error);
                return true;
            }
            catch (Exception err)
            {
                if (callBack != null)
                    callBack.Invoke(err);
                if (OnCalibrationFailed != null)
                    OnCalibrationFailed(err, new EventArgs());
                return true;
            }
        }
        /// <summary>
        /// The container travels in the slot the worker reads as data.Callback, and the int input
        /// is not read by the worker. Returns whether the command was queued, not whether a step
        /// was confirmed.
        /// </summary>
        private static bool ConfirmCalibration(ISensor sensor, CalibrationContainer calibrationContainer)
        {
            if (CheckInstance(sensor))
            {
                CommandItem cmd = new CommandItem();
                cmd.SetFunction<int>(sensor, 0, ConfirmCalibrationInThread, calibrationContainer);
                return cmd.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.ConfirmCalibration);
            }
            return false;
        }
        /// <summary>
        /// Confirms only the first step that is not Completed, then stops. For example, with steps
        /// A Completed, B and C not, only B is confirmed and C waits for a later call. Returns true
        /// whenever the container has at least one step, even if every step was already Completed.
        /// Exceptions are shown through MesBox and yield false.
        /// </summary>
        private static bool ConfirmCalibrationInThread(CommandItem data)
        {
            try
            {
                CalibrationContainer calibrationContainer = data.Callback as CalibrationContainer;
                if (CheckInstance(data.Sensor) && calibrationContainer != null && calibrationContainer.Steps.Count() > 0)
                {
                    foreach (var item in calibrationContainer.Steps)
                    {
                        if (item.State != CalibrationState.Completed)
                        {
                            item.Confirm();
                            break;
                        }
                    }
                    return true;
                }
            }
            catch (Exception error)
            {
                MesBox.ShowUnexpected(error);
                return false;
            }
            return false;
        }
        /// <summary>
        /// Snapshot of the steps of the most recently started container; the step-changed handler
        /// matches incoming events against it by step Type.
        /// </summary>
        private static List<ICalibrationStep> _CalibrationSteps { get; set; } = new List<ICalibrationStep>();
        /// <summary>
        /// Clears the list first so steps from an earlier calibration cannot be matched. The
        /// handler is subscribed on the container each time this runs.
        /// </summary>
        private static void SetupCalibrationStepChanged(CalibrationContainer calibrationContainer)
        {
            _CalibrationSteps.Clear();
            foreach (var step in calibrationContainer.Steps)
            {
                _CalibrationSteps.Add(step);
            }
            calibrationContainer.CalibrationStepChanged += new EventHandler<CalibrationStepChangedEventArgs>(CalibrationContainer_CalibrationStepChanged);
        }
        /// <summary>
        /// Auto-confirms steps: whenever a step reports a state other than Completed, the snapshot
        /// step with the same Type is confirmed, so the run advances without user input. Find
        /// returns the first match, so with duplicate Types only the earliest is confirmed.
        /// Exceptions are discarded so they cannot propagate into the event raiser.
        /// </summary>
        private static void CalibrationContainer_CalibrationStepChanged(object sender, CalibrationStepChangedEventArgs e)
        {
            try
            {
                if (e.Step.State != CalibrationState.Completed)
                {
                    var step = _CalibrationSteps.Find(input => { return input.Type == e.Step.Type; });
                    if (step != null)
                    {
                        step.Confirm();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Unlike ConfirmCalibrationInThread, this cancels every step not yet Completed, and it
        /// runs on the caller's thread rather than through CommandItem. It targets the container of
        /// the interface's active calibration type, so it works for either calibration kind.
        /// Returns true whenever that container has at least one step; errors are shown through
        /// MesBox and return false.
        /// </summary>
        public static bool CancelCompensatorOrFieldCalibrationAutomaticCalibration(ISensor sensor)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    var ssiCalibration = sensor.GetInterface<ISsiCalibration>();
                    if (ssiCalibration != null)
                    {
                        var calibrationContainer = ssiCalibration.GetCalibration(ssiCalibration.ActiveCalibrationType);
                        if (calibrationContainer != null && calibrationContainer.Steps.Count() > 0)
                        {
                            foreach (var item in calibrationContainer.Steps)
                            {
                                if (item.State != CalibrationState.Completed)
                                {
                                    item.Cancel();
                                }
                            }
                            return true;
                        }
                    }
                }
            }
            catch (Exception error)
            {
                MesBox.ShowUnexpected(error);
                return false;
            }
            return false;
        }
        #endregion

        #region StatusLight (lamp)

        /// <summary>
        /// ディフォルト設定を起動表示する
        /// </summary>
        public static bool StartStatusLight(ISensor sensor, List<IStatusLightConfiguration> prmList)
        {
            // Queues the worker with the list as input; a null list makes the worker build default
            // configurations from the sensor instead.
            if (CheckInstance(sensor))
            {
                CommandItem cmd = new CommandItem();
                cmd.SetFunction(sensor, prmList, SetStarupStatusLightInThread);
                return cmd.SetCommand();
            }
            return false;
        }
        /// <summary>
        /// Uses the supplied configurations, or when none were given, reads one configuration per
        /// supported type and passes them through StatusLightPrmIO.SetDefaultValue before sending.
        /// Returns false in every case, including when the configuration was applied.
        /// </summary>
        private static bool SetStarupStatusLightInThread(CommandItem data)
        {
            if (data != null)
            {
                ISsiStatusLight ssiStatusLight = data.Sensor.GetInterface<ISsiStatusLight>();
                List<IStatusLightConfiguration> statusLightConfigs = data.GetInput<List<IStatusLightConfiguration>>();
                if (statusLightConfigs == null)
                {
                    statusLightConfigs = GetStatusLightConfiguration(data.Sensor);
                    statusLightConfigs = StatusLightPrmIO.SetDefaultValue(statusLightConfigs);
                }
                if (ssiStatusLight != null && statusLightConfigs != null)
                    ssiStatusLight.SetStatusLightConfiguration(statusLightConfigs);
            }
            return false;
        }

        /// <summary>
        /// 非発光
        /// </summary>
        public static bool StopStatusLight(ISensor sensor)
        {
            // Queues the worker that turns every supported light off.
            if (CheckInstance(sensor))
            {
                CommandItem cmd = new CommandItem();
                cmd.SetFunction(sensor, 1, SetStopStatusLightInThread);
                return cmd.SetCommand();
            }
            return false;
        }

        /// <summary>
        /// Builds a fresh configuration with LightState Off for each supported type and sends them
        /// all in a single SetStatusLightConfiguration call, so all lights change together. Returns
        /// false in every case.
        /// </summary>
        private static bool SetStopStatusLightInThread(CommandItem data)
        {
            if (data != null)
            {
                ISsiStatusLight ssiStatusLight = data.Sensor.GetInterface<ISsiStatusLight>();
                if (ssiStatusLight != null)
                {
                    var types = ssiStatusLight.ListSupportedStatusLightTypes();
                    List<IStatusLightConfiguration> prm = new List<IStatusLightConfiguration>();
                    foreach (var type in types)
                    {
                        var statusLightConfig = ssiStatusLight.CreateStatusLightConfiguration(type);
                        statusLightConfig.LightState = StatusLightState.Off;
                        prm.Add(statusLightConfig);
                    }
                    ssiStatusLight.SetStatusLightConfiguration(prm);
                }
            }
            return false;
        }
        /// <summary>
        /// Runs on the caller's thread with a plain null check instead of CheckInstance. Returns
        /// null when the sensor is null, the interface is missing or the type list is null.
        /// Otherwise it returns one newly created configuration per supported type, which is empty
        /// if no type is supported.
        /// </summary>
        public static List<IStatusLightConfiguration> GetStatusLightConfiguration(ISensor sensor)
        {
            List<IStatusLightConfiguration> result = null;
            if (sensor != null)
            {
                var ssiStatusLight = sensor.GetInterface<ISsiStatusLight>();
                if (ssiStatusLight != null)
                {
                    //サポートされているステータス ライトのタイプを取得
                    var types = ssiStatusLight.ListSupportedStatusLightTypes();
                    if (types != null)
                    {
                        result = new List<IStatusLightConfiguration>();
                        foreach (var type in types)
                        {
                            IStatusLightConfiguration ssiStatusLightConfig = ssiStatusLight.CreateStatusLightConfiguration(type);
                            result.Add(ssiStatusLightConfig);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// False when the sensor fails CheckInstance or lacks ISsiStatusLight; otherwise the
        /// interface's own answer for the type.
        /// </summary>
        public static bool IsSupportedStatusLightType(ISensor sensor, StatusLightType statusLightType)
        {
            if (CheckInstance(sensor))
            {
                if (sensor != null)
                {
                    var ssiStatusLight = sensor.GetInterface<ISsiStatusLight>();
                    if (ssiStatusLight != null)
                    {
                        return ssiStatusLight.IsSupported(statusLightType);
                    }
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Unlike the type check, this asks the configurations currently held by the device. It
        /// returns true if any one of them supports the state, and false when the list is null or
        /// none of them does.
        /// </summary>
        public static bool IsSupportedStatusLightState(ISensor sensor, StatusLightState statusLightState)
        {
            if (CheckInstance(sensor))
            {
                if (sensor != null)
                {
                    var ssiStatusLight = sensor.GetInterface<ISsiStatusLight>();
                    if (ssiStatusLight != null)
                    {
                        var types = ssiStatusLight.GetStatusLightConfiguration();
                        if (types != null)
                        {
                            var config = types.FirstOrDefault(x => x.IsSupported(statusLightState));
                            return config != null;
                        }
                    }
                }
                return false;
            }
            return false;
        }
        #endregion

        #region Startup
        #region Get
        /// <summary>
        /// No CheckInstance guard here. Reserved is both the default handed to GetCommand and the
        /// value the worker returns when the startup interface is missing.
        /// </summary>
        public static StartupMode GetStartupMode(ISensor sensor)
        {
            CommandItem cmd = new CommandItem();
            cmd.GetFunction(sensor, GetStartupModeInThread);
            return cmd.GetCommand<StartupMode>(StartupMode.Reserved);
        }
        private static object GetStartupModeInThread(CommandItem data)
        {
            if (data != null)
            {
                ISsiStartupConfiguration ssiStartupConfiguration = data.Sensor.GetInterface<ISsiStartupConfiguration>();
                if (ssiStartupConfiguration != null)
                {
                    return ssiStartupConfiguration.GetStartupMode();
                }
            }
            return StartupMode.Reserved;
        }
        #endregion
        #region Set
        /// <summary>
        /// Queues the worker without a CheckInstance guard.
        /// </summary>
        public static bool SetStartupMode(ISensor sensor, StartupMode startupMode)
        {
            CommandItem cmd = new CommandItem();
            cmd.SetFunction(sensor, startupMode, SetStartupModeInThread);
            return cmd.SetCommand();
        }
        /// <summary>
        /// Writes only when the mode is supported and differs from the current one, which avoids a
        /// redundant device write. Returns true whenever the interface exists, even if the mode was
        /// unsupported and nothing was written. Returns false only without data or the interface.
        /// </summary>
        private static bool SetStartupModeInThread(CommandItem data)
        {
            if (data != null)
            {
                ISsiStartupConfiguration ssiStartupConfiguration = data.Sensor.GetInterface<ISsiStartupConfiguration>();
                if (ssiStartupConfiguration != null)
                {
                    // With no stored input this yields Reserved, which then goes through the same
                    // IsSupported check.
                    var prmStartupMode = data.GetInput<StartupMode>(StartupMode.Reserved);
                    if (ssiStartupConfiguration.IsSupported(prmStartupMode))
                    {
                        var mode = ssiStartupConfiguration.GetStartupMode();
                        if (mode != prmStartupMode)
                        {
                            ssiStartupConfiguration.SetStartupMode(prmStartupMode);
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Runs directly on the caller's thread, with a null check only.
        /// </summary>
        public static bool IsSupportedStartupMode(ISensor sensor, StartupMode startupMode)
        {
            if (sensor != null)
            {
                var ssiStartupConfiguration = sensor.GetInterface<ISsiStartupConfiguration>();
                if (ssiStartupConfiguration != null)
                {
                    return ssiStartupConfiguration.IsSupported(startupMode);
                }
            }
            return false;
        }
        #endregion

        #region Fields
        private static Angle m_AngleOffset = (Angle)0d;
        private static Angle m_AngleCurrentHAAdjust = (Angle)0d;
        public static bool IsSearchFinshed { get; set; } = true;
        private static IEnumerable<TargetType> m_SupportedTargetTypes = null;
        private static bool m_TargetChangedBlock = false;
        /// <summary>
        /// One shared instance, so the remembered target type and ID persist across calls until
        /// overwritten.
        /// </summary>
        private static TargetAutoLockOffTool _TargetTools = new TargetAutoLockOffTool();
        private static MeasurementState _MeasurementState = MeasurementState.Idle;
        private static Thread m_Thread = null;
        private static bool m_ThreadStop = false;
        private static AutoResetEvent m_AutoResetEvent = null;
        private static List<ElementItem> m_Face2DrawItemListBackup = new List<ElementItem>();
        private static StreamingState _StreamingState = StreamingState.Unknown;
        #endregion

        #region Nested types
        /// <summary>
        /// Remembers a prism ID target's type and ID when a passive PrismAdvanced target replaces
        /// it, so that target can be rebuilt later. Status is true only between a
        /// CreatePrismAdvanced call with non-null input and the next CreateOriginalTarget or Clear.
        /// </summary>
        private class TargetAutoLockOffTool
        {
            public TargetType TargetType { get; private set; }
            public int TargetID { get; private set; }
            public bool Status { get; private set; }

            /// <summary>
            /// Rebuilds a target from the TargetType and TargetID stored by CreatePrismAdvanced,
            /// then sets Status false so the stored values count as consumed.
            /// </summary>
            public IPrismAdvancedTarget CreateOriginalTarget(ISsiTargets target)
            {
                IPrismIdTarget prismIdTarget = target.CreateTarget(TargetType) as IPrismIdTarget;
                IBrimeto360Target brimeto360Target = prismIdTarget as IBrimeto360Target;
                if (brimeto360Target != null)
                {
                    // Brimeto 360 targets are rebuilt with continuous ID checking. MultiTrack
                    // targets get ID checking off. Both are set to active.
                    brimeto360Target.CheckIdMode = Brimeto360CheckIdMode.Continuous;
                    brimeto360Target.WorkingMode = WorkingMode.Active;
                }
                IBrimetoMultiTrackTarget multiTrackTarget = prismIdTarget as IBrimetoMultiTrackTarget;
                if (multiTrackTarget != null)
                {
                    multiTrackTarget.CheckIdMode = BrimetoMultiTrackCheckIdMode.Off;
                    prismIdTarget.WorkingMode = WorkingMode.Active;
                }
                // The remembered ID is applied after the type-specific modes, regardless of which
                // branch ran.
                prismIdTarget.TargetId = TargetID;
                Status = false;
                return prismIdTarget;
            }

            /// <summary>
            /// Always returns a new PrismAdvanced target in Passive mode. A non-null input is
            /// remembered, with its type and ID, and Status is set true. A null input only clears
            /// Status and leaves the previously remembered type and ID in place.
            /// </summary>
            public IPrismAdvancedTarget CreatePrismAdvanced(ISsiTargets target, IPrismIdTarget input)
            {
                IPrismAdvancedTarget prismAdvancedTarget = target.CreateTarget(TargetType.PrismAdvanced) as IPrismAdvancedTarget;
                prismAdvancedTarget.WorkingMode = WorkingMode.Passive;
                if (input != null)
                {
                    TargetType = input.TargetType;
                    TargetID = input.TargetId;
                    Status = true;
                    return prismAdvancedTarget;
                }
                Status = false;
                return prismAdvancedTarget;
            }

            /// <summary>
            /// Resets only Status; TargetType and TargetID keep their last values.
            /// </summary>
            public void Clear()
            {
                Status = false;
            }
        }

        /// <summary>
        /// Holds a distance and a high-power mode as a single parameter object.
        /// </summary>
        public class GreenLaserPrmSSeries
        {
            public double Distance { get; set; }
            public GreenHighPowerLaserMode OperationMode { get; set; }
        }

        /// <summary>
        /// Holds a flash flag and a laser pointer mode as a single parameter object.
        /// </summary>
        public class GreenLaserPrmSXSeries
        {
            public bool FlashMode { get; set; }
            public LaserPointerOperationMode OperationMode { get; set; }
        }

        /// <summary>
        /// Read-only wrapper around a display element; this is the item type of the
        /// m_Face2DrawItemListBackup list.
        /// </summary>
        private class ElementItem
        {
            private readonly IDisplayElement _element;
            public ElementItem(IDisplayElement element)
            {
                _element = element;
            }
            public IDisplayElement Element
            {
                get { return _element; }
            }
        }

        /// <summary>
        /// Adapts IButtonListener's three callbacks to one delegate by tagging each call with its
        /// ButtonClickedEventType. A null delegate turns all three into no-ops.
        /// </summary>
        private class ButtonListener : IButtonListener
        {
            private Action<ButtonClickedEventType, ButtonType> _CallBackFunction;
            public ButtonListener(Action<ButtonClickedEventType, ButtonType> callback)
            {
                _CallBackFunction = callback;
            }
            public void OnButtonDown(ButtonType type)
            {
                _CallBackFunction?.Invoke(ButtonClickedEventType.Down, type);
            }
            public void OnButtonLongPressed(ButtonType type)
            {
                _CallBackFunction?.Invoke(ButtonClickedEventType.LongPressed, type);
            }
            public void OnButtonUp(ButtonType type)
            {
                _CallBackFunction?.Invoke(ButtonClickedEventType.Up, type);
            }
        }

        public class IdleData
        {
            public Angle Trunnion { get; private set; }
            public Angle Sighting { get; private set; }
            public LevelTilt Tilt { get; private set; }
            public TiltState State { get; set; }
            public FieldCalibrationStatus FieldCalibrationStatus { get; private set; }

            /// <summary>
            /// Copies all five values, including State, which is the only property with a public
            /// setter.
            /// </summary>
            public void Copy(IdleData input)
            {
                Tilt = input.Tilt;
                Trunnion = input.Trunnion;
                Sighting = input.Sighting;
                State = input.State;
                FieldCalibrationStatus = input.FieldCalibrationStatus;
            }

            /// <summary>
            /// A null observation yields a Tilt marked Invalid, with both axes set to
            /// Distance.DataEmpty. State comes from the separate tilt argument, independent of
            /// Tilt's own state. Trunnion and sighting are stored as given rather than taken from
            /// the observation.
            /// </summary>
            public void SetTilt(ITiltObservation input, TiltState tilt, Angle trunnion, Angle sighting)
            {
                if (input != null)
                {
                    Tilt = new LevelTilt(input.State, input.Trunnion, input.Sighting);
                }
                else
                {
                    Tilt = new LevelTilt(TiltState.Invalid, (double)Distance.DataEmpty, (double)Distance.DataEmpty);
                }
                State = tilt;
                Trunnion = trunnion;
                Sighting = sighting;
            }

            public void SetFieldCalibration(FieldCalibrationStatus fieldCalibrationStatus)
            {
                FieldCalibrationStatus = fieldCalibrationStatus;
            }
        }

        /// <summary>
        /// Pairs a channel with an indoor-only flag; both values are fixed at construction.
        /// </summary>
        private class WiFiParameter
        {
            public WiFiParameter(Channel channel, bool indoorOnly)
            {
                Channel = channel;
                IsIndoorOnly = indoorOnly;
            }
            public Channel Channel { get; private set; }
            public bool IsIndoorOnly { get; private set; }
        }
        #endregion
    }
}
