/*
 * Activity behind the COGO intersection menu entry. Its title comes from the intersection caption,
 * and it opens the intersection submenu once created.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class IntersectionActivity : BaseActivity
    {        public override String ApplicationTitle { get { return AppResources.MainMenu_Cogo_Intersection; } }
		#region [[ event method ]]
		protected override void OnCreate(Bundle bundle)
        {            try
            {                base.OnCreate(bundle);

                // The activity's bundle is passed on to StartFragment.
                StartFragment(bundle, typeof(CogoIntersectionSubMenuFragment));
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
