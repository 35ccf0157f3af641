/*
 * Sends motorized turn commands to the instrument through SensorDataTS. Each method returns false,
 * and sends nothing, when the sensor is missing or not connected. Absolute turns use TurnTo.
 * Relative moves use Turn with zero for the other axis. Single-axis absolute turns hold the other
 * axis at the last angle read.
 */
using System;
using Brimeto.Ssi.Connection;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.Common;

namespace ProjectSally.Ssi
{
    public class ServoManager: SensorManagerCommon
    {
        private static SensorDataTS SensorData => SensorDataTS.GetInstance();
        public static bool TurnToAngles(double ha, double va, Action callback = null)
        {
            if (CheckInstance(SensorData))
            {
                // Only this method adds ConstApiTS.AngleOffset to the horizontal angle, by
                // converting through Angle. TurnToHorizontal passes its angle unchanged.
                ha = (double)((Angle)ha + ConstApiTS.AngleOffset);
                return SensorData.TurnTo(ha, va, false, false, callback);
            }
            return false;
        }

        public static bool MoveHorizontal(double ha, Action callback= null)
        {
            // The && short-circuits, so Turn is not called unless CheckInstance passes.
            return CheckInstance(SensorData) && SensorData.Turn(ha, 0, false, false, callback);
        }
        public static bool MoveVertical(double va, Action callback = null)
        {
            return CheckInstance(SensorData) && SensorData.Turn(0,va,false, false, callback);
        }
        public static bool ChangeFace()
        {
            return CheckInstance(SensorData) && SensorData.Flip(false, null);
        }

        public static bool TurnToHorizontal(double ha, Action callback = null)
        {
            // The vertical angle comes from the last stored reading, not a fresh measurement.
            return CheckInstance(SensorData) && SensorData.TurnTo(ha, SensorData.LastAngleData.VA, false, false, callback);
        }

        public static bool TurnToVertical(double va, Action callback = null)
        {
            return CheckInstance(SensorData) && SensorData.TurnTo(SensorData.LastAngleData.HA, va, false, false, callback);
        }
        private static bool CheckInstance(SensorDataTS sensorManager)
        {
            return sensorManager != null && sensorManager.Sensor != null && sensorManager.Sensor.ConnectionState == ConnectionState.Connected;
        }
    }
}
