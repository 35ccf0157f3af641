using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Data;
using Brimeto.Ssi.DriverCommon;
using Brimeto.Ssi.DriverCommon.Interfaces.WifiConfiguration;
using Brimeto.Ssi.Interfaces.WifiConfiguration;

namespace Brimeto.Ssi.Driver.CSharpDrivers.XSeries.Implementation;

/// <summary>
/// Wi-Fi access point of the instrument: channel, country restrictions and, from firmware 2.4.3.0,
/// the WPA2 key. Reads come from the last polled status; a change is sent as a whole Wi-Fi
/// configuration in which the parameters not given keep the instrument's values.
/// </summary>
internal class SsiWifiConfiguration : SsiWifiConfigurationBase
{
    private readonly XSeriesSensorImpl _sensor;

    public SsiWifiConfiguration(XSeriesSensorImpl sensor)
    {
        _sensor = sensor;
    }

    public override bool IsSupported(WifiParameterType wifiParameterType)
    {
        switch (wifiParameterType)
        {
            case WifiParameterType.Channel:
            case WifiParameterType.Restrictions:
                return true;
            case WifiParameterType.Encryption:
                return _sensor.Instrument.Capabilities.IsWifiPasswordChangeSupported;
            default:
                return false;
        }
    }

    /// <summary>
    /// The channel lists the channels of the instrument's region as supported.
    /// </summary>
    public override WifiSettings GetWifiSettings()
    {
        _sensor.CheckConnection();
        _sensor.Instrument.GetWifiInfo(out _, out var channel, out _, out var key, out _, out var securityMode,
            out var regionCode, out var wifiBand, out var indoorOnly, out var useDf60, out var useDf600);

        var parameters = new List<IWifiParameter>
        {
            new WifiParameterChannel(SupportedChannels()) { Channel = MapChannel(channel, wifiBand) },
            new WifiParameterRestrictions
            {
                CountryCode = MapRegionCode(regionCode, useDf60 || useDf600),
                IndoorOnly = indoorOnly,
                UseDFS60s = useDf60,
                UseDFS600s = useDf600
            }
        };

        if (IsSupported(WifiParameterType.Encryption))
        {
            parameters.Add(new WifiParameterEncryption
            {
                Encryption = securityMode == SecurityMode.wpa2_psk ? EncryptionType.WPA2 : EncryptionType.None,
                Key = key
            });
        }

        return new WifiSettings(parameters);
    }

    /// <summary>
    /// A channel outside the region's list is refused before anything is sent. The status is read
    /// again afterwards, so the next GetWifiSettings shows the new values.
    /// </summary>
    public override void SetWifiSettings(WifiSettings wifiSettings)
    {
        if (wifiSettings == null)
        {
            throw new ArgumentNullException(nameof(wifiSettings));
        }

        _sensor.CheckConnection();
        _sensor.CheckSensorBusy();
        _sensor.Instrument.GetWifiInfo(out var ssid, out var channel, out _, out var key, out _, out var securityMode,
            out var regionCode, out var wifiBand, out var indoorOnly, out var useDf60, out var useDf600);

        foreach (var parameter in wifiSettings.Parameters)
        {
            switch (parameter)
            {
                case IWifiParameterChannel channelParameter:
                    if (!SupportedChannels().Contains(channelParameter.Channel))
                    {
                        throw new ArgumentException(string.Format("Channel {0} is not allowed in this region.", channelParameter.Channel), nameof(wifiSettings));
                    }

                    MapChannel(channelParameter.Channel, out channel, out wifiBand);
                    break;
                case IWifiParameterRestrictions restrictions:
                    regionCode = MapCountryCode(restrictions.CountryCode);
                    indoorOnly = restrictions.IndoorOnly;
                    useDf60 = restrictions.UseDFS60s;
                    useDf600 = restrictions.UseDFS600s;
                    break;
                case IWifiParameterEncryption encryption:
                    if (!IsSupported(WifiParameterType.Encryption))
                    {
                        throw new OperationNotSupportedException("Changing the Wi-Fi key needs firmware 2.4.3.0 or newer.");
                    }

                    securityMode = encryption.Encryption == EncryptionType.WPA2 ? SecurityMode.wpa2_psk : SecurityMode.open;
                    key = encryption.Key;
                    break;
            }
        }

        try
        {
            _sensor.Instrument.SetWifiInfo(ssid, channel, key, securityMode, regionCode, wifiBand, indoorOnly, useDf60, useDf600);
            _sensor.Instrument.UpdateStatusInfo();
        }
        catch (Exception ex)
        {
            _sensor.LogAndThrowException(Logger.GetMethodName(nameof(SetWifiSettings)), ex, "Failed to set Wi-Fi settings.");
        }
    }

    /// <summary>
    /// Automatic, and the channels the instrument's region allows; the 5 GHz channels that are not
    /// radar channels are offered together as Frequency_5GHz.
    /// </summary>
    private IEnumerable<Channel> SupportedChannels()
    {
        return new[] { Channel.Automatic }
            .Concat((_sensor.Instrument.RequestWifiRestrictions() ?? new List<WifiRestriction>())
                .Select(restriction => MapChannel(restriction.Channel, WifiBand.both)))
            .Distinct();
    }

    /// <summary>
    /// Channels 1-13 and the radar channels 100-140 keep their number. Channel 0 means the
    /// instrument chooses: Automatic, or Frequency_5GHz when it keeps to the 5 GHz band; the other
    /// 5 GHz channels show as Frequency_5GHz.
    /// </summary>
    private static Channel MapChannel(int channel, WifiBand wifiBand)
    {
        if (channel >= 1 && channel <= 13)
        {
            return Channel.Ch_01 + (channel - 1);
        }

        if (channel >= 100 && channel <= 140 && channel % 4 == 0)
        {
            return Channel.DFS_Ch_100 + (channel - 100) / 4;
        }

        return channel == 0 && wifiBand != WifiBand.only_5_GHz ? Channel.Automatic : Channel.Frequency_5GHz;
    }

    /// <summary>
    /// The reverse of MapChannel: Automatic and Frequency_5GHz leave the channel (0) to the
    /// instrument, on both bands or on the 5 GHz band only.
    /// </summary>
    private static void MapChannel(Channel channel, out int number, out WifiBand wifiBand)
    {
        wifiBand = WifiBand.both;
        if (channel >= Channel.Ch_01 && channel <= Channel.Ch_13)
        {
            number = channel - Channel.Ch_01 + 1;
        }
        else if (channel >= Channel.DFS_Ch_100 && channel <= Channel.DFS_Ch_140)
        {
            number = 100 + 4 * (channel - Channel.DFS_Ch_100);
        }
        else
        {
            number = 0;
            if (channel == Channel.Frequency_5GHz)
            {
                wifiBand = WifiBand.only_5_GHz;
            }
        }
    }

    /// <summary>
    /// An empty or unknown region means the instrument chooses; with a DFS option on, it may choose
    /// radar channels.
    /// </summary>
    private static CountryCode MapRegionCode(string regionCode, bool useDfs)
    {
        if (!string.IsNullOrEmpty(regionCode) && Enum.TryParse(regionCode, out CountryCode countryCode) &&
            countryCode != CountryCode.AutoSelect && countryCode != CountryCode.AutoSelectDFS)
        {
            return countryCode;
        }

        return useDfs ? CountryCode.AutoSelectDFS : CountryCode.AutoSelect;
    }

    private static string MapCountryCode(CountryCode countryCode)
    {
        return countryCode == CountryCode.AutoSelect || countryCode == CountryCode.AutoSelectDFS ? "" : countryCode.ToString();
    }
}
