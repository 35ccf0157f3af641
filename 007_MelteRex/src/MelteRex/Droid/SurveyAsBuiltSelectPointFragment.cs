/*
 * Point selection screen for the as-built survey, with two buttons that follow one pattern. When
 * the view's DoWork accepts the selection, the selected StakeoutInfo is copied into
 * GlobalData.StakeoutLogic and BackPageType is set to this fragment, so a later record screen can
 * return here. The left button then opens stakeout measurement, and OK opens as-built survey
 * measurement, each as a TS/GNSS fragment pair.
 */
using System;

using Android.OS;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class SurveyAsBuiltSelectPointFragment : BaseStakeoutRoadSelectPointFragment
    {
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                VisibleButtonOK = true;

                VisibleButtonLeft = true;
                ButtonLeftCaption = AppResources.CommonCaption_Stakeout;

                ButtonOKCaption = AppResources.CommonCaption_Survey;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override async void OnButtonLeftClick(object sender, EventArgs e)
        {
            try
            {
                StakeoutRoadSelectPointView view = Instance as StakeoutRoadSelectPointView;
                if (view.DoWork() == true)
                {
                    // Both values are stored before navigation, because
                    // SurveyRoadRefSaveCoordFragment later reads StakeoutInfo on load and
                    // BackPageType after saving.
                    GlobalData.StakeoutLogic.StakeoutInfo = view.StakeoutRoadData.StakeoutInfo;
                    GlobalData.StakeoutLogic.BackPageType = typeof(SurveyAsBuiltSelectPointFragment);
                    await base.StartFragmentMeaasureEx(typeof(StakeoutMeasureFragment), typeof(StakeoutMeasureGNSSFragment), true);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                StakeoutRoadSelectPointView view = Instance as StakeoutRoadSelectPointView;
                if (view.DoWork() == true)
                {
                    // This is the same hand-off as the left button, but the chosen measurement
                    // pair is the as-built survey one.
                    GlobalData.StakeoutLogic.StakeoutInfo = view.StakeoutRoadData.StakeoutInfo;
                    GlobalData.StakeoutLogic.BackPageType = typeof(SurveyAsBuiltSelectPointFragment);
                    await base.StartFragmentMeaasureEx(typeof(SurveyAsBuiltMeasureTSFragment), typeof(SurveyAsBuiltMeasureGNSSFragment), true);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
