/*
 * Reads a log listing whose JSON gives a count and names under keys "0" to "3"; a name missing
 * from the JSON stays null.
 */
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class LogsInfo
    {
        [JsonProperty("nbLogs")]
        public int Count { get; set; }

        [JsonProperty("0")]
        public string Log0Name { get; set; }

        [JsonProperty("1")]
        public string Log1Name { get; set; }

        [JsonProperty("2")]
        public string Log2Name { get; set; }

        [JsonProperty("3")]
        public string Log3Name { get; set; }
    }
}
