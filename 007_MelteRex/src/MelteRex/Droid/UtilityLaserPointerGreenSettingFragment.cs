/*
 * Runs the green laser pointer setting. OnDoWork shows a progress dialog whose action calls the
 * view's DoWork, and the dialog is dismissed when that work ends or fails.
 */
using System;
using Android.OS;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using SiteMeasure;
using Resources = ObveDex.Mobile.App.AppResources;

namespace MelteRex.Droid
{
    /// <summary>
    /// Sample
    /// </summary>
    public class UtilityLaserPointerGreenSettingFragment : BaseInitSettFragment
    {
        /// <summary>
        /// CreateInstance. Override
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns></returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view is built on the shared TSControl held in GlobalData.
            return new UtilityLaserPointerGreenSettingView(GlobalData.TSControl);
        }

        #region Button.Events
        /// <summary>
        /// OnDoWork. Override
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                    this.Progress = new CustomProgressDialog(this.Activity);
                    this.Progress.Message = AppResources.CommonMessage_ProgressDoing;
                    // The dialog's action is the async void DoWork, so Show gets back control
                    // before the view's work has finished.
                    this.Progress.Show(DoWork);
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
        }
        private async void DoWork()
        {
            try
            {
            UtilityLaserPointerGreenSettingView v = this.Instance as UtilityLaserPointerGreenSettingView;
            // Errors from the view's work are shown to the user, and the finally block then closes
            // the dialog after either success or an error.
            await v?.DoWork();
            

            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
            finally
            {
                // 終了
                this.Progress.Dismiss();
            }
        }
        #endregion
    }
}
