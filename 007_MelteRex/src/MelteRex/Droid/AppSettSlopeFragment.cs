/*
 * Hosts the slope page of the site settings. An AppSettSlopeView is created as the fragment's
 * view, and OnDoWork calls its DoWork.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 現場設定 - 勾配
    /// </summary>
    public class AppSettSlopeFragment : BaseInitSettFragment
    {
        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面処理</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new AppSettSlopeView();
        }

        /// <summary>
        /// 処理を実行したい画面でOverrideする。作業用
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                // The pattern match fails on null or on a different view, and nothing runs then.
                if (Instance is AppSettSlopeView v)
                {
                    v.DoWork();
                }
            }
            catch (System.Exception ex)
            {
                // An exception from the view's work is passed to MesBox.ShowUnexpected instead of
                // leaving OnDoWork.
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
