/*
 * Carries the boot count, temperature and uptime counter from a metrics JSON object, with both
 * counters as 32-bit integers.
 */
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class HardwareMetricsInfo
    {
        [JsonProperty("bootCounter")]
        public int BootCounter { get; set; }

        [JsonProperty("temperature")]
        public double Temperature { get; set; }

        [JsonProperty("uptimeCounter")]
        public int UptimeCounter { get; set; }
    }
}
