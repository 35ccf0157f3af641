/*
 * Gives the driver framework a fixed identity for the proxy driver, which the SensorDriver
 * attribute on RSeriesSensorDriver points to.
 */
using System;
using Brimeto.Ssi;
using Brimeto.Ssi.DriverCommon;

namespace RSeriesProxy
{
    class RSeriesDriverInformation : Brimeto.Ssi.IDriverInformation
    {
        public Guid UniqueId
        {
            // A new Guid is parsed from the same fixed string on each read, so every call returns
            // an equal identifier.
            get { return new Guid("FD3E1328-C5FA-4B5F-86CC-41F0F63BE07E"); }
        }

        public string DisplayName
        {
            get { return "Brimeto RSeries Proxy Driver"; }
        }

        public string Version
        {
            get { return BuildInfo.Version; }
        }

        public string Copyright
        {
            get { return BuildInfo.Copyright; }
        }

        public string LicenseName
        {
            get { return "BrimetoRSeries"; }
        }
    }
}
