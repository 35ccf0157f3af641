/*
 * Lists the kinds of event message a sensor can report, covering connection, tracking,
 * measurement, tilt, video, panorama, scan, turning, power and focus. Values are implicit and
 * count up from zero, so inserting a member shifts every later value.
 */
namespace ProjectSally.Ssi
{
    /// <summary>
    /// What event type message was received from the sensor
    /// </summary>
    public enum SensorEventType
    {
        ConnectionState,
        /// <summary>
        /// This alias shares ConnectionState's value 0, and IdleAngles continues from it at 1.
        /// </summary>
        ConnectionStateChanged = ConnectionState,
        IdleAngles,
        IdleAngle = IdleAngles,
        TrackingState,
        TrackingObservation,
        MeasurementState,
        MeasurementObservation,
        MeasurementCanceled,
        TiltState,
        TiltValue,
        VideoStatus,
        VideoCapture,
        Flip,
        PanoramaCapture,
        PanoromaCapture = PanoramaCapture,
        PanoramaState,
        PanoramaProgress,
        ScanData,
        ScanState,
        ScanProgress,
        Target,
        TurningState,
        TurnToState,
        SensorPowerSource,
        SystemPowerSource,
        SearchState,
        FocusMode,
        FocusDistance,
        ActiveTarget,
        Connected,
        Focus_Position,
        PanoramaError,
        ScanCancel,
        ScanComplete,
        ScanError,
        SensorTargetType,
        Status,
        Vision_Status,
    }
}
