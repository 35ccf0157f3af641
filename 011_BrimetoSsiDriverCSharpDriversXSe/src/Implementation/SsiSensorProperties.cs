using System.Collections.Generic;
using Brimeto.Ssi.DriverCommon.Interfaces.SensorProperties;
using Brimeto.Ssi.Interfaces.SensorProperties;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation
{
    /// <summary>
    /// Main implementation class of the XSeries driver to handle the sensor properties.
    /// </summary>
    internal class SsiSensorProperties : SsiSensorPropertiesBase
    {
        #region Fields

        /// <summary>
        /// Defines the XSeries sensor.
        /// </summary>
        private readonly XSeriesSensorImpl _sensor;
        /// <summary>
        /// Defines the flag to check if the sensor is license or for trial mode.
        /// </summary>
        private readonly  bool _licensed;
        #endregion

        /// <summary>
        /// The licensed flag is fixed here for the lifetime of this object and is reported as
        /// given, without asking the instrument.
        /// </summary>
        public SsiSensorProperties(XSeriesSensorImpl xSeriesSensorImpl, bool licensed)
        {
            _sensor = xSeriesSensorImpl;
            _licensed = licensed;
        }

        #region ...____________  SsiSensorPropertiesBase  ____________...

        protected override IEnumerable<ISensorProperty> Properties
        {
            get
            {
                // The connection check runs only when enumeration starts, because the getter is an
                // iterator; each instrument query then runs lazily as the caller moves to that
                // item.
                _sensor.CheckConnection();

                yield return new SensorFirmwareProperty { Value = _sensor.Instrument.GetFirmware() };
                yield return new SensorNameProperty { Value = _sensor.Instrument.GetInstrumentName() };
                yield return new SensorSerialNumberProperty { Value = _sensor.Instrument.GetSerialNumber() };
                yield return new SensorFirmwareWarrantyDateProperty { Value = _sensor.Instrument.GetWarrantyDate() };
                yield return new FirmwareUpdateRecommendedProperty { Value = _sensor.Instrument.Capabilities.IsUpdateRecommended };
                // The licence value comes from the constructor, not from the instrument.
                yield return new SensorLicensedProperty { Value = _licensed };
            }
        }

        #endregion
    }
}
