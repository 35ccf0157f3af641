/*
 * Shows the observations behind one traverse point, paired by round and face.
 * GetTraverseMeasureData loads the raw records of a station. GetData then takes the point at index
 * from the TraverseData's point list and writes its point header through SurveyTraverseResultView.
 * For every point item, it looks up the face-one and face-two raw records by their ids. Each
 * record found becomes a titled block of horizontal angle and timestamp, and vertical angle and
 * slope distances are added only for the first round. GetTraverseMeasureData must run before
 * GetData, or no observation blocks are produced.
 */
using ObveDex.Mobile.Common;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
	public class DataEditTraverseMeasurePointDetailView : BaseDetailView
	{
		public DataEditTraverseMeasurePointDetailView(DataCenter dataCenter, TraverseData traverseData) : base(dataCenter, traverseData)
		{
			ViewTitle = Properties.Resources.DataEditSubMenu_Tsuikai;
		}

		#region プロパティ

		private List<TsuikaiTSRawData> TraverseMeasureList { get; set; }

		#endregion

		#region メソッド

		public void GetTraverseMeasureData(int stationID)
		{
			// 測定データの読込み
			TsuikaiStation tsuikaiStation = TraverseStationTool.GetTraverseStation(DataCenter, stationID);
			TraverseMeasureList = TsuikaiDataControl.GetTsuikaiPointList(this.DataCenter, tsuikaiStation);
		}

		/// <summary>
		/// Returns true when a point exists at index, whether or not any raw record matches its
		/// items.
		/// </summary>
		protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
		{
			var traverseData = data as TraverseData;

			if (traverseData != null)
			{
				// 一覧リストを出力
				var traversePointData = traverseData.SvyData.PointDataList.Find(index);
				if (traversePointData != null)
				{
					if (viewList != null)
					{
						// **********************************************************************
						// 測定データを取得
						// **********************************************************************
						SetViewMeasureList(traversePointData, TraverseMeasureList, ref viewList);
					}

					return true;
				}
			}

			return false;
		}

		private static bool SetViewMeasureList(TraversePointData traversePointData, List<TsuikaiTSRawData> tsuikaiTSRawDatas, ref List<BaseViewObject> viewList)
		{
			if (viewList != null)
			{
				// 対回ごとの観測データ列を作成
				viewList.Clear();

				// 地点名
				SurveyTraverseResultView.AddListPointDataDetail(traversePointData, ref viewList);

				// 観測データ
				var anglePrmIO = new AnglePrmIO();
				// Angle settings are read on every call, so the vertical angle is shown with the
				// current V0 direction.
				anglePrmIO.Read();
				for (int i = 0; i < traversePointData.PointItemList.Count; i++)
				{
					// レコード単位のデータ作成
					var traversePointItemData = traversePointData.PointItemList.Find(i);
					// Items are handled in list order, so i is also the zero-based round number
					// shown in the block titles.
					SetViewMeasureListMain(i, traversePointItemData, tsuikaiTSRawDatas, anglePrmIO.V0Direction, ref viewList);
				}
			}
			return true;
		}

		private static void SetViewMeasureListMain(int i, TraversePointItemData traversePointItemData, List<TsuikaiTSRawData> tsuikaiTSRawDatas, AngleV0Direction angleV0Direction, ref List<BaseViewObject> viewList)
		{
			// Nothing is added when the item or the raw record list is null. RawDataIdR supplies
			// the face-one block and RawDataIdL the face-two block.
			if (traversePointItemData != null && tsuikaiTSRawDatas != null)
			{
				// 正
				var rawData = Find(tsuikaiTSRawDatas, traversePointItemData.RawDataIdR);
				SetViewMeasureListCore(i, true, rawData, angleV0Direction, ref viewList);
				// 反
				rawData = Find(tsuikaiTSRawDatas, traversePointItemData.RawDataIdL);
				SetViewMeasureListCore(i, false, rawData, angleV0Direction, ref viewList);
			}
		}

		/// <summary>
		/// Returns the first record whose MsrPntID equals id, or null when none matches; a null
		/// record makes SetViewMeasureListCore add nothing.
		/// </summary>
		private static TsuikaiTSRawData Find(List<TsuikaiTSRawData> tsuikaiTSRawDatas, int id)
		{
			return tsuikaiTSRawDatas.Find((input) =>
			{
				return input.MsrPntID == id;
			});
		}

		private static void SetViewMeasureListCore(int i, bool isFace1, TsuikaiTSRawData traverseMeasure, AngleV0Direction angleV0Direction, ref List<BaseViewObject> viewList)
		{
			if (traverseMeasure != null)
			{
				string faceName = isFace1 ? Properties.Resources.SurveyTraverseTitle_Face1 : Properties.Resources.SurveyTraverseTitle_Face2;
				// Title example: for i = 1 and face two, it reads "2", then the traverse suffix,
				// then " : ", then the face-two text.
				ListTool.AddHelpMessage(string.Format("{0}{1} : {2}", (i + 1), Properties.Resources.SurveyTraverseDetail_Traverse, faceName), ref viewList);

				ListTool.AddList(Properties.Resources.CommonAngle_HA, AppResources.ToString(traverseMeasure.HorizontalAngle), ref viewList);
				// Vertical angle and slope distances appear only in the first round's blocks;
				// later rounds show just horizontal angle and timestamp.
				if (i == 0)
				{
					ListTool.AddList(Properties.Resources.CommonAngle_VA, AppResources.ToString(traverseMeasure.VerticalAngle, angleV0Direction), ref viewList);
					if (traverseMeasure.SlopeDistance != null)
					{
						// Each slope distance row is skipped when its value is null. The captions
						// gain "1" or "2" to tell the two distances apart.
						ListTool.AddList(Properties.Resources.CommonDistance_SD + "1", AppResources.ToString(traverseMeasure.SlopeDistance), ref viewList);
					}
					if (traverseMeasure.SlopeDistance2 != null)
					{
						ListTool.AddList(Properties.Resources.CommonDistance_SD + "2", AppResources.ToString(traverseMeasure.SlopeDistance2), ref viewList);
					}
				}

				// タイムスタンプ(M.34)
				string timestamp = string.Format("{0} {1}", AppResources.ToStringDate(traverseMeasure.TimeStamp), AppResources.ToStringTime(traverseMeasure.TimeStamp));
				ListTool.AddList(Properties.Resources.DataEditFormCtrl_TimeStamp, timestamp, ref viewList);

			}
		}
		#endregion
	}
}
