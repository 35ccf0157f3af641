/*
 * Maps the instrument hardware JSON object onto properties, keeping the identifiers as strings
 * while firmware and package versions pass through VersionConverter into System.Version.
 */
using System;
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class HardwareInfo
    {
        [JsonProperty("brandString")]
        public string BrandString { get; set; }

        /// <summary>
        /// Parsed by VersionConverter, so a value like "V3.2" becomes 3.2.0, and a malformed string
        /// makes deserialization throw.
        /// </summary>
        [JsonProperty("firmwareVersion"), JsonConverter(typeof(VersionConverter))]
        public Version FirmwareVersion { get; set; }

        [JsonProperty("instrumentCompleteSerialNumber")]
        public string InstrumentCompleteSerialNumber { get; set; }

        [JsonProperty("instrumentModelNumber")]
        public string InstrumentModelNumber { get; set; }

        [JsonProperty("instrumentName")]
        public string InstrumentName { get; set; }

        [JsonProperty("instrumentSerialNumber")]
        public string InstrumentSerialNumber { get; set; }

        [JsonProperty("modelString")]
        public string ModelString { get; set; }

        /// <summary>
        /// Converted the same way as FirmwareVersion; serializing writes Version.ToString() back,
        /// with no letter prefix.
        /// </summary>
        [JsonProperty("packageVersion"), JsonConverter(typeof(VersionConverter))]
        public Version PackageVersion { get; set; }

        [JsonProperty("productionNumber")]
        public string ProductionNumber { get; set; }

        [JsonProperty("scanHeadID")]
        public string ScanHeadID { get; set; }
    }
}
