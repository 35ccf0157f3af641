/*
 * Four tracking modes, numbered 0 to 3 in the order listed; Tracking is the default.
 */
namespace ObveDex.Mobile.App
{
    public enum TrackingType { Tracking, PreMeasure, LASER, SINGLE }
}
