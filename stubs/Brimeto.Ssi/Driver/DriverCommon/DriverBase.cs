// Stand-in for the Brimeto SSI SDK: the base of a driver written against the SDK.
using System;

namespace Brimeto.Ssi.DriverCommon
{
    /// <summary>
    /// A driver: describes itself and creates sensors. Each sensor it creates is tied to it, so the
    /// sensor can test the licence the host handed to the driver.
    /// </summary>
    public abstract partial class DriverBase : ISensorDriver
    {
        private IDriverInformation _driverInformation;

        protected DriverBase(IApplicationLicense applicationLicense)
        {
            ApplicationLicense = applicationLicense;
        }

        public IApplicationLicense ApplicationLicense { get; }

        public IDriverInformation DriverInformation => _driverInformation ??= CreateDriverInformation();

        public string LicenseName => DriverInformation.LicenseName;

        public ISensor CreateSensor()
        {
            var sensor = CreateSensorInternal();
            if (sensor is SensorBase sensorBase)
            {
                sensorBase.Driver = this;
            }
            return sensor;
        }

        protected abstract IDriverInformation CreateDriverInformation();

        protected abstract ISensor CreateSensorInternal();
    }
}
