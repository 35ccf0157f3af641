/*
 * TaskInfo plus a nested ProfilerInfo mapped from the "profileRequest" key.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class ProfilerTaskInfo : TaskInfo
    {
        [JsonProperty("profileRequest")]
        public ProfilerInfo ProfileRequest { get; set; }
    }
}
