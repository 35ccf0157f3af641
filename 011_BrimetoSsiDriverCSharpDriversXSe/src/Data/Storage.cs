/*
 * Wraps a storage request for JSON: the outer object carries the task id, state and type as
 * strings, and the inner object gives the request type by enum member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class StorageRequestInfo
    {
        [JsonProperty("storageRequest")]
        public StorageRequest StorageRequest { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
    }

    internal class StorageRequest
    {
        [JsonProperty("requestType")]
        [JsonConverter(typeof(StringEnumConverter))]
        public StorageRequestType RequestType { get; set; }
    }
}
