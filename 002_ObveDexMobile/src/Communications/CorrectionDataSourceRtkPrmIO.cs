/*
 * Stores serial-port settings (port, baud rate, data bits, parity, stop bits) in a registry subkey
 * named after the current antenna. Each Read or Write reads the saved GNSS measurement settings
 * again to learn the antenna ID. The subkey and the default port both follow that ID, so changing
 * the saved antenna switches which set of values is used.
 */
using System.IO;
using Brimeto.Ssi.Interfaces;

namespace ObveDex.Mobile.Communications
{
	/// <summary>
	/// RTKデータソースパラメータIO
	/// </summary>
	public class CorrectionDataSourceRtkPrmIO
	{
		/// <summary>
		/// レジストリキー名
		/// </summary>
		protected static string RegKeyName
		{
			// This is the same key as in BaseCorrectionDataSourceRtkPrmIO, and the serial values
			// go into subkeys beneath it.
			get { return @"Settings\RtkCommunication"; }
		}

		//レジストリ識別文字
		private const string RegBaudRate = "BaudRate";
		private const string RegDataBits = "DataBits";
		private const string RegParity = "Parity";
		private const string RegPort = "Port";
		private const string RegStopBits = "StopBits";

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CorrectionDataSourceRtkPrmIO(){ }

		/// <summary>
		/// ポート番号
		/// </summary>
		public int Port { get; set; }

		/// <summary>
		/// ボーレート
		/// </summary>
		public int BaudRate { get; set; }

		/// <summary>
		/// データビット数
		/// </summary>
		public int DataBits { get; set; }

		/// <summary>
		/// パリティー
		/// </summary>
		public Parity Parity { get; set; }

		/// <summary>
		/// ストップビット数
		/// </summary>
		public int StopBits { get; set; }

		/// <summary>
		/// パラメータ読み込み
		/// </summary>
		public virtual void Read()
		{
			// The key is resolved once per call, but GetDefaultValuePort reads the antenna
			// settings again.
			string serialIDregKeyName = GetRegKey();
			Port = Common.RegistryMgr.GetValue(serialIDregKeyName, RegPort, GetDefaultValuePort());
			BaudRate = Common.RegistryMgr.GetValue(serialIDregKeyName, RegBaudRate, DefaultValue.BaudRate);
			DataBits = Common.RegistryMgr.GetValue(serialIDregKeyName, RegDataBits, DefaultValue.DataBits);
			Parity = Common.RegistryMgr.GetValue(serialIDregKeyName, RegParity, DefaultValue.Parity);
			StopBits = Common.RegistryMgr.GetValue(serialIDregKeyName, RegStopBits, DefaultValue.StopBits);
		}

		/// <summary>
		/// レジストリキーの取得
		/// </summary>
		static string GetRegKey()
		{
			var antennaID = GetAnntenaID();
            // The enum name becomes the subkey, e.g. Antenna_ID.R780 gives
            // Settings\RtkCommunication\R780 where the separator is a backslash.
            return Path.Combine(RegKeyName, antennaID.ToString());
		}

		static int GetDefaultValuePort()
		{
			var antennaID = GetAnntenaID();
			// Example: antenna R780 or R780_2 gives default port 44, and any other antenna gives
			// 1.
			if (antennaID == App.AntennaVM.Antenna_ID.R780 || antennaID == App.AntennaVM.Antenna_ID.R780_2)
			{
				return DefaultValue.PortUSB;
			}

			return DefaultValue.Port;
		}

		static App.AntennaVM.Antenna_ID GetAnntenaID()
		{
			// A new instance is made on each call, so only the antenna ID already saved in the
			// registry is seen.
			App.MeasureSettingGNSSPrmIO prmIO = new App.MeasureSettingGNSSPrmIO();
			prmIO.Read();
			return prmIO.AntennaID;
		}

		/// <summary>
		/// パラメータ保存
		/// </summary>
		public virtual void Write()
		{
			string serialIDregKeyName = GetRegKey();
			// The default is computed the same way as in Read, so both methods use the same
			// default for a given antenna.
			Common.RegistryMgr.SetValue(serialIDregKeyName, RegPort, Port, GetDefaultValuePort());
			Common.RegistryMgr.SetValue(serialIDregKeyName, RegBaudRate, BaudRate, DefaultValue.BaudRate);
			Common.RegistryMgr.SetValue(serialIDregKeyName, RegDataBits, DataBits, DefaultValue.DataBits);
			Common.RegistryMgr.SetValue(serialIDregKeyName, RegParity, Parity, DefaultValue.Parity);
			Common.RegistryMgr.SetValue(serialIDregKeyName, RegStopBits, StopBits, DefaultValue.StopBits);
		}

		private class DefaultValue
		{
			public static readonly int Port = 1;
			public static readonly int PortUSB = 44;
			/// <summary>
			/// The defaults for a port without a stored value are 9600 baud, 8 data bits, no parity
			/// and 1 stop bit.
			/// </summary>
			public static readonly int BaudRate = 9600;
			public static readonly int DataBits = 8;
			public static readonly Parity Parity = Parity.None;
			public static readonly int StopBits = 1;
		}
	}
}
