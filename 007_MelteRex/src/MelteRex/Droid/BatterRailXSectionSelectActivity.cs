/*
 * Starts batter-rail stakeout: it makes sure GlobalData.BatterRailLogic exists and then opens the
 * cross-section selection tabs.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class BatterRailXSectionSelectActivity : BaseActivity
    {
        public override string ApplicationTitle => AppResources.MainMenu_Stakeout_BatterRail;

        #region AndroidLifeCycle
        protected override void OnCreate(Bundle bundle)
        {
            try {
                // A new logic is created on a fresh start (null bundle) or when none exists. On a
                // restore with a logic still present, the existing one is kept. This check comes
                // before base.OnCreate, which restores fragments that use the logic.
                if ((bundle == null) || (GlobalData.BatterRailLogic == null)) {
                    GlobalData.BatterRailLogic = new BatterRailLogic(GlobalData.DataCenter);
                }
                base.OnCreate(bundle);
                StartFragment(bundle, typeof(BatterRailXSectionSelectTabFragment1));
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
