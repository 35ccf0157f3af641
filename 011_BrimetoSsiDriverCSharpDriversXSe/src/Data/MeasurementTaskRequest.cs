using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    /// <summary>
    /// The state and type are read from enum names, and the target angles come in as a
    /// PointingInfo.
    /// </summary>
    internal class MeasurementTaskRequest
    {
        /// <summary>
        /// Indicated the task id.
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Indicates the measurement request data.
        /// </summary>
        [JsonProperty("measurementRequest")]
        public PointingInfo MeasurementRequest { get; set; }

        /// <summary>
        /// Indicates the task state.
        /// </summary>
        [JsonProperty("state")]
        [JsonConverter(typeof(StringEnumConverter))]
        public InternalState State { get; set; }

        /// <summary>
        /// Indicates the task type.
        /// </summary>
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public TaskType Type { get; set; }
    }
}
