/*
 * Extends Entity with a label, a description and the id of the project the tag belongs to,
 * serialized under camel-case keys.
 */
using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    public class Tag : Entity
    {
        [JsonProperty(PropertyName = "label")]
        public string Label { get; set; }
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }
        [JsonProperty(PropertyName = "projectId")]
        public string ProjectId { get; set; }
    }
}
