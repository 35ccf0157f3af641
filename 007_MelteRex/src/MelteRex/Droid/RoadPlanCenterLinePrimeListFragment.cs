/*
 * Lists the centre line's prime rows from the shared road plan data. Unlike the other lists, a tap
 * both stores the row and opens its detail fragment, and the popup Detail item does the same for
 * the current selection. The option menu opens the whole-line map or toggles whether element
 * points or intermediate points are shown. Each toggle rebuilds the view's rows, rebinds the
 * controls and asks the activity to redraw its options menu. OnResume rebuilds the rows and
 * controls too, so each return to this fragment shows freshly built rows.
 */
namespace MelteRex.Droid
{
    using Android.Widget;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;
    using System;

    public class RoadPlanCenterLinePrimeListFragment : BaseRoadPlanListFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.JobLogic.RoadPlanData.RoadPlanCenterLinePrimeListView;
        }

        public override void OnResume()
        {
            // The rows are rebuilt before base.OnResume. If Instance is not the prime list view,
            // the refresh is skipped and only the base resume runs.
            RoadPlanCenterLinePrimeListView primeListView = this.Instance as RoadPlanCenterLinePrimeListView;
            if (primeListView != null)
            {
                primeListView.OnInitialzeView();
                ReinitializeControls(primeListView);
            }
            base.OnResume();
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // SelectData must be set first, because ItemMenuClick_Detail reads it to find the
                // row index.
                this.SelectData = CustomFragmentAdapter.GetItem(sender, e);
                this.ItemMenuClick_Detail(sender, e);
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                // MapAll is only the starting value of the ref argument.
                RoadPlanCenterLinePrimeListView.OptionMenuItem menuItem = RoadPlanCenterLinePrimeListView.OptionMenuItem.MapAll;
                if (!SelectItemData.GetMenuItem<RoadPlanCenterLinePrimeListView.OptionMenuItem>(sender, ref menuItem))
                {
                    return;
                }
                RoadPlanCenterLinePrimeListView.OptionMenuItem menuItem2 = menuItem;
                // Items not listed reach default and do nothing.
                switch (menuItem2)
                {
                    case RoadPlanCenterLinePrimeListView.OptionMenuItem.MapAll:
                        this.ItemMenuClick_MapAll(this, EventArgs.Empty);
                        return;
                    case RoadPlanCenterLinePrimeListView.OptionMenuItem.ElementPnt:
                        this.ItemMenuClick_ElementPnt(this, EventArgs.Empty);
                        return;
                    case RoadPlanCenterLinePrimeListView.OptionMenuItem.IntermediatePnt:
                        this.ItemMenuClick_IntermediatePnt(this, EventArgs.Empty);
                        break;

                    default: return;
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);
                RoadPlanCenterLinePrimeListView.PopupMenuItem menuItem = RoadPlanCenterLinePrimeListView.PopupMenuItem.Detail;
                if (!SelectItemData.GetMenuItem<RoadPlanCenterLinePrimeListView.PopupMenuItem>(sender, ref menuItem))
                {
                    return;
                }
                RoadPlanCenterLinePrimeListView.PopupMenuItem menuItem2 = menuItem;
                // Detail is the only popup item handled here.
                if (menuItem2 == RoadPlanCenterLinePrimeListView.PopupMenuItem.Detail)
                {
                    this.ItemMenuClick_Detail(this, EventArgs.Empty);
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                if (this.SelectData != null && this.Instance != null)
                {
                    // The index is the selected row's position in the view list, and it is the
                    // only value passed on.
                    int index = GetSelectedIndex(this.SelectData, this.Instance.ViewList);
                    ParcelableData pData = new ParcelableData();
                    pData.Index = index;
                    base.StartFragmentEx(typeof(RoadPlanCenterLinePrimeDetailFragment), pData, null);
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        private void ItemMenuClick_MapAll(object sender, EventArgs e)
        {
            try
            {
                base.StartFragmentEx(typeof(CenterLineMapAllFlagment), null);
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        private void ItemMenuClick_ElementPnt(object sender, EventArgs e)
        {
            try
            {
                RoadPlanCenterLinePrimeListView listView = this.Instance as RoadPlanCenterLinePrimeListView;
                // Needs both the prime list view and an attached Activity. If either is missing,
                // the toggle is skipped completely, so the flag never changes without the screen
                // being rebuilt.
                if (listView != null && Activity != null)
                {
                    // Flipping the flag alone changes nothing on screen. OnInitialzeView rebuilds
                    // the rows, ReinitializeControls rebinds them, and InvalidateOptionsMenu makes
                    // Android recreate the options menu so it can show the new state.
                    listView.VisibleElementPnt = !listView.VisibleElementPnt;
                    listView.OnInitialzeView();
                    ReinitializeControls(listView);
                    Activity.InvalidateOptionsMenu();
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }

        private void ItemMenuClick_IntermediatePnt(object sender, EventArgs e)
        {
            try
            {
                RoadPlanCenterLinePrimeListView listView = this.Instance as RoadPlanCenterLinePrimeListView;
                if (listView != null && Activity != null)
                {
                    // Same sequence as the element point toggle, applied to intermediate points.
                    listView.VisibleIntermediatePnt = !listView.VisibleIntermediatePnt;
                    listView.OnInitialzeView();
                    ReinitializeControls(listView);
                    Activity.InvalidateOptionsMenu();
                }
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }
    }
}
