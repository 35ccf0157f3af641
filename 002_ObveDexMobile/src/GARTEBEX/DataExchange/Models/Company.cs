/*
 * Describes a company linked to the user, with Entity's members plus name, website, thumbnail,
 * role and a list of domain strings, all mapped by Newtonsoft.Json under their property names.
 */
using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// Represents a Company related to the User 
    /// </summary>
    public class Company : Entity
    {
        [JsonProperty]
        public string Name { get; set; }

        [JsonProperty]
        public string Website { get; set; }

        [JsonProperty]
        public string Thumbnail { get; set; }

        [JsonProperty]
        public string[] Domains { get; set; }

        [JsonProperty]
        public string Role { get; set; }
    }
}
