/*
 * Starts the same JobSelectFragment as JobManagerActivity but passes an empty ParcelableData. Its
 * mere presence sets the fragment's start flag, so after a job is chosen the flow continues to
 * road selection or to UtilityCommSubMenuTSActivityEx.
 */
using ProjectSally.Model;
using System;

namespace MelteRex.Droid
{
	/// <summary>
	/// JobManagerActivity(スタートボタン)を生成するクラス
	/// </summary>
	public class JobManagerActivityEx : BaseActivity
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
                StartFragment(bundle, typeof(JobSelectFragment), new ParcelableData());
            }
            catch (Exception ex)
            {
                ObveDex.Mobile.Common.MesBox.ShowUnexpected(ex);
            }
        }
    }
}
