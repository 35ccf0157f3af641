/*
 * Reads and changes the total station's active target (its type, autolock working mode, laser
 * pointer and green laser), and completes asynchronous searches and target changes. Most setters
 * get the instrument's ISsiTargets, build a fresh target with CreateTarget, set its properties and
 * hand it to SetTarget, which stops tracking around the change, restarts it afterwards, and skips
 * the change while a measurement runs. Work is wrapped in CommandItem objects that pair the sensor
 * and input with a worker method, then submitted through SetCommand or GetCommand. Shared static
 * state includes the cached m_SupportedTargetTypes, which is filled only by
 * SetSupportedTargetTypesToMemory. It also includes the m_TargetChangedBlock flag, the
 * IsSearchFinshed flag and _TargetTools, which SetServoMode consults.
 */
using System;
using System.Collections.Generic;
using Brimeto.Ssi;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using ObveDex.Mobile.Common;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces.TotalStation.Search;
using System.Windows;
using ProjectSally.Ssi;
using System.Windows.Controls;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using System.Threading.Tasks;

namespace ObveDex.Mobile.Communications
{
    public partial class ConstApiTS : BaseConstApi
    {
        #region "Search"

        /// <summary>
        /// Completion callback for an asynchronous search. It does not call EndSearch itself: it
        /// packs the IAsyncResult and the shared Sensor into a CommandItem whose worker is
        /// EndSearchInThread, and submits it tagged as the End step of the Search command.
        /// </summary>
        private static void OnSearchCompleted(IAsyncResult ar)
        {
            var setting = new CommandItem();

            setting.SetFunction<IAsyncResult>(Sensor, ar, EndSearchInThread);
            setting.SetCommand(CommandItem.Attribute.End, CommandItem.ID.Search);
        }

        /// <summary>
        /// Unwraps the IAsyncResult that OnSearchCompleted stored and completes the search on the
        /// item's own sensor. A null item yields false.
        /// </summary>
        internal static bool EndSearchInThread(CommandItem data)
        {
            if (data != null)
            {
                var ar = data.GetInput<IAsyncResult>();

                return EndSearchMain(data.Sensor, ar);
            }

            return false;
        }

        /// <summary>
        /// IsSearchFinshed is set in the finally block, so it becomes true on success, on every
        /// caught exception (canceled, timed out, no target or any other), and when the search
        /// interface is missing. The method returns true only when EndSearch returned without
        /// throwing; a failed search is swallowed and reported as false.
        /// </summary>
        private static bool EndSearchMain(ISensor sensor, IAsyncResult ar)
        {
            if (CheckInstance(sensor) && ar != null)
            {
                try
                {
                    var Search = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiSearch>();

                    if (Search != null)
                    {
                        Search.EndSearch(ar);

                        IsSearchFinshed = true;
                        return true;
                    }
                }
                catch (Brimeto.Ssi.OperationCanceledException) { }
                catch (OperationTimeoutException) { }
                catch (NoTargetException) { }
                catch { }
                finally
                {
                    IsSearchFinshed = true;
                }
            }

            return false;
        }
        #endregion

        #region "Target"

        /// <summary>
        /// Queries the supported target types through a CommandItem and caches them in
        /// m_SupportedTargetTypes, replacing any earlier list. Returns false when the sensor, its
        /// targets interface or the list is unavailable; in that case the cache is set to null.
        /// </summary>
        public static bool SetSupportedTargetTypesToMemory()
        {
            var setting = new CommandItem();

            setting.GetFunction(Sensor, GetSupportedTargetTypesInThread);

            m_SupportedTargetTypes = setting.GetCommand<IEnumerable<TargetType>>();

            return m_SupportedTargetTypes != null;
        }

        /// <summary>
        /// Adapter with the object-returning signature that GetFunction expects; a null item yields
        /// null.
        /// </summary>
        private static object GetSupportedTargetTypesInThread(CommandItem data)
        {
            if (data != null)
            {
                return GetSupportedTargetTypesMain(data.Sensor);
            }

            return null;
        }

