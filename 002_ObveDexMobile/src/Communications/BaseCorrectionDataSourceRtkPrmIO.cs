/*
 * Reads and writes the RTK correction-data source settings (data format, source type and Bluetooth
 * device) through Common.RegistryMgr, with a default for each value. RtkFormat is stored under the
 * shared key Settings\RtkCommunication. The other values go under RegKeyNameBaseRov, which each
 * derived class sets in its constructor, so the base and rover settings are kept apart. Read and
 * Write are virtual, and the derived classes call them first before handling their own values.
 */
using Brimeto.Ssi.Interfaces.Gnss.Rtk;

namespace ObveDex.Mobile.Communications
{
	/// <summary>
	/// 基盤データソースパラメータIO
	/// </summary>
	public abstract class BaseCorrectionDataSourceRtkPrmIO
	{
		/// <summary>
		/// レジストリキー名
		/// </summary>
		protected static string RegKeyName
		{
			get { return @"Settings\RtkCommunication"; }
		}
		/// <summary>
		/// Left unset by this class, so a derived constructor must assign it before Read or Write
		/// is called.
		/// </summary>
		protected string RegKeyNameBaseRov { get; set; }

		//レジストリ識別文字
		private const string RegRtkFormat = "RtkFormat";
		private const string RegCorrectionDataSourceType = "CorrectionDataSourceType";
		private const string RegBluetoothAddress = "BluetoothAddress";
		private const string RegBluetoothName = "BluetoothName";

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BaseCorrectionDataSourceRtkPrmIO()
		{
			// Bluetooth has a private setter, so this single instance is kept and Read fills its
			// Address and Name in place.
			Bluetooth = new GNSSSurveySettings.BluetoothID();
		}

		/// <summary>
		/// RTKフォーマット
		/// </summary>
		public CorrectionDataFormat RtkFormat { get; set; }

		/// <summary>
		/// RTKデータ入力種類
		/// </summary>
		public GNSSSurveySettings.Type CorrectionDataSourceType { get; set; }

		/// <summary>
		/// 接続先Bluetooth情報
		/// </summary>
		public GNSSSurveySettings.BluetoothID Bluetooth { get; private set; }

		/// <summary>
		/// パラメータ読み込み
		/// </summary>
		public virtual void Read()
		{
			// RtkFormat is read from the shared key, not from RegKeyNameBaseRov, so every derived
			// instance sees the same stored format.
			RtkFormat = Common.RegistryMgr.GetValue(RegKeyName, RegRtkFormat, DefaultValue.RtkFormat);
			CorrectionDataSourceType = Common.RegistryMgr.GetValue(RegKeyNameBaseRov, RegCorrectionDataSourceType, DefaultValue.CorrectionDataSourceType);
			Bluetooth.Address = Common.RegistryMgr.GetValue(RegKeyNameBaseRov, RegBluetoothAddress, DefaultValue.BluetoothAddress);
			Bluetooth.Name = Common.RegistryMgr.GetValue(RegKeyNameBaseRov, RegBluetoothName, DefaultValue.BluetoothName);
		}

		/// <summary>
		/// パラメータ保存
		/// </summary>
		public virtual void Write()
		{
			Common.RegistryMgr.SetValue(RegKeyName, RegRtkFormat, RtkFormat, DefaultValue.RtkFormat);
			Common.RegistryMgr.SetValue(RegKeyNameBaseRov, RegCorrectionDataSourceType, CorrectionDataSourceType, DefaultValue.CorrectionDataSourceType);
			Common.RegistryMgr.SetValue(RegKeyNameBaseRov, RegBluetoothAddress, Bluetooth.Address, DefaultValue.BluetoothAddress);
			Common.RegistryMgr.SetValue(RegKeyNameBaseRov, RegBluetoothName, Bluetooth.Name, DefaultValue.BluetoothName);
		}

		/// <summary>
		/// 規定値
		/// </summary>
		private class DefaultValue
		{
			public static readonly CorrectionDataFormat RtkFormat = CorrectionDataFormat.RTKLIB_RTCM30;
			/// <summary>
			/// The base-station class stores its own source type under a different value name with
			/// a different default.
			/// </summary>
			public static readonly GNSSSurveySettings.Type CorrectionDataSourceType = GNSSSurveySettings.Type.VRSRover;
			public static readonly string BluetoothAddress = string.Empty;
			public static readonly string BluetoothName = string.Empty;
		}
	}
}
