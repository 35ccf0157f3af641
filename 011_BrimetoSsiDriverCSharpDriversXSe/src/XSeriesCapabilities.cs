using System;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries
{
    class XSeriesCapabilities
    { 
        private Version _currentInstrumentVersion;
        private InstrumentType _currentInstrumentType;

        public void SetInstrument(Version version, string model)
        {
            _currentInstrumentVersion = version;

            // X7 is tested first, so a model string containing both names counts as an X7. A model
            // matching neither leaves the previous type in place.
            if (model.Contains("X7"))
            {
                _currentInstrumentType = InstrumentType.BrimetoX7;
            }
            else if (model.Contains("X9"))
            {
                _currentInstrumentType = InstrumentType.BrimetoX9;
            }
        }

        /// <summary>
        /// Check to see if the instrument version supports changing the Wifi Password
        /// Supported since: 2.4.3.0
        /// </summary>
        public bool IsWifiPasswordChangeSupported => IsSupported(new Version(2, 4, 3, 0));
        
        /// <summary>
        /// Check to see if the instrument version supports the high density area scan
        /// Supported since: 2.5.0.0
        /// </summary>
        public bool IsAreaScanSupported => IsSupported(new Version(2, 5, 0, 0));

        /// <summary>
        /// Check to see if the instrument version requires an update for some features
        /// </summary>
        public bool IsUpdateRecommended => !IsAreaScanSupported;

        /// <summary>
        /// Check to see if the instrument supports weather corrections
        /// </summary>
        public bool IsWeatherCorrectionSupported => IsSupported(new Version(1, 0, 1, 0), InstrumentType.BrimetoX9);

        /// <summary>
        /// Depends on the model alone, never on firmware version.
        /// </summary>
        public bool SupportsFTPStringEscaping => _currentInstrumentType == InstrumentType.BrimetoX9;

        /// <summary>
        /// An X9 meets every X7 requirement regardless of firmware, so X7-only features pass on it;
        /// an X7 never meets an X9 requirement. Only a matching model compares firmware.
        /// </summary>
        private bool IsSupported(Version minimumVersion, InstrumentType type = InstrumentType.BrimetoX7)
        {
            if (_currentInstrumentType == type)
            {
                return _currentInstrumentVersion >= minimumVersion;
            }

            if (_currentInstrumentType == InstrumentType.BrimetoX9 && type == InstrumentType.BrimetoX7)
            {
                return true;
            }

            return false;
        }
    }
}
