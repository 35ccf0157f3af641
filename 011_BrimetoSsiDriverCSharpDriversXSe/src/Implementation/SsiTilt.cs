/*
 * Reads tilt from the instrument and raises a tilt state event whenever the reported state
 * changes. It streams tilt values by forwarding the sensor's TiltChanged event through one cached
 * handler, and StreamingState guards subscription so start and stop move between Inactive and
 * Active.
 */
using System;
using System.Collections.Generic;
using Brimeto.Ssi.DriverCommon.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Tilt;
using TiltStateValue = Brimeto.Ssi.Interfaces.Tilt.TiltState;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;

internal class SsiTilt : SsiTiltBase
{
    private TiltState _lastTiltState;
    private readonly XSeriesSensorImpl _sensor;
    /// <summary>
    /// Kept in a field so the same delegate instance that was subscribed can be removed; a fresh
    /// lambda would not unsubscribe.
    /// </summary>
    private readonly EventHandler<TiltChangedEventArgs> _tiltChangedHandler;

    public SsiTilt(XSeriesSensorImpl sensor)
    {
        _sensor = sensor;
        _tiltChangedHandler = (sender, args) => OnTiltChanged(args);
    }

    public override IEnumerable<TiltState> ListSupportedTiltStates()
    {
        yield return TiltStateValue.InCoarseRange;
        yield return TiltStateValue.InFineRange;
        yield return TiltStateValue.InQuickRange;
        yield return TiltStateValue.NoCompensation;
        yield return TiltStateValue.NotLeveled;
    }

    public override LevelTilt GetTilt()
    {
        _sensor.CheckConnection();
        var tilt = _sensor.Instrument.GetTilt();
        // Every GetTilt call also updates the stored state and may raise the state event.
        TiltState(tilt.State);
        return tilt;
    }
    
    /// <summary>
    /// Compares against the last state seen, so the first reading raises an event unless it equals
    /// the field's default value.
    /// </summary>
    private void TiltState(TiltState tiltState)
    {
        // create TiltState event only if the last TiltState differs from current TiltState of the instrument.
        if (!Equals(_lastTiltState, tiltState))
        {
            _lastTiltState = tiltState;
            OnTiltStateChanged(new TiltStateChangedEventArgs(_lastTiltState));
        }
    }

    /// <summary>
    /// Subscribes only when StreamingState is Inactive or Error. Any other state makes this a
    /// no-op, and repeated calls cannot subscribe
    /// twice.
    /// </summary>
    public override void StartStreamingTiltValues()
    {
        try
        {
            _sensor.CheckConnection();
            if (StreamingState == StreamingState.Inactive || StreamingState == StreamingState.Error)
            {
                StreamingState = StreamingState.Inactive;

                _sensor.TiltChanged += _tiltChangedHandler;

                StreamingState = StreamingState.Active;
            }
        }
        catch
        {
            // Any failure, including a failed connection check, sets the state to Error, which a
            // later start call accepts for a retry.
            StreamingState = StreamingState.Error;
            throw;
        }
    }

    public override void StopStreamingTiltValues()
    {
        try
        {
            _sensor.CheckConnection();
            if (StreamingState == StreamingState.Active)
            {
                StreamingState = StreamingState.Stopping;

                _sensor.TiltChanged -= _tiltChangedHandler;

                // Setting Inactive here allows the next StartStreamingTiltValues to subscribe
                // again.
                StreamingState = StreamingState.Inactive;
            }
        }
        catch
        {
            // Any failure sets the state to Active, so a later stop call passes the Active check
            // and tries again.
            StreamingState = StreamingState.Active;
            throw;
        }
    }
}
