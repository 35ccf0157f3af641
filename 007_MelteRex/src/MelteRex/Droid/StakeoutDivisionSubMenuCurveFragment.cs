/*
 * Offers the two ways of dividing along a curve. For either choice it clears the shared curve
 * logic, records the coordinate-selection method and opens the curve parameter step, which comes
 * before the reference-position step. The menu view and its MenuItem values are the same ones the
 * line submenu uses.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.App.BaseReferncePositionData;
using static ObveDex.Mobile.App.StakeoutDivisionSubMenuLineView;
using static ObveDex.Mobile.Common.SelectItemData;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標分割-カーブに沿ってメニューFragmentクラスです
    /// </summary>
    [Register("MelteRex.Droid.StakeoutDivisionSubMenuCurveFragment")]
    public class StakeoutDivisionSubMenuCurveFragment : BaseFragment
    {

        /// <summary>
        /// 画面インスタンス作成処理
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面ベース</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // Shares the line submenu view, whose MenuItem values the switch below reads.
            return new StakeoutDivisionSubMenuLineView();
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ViewDetail data = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                // The shared logic is cast once to the curve logic that the division menu creates
                // for its curve choice.
                StakeoutDivisionCurveLogic StakeoutDivisionLogic = GlobalData.StakeoutDivisionLogic as StakeoutDivisionCurveLogic;
                MenuItem menuItem = MenuItem.Normal;
                // menuItem starts at Normal and is acted on only when GetMenuItem returns true;
                // values with no case are ignored.
                if (GetMenuItem<MenuItem>(data, ref menuItem))
                {
                    switch (menuItem)
                    {
                        case MenuItem.Normal: // 通常
                            // Clearing first discards values from an earlier division before the
                            // marker method is recorded.
                            StakeoutDivisionLogic.Clear();
                            StakeoutDivisionLogic.SelectWayCoord = DefSelectWayCoord.Marker;
                            this.StartFragmentEx(typeof(StakeoutDivisionCurvePrmFragment));
                            break;
                        case MenuItem.Reference: // 参照
                            StakeoutDivisionLogic.Clear();
                            // The reference-point method set here later makes isTarget true when a
                            // point goes to measurement.
                            StakeoutDivisionLogic.SelectWayCoord = DefSelectWayCoord.CenterReferencePoint;
                            this.StartFragmentEx(typeof(StakeoutDivisionCurvePrmFragment));
                            break;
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
