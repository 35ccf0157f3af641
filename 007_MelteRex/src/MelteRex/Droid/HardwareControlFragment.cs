/*
 * Runs the hardware control screen. It builds a HardwareControlMoterView on the shared
 * GlobalData.TSControl and subscribes to its toggle events. List taps and popup choices on a row
 * either open other screens through StartFragment or run device actions on that view. Most device
 * actions follow one pattern: a click handler stores a new CustomProgressDialog in the inherited
 * Progress property and hands a worker method to Show. The worker runs the view call inside
 * Task.Run, then dismisses the dialog and closes the screen with FinishFragmentEx, or dismisses it
 * and reports the exception. View events are attached in OnStart and detached in OnPause, and
 * SelectData carries the row chosen in OnListView_ItemMenuClick over to OnPopupMenu_ItemClick.
 */
using Android.OS;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;
using System.Threading.Tasks;

namespace MelteRex.Droid
{
    /// <summary>
    /// ビジョン 自動追尾画面フラグメントクラス
    /// </summary>
    public class HardwareControlFragment : BaseFragment
    {
        /// <summary>
        /// 機能インスタンス生成処理
        /// </summary>
        /// <param name="dataCenter">アプリケーションデータコンテナ</param>
        /// <returns>機能インスタンス</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view talks to the instrument through the shared GlobalData.TSControl. The
            // handlers below reach it later through the inherited Instance property, cast to
            // HardwareControlMoterView.
            var instance = new HardwareControlMoterView(GlobalData.TSControl);
            // Each toggle event is forwarded to a parameterless handler here. Auto lock, both
            // laser pointers and the track light go through a progress dialog and a background
            // task, while Lumiguide runs directly on the calling thread.
            instance.OnActionAutoLockChanged += () => { ItemMenuClick_AutoLock(); };
            instance.OnActionLaserPointerChanged += () => { ItemMenuClick_LaserPointer(); };
            instance.OnActionLaserPointerGreenChanged += () => { ItemMenuClick_LaserPointerGreen(); };
            instance.OnActionTrackLightChanged += () => { ItemMenuClick_TrackLight(); };

            instance.OnActionLumiguideChanged += () => { ItemMenuClick_Lumiguide(); };

            // The vision toggle applies the visibility change while the fragment is still open,
            // and only then closes it with FinishFragmentEx(null).
            instance.OnActionVisionChanged += () =>
            {
                //画面の解像度が変わるため
                VisionVisibleChange();
                FinishFragmentEx(null);
            };

