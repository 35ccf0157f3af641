/*
 * Sub-menu for form-control data edit. A tapped list row is turned into a MenuItem through
 * SelectItemData.GetMenuItem, and the matching screen opens: user-entered cross sections, the road
 * cross-section tabs, or the regio map.
 */
using System;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

namespace MelteRex.Droid
{
    public class DataEditFormCtrlSubMenuFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            // The view is built from GlobalData.DataCenter, not from the dataCenter argument.
            return new DataEditFormCtrlSubMenuView(GlobalData.DataCenter);
        }

        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                ViewDetail detail = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                DataEditFormCtrlSubMenuView.MenuItem item = default(DataEditFormCtrlSubMenuView.MenuItem);
                // GetMenuItem fills item by ref; when it returns false, nothing is opened.
                if (SelectItemData.GetMenuItem(detail, ref item))
                {
                    // Menu values other than the three cases fall through the switch and do
                    // nothing.
                    switch (item)
                    {
                        // ユーザ手入力
                        case DataEditFormCtrlSubMenuView.MenuItem.USER_INPUT:
                            {
                                this.StartFragment(typeof(DataEditFormCtrlXSectionUserSelectFragment));
                                break;
                            }
                        // 路線横断
                        case DataEditFormCtrlSubMenuView.MenuItem.ROAD_XSECT:
                            {
                                this.StartFragment(typeof(DataEditFormCtrlXSectionSelectTabFragment));
                                break;
                            }
                        // 表台帳
                        case DataEditFormCtrlSubMenuView.MenuItem.REGIO_MAP:
                            {
                                this.StartFragment(typeof(DataEditFormCtrlRegioMapFragment));
                                break;
                            }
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
