/*
 * Drives the instrument's joystick-style turning through the shared SensorDataTS singleton and
 * forwards turning-state changes to SensorManager subscribers. StartJoystick first checks that the
 * sensor is connected, then asks SensorData to begin joystick motion. The returned handle is kept
 * in a static field, and its TurningStateChanged event is hooked once, guarded by _Flag.
 * StopJoystick sends a stop only when a handle exists and its state is known. Dispose also clears
 * the handle and the flag, so the next start subscribes again.
 */
using System;
using Brimeto.Ssi.Interfaces.Joystick;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;

namespace ProjectSally.Ssi
{
    public class JoystickManager : SensorManagerCommon
    {
        private static ISsiJoystick _joystick = null;
        private static SensorDataTS SensorData => SensorDataTS.GetInstance();
        public static TurningState TurnState { get; private set; } = TurningState.UnknownTurningState;
        private static double _TrackSpeedMaximum = 0;
        public static double TrackSpeedMaximum
        {
            get
            {
                // Zero means the value has not been read yet, so a sensor that reports 0 is
                // queried again on every get.
                if (_TrackSpeedMaximum == 0)
                {
                    _TrackSpeedMaximum = SensorData.GetJoysticTrackSpeedMaximum();
                }
                // Only the returned value is halved; the cache keeps the full figure. A cached 100
                // returns 50 for this station type.
                if(TSControl.RemoteTotalStationID == TSControl.TotalStationID.TRRISERIES_ETC)
                {
                    return _TrackSpeedMaximum / 2;
                }
                return _TrackSpeedMaximum;
            }
        }
        public static void Dispose() => StopJoystick(true);

        public static bool StartJoystick(DirectionPreset direction, double speed, Action<Exception> callBack)
        {
            try
            {
                // A missing or disconnected sensor, or any exception (after it is shown), gives
                // false.
                if (CheckInstance(SensorData))
                {
                    return StartJoystickCore(direction, speed, callBack);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }

        /// <summary>
        /// Set once the handler is attached, so repeated starts don't add the handler again and
        /// each state change is notified once.
        /// </summary>
        private static bool _Flag = false;
        private static bool StartJoystickCore(DirectionPreset direction, double speed, Action<Exception> callBack)
        {
            _joystick = SensorData.BeginStartJoystick(direction, speed, callBack);
            if (_joystick != null && _Flag == false)
            {
                _joystick.TurningStateChanged += OnTurningStateChanged;
                _Flag = true;
                return true;
            }
            else if (_joystick != null)
            {
                return true;
            }
            return false;
        }

        public static bool StopJoystick(bool isDispose = false)
        {
            bool result = false;
            try
            {
                // When the state is still unknown, no stop is sent and false is returned.
                if (CheckInstance(SensorData) && _joystick != null && _joystick.TurningState != TurningState.UnknownTurningState)
                {
                    result = SensorData.JoystickStop();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            // Runs even when the stop failed or threw, so disposal always resets the handle and
            // the subscription flag.
            if(isDispose)
            {
                _joystick = null;
                _Flag = false;
            }
            return result;
        }
        private static void OnTurningStateChanged(object sender, TurningStateChangedEventArgs e)
        {
            // Cached before notifying, so subscribers that read TurnState see the new value.
            TurnState = e.TurningState;
            SensorManager.Notify(SensorEventType.TurningState, e.TurningState);
        }
        private static bool CheckInstance(SensorDataTS sensorData)
        {
            return sensorData is null == false && sensorData.Sensor is null == false && sensorData.Sensor.ConnectionState == Brimeto.Ssi.Connection.ConnectionState.Connected;
        }
    }
}
