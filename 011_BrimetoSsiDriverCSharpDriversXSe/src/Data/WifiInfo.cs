/*
 * Wi-Fi configuration exchanged as JSON: SSID, configured and current channel, indoor and DFS
 * flags, key and factory-key flag, region code, security mode, and band.
 */
using System;
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class WifiInfo
    {
        [JsonProperty("SSID")]
        public string SSID { get; set; }

        [JsonProperty("channel")]
        public int Channel { get; set; }

        /// <summary>
        /// CurrentChannel comes from its own key, separate from Channel, and the two are never
        /// reconciled here.
        /// </summary>
        [JsonProperty("currentChannel")]
        public int CurrentChannel { get; set; }

        [JsonProperty("indoorOnly")]
        public bool IndoorOnly { get; set; }

        [JsonProperty("useDFS60s")]
        public bool UseDFS60s { get; set; }

        [JsonProperty("useDFS600s")]
        public bool UseDFS600s { get; set; }

        [JsonProperty("isFactoryKey")]
        public bool IsFactoryKey { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("regionCode")]
        public string RegionCode { get; set; }

        [JsonProperty("securityMode")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SecurityMode SecurityMode { get; set; }

        /// <summary>
        /// Because the property is nullable, a JSON null or a missing key leaves WifiBand null
        /// instead of 0. A non-null value is written by its member name.
        /// </summary>
        [JsonProperty("wifiBand")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public Nullable<WifiBand> WifiBand { get; set; }
    }
}
