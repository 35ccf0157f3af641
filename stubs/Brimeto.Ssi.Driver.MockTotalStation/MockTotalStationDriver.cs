// Stand-in for the SSI mock total-station driver (Brimeto.Ssi.Driver.MockTotalStation.Windows.dll): a
// simulated instrument that needs no hardware. Its sensor measures, turns and reports on the small
// simulated site in MockSite.
using System;
using Brimeto.Ssi.DriverCommon;

namespace Brimeto.Ssi.Driver.MockTotalStation
{
    [SensorDriver(typeof(MockTotalStationDriverInformation))]
    public class MockTotalStationDriver : DriverBase
    {
        private MockTotalStationDriver(IApplicationLicense applicationLicense)
            : base(applicationLicense)
        {
        }

        protected override IDriverInformation CreateDriverInformation()
        {
            return new MockTotalStationDriverInformation();
        }

        protected override ISensor CreateSensorInternal()
        {
            return new MockTotalStationSensor();
        }
    }

    internal class MockTotalStationDriverInformation : IDriverInformation
    {
        public Guid UniqueId => new Guid("6E0C4B1A-2F57-4C43-9A55-0D1B7A1E3C21");
        public string DisplayName => "Brimeto Mock Total Station";
        public string Version => GetType().Assembly.GetName().Version.ToString();
        public string Copyright => "Stand-in";
        public string LicenseName => "MockTotalStation";
    }
}
