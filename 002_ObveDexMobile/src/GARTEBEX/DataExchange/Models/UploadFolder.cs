/*
 * Body describing a folder to create: its name, the id of the parent folder, and a list of Tag
 * objects serialized under "tags".
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    public class UploadFolder
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "parentId")]
        public string ParentId { get; set; }

        [JsonProperty(PropertyName = "tags")]
        public List<Tag> Tags { get; set; }
    }
}
