/*
 * Opens the station setup module. The activity title comes from a resource string. Creation reads
 * the parcel passed to the activity and forwards it, with the saved-state bundle, to
 * StationSubMenuFragment, which takes its Bool as the IsFormCtrl setting for new station logic
 * data.
 */
using System;
using Android.App;
using Android.Content;
using SiteMeasure;
using Android.OS;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class StationSetupActivity : BaseActivity
    {
        public override string ApplicationTitle
        {
            get
            {
                return ObveDex.Mobile.App.AppResources.MainMenu_StationSetup;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                ParcelableData parcel = this.GetParcelableExtraActivity();

                this.StartFragment(bundle, typeof(MelteRex.Droid.StationSubMenuFragment), parcel);
            }
            catch (Exception error)
            {
                MesBox.ShowUnexpected(error);
            }
        }
    }
}
