/*
 * Hosts LogFragment under the MainMenu_Job_Log title, calling StartFragment without a
 * ParcelableData argument. Exceptions from base creation or fragment start are shown via
 * MesBox.ShowUnexpected.
 */
using ProjectSally.Model;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// LogFragmentを生成するクラス
	/// </summary>
	public class LogActivity : BaseActivity
    {
		/// <summary>
		/// ヘッダメニュー部に表示するタイトル
		/// </summary>
		public override string ApplicationTitle
        {
            get
            {
                return ObveDex.Mobile.App.AppResources.MainMenu_Job_Log;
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
                StartFragment(bundle, typeof(LogFragment));
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
