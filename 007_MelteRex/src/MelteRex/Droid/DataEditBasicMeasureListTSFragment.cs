/*
 * Controls the total-station list of basic-measure laps for one station. The station's ID arrives
 * in the parcelable data and is kept in StationID, which is used to build the view and is passed
 * on to the edit screen. Tapping a row stores the row and its position and then opens its detail,
 * and the popup menu offers Detail, Delete and Edit on the stored row. OnActivityResult reloads
 * rows and controls when a child screen returns, and OnFocusControl moves focus back to the last
 * tapped position.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using System;
using System.Collections.Generic;

namespace MelteRex.Droid
{
    /// <summary>
    /// Class that manage to the controller of the Total Station List
    /// </summary>
    public class DataEditBasicMeasureListTSFragment : BaseRoadPlanListFragment
    {
        /// <summary>
        /// Position of the last tapped row, used by OnFocusControl; it stays 0 until a row is
        /// tapped and popup-menu actions do not change it.
        /// </summary>
        private int _Index;
        /// <summary>
        /// The Station ID of the list.
        /// </summary>
        private int StationID { get; set; }

        #region Base method (Original -> Derived)

        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The station ID is read here, while the view is being created, because the view to
            // build depends on it.
            this.ParcelableData = this.GetParcelableExtra();

            if (null != this.ParcelableData)
            {
                this.StationID = this.ParcelableData.ID;
                return GlobalData.DataEditLogic.GetDataEditBasicMeasureListView(this.StationID);
            }
            // Without parcelable data no view is returned; Detail, Edit and Delete each check for
            // a null view before acting.
            return null;
        }

        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                this.SelectData = CustomFragmentAdapter.GetItem(sender, e);
                // The adapter position is remembered so focus can return to this row later.
                this._Index = e.Position;
                this.ItemMenuClick_Detail(sender, e);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                DataEditBasicMeasureListTSView.PopupMenuItem item = DataEditBasicMeasureListTSView.PopupMenuItem.Detail;
                // Detail is only the starting value; the switch runs only when GetMenuItem returns
                // true.
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case DataEditBasicMeasureListTSView.PopupMenuItem.Detail:
                            this.ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case DataEditBasicMeasureListTSView.PopupMenuItem.Delete:
                            this.ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;
                        case DataEditBasicMeasureListTSView.PopupMenuItem.Edit:
                            this.ItemMenuClick_Edit(this, EventArgs.Empty);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnActivityResult(ResultData data)
        {
            try
            {
                base.OnActivityResult(data);
                DataEditBasicMeasureListTSView view = this.Instance as DataEditBasicMeasureListTSView;
                if (null != view)
                {
                    view.ReInitializeListView();
                    this.ReinitializeControls(this.Instance);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnFocusControl()
        {
            try
            {
                // Focus returns to the row last tapped, or to row 0 if none has been tapped.
                this.SetListViewRequestFocus(this._Index);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #region Item Menu

        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                if ((null != this.SelectData) && (null != this.Instance))
                {
                    // The detail screen receives the row's index in ViewList, not the lap's IDs.
                    int selectedIndex = this.GetSelectedIndex(this.SelectData, this.Instance.ViewList);

                    ParcelableData parcelableData = new ParcelableData();
                    parcelableData.Index = selectedIndex;
                    this.StartFragment(typeof(DataEditBasicMeasureDetailFragment), parcelableData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                DataEditBasicMeasureListTSView view = this.Instance as DataEditBasicMeasureListTSView;

                if ((null != this.SelectData) && (null != view))
                {
                    DataEditBasicMeasureData.BasicMeasureLap point = this.SelectData.SelectItemData.Data as DataEditBasicMeasureData.BasicMeasureLap;
                    if (null != point)
                    {
                        // The arguments are the point ID, the TS raw ID, then the GPS raw ID; the
                        // GNSS list passes the GPS raw ID before the TS raw ID.
                        bool result = await view.Delete(point.BasicMsrPntID, point.TSRawID, point.GPSRawID);
                        // Rows and controls are refreshed only when the delete succeeds.
                        if (result == true)
                        {
                            view.ReInitializeListView();
                            this.ReinitializeControls(this.Instance);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void ItemMenuClick_Edit(object sender, EventArgs e)
        {
            try
            {
                if ((null != this.SelectData) && (null != this.Instance))
                {
                    DataEditBasicMeasureData.BasicMeasureLap point = this.SelectData.SelectItemData.Data as DataEditBasicMeasureData.BasicMeasureLap;
                    if (null != point)
                    {
                        ParcelableData parcelableData = new ParcelableData();
                        parcelableData.ID = point.BasicMsrPntID;
                        // StationID travels in Int alongside the lap. For example, point 12 at
                        // station 3 with a null TSRawID is sent as ID 12, Int 3, CoordID 0; no GPS
                        // raw ID is sent, while the GNSS list puts it in Index.
                        parcelableData.Int = this.StationID;
                        parcelableData.CoordID = point.TSRawID == null ? 0 : point.TSRawID.Value;

                        this.StartFragment(typeof(DataEditBasicMeasureEditFragment), parcelableData);
                    }
                }

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        #endregion
    }
}
