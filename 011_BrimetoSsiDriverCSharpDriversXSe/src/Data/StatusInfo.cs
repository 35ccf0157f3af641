/*
 * Instrument status snapshot from JSON. It has a moved-since-last-scan flag, battery level and
 * current task id, plus nested laser, ImuData position, storage, error, Wi-Fi and leveling
 * objects.
 */
using Newtonsoft.Json;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data
{
    internal class StatusInfo
    {
        [JsonProperty("instrumentMovedSinceLastScan")]
        public bool InstrumentMovedSinceLastScan { get; set; }

        [JsonProperty("laserPointerState")]
        public LaserInfo LaserPointerState { get; set; }

        [JsonProperty("batteryLevel")]
        public int BatteryLevel { get; set; }

        [JsonProperty("currentTaskID")]
        public int CurrentTaskID { get; set; }

        [JsonProperty("imuData")]
        public PositionInfo ImuData { get; set; }

        [JsonProperty("storage")]
        public HardwareStorageInfo StorageInfo { get; set; }

        /// <summary>
        /// When the key is missing, ErrorList is null rather than an empty array, so check it
        /// before iterating.
        /// </summary>
        [JsonProperty("errorList")]
        public ErrorInfo[] ErrorList { get; set; }
        
        [JsonProperty("wifiConfiguration")]
        public WifiInfo WifiConfiguration { get; set; }

        [JsonProperty("leveling")]
        public LevelingInfo Leveling { get; set; }
    }
}
