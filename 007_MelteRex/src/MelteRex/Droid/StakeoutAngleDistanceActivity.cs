/*
 * Hosts the angle-distance stakeout flow. It creates the shared stakeout logic objects in
 * GlobalData before starting StakeoutAngleDistancePrmFragment. That fragment builds its view from
 * GlobalData.StakeoutAngleDistanceLogic, so this order matters.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
	public class StakeoutAngleDistanceActivity: BaseActivity
    {
		public override string ApplicationTitle { get { return AppResources.MainMenu_Stakeout_AngDist; } }
		protected override void OnCreate(Bundle bundle)
		{
			try
			{
				base.OnCreate(bundle);
				GlobalData.StakeoutLogic = new StakeoutLogic(GlobalData.DataCenter);
				GlobalData.StakeoutAngleDistanceLogic = new StakeoutAngleDistanceLogic(GlobalData.DataCenter);

                StartFragment(bundle, typeof(StakeoutAngleDistancePrmFragment));
            }
			catch (System.Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
    }
}
