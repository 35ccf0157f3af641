/*
 * Collects a point name, target height, optional attribute code and note for one raw angle
 * reading, then hands them to BasicMsrRecordRawTool, which checks the name and writes the record.
 * SetTSRawData must be called before OnInitialzeView, which reads the reading's point name and
 * target height into the rows. DoWork runs the name checks, saves the entered values to the row
 * stacks, and then calls AddToDB. AddToDB writes the entered values onto the reading, records it
 * as the backsight if the current station has no points yet, logs it, and stores the raw record
 * with the note.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// Survey Basic Save Raw Data View
	/// </summary>
	public class SurveyBasicSaveRawDataView : BaseView
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		private SurveyBasicSaveRawDataView() : base()
		{

		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dataCenter"></param>
		public SurveyBasicSaveRawDataView(DataCenter dataCenter) : this()
		{
			// Initialize creates every row object up front, so OnInitialzeView, WriteStack and
			// OnSetStackItems can use them without null checks.
			Initialize();
			DataCenter = dataCenter;
		}

		/// <summary>
		/// データセンター
		/// </summary>
		private DataCenter DataCenter															{ get; set; }

		/// <summary>
		/// 回転角データ
		/// </summary>
		private TSRawData TSRawData																{ get; set; }

		/// <summary>
		/// 初期化
		/// </summary>
		private void Initialize()
		{
			ViewList = new List<BaseViewObject>();
			ViewTitle = Properties.Resources.ViewTitle_SaveRawData;
			LayoutType = LayoutType.Normal;
			ViewPointName = new ViewString();
			ViewHeightTarget = new ViewDistance();
			ViewCode = new ViewString();
			ViewMemo = new ViewString();
		}

		/// <summary>
		/// View：点名
		/// </summary>
		public ViewString ViewPointName															{ get; private set; }

		/// <summary>
		/// Target point height
		/// </summary>
		public ViewDistance ViewHeightTarget													{ get;  private set; }

		/// <summary>
		/// View:作業用点群区分
		/// </summary>
		public ViewString ViewCode																{ get; private set; }

		/// <summary>
		/// View:メモ
		/// </summary>
		public ViewString ViewMemo																{ get; private set; }

		/// <summary>
		/// 回転角データ設定
		/// </summary>
		/// <param name="tsRawData">回転角データ</param>
		public void SetTSRawData(TSRawData tsRawData)											
		{
			// Keeps its own instance built from the argument. DoWork returns false while this is
			// still unset.
			TSRawData = new TSRawData(tsRawData);
		}

		/// <summary>
		/// 初期化完了時
		/// </summary>
		public override void OnInitialzeView()
		{
			// Clearing first lets repeated calls rebuild the rows without duplicating them.
			ViewList.Clear();
			ViewPointName.TextMain = Properties.Resources.CommonDetail_PointName;
			ViewPointName.Item = TSRawData.PointName;
			ViewList.Add(ViewPointName);
			ViewHeightTarget.Item = TSRawData.TargetHeight;
			// The target height row is shown only when the current station has a height. Without a
			// Z the row is hidden, and the reading's own target height is saved.
			if (DataCenter.CurrentStation.InstrumentCoordinate.Z != Distance.DataEmpty)
			{
				ViewHeightTarget.TextMain = Properties.Resources.CommonHeight_Target;
				ViewList.Add(ViewHeightTarget);
			}

			// Import/export parameters are read on every build, and their DspCode flag decides
			// whether the attribute row is shown.
			InportExportPrmIO inprmIo = new InportExportPrmIO();
			inprmIo.Read();
			if (inprmIo.DspCode)
			{
				ViewCode.TextMain = Properties.Resources.CommonDetail_Attribute;
				ViewCode.AcceptEmpty = true;
				ViewCode.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
				ViewCode.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
				ViewCode.StackPath = StackTool.GetStackPath(null, @"CoordInput\PointCode");
				// The attribute row starts empty on every build rather than keeping the previous
				// entry.
				ViewCode.Item = string.Empty;
				ViewList.Add(ViewCode);
			}

			ViewMemo.TextMain = Properties.Resources.CommonDetail_Note;
			ViewMemo.AcceptEmpty = true;
			ViewMemo.Item = string.Empty;
			ViewMemo.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
			ViewMemo.StackPath = StackTool.GetStackPath(null, @"CoordInput\PointNote");
			ViewList.Add(ViewMemo);
		}

		/// <summary>
		/// 回転記録器データを記録
		/// </summary>
		/// <returns>記録成功</returns>
		public async Task<bool> DoWork()
		{
			// Without a reading from SetTSRawData, nothing is checked or written and the result is
			// false.
			if (TSRawData != null)
			{
				BasicMsrRecordRawTool BasicMsrRawDataAddDbTool = new BasicMsrRecordRawTool(DataCenter);
				// A failing check has already shown its warning or question; nothing is then
				// written to the stacks or the DB.
				if (await BasicMsrRawDataAddDbTool.CheckPointName(ViewPointName.Item))
				{
					// Stacks are written only after the name passes, so rejected names are not
					// stored.
					WriteStack();

					return BasicMsrRawDataAddDbTool.AddToDB(TSRawData, ViewPointName.Item, ViewHeightTarget.Item, ViewCode.Item, ViewMemo.Item);
				}
			}
			return false;
		}

		/// <summary>
		/// スタックデータ書き込み
		/// </summary>
		private void WriteStack()
		{
			// Every row writes its stack before any row reads one back.
			ViewPointName.WriteStack();
			ViewHeightTarget.WriteStack();
			ViewCode.WriteStack();
			ViewMemo.WriteStack();
			ViewPointName.ReadStack();
			ViewHeightTarget.ReadStack();
			ViewCode.ReadStack();
			ViewMemo.ReadStack();
		}

		/// <summary>
		/// スタック選択項目設定
		/// </summary>
		/// <param name="item">スタック項目</param>
		public async override Task OnSetStackItems(SelectItemData item)
		{
			// The selected row is found by reference. If SelItem matches none of the four rows,
			// the picked item is ignored.
			if (ReferenceEquals(SelItem, ViewPointName))
				await ViewPointName.SetStackItem(item);
			else if (ReferenceEquals(SelItem, ViewHeightTarget))
				await ViewHeightTarget.SetStackItem(item);
			else if (ReferenceEquals(SelItem, ViewCode))
				await ViewCode.SetStackItem(item);
			else if (ReferenceEquals(SelItem, ViewMemo))
				await ViewMemo.SetStackItem(item);
		}
	}

	/// <summary>
	/// Basic測定記録器データ記録ツール
	/// </summary>
	internal class BasicMsrRecordRawTool
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		public BasicMsrRecordRawTool(DataCenter dataCenter)
		{
			DataCenter = dataCenter;
		}

		/// <summary>
		/// データセンター
		/// </summary>
		private DataCenter DataCenter { get; set; }

		/// <summary>
		/// 点名チェック
		/// </summary>
		/// <param name="pointName">点名</param>
		/// <returns></returns>
		public async Task<bool> CheckPointName(string pointName)
		{
			// The checks short-circuit in order: empty name, then a clash with the current
			// station's instrument name, then an existing recorded point. Because a later check
			// does not run once one fails, at most one warning or question is shown.
			return CheckPointNameMain(pointName)
				&& CheckSameNameOverWriteStation(DataCenter, pointName)
				&& await CheckSameNameOverWriteRecordPointMain(DataCenter, pointName);
		}

		/// <summary>
		/// 点名チェックメイン
		/// </summary>
		/// <param name="pointName">点名</param>
		/// <returns></returns>
		private static bool CheckPointNameMain(string pointName)
		{
			if (string.IsNullOrEmpty(pointName))
			{
				MesBox.ShowWarning(Properties.Resources.CommonMessage_InputPointName);
				return false;
			}
			return true;
		}

		/// <summary>
		/// 同名器械点上書きチェック
		/// </summary>
		/// <param name="instance"></param>
		/// <param name="pointName"></param>
		/// <returns></returns>
		static private bool CheckSameNameOverWriteStation(DataCenter instance, string pointName)
		{
			// Exact string comparison; for example, station "TS1" and point "TS1" is rejected with
			// a warning.
			if (instance.CurrentStation.InstrumentName == pointName)
			{
				MesBox.ShowWarning(Properties.Resources.CommonMessage_InstSameName);
				return false;
			}
			return true;
		}

		/// <summary>
		/// 測定記録点上書きチェック
		/// </summary>
		/// <param name="dataCenter"></param>
		/// <param name="pointName"></param>
		/// <returns></returns>
		static private async Task<bool> CheckSameNameOverWriteRecordPointMain(DataCenter dataCenter, string pointName)
		{
			if (dataCenter != null)
			{
				CoordinateControl coordinateControl = new CoordinateControl(dataCenter);
				// When the search for a recorded point with this name gives no first match, the
				// name passes silently; otherwise the user's answer to the same-name question
				// decides.
				return Util.Find(
					coordinateControl.SearchCoordinateByNameAndType(
					pointName, DbPointNameControl.DbPointType.RecordedPoint), 0) == null
				|| await MesBox.ShowQuestionAsync(Properties.Resources.BasicMeasureMessage_AddSameNameRecordedPoint);
			}
			// Without a data center the check fails and shows no message.
			return false;
		}
		
		/// <summary>
		/// DBに記録
		/// </summary>
		/// <param name="tsRawData">回転角データ</param>
		/// <param name="pointName">記録点名</param>
		/// <param name="targetHeight">ターゲット高</param>
		/// <param name="code">作業用点群</param>
		/// <param name="note">エビデンスメモ</param>
		/// <returns>記録成功</returns>
		public bool AddToDB(TSRawData tsRawData, string pointName, Distance targetHeight, string code, string note)
		{
			return AddToDBMain(DataCenter, tsRawData, pointName, targetHeight, code, note);
		}

		/// <summary>
		/// DBに記録
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="tsRawData">回転角データ</param>
		/// <param name="pointName">記録点名</param>
		/// <param name="targetHeight">ターゲット高</param>
		/// <param name="code">作業用点群</param>
		/// <param name="note">エビデンスメモ</param>
		/// <returns>記録成功</returns>
		static private bool AddToDBMain(DataCenter dataCenter, TSRawData tsRawData, string pointName, Distance targetHeight, string code, string note)
		{
			// Nothing is written and false is returned when the data center or reading is missing
			// or the name is empty.
			if (dataCenter != null && tsRawData != null && !string.IsNullOrEmpty(pointName))
			{
				// The entered values go onto the reading first, so the backsight record, the log
				// and the raw record all carry them.
				SetTSRawData(pointName, targetHeight, code, ref tsRawData);

				// The result is ignored; saving succeeds whether or not a backsight was recorded.
				AddToDB_BSRaw(dataCenter, tsRawData, pointName);

				// Logging runs before the raw record is stored. A successful offset log resets the
				// offset type to BASE, so the stored record then carries BASE.
				LogWrite(dataCenter, tsRawData);

				BasicMeasureControl.AddToDB_NewRawData(dataCenter, tsRawData, note);
				MesBox.ShowRecordRawDataMessage(tsRawData);
				
				return true;
			}
			return false;
		}

		/// <summary>
		/// 回転記録器へ点名、高さ、コードを設定
		/// </summary>
		/// <param name="pointName">記録点名</param>
		/// <param name="targetHeight">ターゲット高</param>
		/// <param name="code">作業用点群</param>
		/// <param name="tsRawData">回転角データ</param>
		/// <returns>設定成功</returns>
		static private bool SetTSRawData(string pointName, Distance targetHeight, string code, ref TSRawData tsRawData)
		{
			// Writes onto the reading the caller passed; a null reading sets nothing and returns
			// false.
			if (tsRawData != null)
			{
				tsRawData.PointName = pointName;
				tsRawData.TargetHeight = targetHeight;
				tsRawData.PointCode = code;
				return true;
			}
			return false;
		}

		/// <summary>
		/// BS点を回転角記録器に記録
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="tsRawData">回転角データ</param>
		/// <param name="pointName">BS点名</param>
		/// <returns>記録成功</returns>
		static private bool AddToDB_BSRaw(DataCenter dataCenter, TSRawData tsRawData, string pointName)
		{
			if (dataCenter != null && tsRawData != null && !string.IsNullOrEmpty(pointName))
			{
				// Only the first reading saved at a station becomes its backsight. For example,
				// saving "P1" at a station with no points sets "P1" as the backsight name and
				// records it, and the next save finds one point and skips this step.
				List<DbBasicMeasurePnt> lstBasePnt = DbBasicMeasurePnt.SearchDbByStationID(dataCenter.DBConnection
							, dataCenter.CurrentStation.StationID);
				if (lstBasePnt == null || lstBasePnt.Count == 0)
				{
					Station station = dataCenter.CurrentStation;
					station.SetBackSightName(pointName);
					StationControl.AddToDB_BSRaw(dataCenter, tsRawData, station);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Log書き込み
		/// </summary>
		/// <param name="dataCenter">DataCenter</param>
		/// <param name="tsRawData">測定データ</param>
		static private void LogWrite(DataCenter dataCenter, TSRawData tsRawData)
		{
			// Without a log writer nothing is logged and the offset type stays unchanged.
			if (dataCenter.LogWriter != null)
			{
				Station station = dataCenter.CurrentStation;
				LogRecord logRecord = new LogRecord(dataCenter.LogWriter, station);
				// Non-base offsets go through the coordinate tool's offset log; base readings are
				// logged as a plain observation.
				if (tsRawData.Offset.OffsetType != (int)DbOffset.OffsetTypes.BASE)
				{
					if (BasicMsrRecordCoordTool.OffsetLog(logRecord, tsRawData))
						tsRawData.Offset.OffsetType = (int)DbOffset.OffsetTypes.BASE;
				}
				else
					logRecord.LogFobsBase(tsRawData, dataCenter);
			}
		}
	}
}
