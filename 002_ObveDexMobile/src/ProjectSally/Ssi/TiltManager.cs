/*
 * Streams tilt readings from the instrument, caches the latest value and range state, and
 * republishes them through SensorManager. StartStreaming hooks the tilt interface's
 * streaming-state event and SensorData's tilt events, asks the instrument to stream, then polls
 * until the reported state becomes On. StopStreaming does the reverse, and it unhooks the state
 * event only after waiting for Off. The compensator switches write CorrectionTilt directly.
 */
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;
using System;
using System.Threading.Tasks;
using Brimeto.Ssi;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Tilt;

namespace ProjectSally.Ssi
{
    public class TiltManager: SensorManagerCommon
    {
        private static SensorDataTS SensorData => SensorDataTS.GetInstance();
        public static TiltValue CurrentTiltValue { get; private set; }
        public static TiltState CurrentTiltState { get; private set; }
        private static bool _ignoreTilt = false;
        public static bool IgnoreTilt
        {
            get
            {
                return _ignoreTilt;
            }
            set
            {
                _ignoreTilt = value;
                // Clearing the flag replays the cached value and state, so subscribers catch up
                // with readings made meanwhile.
                if(_ignoreTilt == false)
                {
                    SensorManager.Notify(SensorEventType.TiltValue, CurrentTiltValue);
                    SensorManager.Notify(SensorEventType.TiltState, CurrentTiltState);
                }
            }
        }

        public static bool IsEnabledCompensator
        {
            get
            {
                // Reports false while disconnected rather than reading the sensor.
                if (CheckInstance(SensorData) == false)
                {
                    return false;
                }
                return SensorData.IsCompensatorEnabled;
            }
        }

        /// <summary>
        /// Starts at -1 cast to StreamingState, meaning no streaming-state event has arrived yet.
        /// It keeps the last state across start and stop cycles.
        /// </summary>
        private static StreamingState _StreamingState = (StreamingState)(-1);


        public static async Task<bool> StartStreaming()
        {
            try
            {
                if (CheckInstance(SensorData))
                {
                    // Hooked before streaming is requested, so the change to On is not missed.
                    SetupStreamingStateChanged(true);
                    SensorData.TiltChanged += Tilt_Changed;
                    SensorData.TiltOnRange += Tilt_OnRange;
                    SensorData.TiltOverRange += Tilt_OverRange;
                    ConstApiTS.SetStreamingTiltValues(Sensor, true);
                    // The wait does not fail on timeout, so true is returned even if On never
                    // arrived within about 10 s.
                    await WaitForStreamingState(StreamingState.On);
                    // Announces OnTilt at once, but CurrentTiltState is not changed here.
                    SensorManager.Notify(SensorEventType.TiltState, TiltState.OnTilt);
                    return true;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }

        public static async Task<bool> StopStreaming()
        {
            try
            {
                if (CheckInstance(SensorData))
                {
                    SensorData.TiltChanged -= Tilt_Changed;
                    SensorData.TiltOnRange -= Tilt_OnRange;
                    SensorData.TiltOverRange -= Tilt_OverRange;
                    ConstApiTS.SetStreamingTiltValues(Sensor, false);
                    await WaitForStreamingState(StreamingState.Off);
                    // Unhooked only after the wait, because the wait depends on this event setting
                    // _StreamingState to Off.
                    SetupStreamingStateChanged(false);
                    return true;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }

        public static bool EnableCompensator()
        {
            // Has no connection check, and always returns true.
            SensorData.CorrectionTilt = TSControl.CorrectionTiltValue.TCR_DUAL;
            return true;
        }
        public static bool DisableCompensator()
        {
            SensorData.CorrectionTilt = TSControl.CorrectionTiltValue.OFF;
            return true;
        }
        /// <summary>
        /// Fire-and-forget: Dispose returns before streaming stops. StopStreaming catches its own
        /// errors.
        /// </summary>
        public static void Dispose() => Task.Run(async () => { await StopStreaming(); });
        private static void Tilt_Changed(object sender, EventArgs e)
        {
            try
            {
                TSControl.TMeasureTiltData lastTiltData = SensorData.LastTiltData;
                // Y maps to sighting and X to trunnion.
                CurrentTiltValue = new TiltValue(lastTiltData.Y, lastTiltData.X);
                SensorManager.Notify(SensorEventType.TiltValue, CurrentTiltValue);
            }

            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static void Tilt_OnRange(object sender, EventArgs e)
        {
            try
            {
                // Stored before notifying, so later IgnoreTilt replays send the latest range
                // state.
                CurrentTiltState = TiltState.OnTilt;
                SensorManager.Notify(SensorEventType.TiltState, TiltState.OnTilt);
            }

            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static void Tilt_OverRange(object sender, EventArgs e)
        {
            try
            {
                CurrentTiltState = TiltState.OverTilt;
                SensorManager.Notify(SensorEventType.TiltState, TiltState.OverTilt);
            }

            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private static bool CheckInstance(SensorDataTS sensorData)
        {
            return sensorData != null && sensorData.Sensor != null && sensorData.Sensor.ConnectionState == ConnectionState.Connected;
        }

        private static void SetupStreamingStateChanged(bool mode)
        {
            // If the sensor does not expose ISsiTilt, nothing is hooked and each wait runs to its
            // full timeout.
            var tilt = (Sensor as ISsiInterfaceProvider)?.GetInterface<Brimeto.Ssi.Interfaces.Tilt.ISsiTilt>();
            if (tilt != null)
            {
                if (mode)
                {
                    tilt.StreamingStateChanged += TiltStreamingStateChanged;
                }
                else
                {
                    tilt.StreamingStateChanged -= TiltStreamingStateChanged;
                }
            }
        }
        /// <summary>
        /// Polls every 200 ms up to 50 times, about 10 s at most. A match adds one more 200 ms
        /// delay. For example, a state seen on the fourth check returns after about 800 ms.
        /// </summary>
        private static async Task WaitForStreamingState(StreamingState streamingState)
        {
            int count = 0;
            while (count < 50)
            {
                if (_StreamingState == streamingState)
                {
                    await Task.Delay(200);
                    break;
                }
                await Task.Delay(200);
                count++;
            }
        }

        private static void TiltStreamingStateChanged(object sender, StreamingStateChangedEventArgs e)
        {
            _StreamingState = e.StreamingState;
        }
    }
    /// <summary>
    /// Pair of sighting-axis and trunnion-axis tilt readings, settable only through the
    /// constructor.
    /// </summary>
    public class TiltValue
    {
        public double Sighting { get; private set; }
        public double Trunnion { get; private set; }

        public TiltValue(double sighting, double trunnion)
        {
            Sighting = sighting;
            Trunnion = trunnion;
        }
    }
}
