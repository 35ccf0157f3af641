/*
 * Figures for one scan mode read from JSON: EdmFrequency, point count, scan time, spacing, and a
 * nested AreaScanTime object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class ScanModesInfo
    {
        [JsonProperty("edmFrequency")]
        public long EdmFrequency { get; set; }

        [JsonProperty("nbPoints")]
        public long NbPoints { get; set; }

        [JsonProperty("scanMode")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ScanMode ScanMode { get; set; }

        [JsonProperty("scanTime")]
        public long ScanTime { get; set; }

        [JsonProperty("spacing")]
        public double Spacing { get; set; }

        [JsonProperty("areaScanTime")]
        public AreaScanTime AreaScanTime { get; set; }
    }
    /// <summary>
    /// The two long times are kept apart exactly as read. Nothing in this type adds them together
    /// or checks that they are consistent.
    /// </summary>
    internal class AreaScanTime
    {
        [JsonProperty("acquisitionTime")]
        public long AcquisitionTime { get; set; }

        [JsonProperty("constantTime")]
        public long ConstantTime { get; set; }
    }
}
