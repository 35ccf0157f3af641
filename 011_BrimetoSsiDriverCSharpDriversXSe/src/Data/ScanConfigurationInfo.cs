/*
 * Scan settings object that builds on ScanModeInfo, which supplies the "scanMode" key. It adds
 * leveling, color, start and delta angles, project and density options. Enum properties are
 * exchanged by name, so ColorMode.ON serializes as "ON" and LevelingMethod.full as "full".
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class ScanConfigurationInfo : ScanModeInfo
    {
        [JsonProperty("autoLeveling")]
        public bool AutoLeveling { get; set; }

        [JsonProperty("colorMode")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ColorMode ColorMode { get; set; }

        [JsonProperty("colorNbPosition")]
        public int ColorNbPosition { get; set; }

        /// <summary>
        /// DeltaHa differs in case from the key "deltaHA". The attribute, not the property name,
        /// decides what is read and written; the same holds for DeltaVa, StartHa and StartVa.
        /// </summary>
        [JsonProperty("deltaHA")]
        public double DeltaHa { get; set; }

        [JsonProperty("deltaVA")]
        public double DeltaVa { get; set; }

        [JsonProperty("fastMode")]
        public bool FastMode { get; set; }

        [JsonProperty("levelingMethod")]
        [JsonConverter(typeof(StringEnumConverter))]
        public LevelingMethod LevelingMethod { get; set; }

        /// <summary>
        /// These two ids are plain ints, so a missing key leaves them 0 rather than marking them
        /// absent.
        /// </summary>
        [JsonProperty("nextProjectAreaScanID")]
        public int NextProjectAreaScanID { get; set; }
        
        [JsonProperty("nextProjectScanID")]
        public int NextProjectScanID { get; set; }
        
        [JsonProperty("ppm")]
        public int PPM { get; set; }
        
        [JsonProperty("projectName")]
        public string ProjectName { get; set; }

        [JsonProperty("projectUUID")]
        public Guid ProjectUUID { get; set; }

        /// <summary>
        /// If "scanType" is missing, the property keeps its default value, ScanType.unknown.
        /// </summary>
        [JsonProperty("scanType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ScanType ScanType { get; set; }

        [JsonProperty("smartLight")]
        public bool SmartLight { get; set; }

        [JsonProperty("startHA")]
        public double StartHa { get; set; }

        [JsonProperty("startVA")]
        public double StartVa { get; set; }

        [JsonProperty("whiteBalanceMode")]
        [JsonConverter(typeof(StringEnumConverter))]
        public WhiteBalanceMode WhiteBalanceMode { get; set; }
    }
}
