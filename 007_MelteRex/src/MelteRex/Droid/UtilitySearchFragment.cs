/*
 * Search (lock) utility screen. OK checks the target type, copies the view's target settings into
 * GlobalData.TargetSetData and disables OK. It then shows a cancellable progress dialog that runs
 * DoSearch, and cancelling the dialog calls the view's SearchCancel. DoSearch sets the
 * prism-locked event, runs the search, closes the dialog and shows the result on the UI thread. It
 * then closes the screen on success or re-enables OK. OnResume cancels any search on the TS
 * control, and an options menu item opens the joystick screen.
 */
namespace MelteRex.Droid
{
    using System;
    using Android.Content;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;

    /// <summary>
    /// ユーティリティ　サーチ(LOCK) サブ画面 (情報画面) (クラス) 
    /// </summary>
    public class UtilitySearchFragment : BaseFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // 設定はターゲット情報
            return new UtilitySearchView(GlobalData.TSControl);
        }

        /// <summary>
        /// Fragment の開始処理を実行します。
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // OK ボタンを使用
                this.VisibleButtonOK = true;
                this.ButtonOKCaption = AppResources.CommonCaption_Start;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Fragment の再開時の処理を実行します。
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();
                if (GlobalData.TSControl != null)
                {
                    // Called each time the fragment resumes, when the global TS control exists.
                    GlobalData.TSControl.CancelSearch();
                }
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// OK ボタンクリック時の処理（オーバーライド用）
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント データを格納しているクラス</param>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                UtilitySearchView target = this.Instance as UtilitySearchView;

                // ターゲット種類チェック
                if (!await target.CheckTargetType(GlobalData.TargetSetData))
                {
                    // A failed type check returns with OK still enabled and
                    // GlobalData.TargetSetData unchanged.
                    return;
                }

                // ターゲット種類・高さ取得
                GlobalData.TargetSetData.Copy(target.TargetSetData);

                // OK ボタンを無効化
                this.EnabledButtonOK = false;

                // cancelEvent is the dialog's cancel handler; the title is left empty and the
                // message comes from the view.
                this.Progress = new CustomProgressDialog(this.Activity, string.Empty, this.cancelEvent);
                this.Progress.Message = target.GetProgressMessage(GlobalData.TargetSetData);
                // Show runs DoSearch, which is async void and closes the dialog itself after the
                // search or on an exception.
                this.Progress.Show(this.DoSearch);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// サーチ 処理
        /// </summary>
        private async void DoSearch()
        {
            try
            {
                // The prism-locked event is set before the search and cleared in the finally
                // block, whether the search succeeds, fails or throws.
                GlobalData.TSControl.SetEnablePrismLockedEvent(false, true, true);

                // ターゲットサーチ実行
                var target = this.Instance as UtilitySearchView;
                if (target != null)
                {
                    // サーチ実行
                    bool res = await target.Search(true);

                    // サーチダイアログダイアログ消去
                    if (this.Progress != null && this.Progress.IsShowing)
                    {
                        // Dismissed only while still showing, then set to null so later code does
                        // not touch the closed dialog.
                        this.Progress.Dismiss();
                        this.Progress = null;
                    }

                    // メッセージ表示
                    if (this.Activity != null)
                    {
                        // The message and the navigation run on the UI thread; with no Activity,
                        // the message is skipped. Because the lambda is async, it gives control
                        // back at its first await, so the finally block below can clear the
                        // prism-locked event before the message is answered.
                        this.Activity.RunOnUiThread(async () =>
                        {
                            // res is replaced by ShowMessage's result, and that value, not the raw
                            // search result, decides between closing and retrying.
                            res = await target.ShowMessage(res);

                            // NGでなければメニュー画面に戻る
                            if (res == true)
                            {
                                // サーチ(LOCK)オプションメニューから遷移してきた場合は、
                                // 本画面からターゲット選択画面を表示し
                                // ボタンタップ操作でサーチ開始 → 成功 → 画面を閉じた場合、
                                // メニュー組ではなくターゲット選択画面の組が残ってしまっている問題の対応

                                // 画面遷移先が HardwareControlActivity のときのみ処理
                                // HardwareControlActivity でない場合はなにもしない
                                if (this.ActivityParents is HardwareControlActivity)
                                {
                                    // Fragment に戻る
                                    this.FinishModule(null);
                                }
                                else
                                {
                                    // Fragment に戻る
                                    this.FinishFragment(null);
                                }
                            }
                            else
                            {
                                // Any result other than true re-enables OK so the search can be
                                // started again.
                                this.EnabledButtonOK = true;
                            }
                        });
                    }
                }
            }
            catch (Exception exp)
            {
                // On an exception, the dialog is closed, the reference dropped and OK re-enabled
                // before the error is shown.
                this.Progress?.Dismiss();
                this.Progress = null;
                this.EnabledButtonOK = true;
                MesBox.ShowUnexpected(exp);
            }
            finally
            {
                if (GlobalData != null)
                {
                    GlobalData.TSControl?.ClearEnablePrismLockedEvent();
                }
            }
        }

        /// <summary>
        /// キャンセル処理
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント データを格納しているクラス</param>
        private void cancelEvent(object sender, DialogClickEventArgs e)
        {
            try
            {
                var target = this.Instance as UtilitySearchView;
                if (target != null)
                {
                    // Cancelling the dialog only forwards to the view's SearchCancel.
                    target.SearchCancel();
                }
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
        }

        /// <summary>
        /// オプションメニューのメニューが押下された際に呼び出されます。
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント データを格納しているクラス</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                // 基底クラスのイベントハンドラ実装を呼び出す
                base.OnOptionsItemSelected(sender, e);

                // メニューが押下された場合
                UtilitySearchView.OptionMenuItem optionMenuItem = default(UtilitySearchView.OptionMenuItem);
                // GetMenuItem fills optionMenuItem through ref and returns false when sender is
                // not a known item. JoystickSearch is the only value handled; any other does
                // nothing.
                if (SelectItemData.GetMenuItem(sender, ref optionMenuItem))
                {
                    switch (optionMenuItem)
                    {
                        case UtilitySearchView.OptionMenuItem.JoystickSearch:

                            // ジョイスティック画面で呼び出す
                            this.StartFragmentEx(typeof(UtilityJoystickFragment));

                            break;
                    }
                }
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
        }

        /// <summary>
        /// Fragment 停止前の処理を実行します。
        /// </summary>
        public override void OnPause()
        {
            try
            {
                base.OnPause();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// Fragment 破棄時の処理を実行します。
        /// </summary>
        public override void OnDestroy()
        {
            try
            {
                base.OnDestroy();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
    }
}
