/*
 * Holds only a scan mode, exchanged under "scanMode" as its enum name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class ScanModeInfo
    {
        [JsonProperty("scanMode")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ScanMode ScanMode { get; set; }
    }
}
