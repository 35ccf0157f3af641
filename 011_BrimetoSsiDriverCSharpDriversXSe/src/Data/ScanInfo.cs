/*
 * Scan record that gets its id from Info. It adds image and TZF references, the scan mode, the
 * leveling status, a lock flag, fast mode and ppm. The nested TzfInfo describes the TZF file
 * attached to the scan. Enum properties travel as their names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class ScanInfo : Info
    {
        [JsonProperty("imageId")]
        public int ImageId { get; set; }
        
        [JsonProperty("scanMode")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ScanMode ScanMode { get; set; }

        [JsonProperty("scanUUID")]
        public Guid ScanUUID { get; set; }

        [JsonProperty("levelingStatus")]
        [JsonConverter(typeof(StringEnumConverter))]
        public LevelingStatus LevelingStatus { get; set; }

        [JsonProperty("lockedScan")]
        public bool LockedScan { get; set; }

        /// <summary>
        /// Tzf and TzfId come from separate keys. They are read independently, and nothing here
        /// keeps TzfId equal to Tzf.Id.
        /// </summary>
        [JsonProperty("tzf")]
        public TzfInfo Tzf { get; set; }

        [JsonProperty("tzfId")]
        public int TzfId { get; set; }

        [JsonProperty("image")]
        public ImageInfo ImageInfo { get; set; }

        [JsonProperty("fastMode")]
        public bool FastMode { get; set; }

        [JsonProperty("ppm")]
        public int PPM { get; set; }

        /// <summary>
        /// Public nested class, referred to elsewhere as ScanInfo.TzfInfo. FileSize is an unsigned
        /// 64-bit value, so a negative number in the JSON cannot be read into it.
        /// </summary>
        public class TzfInfo
        {
            [JsonProperty("id")]
            public int Id { get; set; }

            [JsonProperty("downloaded")]
            public bool Downloaded { get; set; }

            [JsonProperty("file")]
            public string File { get; set; }

            [JsonProperty("fileSize")]
            public UInt64 FileSize { get; set; }

            [JsonProperty("nbPoints")]
            public int NumberOfPoints { get; set; }
        }
    }
}
