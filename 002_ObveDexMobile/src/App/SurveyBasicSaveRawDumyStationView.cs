/*
 * Records raw readings after a basic measurement by creating a placeholder station at the local
 * origin. OnInitialzeView offers the names of stations from the DB and suggests a backsight name
 * and a new instrument name derived from the station list. DoWork checks the names, then
 * BasicMsrInputRawDumyStationTool overwrites the current station and stores it, and may set the
 * instrument's horizontal angle. DoWork then saves the angle offset, logs the setup and renames
 * the reading to the backsight name. BasicMsrInputRawPointNameTool reads the station list once,
 * when it is constructed, and derives all suggested names from its first entry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// Survey Basic Save Raw Data Dumy Station View
	/// ダミー器械点View
	/// </summary>
	public class SurveyBasicSaveRawDumyStationView : BaseSurveyBasicSaveRawStationView
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="tsRawData">回転角データ</param>
		public SurveyBasicSaveRawDumyStationView(DataCenter dataCenter, TSRawData tsRawData) : base(dataCenter, tsRawData)
		{
			// Replaces the title set by the base Initialize.
			ViewTitle = Properties.Resources.ViewTitle_InputDumyStation;
		}

		/// <summary>
		/// 作業実行
		/// </summary>
		/// <param name="tsRawData">回転角データ</param>
		/// <param name="tsControl"></param>
		/// <returns></returns>
		public async Task<bool> DoWork(TSRawData tsRawData, TSControl tsControl)
		{
			// A failing name check has shown its warning and nothing is written.
			// AddToDBLocalStation fails only when there is no data center or current station.
			if (await CheckNameNullOrEmpty()
				&& BasicMsrInputRawDumyStationTool.AddToDBLocalStation(DataCenter, tsControl, tsRawData, ViewInstName.Item
																										, ViewHeightInstWay.InstrumnetHeightData
																										, ViewBSName.Item))
			{
				if (tsControl != null)
				{
					// The instrument's horizontal-angle offset is saved only when a control is
					// present.
					JobReturnPrmIO.WriteHAOffset(tsControl.GetHAngleOffset());
				}
				// The setup is logged after the station is stored, using the names as entered.
				Log_StnPoint(DataCenter, tsRawData, ViewInstName.Item, ViewHeightInstWay.InstrumnetHeightData, ViewBSName.Item);

				TargetSetReg.LogOutTargetSet(this.DataCenter);

				// The reading renamed here is the parameter, not the TSRawData property, so the
				// caller's object now carries the backsight name.
				tsRawData.PointName = ViewBSName.Item;

				return true;
			}

			return false;
		}

		/// <summary>
		/// 回転角セットアップのログ出力
		/// </summary>
		/// <param name="dataCenter">Data Center</param>
		/// <param name="tsRawData">回転方向角データ</param>
		/// <param name="instName">器械点名</param>
		/// <param name="instrumnetHeightData">機械高データ</param>
		/// <param name="bsName">BS点名</param>
		/// <returns>処理成功</returns>
		static private bool Log_StnPoint(
			DataCenter dataCenter
			, TSRawData tsRawData
			, string instName
			, InstrumnetHeightData instrumnetHeightData
			, string bsName
			)
		{
			// No log entry is written and false is returned when the data center or reading is
			// null.
			if (dataCenter != null && tsRawData != null)
			{
				LogRecord logRecord = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);
				logRecord.LogStart(TagNo.StnSetAngDist);
				logRecord.LogOutValue(AtrNo.StnData_IP, instName);
				logRecord.LogOutValue(AtrNo.StnData_BP, bsName);
				logRecord.LogOutInstrumnetHeightData(instrumnetHeightData);
				// Both the BS and AZ fields come from the reading's horizontal angle; the BS value
				// passes through AppResources.ConvertHA first.
				logRecord.LogOutValue(AtrNo.StnData_BS, AppResources.ConvertHA(tsRawData.HorizontalAngle, tsRawData.HorizontalAngle));
				logRecord.LogOutValue(AtrNo.StnData_AZ, tsRawData.HorizontalAngle);
				logRecord.LogOutValue(AtrNo.StnData_OT, dataCenter.CurrentStation.SetupDate);
				logRecord.LogEnd();
				return true;
			}
			return false;
		}

		/// <summary>
		/// 初期化完了
		/// </summary>
		public override void OnInitialzeView()
		{
			// Constructing the tool loads the station list from the DB in reversed order.
			BasicMsrInputRawPointNameTool pointNameUtil = new BasicMsrInputRawPointNameTool(DataCenter);
			List<string> stationNameList = new List<string>();
			foreach (var item in pointNameUtil.StationList)
			{
				// Empty and repeated names are skipped while first-seen order is kept; for
				// example, A, B, A gives A, B.
				if (item.InstName != string.Empty && !stationNameList.Contains(item.InstName))
				{
					stationNameList.Add(item.InstName);
				}
			}
			ViewBSName.AddRange(stationNameList);

			// The backsight name defaults to the first station's name and falls back to the
			// reading's point name.
			string pointNameBS = pointNameUtil.GetPointNameBS(TSRawData);
			ViewBSName.Item = pointNameBS;		
			// The suggested instrument name is the last point recorded at the first station; if
			// that station has no points, "TS0" is incremented using the name parameters.
			ViewInstName.Item = pointNameUtil.GetPointNameInst("TS0");
		}
	}

	/// <summary>
	/// BasicInput raw data Dumy station
	/// Basic観測後に器械点名のダミーを入れて回転記録器を記録
	/// </summary>
	internal class BasicMsrInputRawDumyStationTool
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		private BasicMsrInputRawDumyStationTool()
		{
		}

		/// <summary>
		/// ローカル器械点などをDBに記録
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="tsControl">回転角制御</param>
		/// <param name="tsRawData">回転角データ</param>
		/// <param name="instName">器械点名</param>
		/// <param name="instrumnetHeightData">機械高データ</param>
		/// <param name="bsName">BS点名</param>
		/// <returns>記録成功</returns>
		static public bool AddToDBLocalStation(DataCenter dataCenter, TSControl tsControl, TSRawData tsRawData, string instName, InstrumnetHeightData instrumnetHeightData, string bsName)
		{
			// SetStationTempInfo changes DataCenter.CurrentStation in place and returns that same
			// object.
			Station station = SetStationTempInfo(dataCenter, tsControl, tsRawData, instName, instrumnetHeightData, bsName);
			if (station != null)
			{
				StationControl.AddToDBLocalStation(dataCenter, station);
				// The angle is set only when the H0 direction is BackSight and the setup way is
				// LandXML. Both branches return true, so the angle setting does not affect the
				// result.
				if (H0Direction())
				{
					DebugPrmIO debugPrmIO = new DebugPrmIO();
					debugPrmIO.Read();
					if (debugPrmIO.StationSetupWay == StationSetupWay.LandXML)
					{
						SetHAngleModule(tsControl, tsRawData, tsRawData.HorizontalAngle);
					}
					return true;
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Angle parameters are read again on every call.
		/// </summary>
		private static bool H0Direction()
		{
			AnglePrmIO anglePrmIO = new AnglePrmIO();
			anglePrmIO.Read();
			return anglePrmIO.H0Direction == AngleH0Direction.BackSight;
		}

		/// <summary>
		/// 器械点情報をプロパティに設定
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="tsControl">回転角制御</param>
		/// <param name="tsRawData">回転角データ</param>
		/// <param name="instName">新規器械点名</param>
		/// <param name="instrumnetHeightData">機械高データ</param>
		/// <param name="bsName">BS点名</param>
		/// <returns>設定済み仮の器械点情報</returns>
		static private Station SetStationTempInfo(
			DataCenter dataCenter, 
			TSControl tsControl, 
			TSRawData tsRawData,
			string instName, 
			InstrumnetHeightData instrumnetHeightData, 
			string bsName)
		{
			if (dataCenter != null && dataCenter.CurrentStation != null)
			{
				Station station = dataCenter.CurrentStation;
					// The placeholder station sits at (0,0,0), and its backsight angle is the
					// reading's horizontal angle.
					Coordinate coordinate = new Coordinate(0, 0, 0);
					station.SetInstrumentCoordinate(coordinate);

					station.SetBackSightAngle(tsRawData.HorizontalAngle);
				station.SetInstrumentName(instName);
				station.SetInstrumentHeight(instrumnetHeightData);
				station.SetBackSightName(bsName);
				station.EquipmentType = StationKnownPointResultsView.GetEquipmentType(tsControl);
				return station;
			}
			return null;
		}

		/// <summary>
		/// Applies the same LandXML check as AddToDBLocalStation but without the H0 direction
		/// check, and returns true in every case.
		/// </summary>
		private static bool SetHAngle(TSControl tsControl, TSRawData tsRawData, Angle angleBS)
		{
			DebugPrmIO debugPrmIO = new DebugPrmIO();
			debugPrmIO.Read();
			if (debugPrmIO.StationSetupWay == StationSetupWay.LandXML)
			{
				SetHAngleModule(tsControl, tsRawData, angleBS);
			}
			return true;
		}

		/// <summary>
		/// 方向角の取得（BS点名を入力してから）
		/// </summary>
		/// <param name="tsControl">回転角制御</param>
		/// <param name="tsRawData">回転角データ</param>
		static private void SetHAngleModule(TSControl tsControl, TSRawData tsRawData, Angle angleBS)
		{
			// The static data-recorder mode flag chooses between the remote path and the onboard
			// path.
			if (tsControl != null && tsRawData != null)
			{
				if (TSControl.IsDataRecorderMode)
				{
					SetHAngleRemote(tsControl, tsRawData, ref angleBS);
				}
				else
				{
					SetHAngleOnbord(tsControl, tsRawData, ref angleBS);
				}
			}
		}

		/// <summary>
		/// 方向角の取得（記録器が外部機器のとき）
		/// </summary>
		/// <param name="tsControl">回転角制御</param>
		/// <param name="tsRawData">回転角データ</param>
		/// <param name="angleBS">BS点名の方向角</param>
		/// <returns>方向角設定成功</returns>
		static private bool SetHAngleRemote(TSControl tsControl, TSRawData tsRawData, ref Angle angleBS)
		{
			// Starts true, so missing arguments still report success.
			bool returnValue = true;
			if (tsControl != null && tsRawData != null)
			{
				AnglePrmIO anglePrmIO = new AnglePrmIO();
				anglePrmIO.Read();

				// The offset is set only when the H0 direction is BackSight; on the path from
				// AddToDBLocalStation that condition already holds.
				if (anglePrmIO.H0Direction == AngleH0Direction.BackSight)
				{
					tsControl.SetHAngleOffset(angleBS);
				}

				// Shifts the backsight angle by how far the instrument has turned since the
				// reading. For example, backsight 100°, reading 30° and current 50° give 100 + 20
				// = 120°; Normalization then folds the sum into Angle's range.
				Angle deltaAngle = angleBS + (tsControl.MeasureAngleData.HA - tsRawData.HorizontalAngle);
				angleBS = deltaAngle.Normalization();

				// Success here depends only on SetHAngle.
				if (tsControl.SetHAngle(angleBS))
				{
					returnValue = true;
				}
				else
				{
					returnValue = false;
				}
			}

			return returnValue;
		}

		/// <summary>
		/// 方向角の取得（記録器が内部機器のとき）
		/// </summary>
		/// <param name="tsControl">回転角制御</param>
		/// <param name="tsRawData">回転角データ</param>
		/// <returns>処理成功</returns>
		static private bool SetHAngleOnbord(TSControl tsControl, TSRawData tsRawData, ref Angle angleBS)
		{
			if (tsControl != null && tsRawData != null)
			{
				// Angle updates are forced on while the angle is set, and the previous state is
				// restored afterwards.
				bool bOnOf = tsControl.AngleUpdateEnabled;
				tsControl.AngleUpdateEnabled = true;

				Angle deltaAngle = angleBS + (tsControl.MeasureAngleData.HA - tsRawData.HorizontalAngle);
				angleBS = deltaAngle.Normalization();

				// SetHAngle's result is ignored; this path always reports true.
				tsControl.SetHAngle(angleBS);

				tsControl.AngleUpdateEnabled = bOnOf;
			}
			return true;
		}
	}

	/// <summary>
	/// BasicInput raw data dumy station point name.
	/// </summary>
	internal class BasicMsrInputRawPointNameTool
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		private BasicMsrInputRawPointNameTool() : base()
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dataCenter"></param>
		public BasicMsrInputRawPointNameTool(DataCenter dataCenter) : this()
		{
			DataCenter = dataCenter;
			List<StationInfo> stationList = new List<StationInfo>();
			// The list is filled before it is exposed through StationList.
			SetListStation(dataCenter, ref stationList);
			StationList = stationList;
		}

		/// <summary>
		/// DataCenter
		/// </summary>
		private DataCenter DataCenter														{ get; set; }

		/// <summary>
		/// 器械点リスト設定
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="stationList">器械点リスト</param>
		/// <returns>リスト設定成功</returns>
		static private bool SetListStation(DataCenter dataCenter, ref List<StationInfo> stationList)
		{
			// A null data center leaves the list empty and returns false.
			if (dataCenter != null)
			{
				if (stationList == null)
				{
					stationList = new List<StationInfo>();
				}

				stationList.Clear();
				List<DbStation> listStation = DbStation.GetStationListFromDB(dataCenter.DBConnection);
				if (listStation != null)
				{
					// Reversed so that index 0 is the last station the DB query returned; the
					// other methods read that entry as the current one.
					listStation.Reverse();
					foreach (DbStation station in listStation)
					{
						DbPointNameControl dbPointName = null;
						// Stations without a point ID, with ID 0, or whose point-name record is
						// missing or empty are left out.
						if (station.StnPointID != null && station.StnPointID != 0)
							dbPointName = DbPointNameControl.SearchDB(dataCenter.DBConnection, (int)station.StnPointID);
						if (dbPointName != null && !String.IsNullOrEmpty(dbPointName.PointName))
						{
							StationInfo stationInfo = new StationInfo();
							stationInfo.InstName = dbPointName.PointName;
							stationInfo.DBStation = station;
							stationList.Add(stationInfo);
						}
					}
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 器械点リスト
		/// </summary>
		public List<StationInfo> StationList												    { get; set; }

		/// <summary>
		/// 回転方向角データ
		/// </summary>
		/// <param name="tsRawData">回転方向角データ</param>
		/// <returns>BS点名</returns>
		public string GetPointNameBS(TSRawData tsRawData)
		{
			string pointNameBS = string.Empty;
			GetPointNameBS(StationList, tsRawData, ref pointNameBS);
			return pointNameBS;
		}

		/// <summary>
		/// BS点名取得
		/// </summary>
		/// <param name="stationList"></param>
		/// <param name="tsRawData"></param>
		/// <param name="pointNameBS"></param>
		/// <returns></returns>
		static private bool GetPointNameBS(List<StationInfo> stationList, TSRawData tsRawData, ref string pointNameBS)
		{
			string instrumentName = string.Empty;
			// A null or empty list falls back to the reading's own point name and returns false.
			if (stationList != null && tsRawData != null)
			{
				StationInfo stationInfo = Util.Find(stationList, 0);
				if (stationInfo != null)
				{
					instrumentName = stationInfo.InstName;
					if (instrumentName == string.Empty)
						pointNameBS = tsRawData.PointName;
					else
						pointNameBS = instrumentName;
					return true;
				}
			}

			if (tsRawData != null)
				pointNameBS = tsRawData.PointName;

			return false;
		}

		/// <summary>
		/// 新規器械点を自動更新
		/// </summary>
		/// <param name="pointName">TS0</param>
		/// <returns>新器械点名</returns>
		public string GetPointNameInst(string pointName)
		{
			StationInfo stationInfo = Util.Find(StationList, 0);
			return GetPoitNameInstMain(DataCenter, stationInfo, pointName);
		}

		/// <summary>
		/// 新規器械点を自動更新
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="stationInfo">器械点情報</param>
		/// <param name="pointName">TS0</param>
		/// <returns>新器械点名</returns>
		static private string GetPoitNameInstMain(DataCenter dataCenter, StationInfo stationInfo, string pointName)
		{
			// Name parameters are read up front because both fallback paths need the Increment
			// setting.
			NamePrmIO namePrmIO = new NamePrmIO();
			namePrmIO.Read();
			if (dataCenter != null && stationInfo != null)
			{
				string last1PointName = string.Empty;
				string last2PointName = string.Empty;
				GetLastPointName(dataCenter, stationInfo.DBStation, 
					out last1PointName, out last2PointName);
				// For example, if the first station has no points the result is "TS0" incremented;
				// if its last point is "P12", "P12" is returned unchanged.
				if (last1PointName == string.Empty)
				{
					return PointNameUtility.IncrementPointName(pointName
										, namePrmIO.Increment);
				}
				else
				{
					return last1PointName;
				}
			}

			return PointNameUtility.IncrementPointName(pointName
											, namePrmIO.Increment);
		}

		/// <summary>
		/// 直前に記録した測定点名と直前に記録した回転方向角データを取得
		/// </summary>
		/// <param name="dataCenter">データセンター</param>
		/// <param name="station">器械点</param>
		/// <param name="last1PointName">直前に記録した測定点</param>
		/// <param name="last2PointName">直前に記録した回転方向角データ</param>
		/// <returns>処理成功</returns>
		static private bool GetLastPointName(DataCenter dataCenter
			, DbStation station
			, out string last1PointName, out string last2PointName)
		{
			last1PointName = string.Empty;
			last2PointName = string.Empty;
			if (dataCenter != null && station != null)
			{
				// Points are walked in returned order, ending with last1 as the final point and
				// last2 as the one before it; for example, P1, P2, P3 gives last1 P3 and last2 P2.
				// An empty list leaves both empty and still returns true.
				List<DbBasicMeasurePnt> lstBasePoint = DbBasicMeasurePnt.SearchDbByStationID(dataCenter.DBConnection, station.StationID);
				if (lstBasePoint != null)
				{
					foreach (DbBasicMeasurePnt basePoint in lstBasePoint)
					{
						// Each point's raw record and its point-name record are looked up, and the
						// loop relies on both being found.
						DbTSRawData dbTSRawData = DbTSRawData.SearchDB(dataCenter.DBConnection, (int)basePoint.TSRawID);
						last2PointName = last1PointName;
						last1PointName = DbPointNameControl.SearchDB(dataCenter.DBConnection, dbTSRawData.PointID).PointName;
					}
					return true;
				}
			}
			// Both outputs are empty on the failure path.
			last1PointName = string.Empty;
			last2PointName = string.Empty;
			return false;
		}

		/// <summary>
		/// 予定点名を取得
		/// </summary>
		/// <param name="index">Index</param>
		/// <returns>予定点名</returns>
		public string GetLastPointName(int index)
		{
			if (DataCenter != null && StationList != null)
			{
				// The index follows StationList order; when Find gives no entry, the result is an
				// empty string.
				StationInfo stationInfo =  Util.Find(StationList, index);
				if (stationInfo != null)
				{
					string last1PointName = default(string);
					string last2PointName = default(string);
					GetLastPointName(this.DataCenter, stationInfo.DBStation, out last1PointName, out last2PointName);
					return last1PointName;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// 器械登録されている比測定点の点数を取得
		/// </summary>
		/// <returns>比測定点の点数</returns>
		public int GetCurrentStationPointCount()
		{
			// -1 means no data center or list; otherwise the result is the first station's point
			// count.
			if (DataCenter != null && StationList != null)
			{
				StationInfo stationInfo = Util.Find(StationList, 0);
				return GetStationPointCount(DataCenter, stationInfo != null ? stationInfo.DBStation : null);
			}
			else
				return -1;
		}
		private static int GetStationPointCount(DataCenter dataCenter, DbStation station)
		{
			// -1 also covers a missing station or a null search result.
			if (dataCenter != null && station != null)
			{
				List<DbBasicMeasurePnt> lstBasePoint = DbBasicMeasurePnt.SearchDbByStationID(dataCenter.DBConnection, station.StationID);
				if (lstBasePoint != null)
				{
					return lstBasePoint.Count;
				}
			}
			return -1;
		}
	}

	/// <summary>
	/// 器械情報クラス
	/// </summary>
	class StationInfo
	{
		/// <summary>
		/// 器械点名
		/// </summary>
		public string InstName															    { get; set; }

		/// <summary>
		/// データベース器械点
		/// </summary>
		public DbStation DBStation														    { get; set; }
	}
}
