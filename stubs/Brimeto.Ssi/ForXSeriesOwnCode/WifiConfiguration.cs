// Stand-in for the Brimeto SSI SDK: the Wi-Fi configuration interface of a sensor with its own
// access point (channel, country restrictions, encryption) and the driver-side base and parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.WifiConfiguration;

namespace Brimeto.Ssi.Interfaces
{
    public static partial class InterfaceTypes
    {
        public static readonly InterfaceType WifiConfiguration = new InterfaceType("WifiConfiguration");
    }
}

namespace Brimeto.Ssi.Interfaces.WifiConfiguration
{
    public enum WifiParameterType { Channel, Restrictions, Encryption }

    /// <summary>
    /// Wi-Fi channel of the sensor's access point: Automatic lets the sensor choose, Ch_01-Ch_13 are
    /// the 2.4 GHz channels, DFS_Ch_100-DFS_Ch_140 the 5 GHz radar (DFS) channels, and Frequency_5GHz
    /// lets the sensor choose a 5 GHz channel.
    /// </summary>
    public enum Channel
    {
        Automatic,
        Ch_01,
        Ch_02,
        Ch_03,
        Ch_04,
        Ch_05,
        Ch_06,
        Ch_07,
        Ch_08,
        Ch_09,
        Ch_10,
        Ch_11,
        Ch_12,
        Ch_13,
        DFS_Ch_100,
        DFS_Ch_104,
        DFS_Ch_108,
        DFS_Ch_112,
        DFS_Ch_116,
        DFS_Ch_120,
        DFS_Ch_124,
        DFS_Ch_128,
        DFS_Ch_132,
        DFS_Ch_136,
        DFS_Ch_140,
        Frequency_5GHz,
        Ch01 = Ch_01,
    }

    /// <summary>Country whose radio rules apply; the AutoSelect members let the sensor choose (with radar channels for AutoSelectDFS).</summary>
    public enum CountryCode { AutoSelect, AutoSelectDFS, AT, AU, CA, CH, CN, DE, ES, FR, GB, IT, JP, NL, US }

    public enum EncryptionType { None, WPA2 }

    public partial interface IWifiParameter
    {
        WifiParameterType Type { get; }
    }

    public partial interface IWifiParameterChannel : IWifiParameter
    {
        Channel Channel { get; set; }
        IEnumerable<Channel> ListSupportedChannels();
    }

    public partial interface IWifiParameterRestrictions : IWifiParameter
    {
        CountryCode CountryCode { get; set; }
        bool IndoorOnly { get; set; }
        bool UseDFS60s { get; set; }
        bool UseDFS600s { get; set; }
    }

    public partial interface IWifiParameterEncryption : IWifiParameter
    {
        EncryptionType Encryption { get; set; }
        string Key { get; set; }
    }

    public partial class WifiSettings
    {
        public WifiSettings(IEnumerable<IWifiParameter> parameters)
        {
            Parameters = (parameters ?? throw new ArgumentNullException(nameof(parameters))).ToList();
        }

        public IEnumerable<IWifiParameter> Parameters { get; }
    }

    public partial interface ISsiWifiConfiguration : ISsiInterface
    {
        bool IsSupported(WifiParameterType wifiParameterType);
        WifiSettings GetWifiSettings();
        void SetWifiSettings(WifiSettings wifiSettings);
    }
}

namespace Brimeto.Ssi.DriverCommon.Interfaces.WifiConfiguration
{
    public partial class WifiParameterChannel : IWifiParameterChannel
    {
        private readonly List<Channel> _supportedChannels;

        public WifiParameterChannel(IEnumerable<Channel> supportedChannels)
        {
            _supportedChannels = supportedChannels.ToList();
        }

        public WifiParameterType Type => WifiParameterType.Channel;
        public Channel Channel { get; set; }
        public IEnumerable<Channel> ListSupportedChannels() => _supportedChannels;
    }

    public partial class WifiParameterRestrictions : IWifiParameterRestrictions
    {
        public WifiParameterType Type => WifiParameterType.Restrictions;
        public CountryCode CountryCode { get; set; }
        public bool IndoorOnly { get; set; }
        public bool UseDFS60s { get; set; }
        public bool UseDFS600s { get; set; }
    }

    public partial class WifiParameterEncryption : IWifiParameterEncryption
    {
        public WifiParameterType Type => WifiParameterType.Encryption;
        public EncryptionType Encryption { get; set; }
        public string Key { get; set; }
    }

    public abstract partial class SsiWifiConfigurationBase : ISsiWifiConfiguration
    {
        public InterfaceType InterfaceType => InterfaceTypes.WifiConfiguration;
        public abstract bool IsSupported(WifiParameterType wifiParameterType);
        public abstract WifiSettings GetWifiSettings();
        public abstract void SetWifiSettings(WifiSettings wifiSettings);
    }
}
