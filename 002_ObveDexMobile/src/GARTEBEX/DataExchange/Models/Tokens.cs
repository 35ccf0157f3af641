using System;

using Newtonsoft.Json;

namespace GARTEBEX.DataExchange.Models
{
    /// <summary>
    /// The lower-case property name is kept as is because, without a JsonProperty attribute,
    /// Json.NET matches "jwt" by this name.
    /// </summary>
    public class JsonWebToken
    {
        /// <summary>
        /// Renaming this member changes the JSON key it binds to.
        /// </summary>
        public string jwt { get; set; }
    }

    /// <summary>
    /// Session Token
    /// </summary>
    public class ConnectToken
    {
        /// <summary>
        /// Random string
        /// </summary>
        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }
    }

}
