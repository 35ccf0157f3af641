/*
 * Hosts the stakeout page of the site settings. It creates an AppSettStakeoutView and forwards
 * OnDoWork to that view's DoWork.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 現場設定 - 出来形管理
    /// </summary>
    public class AppSettStakeoutFragment : BaseInitSettFragment
    {
        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面処理</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new AppSettStakeoutView();
        }

        /// <summary>
        /// 処理を実行したい画面でOverrideする。作業用
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                // Only an AppSettStakeoutView held in Instance gets the call. A null or a
                // different type skips it.
                if (Instance is AppSettStakeoutView v)
                {
                    v.DoWork();
                }
            }
            catch (System.Exception ex)
            {
                // Failures in DoWork are reported through MesBox and not rethrown.
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
