// Stand-in for the Brimeto CSI I/O library: discovery of devices (the instrument's Wi-Fi networks) and
// connecting to them, as SiteMeasure (002) calls it. No Wi-Fi adapter is reachable here, so the Wi-Fi
// provider the device manager starts with finds no network.
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Brimeto.Ssi;

namespace Brimeto.Csi.IO
{
    public enum LinkType
    {
        Wifi,
    }

    /// <summary>Whether this computer is on a device's network.</summary>
    public enum ConnectionState
    {
        Disconnected,
        Connected,
    }

    /// <summary>A device a provider found.</summary>
    public partial interface IDevice
    {
    }

    /// <summary>The state of the link to a Wi-Fi network.</summary>
    public partial class WifiConnectionStatus
    {
        public WifiConnectionStatus(ConnectionState connectionState, IPAddress ipAddress)
        {
            ConnectionState = connectionState;
            IPAddress = ipAddress;
        }

        public ConnectionState ConnectionState { get; }

        /// <summary>The address this computer got on the network; null while not connected.</summary>
        public IPAddress IPAddress { get; }
    }

    /// <summary>A Wi-Fi network (an instrument's access point).</summary>
    public partial interface IWifiDevice : IDevice
    {
        string SSID { get; }
        WifiConnectionStatus ConnectionStatus { get; }

        /// <summary>Connects; the password is asked for through the function when it is needed.</summary>
        Task ConnectAsync(Func<string> passwordProvider);

        Task DisconnectAsync();
    }

    public partial class DeviceDiscoveredEventArgs : EventArgs
    {
        public DeviceDiscoveredEventArgs(object deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }

        /// <summary>What the provider needs to give the device (GetDevice).</summary>
        public object DeviceInfo { get; }
    }

    /// <summary>Finds devices of one link type.</summary>
    public partial interface IDeviceProvider
    {
        event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;

        void Discover();
        IDevice GetDevice(object deviceInfo);

        IAsyncResult BeginDiscover(AsyncCallback callback, object state = null) => SsiAsync.Begin(Discover, callback, state);

        void EndDiscover(IAsyncResult asyncResult) => SsiAsync.End(asyncResult);
    }

    public partial interface IDeviceManager
    {
        /// <summary>The provider of devices of type T on the given link; null when there is none.</summary>
        IDeviceProvider GetDeviceProvider<T>(LinkType linkType) where T : IDevice;
    }

    /// <summary>Holds the device providers of this computer, by link type.</summary>
    public partial class DeviceManager : IDeviceManager
    {
        private readonly Dictionary<LinkType, IDeviceProvider> _providers = new Dictionary<LinkType, IDeviceProvider>
        {
            [LinkType.Wifi] = new NoAdapterDeviceProvider(),
        };

        /// <summary>Makes a provider available for a link type.</summary>
        public void RegisterProvider(LinkType linkType, IDeviceProvider provider)
        {
            _providers[linkType] = provider;
        }

        public IDeviceProvider GetDeviceProvider<T>(LinkType linkType) where T : IDevice
        {
            return _providers.TryGetValue(linkType, out var provider) ? provider : null;
        }
    }

    /// <summary>The provider of a link this computer has no adapter for: discovery ends without a device.</summary>
    internal sealed class NoAdapterDeviceProvider : IDeviceProvider
    {
        public event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;

        public void Discover()
        {
            // Without an adapter there is nothing to scan, so no device is announced.
        }

        public IDevice GetDevice(object deviceInfo)
        {
            throw new ArgumentException("No device of this provider was discovered.", nameof(deviceInfo));
        }
    }
}
