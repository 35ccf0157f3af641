/*
 * Work-information tab of the traverse station setup, built on the traverse logic. OK first has
 * the sibling station-info tab check and store its input through
 * SurveyTraverseStationInfoFragment.DoWorkStationTab, and stops if that fails. Otherwise it shows
 * a progress dialog that runs DoWork. DoWork awaits the horizontal-angle setting on the
 * instrument, then through the Dispatcher opens the 1R measurement screen and dismisses the
 * dialog. Every pause runs the view's DoWork as an instant update.
 */
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using SiteMeasure;
using System;

namespace MelteRex.Droid
{
    /// <summary>
    /// [ロジック]道路計算作業情報
    /// </summary>
    public class SurveyTraverseStationOperationFragment : BaseFragment
    {
        #region Method

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyTraverseStationOperationView(GlobalData.SurveyTranverseLogic);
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
                    // No dialog is left open here, since the dialog is created only after the
                    // check passes. DoWorkStationTab also returns true when the parent is not a
                    // WpfTabFragment.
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
            // Uses the same angle setting as the station tab; an exception skips the navigation
            // and closes the dialog.
            try
            {
                await SurveyTraverseStationInfoView.SetHAngle(GlobalData.TSControl);
            }
            catch (Exception ex)
            {
                // The dismissal and the error message run together in one dispatched action.
                this.Dispatcher.Invoke(() =>
                {
                    Progress.Dismiss();
                    MesBox.ShowUnexpected(ex);
                });
                return;
            }

            // 測定へ画面遷移
            this.Dispatcher.Invoke(() =>
            {
                // The next screen is started before the dialog is dismissed, both in the same
                // dispatched action.
                StartFragmentEx(typeof(SurveyTraverse1RMeasureFragment));
                Progress.Dismiss();
            });
        }

        public override void OnPause()
        {
            try
            {
                base.OnPause();

                var viewModel = Instance as SurveyTraverseStationOperationView;
                if (viewModel != null)
                {
                    // This runs on every pause, whether or not OK was pressed, and its result is
                    // not used.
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
