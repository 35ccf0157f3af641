/*
 * Record screen for the stakeout offset survey. It builds its view on the shared
 * StakeoutOffsetLogic and shows the OK button once started. On OK it awaits the view's DoWork and
 * closes the fragment only when DoWork returns true.
 */
using System;


using Android.OS;

using Android.Widget;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{
    /// <summary>
    /// 記録画面
    /// </summary>
    public class SurveyOffsetRecordFragment : BaseCoordInputFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyOffsetRecordView(dataCenter, GlobalData.StakeoutOffsetLogic);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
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
                // The base OK handler is not called here. A false result from DoWork keeps the
                // screen open.
                if (this.Instance is SurveyOffsetRecordView view && await view.DoWork())
                {
                    FinishFragmentEx(null);
                }
            }
            catch (Exception ex)
            {
                // An async void handler has no caller to observe exceptions, so errors thrown
                // after the await are also caught and shown here.
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
