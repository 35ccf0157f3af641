using System;

using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// TCON user.
    /// </summary>
    public class Person : Principal
    {
        /// <summary>
        /// Information about user's company.
        /// </summary>
        [JsonProperty(PropertyName = "company", NullValueHandling = NullValueHandling.Ignore), Obsolete("Since user can belong to several companies, please use Companies property instead.")]
        public Company Company { get; set; }

        /// <summary>
        /// User's thumbnail url.
        /// </summary>
        [JsonProperty(PropertyName = "thumbnailUrl")]
        public string Thumbnail { get; set; }
        /// <summary>
        /// User's viewer background color.
        /// </summary>
        [JsonProperty(PropertyName = "viewerBackgroundColour")]
        public Color ViewerBackgroundColor { get; set; }
        ///<summary>
        /// User's current language.
        ///</summary>
        [JsonProperty(PropertyName = "language")]
        public string Language { get; set; }

        /// <summary>
        /// User's current default POD location.
        /// </summary>
        [JsonProperty(PropertyName = "defaultPodLocation")]
        public string DefaultPodLocation { get; set; }

        /// <summary>
        /// User's phone number.
        /// </summary>
        [JsonProperty(PropertyName = "phoneNumber")]
        public string Phone { get; set; }

        /// <summary>
        /// Companies information that user belongs to.
        /// </summary>
        [JsonProperty(PropertyName = "companyDetails", NullValueHandling = NullValueHandling.Ignore)]
        public Company[] Companies { get; set; }

        /// <summary>
        /// User's skype id.
        /// </summary>
        [JsonProperty(PropertyName = "skypeId", NullValueHandling = NullValueHandling.Ignore)]
        public string SkypeId { get; set; }
        /// <summary>
        /// Roles of user in current company.
        /// </summary>
        /// <remarks> Do NOT used it.</remarks>
        [JsonProperty(PropertyName = "currentRoles", NullValueHandling = NullValueHandling.Ignore)]
        public string Role { get; set; }

        /// <summary>
        /// Information about last time that has been accessed to TCON.
        /// </summary>
        [JsonIgnore]
        public string LastAccessedOn { get; set; }

        /// <summary>
        /// User's title.
        /// </summary>
        [JsonProperty(PropertyName = "jobTitle", NullValueHandling = NullValueHandling.Ignore)]
        public string Title { get; set; }

        /// <summary>
        /// E-mail address of user.
        /// </summary>
        [JsonProperty(PropertyName = "email", NullValueHandling = NullValueHandling.Ignore)]
        public string Email { get; set; }

        /// <summary>
        /// User's last name.
        /// </summary>
        [JsonProperty(PropertyName = "lastName", NullValueHandling = NullValueHandling.Ignore)]
        public string LastName { get; set; }

        /// <summary>
        /// User's first name.
        /// </summary>
        [JsonProperty(PropertyName = "firstName", NullValueHandling = NullValueHandling.Ignore)]
        public string FirstName { get; set; }

        /// <summary>
        /// User's Linked in account.
        /// </summary>
        /// <remarks>This is URL.</remarks>
        [JsonProperty(PropertyName = "linkedinId", NullValueHandling = NullValueHandling.Ignore)]
        public string LinkedinId { get; set; }

        /// <summary>
        /// Not serialized: JsonIgnore keeps this out of both reading and writing JSON, so it is
        /// only ever set in code.
        /// </summary>
        [JsonIgnore]
        public string Status { get; set; }
    }
}
