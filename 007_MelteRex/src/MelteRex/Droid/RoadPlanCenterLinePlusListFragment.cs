/*
 * Lists the centre line's plus rows from the shared road plan data. OnStart makes the OK button
 * visible, but its click override is empty, so pressing it does nothing. The popup menu either
 * opens the plus detail fragment for the selected row's list index or opens the whole-centre-line
 * map.
 */
namespace MelteRex.Droid
{
    using Android.Widget;
    using ObveDex.Mobile.App;
    using ObveDex.Mobile.Common;
    using System;

    public class RoadPlanCenterLinePlusListFragment : BaseRoadPlanListFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.JobLogic.RoadPlanData.RoadPlanCenterLinePlusListView;
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();
                this.VisibleButtonOK = true;
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }

        /// <summary>
        /// An empty override, so the base OK handling does not run for this list.
        /// </summary>
        protected override void OnButtonOKClick(object sender, EventArgs e)
        {
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);
                RoadPlanCenterLinePlusListView.PopupMenuItem menuItem = RoadPlanCenterLinePlusListView.PopupMenuItem.Detail;
                // Detail is only the starting value of the ref argument. A false return ends the
                // handler before it is read.
                if (!SelectItemData.GetMenuItem<RoadPlanCenterLinePlusListView.PopupMenuItem>(sender, ref menuItem))
                {
                    return;
                }
                RoadPlanCenterLinePlusListView.PopupMenuItem menuItem2 = menuItem;
                // Only Detail and MapAll have an action; other items are ignored.
                if (menuItem2 == RoadPlanCenterLinePlusListView.PopupMenuItem.Detail)
                {
                    this.ItemMenuClick_Detail(this, EventArgs.Empty);
                }
                else if (menuItem2 == RoadPlanCenterLinePlusListView.PopupMenuItem.MapAll)
                {
                    this.ItemMenuClick_MapAll(this, EventArgs.Empty);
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
                // Nothing happens until a row is selected. The detail fragment gets only Index,
                // with ID left unset.
                if (this.SelectData != null && this.Instance != null)
                {
                    int index = GetSelectedIndex(this.SelectData, this.Instance.ViewList);
                    ParcelableData pData = new ParcelableData();
                    pData.Index = index;
                    base.StartFragmentEx(typeof(RoadPlanCenterLinePlusDetailFragment), pData, null);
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
                // The map fragment is opened without data.
                base.StartFragmentEx(typeof(CenterLineMapAllFlagment), null);
            }
            catch (Exception e2)
            {
                MesBox.ShowUnexpected(e2);
            }
        }
    }
}
