/*
 * Settings records stored through ProjectManager's containers. Each record's SaveTo picks the
 * store: Common records go to the root-level container and are flushed on every save, while
 * Project records go to the current project's folder. The property initialisers are the values
 * that GetContainer returns when the matching container does not exist yet.
 */
using System;
using Logicross.Calc;
using Logicross.Container;
using ProjectSally.Controls;
using ProjectSally.ViewModel;
using Brimeto.Sde;

namespace ProjectSally
{
	public class RegInst : ICustomContainerData
	{
		public SaveTo SaveTo => SaveTo.Common;
		public bool IsTracking { get; set; } = false;
		public bool IsPrism { get; set; } = true;
		public int PrismConst { get; set; } = 0;
		public bool AutoSearch { get; set; } = false;
		public double SearchHorizontalAngle { get; set; } = 2.0;
		public double SearchVerticalAngle { get; set; } = 2.0;
		public double LostTargetFollowTime { get; set; } = 2.0;
		public VerticalOffset VerticalAngleOffset { get; set; }
		public Second MinimumAngleSecond { get; set; }
		public int NonPrismConst { get; set; } = 0;
		public int NonPrismStdDev { get; set; } = 0;
	}

	public class RegInput : ICustomContainerData
	{
		public const int MaxNo = 99999;
		public SaveTo SaveTo => SaveTo.Project;
		public InputType Input { get; set; }
		public bool InputZ { get; set; } = true;
		public CountType Count { get; set; }
		public int Displacement { get; set; } = 1;
		public bool Overwrite { get; set; } = false;
		public bool FieldBookFixInstrument { get; set; } = false;
		public bool FieldBookFixBacksight { get; set; } = false;
	}

	public class RegScan
		: ICustomContainerData
	{
		public SaveTo SaveTo => SaveTo.Project;
		public bool IsDrawOverlay { get; set; } = true;               // オーバーレイ表示
		public int Overlap { get; set; } = 10;                        // オーバーレイ重複点数
		public bool FixExposure { get; set; } = false;                // カメラ露光補正
		/// <summary>
		/// Defaults to null, so code that reads it must handle a missing size.
		/// </summary>
		public SdePointSize PointSize { get; set; } = null;            // スキャン点群のポイントサイズ
		public bool IsCheckThumbnail { get; set; } = true;                // スキャンサムネイル
		public double RangeFilter { get; set; } = 0.0;                 //スキャン距離フィルター
		/// <summary>
		/// Starts as an empty map, so it is never null unless something assigns null.
		/// </summary>
		public DictionaryData<string, bool> GroupVisible { get; set; } = new DictionaryData<string, bool>(); //点群フィルター(カテゴリ別・表示非表示)
	}

	public class RegCommon
		: ICustomContainerData
	{
		public SaveTo SaveTo => SaveTo.Common;
		public string ConnectDevice { get; set; } = ""; //接続装置
		public string ConnectInstrument { get; set; } = ""; // 装置名
		public string ConnectModel { get; set; } = ""; // モデル
		public string ConnectSerial { get; set; } = ""; // 器番
		public string ConnectFwInfo { get; set; } = ""; // ファームウェア情報
		/// <summary>
		/// Initialize reads this to choose the job folder, InitProject reads it to choose the
		/// project to open, and OpenProject writes it.
		/// </summary>
		public string JobName { get; set; } = ""; // 最後に使用したプロジェクト名
		public bool LastShowVision { get; set; } = true;    // 起動時に開かれていたビジョン表示状態
		public int ScanColorMode { get; set; } = 0;    // スキャン表示カラーモード
		public bool IsStationScanColor { get; set; }
	}

	public class RegPopupLocation
		: ICustomContainerData
	{
		public SaveTo SaveTo => SaveTo.Common;
		/// <summary>
		/// An empty Version makes Initialize treat the record as new: it stamps a version, replaces
		/// PopupLocations with an empty map and saves.
		/// </summary>
		public string Version { get; set; } = ""; //保存されたパラメタファイルのバージョン
		public DictionaryData<string, string> PopupLocations { get; set; } = new DictionaryData<string, string>(); // ポップアップウィンドウの表示座標
	}

	/// <summary>
	/// SetupLogicross reads this record and copies the four enable flags, Temperature, Pressure,
	/// ScaleFactor, ProjectionHeight and CurvatureConstant into the correction calculator; ShowDlg
	/// and AutoLockOff are not used there.
	/// </summary>
	public class RegCorr
		: ICustomContainerData
	{
		public SaveTo SaveTo => SaveTo.Common;

		/// <summary>
		/// 気象補正を使用するか
		/// </summary>
		public bool Weather { get; set; } = true;

		/// <summary>
		/// スケール補正を使用するか
		/// </summary>
		public bool Scale { get; set; } = true;

		/// <summary>
		/// 投影補正を使用するか
		/// </summary>
		public bool Projection { get; set; } = true;

		/// <summary>
		/// 曲差/屈折補正を使用するか
		/// </summary>
		public bool Curvature { get; set; } = true;

		/// <summary>
		/// ダイアログを表示するか
		/// </summary>
		public bool ShowDlg { get; set; } = true;

		/// <summary>
		/// 気圧(hPa)
		/// </summary>
		public double Pressure { get; set; } = 1013.25;

		/// <summary>
		/// 温度(C)
		/// </summary>
		public double Temperature { get; set; } = 20.0;

		/// <summary>
		/// 縮尺係数(ppm)
		/// </summary>
		public double ScaleFactor { get; set; } = 1.0;

		/// <summary>
		/// 投影高(m)
		/// </summary>
		public double ProjectionHeight { get; set; } = 0.0;

		/// <summary>
		/// 曲差/屈折定数
		/// </summary>
		public double CurvatureConstant { get; set; } = 0.133;

		public bool AutoLockOff { get; set; } = false;
	}

	public class RegGzG3D
		: ICustomContainerData
	{
		public SaveTo SaveTo => SaveTo.Common;
		public int JoystickSpeed { get; set; }
		public int MeasCnt { get; set; } = 1;
		public int NonPrismMeasureMinRange { get; set; } = 2;
		public int NonPrismMeasureMaxRange { get; set; } = 9999;
		public int StationNo { get; set; } = 0;
		public double StationX { get; set; }
		public double StationY { get; set; }
		public double StationZ { get; set; }

		public int BacksightNo { get; set; } = 0;
		public double BacksightX { get; set; }
		public double BacksightY { get; set; }
		public double BacksightZ { get; set; }

		public double StationHi { get; set; } = 0;

		public double DirectionAngle { get; set; } = 0;
		public bool IsBottomNotch { get; set; } = false;
		/// <summary>
		/// These two default to -1, while the other numeric fields here default to 0 or carry
		/// explicit positive values.
		/// </summary>
		public double LiveViewLocationX { get; set; } = -1;
		public double LiveViewLocationY { get; set; } = -1;
		public string StationName { get; set; } = "";
		public string BacksightName { get; set; } = "";
		public bool IsFromGZ { get; set; } = false;
	}
}
