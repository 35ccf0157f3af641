/*
 * Hosts JobSelectFragment under the job-select menu title without passing a ParcelableData. The
 * fragment's start flag therefore stays false, and choosing a job simply returns. Exceptions
 * during creation are shown via MesBox.
 */
using ProjectSally.Model;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// JobManagerFragmentを生成するクラス
	/// </summary>
	public class JobManagerActivity : BaseActivity
    {
		/// <summary>
		/// ヘッダメニュー部に表示するタイトル
		/// </summary>
		public override string ApplicationTitle
        {
            get
            {
                return ObveDex.Mobile.App.AppResources.MainMenu_Job_JobSelect;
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
                StartFragment(bundle, typeof(JobSelectFragment));
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
