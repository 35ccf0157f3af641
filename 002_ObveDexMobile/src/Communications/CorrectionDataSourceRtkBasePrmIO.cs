/*
 * Base-station settings under Settings\RtkBaseCommunication, adding coordinate ID and antenna
 * height and keeping the source type under its own value name with default RTKBase.
 */
namespace ObveDex.Mobile.Communications
{
	/// <summary>
	/// RTKベースデータソースパラメータIO
	/// </summary>
	public class CorrectionDataSourceRtkBasePrmIO : BaseCorrectionDataSourceRtkPrmIO
	{
		private const string RegCoordinateID = "CoordinateID";
		private const string RegAntennaHeight = "AntennaHeight";
		/// <summary>
		/// The base class stores the source type under "CorrectionDataSourceType", so this class
		/// keeps a second, separate value under a different name.
		/// </summary>
		private const string RegCorrectionDataSourceType = "CorrectionDataSourceBaseType";

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CorrectionDataSourceRtkBasePrmIO()
		{
			RegKeyNameBaseRov = @"Settings\RtkBaseCommunication";
		}

		/// <summary>
		/// 座標系ID
		/// </summary>
		public int CoordinateID { get; set; }

		/// <summary>
		/// アンテナ高さ
		/// </summary>
		public Common.Distance AntennaHeight { get; set; }

		/// <summary>
		/// パラメータ読み込み
		/// </summary>
		public override void Read()
		{
			// The base runs first, so the source type it loads from "CorrectionDataSourceType" is
			// then replaced by the value read from "CorrectionDataSourceBaseType".
			base.Read();

			CoordinateID = Common.RegistryMgr.GetValue(RegKeyNameBaseRov, RegCoordinateID, DefaultValue.CoordinateID);
			AntennaHeight = Common.RegistryMgr.GetValue(RegKeyNameBaseRov, RegAntennaHeight, DefaultValue.AntennaHeight);
			CorrectionDataSourceType = Common.RegistryMgr.GetValue(RegKeyNameBaseRov, RegCorrectionDataSourceType, DefaultValue.CorrectionDataSourceType);
		}

		/// <summary>
		/// パラメータ保存
		/// </summary>
		public override void Write()
		{
			// The base writes the source type to "CorrectionDataSourceType", and the last call
			// below writes the same value to "CorrectionDataSourceBaseType", so the two values
			// match after a Write.
			base.Write();

			Common.RegistryMgr.SetValue(RegKeyNameBaseRov, RegCoordinateID, 
				CoordinateID, DefaultValue.CoordinateID);
			Common.RegistryMgr.SetValue(RegKeyNameBaseRov, RegAntennaHeight, 
				AntennaHeight, DefaultValue.AntennaHeight);
			Common.RegistryMgr.SetValue(RegKeyNameBaseRov, RegCorrectionDataSourceType, 
				CorrectionDataSourceType, DefaultValue.CorrectionDataSourceType);
		}

		private class DefaultValue
		{
			public static readonly int CoordinateID = 0;
			/// <summary>
			/// The antenna height defaults to a zero Distance.
			/// </summary>
			public static readonly Common.Distance AntennaHeight = (Common.Distance)0.0;
			public static readonly GNSSSurveySettings.Type CorrectionDataSourceType = GNSSSurveySettings.Type.RTKBase;
		}
	}
}
