using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    /// <summary>
    /// All values are kept as strings exactly as the instrument sends them; the firmware version is
    /// not parsed here.
    /// </summary>
    internal class HardwareDetailsInfo
    {
        /// <summary>
        /// The instrument firmware version ("<Major>.<Minor>.<Subversion>")
        /// </summary>
        [JsonProperty("firmwareVersion")]
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// The instrument hardware version
        /// </summary>
        [JsonProperty("hardwareVersion")]
        public string HardwareVersion { get; set; }

        /// <summary>
        /// The instrument name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// The instrument serial number
        /// </summary>
        [JsonProperty("serialNumber")]
        public string SerialNumber { get; set; }
    }
}
