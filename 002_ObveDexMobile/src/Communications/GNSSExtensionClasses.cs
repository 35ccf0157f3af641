/*
 * Event-argument and data types for GNSS calibration progress, calibration age limits, IMU
 * readings and IMU state, all filled through their constructors.
 */
using ObveDex.Mobile.Common;
using System;
using Brimeto.Ssi.Interfaces.Gnss.Satellites;

namespace ObveDex.Mobile.Communications
{
    /// <summary>
    /// Immutable: State and Progress are fixed at construction, so every subscriber of a forwarded
    /// calibration event sees the same values.
    /// </summary>
    public class CalibrationEventArgs  : EventArgs
    {
        public CalibrationEventArgs(GNSSControl.CalibrationState state, int progress)
        {
            State = state;
            Progress = progress;
        }

        public GNSSControl.CalibrationState State { get; }

        public int Progress { get; }
    }

    /// <summary>
    /// Returned by GNSSControl.GetCalibrationAgeLimit, which gives null when there is no sensor.
    /// Unlike the other types here, its properties have public setters.
    /// </summary>
    public class CalibrationAgeInformation
    {
        public CalibrationAgeInformation(DateTime lastCalibration, int calibrationAgeLimit)
        {
            this.LastCalibration = lastCalibration;
            this.CalibrationAgeLimit = calibrationAgeLimit;
        }

        public DateTime LastCalibration { get; set; }
        public int CalibrationAgeLimit { get; set; }
    }

    public class ImuDataChangedEventArgs : EventArgs
    {
        public ImuDataChangedEventArgs(ImuData imuData)
        {
            this.ImuData = imuData;
        }

        public ImuData ImuData { get; }
    }


    /// <summary>
    /// All seven values are fixed by the constructor in the order yaw, pitch, roll, tiltX, tiltY,
    /// tilt, tiltDistance, so positional calls must keep that order.
    /// </summary>
    public class ImuData
    {
        public ImuData(double yaw, double pitch, double roll, double tiltX, double tiltY, double tilt, double tiltDistance)
        {
            Yaw = yaw;
            Pitch = pitch;
            Roll = roll;
            TiltX = tiltX;
            TiltY = tiltY;
            Tilt = tilt;
            TiltDistance = tiltDistance;
        }

        /// <summary>
        /// 装置本体の方位．装置から見て前方が 0 度で，時計回りで増えていく値．
        /// </summary>
        public double Yaw { get; }

        /// <summary>
        /// 装置本体の上下向きの傾き．上向きがプラスの値．
        /// </summary>
        public double Pitch { get; }

        /// <summary>
        /// 装置本体の左右向きの傾き．右向きがプラスの値．
        /// </summary>
        public double Roll { get; }
        /// <summary>
        /// 装置本体の左右向きの傾斜角度．右向きがプラスの値．
        /// </summary>
        public double TiltX { get; }

        /// <summary>
        /// 装置本体の前後向きの傾斜角度．上向きがプラスの値．
        /// </summary>
        public double TiltY { get; }

        /// <summary>
        /// 装置本体の傾斜角度．
        /// </summary>
        public double Tilt { get; }

        /// <summary>
        /// TiltY/TiltXから求めた直径distanceでの傾斜角度をmmで
        /// </summary>
        public double TiltDistance { get; }
    }

    /// <summary>
    /// Wraps the SDK's MotionSensorState read-only; GNSSControl forwards this object unchanged
    /// through ImuStateChanged.
    /// </summary>
    public class ImuStateChangedEventArgs : EventArgs
    {
        public ImuStateChangedEventArgs(MotionSensorState imuState)
        {
            this.ImuState = imuState;
        }

        public MotionSensorState ImuState { get; }
    }

}
