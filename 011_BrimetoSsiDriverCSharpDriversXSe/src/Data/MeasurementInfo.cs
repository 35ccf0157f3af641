/*
 * Single-measurement record mapped from JSON. It carries HA, VA and Distance as doubles, integer
 * Id and Luminance values, and a nested LevelingInfo object.
 */
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class MeasurementInfo
    {
        [JsonProperty("HA")]
        public double HA { get; set; }

        [JsonProperty("VA")]
        public double VA { get; set; }

        [JsonProperty("distance")]
        public double Distance { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("leveling")]
        public LevelingInfo Leveling { get; set; }

        [JsonProperty("luminance")]
        public int Luminance { get; set; }
    }
}
