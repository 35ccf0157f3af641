namespace GARTEBEX.DataExchange.NetworkMonitoring
{
    /// <summary>
    /// Provides a description of the current connection status.
    /// </summary>
    public enum ConnectionStatus
    {
        /// <summary>
        /// Indicates the Android device is not connected to a network.
        /// </summary>
        NotConnected,

        /// <summary>
        /// Indicates the Android device is connected to a network, but the network cannot be accessed.
        /// </summary>
        NotConnectedWifiOnly,

        /// <summary>
        /// Indicates the Android device is connected to a network along with the access permission.
        /// </summary>
        ConnectedAuthorized,

        /// <summary>
        /// Indicates the Android device is connected to a network without the access permission.
        /// </summary>
        ConnectedNotAuthorized
    }
}
