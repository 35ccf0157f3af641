/*
 * Holds an accent colour as four bytes, each 0 to 255, which are serialized under the lowercase
 * JSON keys "r", "g", "b" and "a".
 */
using System;
using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// Represents a User's in-app UI Accent Color
    /// </summary>
    public class Color
    {
        [JsonProperty(PropertyName = "r")]
        public Byte R { get; set; }

        [JsonProperty(PropertyName = "g")]
        public Byte G { get; set; }

        [JsonProperty(PropertyName = "b")]
        public Byte B { get; set; }

        [JsonProperty(PropertyName = "a")]
        public Byte A { get; set; }
    }
}
