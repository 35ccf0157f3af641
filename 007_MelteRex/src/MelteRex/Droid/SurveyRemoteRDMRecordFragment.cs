/*
 * Record tab of the remote RDM result. Its view works on the shared RemoteData and the global data
 * center. The screen sets back-key mode to None, shows OK once started, and on OK awaits DoWork.
 * It finishes the fragment only when DoWork returns true.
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
    public class SurveyRemoteRDMRecordFragment : BaseCoordInputFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Back-key mode is set while the instance is created, before the view is returned.
            this.BackKeyMode = BackKeyType.None;
            return new SurveyRemoteRDMRecordView(GlobalData.DataCenter, GlobalData.RemoteData);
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
                // Unlike the offset record screen, this one runs the base OK handler before
                // awaiting DoWork.
                base.OnButtonOKClick(sender, e);
                if (this.Instance is SurveyRemoteRDMRecordView view)
                {
                    if (await view.DoWork())
                    {
                        FinishFragmentEx(null);
                    }
                }


            }
            catch (Exception ex)
            {
                // Catches errors thrown after the await too, since this async void handler has no
                // caller to receive them.
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
