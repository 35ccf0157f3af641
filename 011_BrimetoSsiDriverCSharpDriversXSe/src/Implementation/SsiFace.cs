/*
 * Reports and switches the instrument face; both operations check the connection first, and a face
 * change holds the sensor busy lock.
 */
using System.Collections.Generic;
using Brimeto.Ssi.DriverCommon.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;

internal class SsiFace : SsiFaceBase
{
    private readonly XSeriesSensorImpl _sensor;

    public SsiFace(XSeriesSensorImpl sensor)
    {
        _sensor = sensor;
    }

    public override IEnumerable<InstrumentFace> ListSupportedInstrumentFaces()
    {
        yield return InstrumentFace.Face1;
        yield return InstrumentFace.Face2;
    }

    public override InstrumentFace GetFace()
    {
        _sensor.CheckConnection();
        // Any answer other than Face1 from the instrument maps to Face2.
        return !_sensor.Instrument.IsInstrumentOnFace1() ? InstrumentFace.Face2 : InstrumentFace.Face1;
    }

    public override void ChangeFace()
    {
        _sensor.CheckConnection();
        // The lock is taken before the try, so a failed check has nothing to release; once taken,
        // finally releases it even if ChangeFace throws.
        _sensor.CheckSensorBusy(true);
        try
        {
            _sensor.Instrument.ChangeFace();
        }
        finally
        {
            _sensor.ReleaseInstrumentBusy();
        }
    }
}
