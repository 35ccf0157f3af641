using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// One of projects used in the current organization 
    /// </summary>
    /// <remarks>Do not use this model directly</remarks>
    public class FolderItem : Entity
    {
        /// <summary>
        /// Excluded from JSON; the value is filled in by code, never read from the service payload.
        /// </summary>
        [JsonIgnore]
        public string ThumbnailUrl { get; set; }

        /// <summary>
        /// Excluded from JSON, so a deserialized item always starts with zero here.
        /// </summary>
        [JsonIgnore]
        public long TrianglesCount { get; set; }

        /// <summary>
        /// Specify file size
        /// </summary>
        [JsonProperty(PropertyName = "size")]
        public long Size { get; set; }

        /// <summary>
        /// The Id of Parent Version
        /// </summary>
        /// <remarks>Do not use this</remarks>
        [JsonProperty(PropertyName = "parentVersionId")]
        public string ParentVersionIdentifier { get; set; }

        /// <summary>
        /// The type of the parent project item
        /// </summary>
        [JsonProperty(PropertyName = "parentType")]
        public string ParentType { get; set; }

        /// <summary>
        /// The parent Id of the folder item
        /// </summary>
        [JsonProperty(PropertyName = "parentId")]
        public string ParentIdentifier { get; set; }

        /// <summary>
        /// The hash value of the file
        /// </summary>
        /// <remarks>This property is not populated for a folder item.</remarks>
        [JsonIgnore]
        public string Hash { get; set; }

        /// <summary>
        /// Serialized even when false, since no NullValueHandling applies to a bool.
        /// </summary>
        [JsonProperty(PropertyName = "hasChildren")]
        public bool HasChildren { get; set; }

        /// <summary>
        /// Computed from Type and never serialized, so it cannot drift from the "type" field.
        /// </summary>
        [JsonIgnore]
        public bool IsFolder
        {
            // Exact, case-sensitive match: "folder" or a null Type gives false.
            get { return Type == ("FOLDER"); }
        }

        /// <summary>
        /// The date on which the file is checked out 
        /// </summary>
        [JsonIgnore]
        public string CheckedOut { get; set; }

        /// <summary>
        /// Not serialized; set only in code, so null after deserialization.
        /// </summary>
        [JsonIgnore]
        public Person CheckedOutBy { get; set; }

        /// <summary>
        /// the status of project item. Anyone CCs shared ,public or draft, rejected
        /// </summary>
        [JsonIgnore]
        public string Status { get; set; }

        /// <summary>
        /// The name of folder item
        /// </summary>
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        
        /// <summary>
        /// Nullable so that "no revision" can be told apart from revision zero; not serialized.
        /// </summary>
        [JsonIgnore]
        public long? Revision { get; set; }

        /// <summary>
        /// Not serialized; distinct from ParentVersionIdentifier, which is mapped to
        /// "parentVersionId".
        /// </summary>
        [JsonIgnore]
        public string VersionIdentifier { get; set; }

        /// <summary>
        /// Gets the identifier of parent project.
        /// </summary>
        [JsonProperty(PropertyName = "projectId")]
        public string ProjectIdentifier { get; set; }

        /// <summary>
        /// Specify the type of project item : FOLDER, SURFACE, POINTCLOUD, IMAGE...
        /// </summary>
        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        /// <summary>
        /// The access level
        /// </summary>
        [JsonIgnore]
        public string AccessLevel { get; set; }

        /// <summary>
        /// Path of current item relavtie to project root folder
        /// e.g. /{Root folder}/{child folder name}/.../{item name}
        /// </summary>
        /// <value>The relative path.</value>
        public string RelativePath { get; set; }
    }
}
