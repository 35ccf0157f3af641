using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// Used for company license
    /// </summary>
    public class License : ObjectIdentity
    {
        /// <summary>
        /// The name of organization
        /// </summary>
        [JsonProperty(PropertyName = "orgName")]
        public string OrganizationName { get; set; }
        /// <summary>
        /// link to upgrade
        /// </summary>
        [JsonProperty(PropertyName = "upgradeLink")]
        public string UpgradeLink { get; set; }
        /// <summary>
        /// Maximum projects limit
        /// </summary>
        [JsonProperty(PropertyName = "maxProjects")]
        public int ProjectsLimit { get; set; }

        /// <summary>
        /// Maximum storage limit
        /// </summary>
        [JsonProperty(PropertyName = "maxStorage")]
        public long StorageLimit { get; set; }

        /// <summary>
        /// Maximum invites limit
        /// </summary>
        [JsonProperty(PropertyName = "maxInvites")]
        public int InvitesLimit { get; set; }

        /// <summary>
        /// Count of projects used currently
        /// </summary>
        [JsonProperty(PropertyName = "usedProjects")]
        public int ProjectsUsed { get; set; }

        /// <summary>
        /// Occupied storage size
        /// </summary>
        [JsonProperty(PropertyName = "usedStorage")]
        public long StorageUsed { get; set; }
    }
}
