/*
 * Supplies the network type to ConnectionMonitor; this implementation always reports
 * NetworkType.Unknown.
 */
using System;
using System.Net.Sockets;
using GARTEBEX.DataExchange.Utilities;

namespace GARTEBEX.DataExchange.NetworkMonitoring
{
    public class NetworkReporter : INetworkReporter
    {
        public NetworkType Type
        {
            get
            {
                return NetworkType.Unknown;
            }
        }
    }
}
