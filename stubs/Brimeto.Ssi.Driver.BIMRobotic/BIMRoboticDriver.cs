// Stand-in for the SSI BIMRobotic driver assembly (Brimeto.Ssi.Driver.CarpoBased.Driver.BIMRobotic.Windows.dll): the driver the
// application finds by display name, whose sensor finds no instrument (UnreachableSensor).
using System;
using Brimeto.Ssi.Driver.Unreachable;
using Brimeto.Ssi.DriverCommon;

namespace Brimeto.Ssi.Driver.CarpoBased.Driver.BIMRobotic.Windows
{
    [SensorDriver(typeof(BIMRoboticDriverInformation))]
    public class BIMRoboticDriver : DriverBase
    {
        private BIMRoboticDriver(IApplicationLicense applicationLicense)
            : base(applicationLicense)
        {
        }

        protected override IDriverInformation CreateDriverInformation() => new BIMRoboticDriverInformation();

        protected override ISensor CreateSensorInternal() => new UnreachableSensor("BIMRobotic instrument");
    }

    internal class BIMRoboticDriverInformation : IDriverInformation
    {
        public Guid UniqueId => new Guid("5F1D3B7E-9A26-4C84-A7E5-1D0C8B4F2E14");
        public string DisplayName => "Brimeto BIMRobotic Proxy Driver";
        public string Version => GetType().Assembly.GetName().Version.ToString();
        public string Copyright => "Stand-in";
        public string LicenseName => "BIMRobotic";
    }
}
