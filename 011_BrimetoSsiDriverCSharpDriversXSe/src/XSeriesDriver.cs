using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Core.Windows;
using Brimeto.Ssi.Interfaces;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries
{
    /// <summary>
    /// A driver for the X-Series instrument
    /// </summary>
    [SensorDriver(typeof(DriverMetadata))]
    public class XSeriesDriver : DriverBase
    {
        /// <summary>
        /// Create a new instance of the driver
        /// </summary>
        /// <param name="license"></param>
        XSeriesDriver(IApplicationLicense license)
            : base(license)
        {
        }
        
        /// <summary>
        /// The metadata is rebuilt on each call; its values are constants apart from the assembly
        /// version.
        /// </summary>
        protected override IDriverInformation CreateDriverInformation()
        {
            return new DriverMetadata();
        }

        /// <summary>
        /// Each call yields a new sensor that keeps a reference to this driver.
        /// </summary>
        protected override ISensor CreateSensorInternal()
        {
            return new XSeriesSensorImpl(this);
        }
    }
}
