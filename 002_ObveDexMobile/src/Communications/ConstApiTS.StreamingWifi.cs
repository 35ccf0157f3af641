/*
 * Wraps a connected sensor's SSI interfaces for tilt, idle-angle and idle-data streaming, prism
 * target ID scanning, face, pressure and model reads, diagnostic scratchpad transfers, and Wi-Fi
 * channel and password settings. Most public methods pack the sensor, an input value and a private
 * *InThread delegate into a CommandItem and return what SetCommand or GetCommand reports; the
 * delegate unpacks the input with GetInput and calls a *Main method or the SSI interface directly.
 * Diagnostic transfers use a Begin/End pair: the Begin step starts an asynchronous SSI call, its
 * completion handler queues a second CommandItem marked Attribute.End, and that step finishes the
 * call and runs the caller's callback. Completion handlers and the tilt event subscription use the
 * class's static Sensor member, not a sensor argument. The tilt event handler writes the shared
 * static _StreamingState, which WaitForStreamingState polls.
 */
using ObveDex.Mobile.Common;
using System;

using System.Collections.Generic;

using System.Linq;

using System.Threading;
using System.Threading.Tasks;

using Brimeto.Ssi;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Diagnostics;
using Brimeto.Ssi.Interfaces.SensorProperties;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.WifiConfiguration;

using WifiConfiguration = Brimeto.Ssi.Interfaces.WifiConfiguration;

namespace ObveDex.Mobile.Communications
{
    // API wrapper TS common class
    public partial class ConstApiTS : BaseConstApi
    {
        #region Get & Set Methods for Streaming API methods

        /// <summary>
        /// Get Pressure (use SsiPressure Interface)
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        private static Pressure GetPressureMain(ISensor sensor)
        {
            // The result starts as Pressure.DataEmpty. A failed CheckInstance or a sensor without
            // ISsiPressure therefore returns that marker and not a default number.
            Pressure result = Pressure.DataEmpty;
            if (CheckInstance(sensor))
            {
                // The interface is reached by casting the sensor to ISsiInterfaceProvider. A
                // sensor object that does not implement it makes this cast throw
                // InvalidCastException.
                var pressure = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiPressure>();
                if (pressure != null)
                {
                    // The raw value from GetPressure becomes the application's Pressure type
                    // through an explicit cast.
                    result = (Pressure)pressure.GetPressure();
                }
            }
            return result;
        }

        /// <summary>
        /// Get Face
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public static bool GetFace(ISensor sensor)
        {
            // GetFunction stores the sensor and the delegate in the command. GetCommand<bool> then
            // turns the delegate's object result into the bool returned here.
            var command = new CommandItem();
            command.GetFunction(sensor, GetFaceInThread);
            return command.GetCommand<bool>();
        }

        /// <summary>
        /// Get Face
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static object GetFaceInThread(CommandItem data)
        {
            // A null command item yields null instead of a boxed bool.
            if (data != null)
            {
                return GetFaceMain(data.Sensor);
            }
            return null;
        }

        /// <summary>
        /// Get Face
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        private static bool GetFaceMain(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                var face = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiFace>();
                if (face != null)
                {
                    // Any nonzero face value counts as true. Zero, a failed instance check and a
                    // missing ISsiFace all return false, so false alone cannot tell face zero from
                    // an unavailable interface.
                    return face.GetFace() != 0;
                }
            }
            return false;
        }


