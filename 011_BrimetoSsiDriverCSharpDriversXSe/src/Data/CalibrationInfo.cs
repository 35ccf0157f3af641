/*
 * Holds the isRequired flag read from a calibration JSON object.
 */
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class CalibrationInfo
    {
        [JsonProperty("isRequired")]
        public bool IsRequired { get; set; }
    }
}
