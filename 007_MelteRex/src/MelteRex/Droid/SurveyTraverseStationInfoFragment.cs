using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// [ロジック]基準点情報
    /// </summary>
    public class SurveyTraverseStationInfoFragment : BaseFragment
    {
        #region Method

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyTraverseStationInfoView(GlobalData.SurveyTranverseLogic);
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
        /// [OK]ボタンクリック
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // 親クラス呼び出し
                base.OnButtonOKClick(sender, e);

                var viewModel = Instance as SurveyTraverseStationInfoView;
                if (viewModel != null)
                {
                    // DoWork(true) validates and commits the input; the instrument is touched only
                    // when it succeeds.
                    if (viewModel.DoWork(true))
                    {
                        //【補足】トータルステーション操作プログレスダイアログ表示
                        Progress = new CustomProgressDialog(this.Activity);
                        // 測定中ダイアログ表示
                        Progress.Message = AppResources.CommonMessage_ProgressDoing;
                        // ダイアログ表示
                        Progress.Show(DoWork);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Checks and stores the station tab's input as that tab's [OK] does, for the [OK] of the
        /// sibling tabs; true when the tabs hold no station tab.
        /// </summary>
        internal static bool DoWorkStationTab(WpfFragment parentFragment)
        {
            var tabFragment = parentFragment as WpfTabFragment;
            if (tabFragment != null)
            {
                foreach (var item in tabFragment.TabFragments)
                {
                    var stationFragment = item as SurveyTraverseStationInfoFragment;
                    if (stationFragment != null)
                    {
                        var viewModel = stationFragment.Instance as SurveyTraverseStationInfoView;
                        return viewModel != null && viewModel.DoWork(true);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 基準点情報入力完了時の処理
        /// </summary>
        private async void DoWork()
        {
            try
            {
                // The horizontal angle is set on the instrument before moving on to 1R measurement;
                // because the method is async void, an exception here is handled within this method.
                await SurveyTraverseStationInfoView.SetHAngle(GlobalData.TSControl);
                // 測定へ画面遷移
                this.Dispatcher.Invoke(() =>
                {
                    StartFragmentEx(typeof(SurveyTraverse1RMeasureFragment));
                    // Navigation and dismissal run together on the UI thread; if SetHAngle throws,
                    // the dialog is closed by the handler below instead.
                    Progress.Dismiss();
                });
            }
            catch (Exception ex)
            {
                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    MesBox.ShowUnexpected(ex);
                });
            }
        }

        public override void OnPause()
        {
            try
            {
                base.OnPause();

                var viewModel = Instance as SurveyTraverseStationInfoView;
                if (viewModel != null)
                {
                    // When leaving the tab, the input is saved with the non-committing pass so
                    // that no step is taken.
                    viewModel.DoWork(false); // 瞬時更新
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
