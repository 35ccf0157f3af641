/*
 * Activity with the same title and hosted fragment as UtilityCommSubMenuTSActivity: it shows
 * AppResources.MainMenu_Utility_CommSett and starts UtilityCommSubMenuTSFragment on creation.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class UtilityCommSubMenuTSActivityEx : BaseActivity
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
                // base.OnCreate runs before the fragment is started with the incoming bundle.
                StartFragment(bundle, typeof(UtilityCommSubMenuTSFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
