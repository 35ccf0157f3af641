/*
 * Controls the GNSS list of basic-measure laps provided by GlobalData.DataEditLogic. Tapping a row
 * stores it in SelectData and opens its detail, and the popup menu offers Detail, Delete and Edit
 * on the stored row. Detail passes the row's index in the view list, Edit passes the lap's point
 * and raw IDs, and Delete removes the lap through the view and then reloads the list. When a child
 * screen returns, OnActivityResult reloads rows and controls so changes made there are shown.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;

namespace MelteRex.Droid
{	
	/// <summary>
	/// Class that manage to the controller of the GPS List
	/// </summary>
    public class DataEditBasicMeasureListGNSSFragment : BaseRoadPlanListFragment
    {
        #region Base method (Original -> Derived)

        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // The view comes from the shared edit logic rather than being created here; the
            // dataCenter argument is not passed on.
            return GlobalData.DataEditLogic.GetDataEditBasicMeasureListGNSSView();
        }

        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // SelectData must be set before ItemMenuClick_Detail runs, because that method
                // reads it instead of its arguments.
                this.SelectData = CustomFragmentAdapter.GetItem(sender, e);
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

                // Detail is only the starting value; the switch runs only when GetMenuItem returns
                // true, and entries not listed are ignored.
                DataEditBasicMeasureListGNSSView.PopupMenuItem item = DataEditBasicMeasureListGNSSView.PopupMenuItem.Detail;
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case DataEditBasicMeasureListGNSSView.PopupMenuItem.Detail:
                            this.ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case DataEditBasicMeasureListGNSSView.PopupMenuItem.Delete:
                            this.ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;
                        case DataEditBasicMeasureListGNSSView.PopupMenuItem.Edit:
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
                DataEditBasicMeasureListGNSSView view = this.Instance as DataEditBasicMeasureListGNSSView;
                if (null != view)
                {
                    // Rows are reloaded before the controls are rebuilt, so the controls are built
                    // from the refreshed list.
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
                // Focus always goes to the first row, whereas the station and TS lists return to
                // the last tapped row.
                this.SetListViewRequestFocus(0);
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
                    // GetSelectedIndex maps the selected object to its position in ViewList, and
                    // that position is what the detail fragment receives.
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
                DataEditBasicMeasureListGNSSView view = this.Instance as DataEditBasicMeasureListGNSSView;
                if ((null != this.SelectData) && (null != view))
                {
                    // Delete and Edit ignore rows whose data is not a BasicMeasureLap.
                    DataEditBasicMeasureData.BasicMeasureLap point = this.SelectData.SelectItemData.Data as DataEditBasicMeasureData.BasicMeasureLap;

                    if (null != point)
                    {
                        // The view receives the point ID, then the GPS raw ID, then the TS raw ID;
                        // the TS list passes the TS raw ID before the GPS raw ID.
                        bool result = await view.Delete(point.BasicMsrPntID, point.GPSRawID, point.TSRawID);
                        // The list is reloaded only when the delete reports success; a false
                        // result leaves the rows unchanged.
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
                        // Null raw IDs become 0. For example, a lap with TSRawID null and GPSRawID
                        // 7 is sent as CoordID 0 and Index 7, so Index here carries the GPS raw ID
                        // rather than a list position.
                        parcelableData.CoordID = point.TSRawID == null ? 0 : point.TSRawID.Value;
                        parcelableData.Index = point.GPSRawID == null ? 0 : point.GPSRawID.Value;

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
