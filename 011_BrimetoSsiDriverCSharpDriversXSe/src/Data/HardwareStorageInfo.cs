using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    /// <summary>
    /// Both sizes are in bytes as long values; the file system is read from its enum name.
    /// </summary>
    internal class HardwareStorageInfo
    {
        /// <summary>
        /// The space available on the external storage [bytes] 
        /// </summary>
        [JsonProperty("availableSize")]
        public long AvailableSize { get; set; }

        /// <summary>
        /// The type of file system format for the external storage  
        /// </summary>
        [JsonProperty("fileSystem"), JsonConverter(typeof(StringEnumConverter))]
        public FileSystem Filesystem { get; set; }

        /// <summary>
        /// True if the external storage is present and plugged in. Even if it is present, still it might be not usable (i.e. bitlocker enabled)
        /// </summary>
        [JsonProperty("isPresent")]
        public bool IsPresent { get; set; }

        /// <summary>
        /// True if the external storage is read only
        /// </summary>
        [JsonProperty("isReadOnly")]
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// The size of the external storage [bytes]
        /// </summary>
        [JsonProperty("totalSize")]
        public long TotalSize { get; set; }
    }
}
