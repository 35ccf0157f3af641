/*
 * Activity for the data exchange submenu. Its title comes from the MainMenu_Job_DataIO resource,
 * and on creation it hosts DataExchangeSubMenuFragment with the saved-state bundle passed through.
 */
using Android.OS;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class DataExchangeSubMenuActivity : BaseActivity
    {
        public override string ApplicationTitle
        {
            get
            {
                return ObveDex.Mobile.App.AppResources.MainMenu_Job_DataIO;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                this.StartFragment(bundle, typeof(DataExchangeSubMenuFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
