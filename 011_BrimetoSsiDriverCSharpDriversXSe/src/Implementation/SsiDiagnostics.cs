/*
 * Maps numeric diagnostic command ids onto instrument calls: get commands read a value and return
 * it as bytes, and set commands decode bytes and write to the instrument. Long-running set
 * commands go through StartAndWaitForCommand, which polls the _running and _started flags that
 * UpdateRunState sets from run-state updates, so those updates must keep arriving while a command
 * runs.
 */
using System;
using System.Threading.Tasks;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Interfaces.Diagnostics;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;

internal class SsiDiagnostics : SsiDiagnosticsBase
{
    private readonly XSeriesSensorImpl _sensor;
    private bool _running;
    /// <summary>
    /// Cleared before each long-running command and set by the first run-started update, so the
    /// wait loop can tell that the new run has begun.
    /// </summary>
    private bool _started;
    public SsiDiagnostics(XSeriesSensorImpl sensor)
    {
        _sensor = sensor;
    }

    /// <summary>
    /// Only a true value sets _started; a false value clears _running but leaves _started
    /// unchanged.
    /// </summary>
    public void UpdateRunState(bool running)
    {
        _running = running;
        if (running)
        {
            _started = true;
        }
    }
    

    /// <summary>
    /// Each id is compared in turn, and an unmatched id returns an empty array rather than
    /// throwing. Scalar results use BitConverter, so their byte order is that of the running
    /// machine.
    /// </summary>
    public override byte[] SendGetCommand(uint id, byte[] command, uint responseId)
    {
        if(id == 1025)
        {
            var diagnostic = _sensor.Instrument.GetDiagnostic();
            return _sensor.Instrument.TransformToByteArray(diagnostic);
        }
        if(id == 1026)
        {            
            // Only the third out value, the signal strength, is kept; the rest are discarded.
            _sensor.Instrument.GetWifiInfo(out var _, out var _, out var signalStrength, out var _, out var _, out var _, out var _, out var _, out var _, out var _, out var _);
            return BitConverter.GetBytes(signalStrength);
        }
        if(id == 1027)
        {            
            return BitConverter.GetBytes(_sensor.Instrument.MeasureTilt);
        }
        if(id == 1030)
        {            
            _sensor.Instrument.RequestStatusLights(out _, out var statusLights);
            return BitConverter.GetBytes(statusLights);
        }

        if(id == 1031)
        {            
            _sensor.Instrument.RequestStatusLights(out var levelingGuide, out _);
            return BitConverter.GetBytes(levelingGuide);
        }
        if(id == 1032)
        {            
            var diagnostic = _sensor.Instrument.RequestCalibrationReport();
            return _sensor.Instrument.TransformToByteArray(diagnostic);
        }
        if(id == 1033)
        {
            return BitConverter.GetBytes(_sensor.Instrument.ActiveFtpMode);
        }
        if(id == 1034)
        {
            return BitConverter.GetBytes(_sensor.Instrument.GetInstrumentWeatherCorrection());
        }
        return [];
    }

    /// <summary>
    /// Unmatched ids are ignored. Boolean ids 1027, 1030 and 1031 act only when the payload is
    /// exactly one byte, and any nonzero byte reads as true.
    /// </summary>
    public override void SendSetCommand(uint id, byte[] command, uint responseId)
    {
        if(id == 1025)
        {
            // Blocks until the diagnostic run has started and then finished.
            StartAndWaitForCommand(() => _sensor.Instrument.RunDiagnostic());
        }
        if(id == 1027 && command.Length == 1)
        {            
            _sensor.Instrument.MeasureTilt = BitConverter.ToBoolean(command, 0);
        }
        if(id == 1030 && command.Length == 1)
        {            
            _sensor.Instrument.SetStatusLightState(BitConverter.ToBoolean(command, 0));
        }
        if(id == 1031 && command.Length == 1)
        {            
            _sensor.Instrument.SetLevelingGuideState(BitConverter.ToBoolean(command, 0));
        }
        if(id == 1032)
        {
            StartAndWaitForCommand(() => _sensor.Instrument.RunCalibrationReport());
        }
        if(id == 1033)
        {
            _sensor.Instrument.ActiveFtpMode = BitConverter.ToBoolean(command, 0);
        }
        if(id == 1034)
        {
            _sensor.Instrument.SetWeatherCorrection(BitConverter.ToInt32(command, 0));
        }
    }

    /// <summary>
    /// The order is fixed: take the busy lock, start the command, wait for the run to be reported as started,
    /// then wait for it to become false. If UpdateRunState never reports the run as started, this
    /// loops forever.
    /// </summary>
    private void StartAndWaitForCommand(Action command)
    {
        // Records whether the busy lock was taken, so the finally block releases it only after
        // CheckSensorBusy succeeded.
        var acquired = false;
        try
        {
            _sensor.CheckSensorBusy(true);
            acquired = true;
            // Reset before invoking, so a flag left from an earlier run cannot end the start wait
            // early.
            _started = false;
            command?.Invoke();
            while(!_started)
            {
                Task.Delay(500).Wait();
            }            
            while(_running)
            {
                Task.Delay(XSeriesConstants.WAIT_TIME_ONE_SECOND_MS).Wait();
            }
            // Errors the instrument recorded during the run are fetched and cleared once it stops,
            // then passed to LogAndThrowException.
            var exception = _sensor.Instrument.RequestLastErrorExceptionAndDelete();
            if (exception != null)
            {
                _sensor.LogAndThrowException(Logger.GetMethodName(nameof(StartAndWaitForCommand)), exception, "", "");
            }
        }
        catch (Exception ex)
        {
            _sensor.LogAndThrowException(Logger.GetMethodName(nameof(StartAndWaitForCommand)), ex, "", "");
        }
        finally
        {
            if (acquired)
            {
                _sensor.ReleaseInstrumentBusy();
            }
        }
    }
}
