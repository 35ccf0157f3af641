/*
 * Controls the list of measurement stations provided by GlobalData.DataEditLogic. Tapping a row
 * opens the total-station lap list for that station and passes its StationID. The popup menu adds
 * station Detail, which uses the list index, plus Edit and Delete, which use StationID. Each
 * action reads the row stored in SelectData, and List, Edit and Delete ignore rows whose data is
 * not a DbStation. OnActivityResult reloads the list when a child screen returns, and
 * OnFocusControl brings focus back to the last tapped row.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.App;
using ObveDex.Mobile.DBManager;

namespace MelteRex.Droid
{	
	/// <summary>
	/// Class that manage to the controller of the List Measurement
	/// </summary>
    public class DataEditBasicMeasureStationListFragment : BaseRoadPlanListFragment
    {
        /// <summary>
        /// Adapter position of the last tapped row; it is 0 until a row is tapped and is not
        /// updated by popup actions.
        /// </summary>
        private int _Index;
        #region Base method (Original -> Derived)

        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.DataEditLogic.GetDataEditBasicMeasureStationListView();
        }

        protected override void OnListView_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            try
            {
                this.SelectData = CustomFragmentAdapter.GetItem(sender, e);
                _Index = e.Position;
                // A tap goes straight to the measurement list, the same action as the popup's List
                // entry, rather than to the station detail.
                this.ItemMenuClick_ListMeasure(this, EventArgs.Empty);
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
                // true, and it handles List, Detail, Delete and Edit.
                DataEditBasicMeasureStationListView.PopupMenuItem item = DataEditBasicMeasureStationListView.PopupMenuItem.Detail;
                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case DataEditBasicMeasureStationListView.PopupMenuItem.List:
                            this.ItemMenuClick_ListMeasure(this, EventArgs.Empty);
                            break;
                        case DataEditBasicMeasureStationListView.PopupMenuItem.Detail:
                            this.ItemMenuClick_DetailStation(this, EventArgs.Empty);
                            break;
                        case DataEditBasicMeasureStationListView.PopupMenuItem.Delete:
                            this.ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;
                        case DataEditBasicMeasureStationListView.PopupMenuItem.Edit:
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
                DataEditBasicMeasureStationListView view = this.Instance as DataEditBasicMeasureStationListView;
                if (null != view)
                {
                    // Rows are reloaded before the controls are rebuilt, so the controls reflect
                    // the current stations.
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
                this.SetListViewRequestFocus(_Index);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion

        #region Item Menu

        private void ItemMenuClick_ListMeasure(object sender, EventArgs e)
        {
            try
            {
                if (null != this.SelectData)
                {
                    DbStation point = this.SelectData.SelectItemData.Data as DbStation;
                    if (null != point)
                    {
                        ParcelableData parcelableData = new ParcelableData();
                        // DataEditBasicMeasureListTSFragment reads this ID in its OnCreateInstance
                        // and keeps it as its StationID.
                        parcelableData.ID = point.StationID;

                        this.StartFragment(typeof(DataEditBasicMeasureListTSFragment), parcelableData);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void ItemMenuClick_DetailStation(object sender, EventArgs e)
        {
            try
            {
                if ((null != this.SelectData) && (null != this.Instance))
                {
                    // Station detail is chosen by position in ViewList, while Edit and Delete
                    // identify the station by StationID.
                    int selectedIndex = this.GetSelectedIndex(this.SelectData, this.Instance.ViewList);

                    ParcelableData parcelableData = new ParcelableData();
                    parcelableData.Index = selectedIndex;
                    this.StartFragment(typeof(DataEditBasicMeasureStationDetailFragment), parcelableData);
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
                if ((null != this.SelectData))
                {
                    DbStation point = this.SelectData.SelectItemData.Data as DbStation;
                    if (null != point)
                    {
                        ParcelableData parcelableData = new ParcelableData();
                        // DataEditBasicMeasureStationEditFragment passes this ID to its view's
                        // Initialize.
                        parcelableData.ID = point.StationID;

                        this.StartFragment(typeof(DataEditBasicMeasureStationEditFragment), parcelableData);
                    }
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
                DataEditBasicMeasureStationListView view = this.Instance as DataEditBasicMeasureStationListView;

                if ((null != this.SelectData) && (null != view))
                {
                    DbStation point = this.SelectData.SelectItemData.Data as DbStation;
                    if (null != point)
                    {
                        // The station is deleted by its StationID, and only a true result reloads
                        // the list and controls.
                        bool result = await view.Delete(point.StationID);
                        if (result == true)
                        {
                            view.ReInitializeListView();
                            // view is the same object as Instance, cast to the station list view
                            // type.
                            this.ReinitializeControls(view);
                        }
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
