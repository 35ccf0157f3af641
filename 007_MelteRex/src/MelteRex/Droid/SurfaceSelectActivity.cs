/*
 * Hosts surface selection: it titles the activity with the surface manager name and starts the
 * selection fragment, passing the saved bundle through.
 */
using System;
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using Android.App;
using Android.Content.PM;

namespace MelteRex.Droid
{
	public class SurfaceSelectActivity : BaseActivity
	{
		public override string ApplicationTitle { get { return SurfaceSelectView.SurfaceManagerName; } }

		protected override void OnCreate(Bundle bundle)
		{
			try
			{
				base.OnCreate(bundle);

				StartFragment(bundle, typeof(SurfaceSelectFragment));
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}

	}
}