        /// <summary>
        /// Null when the sensor fails CheckInstance or exposes no ISsiTargets.
        /// </summary>
        private static IEnumerable<TargetType> GetSupportedTargetTypesMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                var Targets = GetISsiTargets(sensor);
                if (Targets != null)
                {
                    return Targets.ListSupportedTargetTypes();
                }
            }

            return null;
        }
        /// <summary>
        /// Does not query the instrument. It returns the list that SetSupportedTargetTypesToMemory
        /// last stored, which is null before that method has run.
        /// </summary>
        public static IEnumerable<TargetType> GetSupportedTargetTypes()
        {
            return m_SupportedTargetTypes;
        }

        /// <summary>
        /// Adapter for GetTargetMain with the object-returning worker signature; a null item yields
        /// null.
        /// </summary>
        private static object GetTargetInThread(CommandItem data)
        {
            if (data != null)
            {
                return GetTargetMain(data.Sensor);
            }

            return null;
        }
        private static ITarget GetTargetMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                var Targets = GetISsiTargets(sensor);
                if (Targets != null)
                {
                    return Targets.GetTarget();
                }
            }

            return null;
        }
        
        /// <summary>
        /// Calls GetTargetMain directly on the shared Sensor, without going through a CommandItem.
        /// </summary>
        public static ITarget GetTarget()
        {
            return GetTargetMain(Sensor);
        }

        /// <summary>
        /// Applies a target while keeping tracking consistent. If the instrument is tracking,
        /// tracking is stopped first and restarted afterwards, whether or not the change succeeded.
        /// If it is measuring and not tracking, the change is skipped. Any exception is shown
        /// through MesBox and yields false. Example: while tracking, if SetTargetAsyncMain returns
        /// false, tracking is still restarted and false is returned.
        /// </summary>
        public static bool SetTarget(ISensor sensor, ITarget input, bool isAutolockMode = false, bool isAutolock = false)
        {
            bool returnValue = true;
            try
            {
                bool isLastTracking = false;
                bool isLastMeasuring = false;

                //全測定中なら
                if (IsTracking(sensor))
                {
                    isLastTracking = true;

                    //中止させる
                    BeginStopTracking(sensor, null);
                }
                else if (IsMeasuring(sensor))
                {
                    // In this case the target is never applied, yet returnValue stays true, so
                    // callers see success.
                    isLastMeasuring = true;
                }

                if (!isLastMeasuring)
                {
                    // Only with isAutolockMode is the caller's working mode overridden. isAutolock
                    // true selects AutolockPresearchBeam360, and false selects AutolockOff.
                    // Targets that are not IPrismAdvancedTarget pass through unchanged.
                    if (input is IPrismAdvancedTarget && isAutolockMode)
                    {
                        (input as IPrismAdvancedTarget).WorkingMode = isAutolock
                            ? WorkingMode.AutolockPresearchBeam360 : WorkingMode.AutolockOff;
                    }

                    //ターゲットを設定する
                    returnValue = SetTargetAsyncMain(sensor, input);
                }

                //全測定中なら
                if (isLastTracking)
                {
                    //測定を開始する
                    BeginStartTracking(sensor, null);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
                return false;
            }

            return returnValue;
        }
        #endregion

        /// <summary>
        /// The Refraction state counts as tracking as well, so either state makes SetTarget stop
        /// and restart tracking.
        /// </summary>
        private static bool IsTracking(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                var ssiTracking = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiTracking>();

                if (ssiTracking != null)
                {
                    return ssiTracking.TrackingState == TrackingState.Tracking
                        || ssiTracking.TrackingState == TrackingState.Refraction;
                }
            }

            return false;
        }
        /// <summary>
        /// The ISsiMeasurement interface only has to be present; the state itself comes from the
        /// cached _MeasurementState field rather than from the instrument.
        /// </summary>
        private static bool IsMeasuring(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                var ssiMeasurement = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiMeasurement>();

                if (ssiMeasurement != null)
                {
                    return _MeasurementState == MeasurementState.Measuring;
                }
            }

            return false;
        }
        #region "SetTarget"

        /// <summary>
        /// Runs SetTargetMain through a CommandItem submitted with the Normal attribute and ID
        /// None, and returns the bool that SetCommand reports. A failed CheckInstance or a null
        /// input yields false without submitting anything.
        /// </summary>
        private static bool SetTargetAsyncMain(ISensor sensor, ITarget input)
        {
            if (CheckInstance(sensor) && input != null)
            {
                GetISsiTargets(sensor);

                var setting = new CommandItem();

                setting.SetFunction<ITarget>(sensor, input, SetTargetInThread);

                return setting.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.None, 5000, true);
            }

            return false;
        }

        /// <summary>
        /// Unwraps the ITarget stored by SetTargetAsyncMain and applies it to the item's sensor; a
        /// null item yields false.
        /// </summary>
        private static bool SetTargetInThread(CommandItem data)
        {
            if (data != null)
            {
                var input = data.GetInput<ITarget>();

                return SetTargetMain(data.Sensor, input);
            }

            return false;
        }

        private static bool SetTargetMain(ISensor sensor, ITarget input)
        {
            if (CheckInstance(sensor) && input != null)
            {
                var Targets = GetISsiTargets(sensor);

                // TargetChangedBlock reads true while the instrument applies the target, so
                // handlers reacting to the instrument's own change events can ignore that echo.
                // The flag is reset even if SetTarget throws.
                m_TargetChangedBlock = true;
                try
                {
                    Targets.SetTarget(input);
                }
                finally
                {
                    m_TargetChangedBlock = false;
                }

                // TargetChanged is raised only after the block window has closed, so listeners see
                // TargetChangedBlock as false. It is not raised when Targets.SetTarget throws,
                // because that exception leaves the method before this line.
                TargetChanged(new object(), new TargetChangedEventArgs(input));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Read-only view of the flag that SetTargetMain raises around Targets.SetTarget.
        /// </summary>
        public static bool TargetChangedBlock { get { return m_TargetChangedBlock; } }
        #endregion
                
        #region "SetTarget"

        /// <summary>
        /// Starts a non-blocking target change. True means only that BeginSetTarget was issued, not
        /// that the target is already in place; completion arrives in OnBeginsetTargetCompleted.
        /// </summary>
        private static bool BeginSetTargetInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                var Targets = GetISsiTargets(data.Sensor);
                var input = data.GetInput<ITarget>();

                if (Targets != null)
                {
                    Targets.BeginSetTarget(input, OnBeginsetTargetCompleted);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Like OnSearchCompleted, this submits the End step as a CommandItem, tagged here with ID
        /// Target. It uses the shared Sensor, not the sensor from the item that began the change.
        /// </summary>
        private static void OnBeginsetTargetCompleted(IAsyncResult ar)
        {
            var setting = new CommandItem();

            setting.SetFunction<IAsyncResult>(Sensor, ar, EndSetTargetInThread);
            setting.SetCommand(CommandItem.Attribute.End, CommandItem.ID.Target);
        }

        private static bool EndSetTargetInThread(CommandItem data)
        {
            if (data != null)
            {
                var ar = data.GetInput<IAsyncResult>();

                return EndSetTargetMain(data.Sensor, ar);
            }

            return false;
        }

        /// <summary>
        /// Returns true once EndSetTarget returns; exceptions from EndSetTarget are not caught here
        /// and reach the command runner.
        /// </summary>
        private static bool EndSetTargetMain(ISensor sensor, IAsyncResult ar)
        {
            if (CheckInstance(sensor) && ar != null)
            {
                var Targets = GetISsiTargets(sensor);

                if (Targets != null)
                {
                    Targets.EndSetTarget(ar);
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region "common"

        /// <summary>
        /// Every helper in this class reaches ISsiTargets through here. Null is returned when
        /// CheckInstance rejects the sensor. The cast throws InvalidCastException if the sensor
        /// does not implement ISsiInterfaceProvider.
        /// </summary>
        private static ISsiTargets GetISsiTargets(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                return ((ISsiInterfaceProvider)sensor).GetInterface<ISsiTargets>();
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Reads the shared Sensor's connection state and current target. A closed connection, no
        /// current target, or any exception yields TargetType.Null, which SetTargetType treats as
        /// nothing to change.
        /// </summary>
        public static TargetType GetTargetType(ISensor sensor)
        {
            try
            {
                if (Sensor.ConnectionState == ConnectionState.Open)
                {
                    var target = GetTarget();

                    if (target != null)
                    {
                        return target.TargetType;
                    }
                }
            }
            catch { }

            return TargetType.Null;
        }

        /// <summary>
        /// Avoids needless instrument calls. Example: if the current type is already the requested
        /// one, or the requested type is Null, true is returned at once; otherwise a fresh target
        /// of the requested type is built and applied.
        /// </summary>
        public static bool SetTargetType(ISensor sensor, TargetType targetType)
        {
            if (GetTargetType(sensor) == targetType
                    || targetType == TargetType.Null)
            {
                return true;
            }

            return SetTargetTypeMain(sensor, targetType);
        }

        private static bool SetTargetTypeMain(ISensor sensor, TargetType targetType)
        {
            if (CheckInstance(sensor))
            {
                var Targets = GetISsiTargets(sensor);

                if (Targets != null)
                {
                    // CreateTarget returns a new target of that type, so none of the old target's
                    // settings are carried over.
                    var target = Targets.CreateTarget(targetType);
                    return SetTarget(sensor, target);
                }
            }

            return false;
        }

        /// <summary>
        /// The prism mode is mapped to a target type first; a mapping to TargetType.Null ends as
        /// success with no change.
        /// </summary>
        public static bool SetTargetType(ISensor sensor, PRISM_MODE prismMode)
        {
            var targetType = ConvertPismModeToTargetType(sensor, prismMode);

            return SetTargetType(sensor, targetType);
        }
        
        /// <summary>
        /// Uses the current target of the shared Sensor. Returns false when there is no target or
        /// its type fails IsUseTargetLock. Otherwise returns true, with autoLock set only for
        /// AutolockBeamSearch or AutolockPresearchBeam360; AutolockOff, for instance, gives false.
        /// The cast relies on lock-capable types being IPrismAdvancedTarget.
        /// </summary>
        public static bool GetServoMode(ISensor sensor, out bool autoLock)
        { 
            var target = GetTarget();

            autoLock = false;

            if (target != null && IsUseTargetLock(target.TargetType))
            {
                var workMode = (target as IPrismAdvancedTarget).WorkingMode;

                if (workMode == WorkingMode.AutolockBeamSearch
                        || workMode == WorkingMode.AutolockPresearchBeam360)
                {
                    autoLock = true;
                }
                else
                {
                    autoLock = false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Same decision as the sensor overload, but made on the given instance without asking the
        /// instrument.
        /// </summary>
        public static bool GetServoMode(ITarget instance, out bool autoLock)
        {
            autoLock = false;

            if (instance != null && IsUseTargetLock(instance.TargetType))
            {
                var workMode = (instance as IPrismAdvancedTarget).WorkingMode;

                if (workMode == WorkingMode.AutolockBeamSearch
                        || workMode == WorkingMode.AutolockPresearchBeam360)
                {
                    autoLock = true;
                }
                else
                {
                    autoLock = false;
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// Picks the best autolock mode the target supports. Example: if PresearchBeam360 is
        /// supported and autoLock is true, that mode is chosen; if only BeamSearch is supported,
        /// BeamSearch is chosen; if neither is, wm stays AutolockOff. If the chosen mode is
        /// unsupported and the target is a prism-ID target, a prism-advanced target is built from
        /// it instead.
        /// </summary>
        public static bool SetServoMode(ISensor sensor, bool autoLock)
        {
            var targetData = GetIPrismAdvancedTarget(sensor);

            if (targetData != null)
            {
                WorkingMode wm = WorkingMode.AutolockOff;

                if (targetData.IsSupported(WorkingMode.AutolockPresearchBeam360))
                {
                    wm = autoLock ? WorkingMode.AutolockPresearchBeam360 : WorkingMode.AutolockOff;
                }
                else if (targetData.IsSupported(WorkingMode.AutolockBeamSearch))
                {
                    wm = autoLock ? WorkingMode.AutolockBeamSearch : WorkingMode.AutolockOff;
                }

                if (targetData.IsSupported(wm))
                {
                    // While _TargetTools reports Status, the target from CreateOriginalTarget is
                    // applied as it is, and wm is not written to it.
                    if (_TargetTools.Status)
                    {
                        ISsiTargets targets = GetISsiTargets(sensor);

                        IPrismAdvancedTarget newTargetData = _TargetTools.CreateOriginalTarget(targets);
                        
                        return SetTarget(sensor, newTargetData);
                    }

                    targetData.WorkingMode = wm;

                    return SetTarget(sensor, targetData);
                }

                // Reached only when wm is unsupported. The prism-ID target is converted by
                // CreatePrismAdvanced and applied without setting a working mode here.
                IPrismIdTarget prismIdTarget = targetData as IPrismIdTarget;
                if (prismIdTarget != null)
                {
                    ISsiTargets targets = GetISsiTargets(sensor);

                    IPrismAdvancedTarget newTargetData = _TargetTools.CreatePrismAdvanced(targets, prismIdTarget);
                    return SetTarget(sensor, newTargetData);
                }
            }

            return false;
        }
        /// <summary>
        /// Writes targetId into the current prism-ID target and builds a prism-advanced target from
        /// it. The target that SetTarget finally receives is the one returned by
        /// CreateOriginalTarget. The result is discarded, and nothing happens when the working mode
        /// for autoLock is unsupported.
        /// </summary>
        public static void SetServoModeForID(ISensor sensor, int targetId, bool autoLock)
        {
            var targetData = GetIPrismAdvancedTarget(sensor);

            if (targetData != null)
            {
                IPrismIdTarget prismIdTarget = targetData as IPrismIdTarget;

                if (prismIdTarget != null)
                {
                    WorkingMode wm = autoLock ? WorkingMode.AutolockPresearchBeam360 : WorkingMode.AutolockOff;

                    if (targetData.IsSupported(wm))
                    {
                        ISsiTargets targets = GetISsiTargets(sensor);
                        prismIdTarget.TargetId = targetId;
                        IPrismAdvancedTarget newTargetData = _TargetTools.CreatePrismAdvanced(targets, prismIdTarget);
                        newTargetData = _TargetTools.CreateOriginalTarget(targets);
                        _ = SetTarget(sensor, newTargetData);
                    }
                }
            }
        }

        /// <summary>
        /// Resets _TargetTools, whose Status decides whether SetServoMode applies its stored
        /// target.
        /// </summary>
        public static void ClearTargetToolsInfo()
        {
            _TargetTools.Clear();
        }

        /// <summary>
        /// Offers only AutolockPresearchBeam360 or AutolockOff, with no BeamSearch fallback; false
        /// when that mode is unsupported.
        /// </summary>
        public static bool SetServoModeOld(ISensor sensor, bool autoLock)
        {
            var targetData = GetIPrismAdvancedTarget(sensor);

            if (targetData != null)
            {
                WorkingMode wm = autoLock ? WorkingMode.AutolockPresearchBeam360 : WorkingMode.AutolockOff;

                if (targetData.IsSupported(wm))
                {
                    targetData.WorkingMode = wm;

                    return SetTarget(sensor, targetData);
                }
            }

            return false;
        }

        /// <summary>
        /// Applies targetData through SetTarget in autolock mode, so its WorkingMode is derived
        /// from autoLock. This happens only when the instrument's current target type passes
        /// IsUseTargetLock.
        /// </summary>
        private static bool SetServoModeMain(ISensor sensor, IPrismAdvancedTarget targetData, bool autoLock)
        {
            if (CheckInstance(sensor))
            {
                var Targets = GetISsiTargets(sensor);

                if (Targets != null && IsUseTargetLock(Targets.GetTarget().TargetType))
                {
                    return SetTarget(sensor, targetData, true, autoLock);
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the lookup through GetCommand, with null as the value passed alongside the Normal
        /// attribute and ID None. The result is a new target of the current type, not the live one,
        /// so callers can edit it and apply it with SetTarget.
        /// </summary>
        public static IPrismAdvancedTarget GetIPrismAdvancedTarget(ISensor sensor)
        {
            var setting = new CommandItem();

            setting.GetFunction(sensor, GetIPrismAdvancedTargetInThread);

            return setting.GetCommand(CommandItem.Attribute.Normal, CommandItem.ID.None, 5000, (IPrismAdvancedTarget)null);
        }

        private static object GetIPrismAdvancedTargetInThread(CommandItem data)
        {
            if (data != null)
            {
                return GetIPrismAdvancedTargetMain(data.Sensor);
            }

            return null;
        }

        private static IPrismAdvancedTarget GetIPrismAdvancedTargetMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                var Targets = GetISsiTargets(sensor);

                if (Targets != null)
                {
                    var target = Targets.GetTarget();

                    // Types that do not use target lock give null, which makes the SetServoMode
                    // variants return false.
                    if (IsUseTargetLock(target.TargetType))
                    {
                        return Targets.CreateTarget(target.TargetType) as IPrismAdvancedTarget;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads State from the live target when its type uses target lock; any other case gives
        /// TargetState.NotSupported.
        /// </summary>
        public static TargetState GetTargetState(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                var Targets = GetISsiTargets(sensor);

                if (Targets != null)
                {
                    var target = Targets.GetTarget();

                    if (IsUseTargetLock(target.TargetType))
                    {
                        return (target as IPrismAdvancedTarget).State;
                    }
                }
            }

            return TargetState.NotSupported;
        }

        /// <summary>
        /// Same rule as the sensor overload, applied to the given target; null gives NotSupported.
        /// </summary>
        public static TargetState GetTargetState(ITarget target)
        {
            if (target != null)
            {
                if (IsUseTargetLock(target.TargetType))
                {
                    return (target as IPrismAdvancedTarget).State;
                }
            }
            return TargetState.NotSupported;
        }

        /// <summary>
        /// True only when the current target's type passes IsUseLaserPointer, the target is an
        /// IDirectReflexTarget, and its UseLaserPointer flag is set.
        /// </summary>
        public static bool GetLaserPointerState(ISensor sensor)
        {
            var target = GetTarget();

            if (target != null)
            {
                if (IsUseLaserPointer(target.TargetType))
                {
                    var laserTarget = target as IDirectReflexTarget;

                    if (laserTarget != null)
                    {
                        return laserTarget.UseLaserPointer;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a new target of the current type, sets the laser pointer flag and applies it. The
        /// explicit cast throws InvalidCastException if that type is not an IDirectReflexTarget.
        /// </summary>
        public static bool SetLaserPointerState(ISensor sensor, bool mode)
        {
            if (CheckInstance(sensor))
            {
                var Targets = GetISsiTargets(sensor);

                if (Targets != null)
                {
                    var target = Targets.GetTarget();

                    if (IsUseLaserPointer(target.TargetType))
                    {
                        IDirectReflexTarget laserTarget = (IDirectReflexTarget)Targets.CreateTarget(target.TargetType);

                        laserTarget.UseLaserPointer = mode;

                        return SetTarget(sensor, laserTarget);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks LaserPointerAdvanced first. When the instrument supports it, the answer comes
        /// from OperationMode alone and the green high-power path is never consulted. Example: if
        /// it is supported but the current target is another type, false is returned. Otherwise the
        /// GreenHighPowerLaser LaserMode decides.
        /// </summary>
        public static bool GetLaserPointerGreenState(ISensor sensor)
        {
            var Targets = GetILaserPointerAdvancedTarget(sensor);
            if (Targets != null)
            {
                var lpTarget = Targets.GetTarget() as ILaserPointerAdvancedTarget;
                if (lpTarget != null)
                {  
                    return lpTarget.OperationMode != LaserPointerOperationMode.Off;
                }

                return false;
            }

            Targets = GetGreenHighPowerLaserTarget(sensor);
            if (Targets != null)
            {
                var lpTarget = Targets.GetTarget() as IGreenHighPowerLaserTarget;
                if (lpTarget != null)
                {
                    return lpTarget.LaserMode != GreenHighPowerLaserMode.Off;
                }
            }

            return false;
        }


        /// <summary>
        /// Returns the targets interface only when LaserPointerAdvanced is supported; the result
        /// depends on that support alone.
        /// </summary>
        private static ISsiTargets GetILaserPointerAdvancedTarget(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                var Targets = GetISsiTargets(sensor);

                if (Targets != null)
                {
                    if (Targets.IsSupported(TargetType.DirectReflex)
                        || Targets.IsSupported(TargetType.LaserPointerAdvanced))
                    {
                        if (Targets.IsSupported(TargetType.LaserPointerAdvanced))
                        {
                            return Targets;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the targets interface only when GreenHighPowerLaser is supported; the result
        /// depends on that support alone.
        /// </summary>
        private static ISsiTargets GetGreenHighPowerLaserTarget(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                var Targets = GetISsiTargets(sensor);

                if (Targets != null)
                {
                    if (Targets.IsSupported(TargetType.DirectReflex)
                        || Targets.IsSupported(TargetType.GreenHighPowerLaser))
                    {
                        if (Targets.IsSupported(TargetType.GreenHighPowerLaser))
                        {
                            return Targets;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Turns the callback-based Main into an awaitable call by polling isWaiting every 100 ms
        /// until the callback clears it. It then waits a further 1000 ms before returning. The wait
        /// lasts until Main invokes the callback.
        /// </summary>
        public static async Task SetLaserPointerGreenStateAsync(ISensor sensor, GreenLaserPrmSXSeries input)
        {
            bool isWaiting = true;
            SetLaserPointerGreenStateMain(sensor, input, async () =>
            {
                isWaiting = false;
            });

            while(isWaiting)
            {
                await Task.Delay(100);
            }

            await Task.Delay(1000);
        }

        /// <summary>
        /// When switching on while the CameraEye is showing, the target is applied only inside the
        /// StartVideo completion, after the view has moved to the automatically zoomed camera. When
        /// switching off, the target is applied first and then the view moves back to CameraEye. If
        /// LaserPointerAdvanced is unsupported, the callback runs at once.
        /// </summary>
        private static void SetLaserPointerGreenStateMain(ISensor sensor, GreenLaserPrmSXSeries input, Action callback = null)
        {
            var Targets = GetILaserPointerAdvancedTarget(sensor);
            if (Targets != null)
            {
                var lpTarget = Targets.CreateTarget(TargetType.LaserPointerAdvanced) as ILaserPointerAdvancedTarget;
                // A null input means off.
                var mode = input?.OperationMode ?? LaserPointerOperationMode.Off;
                lpTarget.OperationMode = mode;

                //レーザーポインター色：緑の場合
                if (mode != LaserPointerOperationMode.Off)
                {
                    if (VisionManager.CurrentCameraInformation == CameraInformation.CameraEye)
                    {
                        var scale = VisionManager.CurrentZoomLevel;

                        // The zoom level is clamped to the laser zoom map size. Example: zoom
                        // level 7 with 5 map entries starts the video at 5.
                        if (scale > VisionManager.DirectZoomMap_Laser.Count)
                        {
                            scale = VisionManager.DirectZoomMap_Laser.Count;
                        }

                        VisionManager.StartVideo(CameraInformation.CameraEyeZoomedAutomatic, scale, () =>
                        {
                            SetTarget(sensor, lpTarget);
                            callback?.Invoke();
                        });
                    }
                    else
                    {
                        SetTarget(sensor, lpTarget);
                        callback?.Invoke();
                    }
                }
                //レーザーポインター色：緑→赤
                else if (mode == LaserPointerOperationMode.Off)
                {
                    SetTarget(sensor, lpTarget);

                    // The camera is switched back only if the zoomed automatic view is active;
                    // otherwise the callback runs at once.
                    if (VisionManager.CurrentCameraInformation == CameraInformation.CameraEyeZoomedAutomatic)
                    {
                        VisionManager.StartVideo(CameraInformation.CameraEye, VisionManager.CurrentZoomLevel, () =>
                        {
                            callback?.Invoke();
                        });
                    }
                    else
                    {
                        callback?.Invoke();
                    }
                }
            }
            else
            {
                callback?.Invoke();
            }
        }

        /// <summary>
        /// Polls GetLaserPointerGreenState up to 20 times, 100 ms apart (about 2 seconds), until it
        /// equals whether input is non-null. When time runs out it returns quietly.
        /// </summary>
        private static async Task CheckLaserPointerGreenChanged(ISensor sensor, GreenLaserPrmSXSeries input)
        {
            bool mode = input != null;
            for (int i = 0; i < 20; i++)
            {
                if (GetLaserPointerGreenState(sensor) == mode)
                {
                    break;
                }
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// Unlike the SX variant, the callback first awaits CheckLaserPointerGreenSSeriesChanged,
        /// so the extra 1000 ms wait starts only after that polling has finished.
        /// </summary>
        public static async Task SetLaserPointerGreenStateSSeriesAsync(ISensor sensor, GreenLaserPrmSSeries input)
        {
            bool isWaiting = true;
            SetLaserPointerGreenStateSSeriesMain(sensor, input, async () =>
            {
                await CheckLaserPointerGreenSSeriesChanged(sensor, input);
                isWaiting = false;
            });

            while (isWaiting)
            {
                await Task.Delay(100);
            }

            await Task.Delay(1000);
        }

        /// <summary>
        /// SSeries用のレーザーポインター緑発光を実施
        /// </summary>
        private static void SetLaserPointerGreenStateSSeriesMain(ISensor sensor, GreenLaserPrmSSeries input, Action callback = null)
        {
            var Targets = GetGreenHighPowerLaserTarget(sensor);
            if (Targets != null)
            {
                // Only Distance and OperationMode are copied. A null input gives Off with the
                // default Distance, which the line below raises to 10.
                var setPrm = new GreenLaserPrmSSeries();
                if (input == null)
                {
                    setPrm.OperationMode = GreenHighPowerLaserMode.Off;
                }
                else
                {
                    setPrm.Distance = input.Distance;
                    setPrm.OperationMode = input.OperationMode;
                }

                // Example of the distance rule below: a Distance of 0 or less sends 10, and 25
                // sends 25.
                var lpTarget = Targets.CreateTarget(TargetType.GreenHighPowerLaser) as IGreenHighPowerLaserTarget;
                lpTarget.LaserMode = setPrm.OperationMode;

                // 距離指定が0の場合は用途用途が不明の為固定値10で指定
                lpTarget.Distance = setPrm.Distance > 0 ? setPrm.Distance : 10d;

                SetTarget(sensor, lpTarget);

                // 緑色から赤色に変更の場合、レーザーポインター種別(通常物系)でレーザーポインターOFF。
                if (setPrm.OperationMode == GreenHighPowerLaserMode.Off)
                {
                    var laserTarget = Targets.CreateTarget(TargetType.DirectReflex) as IDirectReflexTarget;
                    SetTarget(sensor, laserTarget);
                }
                // There is no camera switching in this series, so the callback runs as soon as the
                // SetTarget calls return.
                callback?.Invoke();
            }
            else
            {
                callback?.Invoke();
            }
        }

        /// <summary>
        /// Same bounded poll as CheckLaserPointerGreenChanged (20 tries, 100 ms apart), reading
        /// GetLaserPointerGreenSSeriesState instead.
        /// </summary>
        private static async Task CheckLaserPointerGreenSSeriesChanged(ISensor sensor, GreenLaserPrmSSeries input)
        {
            bool mode = input != null;
            for (int i = 0; i < 20; i++)
            {
                if (GetLaserPointerGreenSSeriesState(sensor) == mode)
                {
                    break;
                }
                await Task.Delay(100);
            }
        }
    }
}
