/*
 * Shows the division targets on a CAD map and starts measurement for the target the view holds as
 * selected, either from OK or when a map entity is tapped. The hand-off matches the list tab:
 * check the coordinate against the current station, store the StakeoutInfo, set BackPageType to
 * the tab screen, then open the TS or GNSS measurement screen. The map viewport is stored in
 * GlobalData.ZoomRangeLocal on pause and reapplied on resume, and the division activity clears it
 * when it is destroyed.
 */
using System;
using System.Drawing.Drawing2D;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using AApp = global::MelteRex.Droid;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標分割-座標選択-マップFragment
    /// </summary>
    public class StakeoutDivisionPointSelectMapFragment : BaseCoordSelectMapFragment
    {

        /// <summary>
        /// ビューのベースを作成する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns></returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // setupDone stays false for GNSS instruments; for TS instruments it reflects whether
            // the current station has been set up, and it is passed to the map view.
            bool setupDone = false;
            if (!ConnectInstrumnetStylePrmIO.IsGNSS)
            {
                // TS機器の場合現在局が設定されているか
                setupDone = dataCenter.CurrentStation.SetupDone;
            }
            return new StakeoutDivisionPointSelectMapView(GlobalData.DataCenter, GlobalData.StakeoutDivisionLogic, setupDone);
        }

        /// <summary>
        /// CADコントロールのエンティティクリック時処理
        /// </summary>
        protected override void OnCacControlEntityClickedCallback()
        {
            // 次画面へ
            this.OnButtonOKClick(this, EventArgs.Empty);
        }

        /// <summary>
        /// ボタン「測定」「次へ」OKクリック時処理
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">イベントデータ</param>
        protected override async void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // The target comes from the view's StakeoutInfo; with no view or no selection, the
                // click does nothing.
                StakeoutDivisionPointSelectMapView view = this.Instance as StakeoutDivisionPointSelectMapView;
                StakeoutInfo stakeoutInfo = null;
                if (view != null)
                {
                    stakeoutInfo = view.StakeoutInfo;
                }

                // A coordinate that fails CheckSelectCoord against the current station leaves the
                // shared stakeout logic unchanged.
                if (stakeoutInfo != null && StakeoutTools.CheckSelectCoord(stakeoutInfo.TargetCoordinate, GlobalData.DataCenter.CurrentStation))
                {
                    // 現在選択中のStakeoutInfoを覚えておく
                    GlobalData.StakeoutLogic.StakeoutInfo = stakeoutInfo;
                    // 測定画面から戻ったらこの画面へ戻れるように
                    GlobalData.StakeoutLogic.BackPageType = typeof(StakeoutDivisionPointSelectTabFragment);

                    // isTarget is true only for the reference-point option, as in the list tab, so
                    // both tabs open measurement the same way.
                    bool isTarget = (GlobalData.StakeoutDivisionLogic.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.CenterReferencePoint);
                    await this.StartFragmentMeaasureEx(typeof(StakeoutMeasureFragment), typeof(StakeoutMeasureGNSSFragment), isTarget, false);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// ズーム保存するかどうかを取得
        /// </summary>
        protected override bool SaveZoomRange
        {
            // Zoom is kept in this class through GlobalData.ZoomRangeLocal in OnPause and
            // OnResume.
            get { return false; }
        }

        public override void OnResume()
        {
            try
            {
                base.OnResume();

                StakeoutDivisionPointSelectMapView view = Instance as StakeoutDivisionPointSelectMapView;
                if (view != null)
                {
                    // The CAD control is looked up again on each resume from the image view and
                    // the view's control type.
                    CadControl cadControl = BaseSelectMapFragment.GetCadControl(CadControlImageView, view.CadControlType);
                    // If nothing is stored, as after the activity clears the value on destroy, the
                    // control keeps its current extent.
                    if (cadControl != null)
                    {
                        // ズーム範囲が保存されているなら
                        if (GlobalData.ZoomRangeLocal != null)
                        {
                            // ズーム
                            cadControl.ZoomWindow(GlobalData.ZoomRangeLocal);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnPause()
        {
            try
            {
                base.OnPause();

                StakeoutDivisionPointSelectMapView view = Instance as StakeoutDivisionPointSelectMapView;
                if (view != null)
                {
                    CadControl cadControl = BaseSelectMapFragment.GetCadControl(CadControlImageView, view.CadControlType);
                    if (cadControl != null)
                    {
                        // Saved on every pause, so leaving for measurement or another tab and
                        // coming back restores the same viewport in OnResume.
                        GlobalData.ZoomRangeLocal = cadControl.GetCurrentViewport();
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
