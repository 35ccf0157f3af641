using System;
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class DiagnosticRequest : TaskInfo
    {
        /// <summary>
        /// DateTime of the diagnostic creation.
        /// </summary>
        [JsonProperty("creationTime")]
        public DateTime CreationTime { get; set; }
    }

    internal class CalibrationReportRequest : TaskInfo
    {
        /// <summary>
        /// DateTime of the diagnostic creation.
        /// </summary>
        [JsonProperty("creationTime")]
        public DateTime CreationTime { get; set; }
    }

    /// <summary>
    /// This shares the Diagnostic layout with no additions.
    /// </summary>
    internal class CalibrationReport : Diagnostic
    {
    }

    internal class Diagnostic
    {
        /// <summary>
        /// Measurement additional info.
        /// </summary>
        [JsonProperty("addInfo")]
        public string AddInfo { get; set; }

        /// <summary>
        /// Nested test results use the same shape, so a report is a tree of Diagnostic nodes.
        /// </summary>
        [JsonProperty("content")]
        public Diagnostic[] Content { get; set; }

        /// <summary>
        /// Indicates the level ID error.
        /// </summary>
        [JsonProperty("levelID")]
        public string LevelID { get; set; }

        /// <summary>
        /// Indicates the subsystem name.
        /// </summary>
        [JsonProperty("subsystem")]
        public string Subsystem { get; set; }

        /// <summary>
        /// Indicates the machine readable name of the test.
        /// </summary>
        [JsonProperty("testKey")]
        public string TestKey { get; set; }

        /// <summary>
        /// Indicates the readable name of the test.
        /// </summary>
        [JsonProperty("testName")]
        public string TestName { get; set; }

        /// <summary>
        /// Indicates result of the test.
        /// </summary>
        [JsonProperty("testStatus")]
        public string TestStatus { get; set; }

        /// <summary>
        /// Indicates the value of the test.
        /// </summary>
        [JsonProperty("Value")]
        public string Value { get; set; }
    }
}
