/*
 * Provides the total-station measurement settings screen for cross-section survey. Target values
 * come from the shared TargetSetData, while the record type comes from
 * SurveyXSectionMeasureSettingPrmIO. OnSetRecordType saves the record-type choice to that store
 * rather than to TargetSetData.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App.Properties;

using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    public class SurveyXSectionMeasureSettingTSView : BaseMeasureSettingView
    {
        public SurveyXSectionMeasureSettingTSView(TargetSetData targetSetData, TSControl tsControl)
            : base(targetSetData, tsControl)
        {
        }

        /// <summary>
        /// Leaves every field unchanged when there is no TargetSetData. Otherwise it copies the
        /// target values and sets the target type before the prism constant that depends on it.
        /// </summary>
        public override void OnInitialzeView()
        {
            TargetSetData target = this.TargetSetData;
            if (target != null)
            {
                ViewAverageCount.Item = target.AverageCount;
                ViewPrismConst.Item = target.PrismConst;
                SetTargetType(target.TargetType);
                SetPrismConst(target.TargetType);
                ViewTargetID.Item = target.PrismID;
                ViewHeightTarget.Item = target.HeightTarget;
                ViewAccuracy.Item = target.Accuracy;
                ViewMsrAccurateAutoLockChange.Item = target.IsMsrAccurateAutoLockChange;
                // AddStack(false) is called before the stored record type is loaded and the field
                // is made visible.
                ViewRecordType.AddStack(false);

                SurveyXSectionMeasureSettingPrmIO prm = new SurveyXSectionMeasureSettingPrmIO();
                prm.Read();

                // 記録有無
                ViewRecordType.Item = prm.RecordType;
                ViewRecordType.Visible = true;
            }
        }

        /// <summary>
        /// Writes only to the cross-section record-type store and leaves targetSetData unchanged.
        /// It reads the store first so its other values are kept.
        /// </summary>
        protected override void OnSetRecordType(ref TargetSetData targetSetData)
        {
            SurveyXSectionMeasureSettingPrmIO prm = new SurveyXSectionMeasureSettingPrmIO();
            prm.Read();
            prm.RecordType = ViewRecordType.Item;
            prm.Write();
        }
    }
}
