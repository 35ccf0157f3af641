using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    /// <summary>
    /// The statuses are read from enum names; the tilt values are the device's sighting and
    /// trunnion readings as given.
    /// </summary>
    internal class LevelingInfo
    {
        /// <summary>
        /// Indicates the compensator status.
        /// </summary>
        [JsonProperty("compensatorStatus")]
        [JsonConverter(typeof(StringEnumConverter))]
        public Status CompensatorStatus { get; set; }

        /// <summary>
        /// Indicates the leveling status.
        /// </summary>
        [JsonProperty("levelingStatus")]
        [JsonConverter(typeof(StringEnumConverter))]
        public LevelingStatus LevelingStatus { get; set; }

        /// <summary>
        /// Indicates the sighting tilt.
        /// </summary>
        [JsonProperty("sighting")]
        public double Sighting { get; set; }

        /// <summary>
        /// Indicates the trunnion tilt.
        /// </summary>
        [JsonProperty("trunnion")]
        public double Trunnion { get; set; }
    }
}
