/*
 * Event types and handler signatures for instrument connection, hardware buttons, battery, motion
 * sensor and calibration states.
 */
namespace ObveDex.Mobile.Communications
{
    public enum BatteryConditionType { Normal, Low, Empty }

    public enum ButtonClickedEventType { Down, Up, LongPressed }

    public delegate void CalibrationStateChangedEventHandler(object sender, CalibrationStataEventArgs e);

    public delegate void ConnectionEventHandler(object sender, ConnectionEventArgs e);

    public enum ConnectionEventType
    {
        /// <summary>
        /// Disconnected is an alias of Disconected (1), so both names compare equal and cannot both
        /// be case labels in one switch.
        /// </summary>
        Connected
        , Disconected
        , Disconnected = Disconected
        , ConnectionLost
        , ConnectionRecovered
        , RadioChannelBusy
        , IMLocked
        , ResumeConnectFailed
        , SuspendLost
        , GNSSInitFailed
        , Unspecified
        , ConnectFailed
        , Connecting
        , ConnectingServer
        , DisconnectedByUser
        , EnableBluetooth
        , FailedGNSSRoving
        , InvalidOperation
        , OperationFailed
    }

    public delegate void HarButtonClickedEventHandler(object sender, HardButtonClickedEventArgs e);

    /// <summary>
    /// Ok is 0, the default of a new MotionSensorState value.
    /// </summary>
    public enum MotionSensorState { Ok, NeedsCalibration, CalibrationExpired, SensorError }

    public enum TPSDKCalibrationState { Idle, Prepare, WaitForConfirm, Canceled, Running, Complete }
}
