/*
 * Base type holding the integer id mapped to the JSON "id" key.
 */
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class Info
    {
        [JsonProperty("id")]
        public int Id { get; set; }
    }
}
