/*
 * Sub-menu of the angle-distance activity. Picking either entry replaces
 * GlobalData.CogoAngleDistanceLogic and GlobalData.CogoLogic with new instances, so each run
 * starts from new shared state. It then opens the angle input screen or the coordinate input
 * screen.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class CogoAngleDistanceSubMenuFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new CogoAngleDistanceSubMenuView();
        }

        #region UIEventsListeners
        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try {
                var item = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                // menu starts as the enum's zero value and is used only when GetMenuItem resolves
                // the tapped ViewDetail. Entries other than the two cases below do nothing.
                CogoAngleDistanceSubMenuView.MenuItem menu = (CogoAngleDistanceSubMenuView.MenuItem)0;
                if (SelectItemData.GetMenuItem<CogoAngleDistanceSubMenuView.MenuItem>(item, ref menu)) {
                    switch (menu)
                    {
                        case CogoAngleDistanceSubMenuView.MenuItem.ANGLE_DISTANCE:
                            // Both logics are rebuilt before the next screen opens, because that
                            // screen reads them through GlobalData when it creates its view.
                            GlobalData.CogoAngleDistanceLogic = new CogoAngleDistanceLogic(GlobalData.DataCenter);
                            GlobalData.CogoLogic = new CogoLogic();
                            StartFragmentEx(typeof(CogoAngleDistanceAngleFragment), (Action)null);
                            break;
                        case CogoAngleDistanceSubMenuView.MenuItem.COORDINATE_OFFSET:
                            GlobalData.CogoAngleDistanceLogic = new CogoAngleDistanceLogic(GlobalData.DataCenter);
                            GlobalData.CogoLogic = new CogoLogic();
                            StartFragmentEx(typeof(CogoAngleDistanceCoordFragment), (Action)null);
                            break;
                    }
                }
            }
            catch (Exception ex) {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
