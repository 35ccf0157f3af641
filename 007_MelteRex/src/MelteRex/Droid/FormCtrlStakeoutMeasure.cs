/*
 * Stakeout measurement screens for the form-control survey, one for each instrument type. Both get
 * the stakeout target from FormCtrlData through the static GetStakeoutCoordinate on the control TS
 * view. Each then creates a generic stakeout view for its instrument and passes it that
 * coordinate. If GlobalData has no SurveyFormCtrlLogic, no view is created and null goes back to
 * the base fragment. On OK, after the base handler runs, the measured raw data is stored in
 * FormCtrlData.RawData and the same record tab as the control step is started.
 */
using System;

using Android.OS;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App;
using Android.Views;

namespace MelteRex.Droid
{

    /// <summary>
    /// TS観測画面
    /// </summary>
    public class SurveyFormCtrlStakeoutMeasureTSFragment : BaseStakeoutMeasureTSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var calculationLogic = this.GlobalData.SurveyFormCtrlLogic;
            if (calculationLogic != null)
            {
                var targetCoord = SurveyFormCtrlControlMeasureTSView.GetStakeoutCoordinate(calculationLogic.FormCtrlData);
                var view = new StakeoutMeasureView(dataCenter, GlobalData.TSControl, GlobalData.TargetSetData);
                view.SetCoordinate(targetCoord);
                return view;
            }
            // Reached only when GlobalData.SurveyFormCtrlLogic is null.
            return null;
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);
                if (this.Instance is StakeoutMeasureView view)
                {
                    // Assumes SurveyFormCtrlLogic is still set; if it is null, this line throws
                    // and the exception goes to MesBox.
                    this.GlobalData.SurveyFormCtrlLogic.FormCtrlData.RawData = new TSRawData(view.TSRawDataMeasured);
                    StartFragment(typeof(SurveyFormCtrlRecordTabFragment), null);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }


    /// <summary>
    /// GNSS観測画面
    /// </summary>
    public class SurveyFormCtrlStakeoutMeasureGNSSFragment : BaseStakeoutMeasureGNSSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var calculationLogic = this.GlobalData.SurveyFormCtrlLogic;
            if (calculationLogic != null)
            {
                // The GNSS screen uses the same TS view helper, so both instruments share one
                // target calculation.
                var targetCoord = SurveyFormCtrlControlMeasureTSView.GetStakeoutCoordinate(calculationLogic.FormCtrlData);
                var view = new StakeoutMeasureGNSSView(dataCenter, GlobalData.GNSSControl);
                view.SetCoordinate(targetCoord);
                return view;
            }
            return null;
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);
                if (this.Instance is StakeoutMeasureGNSSView view)
                {
                    this.GlobalData.SurveyFormCtrlLogic.FormCtrlData.RawData = new GNSSRawData(view.GNSSRawDataMeasured);
                    StartFragment(typeof(SurveyFormCtrlRecordTabFragment), null);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
