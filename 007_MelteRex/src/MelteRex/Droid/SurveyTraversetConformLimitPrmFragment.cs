/*
 * Settings screen for the traverse logic's limit check. Its view asks for redraws through an
 * Invalidate event that this fragment forwards to its own Invalidate. On every resume the view
 * reinitialises and the controls are rebound. Instant updates and OK both run the view's DoWork,
 * and OK opens the station tab screen only when DoWork returns true.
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
    /// [ロジック計算]IPバレ誤差計算の計算設定
    /// </summary>
    public class SurveyTraversetConformLimitPrmFragment : BaseInitSettFragment
    {
        #region Method

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The handler is attached before the view is returned, so every redraw request the
            // view raises reaches this fragment.
            var viewModel = new SurveyTraversetConformLimitPrmView(GlobalData.SurveyTranverseLogic);
            //ビューの再描画要求を取得
            viewModel.Invalidate += new Action(() =>
            {
                //ビューの再描画
                this.Invalidate();
            });
            return viewModel;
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

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                var viewModel = Instance as SurveyTraversetConformLimitPrmView;
                if (viewModel != null)
                {
                    // OnInitialzeView runs before ReinitializeControls so the rebound controls
                    // reflect the reinitialised view. This repeats on each resume, not only the
                    // first.
                    viewModel.OnInitialzeView();
                    this.ReinitializeControls(Instance);
                }
            }
            catch (System.Exception ex)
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

                var viewModel = Instance as SurveyTraversetConformLimitPrmView;
                if (viewModel != null)
                {
                    // Unlike the instant update, OK acts on DoWork's result: false keeps this
                    // screen open.
                    if (viewModel.DoWork())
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
                var viewModel = Instance as SurveyTraversetConformLimitPrmView;
                if (viewModel != null)
                {
                    viewModel.DoWork();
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
