using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// Represents a region within a project Map/Drawing
    /// </summary>
    public class Region
    {
        [JsonProperty(PropertyName = "isMaster")]
        public bool IsMaster { get; set; }

        /// <summary>
        /// Origin and Location are kept as strings; no coordinate format is enforced here.
        /// </summary>
        [JsonProperty(PropertyName = "origin")]
        public string Origin { get; set; }

        [JsonProperty(PropertyName = "location")]
        public string Location { get; set; }
    }
}
