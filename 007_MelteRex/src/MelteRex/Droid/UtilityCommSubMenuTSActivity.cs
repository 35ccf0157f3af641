/*
 * Activity for the communication settings submenu. Its title comes from
 * AppResources.MainMenu_Utility_CommSett, and on creation it hosts UtilityCommSubMenuTSFragment.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class UtilityCommSubMenuTSActivity : BaseActivity
    {
        //--------------------------------------------------
        // プロパティ
        //--------------------------------------------------
        public override string ApplicationTitle 
        { 
            get { return AppResources.MainMenu_Utility_CommSett; } 
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // The fragment is started after base.OnCreate, with the same bundle passed on.
                StartFragment(bundle, typeof(UtilityCommSubMenuTSFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
