/*
 * Hosts JobReturnFragment, the job-resume screen, under a fixed title literal rather than a
 * resource string. Exceptions from base creation or fragment start are shown via
 * MesBox.ShowUnexpected.
 */
using ProjectSally.Model;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// JobReturnFragmentを生成するクラス
	/// </summary>
	class JobReturnActivity : BaseActivity
    {
		/// <summary>
		/// ヘッダメニュー部に表示するタイトル
		/// </summary>
		public override string ApplicationTitle
        {
            get
            {
                return "現場復帰";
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
                StartFragment(bundle, typeof(JobReturnFragment));
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
