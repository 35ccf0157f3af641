using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// Toplevel base object
    /// </summary>
    /// <remarks>Do not use this model directly</remarks>
    public class ObjectIdentity
    {
        /// <summary>
        /// The identification of each object
        /// </summary>
        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string Identifier { get; set; }
    }
}
