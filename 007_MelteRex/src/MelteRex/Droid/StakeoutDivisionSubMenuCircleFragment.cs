/*
 * Offers the two ways of dividing along a circle. For either choice it clears the shared division
 * logic, records the coordinate-selection method and opens the circle reference-position step. The
 * menu comes from StakeoutDivisionSubMenuLineView, and its MenuItem values are used here.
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
    /// 座標分割-円周に沿ってメニューFragmentクラスです
    /// </summary>
    [Register("MelteRex.Droid.StakeoutDivisionSubMenuCircleFragment")]
    public class StakeoutDivisionSubMenuCircleFragment : BaseFragment
    {

        /// <summary>
        /// 画面インスタンス作成処理
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面ベース</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The same view is used by the line and curve submenus; the MenuItem type switched on
            // below comes from it.
            return new StakeoutDivisionSubMenuLineView();
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ViewDetail data = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                // Normal is only the starting value; menuItem is switched on only when GetMenuItem
                // returns true, and a value with no case does not navigate.
                MenuItem menuItem = MenuItem.Normal;
                if (GetMenuItem<MenuItem>(data, ref menuItem))
                {
                    switch (menuItem)
                    {
                        // 通常
                        case MenuItem.Normal:
                            // Clear runs before SelectWayCoord is set, so values from an earlier
                            // run are dropped and the new method is not wiped by the clear.
                            GlobalData.StakeoutDivisionLogic.Clear();
                            GlobalData.StakeoutDivisionLogic.SelectWayCoord = DefSelectWayCoord.Marker;
                            this.StartFragmentEx(typeof(StakeoutDivisionCircleReferencePositionFragment));
                            break;
                        // 参照
                        case MenuItem.Reference:
                            GlobalData.StakeoutDivisionLogic.Clear();
                            // CenterReferencePoint is the value that later makes isTarget true
                            // when a point is sent to measurement.
                            GlobalData.StakeoutDivisionLogic.SelectWayCoord = DefSelectWayCoord.CenterReferencePoint;
                            this.StartFragmentEx(typeof(StakeoutDivisionCircleReferencePositionFragment));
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
