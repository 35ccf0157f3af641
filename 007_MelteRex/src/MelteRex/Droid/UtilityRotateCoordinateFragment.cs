/*
 * 3D coordinate correction screen. OK, captioned Start, first runs JobRoadCheck and calls the
 * view's Rotate only when it passes, keeping OK disabled while Rotate runs. JobRoadCheck passes
 * only when a job is open and station setup is done. In the other two cases it asks the user and
 * may open the job manager or station setup, but returns false either way.
 */
namespace MelteRex.Droid
{
    using System;
    using System.Threading.Tasks;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;

    /// <summary>
    /// ユーティリティ　３D座標補正画面 (クラス) 
    /// </summary>
    public class UtilityRotateCoordinateFragment : BaseReferencePositionFragment
    {
        /// <summary>
        /// 継承先 Fragment のインスタンスを生成します。
        /// </summary>
        /// <param name="dataCenter">画面間共有データ</param>
        /// <returns>継承先のインスタンス。</returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The dataCenter argument is not used; the view takes GlobalData.DataCenter and the
            // global TS control.
            return new UtilityRotateCoordinateView(GlobalData.DataCenter, GlobalData.TSControl);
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
                var target = this.Instance as UtilityRotateCoordinateView;
                if (target != null)
                {
                    // A failed check leaves the button enabled and Rotate not started.
                    if (await this.JobRoadCheck())
                    {
                        // The button stays disabled while Rotate runs so it cannot be started
                        // twice; it is re-enabled when Rotate ends, even if Rotate throws.
                        this.EnabledButtonOK = false;
                        try
                        {
                            await target.Rotate();
                        }
                        finally
                        {
                            this.EnabledButtonOK = true;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                MesBox.ShowUnexpected(exp);
            }
        }

        /// <summary>
        /// ジョブチェックを行います。
        /// </summary>
        /// <returns>通過判定</returns>
        private async Task<bool> JobRoadCheck()
        {
            var jobRoadCheck = new JobRoadCheck(GlobalData.DataCenter);

            // Example: with no job open, the user is asked to select one. Answering yes opens the
            // job manager, and the method still returns false, so OK does nothing further.
            if (!jobRoadCheck.IsOpenJob)
            {
                // ジョブ選択
                if (await jobRoadCheck.ShowQuestion_SelectJob())
                {
                    // ジョブ マネージャーに移動
                    this.ActivityParents.StartActivityModule(typeof(JobManagerActivity));
                }
            }
            else if (!jobRoadCheck.IsStationSetupDone)
            {
                // ステーションセットアップ選択
                if (await jobRoadCheck.ShowQuestion_SelectStationSetup(false))
                {
                    // ステーションセットアップに移動
                    this.ActivityParents.StartActivityModule(typeof(StationSetupActivity));
                }
            }
            else
            {
                // Reached only with an open job and completed station setup; this is the single
                // path that returns true.
                return true;
            }

            // Both question branches fall through to here, whatever the user answered.
            return false;
        }
    }
}
