/*
 * Hosts the Lock-and-Go page of the site settings. It builds an AppSettLockAndGoView and passes
 * OnDoWork to it.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class AppsettLockAndGoFragment : BaseInitSettFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new AppSettLockAndGoView();
        }

        /// <summary>
        /// 処理を実行したい画面でOverrideする。作業用
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                // If Instance is null or another view type, the test fails and the call is
                // skipped.
                if (Instance is AppSettLockAndGoView v)
                {
                    v.DoWork();
                }
            }
            catch (System.Exception ex)
            {
                // Errors from DoWork are reported through MesBox rather than thrown to the caller.
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
