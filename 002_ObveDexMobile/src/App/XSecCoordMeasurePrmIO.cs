/*
 * Persists the cross-section coordinate survey settings, the measuring way and an added string,
 * under Settings\SurveyXSecCoord through RegistryMgr; Read falls back to DefaultValue for missing
 * entries, and Write saves both values, passing the defaults along.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	public class XSecCoordMeasurePrmIO
	{
		private static class DefaultValue
		{
			public static readonly MeasureWay MsrWay = MeasureWay.Single;
			public static string AddString = "OHK";
		}

		// レジストリキー
		private const string keyName = @"Settings\SurveyXSecCoord";
		private const string RegWay = "Way";
		private const string RegAddString = "AddString";

		/// <summary>
		/// With no constructor, MsrWay starts at the enum's zero value and AddString at null until
		/// Read is called.
		/// </summary>
		public MeasureWay MsrWay
		{
			get;
			set;
		}

		public string AddString
		{
			get;
			set;
		}

		public void Read()
		{
			MsrWay = RegistryMgr.GetValue(keyName, RegWay, DefaultValue.MsrWay);
			AddString = RegistryMgr.GetValue(keyName, RegAddString, DefaultValue.AddString);
		}

        /// <summary>
        /// 値をレジストリに書込む
        /// </summary>
		public void Write()
		{
			RegistryMgr.SetValue(keyName, RegWay, MsrWay, DefaultValue.MsrWay);
            RegistryMgr.SetValue(keyName, RegAddString, AddString, DefaultValue.AddString);
		}
	}
}
