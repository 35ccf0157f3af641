using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    /// <summary>
    /// Both LED modes reuse the shared Status enum, read from their name strings.
    /// </summary>
    internal class StatusLights
    {
        /// <summary>
        /// Indicates the levelling guide status
        /// </summary>
        [JsonProperty("levelingGuideMode")]
        [JsonConverter(typeof(StringEnumConverter))]
        public Status LevelGuideMode { get; set; }

        /// <summary>
        /// Indicates the status LEDs status
        /// </summary>
        [JsonProperty("statusLightsMode")]
        [JsonConverter(typeof(StringEnumConverter))]
        public Status StatusLightsMode { get; set; }

    }
}
