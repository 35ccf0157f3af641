/*
 * Hosts the cross-section page of the site settings. An AppSettXSectionView is created, and
 * OnDoWork forwards to its DoWork.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 現場設定 - 横断管理
    /// </summary>
    public class AppSettXSectionFragment : BaseInitSettFragment
    {
        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面処理</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new AppSettXSectionView();
        }

        /// <summary>
        /// 処理を実行したい画面でOverrideする。作業用
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                // A null Instance or another view type makes the test fail, so nothing runs.
                if (Instance is AppSettXSectionView v)
                {
                    v.DoWork();
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions from DoWork are passed to MesBox.ShowUnexpected.
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
