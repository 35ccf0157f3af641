/*
 * Maps profiler settings to JSON as integers plus an autoStart flag; the VSpeed key is all
 * lowercase "vspeed", unlike "vSpeed" in the joystick request.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class ProfilerInfo
    {
        [JsonProperty("frequency")]
        public int Frequency { get; set; }

        [JsonProperty("vspeed")]
        public int VSpeed { get; set; }

        [JsonProperty("outputFormat")]
        public int OutputFormat { get; set; }

        [JsonProperty("autoStart")]
        public bool AutoStart { get; set; }

        [JsonProperty("interlacingFactor")]
        public int InterlacingFactor { get; set; }
    }
}
