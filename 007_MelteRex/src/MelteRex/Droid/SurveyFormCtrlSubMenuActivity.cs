/*
 * Hosts the form-control sub-menu: it titles the activity from the survey form-control resource
 * and loads SurveyFormCtrlSubMenuFragment as its first screen.
 */
namespace MelteRex.Droid
{
	using System;
	using Android.OS;
	using Android.Widget;
	using ObveDex.Mobile.App;
	using ObveDex.Mobile.Common;

	public class SurveyFormCtrlSubMenuActivity : BaseActivity
	{
		public override string ApplicationTitle
		{
			get { return AppResources.MainMenu_Survey_FormCtrl; }
		}

		protected override void OnCreate(Bundle bundle)
		{
			try
			{
				base.OnCreate(bundle);
				// The bundle is handed on so the fragment can be restored if the activity is
				// recreated.
				StartFragment(bundle, typeof(SurveyFormCtrlSubMenuFragment));
			}
			catch (Exception ex)
			{
				MesBox.ShowUnexpected(ex);
			}
		}
	}
}
