/*
 * Settings screen for the traverse logic's check calculation, built on the shared
 * GlobalData.SurveyTranverseLogic. The view it creates gets a callback that refreshes the display
 * and rebinds the controls, so changes made inside the view are redrawn. Each instant update runs
 * the view's DoWork(false) and ignores its result. OK runs DoWork(true) and opens the station tab
 * screen only when that returns true. The option menu can start the instrument's initial setup,
 * and any exception in a handler is shown through MesBox.ShowUnexpected instead of escaping.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// [ロジック計算]センタリング誤差計算の計算設定
    /// </summary>
    public class SurveyTraverseConformPrmFragment : BaseInitSettFragment
    {
        #region Method

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The callback calls UpdateDisplay(false) and then ReinitializeControls. It reads
            // Instance at the moment it is invoked, so it acts on whatever view the fragment holds
            // at that time.
            return new SurveyTraverseConformPrmView(GlobalData.SurveyTranverseLogic, () =>
            {
                UpdateDisplay(false);
                ReinitializeControls(Instance);
            });
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        public override void OnStart()
        {
            try
            {
                // 親クラス呼び出し
                base.OnStart();

                // OKボタン
                VisibleButtonOK = true;
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// OKボタンクリック
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // 親クラス呼び出し
                base.OnButtonOKClick(sender, e);

                // Instance is typed as BaseView. The as-cast yields null when another view type is
                // held, and then the click does nothing beyond the base handling.
                var viewModel = Instance as SurveyTraverseConformPrmView;
                if (viewModel != null)
                {
                    // When DoWork(true) returns false the screen stays open and no navigation
                    // happens.
                    if (viewModel.DoWork(true))
                    {
                        // 既知点選択へ画面遷移
                        base.StartFragmentEx(typeof(SurveyTraverseStationTabFragment));
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 瞬時更新
        /// </summary>
        public override void OnDoWork()
        {
            try
            {
                var viewModel = Instance as SurveyTraverseConformPrmView;
                if (viewModel != null)
                {
                    // The result of DoWork(false) is not checked, so an instant update never leads
                    // to navigation.
                    viewModel.DoWork(false);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// オプションメニュー クリック時の処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected async override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            // Because the method is async, an exception thrown by DoInitialize after the await
            // still reaches this catch.
            try
            {
                base.OnOptionsItemSelected(sender, e);

                // item starts at the enum's zero value and is acted on only when GetMenuItem
                // returns true, so an unfilled value is never used.
                SurveyTraverseConformPrmView.OptionMenuItem item = 0;
                var viewModel = Instance as SurveyTraverseConformPrmView;
                if (SelectItemData.GetMenuItem(sender, ref item) && viewModel != null)
                {
                    // InitTSSetting is the only option handled here. Any other item does nothing
                    // after the base handling.
                    if (item == SurveyTraverseConformPrmView.OptionMenuItem.InitTSSetting)
                    {
                        // 器械初期設定
                        await viewModel.DoInitialize();
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
