/*
 * Total-station stakeout measurement for an X-section road. The constructor takes the target from
 * XSecRoadData, puts its point name in the title message and keeps its coordinate as the stakeout
 * target. DoWork converts the latest TS reading into a coordinate and computes its relation to the
 * current section. It then records the point and a log entry and clears the reading, returning
 * true only when all of this happens.
 */
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// X断道路の杭打測定(TS)を表すクラスです。
	/// </summary>
	public class SurveyXSectionRoadStakeoutMeasureTSView : BaseStakeoutMeasureTSView
	{
		#region "列挙子"
		/// <summary>
		/// メニュー項目を表します。
		/// </summary>
		public enum OptionMenuItem
		{
			/// <summary>
			/// 測定局設定
			/// </summary>
			Station,
			/// <summary>
			/// 次の杭へ
			/// </summary>
			Next
		}

		#endregion

		#region"コンストラクタ"
		/// <summary>
		/// 初期化処理を行います。
		/// </summary>
		public SurveyXSectionRoadStakeoutMeasureTSView(DataCenter dataCenter, ObveDex.Mobile.Communications.TSControl tsControl, TargetSetData targetSet, XSecRoadData xSecRoadData)
			: base(dataCenter, tsControl, targetSet)
		{
			this.Data = xSecRoadData;

			// Without data or a stored stakeout coordinate, no target is set and the title message
			// is left unchanged.
			if (xSecRoadData != null)
			{
				if (xSecRoadData.StakeoutCoordinate != null)
				{
					SurveyCoordinate stakeout = xSecRoadData.StakeoutCoordinate;
					this.CoordStakeout = stakeout;
					TitleMessage.TextMain = BaseMeasure.MeasureMessage(stakeout.PointName);
					this.TargetCoodForDebug = stakeout.Coordinate;
				}
			}
		}

		#endregion

		#region プロパティ

		/// <summary>
		///  Xsec道路データを取得、設定します。
		/// </summary>
		private XSecRoadData Data
		{
			get;
			set;
		}

		#endregion

		#region publicメソッド

		/// <summary>
		/// 処理を行います。
		/// </summary>
		/// <returns>true:正常　false:異常</returns>
		public bool DoWork()
		{

			if (Data == null)
			{
				return false;
			}
			// X断の取得
			XSection xSection = Data.GetXSection();
			//杭打の座標
			DataCenter dataCenter = this.DataCenter;
			// Without a TS reading nothing is recorded and false is returned.
			if (this.TSRawData != null && dataCenter != null)
			{
				Coordinate coorinate = dataCenter.GetTargetCoordinate(this.TSRawData, false);
				XSecRoadViewData viewData = new XSecRoadViewData();
				// If Calc fails nothing is recorded. On success sectionIndex starts at 0,
				// RecordXSection sets it by ref, and it is then passed to RecordXSectionLog.
				if (viewData.Calc(this.DataCenter, xSection, coorinate))
				{
					// 記録データ格納用
					int sectionIndex = 0;

					//mainの処理
					FromXSectionResult fromXSectionResult = viewData.CalcResult;

					//点名
					this.PointName.Item = SurveyXSectionRoadMeasureView.GetPointName(Data);

					//X断面情報の記録
					SurveyXSectionRoadMeasureView.RecordXSection(dataCenter, xSection, fromXSectionResult, this.Station, this.TSRawData, this.PointName.Item, ref sectionIndex);

					//X断面情報の記録（ログファイル）
					SurveyXSectionRoadMeasureView.RecordXSectionLog(dataCenter, xSection, sectionIndex);

					//記録結果メッセージを表示
					MesBox.ShowRecordMessage(null);

					// The reading and the measurement display are cleared after recording, so the
					// next DoWork works from a new reading.
					this.TSRawData.Empty();
					ClearMsrData(true);

					return true;
				}
			}

			return false;
		}

		#endregion
	}
}
