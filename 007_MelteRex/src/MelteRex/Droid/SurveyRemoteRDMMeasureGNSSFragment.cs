/*
 * GNSS measure screen for remote RDM. The view is built on the shared GlobalData.RemoteData, which
 * the RDM result and record screens also read. On each resume the point name is refreshed and the
 * top view is rebuilt. Each new GNSS position also rebuilds the top view after the base class has
 * handled it. OK runs the base handler and then opens the RDM result tab.
 */
using System;

using Android.App;
using Android.OS;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App;
namespace MelteRex.Droid
{
    /// <summary>
    /// GNSSリモートRDM観測画面
    /// </summary>
    public class SurveyRemoteRDMMeasureGNSSFragment : BaseMeasureGNSSFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyRemoteRDMMeasureGNSSView(dataCenter, GlobalData.GNSSControl, GlobalData.RemoteData);
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();
                if (this.Instance is SurveyRemoteRDMMeasureGNSSView view)
                {
                    // The name is refreshed before the rebuild, so the rebuilt top view shows the
                    // current point name.
                    view.UpdatePointName();
                    ReinitializeTopView(view);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnPositionChanged(GNSSRawData gnssRawData)
        {
            try
            {
                base.OnPositionChanged(gnssRawData);
                //POI高さの単位が変わるのは4.オフセット距離測量 のみ
                if (this.Instance is SurveyRemoteRDMMeasureGNSSView view)
                {
                    // Runs after the base handler, so the rebuild uses the position the base class
                    // has just processed.
                    ReinitializeTopView(view);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnButtonOKClicked(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClicked(sender, e);
                // Runs only if the base handler returns without throwing; an exception skips
                // navigation and goes to MesBox.
                StartFragmentEx(typeof(SurveyRemoteRDMResultTabFragment), null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
