namespace GARTEBEX.DataExchange.NetworkMonitoring
{
    /// <summary>
    /// Describes the type of network the Android device is connected to.
    /// </summary>
    public enum NetworkType
    {
        /// <summary>
        /// Indicates no network is in use.
        /// </summary>
        None,

        /// <summary>
        /// Indicates a non-standard network is in use that is not described on the platform or a network is transitioning between other states
        /// having undefined status. E.G Connected but Unknown rather than NotConnected.
        /// </summary>
        Unknown,

        /// <summary>
        /// Indicates Cellular network.
        /// </summary>
        Cellular,

        /// <summary>
        /// Indicates Blue Tooth network.
        /// </summary>
        Bluetooth,

        /// <summary>
        /// Indicates Wi-fi network.
        /// </summary>
        Wifi,

        /// <summary>
        /// Indicates the PC is connected through USB cable. Not available on iPad.
        /// </summary>
        Ethernet
    }
}
