/*
 * Builds the shared station form used before recording raw angle data, with rows for the station
 * name, the instrument height, the way that height is obtained, and the backsight name, shown in
 * that order. The constructor builds these rows before it stores the data center and the reading,
 * so subclasses can fill them in OnInitialzeView. Subclasses use DataCenter and TSRawData for
 * their save step, and CheckNameNullOrEmpty decides whether that step may run.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// Survey Basic Save Raw Data Last Station View Base
	/// </summary>
	public abstract class BaseSurveyBasicSaveRawStationView : BaseView
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		private BaseSurveyBasicSaveRawStationView() : base()
		{

		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="tsRawData">回転方向角データ</param>
		public BaseSurveyBasicSaveRawStationView(DataCenter dataCenter, TSRawData tsRawData) : this()
		{
			// Initialize only builds rows and does not touch DataCenter or TSRawData, so it can
			// run before they are assigned.
			Initialize();
			DataCenter = dataCenter;
			TSRawData = tsRawData;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private void Initialize()
		{
			ViewList = new List<BaseViewObject>();
			ViewTitle = Properties.Resources.MainMenu_Survey_Basic;
			LayoutType = LayoutType.Normal;
			ViewInstName = new ViewString();
			ViewInstName.TextMain = Properties.Resources.StationDetail_StationName;
			ViewInstName.Item = string.Empty;
			ViewList.Add(ViewInstName);

			ViewHeightInst = new ViewDistance();
			ViewHeightInst.TextMain = Properties.Resources.StationDetail_HeightInstrument;
			ViewList.Add(ViewHeightInst);

			ViewHeightInstWay = new ViewInstrumentHeightWay();
			// Links the height-method row to the height row created just above, so the height row
			// must exist before this call.
			ViewHeightInstWay.SetInstance(ViewHeightInst, false);
			ViewList.Add(ViewHeightInstWay);

			ViewBSName = new ViewString();
			ViewBSName.TextMain = Properties.Resources.StationDetail_BSName;
			ViewBSName.Item = string.Empty;
			ViewList.Add(ViewBSName);
		}

		/// <summary>
		/// データセンター
		/// </summary>
		protected DataCenter DataCenter { get; private set; }

		/// <summary>
		/// 回転角データ
		/// </summary>
		protected TSRawData TSRawData { get; private set; }

		/// <summary>
		/// View：器械点名
		/// </summary>
		public ViewString ViewInstName { get; private set; }

		/// <summary>
		/// View：器械点高
		/// </summary>
		public ViewDistance ViewHeightInst { get; private set; }

		/// <summary>
		/// View：アンテナ高取得方法 
		///スライドロック式三脚用アタッチメント セットアップアンテナ高を使用するかどうかの設定
		/// </summary>
		public ViewInstrumentHeightWay ViewHeightInstWay { get; private set; }

		/// <summary>
		/// View：BS点名
		/// </summary>
		public ViewString ViewBSName { get; private set; }

		/// <summary>
		/// 器械点名BS点名未入力チェック
		/// </summary>
		/// <returns>チェントOK</returns>
		async protected Task<bool> CheckNameNullOrEmpty()
		{
			// Both names must be non-empty and must differ. For example, "TS1"/"TS1" shows the
			// same-name warning and "TS1"/"" shows the input-data warning; each failure path
			// awaits its warning and then returns false.
			if (!string.IsNullOrEmpty(ViewInstName.TextData) && !string.IsNullOrEmpty(ViewBSName.TextData))
			{
				if (ViewInstName.TextData == ViewBSName.TextData)
				{
					await MesBox.ShowWarningAsync(Properties.Resources.CommonMessage_InstBSSameName);
					return false;
				}
				return true;
			}

			await MesBox.ShowWarningAsync(Properties.Resources.CommonMessage_InputData);
			return false;
		}
	}
}
