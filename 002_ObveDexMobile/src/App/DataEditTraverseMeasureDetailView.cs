/*
 * Formats a single stored traverse observation for a detail screen. TraverseResources turns survey
 * type, round number and face into display text, and the face text gains a re-measure suffix for
 * retried records. DataEditTraverseMeasureDetailView keeps the raw records of one station, which
 * GetTraverseMeasureData loads. GetData then picks one record by index and rebuilds the list as a
 * measure section (point, target height, survey type, round, face) followed by a survey data
 * section (angles, distances, timestamp). GetTraverseMeasureData has to run before GetData,
 * because GetData reads the list that it fills.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
	internal class TraverseResources
	{
		public static string ToStringTkSurveyType(TkSurveyType surveyType)
		{
			return SurveyTraverseConformPrmView.View_TkSurveyType.ToString(surveyType);
		}
		/// <summary>
		/// Produces the round number followed directly by the traverse suffix resource, with no
		/// separator; for example 2 becomes "2" plus that suffix text.
		/// </summary>
		public static string ToStringTraverseNumver(int traverseNumver)
		{
			return string.Format("{0}{1}", traverseNumver.ToString(), Properties.Resources.SurveyTraverseDetail_Traverse);
		}
        public static string ToStringFaseDirection(bool face)
        {
            return face ? Properties.Resources.SurveyTraverseTitle_Face1 : Properties.Resources.SurveyTraverseTitle_Face2;
        }
        /// <summary>
        /// A retried record gets the re-measure resource appended in parentheses after the face
        /// text, such as the face-one text followed by "(re-measure text)". A first attempt returns
        /// the plain face text.
        /// </summary>
        public static string ToStringFaseDirection(TsuikaiTSRawData traverseMeasure)
		{
            var ret = ToStringFaseDirection(traverseMeasure.Face1);
            if (traverseMeasure.RetryData)
            {
                ret = string.Format("{0}({1})", ret, Properties.Resources.CommonTitle_ReMeasure);
            }
            return ret;
		}
    }

	public class DataEditTraverseMeasureDetailView : BaseDetailView
	{
		public DataEditTraverseMeasureDetailView(DataCenter dataCenter, TraverseData traverseData) : base(dataCenter, traverseData)
		{
			ViewTitle = Properties.Resources.DataEditSubMenu_Tsuikai;
		}

		#region プロパティ

		/// <summary>
		/// Raw records of the station chosen in GetTraverseMeasureData. GetData indexes into this
		/// list, so it stays null until that method has run.
		/// </summary>
		private List<TsuikaiTSRawData> TraverseMeasureList { get; set; }

		#endregion

		#region メソッド

		public void GetTraverseMeasureData(int stationID)
		{
			// 実測一覧の読込み
			TsuikaiStation tsuikaiStation = TraverseStationTool.GetTraverseStation(DataCenter, stationID);
			TraverseMeasureList = TsuikaiDataControl.GetTsuikaiPointList(DataCenter, tsuikaiStation);
		}

		/// <summary>
		/// Returns true only when data is a TraverseData and Find yields a record for index. A null
		/// viewList still returns true, so a caller can test for a record without building rows.
		/// </summary>
		protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
		{
			var traverseData = data as TraverseData;

			if (traverseData != null)
			{
				var traverseMeasure = TraverseMeasureList.Find(index);
				if (traverseMeasure != null)
				{
					if (viewList != null)
					{
						SetViewMeasureList(traverseMeasure, ref viewList);
					}

					return true;
				}
			}

			return false;
		}

		#endregion

		/// <summary>
		/// Clears viewList before refilling it, so rows from a previously shown record never
		/// remain.
		/// </summary>
		private static bool SetViewMeasureList(TsuikaiTSRawData traverseMeasure, ref List<BaseViewObject> viewList)
		{
			if (viewList != null)
			{
				//パーティ情報リストを作成
				viewList.Clear();
				// 点名
				ListTool.AddHelpMessage(Properties.Resources.CommonTitle_Measure, ref viewList);
				ListTool.AddList(Properties.Resources.CommonCaption_Instrument, traverseMeasure.PointName, ref viewList);
                ListTool.AddList(Properties.Resources.TargetSet_HT, traverseMeasure.TargetHeight, ref viewList);
                // TK観測の種類
                ListTool.AddList(Properties.Resources.SurveyTraverseDetail_TkSurveyType, TraverseResources.ToStringTkSurveyType(traverseMeasure.SurveyType), ref viewList);
				// 対回，正／反
				ListTool.AddList("対回数", TraverseResources.ToStringTraverseNumver(traverseMeasure.TsuikaiNumber), ref viewList);
                ListTool.AddList("正／反", TraverseResources.ToStringFaseDirection(traverseMeasure), ref viewList);
				ListTool.AddHelpMessage(Properties.Resources.DataExchangeType_SurveyData, ref viewList);
				//　水平角
				ListTool.AddList(Properties.Resources.CommonAngle_HA, AppResources.ToString(traverseMeasure.HorizontalAngle), ref viewList);

				// 鉛直角
				ListTool.AddList(Properties.Resources.CommonAngle_VA, AppResources.ToString(traverseMeasure.VerticalAngle), ref viewList);
				// 斜距
				ListTool.AddList(Properties.Resources.CommonDistance_SD, AppResources.ToString(traverseMeasure.SlopeDistance), ref viewList);
				// 斜距
				if (traverseMeasure.SlopeDistance2 != null)
				{
					// The second slope distance row appears only when the record carries one, and
					// it uses the same caption as the first.
					ListTool.AddList(Properties.Resources.CommonDistance_SD, AppResources.ToString(traverseMeasure.SlopeDistance2), ref viewList);
				}

				// タイムスタンプ(M.34)
				string timestamp = string.Format("{0} {1}", AppResources.ToStringDate(traverseMeasure.TimeStamp), AppResources.ToStringTime(traverseMeasure.TimeStamp));
				// The date and time of the same TimeStamp are joined with a space into a single
				// row.
				ListTool.AddList(Properties.Resources.DataEditFormCtrl_TimeStamp, timestamp, ref viewList);
			}
			return true;

		}
	}
}
