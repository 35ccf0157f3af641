/*
 * Hosts the offset measurement flow. The activity's title comes from a resource string, and
 * creation starts BasicMeasureSubMenuFragment, passing along the saved-state bundle.
 */
using System;
using Android.App;
using ObveDex.Mobile.Common;
using SiteMeasure;

namespace MelteRex.Droid
{
    public class BasicMeasureOffsetSubMenuActivity : BaseActivity
    {
        public override string ApplicationTitle
        {
            get
            {
                return ObveDex.Mobile.App.AppResources.MainMenu_Job_DesignData;
            }
        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                this.StartFragment(bundle, typeof(MelteRex.Droid.BasicMeasureSubMenuFragment));
            }
            catch (Exception exError)
            {
                MesBox.ShowUnexpected(exError);
            }
        }
    }
}
