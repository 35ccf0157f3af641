using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// It's used base informations
    /// </summary>
    /// <remarks>Do not use this model directly</remarks>
    public class Entity : ObjectIdentity
    {
        /// <summary>
        /// who creates
        /// </summary>
        [JsonIgnore]
        public Person CreatedBy { get; set; }
        /// <summary>
        /// date on which project is created
        /// </summary>
        [JsonIgnore]
        public string CreatedOn { get; set; }
        /// <summary>
        /// who modifies
        /// </summary>
        [JsonIgnore]
        public Person ModifiedBy { get; set; }

        /// <summary>
        /// date on which modified
        /// </summary>
        [JsonProperty(PropertyName = "modifiedOn", NullValueHandling = NullValueHandling.Ignore)]
        public string ModifiedOn { get; set; }
    }
}
