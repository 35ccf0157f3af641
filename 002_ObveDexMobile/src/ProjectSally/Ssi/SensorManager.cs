/*
 * Static publish/subscribe hub keyed by SensorEventType, which the sensor managers use to push
 * values to listeners. The notificator is built in the static constructor, so Subscribe and Notify
 * work from their first use.
 */
using System;
using Logicross.Control;

namespace ProjectSally.Ssi
{
    public static class SensorManager
    {
        static SensorManager()
        {
            _notificator = Notificator<SensorEventType, object>.Create();
        }
        public const double VerticalLimit = 2.6;
        public static string Model { get; set; } = "SX10";
        public static string SerialNumber { get; set; } = "000000";
        public static string FwNumber { get; set; } = "0.00";
        static Notificator<SensorEventType, object> _notificator;

        public static void Subscribe(SensorEventType type,Action<object> action)
        {
            // If creation yielded null, subscribing and notifying silently do nothing.
            if (_notificator is null) return;
            _notificator.Subscribe(type, action);
        }
        public static void Notify(SensorEventType type, object item)
        {
            if (_notificator is null) return;
            _notificator.Notify(type, item);
        }
    }  
}
