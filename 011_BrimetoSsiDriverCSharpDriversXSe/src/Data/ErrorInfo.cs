using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class ErrorInfo
    {
        /// <summary>
        /// Gets or sets the error description.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the error type.
        /// </summary>
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ErrorType Type { get; set; }

        /// <summary>
        /// Gets or sets the error level.
        /// </summary>
        [JsonProperty("errorLevel")]
        public string ErrorLevel { get; set; }
    }
}
