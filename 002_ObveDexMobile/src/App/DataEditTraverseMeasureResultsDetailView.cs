/*
 * Recomputes and shows the traverse results of one instrument station. The constructor loads all
 * stations. GetData picks one by index, shows its instrument name in the header row and calls
 * GetResultsData. That method clears the shared TraverseData, collects the measuring conditions
 * for each survey type, groups the station's raw records into points by point name and runs the
 * traverse calculation. The first result entry is then written as summary rows followed by
 * per-point rows, and Count marks where the summary ends. CurrentStation keeps the station last
 * shown.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
	public class DataEditTraverseMeasureResultsDetailView : BaseDetailView
	{
		public DataEditTraverseMeasureResultsDetailView(DataCenter dataCenter, TraverseData traverseData) : base(dataCenter, traverseData)
		{
			ViewTitle = Properties.Resources.DataEditSubMenu_Tsuikai;
			this.ViewListTop = new List<BaseViewObject>();
			ViewStationName = new ViewDetail();
			ViewStationName.TextMain = Properties.Resources.CommonCaption_Instrument;
			this.ViewListTop.Add(ViewStationName);
			// The station list is captured only here, so stations added later are not seen by this
			// view.
			this.StationList = TraverseStationTool.GetTraverseStationList(traverseData.DataCenter);
		}
		#region プロパティ

		private List<TsuikaiStation> StationList { get; set; }

		public TsuikaiStation CurrentStation
		{
			get;
			private set;
		}
		/// <summary>
		/// Number of rows in viewList after the summary rows and before the per-point rows, which
		/// makes it the index of the first point row.
		/// </summary>
		public int Count
		{
			get;
			private set;
		}
		public ViewDetail ViewStationName
		{
			get;
			private set;
		}
		#endregion

		#region メソッド

		/// <summary>
		/// Returns true whenever a station exists at index, even when the calculation fails and no
		/// rows are added.
		/// </summary>
		protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
		{
			var traverseData = data as TraverseData;

			if (traverseData != null)
			{
				var tsuikaiStation = StationList.Find(index);
				if (tsuikaiStation != null)
				{
					if (viewList != null)
					{
						// **********************************************************************
						// 計算結果と点名リストを取得
						// **********************************************************************
						CurrentStation = tsuikaiStation;
						ViewStationName.TextData = tsuikaiStation.InstrumentName;

						// 結果の計算
						if (GetResultsData(traverseData.DataCenter, tsuikaiStation, ref traverseData))
						{
							// Only the first result entry is shown.
							var traverseResultData = traverseData.SvyData.ResultDataList.Find(0);
							if (traverseResultData != null)
							{
								SurveyTraverseResultView.AddList(traverseData.SvyData.PointDataList, traverseResultData, ref viewList);
								Count = viewList.Count;
								SurveyTraverseResultView.AddListPointData(traverseData.SvyData.PointDataList, traverseResultData, ref viewList);
							}
						}
					}

					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Changes the passed TraverseData in place. It is cleared first, even when false is later
		/// returned because no conditions or records were found.
		/// </summary>
		private static bool GetResultsData(DataCenter dataCenter, TsuikaiStation station, ref TraverseData traverseData)
		{
			traverseData.Clear();

			var traverseConformPrmList = GetTraverseConformPrmList(dataCenter, station);
			if (traverseConformPrmList != null)
			{
				traverseData.TraverseConformPrmList = traverseConformPrmList;
				var tsuikaiTSRawDataList = TsuikaiDataControl.GetTsuikaiPointList(dataCenter, station);
				if (tsuikaiTSRawDataList != null)
				{
					var pointDataList = new List<TraversePointData>();
					int pointIndex = 0;
					SetupSvyDatafromDB(tsuikaiTSRawDataList, traverseData.TraverseConformPrmList, ref pointIndex, ref pointDataList);
					traverseData.SvyData.PointDataList = pointDataList;
					// PointIndex receives the index computed for the last raw record, not the
					// number of points.
					traverseData.SvyData.PointIndex = pointIndex;
					// Initialization runs before CalTuiKakusa, which works on the point list and
					// index set just above.
					TraverseDataTool.InitializeCalc(ref traverseData);
					// 計算
					TraverseDataTool.CalTuiKakusa(ref traverseData);
					return true;
				}
			}
			return false;
		}

		private static List<TraverseConformPrm> GetTraverseConformPrmList(DataCenter dataCenter, TsuikaiStation station)
		{
			List<TraverseConformPrm> result = null;
			// Casts 0, 1 and 2 to TkSurveyType and keeps a condition for each type the station
			// has. Returns null when none is found.
			for (int i = 0; i <= 2; i++)
			{
				// 観測画面から測定条件を抽出
				var tsuikaiMeasuringCondition = TsuikaiDataControl.GetMeasuringCondition(dataCenter, station, (TkSurveyType)i);

				if (tsuikaiMeasuringCondition != null)
				{
					// 測定条件に変換
					var traverseConformPrm = TsuikaiDataControl.CreateTraverseMeasuringCondition(tsuikaiMeasuringCondition);
					// 結果格納
					if (result == null)
					{
						result = new List<TraverseConformPrm>();
					}
					result.Add(traverseConformPrm);
				}
			}
			return result;
		}

		/// <summary>
		/// Builds points in the order point names are first seen. Names A, B, A give point indexes
		/// 0, 1, 0, so a repeated name adds its record to the existing point.
		/// </summary>
		private static void SetupSvyDatafromDB(List<TsuikaiTSRawData> traverseMeasureList, List<TraverseConformPrm> traverseConformPrmList, ref int pointIndex, ref List<TraversePointData> pointDataList)
		{
			foreach (var raw in traverseMeasureList)
			{
				// 対回の点名順を求める
				if (pointDataList.Count == 0)
				{
					pointIndex = 0;
				}
				else
				{
					var index = pointDataList.FindIndex(input =>
					{
						return input.PointName == raw.PointName;
					});
					pointIndex = (index == -1) ? pointDataList.Count : index;
				}
				// 観測種類に対応する測定条件を取得
				var trv = traverseConformPrmList.Find((input) =>
				{
					return input.TkSurveyType == raw.SurveyType;
				});
				// The measuring condition whose TkSurveyType matches the record supplies
				// TraverseNumH, which is passed along with the HaVaSd record kind.
				TraverseDataTool.SetRawData(raw, trv.TraverseNumH, TraversePointData.Record_Kind.HaVaSd, pointIndex, ref pointDataList);
			}
		}

		public override List<SelectItemData> PopupMenu
		{
			get
			{
				var items = new List<SelectItemData>();

				SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref items);

				return items;
			}
		}

		public enum PopupMenuItem
		{
			Detail,
			/// <summary>
			/// DetailResults shares Detail's value, so both names select the same menu entry.
			/// </summary>
			DetailResults = Detail,
		}

		#endregion
	}
}
