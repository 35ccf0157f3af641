/*
 * Builds settings screens for station setup by known point, by resection and by known line, a Lock
 * and Go toggle, and a settings menu, each as a BaseView whose ViewList holds its rows. The
 * station screens share one pattern. OnInitialzeView reads a fresh StationSetupPrmIO and copies
 * its values into the rows. DoWork reads it again, overwrites only the fields that screen owns and
 * writes it back, so fields owned by other screens survive. Tolerance rows also save their input
 * history after DoWork. LockAndGoPrmIO does the same read-modify-write for one flag, and the main
 * view rebuilds its menu from package and GNSS checks each time it is initialized.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
namespace ObveDex.Mobile.App
{

	/// <summary>
	/// 既知点設置設定
	/// </summary>
	public class AppSettKnownInstallView : BaseView
	{
		public AppSettKnownInstallView()
		{	// コンストラクタ
			Initialize();
		}

		/// <summary>
		/// Builds the rows and adds them to ViewList in this order: dimension, setup way, height
		/// calculation, a tolerance heading, then horizontal and vertical tolerances.
		/// </summary>
		private void Initialize()
		{
			ViewList = new List<BaseViewObject>();
			ViewTitle = Resources.AppSettStation_Title;
			LayoutType = LayoutType.Setting;

			//// 次元
			View3D = new ViewBool();
			View3D.TextMain = Resources.Common_Dimention;
			View3D.IsGoneIcon = true;
			// The dimension toggle and the setup-way selector feed the same handler, so the
			// height-calculation row is re-evaluated whenever either one changes.
			View3D.SelectedChanged += OnEnableCalcHeightInstrument;
			ViewList.Add(View3D);

			//// 設置方法(座標or角度)
			ViewSetupWay = new ViewObject();
			ViewSetupWay.ViewControlType = ViewControlType.Select;
			ViewSetupWay.TextMain = Resources.StationKnowPointWay_Type;
			ViewSetupWay.IsGoneIcon = true;
			// Each choice carries a Station_SetupWay value as its Data. The handler and DoWork
			// cast SelectItemData.Data back to that enum, so any new choice must carry a
			// Station_SetupWay value.
			ViewSetupWay.StackList.Add (new SelectItemData(StationSetupPrmIO.Station_SetupWay.Coordinate, Resources.StationKnowPointWay_Coordinate));
			ViewSetupWay.StackList.Add (new SelectItemData(StationSetupPrmIO.Station_SetupWay.Angle, Resources.StationKnowPointWay_Horizontal));
			ViewSetupWay.SelectedChanged += OnEnableCalcHeightInstrument;
			ViewList.Add(ViewSetupWay);

			//// 高さの計算
			ViewCalcHeight = new ViewBool();
			ViewCalcHeight.TextMain = Resources.StationKnowPointCalc_Type;
			ViewCalcHeight.IsGoneIcon = true;
			// No change handler is attached to this row; in this class its enabled state is set
			// only by OnEnableCalcHeightInstrument.
			ViewList.Add (ViewCalcHeight);


			//// -------------------------------------------------------------
			//// 許容値
			ViewToralence = new ViewTitle();
			ViewToralence.TextMain = Resources.AppSettStation_KnownToralence;
			ViewToralence.IsGoneIcon = true;
			ViewList.Add(ViewToralence);

			//// 水平
			ViewHorizontal = new ViewDistance();
			ViewHorizontal.TextMain = Resources.StationDetail_DiffHD;
			ViewHorizontal.IsGoneIcon = true;
			ViewHorizontal.IsDspMilli = true;
			// Accepted range is 0.0 to 50.0 with a rounding step of 1.0; the vertical row below
			// uses the same limits.
			ViewHorizontal.Min = 0.0;
			ViewHorizontal.Max = 50.0;
			ViewHorizontal.Round = 1.0;
			ViewHorizontal.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			// The stack path identifies this row's input history entries. The horizontal and
			// vertical rows use different paths, so their histories stay apart.
			ViewHorizontal.StackPath = StackTool.GetStackPath(null, "Station\\KnownHorizontal");
			ViewList.Add(ViewHorizontal);

			//// 垂直
			ViewVertical = new ViewDistance();
			ViewVertical.TextMain = Resources.StationDetail_DiffVD;
			ViewVertical.IsGoneIcon = true;
			ViewVertical.IsDspMilli = true;
			ViewVertical.Min = 0.0;
			ViewVertical.Max = 50.0;
			ViewVertical.Round = 1.0;
			ViewVertical.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewVertical.StackPath = StackTool.GetStackPath(null, "Station\\KnownVertical");
			ViewList.Add(ViewVertical);
		}

		/// <summary>
		/// ３Ｄ状態と設置方法に合わせて、高さの計算をチェック制御する
		/// </summary>
		private void OnEnableCalcHeightInstrument(object sender, EventArgs e)
		{
			// Height calculation is allowed only for 3D combined with the coordinate setup way.
			// For example, 3D with Angle, or 2D with Coordinate, goes to the else branch.
			if (this.View3D.Item &&
				(StationSetupPrmIO.Station_SetupWay)this.ViewSetupWay.SelectItemData.Data == StationSetupPrmIO.Station_SetupWay.Coordinate)
			{
				this.ViewCalcHeight.Enabled = true;
			}
			else
			{
				// The check is cleared before the row is disabled, so a disabled row cannot carry
				// true into DoWork, which saves ViewCalcHeight.Item as CalcHeightInstrument.
				this.ViewCalcHeight.Item = false;
				this.ViewCalcHeight.Enabled = false;
			}

			// The dimension is stored right away on each change, not only in DoWork. Reading first
			// keeps every other station parameter as it was stored, and only Dimention is replaced
			// before the write.
			var setupPrmIO = new StationSetupPrmIO ();
			setupPrmIO.Read ();

			// The dimension comes from the selected item's Data converted to bool: true gives 3D
			// and false gives 2D.
			bool _result = Convert.ToBoolean(this.View3D.SelectItemData.Data);
			Dimention _dimention = _result ? Dimention.Dimention_3D: Dimention.Dimention_2D;
			setupPrmIO.Dimention = _dimention;

			setupPrmIO.Write ();
		}

		/// <summary>
		/// 次元
		/// </summary>
		public ViewBool View3D
		{
			get;
			private set;
		}

		/// <summary>
		/// 許容値
		/// </summary>
		public ViewTitle ViewToralence
		{
			get;
			private set;
		}

		/// <summary>
		/// 座標差　水平
		/// </summary>
		public ViewDistance ViewHorizontal
		{
			get;
			private set;
		}

		/// <summary>
		/// 座標差　垂直
		/// </summary>
		public ViewDistance ViewVertical
		{
			get;
			private set;
		}
		/// <summary>
		/// 設置方法
		/// </summary>
		public ViewObject ViewSetupWay
		{
			get;
			private set;
		}
		/// <summary>
		/// 高さの計算
		/// </summary>
		public ViewBool ViewCalcHeight
		{
			get;
			private set;
		}

		/// <summary>
		/// タブ名称取得
		/// </summary>
		public static string TabName
		{
			get
			{
				return Resources.StationSubMenu_KnowPoint;
			}
		}
		/// <summary>
		/// 次元状態
		/// </summary>
		public Dimention Dimention
		{
			// Holds the dimension loaded in OnInitialzeView; DoWork compares the toggle against it
			// to decide whether to overwrite the stored dimension.
			get;
			set;
		}

		/// <summary>
		/// ビュー初期化通知
		/// </summary>
		public override void OnInitialzeView()
		{
			// Loads the stored parameters and fills every row. Dimention keeps the loaded value so
			// that DoWork can tell whether the toggle was changed.
			var setupPrmIO = new StationSetupPrmIO ();
			setupPrmIO.Read ();
			this.ViewCalcHeight.Item = setupPrmIO.CalcHeightInstrument;
			this.ViewSetupWay.SelectItemData.Data = setupPrmIO.StationSetupWay;

			this.ViewHorizontal.Item = setupPrmIO.DiffHD;
			this.ViewVertical.Item = setupPrmIO.DiffVD;
			this.View3D.Item = (setupPrmIO.Dimention == App.Dimention.Dimention_3D);
			this.Dimention = setupPrmIO.Dimention;
		}

		/// <summary>
		/// 機器パラメータ再取得
		/// </summary>
		public void ReloadParam()
		{
			// Refreshes only the dimension toggle from storage, picking up any dimension written
			// since the screen was filled. The other rows keep their on-screen values.
			var setupPrmIO = new StationSetupPrmIO ();
			setupPrmIO.Read ();
			this.View3D.Item = (setupPrmIO.Dimention == App.Dimention.Dimention_3D);
		}

		/// <summary>
		/// 設定内容を保存します。
		/// </summary>
		public void DoWork()
		{
			var setupPrmIO = new StationSetupPrmIO ();
			setupPrmIO.Read ();

			// Dimention is written only when the toggle differs from the value loaded at
			// initialization. Otherwise the value just read from storage, which the change handler
			// may already have updated, is written back unchanged.
			Dimention _dimention = (this.View3D.Item ? Dimention.Dimention_3D : Dimention.Dimention_2D);
			if (this.Dimention != _dimention)
			{
				setupPrmIO.Dimention = _dimention;
			}

			// The cast assumes the selected Data is a Station_SetupWay, which holds for every
			// choice added in Initialize.
			setupPrmIO.StationSetupWay = (StationSetupPrmIO.Station_SetupWay)this.ViewSetupWay.SelectItemData.Data;
			setupPrmIO.CalcHeightInstrument = this.ViewCalcHeight.Item;

			setupPrmIO.DiffHD = this.ViewHorizontal.Item;
			setupPrmIO.DiffVD = this.ViewVertical.Item;

			setupPrmIO.Write ();

			// Input history is saved only after the parameters have been written.
			WriteStack ();
		}

		/// <summary>
		/// 入力支援項目を登録します。
		/// </summary>
		private void WriteStack()
		{
			// Each distance row saves its history and then reloads it, so its stack list matches
			// what was just stored.
			this.ViewHorizontal.WriteStack ();
			this.ViewVertical.WriteStack ();

			// 再取得
			this.ViewHorizontal.ReadStack ();
			this.ViewVertical.ReadStack ();
		}

		/// <summary>
		/// スタック項目が設定されたことを通知
		/// </summary>
		/// <param name="item">選択された項目</param>
		public override async Task OnSetStackItems(SelectItemData item)
		{
			// Routes a chosen history item to whichever tolerance row is selected; when SelItem is
			// any other row, the item is ignored.
			if (this.SelItem == this.ViewHorizontal)
			{
				await this.ViewHorizontal.SetStackItem (item);
			}
			else if (this.SelItem == this.ViewVertical)
			{
				await this.ViewVertical.SetStackItem (item);
			}
		}
	}


	/// <summary>
	/// 後方交会設置設定
	/// </summary>
	public class AppSettUserInstallView : BaseView
	{
		public AppSettUserInstallView()
		{	// コンストラクタ
			Initialize();
		}

		/// <summary>
		/// Follows the same layout pattern as the known-point screen. Here the dimension handler
		/// only saves the dimension, because this screen has no height-calculation row to enable.
		/// </summary>
		private void Initialize()
		{
			ViewList = new List<BaseViewObject>();
			ViewTitle = Resources.AppSettStation_Title;
			LayoutType = LayoutType.Setting;

			//// 次元
			View3D = new ViewBool();
			View3D.TextMain = Resources.Common_Dimention;
			View3D.IsGoneIcon = true;
			View3D.SelectedChanged += OnEnableCalcHeightInstrument;
			ViewList.Add(View3D);

			//// 器械点座標記録
			ViewRecord = new ViewObject ();
			ViewRecord.ViewControlType = ViewControlType.Select;
			ViewRecord.TextMain = Resources.StationDetail_CoordInstrument;
			ViewRecord.IsGoneIcon = true;
			// Choices carry RecordType values, which DoWork casts back and saves as
			// ResectionSaveInstCoord.
			ViewRecord.StackList.Add (new SelectItemData(RecordType.None, Resources.CommonDetail_NoRecord));
			ViewRecord.StackList.Add (new SelectItemData(RecordType.Recored, Resources.CommonDetail_Record));
			ViewList.Add(ViewRecord);

			//// 既定後視点取得方法
			ViewBack = new ViewObject();
			ViewBack.ViewControlType = ViewControlType.Select;
			ViewBack.TextMain = Resources.StationDetail_BSPoint;
			ViewBack.IsGoneIcon = true;
			// The choices are the first or last point as the default backsight, and DoWork saves
			// the selected ResectionBSDefaultPointType.
			ViewBack.StackList.Add (new SelectItemData(StationSetupPrmIO.ResectionBSDefaultPointType.FirstPoint, Resources.StationDetail_BSPointFirstPt));
			ViewBack.StackList.Add (new SelectItemData(StationSetupPrmIO.ResectionBSDefaultPointType.LastPoint, Resources.StationDetail_BSPointLastPt));
			ViewList.Add(ViewBack);

			//// -------------------------------------------------------------
			//// 許容値
			ViewToralence = new ViewTitle();
			ViewToralence.TextMain = Resources.AppSettStation_ResectionToralence;
			ViewToralence.IsGoneIcon = true;
			ViewList.Add(ViewToralence);

			//// 方向差（XY）
			ViewDirectionXY = new ViewDistance();
			ViewDirectionXY.TextMain = Resources.StationDetail_DiffXY;
			ViewDirectionXY.IsGoneIcon = true;
			ViewDirectionXY.IsDspMilli = true;
			ViewDirectionXY.Min = 0.0;
			ViewDirectionXY.Max = 50.0;
			ViewDirectionXY.Round = 1.0;
			ViewDirectionXY.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewDirectionXY.StackPath = StackTool.GetStackPath(null, "Station\\ResecDirectionXY");
			ViewList.Add(ViewDirectionXY);

			//// 方向差（Z）
			ViewDirectionZ = new ViewDistance();
			ViewDirectionZ.TextMain = Resources.StationDetail_DiffZ;
			ViewDirectionZ.IsGoneIcon = true;
			ViewDirectionZ.IsDspMilli = true;
			ViewDirectionZ.Min = 0.0;
			ViewDirectionZ.Max = 50.0;
			ViewDirectionZ.Round = 1.0;
			ViewDirectionZ.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewDirectionZ.StackPath = StackTool.GetStackPath(null, "Station\\ResecDirectionZ");
			ViewList.Add(ViewDirectionZ);


			//// 入力値チェック
			ViewCheckInclusion = new ViewBool();
			ViewCheckInclusion.TextMain = Resources.AppSettStation_ResectionCheckInclusion;
			// Starts checked, but OnInitialzeView replaces this with the stored CheckInclusion
			// value. IsGoneIcon is left at its default for this row.
			ViewCheckInclusion.Item = true;
			ViewList.Add(ViewCheckInclusion);

		}

		/// <summary>
		/// ３Ｄ状態を保存する
		/// </summary>
		private void OnEnableCalcHeightInstrument(object sender, EventArgs e)
		{
			// Stores the dimension at once on each toggle change, reading first so the other
			// stored station settings are written back as they were.
			var setupPrmIO = new StationSetupPrmIO ();
			setupPrmIO.Read ();

			bool _result = Convert.ToBoolean(this.View3D.SelectItemData.Data);
			Dimention _dimention = _result ? Dimention.Dimention_3D: Dimention.Dimention_2D;
			setupPrmIO.Dimention = _dimention;

			setupPrmIO.Write ();
		}

		/// <summary>
		/// 次元
		/// </summary>
		public ViewBool View3D
		{
			get;
			private set;
		}

		/// <summary>
		/// 許容値
		/// </summary>
		public ViewTitle ViewToralence
		{
			get;
			private set;
		}

		/// <summary>
		/// 方向差（XY）
		/// </summary>
		public ViewDistance ViewDirectionXY
		{
			get;
			private set;
		}

		/// <summary>
		/// 方向差（Z）
		/// </summary>
		public ViewDistance ViewDirectionZ
		{
			get;
			private set;
		}

		/// <summary>
		/// 器械点座標記録
		/// </summary>
		public ViewObject ViewRecord
		{
			get;
			private set;
		}

		/// <summary>
		/// 既定後視点取得方法
		/// </summary>
		public ViewObject ViewBack
		{
			get;
			private set;
		}

		/// <summary>
		/// 入力値チェック
		/// </summary>
		public ViewBool ViewCheckInclusion
		{
			get;
			private set;
		}

		/// <summary>
		/// タブ名称取得
		/// </summary>
		public static string TabName
		{
			get
			{
				return Resources.StationSubMenu_Resection;
			}
		}

		/// <summary>
		/// 次元状態
		/// </summary>
		public Dimention Dimention
		{
			get;
			set;
		}

		/// <summary>
		/// ビュー初期化通知
		/// </summary>
		public override void OnInitialzeView()
		{
			// Fills every row from storage and records the loaded dimension for the comparison in
			// DoWork.
			var setupPrmIO = new StationSetupPrmIO ();
			setupPrmIO.Read ();
			this.ViewRecord.SelectItemData.Data = setupPrmIO.ResectionSaveInstCoord;
			this.ViewBack.SelectItemData.Data = setupPrmIO.ResectionBSDefaultPoint;

			this.ViewDirectionXY.Item = setupPrmIO.DiffXY;
			this.ViewDirectionZ.Item = setupPrmIO.DiffZ;
			this.View3D.Item = (setupPrmIO.Dimention == App.Dimention.Dimention_3D);
			this.ViewCheckInclusion.Item = setupPrmIO.CheckInclusion;
			this.Dimention = setupPrmIO.Dimention;
		}

		/// <summary>
		/// 機器パラメータ再取得
		/// </summary>
		public void ReloadParam()
		{
			var setupPrmIO = new StationSetupPrmIO ();
			setupPrmIO.Read ();
			this.View3D.Item = (setupPrmIO.Dimention == App.Dimention.Dimention_3D);
		}

		/// <summary>
		/// 設定内容を保存します。
		/// </summary>
		public void DoWork()
		{
			var setupPrmIO = new StationSetupPrmIO ();
			setupPrmIO.Read ();

			// Same rule as the known-point screen: the stored dimension is overwritten only when
			// the toggle differs from the loaded one.
			Dimention _dimention = (this.View3D.Item ? Dimention.Dimention_3D : Dimention.Dimention_2D);
			if (this.Dimention != _dimention)
			{
				setupPrmIO.Dimention = _dimention;
			}

			setupPrmIO.DiffXY = this.ViewDirectionXY.Item;
			setupPrmIO.DiffZ = this.ViewDirectionZ.Item;
			// Both casts require the selected Data to be of the enum types set in Initialize.
			setupPrmIO.ResectionSaveInstCoord = (RecordType)this.ViewRecord.SelectItemData.Data;
			setupPrmIO.ResectionBSDefaultPoint = (StationSetupPrmIO.ResectionBSDefaultPointType)this.ViewBack.SelectItemData.Data;
			setupPrmIO.CheckInclusion = this.ViewCheckInclusion.Item;
			setupPrmIO.Write ();

			// History entries for the two direction-difference rows are saved after the parameter
			// write.
			WriteStack ();
		}

		/// <summary>
		/// 入力支援項目を登録します。
		/// </summary>
		private void WriteStack()
		{
			this.ViewDirectionXY.WriteStack ();
			this.ViewDirectionZ.WriteStack ();

			// 再取得
			this.ViewDirectionXY.ReadStack ();
			this.ViewDirectionZ.ReadStack ();
		}

		/// <summary>
		/// スタック項目が設定されたことを通知
		/// </summary>
		/// <param name="item">選択された項目</param>
		public override async Task OnSetStackItems(SelectItemData item)
		{
			// Only the XY and Z rows have input history, so any other selected row makes this call
			// do nothing.
			if (this.SelItem == this.ViewDirectionXY)
			{
				await this.ViewDirectionXY.SetStackItem (item);
			}
			else if (this.SelItem == this.ViewDirectionZ)
			{
				await this.ViewDirectionZ.SetStackItem (item);
			}
		}
	}

	/// <summary>
	/// 既知線設置設定
	/// </summary>
	public class AppSettKnownLineInstallView : BaseView
	{
		public AppSettKnownLineInstallView()
		{	// コンストラクタ
			Initialize();
		}

		/// <summary>
		/// No change handler is attached to the dimension toggle on this screen, so the dimension
		/// is saved only by DoWork. This screen keeps no input history.
		/// </summary>
		private void Initialize()
		{
			ViewList = new List<BaseViewObject>();
			ViewTitle = Resources.AppSettStation_Title;
			LayoutType = LayoutType.Setting;

			//// 次元
			View3D = new ViewBool();
			View3D.TextMain = Resources.Common_Dimention;
			View3D.IsGoneIcon = true;
			ViewList.Add(View3D);

			//// 器械点座標記録
			ViewRecord = new ViewObject ();
			ViewRecord.ViewControlType = ViewControlType.Select;
			ViewRecord.TextMain = Resources.StationDetail_CoordInstrument;
			ViewRecord.IsGoneIcon = true;
			ViewRecord.StackList.Add (new SelectItemData(RecordType.None, Resources.CommonDetail_NoRecord));
			ViewRecord.StackList.Add (new SelectItemData(RecordType.Recored, Resources.CommonDetail_Record));
			ViewList.Add(ViewRecord);


			//// 基準軸設置方法(座標or角度)
			ViewSetupWay = new ViewObject();
			ViewSetupWay.ViewControlType = ViewControlType.Select;
			ViewSetupWay.TextMain = "基準軸設置方法";
			ViewSetupWay.IsGoneIcon = true;
			// The setup-way choices reuse the known-point labels and values, but DoWork stores the
			// choice in KnownLineSetupWay, separate from StationSetupWay.
			ViewSetupWay.StackList.Add (new SelectItemData(StationSetupPrmIO.Station_SetupWay.Coordinate, Resources.StationKnowPointWay_Coordinate));
			ViewSetupWay.StackList.Add (new SelectItemData(StationSetupPrmIO.Station_SetupWay.Angle, Resources.StationKnowPointWay_Horizontal));
			ViewList.Add(ViewSetupWay);
		}

		/// <summary>
		/// 次元
		/// </summary>
		public ViewBool View3D
		{
			get;
			private set;
		}

		/// <summary>
		/// 器械点座標記録
		/// </summary>
		public ViewObject ViewRecord
		{
			get;
			private set;
		}

		/// <summary>
		/// 設置方法
		/// </summary>
		public ViewObject ViewSetupWay
		{
			get;
			private set;
		}

		/// <summary>
		/// タブ名称取得
		/// </summary>
		public static string TabName
		{
			get
			{
				return Resources.StationSubMenu_X;
			}
		}
		/// <summary>
		/// 次元状態
		/// </summary>
		public Dimention Dimention
		{
			get;
			set;
		}

		/// <summary>
		/// ビュー初期化通知
		/// </summary>
		public override void OnInitialzeView()
		{
			// Reads the line-specific setup way and record choice along with the shared dimension.
			var setupPrmIO = new StationSetupPrmIO ();
			setupPrmIO.Read ();
			this.ViewSetupWay.SelectItemData.Data = setupPrmIO.KnownLineSetupWay;
			this.View3D.Item = (setupPrmIO.Dimention == App.Dimention.Dimention_3D);
			this.Dimention = setupPrmIO.Dimention;
			this.ViewRecord.SelectItemData.Data = setupPrmIO.KnownLineSaveInstCoord;

		}

		/// <summary>
		/// 機器パラメータ再取得
		/// </summary>
		public void ReloadParam()
		{
			var setupPrmIO = new StationSetupPrmIO ();
			setupPrmIO.Read ();
			this.View3D.Item = (setupPrmIO.Dimention == App.Dimention.Dimention_3D);
		}

		/// <summary>
		/// 設定内容を保存します。
		/// </summary>
		public void DoWork()
		{
			var setupPrmIO = new StationSetupPrmIO ();
			setupPrmIO.Read ();

			// The dimension is overwritten only when the toggle has moved away from the loaded
			// value.
			Dimention _dimention = (this.View3D.Item ? Dimention.Dimention_3D : Dimention.Dimention_2D);
			if (this.Dimention != _dimention)
			{
				setupPrmIO.Dimention = _dimention;
			}

			setupPrmIO.KnownLineSetupWay = (StationSetupPrmIO.Station_SetupWay)this.ViewSetupWay.SelectItemData.Data;
			setupPrmIO.KnownLineSaveInstCoord = (RecordType)this.ViewRecord.SelectItemData.Data;
			// Only the dimension, setup way and record choice are changed before the write; all
			// other stored parameters pass through unchanged from Read.
			setupPrmIO.Write ();

		}

	}

	/// <summary>
	/// A screen with a single toggle for the Lock and Go flag. The flag is read in OnInitialzeView
	/// and saved in DoWork through LockAndGoPrmIO.
	/// </summary>
	public class AppSettLockAndGoView : BaseView
	{
		public AppSettLockAndGoView()
		{	// コンストラクタ
			Initialize();
		}
		/// <summary>
		/// 初期処理
		/// </summary>
		private void Initialize()
		{
			ViewList = new List<BaseViewObject>();

			//// 画面タイトルのViewリスト画面のヘッダーに表示する文字列を格納します。
			ViewTitle = Resources.AppSettTitle_LockAndGO;

			//// 基準点取得方法
			ViewEnable = new ViewBool();
			ViewEnable.TextMain = Resources.AppSettLockAndGO_InitializeWay;
			ViewEnable.IsGoneIcon = true;
			ViewList.Add(ViewEnable);
		}

		/// <summary>
		/// 基準点取得方法
		/// </summary>
		public ViewBool ViewEnable
		{
			get;
			private set;
		}

		/// <summary>
		/// ビュー初期化通知
		/// </summary>
		public override void OnInitialzeView()
		{
			LockAndGoPrmIO prmIO = new LockAndGoPrmIO();
			prmIO.Read ();
			this.ViewEnable.Item = prmIO.Enable;
		}

		/// <summary>
		/// [OK]ボタンの処理
		/// </summary>
		/// <returns></returns>
		public bool DoWork()
		{
			// Reads before writing, following the read-modify-write pattern; this DoWork always
			// returns true.
			LockAndGoPrmIO prmIO = new LockAndGoPrmIO();
			prmIO.Read ();

			prmIO.Enable = this.ViewEnable.Item;
			prmIO.Write ();

			return true;
		}
	}

	/// <summary>
	/// Lock and Go パラメータ入出力
	/// </summary>
	public class LockAndGoPrmIO
	{
		/// <summary>
		/// レジストリキー
		/// </summary>
		private const string m_Key = "Settings\\LockAndGo";

		/// <summary>
		/// レジストリ項目名
		/// </summary>
		private const string m_RegEnable = "Enable";

		/// <summary>
		/// デフォルト値
		/// </summary>
		private class DefaultValue
		{
			/// <summary>
			/// 機能 Enable
			/// </summary>
			static public readonly bool Enable = false;
		}

		/// <summary>
		/// 機能 Enable
		/// </summary>
		public bool Enable { get; set; }

		/// <summary>
		/// パラメータの読み取り処理
		/// </summary>
		public void Read ()
		{
			// Reads Enable under the Settings\LockAndGo key, passing DefaultValue.Enable (false)
			// to RegistryMgr as the fallback.
			Enable = RegistryMgr.GetValue<bool>(
				m_Key, m_RegEnable, LockAndGoPrmIO.DefaultValue.Enable);
		}

		/// <summary>
		/// パラメータの書き込み処理
		/// </summary>
		public void Write ()
		{
			// Writes the current Enable value, which is the only value this class reads or writes.
			RegistryMgr.SetValue<bool>(m_Key, m_RegEnable, this.Enable);
		}
	}

	/// <summary>
	/// アプリ総合表示ソースクラス
	/// </summary>
	public class AppSettMainView : BaseView
	{
		/// <summary>
		/// メニューアイテム
		/// </summary>
		public enum MenuItem
		{
			/// <summary>
			/// 測設設定
			/// </summary>
			Stakeout,
			/// <summary>
			/// 形状管理設定
			/// </summary>
			FormCtrl,
			/// <summary>
			/// 法長式
			/// </summary>
			Slope,
			/// <summary>
			/// 横断/放射線設定
			/// </summary>
			XSection,
			/// <summary>
			/// 測量基本設定
			/// </summary>
			Install,
			/// <summary>
			/// Lock and Go
			/// </summary>
			LockAndGo,
			/// <summary>
			/// 基本測量設定
			/// </summary>
			BasicMeasure,
			/// <summary>
			/// An alias has the same number as the member it names, so Measbasic equals
			/// BasicMeasure (6). Counting from Stakeout at 0 gives Scanner 7, Surface 8, AutoFocus
			/// 9 and DemoSettings 10.
			/// </summary>
			Measbasic = BasicMeasure,
			/// <summary>
			/// スキャナー設定
			/// </summary>
			Scanner,
			ScannerSettings = Scanner,
			/// <summary>
			/// 面積計算
			/// </summary>
			Surface,
			/// <summary>
			/// オートフォーカス設定
			/// </summary>
			AutoFocus,
			AutoFocusSettings = AutoFocus,
			/// <summary>
			/// デモ設定
			/// </summary>
			DemoSettings,
			/// <summary>
			/// After this alias, ScreenOriationSettings takes DemoSettings + 1, which is 11.
			/// </summary>
			DemoTagSettings = DemoSettings,
			/// <summary>
			/// [スクリーン方向設定]View
			/// </summary>
			ScreenOriationSettings,
			/// <summary>
			/// InitStation equals Install (4) and SurveySurveyCommonSettings equals Surface (8).
			/// Placing them last does not shift the numbers of the other members.
			/// </summary>
			InitStation = Install,
			SurveySurveyCommonSettings = Surface,
		};

		/// <summary>
		/// アプリ総合設定のコンストラクタ
		/// </summary>
		public AppSettMainView()
		{
			Initialize();
		}

		/// <summary>
		/// 初期処理
		/// </summary>
		private void Initialize()
		{
			// The list starts empty; OnInitialzeView fills it.
			ViewList = new List<BaseViewObject>();
			ViewTitle = Resources.MainMenu_Utility_AppSett;
			LayoutType = LayoutType.SubMenu;
		}

		/// <summary>
		/// ビュー初期化通知
		/// </summary>
		public override void OnInitialzeView()
		{
			// The menu is rebuilt on every initialization, so its entries follow the current
			// connection style and package checks.
			var list = this.ViewList;
			AddMenuItem(ref list);
		}

		/// <summary>
		/// リストにメニューを追加します。
		/// </summary>
		/// <param name="list">
		/// データの追加を行うリストです。
		/// リストが有効な場合は内容をクリアし、再度追加を行います。
		/// </param>
		private static void AddMenuItem(ref List<BaseViewObject> list)
		{
			// A null list leaves nothing to fill, so no entries are added.
			if (null == list)
			{	// 追加処理に失敗している
				return;
			}
			// Clearing first stops repeated initialization from adding duplicate entries.
			list.Clear();

			//// リストにメニューを追加
			if (!ConnectInstrumnetStylePrmIO.IsGNSS)
			{
				// Non-GNSS connections always get the basic-measure entry. GNSS connections get
				// it, with a GNSS icon, only when the Output package check passes.
				ListTool.AddMenuItem<MenuItem>(
					DrawableType.SurveyBasicMeasure,
					Resources.AppSettTitle_BasicMeasure,
					MenuItem.BasicMeasure,
					ref list);
			}
			else
			{
				if (AppPackageTool.CheckPackage (AppPackage.Output))
				{
					ListTool.AddMenuItem<MenuItem>(
						DrawableType.SurveyBasicMeasureGNSS,
						Resources.AppSettTitle_BasicMeasure,
						MenuItem.BasicMeasure,
						ref list);
				}
			}
			// Stakeout is the only entry added unconditionally. This method never adds Slope,
			// LockAndGo or ScreenOriationSettings.
			ListTool.AddMenuItem<MenuItem>(
				DrawableType.MainMenu_StakeoutSettings,
				Resources.AppSettTitle_Stakeout,
				MenuItem.Stakeout,
				ref list);

			// The form control entry needs both the package and a non-GNSS connection.
			if ( (AppPackageTool.CheckPackage (AppPackage.FormControl)) && (!ConnectInstrumnetStylePrmIO.IsGNSS) )
			{
				ListTool.AddMenuItem<MenuItem>(
					DrawableType.MainMenu_FormCtrlSettings,
					Resources.AppSettTitle_FormCtrl,
					MenuItem.FormCtrl,
					ref list);
			}

			// The cross-section entry is hidden when the Limited package check passes; this is the
			// only inverted package test here.
			if (!AppPackageTool.CheckPackage (AppPackage.Limited))
			{
				ListTool.AddMenuItem<MenuItem>(
					DrawableType.MainMenu_XSectionRadialSettings,
					Resources.AppSettTitle_XSectionRadial,
					MenuItem.XSection,
					ref list);
			}

			// The station setup and autofocus entries appear only for non-GNSS connections.
			if (!ConnectInstrumnetStylePrmIO.IsGNSS)
			{
				ListTool.AddMenuItem<MenuItem>(
					DrawableType.MainMenu_StationSetupSettings,
					Resources.AppSettTitle_Station,
					MenuItem.Install,
					ref list);
			}
			// The scanner, surface and demo entries each depend only on their own package check.
			if (AppPackageTool.CheckPackage (AppPackage.Scanner))
			{
				ListTool.AddMenuItem<MenuItem>(
					DrawableType.Survey_Scan,
					Resources.AppSettTitle_Scan,
					MenuItem.Scanner,
					ref list);
			}

			if (AppPackageTool.CheckPackage (AppPackage.Surface))
			{
				ListTool.AddMenuItem<MenuItem>(
					DrawableType.SurveySurface,
					Resources.AppSettTitle_Surface,
					MenuItem.Surface,
					ref list);
			}

			if (!ConnectInstrumnetStylePrmIO.IsGNSS)
			{
				//// オートフォーカス
				ListTool.AddMenuItem<MenuItem>(
					DrawableType.AutoFocus,
					Resources.AppSettTitle_AutoFocus,
					MenuItem.AutoFocus,
					ref list);
			}

			if (AppPackageTool.CheckPackage (AppPackage.Demo))
			{
				ListTool.AddMenuItem<MenuItem>(
					DrawableType.MainMenu_AppSettings,
					Resources.AppSettTitle_Demo,
					MenuItem.DemoSettings,
					ref list);
			}
		}
	}
}
