/*
 * List screen for choosing a sync job and running the synchronization. A row tap takes the job
 * from the row and asks the view to check it; if the check passes, a progress dialog runs DoWork.
 * DoWork registers a main-thread invoker with the activity's dispatcher while the view runs the
 * sync, then refreshes the screen or shows the view's error message. The chosen job is kept in
 * _SelectedJob between the tap and the work.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;
using System.Threading.Tasks;

namespace MelteRex.Droid
{
    /// <summary>
    /// 参照座標の測定方法選択フラグメントクラス
    /// </summary>
	public class SynchroChoiceListFragment : BaseFragment
	{
        /// <summary>
        /// Set on each row tap and read by DoWorkMain, so it links the tap to the background work.
        /// </summary>
        private GARTEBEX.DataExchange.Models.SyncFileInfo _SelectedJob;
        #region Override events

        /// <summary>
        /// ビューオブジェクトを作成
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <returns>ビューオブジェクト</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SynchroChoiceListView(GlobalData.SynchroSyncLogic);
        }

        /// <summary>
        /// ListViewイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected async override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var view = Instance as SynchroChoiceListView;
                var data = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                if (data != null && view != null)
                {
                    _SelectedJob = data.SelectItemData.Data as GARTEBEX.DataExchange.Models.SyncFileInfo;
                    if (_SelectedJob != null)
                    {
                        // If the check fails, no progress dialog is shown and nothing runs.
                        if (await view.DoCheck(_SelectedJob))
                        {
                            Progress = new CustomProgressDialog(Activity);
                            Progress.Message = AppResources.CommonMessage_ProgressDoing;
                            // The progress dialog runs DoWork, which closes the dialog when it
                            // finishes.
                            Progress.Show(DoWork);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private async void DoWork()
        {
            try
            {
                // The invoker is tied to this activity's dispatcher for the length of the sync,
                // and removed again in the finally block.
                GARTEBEX.DataExchange.Utilities.MainThreadInvoker.CreateInstance(Activity.Dispatcher);
                await DoWorkMain();
            }
            catch (Exception e)
            {
                // The dialog is closed before the error box is shown. The finally block may close
                // it a second time.
                if (Progress != null) Progress.Dismiss();
                MesBox.ShowUnexpected(e);
            }
            finally
            {
                GARTEBEX.DataExchange.Utilities.MainThreadInvoker.DeleteInstance();
                if (Progress != null) Progress.Dismiss();    // 進行中表示を閉じる
            }
        }

        /// <summary>
        /// メインスレッドでのビューの設定
        /// </summary>
        private async Task<bool> DoWorkMain()
        {
            var view = Instance as SynchroChoiceListView;
            if (view != null)
            {
                // The view runs the sync for the remembered job; false means it failed and
                // ErrorMessage explains why.
                var ret = await view.DoWork(_SelectedJob);
                if (ret)
                {
                    ReinitializeControls(Instance);
                    // On success the controls are rebuilt from the updated view and the display is
                    // refreshed.
                    UpdateDisplay(false);
                }
                else
                {
                    await MesBox.ShowWarningAsync(view.ErrorMessage);
                }
            }
            // Returns true even after a failure, which is reported only through the warning above.
            return true;
        }
        #endregion Override events
	}
}
