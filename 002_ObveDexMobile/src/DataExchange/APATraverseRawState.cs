/*
 * Builds the export text for the raw traverse format as a list of lines: an A header, then for
 * each station a B block (job, instrument, observer, earliest date), a C weather block and, per
 * measuring condition, a D block followed by E headings and F observation lines, with a Z block at
 * the end. ExportExecute loads every station, measuring condition, direction point and measure
 * record once. GetDataByStation, GetDataByMeasuringCondition and GetDataBySurveyType then narrow
 * these in memory per station and per condition. The lines are ordered with CompareByTsuikai or
 * CompareByMsrData and built by the AddList helpers, most of which pass formatting on to
 * APARawState. The lastBBlock and lastCBlock strings carry across stations so that repeated B and
 * C lines are not written again. Import is not handled.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DataExchange
{
	/// <summary>
	/// Raw生データ(旧トータルステーション形式)ステート制御
	/// </summary>
	internal class APATraverseRawState : State
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public APATraverseRawState() : base()
		{
		}
		/// <summary>
		/// インポート実行
		/// </summary>
		/// <param name="context">Context</param>
		/// <param name="param">DataExchangeParam</param>
		/// <param name="strLine">インポート対象文字列(1行分)</param>
		/// <returns>次ステート</returns>
		public override Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
		{
			// Import is not handled by this state; any call throws.
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// エクスポート実行
		/// </summary>
		/// <param name="context">Context(Out)</param>
		/// <param name="param">DataExchangeParam(In)</param>
		/// <param name="stringList">エクスポート文字列リスト</param>
		/// <returns>次ステート</returns>
		public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
		{
			// The out list is assigned first, so the caller gets an empty list even when the guard
			// below fails and null is returned.
			stringList = new List<string>();

			if (context != null && param != null && param.DataCenter != null && param.DataCenter.DBConnection != null)
			{
				// Runs once, before any block string is built through the APARawState helpers.
				APARawState.SetCurrentV0Direction();

				DBConnection connection = param.DataCenter.DBConnection;
				List<DbTkStation> tkStationList = DbTkStation.GetStationListFromDB(connection);

				// 設置データ無し
				if (Util.Find(tkStationList, 0) == null)
				{
					// An empty station list (no element at index 0) aborts the whole export with
					// ERR_NODATA instead of producing a file holding only A and Z blocks.
					throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
				}
				// A null search condition loads whole tables; the per-station and per-condition
				// subsets below are picked from these lists in memory.
				List<DbTkMeasuringCondition> tkMeasuringConditionAllList = DbTkMeasuringCondition.SearchDB(connection, null);
				List<DbTkDirectionPoint> tkDirectionPointAllList = DbTkDirectionPoint.SearchDB(connection, null);
				List<DbTkMeasureData> tkMeasureDataAllList = DbTkMeasureData.SearchDB(connection, null);
				// Both start empty, so the first B and C strings built compare unequal to them and
				// are written.
				string lastBBlock = string.Empty;
				string lastCBlock = string.Empty;
				// Aブロック追加
				AddList_BlockA(param, ref stringList);

				// Each station contributes one B block (when it differs from the last), then a
				// C/D/E/F group per measuring condition.
				foreach (DbTkStation tkStation in tkStationList)
				{
					// 中断
					State.CheckCancel(context);
					// Fresh lists per station; GetDataByStation only appends to them, so reusing
					// them would mix stations.
					List<DbTkMeasuringCondition> tkMeasuringConditionList = new List<DbTkMeasuringCondition>();
					List<DbTkDirectionPoint> tkStationDirectionPointList = new List<DbTkDirectionPoint>();
					List<DbTkMeasureData> tkStationMeasureDataList = new List<DbTkMeasureData>();
					// 各リストから設置毎にデータ抽出
					GetDataByStation(tkStation, tkMeasuringConditionAllList, tkDirectionPointAllList, tkMeasureDataAllList, ref tkMeasuringConditionList, ref tkStationDirectionPointList, ref tkStationMeasureDataList);
					// Bブロック追加
					AddList_BlockB(param, tkStation, tkStationMeasureDataList, ref lastBBlock, ref lastCBlock, ref stringList);

					// Conditions are visited in the order they came back from the database search.
					foreach (DbTkMeasuringCondition tkMeasuringCondition in tkMeasuringConditionList)
					{
						// 中断
						State.CheckCancel(context);
						// Refilled per condition; the first direction point added is the station's
						// start point, shared by every condition.
						List<DbTkDirectionPoint> tkDirectionPointList = new List<DbTkDirectionPoint>();
						List<DbTkMeasureData> tkSurveyMeasureDataList = new List<DbTkMeasureData>();
						// 測定条件によって、一旦のリストへ配置と取得
						GetDataByMeasuringCondition(tkMeasuringCondition, tkStationDirectionPointList, tkStationMeasureDataList, ref tkDirectionPointList, ref tkSurveyMeasureDataList);
						if (tkDirectionPointList.Count == 0)
						{
							// break, not continue: once one condition yields no direction points,
							// the remaining conditions of this station are skipped.
							break;
						}
						// Cブロック追加
						AddList_BlockC(tkStation, ref lastCBlock, ref stringList);
						// Dブロック追加
						AddList_BlockD(tkStation, tkMeasuringCondition, tkDirectionPointList, tkSurveyMeasureDataList, ref stringList);
						// 中断
						State.CheckCancel(context);
						// A condition with no leveling rounds is forced onto the observed path
						// below by setting StatusFlags on the in-memory object.
						if (tkMeasuringCondition.HTsuikai == 0)
						{
							tkMeasuringCondition.StatusFlags = 1;
						}
						// StatusFlags 1 writes the observed F lines in round/face order plus an
						// optional re-observation section; any other value writes everything under
						// a re-observation heading in measurement-date order.
						if (tkMeasuringCondition.StatusFlags == 1)
						{
							List<DbTkMeasureData> tkMeasureDataList = new List<DbTkMeasureData>();
							List<DbTkMeasureData> tkRetryMeasureDataList = new List<DbTkMeasureData>();
							List<DbTkMeasureData> tkCheckPointList = new List<DbTkMeasureData>();
							// 観測データの並べ順選択から、各リストへ最終配置
							GetDataBySurveyType(tkMeasuringCondition, tkStationDirectionPointList, tkSurveyMeasureDataList, ref tkMeasureDataList, ref tkRetryMeasureDataList, ref tkCheckPointList);
							// Orders lines by round, then face, then direction ID, as traced in
							// CompareByTsuikai.
							tkMeasureDataList.Sort(CompareByTsuikai);
							// Eブロック追加(観測)
							AddList_BlockE(false, ref stringList);
							// Fブロック追加(観測)
							AddList_BlockF(param.Settings.DspCode, tkMeasuringCondition, tkDirectionPointList, tkMeasureDataList, ref stringList);
							// The re-observation E heading and lines appear only when at least one
							// retry record of this survey type exists.
							if (tkRetryMeasureDataList.Count > 0)
							{
								// Eブロック追加(再観測)
								AddList_BlockE(true, ref stringList);
								// 再測定の場合は、測定部の並びが変わってもFブロックのみ表示。
								tkSurveyMeasureDataList.Sort(CompareByMsrData);
								// Fブロック追加(再観測)
								AddList_BlockFRetry(param.Settings.DspCode, tkMeasuringCondition, tkSurveyMeasureDataList, tkDirectionPointList, tkCheckPointList, ref stringList);
							}
						}
						else
						{
							// Eブロック追加(再観測)
							AddList_BlockE(true, ref stringList);
							// Fブロック追加(再観測)
							tkSurveyMeasureDataList.Sort(CompareByMsrData);
							// Here the whole filtered list, sorted by date, is written, including
							// retry records of the same survey type.
							AddList_BlockFNormal(param.Settings.DspCode, tkMeasuringCondition, tkDirectionPointList, tkSurveyMeasureDataList, ref stringList);
						}
					}
				}
				// Zブロック追加
				AddList_BlockZ(ref stringList);
				// A null next state ends the state sequence, as the export context loops until
				// ExportExecute returns null.
				return null;
			}
			return null;
		}

		/// <summary>
		/// 設置毎のデータにより、測定条件、方向観測点、測定データのリスト取得
		/// </summary>
		/// <param name="station">設置データ</param>
		/// <param name="tkMeasuringConditionAllList">測定条件全リスト</param>
		/// <param name="tkDirectionPointAllList">方向観測点全リスト</param>
		/// <param name="tkMeasureDataAllList">測定データ全リスト</param>
		/// <param name="tkMeasuringConditionList">測定条件リスト</param>
		/// <param name="tkStationDirectionPointList">設置方向観測点リスト</param>
		/// <param name="tkStationMeasureDataList">設置測定データリスト</param>
		private static void GetDataByStation(DbTkStation station, List<DbTkMeasuringCondition> tkMeasuringConditionAllList, List<DbTkDirectionPoint> tkDirectionPointAllList, List<DbTkMeasureData> tkMeasureDataAllList, ref List<DbTkMeasuringCondition> tkMeasuringConditionList, ref List<DbTkDirectionPoint> tkStationDirectionPointList, ref List<DbTkMeasureData> tkStationMeasureDataList)
		{
			// Conditions and direction points belong to the station by StationID; List.FindAll
			// returns an empty list, not null, when nothing matches.
			List<DbTkMeasuringCondition> measureConditionList
				= tkMeasuringConditionAllList.FindAll(input => input.StationID == station.StationID);
			if (measureConditionList != null)
			{
				tkMeasuringConditionList.AddRange(measureConditionList);
			}
			List<DbTkDirectionPoint> directionPointList
				= tkDirectionPointAllList.FindAll(input => input.StationID == station.StationID);
			if (directionPointList != null)
			{
				tkStationDirectionPointList.AddRange(directionPointList);
			}
			// Measure data carry no station ID, so a record is kept when its DirPntID belongs to
			// one of the station's direction points; this is a linear search per record.
			foreach (DbTkMeasureData tkMeasureData in tkMeasureDataAllList)
			{
				if (tkStationDirectionPointList.Find(dir => dir.DirPntID == tkMeasureData.DirPntID) != null)
				{
					tkStationMeasureDataList.Add(tkMeasureData);
				}
			}
		}

		/// <summary>
		/// カテゴリによる測定条件、方向観測点、測定データのリスト取得
		/// </summary>
		/// <param name="tkMeasuringCondition">測定条件データ</param>
		/// <param name="tkStationDirectionPointList">方向観測点リスト</param>
		/// <param name="tkStationMeasureDataList">測定データリスト</param>
		/// <param name="tkDirectionPointList">方向観測点リスト(カテゴリで絞込み後)</param>
		/// <param name="tkSurveyMeasureDataList">測定データリスト(カテゴリで絞込み後)</param>
		private static void GetDataByMeasuringCondition(DbTkMeasuringCondition tkMeasuringCondition, List<DbTkDirectionPoint> tkStationDirectionPointList, List<DbTkMeasureData> tkStationMeasureDataList, ref List<DbTkDirectionPoint> tkDirectionPointList, ref List<DbTkMeasureData> tkSurveyMeasureDataList)
		{
			// The direction point with the smallest DirPntID is taken as the start point, e.g. IDs
			// 5, 3, 8 give the point with ID 3.
			DbTkDirectionPoint startDirectionPoint = null;
			int minDirPntID = int.MaxValue;
			// 該当方向任意枝番最小値を探します
			foreach (DbTkDirectionPoint directionPoint in tkStationDirectionPointList)
			{
				minDirPntID = Math.Min(minDirPntID, directionPoint.DirPntID);
			}
			// The sentinel survives only when the station has no direction points, leaving
			// startDirectionPoint null.
			if (minDirPntID != int.MaxValue)
			{
				startDirectionPoint = tkStationDirectionPointList.Find(dir => dir.DirPntID == minDirPntID);
			}

			if (startDirectionPoint != null)
			{
				// The start point goes first, so its FindIndex result in
				// CreateFBlockStringByTkMeasureData is 0.
				tkDirectionPointList.Add(startDirectionPoint);
			}
			// 方向観測点を測定条件でふるい分けします。
			// ただし、始点はスキップして他の測定条件のデータが入ってこない様にします。
			foreach (DbTkDirectionPoint directionPoint in tkStationDirectionPointList)
			{
				// Only points of this condition are added; the start point is skipped here because
				// it was already added above.
				if (directionPoint.MsrCndID == tkMeasuringCondition.MsrCndID)
				{
					if ((startDirectionPoint != null && startDirectionPoint.DirPntID != directionPoint.DirPntID))
					{
						tkDirectionPointList.Add(directionPoint);
					}
				}
			}
			// 測定データを対象の方向観測点と観測区分でふるい分けします。
			foreach (DbTkMeasureData tkMeasureData in tkStationMeasureDataList)
			{
				// A record qualifies by matching survey type, or by lying on the start point
				// whatever its survey type.
				if (tkMeasureData.SurveyType == tkMeasuringCondition.SurveyType ||
					startDirectionPoint.DirPntID == tkMeasureData.DirPntID)
				{
					// With HTsuikai 0, only Face1 records of round 1 pass; otherwise every face
					// and round goes on to the next check.
					if (tkMeasuringCondition.HTsuikai != 0 ||
						!tkMeasureData.Face2 && tkMeasureData.TsuikaiNumber == 1)
					{
						// With HTsuikai n, rounds above n are dropped, e.g. HTsuikai 2 keeps
						// rounds 1 and 2 and drops round 3.
						if (tkMeasuringCondition.HTsuikai == 0 ||
							tkMeasureData.TsuikaiNumber <= tkMeasuringCondition.HTsuikai)
						{
							tkSurveyMeasureDataList.Add(tkMeasureData);
						}
					}
				}
			}
		}

		/// <summary>
		/// 観測データの並べ順選択
		/// </summary>
		/// <param name="tkMeasuringCondition">測定条件データ</param>
		/// <param name="tkStationDirectionPointList">方向観測点データリスト</param>
		/// <param name="tkSurveyMeasureDataList">測定条件のカテゴリされたデータリスト</param>
		/// <param name="tkMeasureDataList">通常データリスト</param>
		/// <param name="tkRetryMeasureDataList">再測定データリスト</param>
		/// <param name="tkCheckPointList">影響点データリスト</param>
		private static void GetDataBySurveyType(DbTkMeasuringCondition tkMeasuringCondition, List<DbTkDirectionPoint> tkStationDirectionPointList, List<DbTkMeasureData> tkSurveyMeasureDataList, ref List<DbTkMeasureData> tkMeasureDataList, ref List<DbTkMeasureData> tkRetryMeasureDataList, ref List<DbTkMeasureData> tkCheckPointList)
		{
			// Splits the filtered records into normal lines, re-observation lines and synthetic
			// check-point lines.
			foreach (DbTkMeasureData tkMeasureData in tkSurveyMeasureDataList)
			{
				if (!tkMeasureData.RetryData)
				{
					// Face2 records are left out of the normal list when the condition has no
					// leveling rounds.
					if (tkMeasuringCondition.HTsuikai != 0 || !tkMeasureData.Face2)
					{
						tkMeasureDataList.Add(tkMeasureData);
					}
					DbTkDirectionPoint dbTkDirectionPoint =
						tkStationDirectionPointList.Find(dir => dir.DirPntID == tkMeasureData.DirPntID);

					// 影響点が存在するとき
					if (dbTkDirectionPoint != null &&
						dbTkDirectionPoint.PointType == TkPointType.Check)
					{
						// 1以上の整准観測の場合は、影響点を整準回数分のデータで作成する。
						for (int orgTsuikai = 2; orgTsuikai <= tkMeasuringCondition.HTsuikai; orgTsuikai++)
						{
							// For a check point, one placeholder per extra round 2..HTsuikai is
							// added, copying only identity, face, prism constant and flags and no
							// angles or distances; e.g. HTsuikai 3 adds rounds 2 and 3, while
							// HTsuikai 0 or 1 adds none.
							DbTkMeasureData tmpTkMeasureData = new DbTkMeasureData();
							tmpTkMeasureData.DirPntID = tkMeasureData.DirPntID;
							tmpTkMeasureData.TsuikaiNumber = orgTsuikai;
							tmpTkMeasureData.Face2 = tkMeasureData.Face2;
							tmpTkMeasureData.PrismConst = tkMeasureData.PrismConst;
							tmpTkMeasureData.RetryData = tkMeasureData.RetryData;
							tmpTkMeasureData.SurveyType = tkMeasureData.SurveyType;
							tkMeasureDataList.Add(tmpTkMeasureData);
							// Placeholders also go to tkCheckPointList so that AddList_BlockFRetry
							// can rebuild them inside re-observation groups.
							tkCheckPointList.Add(tmpTkMeasureData);
						}
					}
				}
				else
				{
					// 再測定ならば、再測定データリストへ分別
					if (tkMeasureData.SurveyType == tkMeasuringCondition.SurveyType)
					{
						// Retry records of another survey type are dropped here.
						tkRetryMeasureDataList.Add(tkMeasureData);
					}
				}
			}
		}

		/// <summary>
		/// 整準回数、Face、枝番の測定ソート
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns></returns>
		private static int CompareByTsuikai(DbTkMeasureData lhs, DbTkMeasureData rhs)
		{
			// lhsがnullの場合、rhsもnullなら0、それ以外は-1
			if (lhs == null)
			{
				// A null lhs sorts before a non-null rhs; two nulls are equal.
				if (rhs != null)
				{
					return -1;
				}
				return 0;
			}
			// The primary key is the round number, ascending. Worked order for directions 1, 2, 3:
			// round 1 gives F1 1,2,3 then F2 3,2,1; round 2 gives F2 1,2,3 then F1 3,2,1.
			if (lhs.TsuikaiNumber < rhs.TsuikaiNumber)
			{
				return -1;
			}
			else if (lhs.TsuikaiNumber > rhs.TsuikaiNumber)
			{
				return 1;
			}

			// 奇数
			if (lhs.TsuikaiNumber % 2 != 0)
			{
				// 奇数はFace1->Face2へ
				if (!lhs.Face2 && rhs.Face2)
				{
					// In odd rounds Face1 comes first, Face1 lines go by ascending DirPntID and
					// Face2 lines by descending DirPntID.
					return -1;
				}
				else if (lhs.Face2 && !rhs.Face2)
				{
					return 1;
				}

				// Face1同士
				if (!lhs.Face2 && !rhs.Face2)
				{
					// 奇数回should always be ascending order
					if (lhs.DirPntID < rhs.DirPntID)
					{
						return -1;
					}
					else if (lhs.DirPntID > rhs.DirPntID)
					{
						return 1;
					}
				}
				// Face2同士
				else if (lhs.Face2 && rhs.Face2)
				{
					if (lhs.DirPntID > rhs.DirPntID)
					{
						return -1;
					}
					else if (lhs.DirPntID < rhs.DirPntID)
					{
						return 1;
					}
				}
			}
			// 偶数
			else
			{
				// 偶数はFace2->Face1へ
				if (!lhs.Face2 && rhs.Face2)
				{
					// In even rounds Face2 comes first and the direction orders are reversed:
					// Face2 ascending, Face1 descending.
					return 1;
				}
				else if (lhs.Face2 && !rhs.Face2)
				{
					return -1;
				}
				// Face1同士
				if (!lhs.Face2 && !rhs.Face2)
				{
					// 偶数回should always be descending order
					if (lhs.DirPntID < rhs.DirPntID)
					{
						return 1;
					}
					else if (lhs.DirPntID > rhs.DirPntID)
					{
						return -1;
					}
				}
				// Face2同士
				else if (lhs.Face2 && rhs.Face2)
				{
					if (lhs.DirPntID > rhs.DirPntID)
					{
						return 1;
					}
					else if (lhs.DirPntID < rhs.DirPntID)
					{
						return -1;
					}
				}
			}
			// Same round, face and direction compare equal; List.Sort is not stable, so such
			// duplicates keep no guaranteed relative order.
			return 0;
		}

		/// <summary>
		/// 測定日によるソート
		/// </summary>
		/// <param name="lhs"></param>
		/// <param name="rhs"></param>
		/// <returns></returns>
		private static int CompareByMsrData(DbTkMeasureData lhs, DbTkMeasureData rhs)
		{
			// Ascending by measurement date, earliest first.
			return DateTime.Compare(lhs.MsrDate, rhs.MsrDate);
		}

		/// <summary>
		/// Aブロック(測地コード及び観測方法)
		/// </summary>
		/// <param name="param"></param>
		/// <param name="stringList"></param>
		/// <returns></returns>
		private static bool AddList_BlockA(DataExchangeParam param, ref List<string> stringList)
		{
			if (param != null && stringList != null)
			{
				// The A block text comes entirely from APARawState.CreateABlockString for the
				// given parameters.
				stringList.Add(APARawState.CreateABlockString(param));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Bブロック(設置情報)
		/// </summary>
		/// <param name="param"></param>
		/// <param name="tkStation"></param>
		/// <param name="tkStationMeasureDataList"></param>
		/// <param name="lastBBlock"></param>
		/// <param name="lastCBlock"></param>
		/// <param name="stringList"></param>
		/// <returns></returns>
		private static bool AddList_BlockB(DataExchangeParam param, DbTkStation tkStation, List<DbTkMeasureData> tkStationMeasureDataList, ref string lastBBlock, ref string lastCBlock, ref List<string> stringList)
		{
			if (param != null && tkStation != null && tkStationMeasureDataList != null)
			{
				// The earliest measurement date of the station's records goes into the B block.
				DateTime msrDate = GetMsrDate(tkStationMeasureDataList);

				string bBlock = APARawState.CreateBBlockString(param.Job.JobName, tkStation.ModelName, tkStation.SerialNo, tkStation.Observer, msrDate);
				// A B line is written only when it differs from the previous station's; writing
				// one clears lastCBlock so that the next C line follows it even if the weather is
				// unchanged.
				if (string.Compare(lastBBlock, bBlock) != 0)
				{
					stringList.Add(bBlock);
					lastBBlock = bBlock;
					// B行追加した場合、C行は重複しても追加する
					lastCBlock = string.Empty;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 最古の測定日を取得する
		/// </summary>
		/// <param name="tkStationMeasureDataList">測定結果リスト</param>
		/// <returns></returns>
		private static DateTime GetMsrDate(List<DbTkMeasureData> tkStationMeasureDataList)
		{
			// An empty list returns DateTime.MaxValue, which is then passed into the B block as
			// is.
			DateTime result = DateTime.MaxValue;
			foreach (var item in tkStationMeasureDataList)
			{
				if (result > item.MsrDate)
				{
					result = item.MsrDate;
				}
			}
			return result;
		}

		/// <summary>
		/// Cブロック(気象情報)
		/// </summary>
		/// <param name="tkStation"></param>
		/// <param name="lastCBlock"></param>
		/// <param name="stringList"></param>
		/// <returns></returns>
		private static bool AddList_BlockC(DbTkStation tkStation, ref string lastCBlock, ref List<string> stringList)
		{
			if (tkStation != null && stringList != null)
			{
				string cBlock = APARawState.CreateCBlockString(tkStation.WeatherCode, tkStation.WindScale, tkStation.Temperature, tkStation.Pressure, tkStation.PPM, tkStation.AtmosphericCorrection);
				// The C line is skipped when identical to the last one written; the method still
				// returns true.
				if (string.Compare(lastCBlock, cBlock) != 0)
				{
					stringList.Add(cBlock);
					lastCBlock = cBlock;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Dブロック(観測)
		/// </summary>
		/// <param name="tkStation"></param>
		/// <param name="tkMeasuringCondition"></param>
		/// <param name="tkDirectionPointList"></param>
		/// <param name="tkSurveyMeasureDataList"></param>
		/// <param name="stringList"></param>
		/// <returns></returns>
		private static bool AddList_BlockD(DbTkStation tkStation, DbTkMeasuringCondition tkMeasuringCondition, List<DbTkDirectionPoint> tkDirectionPointList, List<DbTkMeasureData> tkSurveyMeasureDataList, ref List<string> stringList)
		{
			if (tkStation != null && tkSurveyMeasureDataList != null && tkMeasuringCondition != null)
			{
				// One D line per measuring condition, built from the data as filtered before any
				// sorting.
				string dBlock = CreateDBlockString(tkStation, tkMeasuringCondition, tkDirectionPointList, tkSurveyMeasureDataList);
				stringList.Add(dBlock);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Dブロックの文字列作成
		/// </summary>
		/// <param name="tkStation"></param>
		/// <param name="tkMeasuringCondition"></param>
		/// <param name="tkDirectionPointList"></param>
		/// <param name="tkSurveyMeasureDataList"></param>
		/// <returns></returns>
		private static string CreateDBlockString(DbTkStation tkStation, DbTkMeasuringCondition tkMeasuringCondition, List<DbTkDirectionPoint> tkDirectionPointList, List<DbTkMeasureData> tkSurveyMeasureDataList)
		{
			if (tkSurveyMeasureDataList != null)
			{
				DateTime startTimeUTC, endTimeUTC;
				// Start and end are the first and last records in the list's current order, which
				// is database order at this point, not sorted by date.
				startTimeUTC = GetDateTimeUTC(tkSurveyMeasureDataList, false);
				endTimeUTC = GetDateTimeUTC(tkSurveyMeasureDataList, true);
				DateTime startTime = startTimeUTC.ToLocalTime();
				DateTime endTime = endTimeUTC.ToLocalTime();

				// 整準回数
				int hTsuikaiNumber = tkMeasuringCondition.HTsuikai != 0 ? tkMeasuringCondition.HTsuikai : 9;
				int vTsuikaiNumber = tkMeasuringCondition.VTsuikai != 0 ? tkMeasuringCondition.VTsuikai : 9;

				// 観測セット数
				int measureSet = tkMeasuringCondition.MsrSet;
				// 特異
				int peculiar = tkMeasuringCondition.Dokutei;

				// 測定判定・測定条件
				string setting = string.Empty;
				// Setting の説明
				// i0: 整準回数(水平) 1桁
				// i1: 整準回数(高低) 1桁
				// i2: 観測セット数 1桁
				// i3: 特異 1桁
				// 計4桁
				setting = hTsuikaiNumber.ToString() + vTsuikaiNumber.ToString() + measureSet.ToString() + peculiar.ToString();

				// Fields in order: station name, an empty field, instrument height, a fixed "0",
				// setting, direction count padded to three digits (3 gives "003", the start point
				// included), start and end time.
				InstrumnetHeightData data = new InstrumnetHeightData(tkStation);

                // 設置データ
				return AddEnd(string.Format("D,{0:s},{1:s},{2:dist},{3:s},{4:s}{5:000},{6:s},{7:s},"
					, tkStation.StationName // 設置点名
					, null // 空欄
					, ToStringOutput(data.HeightTrue)
					, "0" // 0固定
					, setting // 測定条件
					, tkDirectionPointList.Count // 観測数
					, startTime.ToString("HH:mm") // 測定開始時刻
					, endTime.ToString("HH:mm") // 測定終了時刻
					));
			}
			// Reached only when tkSurveyMeasureDataList is null.
			return string.Empty;
		}
        
		/// <summary>
		/// UTC時間の取得
		/// </summary>
		/// <param name="tsRawDataList"></param>
		/// <param name="mode"></param>
		/// <returns></returns>
		private static DateTime GetDateTimeUTC(List<DbTkMeasureData> tsRawDataList, bool mode)
		{
			if (tsRawDataList != null)
			{
				// mode true picks the last index, false the first; for an empty list this is -1 or
				// 0.
				int index = mode ? tsRawDataList.Count - 1 : 0;
				DbTkMeasureData target = Util.Find(tsRawDataList, index);
				if (target != null)
				{
					// The stored ticks are kept and only relabelled as UTC, so the following
					// ToLocalTime shifts them by the device's offset.
					return new DateTime(target.MsrDate.Ticks, DateTimeKind.Utc);
				}
			}
			// Returned when no record is found.
			return DateTime.MaxValue;
		}
        
		/// <summary>
		/// Eブロック(観測区分見出し)
		/// </summary>
		/// <param name="retry"></param>
		/// <param name="stringList"></param>
		/// <returns></returns>
		private static bool AddList_BlockE(bool retry, ref List<string> stringList)
		{
			if (stringList != null)
			{
					// The retry flag selects the normal or re-observation heading text built by
					// APARawState.
					stringList.Add(APARawState.CreateEBlockString(retry));
					return true;
			}
			return false;
		}

		/// <summary>
		/// Fブロック(観測)
		/// </summary>
		/// <param name="dspCode"></param>
		/// <param name="tkMeasuringCondition"></param>
		/// <param name="tkDirectionPointList"></param>
		/// <param name="tkMeasureDataList"></param>
		/// <param name="stringList"></param>
		private static void AddList_BlockF(bool dspCode, DbTkMeasuringCondition tkMeasuringCondition, List<DbTkDirectionPoint> tkDirectionPointList, List<DbTkMeasureData> tkMeasureDataList, ref List<string> stringList)
		{
			if (tkMeasureDataList != null)
			{
				// One F line per record in list order; a record whose direction is not found adds
				// an empty string line.
				foreach (DbTkMeasureData tkMeasureData in tkMeasureDataList)
				{
					stringList.Add(CreateFBlockStringByTkMeasureData(dspCode, tkMeasuringCondition, tkDirectionPointList, tkMeasureData));
				}
			}
		}

		/// <summary>
		/// Fブロックの文字列作成
		/// </summary>
		/// <param name="dspCode"></param>
		/// <param name="tkMeasuringCondition"></param>
		/// <param name="tkDirectionPointList"></param>
		/// <param name="tkMeasureData"></param>
		/// <returns></returns>
		private static string CreateFBlockStringByTkMeasureData(bool dspCode, DbTkMeasuringCondition tkMeasuringCondition, List<DbTkDirectionPoint> tkDirectionPointList, DbTkMeasureData tkMeasureData)
		{
			if (tkMeasuringCondition != null && tkDirectionPointList != null && tkMeasureData != null)
			{
				// The direction number is the point's index in the condition's list, the start
				// point being 0; an unknown DirPntID gives -1.
				int directionNumber = tkDirectionPointList.FindIndex(input => input.DirPntID == tkMeasureData.DirPntID);
				DbTkDirectionPoint tkDirectionPoint = Util.Find(tkDirectionPointList, directionNumber);
				if (tkDirectionPoint != null)
				{
					// 名称
					string pointName = tkDirectionPoint.PointName;
					// F-コード
					string fCode = tkDirectionPoint.FCode;
					// 高低角
					Distance ht = tkMeasureData.Ht;
					// 鉛直角
					Angle va = tkMeasureData.VA;
					// 水平角
					Angle ha = tkMeasureData.HA;
					// 斜距離１
					Distance sd1 = tkMeasureData.SD1;
					// 斜距離２
					Distance sd2 = tkMeasureData.SD2;
					// プリズム定数
					Distance prismConst = tkMeasureData.PrismConst;
					// Setting becomes three 0/1 characters for the HA, VA and SD input-code flags,
					// e.g. the HA and SD flags set give "101"; the round written is 0 when
					// HTsuikai is 0, else the record's TsuikaiNumber.
					string setting = string.Empty;

					// Check points never output a horizontal angle; the vertical angle is kept
					// only in round 1.
					if (tkDirectionPoint.PointType == TkPointType.Check)
					{
						// 影響点の場合は、水平角、鉛直角を出力しない
						// -ただし、1回目の整準観測では鉛直角を出力する
						if (tkMeasureData.TsuikaiNumber == 1)
						{
							ha = Angle.DataEmpty;
						}
						else
						{
							ha = Angle.DataEmpty;
							va = Angle.DataEmpty;
						}
					}

					// 特殊処理
					// 要求測定回数が1回スタート点と影響点以外の2回目以降は、鉛直角を出力しない
					if (tkMeasuringCondition.VTsuikai == 0)
					{
						// With no vertical rounds requested, VA and height stay only on the Face1
						// round-1 line.
						if (tkMeasureData.TsuikaiNumber != 1 || tkMeasureData.Face2)
						{
							va = Angle.DataEmpty;
							ht = Distance.DataEmpty;
						}
					}
					else
					{
						// Rounds beyond VTsuikai lose VA and height, e.g. VTsuikai 2 blanks round
						// 3.
						if (tkMeasuringCondition.VTsuikai < tkMeasureData.TsuikaiNumber)
						{
							// 高低角観測した後の鉛直角を出力しない
							va = Angle.DataEmpty;
							ht = Distance.DataEmpty;
						}
					}

					//測定結果に斜距離が存在しない場合（入力を行っていない）はプリズム定数も出力しない
					if (sd1 == Distance.DataEmpty && sd2 == Distance.DataEmpty)
					{
						// The prism constant is written only when at least one slope distance
						// exists.
						prismConst = Distance.DataEmpty;
					}

					// Setting の説明 (X:入力,-:非入力 で表す)
					// i0: 入力方法[水平角] X=1 -=0
					// i1: 入力方法[鉛直角] X=1 -=0
					// i2: 入力方法[斜距離] X=1 -=0

					// HA入力方法
					setting += (tkMeasureData.InputCode & TkInputCode.HA) == TkInputCode.HA ? "1" : "0";
					// VA入力方法
					setting += (tkMeasureData.InputCode & TkInputCode.VA) == TkInputCode.VA ? "1" : "0";
					// 斜距離入力方法
					setting += (tkMeasureData.InputCode & TkInputCode.SD) == TkInputCode.SD ? "1" : "0";

					// 整準回数(整準観測なしの場合は0を設定)
					// 0: 整準観測なし
					// 1-9: 整準観測実施 n回目
					int hTsuikaiNumber = tkMeasuringCondition.HTsuikai == 0 ? 0 : tkMeasureData.TsuikaiNumber;

					// Fブロック文字列作成
					return APARawState.CreateFBlockString(dspCode, tkMeasureData.Face2
						, hTsuikaiNumber
						, directionNumber
						, pointName, fCode
						, ht, va, ha
						, sd1, sd2, prismConst
						, setting
						);
				}
			}
			// Empty when an argument is null or the direction point is not found; callers still
			// add it as a line.
			return string.Empty;
		}

		/// <summary>
		/// Fブロック(観測通常)
		/// </summary>
		/// <param name="dspCode"></param>
		/// <param name="tkMeasuringCondition">トラ方向測定条件</param>
		/// <param name="tkDirectionPointList">トラ方向観測点</param>
		/// <param name="tkSurveyMeasureDataList">トラ方向測定データリスト</param>
		/// <param name="stringList"></param>
		private static void AddList_BlockFNormal(bool dspCode, DbTkMeasuringCondition tkMeasuringCondition, List<DbTkDirectionPoint> tkDirectionPointList, List<DbTkMeasureData> tkSurveyMeasureDataList, ref List<string> stringList)
		{
			// Records arrive sorted by date; retry records are kept only for this condition's
			// survey type.
			foreach (DbTkMeasureData measureData in tkSurveyMeasureDataList)
			{
				if (!measureData.RetryData || measureData.SurveyType == tkMeasuringCondition.SurveyType)
				{
					// トラバース整準0回の場合は、Face2は除外
					if (tkMeasuringCondition.HTsuikai != 0 || !measureData.Face2)
					{
						// 測定結果出力
						stringList.Add(CreateFBlockStringByTkMeasureData(dspCode, tkMeasuringCondition, tkDirectionPointList, measureData));
					}
				}
			}
		}

		/// <summary>
		/// Fブロック(観測再測定)
		/// </summary>
		/// <param name="dspCode"></param>
		/// <param name="tkMeasuringCondition"></param>
		/// <param name="tkSurveyMeasureDataList"></param>
		/// <param name="tkDirectionPointList"></param>
		/// <param name="tkCheckPointList"></param>
		/// <param name="stringList"></param>
		private static void AddList_BlockFRetry(bool dspCode, DbTkMeasuringCondition tkMeasuringCondition, List<DbTkMeasureData> tkSurveyMeasureDataList, List<DbTkDirectionPoint> tkDirectionPointList, List<DbTkMeasureData> tkCheckPointList, ref List<string> stringList)
		{
			// The count just after the re-observation E heading; if no F line follows, that
			// heading is removed at the end.
			int beginLine = stringList.Count;
			int maxRetryCount = 0;
			List<DbTkDirectionPoint> checkPointList =
				tkDirectionPointList.FindAll(input => input.PointType == TkPointType.Check);
			// Check points are counted so that group sizes for rounds above 1 can exclude them.
			int checkPointCount = checkPointList != null ? checkPointList.Count : 0;

			List<DbTkMeasureData> retryMeasureDataList = new List<DbTkMeasureData>();
			List<DbTkMeasureData> retryErrorDataList = new List<DbTkMeasureData>();
			// Starts as a blank record, so the first record is compared against default field
			// values.
			DbTkMeasureData prevMeasureData = new DbTkMeasureData();
			foreach (DbTkMeasureData measureData in tkSurveyMeasureDataList)
			{
				// Expected group size: direction points (minus check points after round 1),
				// doubled for two faces when HTsuikai is nonzero; e.g. 4 points with 1 check point
				// and HTsuikai 2 give 8 for round 1 and 6 for round 2.
				if (measureData.TsuikaiNumber > 1)
				{
					maxRetryCount =
						tkMeasuringCondition.HTsuikai == 0 ? tkDirectionPointList.Count - checkPointCount : (tkDirectionPointList.Count - checkPointCount) * 2;
				}
				else
				{
					maxRetryCount =
						tkMeasuringCondition.HTsuikai == 0 ? tkDirectionPointList.Count : tkDirectionPointList.Count * 2;
				}

				// A round-1 record repeating the previous record's point, face and round is
				// written at once if no group is pending; otherwise it is held and written after
				// the group.
				if (measureData.TsuikaiNumber == 1 &&
					measureData.DirPntID == prevMeasureData.DirPntID &&
					measureData.Face2 == prevMeasureData.Face2 &&
					measureData.TsuikaiNumber == prevMeasureData.TsuikaiNumber)
				{
					if (retryMeasureDataList.Count == 0)
					{
						// Fブロック追加
						stringList.Add(CreateFBlockStringByTkMeasureData(dspCode, tkMeasuringCondition, tkDirectionPointList, measureData));
					}
					else
					{
						retryErrorDataList.Add(measureData);
					}
					// continue skips updating prevMeasureData, so a third identical record in a
					// row still matches the same previous record.
					continue;
				}

				// 再測定データだけ抜き出します
				if (measureData.RetryData && measureData.SurveyType == tkMeasuringCondition.SurveyType)
				{
					// Retry records are gathered until the group reaches maxRetryCount; a group
					// that never fills is not written.
					retryMeasureDataList.Add(measureData);
					if (retryMeasureDataList.Count == maxRetryCount)
					{
						if (checkPointCount > 0)
						{
							// オリジナル観測データを作る
							foreach (DbTkMeasureData checkPointData in tkCheckPointList)
							{
								
								// Only placeholders of the same round, between 2 and HTsuikai, are
								// added to the group being flushed.
								if (checkPointData.TsuikaiNumber <= tkMeasuringCondition.HTsuikai
									&& checkPointData.TsuikaiNumber > 1 &&
									measureData.TsuikaiNumber == checkPointData.TsuikaiNumber)
								{
									// 整準回数情報を作る
									DbTkMeasureData checkPointMeasureData = new DbTkMeasureData();

									// The rebuilt placeholder is marked as retry data and carries
									// no angles or distances.
									checkPointMeasureData.DirPntID = checkPointData.DirPntID;
									checkPointMeasureData.TsuikaiNumber = checkPointData.TsuikaiNumber;
									checkPointMeasureData.Face2 = checkPointData.Face2;
									checkPointMeasureData.PrismConst = checkPointData.PrismConst;
									checkPointMeasureData.RetryData = true;
									checkPointMeasureData.SurveyType = checkPointData.SurveyType;
									retryMeasureDataList.Add(checkPointMeasureData);
								}
							}
						}
						// The group is ordered like the observed lines, then written followed by
						// the held duplicate records; both lists are cleared for the next group.
						retryMeasureDataList.Sort(CompareByTsuikai);
						// Fブロック追加(正常データ)
						AddList_BlockF(dspCode, tkMeasuringCondition, tkDirectionPointList, retryMeasureDataList, ref stringList);
						retryMeasureDataList.Clear();
						// Fブロック追加(エラーデータ)
						AddList_BlockF(dspCode, tkMeasuringCondition, tkDirectionPointList, retryErrorDataList, ref stringList);
						retryErrorDataList.Clear();
					}
				}
				prevMeasureData = measureData;
			}
			// If no F line was added, the E heading just before beginLine is removed.
			if (beginLine > 0 && beginLine == stringList.Count)
			{
				stringList.RemoveAt(beginLine - 1);
			}
		}

		/// <summary>
		/// Zブロック(測定データ終了)
		/// </summary>
		/// <param name="stringList"></param>
		/// <returns></returns>
		private static bool AddList_BlockZ(ref List<string> stringList)
		{
			if (stringList != null)
			{
				// The Z block closes the data; its text comes from APARawState.
				stringList.Add(APARawState.CreateZBlockString());
				return true;
			}
			return false;
		}
	}
}
