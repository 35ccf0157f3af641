/*
 * Describes a project as an Entity plus metadata mapped to camel-case JSON keys. Dates such as
 * updatedOn, startDate and endDate stay strings, so the caller parses them. Counts are ints and
 * size is a long. AccessLevel is never serialized, so it exists only in memory.
 */
using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// Represents a standard Sitework Connect Project 
    /// </summary>
    public class Project : Entity
    {
        [JsonProperty(PropertyName = "updatedOn")]
        public string UpdatedOn { get; set; }

        [JsonProperty(PropertyName = "updatedBy")]
        public Person UpdatedBy { get; set; }
        
        [JsonProperty(PropertyName = "size")]
        public long Size { get; set; }
        
        [JsonProperty(PropertyName = "rootId")]
        public string RootFolderIdentifier { get; set; }

        [JsonProperty(PropertyName = "versionsCount")]
        public int VersionsCount { get; set; }

        [JsonProperty(PropertyName = "usersCount")]
        public int UsersCount { get; set; }

        [JsonProperty(PropertyName = "foldersCount")]
        public int FoldersCount { get; set; }

        [JsonProperty(PropertyName = "filesCount")]
        public int FilesCount { get; set; }

        [JsonProperty(PropertyName = "endDate")]
        public string EndDate { get; set; }

        [JsonProperty(PropertyName = "startDate")]
        public string StartDate { get; set; }

        /// <summary>
        /// A bare JsonProperty uses the property name itself, so Description, Name and LastVisited
        /// map to those exact keys.
        /// </summary>
        [JsonProperty]
        public string Description { get; set; }

        [JsonProperty]
        public string Name { get; set; }
        
        [JsonProperty(PropertyName = "location")]
        public string Location { get; set; }

        [JsonProperty]
        public string LastVisited { get; set; }

        [JsonProperty(PropertyName = "thumbnail")]
        public string ThumbnailUrl { get; set; }

        /// <summary>
        /// JsonIgnore keeps this value out of serialization in both directions, so it must be set
        /// in code after deserializing.
        /// </summary>
        [JsonIgnore]
        public string AccessLevel { get; set; }

        [JsonProperty]
        public License License { get; set; }
    }
}
