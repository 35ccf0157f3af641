/*
 * Hosts AuthorizationCheckFragment as the activity's screen, titled with the
 * MainMenu_MenuItemVersion resource string. Any exception thrown while creating the activity or
 * starting the fragment is shown through MesBox.ShowUnexpected instead of propagating.
 */
using ProjectSally.Model;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// AuthorizationCheckFragmentを生成するクラス
	/// </summary>
	class AuthorizationCheckActivity : BaseActivity
	{
		/// <summary>
		/// ヘッダメニュー部に表示するタイトル
		/// </summary>
		public override string ApplicationTitle
		{
			get
			{
				return ObveDex.Mobile.App.AppResources.MainMenu_MenuItemVersion;
			}
		}

		/// <summary>
		/// Android.App.Activity.OnCreate override method
		/// </summary>
		/// <param name="bundle"></param>
		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			try
			{
				base.OnCreate(bundle);
				StartFragment(bundle, typeof(AuthorizationCheckFragment));
			}
			catch (Exception ex)
			{
				ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
			}
		}
	}
}
