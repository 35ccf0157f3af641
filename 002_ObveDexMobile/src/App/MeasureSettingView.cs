/*
 * Fills the measurement setting controls from the shared TargetSetData and copies the chosen
 * record type back into it.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    public class MeasureSettingView : BaseMeasureSettingView
    {
        public MeasureSettingView(TargetSetData targetSetData, TSControl tsControl) : base(targetSetData, tsControl)
        {
        }

        /// <summary>
        /// Does nothing when TargetSetData is null. The auto-lock switch receives its value but is
        /// hidden in data recorder mode. The record type control's visibility comes from
        /// VisibleRecordType.
        /// </summary>
        public override void OnInitialzeView()
        {
            TargetSetData data = this.TargetSetData;
            if (data != null)
            {
                ViewAverageCount.Item = data.AverageCount;
                ViewPrismConst.Item = data.PrismConst;
                SetTargetType(data.TargetType);
                SetPrismConst(data.TargetType);
                ViewTargetID.Item = data.PrismID;
                ViewHeightTarget.Item = data.HeightTarget;
                ViewAccuracy.Item = data.Accuracy;
                ViewMsrAccurateAutoLockChange.Item = data.IsMsrAccurateAutoLockChange;
                if (TSControl.IsDataRecorderMode)
                {
                    ViewMsrAccurateAutoLockChange.Visible = false;
                }
                ViewRecordType.Item = data.RecordType;
                ViewRecordType.Visible = VisibleRecordType;
            }
        }

        /// <summary>
        /// Only the record type is written back here, into the data passed by ref.
        /// </summary>
        protected override void OnSetRecordType(ref TargetSetData targetSetData)
        {
            targetSetData.RecordType = this.ViewRecordType.Item;
        }
    }
}
