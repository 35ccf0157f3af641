using System;
using System.Collections.Generic;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Interfaces.Joystick;
using Brimeto.Ssi.Interfaces.Joystick;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;

/// <summary>
/// Turns the instrument by joystick and tracks TurningState across starts and stops.
/// </summary>
internal class SsiJoystick : SsiJoystickBase
{
    private readonly XSeriesSensorImpl _sensor;
    private TurningState _previousState;
    public SsiJoystick(XSeriesSensorImpl xSeriesSensorImpl)
    {
        _sensor = xSeriesSensorImpl;
    }
    
    public override IJoystickTurn CreateTurn(JoystickTurnType turnType)
    {
        return turnType switch
        {
            JoystickTurnType.VariableDirection => new JoystickTurnVariableDirection(_sensor.Instrument.MaximumJoystickSpeed()),
            JoystickTurnType.PresetDirection => new JoystickTurnPresetDirection(_sensor.Instrument.MaximumJoystickSpeed()),
            _ => throw new ArgumentOutOfRangeException(nameof(turnType), turnType, null)
        };
    }

    public override IEnumerable<JoystickTurnType> ListSupportedTurnTypes()
    {
        yield return JoystickTurnType.PresetDirection;
        yield return JoystickTurnType.VariableDirection;
    }

    /// <summary>
    /// Starts a continuous turn in a given direction.
    /// <para>Ensures that the prerequisites for a joystick turn are fulfilled.</para>
    /// <para>
    /// Motion can be stopped with <see cref="StopJoystick"/>.<br />
    /// </para>
    /// </summary>
    /// <param name="turn">The joystick turn.</param>
    /// <exception cref="SensorBusyException">if the sensor is busy.</exception>
    /// <exception cref="ArgumentNullException">if <paramref name="turn" /> is null.<br /></exception>
    /// <exception cref="NotConnectedException">if the device is not connected.</exception>
    /// <exception cref="SensorException">if the device encountered an internal error.</exception>
    public override void StartJoystick(IJoystickTurn turn)
    {
        if (turn == null)
        {
            throw new ArgumentNullException();
        }

        _sensor.CheckConnection();
        _sensor.CheckSensorBusy(false);
        // Direction depends on the current face, so the same turn maps to different instrument
        // angles on Face1 and Face2.
        MapJoystickTurnToDirection(turn, _sensor.Instrument.IsInstrumentOnFace1(), out var angleShortestWay, out var angleLongWay);

        TurningState = TurningState.Starting;
        try
        {
            _sensor.Instrument.StartJoystick(angleShortestWay, angleLongWay);
            TurningState = TurningState.Moving;
            _previousState = TurningState.Moving;
        }
        catch (Exception ex)
        {
            _sensor.LogAndThrowException(Logger.GetMethodName("StartJoystick"), ex, "Failed to start joystick.");
        }
        finally
        {
            // _previousState keeps its value from the last call, so after an earlier successful
            // start a failed start still reports Moving. Otherwise it falls back to StoppedByUser.
            TurningState = _previousState == TurningState.Moving ? TurningState.Moving : TurningState.StoppedByUser;
        }
    }

    /// <summary>
    /// Commanded to stop a joystick turn.
    ///
    /// <para>This command causes the TurningState event to emit “StoppedByUser”.</para>
    /// </summary>
    /// <exception cref="SensorBusyException">if the sensor is busy.</exception>
    /// <exception cref="NotConnectedException">if the device is not connected.</exception>
    /// <exception cref="SensorException">if the device encountered an internal error.</exception>
    public override void StopJoystick()
    {
        _sensor.CheckConnection();
        _sensor.CheckSensorBusy(false);

        try
        {
            // Stopping is set before the servo command. If StopServo throws, the finally still
            // resolves the state from _previousState.
            TurningState = TurningState.Stopping;
            _sensor.Instrument.StopServo();
            _previousState = TurningState.StoppedByUser;
        }
        catch (Exception ex)
        {
            _sensor.LogAndThrowException(Logger.GetMethodName("StopJoystick"), ex, "Failed to stop joystick.");
        }
        finally
        {
            TurningState = _previousState == TurningState.Moving ? TurningState.Moving : TurningState.StoppedByUser;
        }
    }
}
