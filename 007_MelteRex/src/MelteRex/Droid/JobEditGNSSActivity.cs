/*
 * Hosts JobEditGNSSFragment, the screen for editing a job's GNSS settings, titled with the
 * JobManagerTitle_Edit resource string. Exceptions from base creation or from starting the
 * fragment are reported through MesBox.ShowUnexpected rather than thrown.
 */
using ProjectSally.Model;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// JobEditGNSSFragmentを生成するクラス
	/// </summary>
	public class JobEditGNSSActivity : BaseActivity
    {
		/// <summary>
		/// ヘッダメニュー部に表示するタイトル
		/// </summary>
		public override string ApplicationTitle
        {
            get
            {
                return ObveDex.Mobile.App.AppResources.JobManagerTitle_Edit;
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
                StartFragment(bundle, typeof(JobEditGNSSFragment));
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