        /// <summary>
        /// Scan Tracker Channel
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="prismID"></param>
        /// <returns></returns>
        public static bool ScanTrackerChannel(ISensor sensor, ref int prismID)
        {
            // Up to eight target IDs are tried, each polled twice after a 1000 ms sleep. A fully
            // unsuccessful scan blocks the calling thread for about 8 × 2 × 1 s = 16 s.
            const int ScanMaxRetry = 8;
            const int EnvWaitCount = 2;
            const int EnvWaitDelay = 1000;
            if (CheckInstance(sensor))
            {
                var level = GetISsiTargets(sensor);
                if (level != null)
                {
                    // The target type is switched to T360Max only when it is not already active.
                    // If IsSupoprtedTargetType answers BoolAns.NG, the method returns false and
                    // prismID keeps the caller's value.
                    if (level.GetTarget().TargetType != TargetType.T360Max)
                    {
                        if (IsSupoprtedTargetType(sensor, TargetType.T360Max) == BoolAns.NG)
                        {
                            //prismIDは変更せず終了
                            return false;
                        }
                        SetTargetType(sensor, TargetType.T360Max);
                    }
                    // The cast relies on the target being T360Max at this point, either from the
                    // start or through the SetTargetType call above.
                    var t360 = (IBrimeto360Target)level.GetTarget();
                    for (int cnt = 0; cnt < ScanMaxRetry; cnt++)
                    {
                        // Target IDs are one-based: loop counters 0 to 7 give candidate IDs 1 to
                        // 8.
                        var targetId = cnt + 1;
                        t360.TargetId = targetId;
                        t360.WorkingMode = WorkingMode.TS;
                        t360.CheckIdMode = Brimeto360CheckIdMode.On;
                        // For each candidate, the ID, TS working mode and CheckIdMode On are
                        // written back through SetTarget before the state is polled.
                        level.SetTarget(t360);
                        // Each candidate gets two sleep-then-check rounds. If IDs 1 and 2 never
                        // report Ok and ID 3 reports Ok on its second check, prismID becomes 3
                        // after about 6 s (four failed polls plus two).
                        for (int cnt2 = 0; cnt2 < EnvWaitCount; cnt2++)
                        {
                            Thread.Sleep(EnvWaitDelay);
                            var stat = GetTargetState(sensor);
                            if (stat == TargetState.Ok)
                            {
                                //正常にプリズムIDを設定できたのでここで終了
                                prismID = targetId;
                                return true;
                            }
                        }
                    }
                }
            }
            // Reached after all eight IDs fail to report TargetState.Ok. prismID is unchanged, but
            // the target keeps the last settings written, with TargetId 8.
            return false;
        }

