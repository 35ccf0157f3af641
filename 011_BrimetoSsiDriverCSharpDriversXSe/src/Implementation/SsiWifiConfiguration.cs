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
            out var regionCode, out _, out var indoorOnly, out var useDf60, out var useDf600);

        var parameters = new List<IWifiParameter>
        {
            new WifiParameterChannel(SupportedChannels()) { Channel = (Channel)channel },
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
                    if (channelParameter.Channel != Channel.Auto && !SupportedChannels().Contains(channelParameter.Channel))
                    {
                        throw new ArgumentException(string.Format("Channel {0} is not allowed in this region.", channelParameter.Channel), nameof(wifiSettings));
                    }

                    channel = (int)channelParameter.Channel;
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

    private IEnumerable<Channel> SupportedChannels()
    {
        return (_sensor.Instrument.RequestWifiRestrictions() ?? new List<WifiRestriction>())
            .Select(restriction => (Channel)restriction.Channel);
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
