using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class ImageInfo
    {
        /// <summary>
        /// Indicates the color mode for JPG files
        /// </summary>
        [JsonProperty("colorMode")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ColorMode ColorMode { get; set; }

        /// <summary>
        /// Indicates that images are downloaded from internal device to PC
        /// </summary>
        [JsonProperty("downloaded")]
        public bool Downloaded { get; set; }

        /// <summary>
        /// The name of file
        /// </summary>
        [JsonProperty("file")]
        public string File { get; set; }

        /// <summary>
        /// The size of file
        /// </summary>
        [JsonProperty("fileSize")]
        public ulong FileSize { get; set; }

        /// <summary>
        /// The unique id of the 360 image.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Number of images for JPG files
        /// </summary>
        [JsonProperty("nbImages")]
        public int ImageCount { get; set; }

        /// <summary>
        /// Indicates the white balance mode for JPG files
        /// </summary>
        [JsonProperty("whiteBalanceMode")]
        [JsonConverter(typeof(StringEnumConverter))]
        public WhiteBalanceMode WhiteBalanceMode { get; set; }
    }

    /// <summary>
    /// Info about a panorama available
    /// </summary>
    internal class PanoramaThumbnailInfo
    {
        /// <summary>
        /// Number of thumbnails available for panorama images
        /// </summary>
        [JsonProperty("nbThumbnails")]
        public int NbThumbnails { get; set; }
    }

    internal class PanoramaThumbnail
    {
    }

    internal class ScanThumbnail
    {
    }

    internal class ScanPreview
    {
    }
}
