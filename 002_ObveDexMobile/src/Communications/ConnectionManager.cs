/*
 * Finds a device over a cable interface or over Wi-Fi and yields an IP address for it. The cable
 * path picks the first network interface whose description contains a fixed text and uses its
 * first DHCP server address. The Wi-Fi path runs a discovery through the device manager, guarded
 * by a single semaphore that also serves as the completion signal, then connects with retries and
 * returns the device's IP address. Create must run first, because the semaphore and the device
 * manager are built only there; Dispose releases them.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Csi.IO;

namespace ObveDex.Mobile.Communications
{
    public static class ConnectionManager
    {
        public static bool CheckCableConnect()
        {
            // Connected means the matching interface exists and has at least one DHCP server
            // address; no match gives false.
            NetworkInterface nif = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(x => x.Description.Contains("Brimeto Optical Instrument"))!;
            return nif != null && nif.GetIPProperties().DhcpServerAddresses.Count > 0;
        }

        /// <summary>
        /// Returns the IP properties of the matching interface, or null when none matches;
        /// GetIPAddress(IPInterfaceProperties) then takes the address from them.
        /// </summary>
        public static IPInterfaceProperties GetCableConnect()
        {
            NetworkInterface nif = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(x => x.Description.Contains("Brimeto Optical Instrument"))!;
            if (nif != null)
            {
                var dhcp = nif.GetIPProperties();
                string stationIP = dhcp.DhcpServerAddresses.Count > 0 ? dhcp.DhcpServerAddresses[0].ToString() : string.Empty;
                return dhcp;
            }
            return null!;
        }

        /// <summary>
        /// Gives the first DHCP server address as text, or an empty string for null properties or
        /// when there are no addresses.
        /// </summary>
        public static string GetIPAddress(IPInterfaceProperties cable)
        {
            if (cable != null)
            {
                if (cable.DhcpServerAddresses != null                                               &&
                    cable.DhcpServerAddresses.Count >= 1)
                {
                    return cable.DhcpServerAddresses[0].ToString();
                }
            }
            return string.Empty;
        }

        static IDeviceManager _deviceManager = null!;

        /// <summary>
        /// Results of the latest discovery, one entry per SSID; cleared at the start of each search
        /// and by Dispose.
        /// </summary>
        static List<IWifiDevice> _discoveredDevices = new List<IWifiDevice>();

        /// <summary>
        /// Wi-Fi provider from the latest search; OnDiscoveryCompeted ends discovery on it.
        /// </summary>
        static IDeviceProvider _provider;

        /// <summary>
        /// Created by Create with count 1. SearchAvailableNetwork takes it, then waits on it a
        /// second time, and that second wait is satisfied only when OnDiscoveryCompeted releases
        /// it, so it both serialises searches and signals that discovery has finished.
        /// </summary>
        static SemaphoreSlim _semaphore = null;

        /// <summary>
        /// True while a discovery runs; SearchAvailableNetwork(string) polls it once a second
        /// before reading the cached results.
        /// </summary>
        static bool _isSearching = false;

        static IWifiDevice _connectedDevice;

        public static async Task<IEnumerable<IWifiDevice>> SearchAvailableNetwork()
        {
            // Throws NullReferenceException if Create has not run, because the semaphore is still
            // null.
            await _semaphore.WaitAsync();
            _provider = _deviceManager.GetDeviceProvider<IWifiDevice>(LinkType.Wifi);
            try
            {
                _isSearching = true;
                _discoveredDevices.Clear();
                _provider.DeviceDiscovered += OnDeviceDiscovered;
                _provider.BeginDiscover(OnDiscoveryCompeted);
                // Blocks until the discovery callback releases the semaphore; the finally block
                // then releases it again so the next search can enter.
                await _semaphore.WaitAsync();
                // Returns the shared list itself, so the next search clears the same list this
                // caller received.
                return _discoveredDevices;
            }
            catch
            {
                return new List<IWifiDevice>();
            }
            finally
            {
                _semaphore.Release();
                _provider.DeviceDiscovered -= OnDeviceDiscovered;
                _isSearching = false;
            }
        }

        static void OnDiscoveryCompeted(IAsyncResult ar)
        {
            try
            {
                // Releasing before EndDiscover wakes the waiting search even if EndDiscover
                // throws.
                _semaphore?.Release();
                _provider?.EndDiscover(ar);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        static void OnDeviceDiscovered(object sender, DeviceDiscoveredEventArgs e)
        {
            var provider = sender as IDeviceProvider;
            IDevice device = provider.GetDevice(e.DeviceInfo);
            if (device is IWifiDevice wifiTDevice)
            {
                // A device whose SSID is already listed is ignored, so each SSID appears once.
                if (_discoveredDevices.Count(x => x.SSID == wifiTDevice.SSID) == 0)
                {
                    _discoveredDevices.Add(wifiTDevice);
                }
            }
        }

        public static async Task<string> GetIPAddress(IWifiDevice wifi, string wifiPassword)
        {
            // A device that already has an IP address is disconnected first. The code polls once a
            // second for up to 10 s until the state reads Disconnected, then waits one more second
            // before reconnecting.
            if (wifi != null && wifi.ConnectionStatus != null && wifi.ConnectionStatus.IPAddress != null)
            {
                await wifi.DisconnectAsync();
                for (int i = 0; i < 10; i++)
                {
                    if (wifi.ConnectionStatus.ConnectionState == ConnectionState.Disconnected)
                    {
                        await Task.Delay(1000);
                        break;
                    }
                    await Task.Delay(1000);
                }
            }
            // An empty string means either the connection or the later rediscovery failed.
            IWifiDevice result = await Connect(wifi, wifiPassword);
            if (result != null)
            {
                return result.ConnectionStatus.IPAddress.ToString();
            }
            return string.Empty;
        }

        public static void Create(object context)
        {
            _semaphore = new SemaphoreSlim(1, 1);
            _deviceManager = new DeviceManager();
        }

        public static void Dispose()
        {
            if (_deviceManager != null)
            {
                _deviceManager = null!;
            }

            if (_discoveredDevices != null)
            {
                _discoveredDevices.Clear();
            }

            if (_provider != null)
            {
                _provider = null!;
            }

            if (_semaphore != null)
            {
                _semaphore.Dispose();
                _semaphore = null!;
            }
        }

        static async Task<IWifiDevice> Connect(IWifiDevice device, string wifiPassword)
        {
            int retryCnt = 0;
            bool result = false;
            // GetCurrentNetwork returns the device itself when it reports Connected, so an already
            // connected device skips the connect attempts.
            var currentNetwork = GetCurrentNetwork(device);
            if (currentNetwork == null)
            {
                // Up to 5 connect attempts, 100 ms apart; if all of them fail the method returns
                // null without searching.
                while (retryCnt < 5)
                {
                    result = await ConnectAvailableNetwork(device, wifiPassword);
                    if (result)
                    {
                        retryCnt = 0;
                        break;
                    }
                    retryCnt++;
                    await Task.Delay(100);
                }

                if (!result)
                {
                    return null;
                }
            }
            else if (currentNetwork.SSID != device.SSID)
            {
                while (retryCnt < 5)
                {
                    result = await ConnectAvailableNetwork(device, wifiPassword);
                    if (result)
                    {
                        retryCnt = 0;
                        break;
                    }
                    retryCnt++;
                    await Task.Delay(100);
                }

                if (!result)
                {
                    return null;
                }
            }

            IWifiDevice targetNetwork = null!;
            // retryCnt is back at 0 after a successful connect, so the lookup gets its own 5
            // tries, and the device it finds must also report an IP address to be returned.
            while (retryCnt < 5)
            {
                targetNetwork = await SearchAvailableNetwork(device.SSID);
                if (targetNetwork != null)
                {
                    retryCnt = 0;
                    break;
                }
                retryCnt++;
                await Task.Delay(100);
            }

            if (targetNetwork != null && targetNetwork.ConnectionStatus != null && targetNetwork.ConnectionStatus.IPAddress != null)
            {
                return targetNetwork;
            }

            return null;
        }

        static IWifiDevice GetCurrentNetwork(IWifiDevice device)
        {
            if (device != null && device.ConnectionStatus.ConnectionState == ConnectionState.Connected)
            {
                _connectedDevice = device;
                return device;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Any exception from ConnectAsync counts as a failed attempt; the password is supplied
        /// through a delegate.
        /// </summary>
        static async Task<bool> ConnectAvailableNetwork(IWifiDevice wifiDevice, string wifiPassword)
        {

            try
            {
                await wifiDevice.ConnectAsync(new Func<string>(() => wifiPassword));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Waits for any running search to finish, then looks in the cached discovery results; only
        /// when the SSID is absent does it start a fresh search and scan that result.
        /// </summary>
        static async Task<IWifiDevice> SearchAvailableNetwork(string ssid)
        {
            if (_isSearching)
            {
                while (_isSearching)
                {
                    await Task.Delay(1000);
                }
            }
            try
            {
                if (_discoveredDevices != null)
                {
                    IWifiDevice searchedDevice = _discoveredDevices?.Find((device) => device.SSID == ssid);
                    if (searchedDevice != null)
                    {
                        return searchedDevice as IWifiDevice;
                    }
                }
            }
            catch
            {
                //retry
            }

            foreach (var i in await SearchAvailableNetwork())
            {
                if (i.SSID == ssid)
                {
                    return i;
                }
            }
            return null;
        }
    }
}
