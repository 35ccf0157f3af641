/*
 * Keeps a weather code and a wind scale and persists them under the Settings\Weather registry key
 * through RegistryMgr; the constructor sets both to their defaults, Read loads them with those
 * defaults as fallback, and Write saves them, passing the defaults along.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
	public class WeatherPrmIO
	{
		// レジストリキー
		private const string keyName = @"Settings\Weather";
		// レジストリ値
		private const string WeatherSec = "Weather";
		private const string WindSec    = "Wind";

		private class DefaultValue
		{
			/// <summary>
			/// Zero is cast to each enum, so the default is whichever member has the value 0.
			/// </summary>
			public static readonly WeatherCode Weather = 0;
			public static readonly WindScale Wind = 0;
		}

		public WeatherPrmIO()
		{
			Weather = DefaultValue.Weather;
			Wind    = DefaultValue.Wind;
		}

		public WeatherCode Weather
		{
			get;
			set;
		}

		public WindScale Wind
		{
			get;
			set;
		}

		public void Read()
		{
			Weather = RegistryMgr.GetValue(keyName, WeatherSec, DefaultValue.Weather);
			Wind = RegistryMgr.GetValue(keyName, WindSec, DefaultValue.Wind);
		}

        /// <summary>
        /// 値をレジストリに書込む
        /// </summary>
		public void Write()
		{
            RegistryMgr.SetValue(keyName, WeatherSec, Weather, DefaultValue.Weather);
            RegistryMgr.SetValue(keyName, WindSec, Wind, DefaultValue.Wind);
		}
	}
}
