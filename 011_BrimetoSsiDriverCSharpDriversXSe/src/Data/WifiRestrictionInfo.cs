/*
 * Restrictions for one region code: a list of channels, each with frequency, indoor, DFS and
 * timing data.
 */
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class WifiRestrictionInfo
    {
        [JsonProperty("channelList")]
        public WifiRestriction[] ChannelList { get; set; }

        [JsonProperty("regionCode")]
        public string RegionCode { get; set; }
    }

    internal class WifiRestriction
    {
        /// <summary>
        /// The property name does not match its key: DfsTime is read from "CACTime", so look for
        /// that key when matching it against the JSON.
        /// </summary>
        [JsonProperty("CACTime")]
        public int DfsTime { get; set; }

        [JsonProperty("channel")]
        public int Channel { get; set; }

        [JsonProperty("indoorOnly")]
        public bool IndoorOnly { get; set; }

        [JsonProperty("dfsRequired")]
        public bool DfsRequired { get; set; }

        [JsonProperty("frequency")]
        public int Frequency { get; set; }
    }
}
