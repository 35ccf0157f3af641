/*
 * Lets the user pick an intersection type, then starts that flow with fresh shared state. The
 * tapped list item is resolved to a MenuItem value. Every handled value replaces both
 * GlobalData.CogoIntersectionLogic and GlobalData.CogoLogic before navigating, so the input screen
 * and the result tab never see data from an earlier run. The switch has no default, so an
 * unhandled value does nothing.
 */
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{    public class CogoIntersectionSubMenuFragment : BaseFragment
    {        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {            return new CogoIntersectionSubMenuView();
        }


		#region [[ event method ]]
		protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {            try
            {                CogoIntersectionSubMenuView.MenuItem menu = default;
                // Both conditions must hold: the adapter item is a ViewDetail, and GetMenuItem
                // maps it into menu. A tap on anything else is ignored.
                if (CustomFragmentAdapter.GetItem(sender, e) is ViewDetail viewDetail &&
                    SelectItemData.GetMenuItem(viewDetail, ref menu))
                {                    switch (menu)
                    {                        case CogoIntersectionSubMenuView.MenuItem.Inx4p:
                            GlobalData.CogoIntersectionLogic = new CogoIntersectionLogic(GlobalData.DataCenter);
                            // The new CogoLogic drops any earlier result coordinates and
                            // BackPageType; the intersection logic is rebuilt from the shared
                            // DataCenter.
                            GlobalData.CogoLogic = new CogoLogic();
                            // This branch opens its page with StartFragmentEx; the other three use
                            // StartFragment.
                            StartFragmentEx(typeof(CogoIntersection4PFragment));
                            break;

                        // The same reset of both logic objects as Inx4p, followed by the InxCL
                        // input screen.
                        case CogoIntersectionSubMenuView.MenuItem.InxCL:
                            GlobalData.CogoIntersectionLogic = new CogoIntersectionLogic(GlobalData.DataCenter);
                            GlobalData.CogoLogic = new CogoLogic();
                            StartFragment(typeof(CogoIntersectionCLFragment));
                            break;

                        // Inx2C gets the same fresh logic objects and opens its own input screen.
                        case CogoIntersectionSubMenuView.MenuItem.Inx2C:
                            GlobalData.CogoIntersectionLogic = new CogoIntersectionLogic(GlobalData.DataCenter);
                            GlobalData.CogoLogic = new CogoLogic();
                            StartFragment(typeof(CogoIntersection2CFragment));
                            break;

                        // The InxLP branch repeats the reset so that its view is built on a new
                        // intersection logic.
                        case CogoIntersectionSubMenuView.MenuItem.InxLP:
                            GlobalData.CogoIntersectionLogic = new CogoIntersectionLogic(GlobalData.DataCenter);
                            GlobalData.CogoLogic = new CogoLogic();
                            StartFragment(typeof(CogoIntersectionLPFragment));
                            break;
                    }
                }
            }            catch (Exception ex)
            {                MesBox.ShowUnexpected(ex);
            }
        }
		#endregion
	}
}
