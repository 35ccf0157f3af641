using System;

namespace GARTEBEX.DataExchange.NetworkMonitoring
{
    /// <summary>
    /// Defines the basic functionality of a network connection reporter, which knows how to pass native network status changes to the client.
    /// </summary>
    internal interface INetworkReporter
    {

        /// <summary>
        /// Gets the type of network this reporter passes status changes for.
        /// </summary>
        NetworkType Type { get; }
    }
}
