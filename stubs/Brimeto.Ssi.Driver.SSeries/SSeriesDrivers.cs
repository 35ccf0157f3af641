// Stand-in for the SSI S-Series and Focus 30 driver assembly (Brimeto.Ssi.Driver.CarpoBased.Driver.SSeries.Windows.dll): the driver the
// application finds by display name, whose sensor finds no instrument (UnreachableSensor).
using System;
using Brimeto.Ssi.Driver.Unreachable;
using Brimeto.Ssi.DriverCommon;

namespace Brimeto.Ssi.Driver.CarpoBased.Driver.SSeries.Windows
{
    [SensorDriver(typeof(SSeriesDriverInformation))]
    public class SSeriesDriver : DriverBase
    {
        private SSeriesDriver(IApplicationLicense applicationLicense)
            : base(applicationLicense)
        {
        }

        protected override IDriverInformation CreateDriverInformation() => new SSeriesDriverInformation();

        protected override ISensor CreateSensorInternal() => new UnreachableSensor("S-Series instrument");
    }

    internal class SSeriesDriverInformation : IDriverInformation
    {
        public Guid UniqueId => new Guid("3B9E51C2-7D04-4E8A-B1F6-52A0C7D9E811");
        public string DisplayName => "Brimeto SSeries Proxy Driver";
        public string Version => GetType().Assembly.GetName().Version.ToString();
        public string Copyright => "Stand-in";
        public string LicenseName => "SSeries";
    }

    [SensorDriver(typeof(Focus30DriverInformation))]
    public class Focus30Driver : DriverBase
    {
        private Focus30Driver(IApplicationLicense applicationLicense)
            : base(applicationLicense)
        {
        }

        protected override IDriverInformation CreateDriverInformation() => new Focus30DriverInformation();

        protected override ISensor CreateSensorInternal() => new UnreachableSensor("Focus 30 instrument");
    }

    internal class Focus30DriverInformation : IDriverInformation
    {
        public Guid UniqueId => new Guid("8D27F6A4-1C3B-4F59-9E02-6B7A4D3C5E12");
        public string DisplayName => "Brimeto Focus 30 Proxy Driver";
        public string Version => GetType().Assembly.GetName().Version.ToString();
        public string Copyright => "Stand-in";
        public string LicenseName => "Focus30";
    }
}
