/*
 * Shows details of the data center's current station through StationCurrentDetailView, with no
 * handlers of its own.
 */
using Android.Content;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
    public class StationInfomationFragment : BaseFragment
    {
        protected override ObveDex.Mobile.Common.BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            return new ObveDex.Mobile.App.StationCurrentDetailView(GlobalData.DataCenter.CurrentStation);
        }
    }
}
