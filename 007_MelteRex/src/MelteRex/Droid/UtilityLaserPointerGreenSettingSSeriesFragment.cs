/*
 * Runs the view's DoWork behind a progress dialog. OnDoWork shows a CustomProgressDialog and hands
 * it DoWork, which awaits the UtilityLaserPointerGreenSettingSSeriesView built over
 * GlobalData.TSControl and then dismisses the dialog.
 */
using ObveDex.Mobile.App;

#pragma warning disable 1591

namespace MelteRex.Droid
{
    public class UtilityLaserPointerGreenSettingSSeriesFragment : BaseInitSettFragment
    {
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new UtilityLaserPointerGreenSettingSSeriesView(GlobalData.TSControl);
        }

        public override void OnDoWork()
        {
            try
            {
                // A new dialog is created on each call and stored in Progress, which DoWork
                // dismisses later.
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                Progress.Show(DoWork);
            }
            catch (System.Exception e)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Green Device Meter Setting の処理を呼び出す
        /// </summary>
        private async void DoWork()
        {
            try
            {
                // If Instance is not that view, nothing is awaited and the dialog is simply
                // dismissed.
                var view = Instance as UtilityLaserPointerGreenSettingSSeriesView;

                if (view != null) await view.DoWork();

                // The dialog is dismissed in finally, so it also closes when DoWork throws.
            }
            catch (System.Exception e)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(e);
            }
            finally
            {
                Progress.Dismiss();
            }
        }
    }
}
