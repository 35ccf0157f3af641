/*
 * Manual-entry screen for one traverse raw measurement, which is held in
 * GlobalData.SelectData.TraverseTSRawData. When the parcel arrives, the code saves the record's
 * target height and gives the view a new TsuikaiTSRawData constructed from the shared record. The
 * view's slope-distance flag is then set from the incoming Bool. The left button, captioned 反転,
 * runs the view's CalcFlip and rebinds the controls. On OK the view's data is copied back into the
 * shared record, the saved target height is written again, and the screen finishes with the same
 * parcel.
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
    /// [測量]道路計算偏心測量
    /// </summary>
    public class SurveyTraverseMeasureManualFragment : BaseFragment
    {
        #region プロパティ

        /// <summary>目標点高</summary>
        protected Distance TargetHeight { get; set; }

        #endregion
        #region Method

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // TargetHeight stays Distance.DataEmpty until OnGetParcelableData reads it from the
            // shared record.
            TargetHeight = Distance.DataEmpty;
            return new SurveyTraverseMeasureManualView(GlobalData.DataCenter);
        }
        protected override void OnGetParcelableData()
        {
            try
            {
                // 親クラス呼び出し
                base.OnGetParcelableData();
                // The parcel is kept on the fragment because OK hands this same ParcelableData
                // back through Finish.
                this.ParcelableData = this.GetParcelableExtra();
                var viewModel = Instance as SurveyTraverseMeasureManualView;
                if (viewModel != null)
                {
                    // The height is saved before the view gets its own TsuikaiTSRawData. On OK it
                    // is written back after Copy, so the shared record keeps the height from entry
                    // whatever Copy brings over.
                    this.TargetHeight = GlobalData.SelectData.TraverseTSRawData.TargetHeight;
                    viewModel.TraverseTSRawData = new TsuikaiTSRawData(GlobalData.SelectData.TraverseTSRawData);
                    viewModel.ViewUseSlopeDistance.Item = this.ParcelableData.Bool;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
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

                // 「反転」ボタン
                VisibleButtonLeft = true;
                ButtonLeftCaption = "反転";
                // 「OK」ボタン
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
                var viewModel = Instance as SurveyTraverseMeasureManualView;
                if (viewModel != null)
                {
                    viewModel.DoWork();
                    // Order matters: Copy overwrites the shared record first, and SetTargetHeight
                    // then restores the height saved on entry.
                    GlobalData.SelectData.TraverseTSRawData.Copy(viewModel.TraverseTSRawData);
                    GlobalData.SelectData.TraverseTSRawData.SetTargetHeight(this.TargetHeight);
                    Finish(ParcelableData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// 「反転」ボタンクリック
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント情報</param>
        protected override void OnButtonLeftClick(object sender, EventArgs e)
        {
            try
            {
                var viewModel = Instance as SurveyTraverseMeasureManualView;
                if (viewModel != null)
                {
                    viewModel.CalcFlip();
                    // Rebinding after CalcFlip makes the controls show the values the view now
                    // holds.
                    this.ReinitializeControls(Instance);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