            return instance;
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public override void OnStart()
        {
            // Exceptions in this lifecycle method are shown through MesBox.ShowUnexpected instead
            // of propagating.
            try
            {
                base.OnStart();
                // SetEvent runs after base.OnStart and only when Instance is a
                // HardwareControlMoterView. It pairs with UnSetEvent in OnPause, so the view's
                // events are attached only between start and pause.
                if (Instance is HardwareControlMoterView instance)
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
                // IsShowHardWare is cleared only while the fragment is attached to an activity.
                // When Activity is null, the flag is left as it is.
                if (Activity != null)
                {
                    GlobalData.IsShowHardWare = false;
                }
                // Events are detached before base.OnPause, the mirror of OnStart, where they are
                // attached after base.OnStart.
                if (Instance is HardwareControlMoterView instance)
                {
                    instance.UnSetEvent();
                }
                base.OnPause();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 再開処理
        /// </summary>
        public override void OnResume()
        {
            try
            {
                // InitializeVisionItem runs after base.OnResume and before Invalidate, so the
                // vision row is rebuilt and redrawn on every return to this screen.
                base.OnResume();
                ((Instance as HardwareControlMoterView)).InitializeVisionItem();
                // 一旦再描画
                Invalidate();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// リストビュークリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                var item = CustomFragmentAdapter.GetItem(sender, e);
                // The default value is only a placeholder that GetMenuItem fills through ref. The
                // switch runs only when GetMenuItem returns true; otherwise the tap is ignored.
                var menuItem = default(BaseHardwareControlMoterView.MenuItem);

                if (SelectItemData.GetMenuItem(item, ref menuItem))
                {
                    // Navigation items open their own screens through StartFragment. Any menu
                    // value not listed here falls to default and does nothing.
                    switch (menuItem)
                    {
                        case BaseHardwareControlMoterView.MenuItem.Bubble:
                            ItemMenuClick_Bubble(this, EventArgs.Empty);
                            break;
                        case BaseHardwareControlMoterView.MenuItem.Rotate:
                            ItemMenuClick_Rotate(this, EventArgs.Empty);
                            break;
                        case BaseHardwareControlMoterView.MenuItem.Search:
                            ItemMenuClick_Search(this, EventArgs.Empty);
                            break;
                        case BaseHardwareControlMoterView.MenuItem.JoyStick:
                            ItemMenuClick_JoyStick(this, EventArgs.Empty);
                            break;
                        case BaseHardwareControlMoterView.MenuItem.AutoFocus:
                            ItemMenuClick_AutoFocus(this, EventArgs.Empty);
                            break;
                        case BaseHardwareControlMoterView.MenuItem.TSMode:
                            ItemMenuClick_TSMode(this, EventArgs.Empty);
                            break;
                        case BaseHardwareControlMoterView.MenuItem.LockAndGo:
                            ItemMenuClick_LockAndGo(this, EventArgs.Empty);
                            break;
                        //ビジョンステータス表示切り替え
                        case BaseHardwareControlMoterView.MenuItem.StatusLight:
                            ItemMenuClick_StatusLight(this, EventArgs.Empty);
                            break;
                        case BaseHardwareControlMoterView.MenuItem.Startup:
                            ItemMenuClick_StartupMode(this, EventArgs.Empty);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 選択項目データ
        /// </summary>
        private BaseViewObject SelectData { get; set; }

        /// <summary>
        /// リストビュー詳細ボタンクリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                // Remembers which row's detail button was pressed, so OnPopupMenu_ItemClick can
                // tell rows apart by reference. The row is tried first as ViewDetail, then as
                // ViewBool, and SelectData stays null if it is neither.
                SelectData = CustomFragmentAdapter.GetItem(this.ListView, sender) as ViewDetail;
                if (SelectData == null)
                {
                    SelectData = CustomFragmentAdapter.GetItem(this.ListView, sender) as ViewBool;
                }
                // The popup is anchored to the pressed button and filled from the view's single
                // PopupMenu list. Because every row shows that same list, the meaning of a choice
                // depends on SelectData.
                CustomPopupMenu popup = new CustomPopupMenu(Activity, sender);
                popup.Show(SetPopupMenuClick(Instance.PopupMenu), false);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ポップアップメニュークリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                // The current view; its row objects are compared with SelectData by reference
                // below.
                var menu = (Instance as HardwareControlMoterView);

                // The base handler runs before the row-specific action.
                base.OnPopupMenu_ItemClick(sender, e);

                // FocusPointDisplay is only the starting value. GetMenuItem receives it by ref,
                // and the switches use whatever it holds after a true return.
                BaseHardwareControlMoterView.PopupMenuItem ptem = BaseHardwareControlMoterView.PopupMenuItem.FocusPointDisplay;

                if (SelectItemData.GetMenuItem(sender, ref ptem))
                {
                    // The same popup item means different things per row. On the auto-focus row it
                    // opens AppSettAutoFocusFragment; on the green laser row it goes to
                    // ItemMenuClick_Settings; on any other row nothing happens.
                    if (SelectData == menu.ViewAutoFocus)
                    {
                        switch (ptem)
                        {
                            case BaseHardwareControlMoterView.PopupMenuItem.FocusPointDisplay:
                                StartFragment(typeof(AppSettAutoFocusFragment), null);
                                break;
                            default:
                                break;
                        }
                    }
                    else if (SelectData == menu.ViewLaserGreen)
                    {
                        switch (ptem)
                        {
                            case BaseHardwareControlMoterView.PopupMenuItem.FocusPointDisplay:
                                ItemMenuClick_Settings(this, EventArgs.Empty);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// コンパス、気泡管クリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_Bubble(object sender, EventArgs e)
        {
            try
            {
                // Opens the bubble screen without passing data; this fragment is not finished, so
                // the user comes back to it.
                StartFragment(typeof(UtilityBubbleFragment), null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 旋回クリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_Rotate(object sender, EventArgs e)
        {
            try
            {
                // Rotate, search and joystick open tab container fragments rather than single
                // screens.
                StartFragment(typeof(UtilityRotateTabVisionFragment), null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 探す/一覧クリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_Search(object sender, EventArgs e)
        {
            try
            {
                StartFragment(typeof(UtilitySearchTabVisionFragment), null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ジョイスティッククリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_JoyStick(object sender, EventArgs e)
        {
            try
            {
                // UtilityJoystickTabVisionFragment pairs a Search tab with a Joystick tab and
                // selects the Joystick tab on its first start.
                StartFragment(typeof(UtilityJoystickTabVisionFragment), null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// TSモードクリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_TSMode(object sender, EventArgs e)
        {
            try
            {
                StartFragment(typeof(UtilityTSModeFragment), null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ロック&ゴークリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_LockAndGo(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 物的点自動取得クリック処理
        /// </summary>
        private void ItemMenuClick_AutoLock()
        {
            try
            {
                // A new dialog replaces whatever Progress held before. Show receives the worker
                // method, and the worker ends by dismissing this same dialog.
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                Progress.Show(MenuItemClick_AutoLockMain);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// async void: exceptions are caught here, because nothing awaits this method. On failure,
        /// Progress is dismissed.
        /// </summary>
        private async void MenuItemClick_AutoLockMain()
        {
            try
            {
                // The async setter is awaited inside Task.Run with the current
                // GlobalData.TargetSetData. TargetSetReg.ReadCurrent() then reloads that global,
                // so it holds a fresh read after the change instead of the object passed in.
                await Task.Run(async () =>
                {
                    await (Instance as HardwareControlMoterView).SetAutoLockAsync(GlobalData.TargetSetData);
                    GlobalData.TargetSetData = TargetSetReg.ReadCurrent();
                });


                // On success, the dialog is dismissed and the fragment closed inside
                // Dispatcher.Invoke. On failure, the catch dismisses the dialog and reports the
                // error, and the fragment stays open.
                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    FinishFragmentEx(null);
                });
            }
            catch (Exception ex)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// レーザーポインタークリック処理
        /// </summary>
        private void ItemMenuClick_LaserPointer()
        {
            try
            {
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                // Same flow as auto lock, with MenuItemClick_LaserPointerMain as the worker.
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
                // SetLaserPointerState is called synchronously, so Task.Run takes a plain lambda.
                // The target data is still reloaded afterwards.
                await Task.Run(() =>
                {
                    (Instance as HardwareControlMoterView).SetLaserPointerState(GlobalData.TargetSetData);
                    GlobalData.TargetSetData = TargetSetReg.ReadCurrent();
                });

                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    FinishFragmentEx(null);
                });
            }
            catch (Exception ex)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// レーザーポインタークリック処理
        /// </summary>
        private void ItemMenuClick_LaserPointerGreen()
        {
            try
            {
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                // The green laser toggle follows the same flow; its worker awaits an async setter.
                Progress.Show(MenuItemClick_LaserPointerGreenMain);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private async void MenuItemClick_LaserPointerGreenMain()
        {
            try
            {
                await Task.Run(async () =>
                {
                    await (Instance as HardwareControlMoterView).SetLaserPointerGreenStateAsync(GlobalData.TargetSetData);
                    GlobalData.TargetSetData = TargetSetReg.ReadCurrent();
                });

                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    FinishFragmentEx(null);
                });
            }
            catch (Exception ex)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 設定クリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_Settings(object sender, EventArgs e)
        {
            try
            {
                // The settings screen depends on the instrument series. When IsSXSeries is true it
                // opens UtilityLaserPointerGreenSettingFragment; otherwise it opens the SSeries
                // variant.
                if ((Instance as HardwareControlMoterView).IsSXSeries)
                {
                    StartFragment(typeof(UtilityLaserPointerGreenSettingFragment), null);
                }
                else
                {
                    StartFragment(typeof(UtilityLaserPointerGreenSettingSSeriesFragment), null);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// トラックライトクリック処理
        /// </summary>
        private void ItemMenuClick_TrackLight()
        {
            try
            {
                Progress = new CustomProgressDialog(Activity);
                Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_ProgressDoing;
                // Same progress-dialog flow for the track light.
                Progress.Show(ItemMenuClick_TrackLightMain);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private async void ItemMenuClick_TrackLightMain()
        {
            try
            {
                // The track light call takes no target data, and GlobalData.TargetSetData is not
                // reloaded afterwards, unlike the laser and auto-lock workers.
                await Task.Run(() =>
                {
                    (Instance as HardwareControlMoterView).SetTrackLightState();
                });

                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    FinishFragmentEx(null);
                });
            }
            catch (Exception ex)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ルミガイドクリック処理
        /// </summary>
        private void ItemMenuClick_Lumiguide()
        {
            // Unlike the other toggles, Lumiguide runs on the calling thread with no progress
            // dialog, and the fragment is closed right after the call returns.
            try
            {
                (Instance as HardwareControlMoterView).SetLumiguideState();
                //画面の解像度が変わるため
                FinishFragmentEx(null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// オートフォーカスクリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_AutoFocus(object sender, EventArgs e)
        {
            try
            {
                Progress = new CustomProgressDialog(Activity);
                // The dialog shows the auto-focus message instead of the generic progress one.
                Progress.Message = ObveDex.Mobile.App.AppResources.CommonMessage_AutoFocusing;
                Progress.Show(ItemMenuClick_AutoFocusMain);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private async void ItemMenuClick_AutoFocusMain()
        {
            try
            {
                // AutoFocus runs on a background thread so the dialog stays responsive while
                // focusing.
                await Task.Run(() =>
                {
                    (Instance as HardwareControlMoterView).AutoFocus();
                });

                // After auto-focus only the dialog is dismissed; the fragment is not finished, so
                // the user stays on this screen.
                Progress.Dismiss();
            }
            catch (Exception ex)
            {
                Progress.Dismiss();
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ビジョンステータス表示切り替え クリック処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_StatusLight(object sender, EventArgs e)
        {
            try
            {
                // Opens the vision status light settings screen; this fragment stays underneath
                // it.
                StartFragment(typeof(UtilityStatusLightSettingFragment), null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 起動モードChange処理
        /// </summary>
        /// <param name="sender">イベント発生源</param>
        /// <param name="e">イベント情報</param>
        private void ItemMenuClick_StartupMode(object sender, EventArgs e)
        {
            try
            {
                // Opens the startup mode settings screen in the same way.
                StartFragment(typeof(UtilityStartupModeSettingFragment), null);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
