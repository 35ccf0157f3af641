using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// [ロジック]道路計算気象情報
    /// </summary>
    public class SurveyTraverseStationWeatherFragment : BaseFragment
    {
        #region Method

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view also takes the instrument control.
            return new SurveyTraverseStationWeatherView(GlobalData.SurveyTranverseLogic, GlobalData.TSControl);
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

                // The station tab's input is checked and stored first, as the station tab's OK does.
                if (!SurveyTraverseStationInfoFragment.DoWorkStationTab(ParentFragment))
                {
                    return;
                }

                //【補足】トータルステーション操作プログレスダイアログ表示
                Progress = new CustomProgressDialog(this.Activity);
                // 測定中ダイアログ表示
                Progress.Message = AppResources.CommonMessage_ProgressDoing;
                // ダイアログ表示
                Progress.Show(DoWork);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 基準点情報入力完了時の処理
        /// </summary>
        private async void DoWork()
        {
            try
            {
                // The horizontal angle is set through the station info view, shared by all three tabs;
                // if this throws, the dialog is dismissed and the error is shown.
                await SurveyTraverseStationInfoView.SetHAngle(GlobalData.TSControl);

                // 測定へ画面遷移
                this.Dispatcher.Invoke(() =>
                {
                    StartFragmentEx(typeof(SurveyTraverse1RMeasureFragment));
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

                var viewModel = Instance as SurveyTraverseStationWeatherView;
                if (viewModel != null)
                {
                    // When leaving the tab, the weather input is saved so that the other tabs' OK
                    // sees it.
                    viewModel.DoWork(); // 瞬時更新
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
