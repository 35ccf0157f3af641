/*
 * Opens CogoAngleDistanceSubMenuFragment as the first screen of the activity, after base setup and
 * with the saved bundle, and shows any exception through MesBox.ShowUnexpected instead of letting
 * it escape.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class AngleDistanceActivity : BaseActivity
    {
        public override string ApplicationTitle => AppResources.MainMenu_Cogo_AngDist;

        #region AndroidLifeCycle
        protected override void OnCreate(Bundle bundle)
        {
            try {
                base.OnCreate(bundle);
                StartFragment(bundle, typeof(CogoAngleDistanceSubMenuFragment));
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
