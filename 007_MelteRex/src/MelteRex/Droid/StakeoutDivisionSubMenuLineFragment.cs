/*
 * Offers the two ways of dividing along a straight line. For either choice it clears the shared
 * division logic, records the coordinate-selection method and opens the line reference-position
 * step. The submenu view supplies the MenuItem values read here.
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
    /// 座標分割-直線に沿ってメニューFragmentクラスです
    /// </summary>
    [Register("MelteRex.Droid.StakeoutDivisionSubMenuLineFragment")]
    public class StakeoutDivisionSubMenuLineFragment : BaseFragment
    {

        /// <summary>
        /// 画面インスタンス作成処理
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面ベース</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new StakeoutDivisionSubMenuLineView();
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ViewDetail data = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                MenuItem menuItem = MenuItem.Normal;
                // Normal is the starting value; menuItem is switched on only when GetMenuItem
                // returns true, and a value with no case does nothing.
                if (GetMenuItem<MenuItem>(data, ref menuItem))
                {
                    switch (menuItem)
                    {
                        case MenuItem.Normal:
                            // Clear runs before SelectWayCoord is set, so earlier values are
                            // dropped and the chosen method survives.
                            GlobalData.StakeoutDivisionLogic.Clear();
                            GlobalData.StakeoutDivisionLogic.SelectWayCoord = DefSelectWayCoord.Marker;
                            this.StartFragmentEx(typeof(StakeoutDivisionLineReferencePositionFragment));
                            break;
                        case MenuItem.Reference:
                            GlobalData.StakeoutDivisionLogic.Clear();
                            // CenterReferencePoint later makes isTarget true when a point from the
                            // list or map is sent to measurement.
                            GlobalData.StakeoutDivisionLogic.SelectWayCoord = DefSelectWayCoord.CenterReferencePoint;
                            this.StartFragmentEx(typeof(StakeoutDivisionLineReferencePositionFragment));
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
