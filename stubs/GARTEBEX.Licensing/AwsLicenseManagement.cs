// Stand-in for the GARTEBEX licensing library and its online licence service, which can't be had here.
// It always refuses: the service is never reached (FetchAsync gives null, as for no connection) and no
// stored licence is ever decoded (Decrypt gives null), so SiteMeasure's package check stays in force.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GARTEBEX.Licensing
{
    public enum AwsStaging
    {
        Release,
    }

    /// <summary>One package of a licence: its key and its bit in the granted mask.</summary>
    public class AwsPackageDefine
    {
        public AwsPackageDefine(string key, ulong bit)
        {
            Key = key;
            Bit = bit;
        }

        public string Key { get; }
        public ulong Bit { get; }
    }

    /// <summary>A decoded licence: the packages it defines and the granted bit mask.</summary>
    public class AwsLicenseInfo
    {
        public List<AwsPackageDefine> PackageDefines { get; } = new List<AwsPackageDefine>();
        public ulong Package { get; set; }
    }

    /// <summary>What the licence service sends back: the licence text and the user code.</summary>
    public class AwsFetchResult
    {
        public string License { get; set; }
        public string Code { get; set; }
    }

    public class AwsLicenseManagement
    {
        public AwsLicenseManagement(AwsStaging staging, string packageName, string serialNumber)
        {
        }

        /// <summary>Asks the licence service for this device's licence; null when it can't be reached.</summary>
        public Task<AwsFetchResult> FetchAsync()
        {
            return Task.FromResult<AwsFetchResult>(null);
        }

        /// <summary>Decodes a stored licence for this device; null when it can't be decoded.</summary>
        public AwsLicenseInfo Decrypt(string license)
        {
            return null;
        }
    }
}
