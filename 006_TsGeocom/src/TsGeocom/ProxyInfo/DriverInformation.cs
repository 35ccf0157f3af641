using System;
using Brimeto.Ssi;
namespace TsGeocom.ProxyInfo
{
    internal class DriverInformation : IDriverInformation
    {
        // The driver guid can not change.
        public Guid UniqueId
        {
            // Each read parses the same literal into a new Guid, so every call returns an equal
            // value.
            get { return new Guid("4D1F58E5-40D7-412D-A522-BDC80C26975D"); }
        }

        public string DisplayName
        {
            get { return "TsGeocom Proxy Driver"; }
        }

        public string Version
        {
            get { return ProductStrings.ProductVersion; }
        }

        public string Copyright
        {
            get { return ProductStrings.CopyrightNotice; }
        }

        public string LicenseName
        {
            get { return "TsGeocom"; }
        }
    }
}
