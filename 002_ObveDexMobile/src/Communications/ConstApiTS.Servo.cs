/*
 * Static helpers that drive a sensor's servo turns, face changes, joystick motion and target
 * searches through the SSI interfaces it exposes. Asynchronous operations follow one chain: a
 * public or Main method builds device settings and hands them with a handler to a Begin
 * CommandItem; the handler calls the device's Begin method with a completion callback; that
 * callback queues an End CommandItem on the class-level Sensor, whose handler calls the matching
 * End method and reports to the caller's callback. Waiting variants queue a single CommandItem
 * instead. Turn settings subtract m_AngleOffset, which CheckRotatedAngle adds back, and
 * JoystickTurn waits on the static _isEnd and _result flags.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using Brimeto.Ssi;
using Brimeto.Ssi.Interfaces.Joystick;
using Brimeto.Ssi.Interfaces.Servo;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation.Search;

namespace ObveDex.Mobile.Communications
{
    public partial class ConstApiTS
    {
        /// <summary>
        /// Returns true when the turn target in prm, shifted back by m_AngleOffset, lies within 5
        /// degrees of the last horizontal angle read from sphericalAngles. A null prm gives false.
        /// </summary>
        private static bool CheckRotatedAngle(ITurnToParameterAngle prm, SphericalAngles sphericalAngles)
        {
            if (prm != null)
            {
                // CreateTurnToSettings subtracted m_AngleOffset before sending the angle, so
                // adding it here brings the target into the same frame as the last reading. The
                // two methods must change together.
                Angle tmp = Angle.Normalization(prm.Angles.HorizontalAngle + m_AngleOffset);

                Angle LastHz, LastV;
                GetLastAngles(sphericalAngles, out LastHz, out LastV);
                // When the two angles sit on either side of zero, the absolute difference lands
                // close to 2π instead of close to 0. That is why the test below accepts both ends
                // of the range.
                Angle dtmp = Math.Abs((double)(LastHz - tmp));
                Angle dif = Angle.DegreeToRadian(5);
                // Example, with dif about 0.0873: LastHz 0.02 and tmp 6.27 give dtmp 6.25, which
                // is above 2π minus dif (about 6.196), so the result is true. LastHz 1.0 and tmp
                // 1.05 give 0.05, below dif, so also true. LastHz 1.0 and tmp 1.2 give 0.2, so
                // false.
                if (0 <= dtmp && dtmp < dif || (2 * Math.PI - dif) < dtmp && dtmp <= 2 * Math.PI) return true;
            }
            return false;
        }
        #region TrunTo

        /// <summary>
        /// Starts a turn without waiting. It builds TurnToSettings and queues a Begin/Turn
        /// CommandItem whose handler, BeginTurnInThread, starts the servo turn; callBack travels
        /// with the command and is run by EndTurnToMain. Returns true as soon as a servo interface
        /// is found, even if the settings could not be built and nothing was queued.
        /// </summary>
        private static bool BeginTurnMain(ISensor sensor, Angle horizontalAngle, Angle verticalAngle, bool bTurnSlow, Action callBack)
        {
            if (CheckInstance(sensor))
            {
                ISsiServo servo = GetServoInterface(sensor);
                if (servo != null && horizontalAngle != double.NaN && verticalAngle != double.NaN)
                {
                    // A slow turn uses a speed of 0.2. Otherwise DataEmpty is passed, and
                    // CreateTurnToFeasure adds a speed feature only when that value reports
                    // HasValue.
                    Angle speed = bTurnSlow ? 0.2 : Angle.DataEmpty;
                    TurnToSettings setting = CreateTurnToSettings(servo, horizontalAngle, verticalAngle, speed);
                    if (setting != null)
                    {
                        // The command is the only carrier of setting and callBack to the later
                        // steps. The result of SetCommand is not checked here.
                        CommandItem ts = new CommandItem();
                        ts.SetFunction(sensor, setting, BeginTurnInThread, callBack);
                        ts.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.Turn);
                    }
                    return true; ;
                }
            }
            return false;
        }

        /// <summary>
        /// Handler for the Begin/Turn command. It reads back the TurnToSettings stored by
        /// BeginTurnMain and starts the asynchronous turn, passing the CommandItem itself as the
        /// async state of the call.
        /// </summary>
        private static bool BeginTurnInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiServo servo = GetServoInterface(data.Sensor);
                TurnToSettings setting = data.GetInput<TurnToSettings>();
                if (servo != null && setting != null)
                {
                    servo.BeginTurnTo(setting, OnTurnToCompleted, data);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Runs when the servo reports the turn finished. It does not end the turn itself; it
        /// queues an End/Turn command so that EndTurnInThread calls EndTurnTo. It uses the
        /// class-level Sensor, not the sensor the turn was started with.
        /// </summary>
        private static void OnTurnToCompleted(IAsyncResult ar)
        {
            CommandItem end = new CommandItem();
            end.SetFunction(Sensor, ar, EndTurnInThread);
            end.SetCommand(CommandItem.Attribute.End, CommandItem.ID.Turn);
        }
        private static bool EndTurnInThread(CommandItem data)
        {
            if (data != null)
            {
                // The IAsyncResult stored by OnTurnToCompleted is read back here. A missing one
                // makes EndTurnToMain return false without running any callback.
                IAsyncResult ar = data.GetInput<IAsyncResult>();
                return EndTurnToMain(data.Sensor, ar);
            }
            return false;
        }

        /// <summary>
        /// Completes the turn with EndTurnTo and returns true only if that call succeeds.
        /// Cancellation, timeout and other SsiException failures are swallowed and yield false.
        /// </summary>
        private static bool EndTurnToMain(ISensor sensor, IAsyncResult ar)
        {
            if (CheckInstance(sensor) && ar != null)
            {
                try
                {
                    ISsiServo servo = GetServoInterface(sensor);
                    if (servo != null)
                    {
                        servo.EndTurnTo(ar);
                        return true;
                    }
                }
                catch (Brimeto.Ssi.OperationCanceledException)
                {
                }
                catch (OperationTimeoutException)
                { 
                }
                catch (SsiException)
                {
                }
                finally
                {
                    // The finally block runs the caller's Action both on success and on each
                    // caught failure. So a callback passed to BeginTurnMain fires when the turn
                    // ends either way, provided the sensor check passed and ar was not null.
                    Action callBack = GetCallBack(ar) as Action;
                    callBack?.Invoke();
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the turn request. Returns null when servo is null, when either angle lacks a
        /// value or is NaN, or when assigning the angles throws.
        /// </summary>
        private static TurnToSettings CreateTurnToSettings(ISsiServo servo, Angle horizontalAngle, Angle verticalAngle, Angle speed)
        {

            if (servo != null && horizontalAngle.HasValue && verticalAngle.HasValue
                && !double.IsNaN(horizontalAngle) && !double.IsNaN(verticalAngle))
            {
                // Units is the parameter type requested, so the cast to ITurnToParameterAngle
                // depends on the servo returning an angle parameter for it.
                ITurnToParameterAngle input = (ITurnToParameterAngle)servo.CreateTurnToParameter(TurnToParameterType.Units);
                Angle tmp = Angle.Normalization(horizontalAngle - m_AngleOffset);
                try
                {
                    input.Angles = new SphericalAngles(tmp, verticalAngle);
                    // CreateTurnToFeasure is an iterator, so its body (including the cast and the
                    // speed assignment) runs only when the sequence is enumerated. That need not
                    // happen inside this try.
                    IEnumerable<ITurnToFeature> ttf = CreateTurnToFeasure(servo, speed);
                    return new TurnToSettings(input, ttf);
                }
                catch
                {
                    return null;
                }
            }
            return null;


        }
        /// <summary>
        /// Yields one speed feature when speed has a value, and an empty sequence otherwise. An
        /// unset speed therefore leaves the turn without any speed feature.
        /// </summary>
        private static IEnumerable<ITurnToFeature> CreateTurnToFeasure(ISsiServo servo, Angle speed)
        {
            if (servo != null && speed.HasValue)
            {
                ITurnToFeatureSpeed ttf = (ITurnToFeatureSpeed)servo.CreateTurnToFeature(TurnToFeatureType.Speed);
                ttf.Speed = speed;
                yield return ttf;
            }
        }
        /// <summary>
        /// Returns the sensor's ISsiServo, or null. A null sensor gives null rather than an
        /// exception.
        /// </summary>
        private static ISsiServo GetServoInterface(ISensor sensor)
        {
            if (sensor != null && sensor.GetInterface<ISsiServo>() != null)
            {
                return sensor.GetInterface<ISsiServo>();
            }
            return null;
        }
        #endregion TrunTo

        #region Flip

        /// <summary>
        /// With bWaitForFinish, the face change goes through ChangeFaceMain, and the result comes
        /// from SetCommand(10000). Otherwise the change is only queued: the result tells whether
        /// queuing worked, and callBack runs when EndChangeFaceMain finishes.
        /// </summary>
        public static bool Flip(ISensor sensor, bool bWaitForFinish, Action callBack)
        {
            if (bWaitForFinish)
            {
                return Flip(sensor);
            }
            else
            {
                return BeginFlipMain(sensor, callBack);
            }
        }

        private static bool Flip(ISensor sensor)
        {
            // Returns false before anything is queued when the sensor check fails or the sensor
            // has no ISsiFace.
            if (CheckInstance(sensor))
            {
                ISsiFace face = GetFaceInterface(sensor);
                if (face != null)
                {
                    return ChangeFaceMain(sensor, face);
                }
            }
            return false;
        }

        /// <summary>
        /// Queues ChangeFaceInThread with the face interface as its input, and returns whatever
        /// SetCommand(10000) returns.
        /// </summary>
        private static bool ChangeFaceMain(ISensor sensor, ISsiFace face)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, face, ChangeFaceInThread);

            return command.SetCommand(10000);
        }

        /// <summary>
        /// Calls the synchronous ChangeFace on the ISsiFace stored by ChangeFaceMain. An
        /// SsiException yields false instead of propagating.
        /// </summary>
        private static bool ChangeFaceInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                try
                {
                    ISsiFace face = data.GetInput<ISsiFace>();
                    if (face != null)
                    {
                        face.ChangeFace();
                        return true;
                    }
                }
                catch (SsiException)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Queues a Begin/Flip command that carries callBack. It returns the SetCommand result,
        /// whereas BeginTurnMain ignores that result.
        /// </summary>
        private static bool BeginFlipMain(ISensor sensor, Action callBack)
        {
            if (CheckInstance(sensor))
            {
                ISsiFace face = GetFaceInterface(sensor);
                if (face != null)
                {
                    CommandItem command = new CommandItem();
                    command.SetFunction(sensor, face, BeginFlipInThread, callBack);
                    return command.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.Flip);
                }
            }
            return false;
        }
        /// <summary>
        /// Fetches the face interface from the sensor again rather than from the command input. It
        /// then starts the change with the command as the async state.
        /// </summary>
        private static bool BeginFlipInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiFace face = GetFaceInterface(data.Sensor);
                if (face != null)
                {
                    face.BeginChangeFace(OnFlipCompleted, data);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Like OnTurnToCompleted, this turns the device completion into an End/Flip command on the
        /// class-level Sensor.
        /// </summary>
        private static void OnFlipCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndChangeFaceInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.Flip);
        }

        private static bool EndChangeFaceInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                // A command without an IAsyncResult returns false here, and the caller's callback
                // is then never invoked.
                IAsyncResult ar = data.GetInput<IAsyncResult>();
                if (ar != null)
                {
                    return EndChangeFaceMain(data.Sensor, ar);
                }
            }
            return false;
        }

        /// <summary>
        /// The finally block invokes the Action found for ar whether EndChangeFace succeeded or
        /// threw an SsiException. Other exception types still propagate, but only after the
        /// callback has run.
        /// </summary>
        private static bool EndChangeFaceMain(ISensor sensor, IAsyncResult ar)
        {
            if (CheckInstance(sensor) && ar != null)
            {
                try
                {
                    ISsiFace face = GetFaceInterface(sensor);
                    if (face != null)
                    {
                        face.EndChangeFace(ar);
                        return true;
                    }
                }
                catch (SsiException)
                {
                }
                finally
                {
                    Action callBack = GetCallBack(ar) as Action;
                    callBack?.Invoke();
                }
            }
            return false;
        }

        private static ISsiFace GetFaceInterface(ISensor sensor)
        {
            if (sensor != null && sensor.GetInterface<ISsiFace>() != null)
            {
                return sensor.GetInterface<ISsiFace>();
            }
            return null;
        }
        #endregion Flip

        #region Joystick

        /// <summary>
        /// Starts variable-direction joystick motion and waits, without blocking the caller's
        /// thread, until the queued start has run. Speeds are percentages of the device maximum
        /// (see CalcSpeed). Returns the joystick when the start succeeded, and null when it failed
        /// or no settings could be built. If SetCommand returns false, the joystick is returned
        /// without waiting.
        /// </summary>
        public static async Task<ISsiJoystick> JoystickTurn(ISensor sensor, int horizontalSpeed, int verticalSpeed, int acceleration)
        {
            if (CheckInstance(sensor))
            {
                ISsiJoystick joystick = GetJoysticInterface(sensor);
                if (joystick != null)
                {
                    IJoystickTurnVariableDirection settings = CreateJoystickSettings(joystick, horizontalSpeed, verticalSpeed, acceleration);
                    if (settings != null)
                    {
                        CommandItem command = new CommandItem();
                        // _isEnd and _result are static and shared with StartJoystickInThread.
                        // They are cleared under _syncObject before queuing, so flags left over
                        // from an earlier call cannot end this wait at once.
                        lock (_syncObject)
                        {
                            _isEnd = false;
                            _result = false;
                        }
                        command.SetFunction(sensor, settings, StartJoystickInThread);
                        if (command.SetCommand())
                        {
                            // Polls every 50 ms. The loop ends only when StartJoystickInThread
                            // sets _isEnd, and it has no timeout.
                            while (!_isEnd)
                            {
                                await Task.Delay(50);
                            }
                            return _result ? joystick : null;
                        }

                        return joystick;
                    }
                }
            }
            return null;
        }
        
        /// <summary>
        /// Runs the start and publishes its result. Both flags are written inside one lock, with
        /// _result set before _isEnd, and the wait loop in JoystickTurn relies on that order.
        /// </summary>
        private static bool StartJoystickInThread(CommandItem data)
        {
            if (data != null)
            {
                IJoystickTurnVariableDirection setting = data.GetInput<IJoystickTurnVariableDirection>();
                lock (_syncObject)
                {
                    _result = StartJoystickMain(data.Sensor, setting);
                    _isEnd = true;
                }
            }
            return _result;
        }

        /// <summary>
        /// The inner catch turns a failure of StartJoystick into false. The outer catch handles
        /// exceptions from the checks and the interface lookup by showing them through
        /// MesBox.ShowUnexpected, then returns false.
        /// </summary>
        private static bool StartJoystickMain(ISensor sensor, IJoystickTurnVariableDirection input)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    ISsiJoystick instance = GetJoysticInterface(sensor);
                    if (instance != null && input != null)
                    {
                        try
                        {
                            instance.StartJoystick(input);
                            return true;
                        }catch
                        {
                            return false;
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
        /// <summary>
        /// Starts the joystick asynchronously without an async state. As a result,
        /// EndStartJoystickMain finds no Action&lt;Exception&gt; in AsyncState and reports to no
        /// callback.
        /// </summary>
        private static bool BeginStartJoystickInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiJoystick joystick = GetJoysticInterface(data.Sensor);
                IJoystickTurnVariableDirection turnVariableDirection = data.GetInput<IJoystickTurnVariableDirection>();
                if (joystick != null && turnVariableDirection != null)
                {
                    joystick.BeginStartJoystick(turnVariableDirection, OnBeginStartJoystickCompleted);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Queues End/JoystickStart so that EndStartJoystickMain completes the start. It serves
        /// both asynchronous start paths in this file.
        /// </summary>
        private static void OnBeginStartJoystickCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStartJoystickInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.JoystickStart);
        }
        private static bool EndStartJoystickInThread(CommandItem data)
        {
            if (data != null)
            {
                IAsyncResult ar = data.GetInput<IAsyncResult>();
                return EndStartJoystickMain(data.Sensor, ar);
            }
            return false;
        }
        /// <summary>
        /// Completes an asynchronous joystick start and reports the outcome through the
        /// Action&lt;Exception&gt; carried as the async state: null on success, the caught
        /// exception otherwise. Returns true only on success. If the joystick interface is missing,
        /// no callback runs and nothing is thrown.
        /// </summary>
        private static bool EndStartJoystickMain(ISensor sensor, IAsyncResult ar)
        {
            if (CheckInstance(sensor) && ar != null)
            {
                // For preset-direction starts, this is the callBack that
                // BeginStartJoystickDirectionPresetInThread passed as input[1]. Any other async
                // state yields null here, and no reporting happens.
                Action<Exception> callBack = ar.AsyncState as Action<Exception>;
                try
                {
                    ISsiJoystick joystick = GetJoysticInterface(sensor);
                    if (joystick != null)
                    {
                        joystick.EndStartJoystick(ar);

                        if (callBack != null)
                            callBack((Exception)null);
                        
                        return true;
                    }
                }
                catch (Brimeto.Ssi.OperationCanceledException ex)
                {
                    if (callBack != null)
                        callBack(ex);
                    
                }
                catch (OperationTimeoutException ex)
                {
                    if (callBack != null)
                        callBack(ex);
                    
                }
                catch (Brimeto.Ssi.Interfaces.TotalStation.Targets.NoTargetException ex)
                {
                    if (callBack != null)
                        callBack(ex);
                    
                }
                catch (Exception ex)
                {
                    if (callBack != null)
                        callBack(ex);
                    
                }
            }
            return false;
        }

        
        private static ISsiJoystick GetJoysticInterface(ISensor sensor)
        {
            if (sensor != null && sensor.GetInterface<ISsiJoystick>() != null)
            {
                return sensor.GetInterface<ISsiJoystick>();
            }
            return null;
        }

        /// <summary>
        /// Returns null when the joystick does not support variable-direction turns. Both speeds
        /// are converted from percentages by CalcSpeed before the settings are returned.
        /// </summary>
        private static IJoystickTurnVariableDirection CreateJoystickSettings(ISsiJoystick instance, int horizontalSpeed, int verticalSpeed, int acceleration)
        {
            if (instance != null && instance.IsSupported(JoystickTurnType.VariableDirection))
            {
                IJoystickTurnVariableDirection settings = (IJoystickTurnVariableDirection)instance.CreateTurn(JoystickTurnType.VariableDirection);
                settings.HorizontalSpeed = CalcSpeed(settings, horizontalSpeed);
                settings.VerticalSpeed = CalcSpeed(settings, verticalSpeed);
                return settings;
            }
            return null;
        }

        /// <summary>
        /// Scales a percentage to a device speed and clamps it to plus or minus MaximumSpeed. With
        /// MaximumSpeed 2: input 50 gives 1, which is in range and kept. Input 150 gives 3, out of
        /// range, so deal is 2. Input -150 gives -3, below -2, so deal is -2.
        /// </summary>
        private static double CalcSpeed(IJoystickTurnVariableDirection param, int input)
        {
            double frt = param.MaximumSpeed * input / 100;
            double deal = (frt < (-param.MaximumSpeed)) ? -param.MaximumSpeed : param.MaximumSpeed;
            return ((-param.MaximumSpeed <= frt) && (frt <= param.MaximumSpeed)) ? frt : deal;
        }

        /// <summary>
        /// Queues a stop with no input and returns whatever SetCommand returns.
        /// </summary>
        public static bool JoystickStop(ISensor sensor)
        {
            if (CheckInstance(sensor))
            {
                CommandItem command = new CommandItem();
                command.SetFunction(sensor, null, StopJoystickInThread);
                return command.SetCommand();
            }
            return false;
        }

        private static bool StopJoystickInThread(CommandItem data)
        {
            if (data != null)
            {
                return StopJoystickMain(data.Sensor);
            }
            return false;
        }
        /// <summary>
        /// Exceptions from the checks or from StopJoystick are shown through MesBox.ShowUnexpected
        /// and yield false.
        /// </summary>
        private static bool StopJoystickMain(ISensor sensor)
        {
            try
            {
                if (CheckInstance(sensor))
                {
                    ISsiJoystick instance = GetJoysticInterface(sensor);
                    if (instance != null)
                    {
                        instance.StopJoystick();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return false;

        }
        /// <summary>
        /// Starts an asynchronous stop. Completion goes through OnBeginStopJoystickCompleted and an
        /// End/JoystickStop command to EndStopJoystickMain.
        /// </summary>
        private static bool BeginStopJoystickInThread(CommandItem data)
        {
            if (data != null)
            {
                data.Sensor.GetInterface<ISsiJoystick>().BeginStopJoystick(OnBeginStopJoystickCompleted);
                return true;
            }
            return false;
        }
        private static void OnBeginStopJoystickCompleted(IAsyncResult ar)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(Sensor, ar, EndStopJoystickInThread);
            command.SetCommand(CommandItem.Attribute.End, CommandItem.ID.JoystickStop);
        }
        private static bool EndStopJoystickInThread(CommandItem data)
        {
            if (data != null)
            {
                IAsyncResult ar = data.GetInput<IAsyncResult>();
                return EndStopJoystickMain(data.Sensor, ar);
            }
            return false;
        }

        /// <summary>
        /// Unlike EndStartJoystickMain, this has no try block, so an exception from EndStopJoystick
        /// reaches the caller of EndStopJoystickInThread.
        /// </summary>
        private static bool EndStopJoystickMain(ISensor sensor, IAsyncResult ar)
        {
            if (CheckInstance(sensor) && ar != null)
            {
                ISsiJoystick instance = sensor.GetInterface<ISsiJoystick>();
                if (instance != null)
                {
                    instance.EndStopJoystick(ar);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts joystick motion in a preset direction without waiting, and returns the joystick
        /// at once. Returns null when the sensor check fails, there is no joystick, or preset
        /// directions are unsupported. Later, callBack receives null on success or the exception on
        /// failure from EndStartJoystickMain.
        /// </summary>
        public static ISsiJoystick BeginStartJoystick(ISensor sensor, DirectionPreset direction, double speed, Action<Exception> callBack)
        {
            if (CheckInstance(sensor))
            {

                ISsiJoystick joystick = GetJoysticInterface(sensor);
                if (joystick != null)
                {
                    IJoystickTurnPresetDirection param = CreateJoystickSettings(joystick, direction, speed);
                    if (param != null)
                    {
                        // The settings and callBack travel together as a two-item list.
                        // BeginStartJoystickDirectionPresetInThread relies on this order, reading
                        // input[0] as the turn and input[1] as the async state.
                        List<object> input = new List<object>() { param, callBack };
                        CommandItem command = new CommandItem();
                        command.SetFunction(sensor, input, BeginStartJoystickDirectionPresetInThread); ;
                        command.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.JoystickStart);
                        return joystick;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Overload for preset directions. Here speed is passed as given, without the percentage
        /// scaling that CalcSpeed applies to variable-direction turns.
        /// </summary>
        private static IJoystickTurnPresetDirection CreateJoystickSettings(ISsiJoystick instance, DirectionPreset direction, double speed)
        {
            if (instance != null && instance.IsSupported(JoystickTurnType.PresetDirection))
            {
                IJoystickTurnPresetDirection settings = (IJoystickTurnPresetDirection)instance.CreateTurn(JoystickTurnType.PresetDirection);
                settings.Speed = speed;
                settings.Preset = direction;
                return settings;
            }
            return null;
        }

        private static bool BeginStartJoystickDirectionPresetInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiJoystick joystick = GetJoysticInterface(data.Sensor);
                List<object> input = data.GetInput<List<object>>();
                if (joystick != null && input != null)
                {
                    // If input[0] is not an IJoystickTurn, the as cast yields null, and that null
                    // is what BeginStartJoystick receives.
                    IJoystickTurn param  =  input[0] as IJoystickTurn;
                    joystick.BeginStartJoystick(param, OnBeginStartJoystickCompleted, input[1]);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads MaximumSpeed by creating a throwaway preset-direction turn. Returns 0 when the
        /// sensor check fails, there is no joystick, or presets are unsupported.
        /// </summary>
        public static double GetJoysticTrackSpeedMaximum(ISensor sensor)
        {
            double result = 0;
            if (CheckInstance(sensor))
            {
                ISsiJoystick joystick = GetJoysticInterface(sensor);
                if (joystick != null && joystick != null && joystick.IsSupported(JoystickTurnType.PresetDirection))
                {
                    IJoystickTurnPresetDirection settings = (IJoystickTurnPresetDirection)joystick.CreateTurn(JoystickTurnType.PresetDirection);
                    return settings.MaximumSpeed;
                }
            }
            return result;
        }

        #endregion Joystick

        #region Search

        /// <summary>
        /// Runs a target search over the given ranges. With bWaitForFinish, it returns whether the
        /// search completed. Otherwise it starts SearchAsync and returns true even if nothing could
        /// be started.
        /// </summary>
        public static bool Search(ISensor sensor, Angle horizontalRange, Angle verticalRange, bool bWaitForFinish)
        {
            if (bWaitForFinish)
            {
                return Search(sensor, horizontalRange, verticalRange);
            }
            else
            {
                SearchAsync(sensor, horizontalRange, verticalRange);
                return true;
            }
        }

        /// <summary>
        /// Queues CancelSearchInThread through GetFunction and reads its result with
        /// GetCommand&lt;bool&gt;. That value is discarded.
        /// </summary>
        public static void CancelSearch(ISensor sensor)
        {
            CommandItem command = new CommandItem();
            command.GetFunction(sensor, CancelSearchInThread);
            command.GetCommand<bool>();
        }

        /// <summary>
        /// The search is cancelled only when SearchState is not Empty; in every case the method returns
        /// true.
        /// </summary>
        private static object CancelSearchInThread(CommandItem data)
        {
            if (data != null)
            {
                ISsiSearch searchProvider = data.Sensor.GetInterface<ISsiSearch>();
                if (searchProvider != null && searchProvider.SearchState != SearchState.Empty)
                {
                    searchProvider.CancelSearch();
                }
            }
            return true;
        }

        /// <summary>
        /// Searches and waits: it builds clamped settings and returns the outcome of SearchMain.
        /// When a range lacks a value, the settings are null and SearchInThread returns false.
        /// </summary>
        private static bool Search(ISensor sensor, Angle horizontalRange, Angle verticalRange)
        {
            if (CheckInstance(sensor))
            {
                ISsiSearch searchProvider = sensor.GetInterface<ISsiSearch>();
                if (searchProvider != null)
                {
                    ISearchParameterRelativeAngles settings = CreateSearchSettings(searchProvider, horizontalRange, verticalRange);
                    return SearchMain(sensor, settings);
                }
            }
            return false;
        }

        private static bool SearchMain(ISensor sensor, ISearchParameterRelativeAngles param)
        {
            CommandItem command = new CommandItem();
            command.SetFunction(sensor, param, SearchInThread);
            return command.SetCommand();
        }

        /// <summary>
        /// Runs the search synchronously. A cancel, timeout or no-target exception yields false;
        /// any other exception propagates.
        /// </summary>
        private static bool SearchInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISearchParameterRelativeAngles param = data.GetInput<ISearchParameterRelativeAngles>();
                if (param != null)
                {
                    ISsiSearch instance = data.Sensor.GetInterface<ISsiSearch>();
                    if (instance != null)
                    {
                        try
                        {
                            instance.Search(param);
                            return true;
                        }
                        catch (Brimeto.Ssi.OperationCanceledException)
                        {
                        }
                        catch (OperationTimeoutException)
                        {
                        }
                        catch (Brimeto.Ssi.Interfaces.TotalStation.Targets.NoTargetException)
                        {
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Starts a search without waiting and returns the search interface. That interface is
        /// returned even when the settings are null, in which case BeginSearchInThread starts
        /// nothing.
        /// </summary>
        public static ISsiSearch SearchAsync(ISensor sensor, Angle horizontalRange, Angle verticalRange)
        {
            if (CheckInstance(sensor))
            {
                ISsiSearch searchProvider = sensor.GetInterface<ISsiSearch>();
                if (searchProvider != null)
                {
                    ISearchParameterRelativeAngles settings = CreateSearchSettings(searchProvider, horizontalRange, verticalRange);
                    CommandItem command = new CommandItem();
                    command.SetFunction(sensor, settings, BeginSearchInThread);
                    command.SetCommand(CommandItem.Attribute.Begin, CommandItem.ID.Search);
                    return searchProvider;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when either range has no value. Otherwise each range is clamped into
        /// [0.03491, 0.8727]. Example: a horizontal range of 0.01 becomes 0.03491, 1.2 becomes
        /// 0.8727, and 0.5 is kept unchanged.
        /// </summary>
        private static ISearchParameterRelativeAngles CreateSearchSettings(ISsiSearch instance, Angle horizontalRange, Angle verticalRange)
        {
            if (instance != null && horizontalRange.HasValue && verticalRange.HasValue)
            {
                ISearchParameterRelativeAngles settings = (ISearchParameterRelativeAngles)instance.CreateParameter(SearchParameterType.RelativeAngles);
                Angle minang = 0.03491;
                horizontalRange = ((double)horizontalRange) < minang ? minang : horizontalRange;
                verticalRange = ((double)verticalRange) < minang ? minang : verticalRange;
                Angle maxang = 0.8727;
                horizontalRange = ((double)horizontalRange) > maxang ? maxang : horizontalRange;
                verticalRange = ((double)verticalRange) > maxang ? maxang : verticalRange;
                settings.HorizontalAngle = horizontalRange;
                settings.VerticalAngle = verticalRange;
                return settings;
            }
            return null;
        }

        /// <summary>
        /// Starts the asynchronous search, with OnSearchCompleted as the completion callback.
        /// </summary>
        private static bool BeginSearchInThread(CommandItem data)
        {
            if (data != null && CheckInstance(data.Sensor))
            {
                ISsiSearch instance = data.Sensor.GetInterface<ISsiSearch>();
                ISearchParameterRelativeAngles param = data.GetInput<ISearchParameterRelativeAngles>();
                if (instance != null && param != null && instance != null)
                {
                    // IsSearchFinshed is set to false just before BeginSearch, so it cannot still
                    // report an earlier search as finished once this one is under way.
                    IsSearchFinshed = false;
                    instance.BeginSearch(param, OnSearchCompleted);
                    return true;
                }
            }
            return false;
        }

        #endregion Search
    }
}