        /// <summary>
        /// Get Model Number
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns>model</returns>
        public static int GetModelNumber(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                // The properties interface is reached through the same ISsiInterfaceProvider cast
                // as the other reads.
                var sensorProperties = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiSensorProperties>();
                if (sensorProperties != null)
                {
                    var model = sensorProperties.GetProperty<ISensorModelProperty>(SensorPropertyType.Model);
                    // Model strings containing SX10 map to 304 and those containing SX12 map to
                    // 307. SX10 is tested first, so a string containing both gives 304.
                    if (model.Value.Contains("SX10")) { return 304; }
                    else if (model.Value.Contains("SX12")) { return 307; }
                    // Any other model string is parsed as an integer, for example "123" gives 123.
                    // A non-numeric string makes int.Parse throw FormatException to the caller.
                    return int.Parse(model.Value);
                }
            }
            // 0 is returned when the instance check fails or the sensor has no
            // ISsiSensorProperties.
            return 0;
        }

        /// <summary>
        /// Start/Stop Streaming Idle Angles
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static bool SetStreamingIdleAngles(ISensor sensor, bool mode)
        {
            if (CheckInstance(sensor))
            {
                var command = new CommandItem();
                // The bool mode is stored as the command input, and SetStreamingIdleAnglesInThread
                // reads it back later.
                command.SetFunction(sensor, mode, SetStreamingIdleAnglesInThread);
                // SetCommand is called with its default arguments here. The tilt and idle-data
                // versions pass Attribute.Normal, ID.None and 3000 explicitly.
                return command.SetCommand();
            }
            return false;
        }

        /// <summary>
        /// Start/Stop Streaming Idle Angles
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool SetStreamingIdleAnglesInThread(CommandItem data)
        {
            if (data != null)
            {
                // The mode recovered from the command input decides the action: true starts
                // streaming and false stops it.
                bool mode = data.GetInput<bool>();
                return SetStreamingIdleAnglesMain(data.Sensor, mode);
            }
            return false;
        }

        /// <summary>
        /// Start/Stop Streaming Idle Angles
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private static bool SetStreamingIdleAnglesMain(ISensor sensor, bool mode)
        {
            if (CheckInstance(sensor))
            {
                var idleAngle = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiIdleAngles>();
                if (idleAngle != null)
                {
                    if (mode)
                    {
                        idleAngle.StartStreamingIdleAngles();
                    }
                    else
                    {
                        idleAngle.StopStreamingIdleAngles();
                    }
                    // true only means the start or stop call returned without throwing. The
                    // streaming state itself is not checked here.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Start/Stop Streaming Tilt Values
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static bool SetStreamingTiltValues(ISensor sensor, bool mode)
        {
            if (CheckInstance(sensor))
            {
                var command = new CommandItem();
                command.SetFunction(sensor, mode, SetStreamingTiltValuesInThread);
                // The bool from SetCommand is returned directly. StopStreamingTilt ignores it and
                // relies on the state event instead.
                return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.None, 3000);
            }
            return false;
        }

        /// <summary>
        /// Start/Stop Streaming Tilt Values
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool SetStreamingTiltValuesInThread(CommandItem data)
        {
            if (data != null)
            {
                // The same input convention as the idle-angles path applies: the command's bool
                // input selects start or stop.
                bool mode = data.GetInput<bool>();
                return SetStreamingTiltValuesMain(data.Sensor, mode);
            }
            return false;
        }

        /// <summary>
        /// Start/Stop Streaming Tilt Values
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private static bool SetStreamingTiltValuesMain(ISensor sensor, bool mode)
        {
            if (CheckInstance(sensor))
            {
                var tilt = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiTilt>();
                if (tilt != null)
                {
                    if (mode)
                    {
                        tilt.StartStreamingTiltValues();
                    }
                    else
                    {
                        tilt.StopStreamingTiltValues();
                    }
                    // Like the idle-angles version, true means the interface existed and the call
                    // returned. false means the instance check failed or ISsiTilt is missing.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stop Streaming Tilt
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public static async Task<bool> StopStreamingTilt(ISensor sensor)
        {
            const int waitTimeForStopStreamingTilt = 10 * 1000; /* 10秒 */
            const int pollingTimeForStopStreamingTilt = 200;    /* 200ms */
            // 10000 / 200 = 50 polling rounds, which bounds the wait at about ten seconds.
            const int numWaitLoopTimesForStopStreamingTilt = waitTimeForStopStreamingTilt / pollingTimeForStopStreamingTilt;

            try
            {
                if (CheckInstance(sensor))
                {
                    // The handler is attached before the stop request is sent, so a Stopped event
                    // raised quickly after the request still reaches _StreamingState.
                    SetupStreamingStateChanged(true);

                    SetStreamingTiltValues(sensor, false);
                    // If Stopped never arrives, the wait ends after all 50 rounds and the method
                    // still returns true. A caller therefore cannot learn from the result whether
                    // streaming really stopped.
                    await WaitForStreamingState(StreamingState.Stopped, numWaitLoopTimesForStopStreamingTilt, pollingTimeForStopStreamingTilt);

                    // The handler is detached after the wait so that later tilt state events no
                    // longer write to _StreamingState through this path.
                    SetupStreamingStateChanged(false);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception is shown through MesBox.ShowUnexpected, and the method then falls
                // through to return false.
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }

        /// <summary>
        /// Setup Streaming State Changed
        /// </summary>
        /// <param name="mode"></param>
        private static void SetupStreamingStateChanged(bool mode)
        {
            // The subscription goes through the static Sensor member, not a sensor argument. A
            // null Sensor or a missing ISsiTilt makes the call do nothing.
            var tilt = Sensor?.GetInterface<ISsiTilt>();
            if (tilt != null)
            {
                if (mode)
                {
                    // Each call with true adds another subscription. Two calls with true and no
                    // false in between would make the handler run twice per event.
                    tilt.StreamingStateChanged += TiltStreamingStateChanged;
                }
                else
                {
                    tilt.StreamingStateChanged -= TiltStreamingStateChanged;
                }
            }
        }

        /// <summary>
        /// Wait For Streaming State
        /// </summary>
        /// <param name="streamingState"></param>
        /// <returns></returns>
        private static async Task WaitForStreamingState(StreamingState streamingState, int numLoops, int pollingTimeMs = 200)
        {
            var waitingDelayMilliSeconds = pollingTimeMs;
            // The loop checks the state before each delay. With numLoops 50 and a state that first
            // matches on the fourth check, three plain delays plus one final delay give 800 ms.
            for (int cnt = 0; cnt < numLoops; cnt++)
            {
                // _StreamingState is not reset before the loop starts. A value of Stopped left
                // over from an earlier event matches on the first check, and the wait then ends
                // after a single delay.
                if (_StreamingState == streamingState)
                {
                    // One extra delay is taken after a match before leaving the loop.
                    await Task.Delay(waitingDelayMilliSeconds);
                    break;
                }
                await Task.Delay(waitingDelayMilliSeconds);
            }
        }

        /// <summary>
        /// Streaming State Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void TiltStreamingStateChanged(object sender, StreamingStateChangedEventArgs e)
        {
            // The state carried by the tilt event is stored in the shared static field that
            // WaitForStreamingState reads.
            _StreamingState = e.StreamingState;
        }

        /// <summary>
        /// Start/Stop Streaming Idle Data Values
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static bool SetStreamingIdleDataValues(ISensor sensor, bool mode)
        {
            if (CheckInstance(sensor))
            {
                var command = new CommandItem();
                command.SetFunction(sensor, mode, SetStreamingIdleDataInThread);
                // This uses the same Attribute.Normal, ID.None and 3000 arguments as the tilt
                // streaming toggle.
                return command.SetCommand(CommandItem.Attribute.Normal, CommandItem.ID.None, 3000);
            }
            return false;
        }

        /// <summary>
        /// Start/Stop Streaming Idle Data Values
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool SetStreamingIdleDataInThread(CommandItem data)
        {
            if (data != null)
            {
                // The bool input selects StartStreamingIdleData for true and StopStreamingIdleData
                // for false.
                bool mode = data.GetInput<bool>();
                return SetStreamingIdleDataInThreadMain(data.Sensor, mode);
            }
            return false;
        }

        /// <summary>
        /// Start/Stop Streaming Idle Data Values
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        private static bool SetStreamingIdleDataInThreadMain(ISensor sensor, bool mode)
        {
            if (CheckInstance(sensor))
            {
                // A sensor without ISsiIdleData makes the method return false without any call.
                var idleData = ((ISsiInterfaceProvider)sensor).GetInterface<ISsiIdleData>();
                if (idleData != null)
                {
                    if (mode)
                    {
                        idleData.StartStreamingIdleData();
                    }
                    else
                    {
                        idleData.StopStreamingIdleData();
                    }
                    // true is returned once the start or stop call returns, with no check of the
                    // stream's actual state.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Observation Container Convert IdleData class
        /// </summary>
        /// <param name="observationContainer"></param>
        /// <param name="idleData"></param>
        public static void GetCurrentIdleData(IObservationContainer observationContainer, ref IdleData idleData)
        {
            // The whole conversion depends on a tilt observation being present. The field
            // calibration block sits inside this check, so calibration status is read only when
            // tilt data exists.
            if (observationContainer.HasObservation<ITiltObservation>())
            {
                var tilt = observationContainer.GetObservation<ITiltObservation>();
                if (tilt != null)
                {
                    if (tilt != null)
                    {
                        // A NaN trunnion value becomes Angle.DataEmpty. Any other value is cast to
                        // Angle unchanged and passed to SetTilt as the cross value.
                        var cross = double.IsNaN(tilt.Trunnion) ? Angle.DataEmpty : (Angle)tilt.Trunnion;
                        // The sighting value changes sign on the way in, so a sighting of 0.002
                        // becomes a vertical value of -0.002. A NaN sighting becomes
                        // Angle.DataEmpty.
                        var vertical = double.IsNaN(tilt.Sighting) ? Angle.DataEmpty : (Angle)(-tilt.Sighting);
                        idleData.SetTilt(tilt, tilt.State, cross, vertical);
                    }
                    else
                    {
                        idleData.SetTilt(null, Brimeto.Ssi.Interfaces.Tilt.TiltState.Undefined, Angle.DataEmpty, Angle.DataEmpty);
                    }
                }
                if (observationContainer.HasObservation<IFieldCalibrationStatusObservation>())
                {
                    // The calibration observation is fetched only after HasObservation confirms it
                    // is present.
                    var fieldCalibration = observationContainer.GetObservation<IFieldCalibrationStatusObservation>();
                    if (fieldCalibration != null)
                    {
                        // The calibration status comes directly from the observation's
                        // FieldCalibrationStatus.
                        idleData.SetFieldCalibration(fieldCalibration.FieldCalibrationStatus);
                    }
                    else
                    {
                        // If GetObservation returns null despite HasObservation, -1 cast to
                        // FieldCalibrationStatus is stored instead.
                        idleData.SetFieldCalibration((FieldCalibrationStatus)(-1));
                    }
                }
            }
        }
        #endregion


        #region Get & Set Methods for Diagnostic commands

        /// <summary>
        /// Get Diagnostics Interface
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        private static ISsiDiagnostics GetDiagnosticsInterface(ISensor sensor)
        {
            // The null-conditional call returns null for a null sensor. Unlike the other reads, it
            // calls GetInterface on the sensor without casting it.
            return sensor?.GetInterface<ISsiDiagnostics>();
        }

        /// <summary>
        /// Begin send set command
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="scratchpadData"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public static bool BeginSendSetCommand(ISensor sensor, TSControl.SCRATCHPADDATA scratchpadData, Action callBack)
        {
            if (CheckInstance(sensor))
            {
                var diagnosticsInterface = GetDiagnosticsInterface(sensor);
                // The diagnostics interface is checked before queuing, so a sensor without it
                // returns false and the callback is never stored.
                if (diagnosticsInterface != null)
                {
                    var command = new CommandItem();
                    // The scratchpad data becomes the command input. The Action is stored with it
                    // and later recovered in EndSendSetCommandInThread through
                    // GetCallBack(result).
                    command.SetFunction(sensor, scratchpadData, BeginSendSetCommandInThread, callBack);
                    // The Begin half is queued with ID.Face2Update. The End half in
                    // OnSendSetCommandCompleted uses the same ID together with Attribute.End.
                    return command.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.Face2Update);
                }
            }
            return false;
        }

        /// <summary>
        /// Begin send set command
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool BeginSendSetCommandInThread(CommandItem data)
        {
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    var ssiDiagnostics = GetDiagnosticsInterface(data.Sensor);
                    // The same byte value is used as the command ID and as the expected reply
                    // message ID.
                    byte byteArrayCommandID = 0xBC; // Refer to TS Serial/Bluetooth API document
                    byte byteArrayReturnMessageID = 0xBC; // Refer to TS Serial/Bluetooth API document
                    var scratchpadData = data.GetInput<TSControl.SCRATCHPADDATA>();
                    if (ssiDiagnostics != null)
                    {
                        // The scratchpad is converted to bytes, OnSendSetCommandCompleted is the
                        // completion callback, and the CommandItem itself is the async state
                        // object. true means the request was started, not that it finished.
                        ssiDiagnostics.BeginSendSetCommand(byteArrayCommandID, TSControl.ScratchpadData.ConvertDataToBytes(scratchpadData), byteArrayReturnMessageID, OnSendSetCommandCompleted, data);
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// On Send Set Command Completed
        /// </summary>
        /// <param name="ar"></param>
        private static void OnSendSetCommandCompleted(IAsyncResult ar)
        {
            var command = new CommandItem();
            // The IAsyncResult becomes the input of a new command bound to the static Sensor
            // member. EndSendSetCommandInThread therefore runs through the command mechanism and
            // not directly inside the SSI completion callback.
            command.SetFunction(Sensor, ar, EndSendSetCommandInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.Face2Update);
        }

        /// <summary>
        /// End Send Set Command
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndSendSetCommandInThread(CommandItem data)
        {
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    var ssiDiagnostics = GetDiagnosticsInterface(data.Sensor);
                    // This is the IAsyncResult stored by OnSendSetCommandCompleted, which
                    // EndSendSetCommand needs to finish the operation.
                    IAsyncResult result = data.GetInput<IAsyncResult>();
                    if (result != null && ssiDiagnostics != null)
                    {
                        try
                        {
                            // Any exception from EndSendSetCommand is swallowed. true is returned
                            // only when it completes without throwing.
                            ssiDiagnostics.EndSendSetCommand(result);
                            return true;
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // Because this sits in finally, the caller's Action runs after success
                            // and after failure alike. It does not run when the result or the
                            // diagnostics interface is null.
                            var callBack = GetCallBack(result) as Action;
                            if (callBack != null)
                            {
                                callBack.Invoke();
                            }
                        }

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Begin Send Get Command
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public static bool BeginSendGetCommand(ISensor sensor, Action<TSControl.SCRATCHPADDATA> callBack)
        {
            if (CheckInstance(sensor) && GetDiagnosticsInterface(sensor) != null)
            {
                var command = new CommandItem();
                command.GetFunction(sensor, BeginSendGetCommandInThread, callBack);
                // The bool returned is whether the Begin step was issued. The scratchpad contents
                // arrive later through the Action<SCRATCHPADDATA> callback.
                return command.GetCommand<bool>(CommandItem.Attribute.Begin, CommandItem.ID.Face2Update);
            }
            return false;
        }

        /// <summary>
        /// Begin Send Get Command
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static object BeginSendGetCommandInThread(CommandItem data)
        {
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    var ssiDiagnostics = GetDiagnosticsInterface(data.Sensor);
                    // As with the set command, one byte value serves as both the command ID and
                    // the reply message ID.
                    byte byteArrayCommandID = 0xBB; // Refer to TS Serial/Bluetooth API document
                    byte byteArrayReturnMessageID = 0xBB; // Refer to TS Serial/Bluetooth API document
                    // A 4098-byte buffer is passed to BeginSendGetCommand to receive the reply.
                    var returnMessage = new byte[4098];
                    if (ssiDiagnostics != null)
                    {
                        // The CommandItem is passed as the async state, which is how the caller's
                        // callback travels with the IAsyncResult to EndSendGetCommandInThread.
                        ssiDiagnostics.BeginSendGetCommand(byteArrayCommandID, returnMessage, byteArrayReturnMessageID, OnSendGetCommandCompleted, data);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// On Send Get Command Completed
        /// </summary>
        /// <param name="result"></param>
        private static void OnSendGetCommandCompleted(IAsyncResult result)
        {
            var command = new CommandItem();
            // This mirrors the set path: the result is queued as an End command on Face2Update
            // using the static Sensor member.
            command.SetFunction(Sensor, result, EndSendGetCommandInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.Face2Update);
        }

        /// <summary>
        /// End Send Get Command
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool EndSendGetCommandInThread(CommandItem data)
        {
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    var ssiDiagnostics = GetDiagnosticsInterface(data.Sensor);
                    // A default scratchpad is created before the End call, so the callback still
                    // gets a value if EndSendGetCommand or the conversion throws.
                    TSControl.SCRATCHPADDATA scratchPadData = new TSControl.SCRATCHPADDATA();
                    IAsyncResult result = data.GetInput<IAsyncResult>();
                    if (result != null && ssiDiagnostics != null)
                    {
                        try
                        {
                            // The reply bytes returned by EndSendGetCommand are parsed by
                            // GetDataFromBytes. Exceptions are swallowed, and true is returned
                            // only after a successful parse.
                            scratchPadData = TSControl.ScratchpadData.GetDataFromBytes(ssiDiagnostics.EndSendGetCommand(result));
                            return true;
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // The callback runs in finally with either the parsed data or the
                            // default instance, so a caller cannot tell success from failure by
                            // the argument's presence.
                            var callBack = GetCallBack(result) as Action<TSControl.SCRATCHPADDATA>;
                            if (callBack != null)
                            {
                                callBack.Invoke(scratchPadData);
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Is Use Diagnostics
        /// </summary>
        /// <returns></returns>
        public static bool IsUseDiagnostics(ISensor sensor)
        {
            // This is the same check the diagnostic Begin methods make before queuing anything.
            return CheckInstance(sensor) && GetDiagnosticsInterface(sensor) != null;
        }
        #endregion

        #region Get & Set methods for wifi settings

        /// <summary>
        /// Set Wifi settings
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="wifiChannel"></param>
        /// <param name="indoorOnly"></param>
        /// <param name="callBack"></param>
        public static bool SetWifiSettings(ISensor sensor, WifiConfiguration.Channel wifiChannel, bool indoorOnly, Action callBack)
        {
            // The Wi-Fi interface is checked before queuing, so a sensor without it returns false
            // and the callback is never invoked.
            if (CheckInstance(sensor) && GetWifiConfigurationInterface(sensor) != null)
            {
                var command = new CommandItem();
                // Channel and indoor flag travel together as one WiFiParameter input.
                var wifiParameter = new WiFiParameter(wifiChannel, indoorOnly);
                command.SetFunction(sensor, wifiParameter, SetWifiSettingsInThread, callBack);
                return command.SetCommand();
            }
            return false;
        }

        /// <summary>
        /// Get Wifi Configuration Interface
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        private static ISsiWifiConfiguration GetWifiConfigurationInterface(ISensor sensor)
        {
            return sensor?.GetInterface<ISsiWifiConfiguration>();
        }

        /// <summary>
        /// Set Wifi settings
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool SetWifiSettingsInThread(CommandItem data)
        {
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    var wifiConfiguration = GetWifiConfigurationInterface(data.Sensor);
                    var wifiParameter = data.GetInput<WiFiParameter>();
                    if (wifiConfiguration != null && wifiParameter != null)
                    {
                        // The current settings are read first, and only their channel and
                        // restrictions entries are changed and sent back. Other parameter types,
                        // such as encryption, are not included in the list passed to
                        // SetWifiSettings.
                        var param = wifiConfiguration.GetWifiSettings().Parameters;
                        var newParam = new List<IWifiParameter>();
                        // The first Channel-typed entry is used only if it implements
                        // IWifiParameterChannel. Otherwise no channel entry is sent.
                        if(param.FirstOrDefault(x => x.Type == WifiParameterType.Channel) is IWifiParameterChannel channel)
                        {
                            channel.Channel = wifiParameter.Channel;
                            newParam.Add(channel);
                        }
                        if(param.FirstOrDefault(x => x.Type == WifiParameterType.Restrictions) is IWifiParameterRestrictions restrictions)
                        {
                            // Only IndoorOnly comes from the caller. Country code AutoSelectDFS,
                            // UseDFS60s true and UseDFS600s false are written every time.
                            restrictions.CountryCode = CountryCode.AutoSelectDFS;
                            restrictions.IndoorOnly = wifiParameter.IsIndoorOnly;
                            restrictions.UseDFS60s = true;
                            restrictions.UseDFS600s = false;
                            newParam.Add(restrictions);
                        }
                        try
                        {
                            // If neither entry was found, an empty parameter list is sent.
                            // Exceptions from SetWifiSettings are swallowed, and the method still
                            // returns true afterwards.
                            wifiConfiguration.SetWifiSettings(new WifiSettings(newParam));
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // The callback is taken from data.Callback here, because this path is
                            // synchronous, unlike the diagnostics End methods that use
                            // GetCallBack. It runs whether or not the set threw.
                            var callBack = data.Callback as Action;
                            if (callBack != null)
                            {
                                callBack.Invoke();
                            }
                        }
                        return true;

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Get Channel Parameter
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="wifiChannel"></param>
        /// <param name="indoorOnly"></param>
        /// <returns></returns>
        public static bool GetChannelParameter(ISensor sensor, ref WifiConfiguration.Channel wifiChannel, ref bool indoorOnly)
        {
            if (CheckInstance(sensor) && GetWifiConfigurationInterface(sensor) != null)
            {
                var command = new CommandItem();
                command.GetFunction(sensor, GetWifiSettingsInThread);
                // A null result means the InThread step returned null. In that case the ref
                // arguments keep their incoming values and false is returned.
                var wifiParameter = command.GetCommand<WiFiParameter>();
                if(wifiParameter != null)
                {
                    wifiChannel = wifiParameter.Channel;
                    indoorOnly = wifiParameter.IsIndoorOnly;
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Get Wifi settings
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static object GetWifiSettingsInThread(CommandItem data)
        {
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    var wifiConfiguration = GetWifiConfigurationInterface(data.Sensor);
                    if (wifiConfiguration != null)
                    {
                        // Ch01 and false are the defaults, so a sensor whose settings lack a
                        // channel or restrictions entry reports those values.
                        var channel = WifiConfiguration.Channel.Ch01;
                        var indoorOnly = false;
                        var param = wifiConfiguration.GetWifiSettings().Parameters;
                        if (param.FirstOrDefault(x => x.Type == WifiParameterType.Channel) is IWifiParameterChannel wifiChannel)
                        {
                            channel = wifiChannel.Channel;
                        }
                        if (param.FirstOrDefault(x => x.Type == WifiParameterType.Restrictions) is IWifiParameterRestrictions restrictions)
                        {
                            indoorOnly = restrictions.IndoorOnly;
                        }
                        return new WiFiParameter(channel, indoorOnly);

                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Is Supported Channel
        /// </summary>
        /// <param name="sensor"></param>
        /// <returns></returns>
        public static bool IsSupportedChannel(ISensor sensor)
        {
            if (CheckInstance(sensor) && GetWifiConfigurationInterface(sensor) != null)
            {
                var command = new CommandItem();
                command.GetFunction(sensor, IsSupportedInThread);
                return command.GetCommand<bool>();
            }
            return false;
        }

        /// <summary>
        /// Is Supported Channel
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static object IsSupportedInThread(CommandItem data)
        {
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    var wifiConfiguration = GetWifiConfigurationInterface(data.Sensor);
                    if (wifiConfiguration != null)
                    {
                        // The support check covers only the Channel parameter type, and its bool
                        // is boxed as the object result for GetCommand<bool>.
                        return wifiConfiguration.IsSupported(WifiParameterType.Channel);

                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Set Wifi Password
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="wifiPassword"></param>
        /// <param name="callBack"></param>
        public static bool SetWifiPassword(ISensor sensor, string wifiPassword, Action<bool> callBack)
        {
            if (CheckInstance(sensor) && GetWifiConfigurationInterface(sensor) != null)
            {
                var command = new CommandItem();
                // The password string is the command input, and the Action<bool> is stored as the
                // command's callback.
                command.SetFunction(sensor, wifiPassword, SetWifiPasswordInThread, callBack);
                return command.SetCommand();
            }
            return false;
        }

        /// <summary>
        /// Set Wifi Password
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool SetWifiPasswordInThread(CommandItem data)
        {
            try
            {
                if (data != null)
                {
                    if (CheckInstance(data.Sensor))
                    {
                        var wifiConfiguration = GetWifiConfigurationInterface(data.Sensor);
                        // A null password or a missing Wi-Fi interface returns false without
                        // invoking the callback.
                        var password = data.GetInput<string>();
                        if (wifiConfiguration != null && password != null)
                        {
                            var param = wifiConfiguration.GetWifiSettings().Parameters;
                            var newParam = new List<IWifiParameter>();
                            // Only the encryption entry is changed and sent. If the settings have
                            // no encryption entry, an empty list is still sent and the callback
                            // still receives true.
                            if (param.FirstOrDefault(x => x.Type == WifiParameterType.Encryption) is IWifiParameterEncryption enc)
                            {
                                // Encryption is set to WPA2 every time, with the supplied password
                                // as the key.
                                enc.Encryption = EncryptionType.WPA2;
                                enc.Key = password;
                                newParam.Add(enc);
                            }
                            wifiConfiguration.SetWifiSettings(new WifiSettings(newParam));

                            // true reaches the callback only after SetWifiSettings returns without
                            // throwing.
                            var callBack = data.Callback as Action<bool>;
                            if (callBack != null)
                            {
                                callBack.Invoke(true);
                            }
                            return true;

                        }
                    }
                }
            }
            catch
            {
                // Any exception while reading or writing the settings reports false to the
                // callback, and the method then returns false.
                var callBack = data.Callback as Action<bool>;
                if (callBack != null)
                {
                    callBack.Invoke(false);
                }
            }
            return false;
        }

        /// <summary>
        /// Get Wifi Password
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="wifiPassword"></param>
        public static bool GetWifiPassword(ISensor sensor, ref string wifiPassword)
        {
            if (CheckInstance(sensor) && GetWifiConfigurationInterface(sensor) != null)
            {
                var command = new CommandItem();
                command.GetFunction(sensor, GetWifiPasswordInThread);
                // The encryption parameter object itself comes back from the command, and its Key
                // is read here. A null result leaves wifiPassword unchanged.
                var enc = command.GetCommand<IWifiParameterEncryption>();
                if (enc != null)
                {
                    wifiPassword = enc.Key;
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Get Wifi Password
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static object GetWifiPasswordInThread(CommandItem data)
        {
            if (data != null)
            {
                if (CheckInstance(data.Sensor))
                {
                    var wifiConfiguration = GetWifiConfigurationInterface(data.Sensor);
                    if (wifiConfiguration != null)
                    {
                        var param = wifiConfiguration.GetWifiSettings().Parameters;
                        // The first Encryption-typed entry is returned only if it implements
                        // IWifiParameterEncryption. Otherwise null is returned and GetWifiPassword
                        // reports false.
                        if (param.FirstOrDefault(x => x.Type == WifiParameterType.Encryption) is IWifiParameterEncryption enc)
                        {
                            return enc;
                        }
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
