/*
 * Runs a demo on the instrument behind a cancellable progress dialog. Pressing OK starts
 * UtilityDemoView.Demo through the dialog, and the dialog's cancel action calls DemoStop. When the
 * demo task ends, the dialog is dismissed and the module is finished. OnPause can also dismiss the
 * dialog and clear Progress, so DoDemo checks it before touching it.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using Android.Content;

namespace MelteRex.Droid
{
    /// <summary>
    /// デモ フラグメントクラス
    /// </summary>
    public class UtilityDemoFragment : BaseFragment
    {
        /// <summary>
        /// 機能インスタンス生成処理
        /// </summary>
        /// <param name="dataCenter">アプリケーションデータコンテナ</param>
        /// <returns>機能インスタンス</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var instance = new UtilityDemoView(GlobalData.TSControl);
            return instance;
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 決定ボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                VisibleButtonOK = false;
                // cancelEvent is registered as the dialog's cancel handler, so cancelling calls
                // DemoStop on the view rather than only closing the dialog.
                Progress = new CustomProgressDialog(Activity, string.Empty, cancelEvent);
                Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                Progress.Show(DoDemo);
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private async void DoDemo()
        {
            try
            {
                // Awaiting keeps the dialog up for the whole demo. The check below is needed
                // because OnPause may already have dismissed the dialog and set Progress to null.
                await (Instance as UtilityDemoView)?.Demo();

                if (Progress != null && Progress.IsShowing)
                {
                    Progress.Dismiss();
                    Progress = null;
                }

                // FinishModule runs once the awaited demo completes without an exception. An
                // exception skips it and is only reported.
                FinishModule(null);

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void cancelEvent(object sender, DialogClickEventArgs e)
        {
            try
            {
                (Instance as UtilityDemoView)?.DemoStop();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 休止処理
        /// </summary>
        public override void OnPause()
        {
            try
            {
                base.OnPause();
                // Setting Progress to null here lets DoDemo skip its own dismissal later.
                if (Progress != null && Progress.IsShowing)
                {
                    Progress.Dismiss();
                    Progress = null;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
