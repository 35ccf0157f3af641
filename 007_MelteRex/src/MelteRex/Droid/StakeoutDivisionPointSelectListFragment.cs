/*
 * Lists the division targets and starts measurement for a tapped row. The tapped StakeoutInfo is
 * handed to GlobalData.StakeoutLogic, and BackPageType is set to the point-selection tab so that
 * returning from measurement comes back there. The chosen coordinate must pass
 * StakeoutTools.CheckSelectCoord against the current station before the measurement screen opens.
 */
using System;
using System.Drawing.Drawing2D;
using Android.Content;
using Android.OS;
using Android.Runtime;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using AApp = global::MelteRex.Droid;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標分割-座標選択-リストFragmentです
    /// </summary>
    [Register("MelteRex.Droid.StakeoutDivisionPointSelectListFragment")]
    public class StakeoutDivisionPointSelectListFragment : BaseCoordSelectListFragment
    {

        /// <summary>
        /// ビューのインスタンスを作成する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns></returns>
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The view receives the global DataCenter and the shared division logic, not the
            // dataCenter argument.
            return new StakeoutDivisionPointSelectListView(GlobalData.DataCenter, GlobalData.StakeoutDivisionLogic);
        }

        protected override async void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ViewObject data = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;

                StakeoutInfo stakeoutInfo = null;
                // SelectIndex is written as soon as click args exist, before the coordinate check,
                // so a rejected row still updates the stored index.
                if (e != null)
                {
                    // 選択行を取得
                    GlobalData.StakeoutLogic.SelectIndex = e.Position;
                    stakeoutInfo = data.SelectItemData.Data as StakeoutInfo;
                }

                if (stakeoutInfo != null && StakeoutTools.CheckSelectCoord(stakeoutInfo.TargetCoordinate, GlobalData.DataCenter.CurrentStation))
                {
                    // 現在選択中のStakeoutInfoを覚えておく
                    GlobalData.StakeoutLogic.StakeoutInfo = stakeoutInfo;
                    // 測定画面から戻ったらこの画面へ戻れるように
                    GlobalData.StakeoutLogic.BackPageType = typeof(StakeoutDivisionPointSelectTabFragment);

                    // isTarget is true only when the reference-point option was chosen in a
                    // geometry submenu, and it is passed to StartFragmentMeaasureEx together with
                    // the TS and GNSS measurement fragment types.
                    bool isTarget = (GlobalData.StakeoutDivisionLogic.SelectWayCoord == BaseReferncePositionData.DefSelectWayCoord.CenterReferencePoint);
                    await this.StartFragmentMeaasureEx(typeof(StakeoutMeasureFragment), typeof(StakeoutMeasureGNSSFragment), isTarget, false);
                }
            }
            catch (System.Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
