/*
 * Shows the common surface settings built from the shared scan data and makes the OK button
 * visible on start. OK finishes the fragment once the view's work succeeds.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class SurveySurveyCommonSettingsFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveySurfaceCommonSettingsView(GlobalData.ScanData);
        }
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
            }
            catch (System.Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
        protected override void OnButtonOKClick(object sender, System.EventArgs e)
        {
            try
            {
                // If Instance is not a SurveySurfaceCommonSettingsView, the null result defaults
                // to true and the fragment still finishes. Only a false from DoWork keeps it open.
                if (((Instance as SurveySurfaceCommonSettingsView)?.DoWork()).GetValueOrDefault(true))
                {
                    this.Finish(ParcelableData);
                }
            }
            catch (System.Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
