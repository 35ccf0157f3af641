/*
 * Handles the reference-position input step for dividing along a circle. The view is built from
 * the shared GlobalData.StakeoutDivisionLogic cast to StakeoutDivisionCircleLogic, so the circle
 * option in the division menu must have created that logic first. View events are attached in
 * OnResume and released in OnStop, so they are active only while the screen is in front. OK shows
 * a progress dialog that runs DoWork; when the view reports success, DoWork opens the
 * point-selection tab screen. The options menu opens station setup, and each lifecycle and event
 * handler reports exceptions through MesBox instead of throwing them.
 */
using System;
using Android.Runtime;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.App.StakeoutDivisionCircleReferencePositionView;
using static ObveDex.Mobile.Common.SelectItemData;

namespace MelteRex.Droid
{
    /// <summary>
    /// 分割点座標入力 - 円周に沿ってFragmentクラスです
    /// </summary>
    [Register("MelteRex.Droid.StakeoutDivisionCircleReferencePositionFragment")]
    public class StakeoutDivisionCircleReferencePositionFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// 参照位置入力ビューのインスタンスを作成する処理のサブクラス実装
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>ビューのインスタンス(サブクラスから返却値の型の派生クラスを返却する)</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The as-cast gives null when the shared logic is a different division type, and that
            // null is passed to the view as it is.
            return new StakeoutDivisionCircleReferencePositionView(GlobalData.StakeoutDivisionLogic as StakeoutDivisionCircleLogic);
        }

        /// <summary>
        /// アクティビティがユーザに表示されているとき
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // Shows the OK button, which leads to OnButtonOKClick and the progress-driven
                // DoWork below.
                this.VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// アクティビティが前面に出てきた時
        /// </summary>
        public override void OnResume()
        {
            try
            {
                base.OnResume();

                // Instance holds the view made by OnCreateInstance; the type check skips the event
                // and control setup if no matching view exists.
                StakeoutDivisionCircleReferencePositionView view = Instance as StakeoutDivisionCircleReferencePositionView;
                if (view != null)
                {
                    // イベントを設定する
                    view.SetEvent();

                    // 再初期化処理
                    this.ReinitializeControls(view);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// アクティビティが背後に隠れた時
        /// </summary>
        public override void OnStop()
        {
            try
            {
                base.OnStop();

                // Pairs with SetEvent in OnResume, so a later resume starts without the handlers
                // attached last time.
                StakeoutDivisionCircleReferencePositionView view = Instance as StakeoutDivisionCircleReferencePositionView;
                if (view != null)
                {
                    // イベント解除
                    view.UnSetEvent();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ボタン「次へ」OKクリック時処理
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // A new dialog is created on each click, and Show is given DoWork as the work to
                // run while the creating message is displayed.
                this.Progress = new CustomProgressDialog(this.Activity);
                this.Progress.Message = AppResources.CommonMessage_ProgressCreating;
                this.Progress.Show(this.DoWork);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void DoWork()
        {
            // The success path and the catch both dismiss Progress, so the dialog closes whether
            // view.DoWork returns or throws.
            try
            {
                // 画面操作を実行する
                StakeoutDivisionCircleReferencePositionView view = Instance as StakeoutDivisionCircleReferencePositionView;
                if (view != null)
                {
                    // The true argument is passed to the view's DoWork, whose bool result decides
                    // whether the flow moves on.
                    bool ret = view.DoWork(true);

                    // ダイアログを閉じる
                    Progress.Dismiss();

                    // Only a true result opens the point-selection tabs; on false the user stays
                    // on this input screen.
                    if (ret)
                    {
                        // 次画面へ
                        this.StartFragmentEx(typeof(StakeoutDivisionPointSelectTabFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                // ダイアログを閉じる
                Progress.Dismiss();

                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        ///  オプションメニューが選択された時
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベントデータ</param>
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                StakeoutDivisionCircleReferencePositionView view = Instance as StakeoutDivisionCircleReferencePositionView;

                base.OnOptionsItemSelected(sender, e);

                // SetupOpenSelect is the starting value and the only one acted on; menuItem is
                // checked only when GetMenuItem returns true for the sender.
                OptionMenuItem menuItem = OptionMenuItem.SetupOpenSelect;
                if (SelectItemData.GetMenuItem<OptionMenuItem>(sender, ref menuItem))
                {
                    // Station setup opens as a separate activity module through the parent
                    // activity, not as a fragment in this flow.
                    if (menuItem == OptionMenuItem.SetupOpenSelect)
                    {
                        // 局設定
                        this.ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
