/*
 * Lists jobs that can be synced, and syncs the one the user taps. On the first resume it reads the
 * saved server settings. For the Synchro FA job or file server services, it fetches the job list
 * in the background. For Bluetooth file sync, it starts receiving files and keeps a progress
 * dialog with a cancel button open until the user cancels. A tapped job is stored and synced in
 * DoWork. DoWork's three-way result closes the list, shows a warning or opens the choice list.
 * MainThreadInvoker is created before each background run and deleted after it.
 */
using Android.Content;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using GARTEBEX.DataExchange.Models;
using GARTEBEX.DataExchange.Utilities;
using System;
using System.Threading.Tasks;

namespace MelteRex.Droid
{
    public class SynchroJobListFragment : BaseFragment
    {
        #region Override method

        //-------------------------------------------------------------------------
        // インスタンスの生成は各クラスで実装してください.
        //-------------------------------------------------------------------------
        protected override BaseView OnCreateInstance(ObveDex.Mobile.App.DataCenter dataCenter)
        {
            //--------------------------------------------------------------------------
            // 当クラスのインスタンスを返す必要があります.
            //--------------------------------------------------------------------------
            return new SynchroJobListView(GlobalData.SynchroSyncLogic);
        }

        /// <summary>
        /// Becomes true once the initial load has been posted, so later resumes of this instance do
        /// not start it again. It is never reset.
        /// </summary>
        private bool _flag = false;
        
        public override void OnResume()
        {
            base.OnResume();
            if (_flag == false)
            {
                _flag = true;
                Util.PostHandler(PostMessage_DoGetJobInifo);
            }
        }

        /// <summary>
        /// Keeps the Bluetooth receive task polling while true. The cancel button clears it.
        /// </summary>
        private bool _FlagForBluetooth = true;
        private void PostMessage_DoGetJobInifo()
        {
            // サーバー設定を読み込み
            SynchroPrmIO prmIO = new SynchroPrmIO();
            prmIO.Read();

            // A service type not listed here starts neither a load nor a receive.
            switch (prmIO.Service)
            {
                case SynchroPrmIO.ServiceType.SynchroFAJob:
                case SynchroPrmIO.ServiceType.FileServer:
                    // 通常のDB通信
                    this.Progress = new CustomProgressDialog(this.Activity);
                    this.Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                    this.Progress.Show(DoGetJobInfo);
                    break;

                case SynchroPrmIO.ServiceType.BluetoothSyncFiles:
                    // Bluetoothファイル共有
                    this.Progress = new CustomProgressDialog(this.Activity, AppResources.CommonCaption_Cancel, CancelButton_Clicked);
                    this.Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                    this.Progress.Show(DoBTFileReceived);
                    break;
            }
        }

        private async void DoGetJobInfo()
        {
            bool ret = false;
            SynchroJobListView view = this.Instance as SynchroJobListView;
            try
            {
                // MainThreadInvoker is given the Activity's dispatcher for the length of the
                // background run. The finally block deletes it.
                MainThreadInvoker.CreateInstance(this.Activity.Dispatcher);
                await Task.Run(() =>
                {
                    // The job list is fetched and the controls are rebuilt inside the worker task.
                    // ret stays false if the fetch throws.
                    ret = view.GetJobInfo();
                    this.ReinitializeControls(this.Instance);
                    this.UpdateDisplay(false);
                });
            }
            catch (Exception ex)
            {
                if (this.Progress != null)
                {
                    this.Progress.Dismiss();
                }
                MesBox.ShowUnexpected(ex);
            }
            finally
            {
                MainThreadInvoker.DeleteInstance();
                // The dialog is dismissed here as well as in the catch, so it closes on every
                // path.
                if (this.Progress != null)
                {
                    this.Progress.Dismiss();
                }
                // When the fetch fails or throws, the view's error message is shown if it has one,
                // and the screen closes. After an exception, the unexpected-error box comes first.
                if (ret == false)
                {
                    if (!string.IsNullOrEmpty(view.ErrorMessage))
                    {
                        await MesBox.ShowWarningAsync(view.ErrorMessage);
                    }

                    this.FinishFragment();
                }
            }
        }

