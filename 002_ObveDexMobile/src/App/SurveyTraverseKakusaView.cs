/*
 * Lists the difference values of the current traverse point, each as "value/limit", and lets the
 * user delete that point. OnInitialzeView finds the point through TraverseDataTool, keeps its name
 * for the delete prompt and writes the chosen index back to SvyData.PointIndex. Delete reads that
 * index, so it depends on OnInitialzeView having run first. AddList picks the R or L values by
 * face and adds the extra rows only when the face is not Face1. Each row is colored light blue
 * when within the limit and light pink when over it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Drawing;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// トラバース測量 較差表示。
	/// </summary>
	public class SurveyTraverseKakusaView : BaseView
	{
		public SurveyTraverseKakusaView(TraverseData traverseData)
		{
			TraverseData = traverseData;
			// TraverseData is assigned first, before Initalize runs.
			Initalize();
		}

		private void Initalize()
		{
			ViewList = new List<BaseViewObject>();

			LayoutType = LayoutType.Setting;
			ViewTitle = Resources.SurveyTraverseTitle_ResultsDiff;
		}

		/// <summary>
		/// トラバースデータを取得または設定する
		/// </summary>
		private TraverseData TraverseData { get; set; } = null;

		/// <summary>
		/// Set only when OnInitialzeView finds a point, and shown in the delete confirmation. It
		/// stays empty otherwise.
		/// </summary>
		private string PointName { get; set; } = string.Empty;

		/// <summary>
		/// init view.
		/// </summary>
		public override void OnInitialzeView()
		{
			var traverseData = TraverseData;

			if (traverseData == null) return;
			if (traverseData.SvyData == null) return;

			List<BaseViewObject> list = ViewList;
			list.Clear();

			// The index found here is written back to SvyData.PointIndex below, and only when a
			// point exists at that index.
			int pointIndex = TraverseDataTool.GetSvyPointIndex(traverseData);
			TraversePointData pnt = Util.Find(traverseData.SvyData.PointDataList, pointIndex);
			if (pnt != null)
			{
				PointName = pnt.PointName;
				// JosusaOver60 decides whether the vertical-angle row gets an over-limit color.
				AddList(pnt, traverseData.FaceDirection, traverseData.CurrentTraverseConformPrm.JosusaOver60, ref list);
				// Delete later removes the point at this stored index.
				traverseData.SvyData.PointIndex = pointIndex;
			}
		}

		/// <summary>
		/// 水平較差、高度定数較差、鉛直角較差、高度角較差を追加するメソッド
		/// </summary>
		/// <param name="pntData">トラバースポイントデータ</param>
		/// <param name="faceMode">フェースの状態(正対、反対)</param>
		/// <param name="josusaOver60">60秒基準の高度角制限を行うか</param>
		/// <param name="viewList">表示リスト</param>
		private static void AddList(TraversePointData pntData, TraverseData.FaceDirectionType faceMode, bool josusaOver60, ref List<BaseViewObject> viewList)
		{
			if (pntData == null) return;
			if (viewList == null) return;

			// On Face1 the R-side in-set difference is shown; on any other face the L-side is
			// shown.
			int? kakusaHead = null;
			bool overKakusaHead = false;
			if (faceMode == TraverseData.FaceDirectionType.Face1)
			{
				kakusaHead = pntData.SetnaiKakusaR;
				overKakusaHead = pntData.OverSetnaiKakusaR;
			}
			else
			{
				kakusaHead = pntData.SetnaiKakusaL;
				overKakusaHead = pntData.OverSetnaiKakusaL;
			}

			// 次点名
			ListTool.AddList(Resources.CommonDetail_PointName, pntData.PointName, ref viewList);

			// An empty row separates the point name from the header row added next.
			ListTool.AddList(string.Empty, string.Empty, ref viewList);
			ListTool.AddList(@"設定項目", @"較差/許容範囲", ref viewList);
			// The last row in the list, the header just added, is made small and gray.
			var lastView = viewList[viewList.Count - 1];
			lastView.ViewControlSize = ViewControlSize.Small;
			lastView.BackColor = Color.LightGray;

			// 水平較差
			string kakusaHeadStr = CnvDistanceItem(kakusaHead, pntData.LimitSetnaiKakusa);
			ListTool.AddList(Resources.SurveyTraverseDetail_SetnaiKakusa, kakusaHeadStr, ref viewList);
			ListTool.SetBackColorLastData(GetItemColor(overKakusaHead), ref viewList);

			// The altitude-constant and vertical-angle rows appear only on faces other than Face1.
			if (faceMode != TraverseData.FaceDirectionType.Face1)
			{
				// 高度定数較差
				string kakusaHeadStrK = CnvDistanceItem(pntData.SetkanKakusa, pntData.LimitSetkanKakusa);
				ListTool.AddList(Resources.SurveyTraverseDetail_SetkanKakusa, kakusaHeadStrK, ref viewList);
				ListTool.SetBackColorLastData(GetItemColor(pntData.OverSetkanKakusa), ref viewList);

				// 高度角較差
				var kakusaHeadJ = pntData.KoudoJosu;
				if (kakusaHeadJ != null)
				{
					// The sign is dropped before display, so -7 is shown as "7″".
					kakusaHeadJ = Math.Abs((int)kakusaHeadJ);
				}
				string kakusaHeadStrJ = CnvAnglItem(kakusaHeadJ, pntData.LimitKoudoJosu);
				ListTool.AddList(Resources.SurveyTraverseDetail_KoudoJosu, kakusaHeadStrJ, ref viewList);
				// Without this flag the row keeps its default color even when OverKoudoJosu is
				// set.
				if (josusaOver60)
				{
					ListTool.SetBackColorLastData(GetItemColor(pntData.OverKoudoJosu), ref viewList);
				}
			}

		}

		/// <summary>
		/// 削除を実行します。
		/// </summary>
		public async Task<bool> Delete()
		{
			// Nothing is changed unless the user confirms.
			bool answer = await MesBox.ShowQuestionAsync(string.Format(Resources.CommonMessage_DeleteConfirm, Resources.CommonDetail_PointName, this.PointName));
			if (answer)
			{
				var traverseData = this.TraverseData;

				// This is the index that OnInitialzeView stored.
				int pointIndex = traverseData.SvyData.PointIndex;
				var pointDataList = traverseData.SvyData.PointDataList;
				var pointBackList = traverseData.SvyData.PointBackList;
				// The index and list are passed by ref and may be replaced, so they are written
				// back below.
				TraverseDataTool.DelCurrentData(traverseData.DataCenter, traverseData.TraverseTSRawData, traverseData.MsrMode, traverseData.CurrentTkSurveyType, ref pointIndex, ref pointDataList, pointBackList);
				traverseData.SvyData.PointIndex = pointIndex;
				traverseData.SvyData.PointDataList = pointDataList;

				return true;
			}

			// Returned when the user declines; no data is touched.
			return false;
		}

		/// <summary>
		/// 距離較差の文字列に変換します。
		/// </summary>
		public static string CnvDistanceItem(int? kakusa, int? limit)
		{
			return CnvDstnString(kakusa) + "/" + CnvDstnString(limit);
		}

		private static string CnvDstnString(int? obsData)
		{
			// A missing value is shown as "--".
			if (obsData == null) return "--";
			// Values are stored multiplied by 1000; 2500 becomes 2.5 here. From 10000 upward,
			// "***" is shown instead.
			if (obsData < 10000)
			{
				// 1000倍して入るのを戻す
				var dstnData = (Distance)(obsData.Value / 1000.0);
				// If the distance measurement rounding is 0.0001, a rounding of 0.1 is passed to
				// the formatter; otherwise 1 is passed.
				double round = ConstantData.DistanceMeasureRound == 0.0001 ? 0.1 : 1;
				return AppResources.ToString_PrismConst(dstnData, round);
			}

			return "***";
		}

		/// <summary>
		/// 角度較差の文字列に変換します
		/// </summary>
		public static string CnvAnglItem(int? kakusa, int? limit)
		{
			return CnvAnglString(kakusa) + "/" + CnvAnglString(limit);
		}

		private static string CnvAnglString(int? obsData)
		{
			string letter = "″";
			if (obsData == null) return "--";
			// Values are whole seconds: 12 becomes "12″", null becomes "--" and 1000 or more
			// becomes "***".
			if (obsData < 1000) return obsData.ToString() + letter;
			return "***";
		}

		/// <summary>
		/// 較差が設定値を超過している場合の背景色を設定します
		/// </summary>
		/// <param name="over">較差が設定値を超過しているか</param>
		/// <returns>背景色</returns>
		public static Color GetItemColor(bool over)
		{
			if (!over) return Color.LightBlue;
			return Color.LightPink;
		}
	}
}
