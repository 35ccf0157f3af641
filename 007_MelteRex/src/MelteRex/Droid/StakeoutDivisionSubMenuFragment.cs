/*
 * Starts the division flow: the geometry chosen here (line, arc or curve) decides which division
 * logic is created into GlobalData.StakeoutDivisionLogic. A new GlobalData.StakeoutLogic is
 * created with it, and then the matching submenu opens. The reference-position and parameter steps
 * cast the shared logic to the type created here, so this choice decides which of those fragments
 * can use it.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.App.StakeoutDivisionSubMenuView;
using static ObveDex.Mobile.Common.SelectItemData;

using AApp = global::MelteRex.Droid;

namespace MelteRex.Droid
{
    /// <summary>
    /// 座標分割メニューFragmentクラスです
    /// </summary>
    [Register("MelteRex.Droid.StakeoutDivisionSubMenuFragment")]
    public class StakeoutDivisionSubMenuFragment : BaseFragment
    {

        /// <summary>
        /// 画面インスタンス作成処理
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>画面ベース</returns>
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new StakeoutDivisionSubMenuView();
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ViewDetail data = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                // Line is only the starting value; the switch runs only when GetMenuItem returns
                // true.
                MenuItem menuItem = MenuItem.Line;
                if (GetMenuItem<MenuItem>(data, ref menuItem))
                {
                    switch (menuItem)
                    {
                        case MenuItem.Line: // 直線に沿って
                            // Both shared logics are replaced on every choice, so picking again
                            // from this menu discards the state of the previous division.
                            GlobalData.StakeoutDivisionLogic = new StakeoutDivisionLineLogic(GlobalData.DataCenter);
                            GlobalData.StakeoutLogic = new StakeoutLogic(GlobalData.DataCenter);
                            this.StartFragmentEx(typeof(StakeoutDivisionSubMenuLineFragment));
                            break;
                        case MenuItem.Arc:  // 円周に沿って
                            // The circle submenu and circle reference step expect this
                            // StakeoutDivisionCircleLogic instance.
                            GlobalData.StakeoutDivisionLogic = new StakeoutDivisionCircleLogic(GlobalData.DataCenter);
                            GlobalData.StakeoutLogic = new StakeoutLogic(GlobalData.DataCenter);
                            this.StartFragmentEx(typeof(StakeoutDivisionSubMenuCircleFragment));
                            break;
                        case MenuItem.Curve:
                            // The curve submenu and curve parameter step cast the shared logic to
                            // this StakeoutDivisionCurveLogic.
                            GlobalData.StakeoutDivisionLogic = new StakeoutDivisionCurveLogic(GlobalData.DataCenter);
                            GlobalData.StakeoutLogic = new StakeoutLogic(GlobalData.DataCenter);
                            this.StartFragmentEx(typeof(StakeoutDivisionSubMenuCurveFragment));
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
