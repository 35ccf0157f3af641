/*
 * Holds the laserEnabled flag exchanged with the instrument as JSON.
 */
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class LaserInfo
    {
        [JsonProperty("laserEnabled")]
        public bool LaserEnabled { get; set; }
    }
}