        private async void DoBTFileReceived()
        {
            try
            {
                // 実行処理（BluetoothSync）
                await Task.Run(async () =>
                {
                    // Passing true starts receiving. CancelButton_Clicked passes false to stop it.
                    if (await SynchroSyncMain.DoWorkBTSyncFilesReceived(true) == false)
                    {
                        // ダイアログを閉じて元の画面に戻る
                        this.Dispatcher.Invoke(() =>
                        {
                            // If receiving cannot start, the dialog closes, the communications
                            // error is shown, and this screen is replaced by sync settings.
                            this.Progress.Dismiss();
                            MesBox.ShowError(SynchroSyncMain.CommunicationsMessage_CommPort);
                            this.FinishFragment();
                            this.StartFragment(typeof(SynchroSettingsFragment));
                        });
                    }
                    else
                    {
                        // The task stays alive, checking the flag every 100 ms, until cancel
                        // clears it. This keeps the dialog up while files are received.
                        _FlagForBluetooth = true;
                        while (_FlagForBluetooth == true)
                        {
                            // 適当に待機
                            await Task.Delay(100);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void CancelButton_Clicked(object sender, Android.Content.DialogClickEventArgs e)
        {
            try
            {
                // The flag is cleared first to end the polling loop in DoBTFileReceived. Receiving
                // is then stopped, the dialog is closed, and the screen is finished on the
                // dispatcher.
                _FlagForBluetooth = false;
                // 停止命令
                SynchroSyncMain.DoWorkBTSyncFilesReceived(false);
                this.Progress.Dismiss();
                // ダイアログを閉じて元の画面に戻る
                this.Dispatcher.Invoke(() =>
                {
                    this.FinishFragment();
                });
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                SynchroJobListView view = this.Instance as SynchroJobListView;
                ViewObject item = this.CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                if (item != null && view != null)
                {
                    // Only rows whose data is a SyncFileInfo start a sync. The job is stored for
                    // DoWork, which runs once the dialog is shown.
                    this._SelectedJob = item.SelectItemData.Data as SyncFileInfo;
                    if (this._SelectedJob != null)
                    {
                        this.Progress = new CustomProgressDialog(this.Activity);
                        this.Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                        this.Progress.Show(DoWork);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// The last tapped job. It is set before the progress dialog starts DoWork.
        /// </summary>
        private SyncFileInfo _SelectedJob;

        // ダイアログが表示された段階で呼ばれる.
        private async void DoWork()
        {
            // Three-way result: true means synced, false means failed with a message, and null
            // means the view needs the user to choose, so the choice list opens. An exception also
            // leaves it null, but then the choice list does not open.
            bool? ret = null;
            bool failed = false;
            SynchroJobListView view = this.Instance as SynchroJobListView;
            try
            {
                MainThreadInvoker.CreateInstance(this.Activity.Dispatcher);
                await Task.Run(() =>
                {
                    // The sync runs on a worker thread, and its nullable result is read in the
                    // finally block after the await.
                    ret = view.DoWork(this._SelectedJob);
                });
            }
            catch (Exception ex)
            {
                failed = true;
                if (this.Progress != null)
                {
                    this.Progress.Dismiss();
                }
                MesBox.ShowUnexpected(ex);
            }
            finally
            {
                MainThreadInvoker.DeleteInstance();
                // ダイアログを閉じて元の画面に戻る
                if (this.Progress != null)
                {
                    this.Progress.Dismiss();
                }
                if (ret == true)
                {
                    // On success, a toast saying the sync completed is shown and the list closes.
                    MesBox.ShowToast("同期完了しました");
                    this.FinishFragment();
                }
                else if (ret == false)
                {
                    // On failure, the view's error message is shown and the user stays on the job
                    // list.
                    await MesBox.ShowWarningAsync(view.ErrorMessage);
                }
                else if (!failed)
                {
                    this.StartFragmentEx(typeof(SynchroChoiceListFragment));
                }
            }
        }
        #endregion

    }
}
