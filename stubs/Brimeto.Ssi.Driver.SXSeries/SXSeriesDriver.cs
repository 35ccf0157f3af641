// Stand-in for the SSI SX-Series driver assembly (Brimeto.Ssi.Driver.XNPSharp.SXSeries.Windows.dll): the driver the
// application finds by display name, whose sensor finds no instrument (UnreachableSensor).
using System;
using Brimeto.Ssi.Driver.Unreachable;
using Brimeto.Ssi.DriverCommon;

namespace Brimeto.Ssi.Driver.XNPSharp.SXSeries.Windows
{
    [SensorDriver(typeof(SXSeriesDriverInformation))]
    public class SXSeriesDriver : DriverBase
    {
        private SXSeriesDriver(IApplicationLicense applicationLicense)
            : base(applicationLicense)
        {
        }

        protected override IDriverInformation CreateDriverInformation() => new SXSeriesDriverInformation();

        protected override ISensor CreateSensorInternal() => new UnreachableSensor("SX-Series instrument");
    }

    internal class SXSeriesDriverInformation : IDriverInformation
    {
        public Guid UniqueId => new Guid("C4A8E2D6-5B17-4D93-8F30-9E1B2A6C7D13");
        public string DisplayName => "Brimeto SX-Series Driver";
        public string Version => GetType().Assembly.GetName().Version.ToString();
        public string Copyright => "Stand-in";
        public string LicenseName => "SXSeries";
    }
}
