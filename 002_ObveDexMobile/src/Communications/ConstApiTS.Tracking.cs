/*
 * Wraps a sensor's SSI interfaces for target selection, subscriptions, target-aiming parameters,
 * tracking and distance measurement behind static helpers that report success as a bool or a
 * sentinel value. Some helpers call the sensor directly after CheckInstance accepts it. Others
 * pack the sensor and an argument into a CommandItem together with an …InThread delegate; that
 * delegate reads them back through data.Sensor and GetInput and calls a …Main method that does the
 * device work. Begin/End pairs finish through completion callbacks that build End-attribute
 * commands from the static Sensor. The shared statics _isEnd, _result and _MeasurementState link
 * the stop and cancel paths.
 */
using Newtonsoft.Json.Linq;

using ObveDex.Mobile.Common;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Brimeto.Ssi.Interfaces.Subscriptions;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.TargetAiming;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;

namespace ObveDex.Mobile.Communications
{
    public partial class ConstApiTS : BaseConstApi
    {
        #region グリーンレーザーポインタ状態取得
        /// <summary>
        /// Returns true only when a green high-power laser target object exists and its LaserMode
        /// is nonzero. A missing targets object, a current target of another type (the as-cast
        /// gives null) or LaserMode 0 all give false.
        /// </summary>
        public static bool GetLaserPointerGreenSSeriesState(Brimeto.Ssi.ISensor sensor)
        {
            ISsiTargets targets = GetGreenHighPowerLaserTarget(sensor);
            if (targets != null)
            {
                IGreenHighPowerLaserTarget target = targets.GetTarget() as IGreenHighPowerLaserTarget;
                if (target != null)
                {
                    if (target.LaserMode != 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region サブスクリプション情報取得
        //サブスクリプションがサポートされているかをチェック
        public static bool IsSupportedSubscriptions(Brimeto.Ssi.ISensor sensor)
        {
            // True as soon as the sensor exposes ISsiSubscriptions. It does not check whether any
            // subscription type is actually listed, so GetSubscriptions can still return an empty
            // list afterwards.
            if (CheckInstance(sensor))
            {
                ISsiSubscriptions subscriptions = sensor.GetInterface<ISsiSubscriptions>();
                if (subscriptions != null)
                {
                    return true;
                }
            }
            return false;
        }

        //サブスクリプションのリストを取得
        public static List<ISubscription> GetSubscriptions(Brimeto.Ssi.ISensor sensor)
        {
            // Returns null, not an empty list, when the sensor is rejected, the interface is
            // missing or the type list is null. An empty type list gives an empty list. Each
            // listed type adds one entry in enumeration order, and the entry is added even if
            // GetSubscription returns null for it.
            if (CheckInstance(sensor))
            {
                List<ISubscription> subScriptions = new List<ISubscription>();
                ISsiSubscriptions subscriptions = sensor.GetInterface<ISsiSubscriptions>();
                if (subscriptions != null)
                {
                    IEnumerable<SubscriptionType> typeList = subscriptions.ListSupportedSubscriptionTypes();
                    if (typeList != null)
                    {
                        foreach (SubscriptionType type in typeList)
                        {
                            ISubscription subScription = subscriptions.GetSubscription(type);
                            subScriptions.Add(subScription);
                        }
                        return subScriptions;
                    }
                }
            }
            return null;
        }
        #endregion

        #region WeakSignal設定
        /// <summary>
        /// WeakSignal設定
        /// </summary>
        public static bool GetWeakSignalModeEnabled(Brimeto.Ssi.ISensor sensor, ref bool enabled)
        {
            // The value comes back through the ref parameter. When false is returned, enabled is
            // left as the caller set it, so callers must check the return value before trusting
            // it. Only a DirectReflexAdvanced target carries the weak-signal flag; any other
            // current target type gives false.
            if (CheckInstance(sensor))
            {
                ISsiTargets targets = GetISsiTargets(sensor);
                if (targets != null)
                {
                    ITarget target = targets.GetTarget();
                    if (target != null && target.TargetType == TargetType.DirectReflexAdvanced)
                    {
                        // The TargetType comparison on the previous condition is what this direct
                        // cast relies on.
                        IDirectReflexAdvancedTarget directTarget = (IDirectReflexAdvancedTarget)target;
                        enabled = directTarget.UseWeakSignal;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Mirrors GetWeakSignalModeEnabled. It returns false without writing anything unless the
        /// current target is DirectReflexAdvanced.
        /// </summary>
        public static bool SetWeakSignalModeEnabled(Brimeto.Ssi.ISensor sensor, bool enabled)
        {
            if (CheckInstance(sensor))
            {
                ISsiTargets targets = GetISsiTargets(sensor);
                if (targets != null)
                {
                    ITarget target = targets.GetTarget();
                    if (target != null && target.TargetType == TargetType.DirectReflexAdvanced)
                    {
                        IDirectReflexAdvancedTarget directTarget = (IDirectReflexAdvancedTarget)target;
                        // The flag is written straight onto the object returned by GetTarget; this
                        // method makes no separate SetTarget call.
                        directTarget.UseWeakSignal = enabled;
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region ターゲットID取得
        /// <summary>
        /// Reads the target from the parameterless GetTarget. Returns its TargetId only when
        /// IsUseTargetID accepts the target's type; otherwise, or when there is no target, it
        /// returns -1.
        /// </summary>
        public static int GetTargetID(Brimeto.Ssi.ISensor sensor)
        {
            ITarget target = GetTarget();
            if (target != null)
            {
                if (IsUseTargetID(target.TargetType))
                {
                    IPrismIdTarget idTarget = (IPrismIdTarget)target;
                    return idTarget.TargetId;
                }
            }
            return -1;
        }
        #endregion

        #region ターゲットID設定とオートビック設定
        /// <summary>
        /// The prism mode is converted to a TargetType before the switch, then the working mode and
        /// update path are chosen per mode. Lighthouse, Oscar, prism, 360-degree, cat-eye 360 and
        /// foil-sticker modes use the general path with precise-position mode. IM_SPLIT uses the
        /// 360-target path with precise position and CheckIdMode Both. IM_SIMPLE_ID and
        /// IM_SIMPLE_ID_MEASURE use auto-lock mode with Aiming and Measurement checks respectively.
        /// Any other mode returns false without further sensor calls.
        /// </summary>
        public static bool SetTaregeIDandAutoLock(Brimeto.Ssi.ISensor sensor, int targetID, PRISM_MODE prismMode)
        {
            TargetType tpType = ConvertPismModeToTargetType(sensor, prismMode);

            switch (prismMode)
            {
                case PRISM_MODE.IM_LIGHTHOUSE:
                    {
                        return SetTaregeIDandAutoLock(sensor, targetID, tpType, WorkingMode.InverseWithPrecisePositionMode);
                    }
                case PRISM_MODE.IM_OSCAR:
                    {
                        return SetTaregeIDandAutoLock(sensor, targetID, tpType, WorkingMode.InverseWithPrecisePositionMode);
                    }
                case PRISM_MODE.IM_PRISM:
                    {
                        return SetTaregeIDandAutoLock(sensor, targetID, tpType, WorkingMode.InverseWithPrecisePositionMode);
                    }
                case PRISM_MODE.IM_360DEGREE:
                    {
                        return SetTaregeIDandAutoLock(sensor, targetID, tpType, WorkingMode.InverseWithPrecisePositionMode);
                    }
                case PRISM_MODE.IM_CATEYE360DEGREE:
                    {
                        return SetTaregeIDandAutoLock(sensor, targetID, tpType, WorkingMode.InverseWithPrecisePositionMode);
                    }
                case PRISM_MODE.IM_REFLECTIVEFOILSTICKER:
                    {
                        return SetTaregeIDandAutoLock(sensor, targetID, tpType, WorkingMode.InverseWithPrecisePositionMode);
                    }
                case PRISM_MODE.IM_SPLIT:
                    {
                        return SetTaregeIDandAutoLockOnly360Target(sensor, targetID, tpType, WorkingMode.InverseWithPrecisePositionMode, Brimeto360CheckIdMode.Both);
                    }
                case PRISM_MODE.IM_SIMPLE_ID:
                    {
                        return SetTaregeIDandAutoLockOnly360Target(sensor, targetID, tpType, WorkingMode.InverseWithAutoLockMode, Brimeto360CheckIdMode.Aiming);
                    }
                case PRISM_MODE.IM_SIMPLE_ID_MEASURE:
                    {
                        return SetTaregeIDandAutoLockOnly360Target(sensor, targetID, tpType, WorkingMode.InverseWithAutoLockMode, Brimeto360CheckIdMode.Measurement);
                    }
                default: return false;
            }
        }
        /// <summary>
        /// オートビック+ターゲットID設定
        /// </summary>
        /// <returns>true:成功 false:失敗</returns>
        private static bool SetTaregeIDandAutoLock(Brimeto.Ssi.ISensor sensor, int targetID, TargetType prismType, WorkingMode workingMode)
        {
            // Creates a target of the requested type and compares its TargetId and WorkingMode
            // with the wanted values. SetTarget is called only if either differs, and true is
            // returned in both cases. For example, asking for ID 3 in precise-position mode when
            // the created target already has both makes no device write but still returns true.
            // False means the sensor was rejected, no targets interface exists, or the type does
            // not use IDs.
            if (CheckInstance(sensor))
            {
                ISsiTargets targets = GetISsiTargets(sensor);
                if (targets != null)
                {
                    if (IsUseTargetID(prismType))
                    {
                        // If the created object does not implement IPrismIdTarget, this cast
                        // throws, and nothing in this method catches it.
                        IPrismIdTarget target = (IPrismIdTarget)targets.CreateTarget(prismType);
                        bool targetChange = false;
                        if (target.TargetId != targetID)
                        {
                            targetChange = true;
                        }
                        if (target.WorkingMode != workingMode)
                        {
                            targetChange = true;
                        }

                        if (targetChange)
                        {
                            // Both fields are written together even when only one of them
                            // differed, so the target sent always holds the full requested pair.
                            target.TargetId = targetID;
                            target.WorkingMode = workingMode;
                            SetTarget(sensor, target);
                        }

                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Same compare-then-set logic as the general overload, with CheckIdMode as a third
        /// compared field. For example, IM_SIMPLE_ID with a matching ID and auto-lock mode but a
        /// current CheckIdMode of Both still flags a change, and all three fields are rewritten
        /// before SetTarget.
        /// </summary>
        private static bool SetTaregeIDandAutoLockOnly360Target(Brimeto.Ssi.ISensor sensor, int targetID, TargetType prismType, WorkingMode workingMode, Brimeto360CheckIdMode checkIDMode)
        {
            if (CheckInstance(sensor))
            {
                ISsiTargets targets = GetISsiTargets(sensor);
                if (targets != null)
                {
                    if (IsUseTargetID(prismType))
                    {
                        // Here the created target must be a Brimeto 360 target, because only that
                        // type carries CheckIdMode.
                        IBrimeto360Target target = (IBrimeto360Target)targets.CreateTarget(prismType);
                        bool targetChange = false;
                        if (target.TargetId != targetID)
                        {
                            targetChange = true;
                        }
                        if (target.WorkingMode != workingMode)
                        {
                            targetChange = true;
                        }
                        if (target.CheckIdMode != checkIDMode)
                        {
                            targetChange = true;
                        }

                        if (targetChange)
                        {
                            target.TargetId = targetID;
                            target.WorkingMode = workingMode;
                            target.CheckIdMode = checkIDMode;
                            SetTarget(sensor, target);
                        }

                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region ターゲットのタイプ取得
        /// <summary>
        /// サポートされているターゲットか
        /// </summary>
        public static bool IsSupportedTarget(Brimeto.Ssi.ISensor sensor, TargetType targetType)
        {
            // Forwards to targets.IsSupported. A false result can mean either an unsupported type,
            // or a sensor that was rejected or offers no targets interface.
            if (CheckInstance(sensor))
            {
                ISsiTargets targets = GetISsiTargets(sensor);
                if (targets != null)
                {
                    return targets.IsSupported(targetType);
                }
            }
            return false;
        }
        #endregion

        #region ロスト中の位置固定時間を取得
        /// <summary>
        /// ロスト中の位置固定時間を取得
        /// </summary>
        public static double GetLostTargetFollowTime(Brimeto.Ssi.ISensor sensor)
        {
            // The read goes through a CommandItem whose delegate returns a boxed double or null.
            // GetCommand is given double.NaN, the same value GetLostTargetFollowTimeMain returns
            // on any failure, so callers test the result with double.IsNaN.
            CommandItem commandItem = new CommandItem();
            commandItem.GetFunction(sensor, GetLostTargetFollowTimeInThread);
            return commandItem.GetCommand(double.NaN);
        }
        private static object GetLostTargetFollowTimeInThread(CommandItem data)
        {
            if (data != null)
            {
                // The double is boxed because the delegate signature returns object; a null data
                // item yields null instead.
                return GetLostTargetFollowTimeMain(data.Sensor);
            }
            return null;
        }
        private static double GetLostTargetFollowTimeMain(Brimeto.Ssi.ISensor sensor)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    ISsiTargetAiming targetAiming = sensor.GetInterface<ISsiTargetAiming>();
                    if (targetAiming != null)
                    {
                        // The supported-parameter list is checked first, so the parameter is only
                        // requested from sensors that advertise LostTargetFollowTime.
                        if (
                        targetAiming
                            .ListSupportedParameterTypes()
                            .ToList()
                            .Any(p => p == TargetAimingParameterType.LostTargetFollowTime))
                        {
                            ITargetAimingParameterLostTargetFollowTime param = targetAiming.GetTargetAimingParameter(TargetAimingParameterType.LostTargetFollowTime) as ITargetAimingParameterLostTargetFollowTime;
                            // If the as-cast yields null, reading the property throws
                            // NullReferenceException. The catch below handles it and the method
                            // returns NaN.
                            return param.LostTargetFollowTime;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the SSI calls is shown to the user and turned into the NaN
                // result instead of propagating to the caller.
                MesBox.ShowUnexpected(ex);
            }
            return double.NaN;
        }
        #endregion

        #region ロスト中の位置固定時間を設定
        /// <summary>
        /// ロスト中の位置固定時間を設定、設定範囲チェック機能付き
        /// </summary>
        public static bool SetLostTargetFollowTime(Brimeto.Ssi.ISensor sensor, double input)
        {
            // The value goes to SetLostTargetFollowTimeInThread through the command item. The bool
            // that comes back is whatever SetCommand reports.
            CommandItem commandItem = new CommandItem();
            commandItem.SetFunction(sensor, input, SetLostTargetFollowTimeInThread);
            return commandItem.SetCommand();
        }
        private static bool SetLostTargetFollowTimeInThread(CommandItem data)
        {
            if (data != null)
            {
                double input = data.GetInput(double.NaN);
                return SetLostTargetFollowTimeMain(data.Sensor, input);
            }
            return false;
        }
        /// <summary>
        /// ロスト中の位置固定時間
        /// </summary>
        /// <param name="input">固定時間(秒)</param>
        /// <returns>true:成功</returns>
        private static bool SetLostTargetFollowTimeMain(Brimeto.Ssi.ISensor sensor, double input)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    ISsiTargetAiming targetAiming = sensor.GetInterface<ISsiTargetAiming>();
                    if (targetAiming != null)
                    {
                        if (
                            targetAiming
                                .ListSupportedParameterTypes()
                                .ToList()
                                .Any(p => p == TargetAimingParameterType.LostTargetFollowTime))
                        {
                            // A fresh parameter object is created so the sensor's own minimum and
                            // maximum can be read from it before the new value is set.
                            ITargetAimingParameter param = targetAiming.CreateParameter(TargetAimingParameterType.LostTargetFollowTime);
                            ITargetAimingParameterLostTargetFollowTime param2 = param as ITargetAimingParameterLostTargetFollowTime;
                            if (param2 != null)
                            {
                                // The bounds are inclusive. With limits of 0 and 60, an input of
                                // 60 is accepted, while 60.5 or -1 returns false and nothing is
                                // sent to the sensor.
                                if (input < param2.LostTargetFollowTimeMinimum || input > param2.LostTargetFollowTimeMaximum)
                                {
                                    return false;
                                }
                                param2.LostTargetFollowTime = input;
                                // param and param2 are the same object, so the value assigned
                                // through param2 is what gets sent.
                                targetAiming.SetTargetAimingParameter(param);
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }
        #endregion

        #region トラッキング開始
        /// <summary>
        /// トラッキング開始
        /// </summary>
        public static bool BeginStartTracking(Brimeto.Ssi.ISensor sensor, EventHandler<TrackingObservationsEventArgs> MeasureCompleted_Tracking)
        {
            // This overload passes waitOne false to the three-argument overload.
            return BeginStartTracking(sensor, MeasureCompleted_Tracking, false);
        }
        /// <summary>
        /// トラッキング開始
        /// </summary>
        public static bool BeginStartTracking(Brimeto.Ssi.ISensor sensor, EventHandler<TrackingObservationsEventArgs> MeasureCompleted_Tracking, bool waitOne)
        {
            // Uses Attribute.Normal and ID.None and forwards waitOne. The delegate is
            // StartTrackingInThread, which uses the synchronous StartTracking, not the Begin/End
            // pair.
            CommandItem commandItem = new CommandItem();
            commandItem.SetFunction(sensor, MeasureCompleted_Tracking, StartTrackingInThread);
            return commandItem.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.None, waitOne);
        }
        /// <summary>
        /// トラッキング開始
        /// </summary>
        private static bool StartTrackingInThread(CommandItem data)
        {
            if (data != null)
            {
                var input = data.GetInput<EventHandler<TrackingObservationsEventArgs>>();
                return StartTrackingMain(data.Sensor, input);
            }
            return false;
        }
        /// <summary>
        /// トラッキング開始
        /// </summary>
        private static bool StartTrackingMain(Brimeto.Ssi.ISensor sensor, EventHandler<TrackingObservationsEventArgs> handler)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    ISsiTracking tracking = GetISsiTracking(sensor);
                    if (tracking != null)
                    {
                        if (handler != null)
                        {
                            // The handler is attached before tracking starts, so the first
                            // observations reach it. It is attached on every call, even if
                            // tracking is already running, so starting twice with the same handler
                            // subscribes it twice and each StopTrackingMain call removes one copy.
                            tracking.NewTrackingObservations += handler;
                        }

                        // StartTracking is called only from the Stopped state. In any other state
                        // the handler is still attached and true is returned without a restart.
                        if (tracking.TrackingState == TrackingState.Stopped)
                        {
                            tracking.StartTracking();
                        }
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // An exception is shown to the user and reported as false, the same result as a
                // rejected sensor.
                MesBox.ShowUnexpected(e);
                return false;
            }
            return false;
        }
        /// <summary>
        /// Asynchronous start variant. It attaches the handler and issues BeginStartTracking with
        /// OnBeginStartTrackingCompleted as the callback. True here means only that the request was
        /// issued, not that tracking is running.
        /// </summary>
        private static bool BeginStartTrackingInThread(CommandItem data)
        {
            if (data != null)
            {
                ISsiTracking tracking = GetISsiTracking(data.Sensor);
                var input = data.GetInput<EventHandler<TrackingObservationsEventArgs>>();
                if (tracking != null)
                {
                    if (input != null)
                    {
                        tracking.NewTrackingObservations += input;
                    }
                    tracking.BeginStartTracking(new AsyncCallback(OnBeginStartTrackingCompleted));
                    return true;
                }
            }
            return false;
        }
        private static void OnBeginStartTrackingCompleted(IAsyncResult ar)
        {
            // The completion callback uses the static Sensor, not the sensor given to the start
            // call. It submits an End-attribute command tagged TrackingStart whose delegate calls
            // EndStartTracking with this IAsyncResult.
            CommandItem commandItem = new CommandItem();
            commandItem.SetFunction(Sensor, ar, EndStartTrackingInThread);
            commandItem.SetCommand(CommandItem.Attribute.End, CommandItem.ID.TrackingStart);
        }
        private static bool EndStartTrackingInThread(CommandItem data)
        {
            if (data != null)
            {
                var input = data.GetInput<IAsyncResult>();
                return EndStartTrackingMain(data.Sensor, input);
            }
            return false;
        }
        private static bool EndStartTrackingMain(Brimeto.Ssi.ISensor sensor, IAsyncResult ar)
        {
            ISsiTracking tracking = GetISsiTracking(sensor);
            if (tracking != null)
            {
                // EndStartTracking completes the Begin call; any exception it raises is not caught
                // in this method.
                tracking.EndStartTracking(ar);
                return true;
            }
            return false;
        }
        #endregion

        #region トラッキング停止
        /// <summary>
        /// トラッキング停止 (no handler is detached)
        /// </summary>
        public static bool BeginStopTracking(Brimeto.Ssi.ISensor sensor)
        {
            // Passes a null handler, so StopTrackingMain detaches nothing and only stops tracking.
            return BeginStopTracking(sensor, null);
        }
        /// <summary>
        /// トラッキング停止
        /// </summary>
        public static bool BeginStopTracking(Brimeto.Ssi.ISensor sensor, EventHandler<TrackingObservationsEventArgs> MeasureCompleted_Tracking)
        {
            // waitOne defaults to true here, unlike the start overload, which defaults to false.
            return BeginStopTracking(sensor, MeasureCompleted_Tracking, true);
        }
        public static bool BeginStopTracking(Brimeto.Ssi.ISensor sensor, EventHandler<TrackingObservationsEventArgs> MeasureCompleted_Tracking, bool waitOne)
        {
            CommandItem commandItem = new CommandItem();
            commandItem.SetFunction(sensor, MeasureCompleted_Tracking, StopTrackingInThread);
            // The stop command is submitted with a 6000 ms timeout, passed by name.
            return commandItem.SetCommand(timeout: 6000, waitOne: waitOne);
        }
        /// <summary>
        /// Async stop that reports the worker's actual outcome. SetCommand only reports submission,
        /// so the method then polls the shared _isEnd flag for the result StopTrackingMain
        /// produced.
        /// </summary>
        public static async Task<bool> StopTracking(Brimeto.Ssi.ISensor sensor, EventHandler<TrackingObservationsEventArgs> MeasureCompleted_Tracking, bool waitOne)
        {
            CommandItem commandItem = new CommandItem();
            commandItem.SetFunction(sensor, MeasureCompleted_Tracking, StopTrackingInSyncThread);
            // The flag is cleared before submission so that a true value left by an earlier stop
            // is not taken as this call's completion.
            _isEnd = false;
            if (commandItem.SetCommand(timeout: 6000, waitOne: waitOne))
            {
                // Poll every 50 ms until StopTrackingInSyncThread sets _isEnd, giving up after the
                // 6000 ms command timeout. The returned value is the shared _result written by that worker.
                DateTime waitStart = DateTime.Now;
                while (true)
                {
                    if (_isEnd)
                    {
                        break;
                    }
                    if ((DateTime.Now - waitStart).TotalMilliseconds > 6000)
                    {
                        return false;
                    }

                    // Sleeping inside Task.Run keeps the awaiting caller's thread free while
                    // polling.
                    await Task.Run(() =>
                    {
                        System.Threading.Thread.Sleep(50);
                    });
                }
                // Reached only after _isEnd became true. A timeout returns false instead, whatever
                // _result holds.
                return _result;
            }
            return false;

        }
        /// <summary>
        /// トラッキング停止
        /// </summary>
        private static bool StopTrackingInThread(CommandItem data)
        {
            if (data != null)
            {
                var input = data.GetInput<EventHandler<TrackingObservationsEventArgs>>();
                return StopTrackingMain(data.Sensor, input);
            }
            return false;
        }

        /// <summary>
        /// Resets both shared values under _syncObject, stores StopTrackingMain's outcome in
        /// _result, and only then sets _isEnd. A poller that sees _isEnd true therefore finds
        /// _result already written.
        /// </summary>
        private static bool StopTrackingInSyncThread(CommandItem data)
        {
            lock (_syncObject)
            {
                _isEnd = false;
                _result = false;
                if (data != null)
                {
                    var input = data.GetInput<EventHandler<TrackingObservationsEventArgs>>();
                    _result = StopTrackingMain(data.Sensor, input);
                }
                _isEnd = true;
            }
            return _result;
        }
        /// <summary>
        /// トラッキングを停止する
        /// </summary>
        private static bool StopTrackingMain(Brimeto.Ssi.ISensor sensor, EventHandler<TrackingObservationsEventArgs> handler)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    ISsiTracking tracking = GetISsiTracking(sensor);
                    if (tracking != null)
                    {
                        if (handler != null)
                        {
                            // Removing a handler that was never attached leaves the event
                            // unchanged, so passing an unrelated handler is harmless.
                            tracking.NewTrackingObservations -= handler;
                        }

                        // StopTracking is called only in the Normal or Occult state. In any other
                        // state, true is returned without a device call.
                        if (tracking.TrackingState == TrackingState.Normal || tracking.TrackingState == TrackingState.Occult)
                        {
                            tracking.StopTracking();
                        }
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
                return false;
            }
            return false;
        }
        /// <summary>
        /// Asynchronous stop variant, mirroring BeginStartTrackingInThread. It detaches the
        /// handler, then issues BeginStopTracking with OnBeginStopTrackingCompleted as the
        /// callback.
        /// </summary>
        private static bool BeginStopTrackingInThread(CommandItem data)
        {
            if (data != null)
            {
                ISsiTracking tracking = GetISsiTracking(data.Sensor);
                var input = data.GetInput<EventHandler<TrackingObservationsEventArgs>>();
                if (tracking != null)
                {
                    if (input != null)
                    {
                        tracking.NewTrackingObservations -= input;
                    }
                    tracking.BeginStopTracking(new AsyncCallback(OnBeginStopTrackingCompleted));
                    return true;
                }
            }
            return false;
        }
        private static void OnBeginStopTrackingCompleted(IAsyncResult ar)
        {
            // Like the start callback, this uses the static Sensor and submits an End-attribute
            // command, here tagged TrackingStop.
            CommandItem commandItem = new CommandItem();
            commandItem.SetFunction(Sensor, ar, EndStopTrackingInThread);
            commandItem.SetCommand(CommandItem.Attribute.End, CommandItem.ID.TrackingStop);
        }
        private static bool EndStopTrackingInThread(CommandItem data)
        {
            if (data != null)
            {
                var input = data.GetInput<IAsyncResult>();
                return EndStopTrackingMain(data.Sensor, input);
            }
            return false;
        }
        private static bool EndStopTrackingMain(Brimeto.Ssi.ISensor sensor, IAsyncResult ar)
        {
            ISsiTracking tracking = GetISsiTracking(sensor);
            if (tracking != null)
            {
                tracking.EndStopTracking(ar);
                return true;
            }
            return false;
        }
        #endregion

        #region トラッキングのGetFunction
        /// <summary>
        /// ISsiTrackingの取得
        /// </summary>
        private static ISsiTracking GetISsiTracking(Brimeto.Ssi.ISensor sensor)
        {
            // Returns null when CheckInstance rejects the sensor. Every caller treats a null
            // result as failure.
            if (CheckInstance(sensor))
            {
                return sensor.GetInterface<ISsiTracking>();
            }
            return null;
        }
        #endregion

        #region 測定
        /// <summary>
        /// 測定開始
        /// </summary>
        public static bool BeginMeasure(Brimeto.Ssi.ISensor sensor, AsyncCallback MeasureCompleted)
        {
            // OCTK AFと距離測定を同時に実行するとエラーるので測定開始直前までAFが完了するまで待つ
            for (int i = 0; i < 50; i++)
            {
                // Polls up to 50 times at 200 ms, about 10 s in total, then continues to the
                // measurement even if autofocus never reports finished. The calling thread is
                // blocked during this wait.
                if (SensorDataTS.m_AutoFocusFinished)
                {
                    break;
                }
                else
                {
                    System.Threading.Thread.Sleep(200);
                }
            }
            CommandItem commandItem = new CommandItem();
            commandItem.SetFunction(sensor, MeasureCompleted, BeginStartMeasureInThread);
            // Tagged MeasureStart; the delegate receives the AsyncCallback as its input.
            return commandItem.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.MeasureStart);
        }
        /// <summary>
        /// 測定開始
        /// </summary>
        private static bool BeginStartMeasureInThread(CommandItem data)
        {
            if (data != null)
            {
                ISsiTracking tracking = GetISsiTracking(data.Sensor);
                if (tracking != null)
                {
                    // Any tracking state other than Stopped is ended first. The null handler means
                    // no observation subscriber is detached.
                    if (tracking.TrackingState != TrackingState.Stopped)
                    {
                        StopTrackingMain(data.Sensor, null); //ダブルスタート回避
                    }
                }

                ISsiMeasurement measurement = GetISsiMeasurement(data.Sensor);
                var input = data.GetInput<AsyncCallback>();
                // Without a callback nothing is measured and false is returned, although tracking
                // may already have been stopped above.
                if (measurement != null && input != null)
                {
                    List<IMeasurementParameter> parameters = new List<IMeasurementParameter>();
                    // Requests a plain distance measurement with an empty parameter list.
                    MeasurementSettings mSettings = new MeasurementSettings(MeasurementType.Distance, parameters);
                    measurement.BeginMeasure(mSettings, input);
                    // The state handler is added on every successful measure start. Repeated
                    // measures subscribe it repeatedly, and each RemoveMeasuremntStateChanged call
                    // removes one copy. _MeasurementState is then set to Running for the cancel
                    // methods to read.
                    measurement.MeasurementStateChanged += Instance_MeasurementStateChanged;
                    _MeasurementState = MeasurementState.Running;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stores each reported state in the shared _MeasurementState. The cancel methods poll this
        /// field to see when a cancel has taken effect.
        /// </summary>
        private static void Instance_MeasurementStateChanged(object sender, MeasurementStateChangedEventArgs e)
        {
            _MeasurementState = e.MeasurementState;
        }

        public static void RemoveMeasuremntStateChanged(Brimeto.Ssi.ISensor sensor)
        {
            ISsiMeasurement measurement = GetISsiMeasurement(sensor);
            if (measurement != null)
            {
                measurement.MeasurementStateChanged -= Instance_MeasurementStateChanged;
            }
        }
        #endregion

        #region 測定キャンセル
        /// <summary>
        /// 測定キャンセル
        /// </summary>
        public static bool BeginCancelMeasure(Brimeto.Ssi.ISensor sensor)
        {
            // Builds a one-item command list tagged MeasureCancel and submits it with a 5000 ms
            // timeout. The false input is not read by CancelMeasureInThread.
            List<CommandItem> commandItems = new List<CommandItem>();

            CommandItem commandItem0 = new CommandItem();
            commandItem0.SetFunction(sensor, false, CancelMeasureInThread);
            commandItem0.CommandAttribute = CommandItem.Attribute.Normal;
            commandItem0.CommandID = CommandItem.ID.MeasureCancel;
            commandItems.Add(commandItem0);
            return commandItem0.SetCommand(commandItems, 5000);
        }
        private static bool CancelMeasureInThread(CommandItem data)
        {
            if (data != null)
            {
                return CancelMeasureMain(data.Sensor);
            }
            return false;
        }
        private static bool CancelMeasureMain(Brimeto.Ssi.ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                ISsiMeasurement measurement = GetISsiMeasurement(sensor);
                if (measurement != null)
                {
                    // CancelMeasure is sent only when the last known state is Running; otherwise
                    // the method returns true at once.
                    if (_MeasurementState == MeasurementState.Running)
                    {
                        measurement.CancelMeasure();
                        // Waits up to 10 × 200 ms, about 2 s, for the state event to report
                        // Cancelled. It returns true whether or not Cancelled arrives in that
                        // time.
                        for (int i = 0; i < 10; i++)
                        {
                            if (_MeasurementState == MeasurementState.Cancelled)
                            {
                                return true;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(200);
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Waits without issuing a cancel, polling up to 50 × 200 ms, about 10 s, for Cancelled. It
        /// returns true whenever the sensor passes CheckInstance, even on timeout or with no
        /// measurement interface. False means only a null item or a rejected sensor.
        /// </summary>
        private static bool CancelMeasureWaitInThread(CommandItem data)
        {
            if (data != null)
            {
                Brimeto.Ssi.ISensor sensor = data.Sensor;
                if (CheckInstance(sensor))
                {
                    ISsiMeasurement measurement = GetISsiMeasurement(sensor);
                    if (measurement != null)
                    {
                        for (int i = 0; i < 50; i++)
                        {
                            if (_MeasurementState == MeasurementState.Cancelled)
                            {
                                return true;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(200);
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Asynchronous cancel. It issues BeginCancelMeasure with OnCancelMeasureCompleted as the
        /// callback, and true means only that the request was issued.
        /// </summary>
        private static bool BeginCancelMeasureInThread(CommandItem data)
        {
            if (data != null)
            {
                ISsiMeasurement measurement = GetISsiMeasurement(data.Sensor);
                if (measurement != null)
                {
                    measurement.BeginCancelMeasure(new AsyncCallback(OnCancelMeasureCompleted));
                    return true;
                }
            }
            return false;
        }
        private static void OnCancelMeasureCompleted(IAsyncResult ar)
        {
            // Submits an End-attribute command with the same MeasureCancel ID as
            // BeginCancelMeasure's Normal command; the attribute tells the two apart. Like the
            // other callbacks, it uses the static Sensor.
            CommandItem commandItem = new CommandItem();
            commandItem.SetFunction(Sensor, ar, EndCancelMeasureInThread);
            commandItem.SetCommand(CommandItem.Attribute.End, CommandItem.ID.MeasureCancel);
        }
        private static bool EndCancelMeasureInThread(CommandItem data)
        {
            if (data != null)
            {
                // The IAsyncResult from the completion callback is handed to EndCancelMeasureMain
                // together with the item's sensor.
                var input = data.GetInput<IAsyncResult>();
                return EndCancelMeasureMain(data.Sensor, input);
            }
            return false;
        }
        #endregion
    }
}
