/*
 * Horizontal angle correction screen for the coordinate axes. OK, captioned Start, runs the view's
 * Rotate behind a progress dialog. The left button, captioned 0Set, sets the horizontal angle to
 * zero through the view and then clears the stored station result and horizontal offset. The list
 * item menu flips an item's state and redraws. The view is built from GlobalData rather than from
 * the data passed to OnCreateInstance.
 */
namespace MelteRex.Droid
{
    using System;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;

    /// <summary>
    /// ユーティリティ　座標軸補正（角度補正）画面 (クラス) 
    /// </summary>
    public class UtilityRotateAngleFragment : BaseFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Ignores the dataCenter argument and uses GlobalData.DataCenter together with the
            // global TS control.
            return new UtilityRotateAngleView(GlobalData.DataCenter, GlobalData.TSControl);
        }

        /// <summary>
        /// Fragment の開始処理を実行します。
        /// </summary>
        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // OK ボタン
                this.VisibleButtonOK = true;
                this.ButtonOKCaption = AppResources.CommonCaption_Start;

                // 左ボタン
                this.VisibleButtonLeft = true;
                this.ButtonLeftCaption = AppResources.CommonCaption_0Set;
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
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                this.Progress = new CustomProgressDialog(this.Activity);
                this.Progress.Message = AppResources.CommonMessage_ProgressDoing;
                // The progress dialog runs DoWork. Because DoWork is async void, it closes the
                // dialog itself, on success and on failure alike.
                this.Progress.Show(this.DoWork);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ３D座標補正計算 処理
        /// </summary>
        private async void DoWork()
        {
            try
            {
                // 補正計算
                var target = this.Instance as UtilityRotateAngleView;
                if (target != null)
                {
                    await target.Rotate();
                }

                // Also reached when the view cast fails, so the dialog is closed even if nothing
                // was rotated.
                if (this.Progress != null)
                {
                    this.Progress.Dismiss();
                }
            }
            catch (Exception ex)
            {
                if (this.Progress != null)
                {
                    this.Progress.Dismiss();
                }

                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ボタンクリック時の処理（オーバーライド用）
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベント データを格納しているクラス</param>
        protected override async void OnButtonLeftClick(object sender, EventArgs e)
        {
            try
            {
                var target = this.Instance as UtilityRotateAngleView;
                if (target != null)
                {
                    // The two stored values are cleared only after SetHA0 finishes without
                    // throwing; if it fails, they stay as they were.
                    await target.SetHA0();

                    // 方位角評定結果クリア
                    JobReturnPrmIO.WriteStation(-1, false);

                    // 水平回転補正値クリア
                    JobReturnPrmIO.WriteHAOffset(Angle.DataEmpty);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                var target = this.Instance as UtilityRotateAngleView;
                // Both the clicked item and the view must resolve; otherwise the click is ignored.
                var item = CustomFragmentAdapter.GetItem(this.ListView, sender) as ViewObject;

                if (item != null && target != null)
                {
                    target.FlipState(item);
                    // Redraws the list so the flipped state is shown.
                    this.Invalidate();
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
