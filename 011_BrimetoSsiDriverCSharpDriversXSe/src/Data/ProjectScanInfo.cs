/*
 * Scan record that adds no members of its own to ScanInfo.
 */
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class ProjectScanInfo : ScanInfo
    {

    }
}
