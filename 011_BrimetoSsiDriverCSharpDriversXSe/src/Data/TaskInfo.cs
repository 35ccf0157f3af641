/*
 * Base task record holding an id, a state and a type. State and type are exchanged as enum names
 * such as "running" or "scan".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class TaskInfo
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        
        [JsonProperty("state")]
        [JsonConverter(typeof(StringEnumConverter))]
        public InternalState State { get; set; }

        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public TaskType TaskType { get; set; }

        /// <summary>
        /// Any TaskInfo, including a subclass instance, counts as equal when Id, State and TaskType
        /// all match. GetHashCode returns the default object hash.
        /// </summary>
        public override bool Equals(Object obj)
        {
            return obj is TaskInfo info &&
                   Id == info.Id &&
                   State == info.State &&
                   TaskType == info.TaskType;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
