/*
 * Distance measurement settings for a traverse, built on BaseMeasureSettingView. The averaging
 * count always comes from the traverse setting SdDokuteiNum and is read-only. The other fields
 * come from TargetSetData. The record type is loaded from, and saved to,
 * SurveyXSectionMeasureSettingPrmIO.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 距離測定設定
	/// </summary>
	public class SurveyTraverseMeasureSettingView : BaseMeasureSettingView
	{
		public SurveyTraverseMeasureSettingView(TargetSetData targetSetData, TSControl tsControl, TraverseData traverseData)
			: base(targetSetData, tsControl)
		{
			TraverseData = traverseData;
		}

		private TraverseData TraverseData { get; set; }

		/// <summary>
		/// init view.
		/// </summary>
		public override void OnInitialzeView()
		{
			var targetData = TargetSetData;

			// Without target data, no field is filled.
			if (targetData == null) return;

			// This requires TraverseData and its CurrentTraverseConformPrm to be set.
			ViewAverageCount.Item = TraverseData.CurrentTraverseConformPrm.SdDokuteiNum;
			ViewAverageCount.ReadOnly = true;

			ViewPrismConst.Item = targetData.PrismConst;

			// ターゲット種類に応じた表示項目の設定を行う
			SetTargetType(targetData.TargetType);
			SetPrismConst(targetData.TargetType);

			ViewTargetID.Item = targetData.PrismID;

			// 目標高を表示
			ViewHeightTarget.Item = targetData.HeightTarget;

			// ディテールビューの設定を行う
			ViewAccuracy.Item = targetData.Accuracy;
			ViewMsrAccurateAutoLockChange.Item = targetData.IsMsrAccurateAutoLockChange;

			ViewRecordType.AddStack(false);

			SurveyXSectionMeasureSettingPrmIO additionalPrm = new SurveyXSectionMeasureSettingPrmIO();
			additionalPrm.Read();
			// The record type shown is the one saved last.
			ViewRecordType.Item = additionalPrm.RecordType;

			ViewRecordType.Visible = true;
		}

		/// <summary>
		/// 平均回数を表示
		/// </summary>
		/// <param name="averageCount">平均回数</param>
		protected override void OnSetViewAverageCount(int averageCount)
		{
			// The averageCount argument is ignored, so the traverse setting always stays in place.
			ViewAverageCount.Item = TraverseData.CurrentTraverseConformPrm.SdDokuteiNum;
		}

		/// <summary>
		/// 追加情報を設定します。
		/// </summary>
		/// <param name="targetSetData">設定するターゲットセットデータ</param>
		protected override void OnSetRecordType(ref TargetSetData targetSetData)
		{
			// The stored settings are read first, so writing back changes only the record type.
			// The targetSetData argument is not used.
			SurveyXSectionMeasureSettingPrmIO additionalPrm = new SurveyXSectionMeasureSettingPrmIO();
			additionalPrm.Read();
			additionalPrm.RecordType = ViewRecordType.Item;
			additionalPrm.Write();
		}
	}
}
