/*
 * Re-measure settings screen for the traverse error adjustment. Its OK button is captioned as
 * re-measure and opens a progress dialog that runs DoWork. DoWork has the view do its work with
 * GlobalData.TSControl. Then, through the Dispatcher, it opens SurveyTraversAllReMeasureFragment
 * with a parcel whose Bool is true. The dialog is dismissed in a finally block, so it closes
 * whether the work succeeds, throws, or finds no view of the expected type.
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
    /// [ロジック計算]誤差調整計算再測の測量設定
    /// </summary>
    public class SurveyTraverseReMeeasureSettingsFragment : BaseFragment
    {
        #region Method

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new SurveyTraverseReMeeasureSettingsView(GlobalData.SurveyTranverseLogic);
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
                ButtonOKCaption = AppResources.CommonCaption_ReMeasure;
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
        #endregion
        #region Method(Private)

        /// <summary>
        /// 実行処理
        /// </summary>
        private void DoWork()
        {
            try
            {
                var viewModel = Instance as SurveyTraverseReMeeasureSettingsView;
                if (viewModel != null)
                {
                    viewModel.DoWork(GlobalData.TSControl);
                    // The navigation is sent through the Dispatcher so the fragment starts on the
                    // UI thread, whichever thread the dialog runs DoWork on. It comes after
                    // viewModel.DoWork, so an exception from the work skips it.
                    this.Dispatcher.Invoke(() =>
                    {
                        ParcelableData data = new ParcelableData();
                        data.Bool = true;
                        StartFragmentEx(typeof(SurveyTraversAllReMeasureFragment), data);
                    });
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            finally
            {
                // When the view is not of the expected type, no navigation happens, but the dialog
                // is still closed here.
                Progress.Dismiss();
            }
        }

        #endregion
    }
}
