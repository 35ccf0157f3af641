using System;
using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// Base class inheritted by User, Group... etc...
    /// </summary>
    public class Principal : Entity
    {
        /// <summary>
        /// Read from the JSON key "type" and kept as a free-form string.
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }
    }
}
