/*
 * Hosts the GNSS hardware control screen under the utility menu's GNSS hardware settings title.
 * The ConfigurationChanges attribute makes Android deliver keyboard, orientation and screen-size
 * changes to the running activity instead of recreating it.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    [Android.App.Activity(Label = "@string/ApplicationTitleOnActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class HardwareControlGNSSActivity : BaseActivity
    {
        public override string ApplicationTitle { get => AppResources.MainMenu_Utility_HardSettGNSS; }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // The saved bundle is passed along so the fragment start can take restored state
                // into account.
                StartFragment(bundle, typeof(HardwareControlGNSSFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
