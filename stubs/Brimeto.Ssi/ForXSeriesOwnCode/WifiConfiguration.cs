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

    /// <summary>Wi-Fi channels by number: 2.4 GHz 1-13, 5 GHz 36-165; Auto lets the sensor choose.</summary>
    public enum Channel
    {
        Auto = 0,
        Ch01 = 1, Ch02 = 2, Ch03 = 3, Ch04 = 4, Ch05 = 5, Ch06 = 6, Ch07 = 7, Ch08 = 8, Ch09 = 9, Ch10 = 10,
        Ch11 = 11, Ch12 = 12, Ch13 = 13,
        Ch36 = 36, Ch40 = 40, Ch44 = 44, Ch48 = 48, Ch52 = 52, Ch56 = 56, Ch60 = 60, Ch64 = 64,
        Ch100 = 100, Ch104 = 104, Ch108 = 108, Ch112 = 112, Ch116 = 116, Ch120 = 120, Ch124 = 124, Ch128 = 128,
        Ch132 = 132, Ch136 = 136, Ch140 = 140, Ch149 = 149, Ch153 = 153, Ch157 = 157, Ch161 = 161, Ch165 = 165,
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
