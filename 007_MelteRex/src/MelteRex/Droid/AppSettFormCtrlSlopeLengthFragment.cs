/*
 * Hosts the slope and distance page of the site settings as a fragment. OnCreateInstance builds
 * its view, and OnDoWork passes the work step to that view when Instance holds one.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// 現場設定 - 勾配・距離フラグメント
    /// </summary>
    public class AppSettFormCtrlSlopeLengthFragment : BaseInitSettFragment
    {
        /// <summary>
        /// インスタンス作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面処理</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new AppSettFormCtrlSlopeLengthView();
        }

        /// <summary>
        /// 処理を実行したい画面でOverrideする。作業用
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                // The type test is false for null or for any other view type, so in those cases
                // OnDoWork does nothing.
                if (Instance is AppSettFormCtrlSlopeLengthView v)
                {
                    v.DoWork();
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions from the view's DoWork go to MesBox.ShowUnexpected and are not
                // propagated out of OnDoWork.
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
