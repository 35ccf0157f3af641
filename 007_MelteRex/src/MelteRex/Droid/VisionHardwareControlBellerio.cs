/*
 * Runs the hardware control screen for HardwareControlMoterBellerioView. The activity, titled with
 * the hardware settings string, opens HardwareControlBellerioFragment. That fragment builds the
 * view on GlobalData.TSControl and reacts to its laser pointer and Lumiguide events. Both
 * reactions store a CustomProgressDialog in Progress and hand it a worker that runs the view call
 * in Task.Run. On success the worker dismisses the dialog and closes the fragment; on failure it
 * dismisses the dialog and reports the exception. View events are attached in OnStart and detached
 * in OnPause.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using System.Threading.Tasks;

namespace MelteRex.Droid
{
    /// <summary>
    /// ビジョン 自動追尾画面アクティビティクラス
    /// </summary>
    public class HardwareControlBellerioActivity : BaseActivity
    {
        /// <summary>
        /// アプリケーションタイトル（MainMenuで選択した機能）
        /// </summary>
        public override string ApplicationTitle => AppResources.MainMenu_Utility_HardSett;

        /// <summary>
        /// アクティビティ生成時処理
        /// </summary>
        /// <param name="bundle">状態</param>
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // The fragment starts with the activity's saved bundle, after base.OnCreate has
                // set up the activity.
                StartFragment(bundle, typeof(HardwareControlBellerioFragment));
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }

    /// <summary>
    /// ビジョン 自動追尾画面フラグメントクラス
    /// </summary>
    public class HardwareControlBellerioFragment : BaseFragment
    {
        /// <summary>
        /// 機能インスタンス生成処理
        /// </summary>
        /// <param name="dataCenter">アプリケーションデータコンテナ</param>
        /// <returns>機能インスタンス</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            var instance = new HardwareControlMoterBellerioView(GlobalData.TSControl);

            // Only these two view events are handled here, and both go through a progress dialog.
            instance.OnActionLaserPointerChanged += () => { ItemMenuClick_LaserPointer(); };
            instance.OnActionLumiguidChanged += () => { ItemMenuClick_Lumiguide(); };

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
                // SetEvent is skipped when Instance is some other type. It pairs with UnSetEvent
                // in OnPause.
                if (Instance is HardwareControlMoterBellerioView instance)
                {
                    instance.SetEvent();

                }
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
                // The inner braces only group statements. The global flag is cleared only while an
                // activity is attached, and events are detached before base.OnPause.
                var instance = Instance as HardwareControlMoterBellerioView;
                {
                    if (Activity != null)
                    {
                        GlobalData.IsShowHardWare = false;
                    }

                    if (instance != null)
                    {
                        instance.UnSetEvent();
                    }
                }
                base.OnPause();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        //レーザー測定特定点設定時のプログレス表示対応
        /// <summary>
        /// レーザーポインタークリック処理
        /// </summary>
        private void ItemMenuClick_LaserPointer()
        {
            try
            {
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                Progress.Show(MenuItemClick_LaserPointerMain);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private async void MenuItemClick_LaserPointerMain()
        {
            try
            {
                // SetLaserPointerState takes no target data here, and GlobalData.TargetSetData is
                // not reloaded afterwards.
                await Task.Run(() =>
                {
                    (Instance as HardwareControlMoterBellerioView).SetLaserPointerState();
                });

                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    FinishFragmentEx(null);
                });
            }
            catch (Exception ex)
            {
                // In the failure path the dismissal also goes through Dispatcher.Invoke and
                // tolerates a null Progress; the fragment stays open.
                this.Dispatcher.Invoke(() => { Progress?.Dismiss(); });
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ルミガイドクリック処理
        /// </summary>
        private void ItemMenuClick_Lumiguide()
        {
            try
            {
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                Progress.Show(MenuItemClick_LumiguideMain);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private async void MenuItemClick_LumiguideMain()
        {
            try
            {
                // Here Lumiguide runs on a background task behind a progress dialog and closes the
                // fragment only after the call succeeds.
                await Task.Run(() =>
                {
                    (Instance as HardwareControlMoterBellerioView).SetLumiguideState();
                });

                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    FinishFragmentEx(null);
                });
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() => { Progress?.Dismiss(); });
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
