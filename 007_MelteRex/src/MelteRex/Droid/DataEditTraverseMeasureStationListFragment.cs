/*
 * Lists the stations of the selected traverse and sends each action on a row to another screen.
 * Building the view creates a new TraverseData in GlobalData, and the station detail screen then
 * reuses it. A tap opens the results detail straight away, while the popup menu can also open the
 * measurement list, the station detail or the edit screen, or delete the station. The chosen row
 * is kept in SelectData: detail screens get its position index, and the measurement list and edit
 * screen get the station ID. After a delete, or on return from a child screen, the list is
 * rebuilt.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.Communications.TSControl;
using System;

namespace MelteRex.Droid
{
    public class DataEditTraverseMeasureStationListFragment : BaseRoadPlanListFragment
    {
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            // Each time the view is created, this replaces any earlier TraverseData with one built
            // from the selected traverse's TraverseTSRawData.
            // DataEditTraverseMeasureStationDetailFragment reads this same global, so it must be
            // set before that screen opens.
            GlobalData.SurveyTranverseLogic = new TraverseData(GlobalData.DataCenter, GlobalData.SelectData.TraverseTSRawData, JPGradeType.NSDJPGradeTypeBase);
            DataEditTraverseMeasureStationListView view = new DataEditTraverseMeasureStationListView(dataCenter, GlobalData.SurveyTranverseLogic);
            return view;
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // A plain tap skips the popup menu: the row becomes SelectData and the results
                // detail opens at once.
                SelectData = CustomFragmentAdapter.GetItem(sender, e);
                ItemMenuClick_DetailResults(this, EventArgs.Empty);
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnPopupMenu_ItemClick(object sender, EventArgs e)
        {
            try
            {
                base.OnPopupMenu_ItemClick(sender, e);

                // This is only a starting value for the ref argument; the switch runs only when
                // GetMenuItem returns true, and any item not listed is ignored.
                DataEditTraverseMeasureStationListView.PopupMenuItem item = DataEditTraverseMeasureStationListView.PopupMenuItem.DetailStation;

                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case DataEditTraverseMeasureStationListView.PopupMenuItem.DetailResults:
                            ItemMenuClick_DetailResults(this, EventArgs.Empty);
                            break;
                        case DataEditTraverseMeasureStationListView.PopupMenuItem.ListMeasure:
                            ItemMenuClick_ListMeasure(this, EventArgs.Empty);
                            break;
                        case DataEditTraverseMeasureStationListView.PopupMenuItem.DetailStation:
                            ItemMenuClick_DetailStation(this, EventArgs.Empty);
                            break;
                        case DataEditTraverseMeasureStationListView.PopupMenuItem.Edit:
                            ItemMenuClick_Edit(this, EventArgs.Empty);
                            break;
                        case DataEditTraverseMeasureStationListView.PopupMenuItem.Delete:
                            ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        public override void OnActivityResult(ResultData data)
        {
            try
            {
                base.OnActivityResult(data);

                // The cast yields null when Instance is another view type, and then no refresh
                // happens.
                DataEditTraverseMeasureStationListView view = (Instance as DataEditTraverseMeasureStationListView);

                if (view != null)
                {
                    // Rows are rebuilt first and the controls rebound after, so changes made on
                    // the child screen show on return.
                    view.ReInitializeListView();
                    ReinitializeControls(Instance);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        private void ItemMenuClick_DetailResults(object sender, System.EventArgs e)
        {
            try
            {
                if (SelectData != null && Instance != null)
                {
                    // The results detail screen is given the row's position in Instance.ViewList,
                    // not a station ID.
                    int index = GetSelectedIndex(SelectData, Instance.ViewList);

                    ParcelableData data = new ParcelableData();
                    data.Index = index;

                    StartFragment(typeof(DataEditTraverseMeasureResultsDetailFragment), data, null);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        private void ItemMenuClick_ListMeasure(object sender, System.EventArgs e)
        {
            try
            {
                if (SelectData != null)
                {
                    // Rows whose data is not a TsuikaiStation are ignored without a message.
                    TsuikaiStation station = SelectData.SelectItemData.Data as TsuikaiStation;

                    if (station != null)
                    {
                        ParcelableData data = new ParcelableData();
                        // The measurement list is keyed by the station's ID rather than by its row
                        // index.
                        data.ID = station.StationID;

                        StartFragment(typeof(DataEditTraverseMeasureListFragment), data, null);
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        private void ItemMenuClick_DetailStation(object sender, System.EventArgs e)
        {
            try
            {
                if (SelectData != null && Instance != null)
                {
                    int index = GetSelectedIndex(SelectData, Instance.ViewList);

                    ParcelableData data = new ParcelableData();
                    data.Index = index;

                    StartFragment(typeof(DataEditTraverseMeasureStationDetailFragment), data, null);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        private void ItemMenuClick_Edit(object sender, System.EventArgs e)
        {
            try
            {
                if (SelectData != null)
                {
                    TsuikaiStation station = SelectData.SelectItemData.Data as TsuikaiStation;

                    if (station != null)
                    {
                        ParcelableData data = new ParcelableData();
                        data.ID = station.StationID;

                        // The edit screen also receives the station ID, not a row index.
                        StartFragment(typeof(DataEditTraverseMeasureStationTabFragment), data, null);
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// This is an async void handler, so failures from the awaited delete are caught only by
        /// this try block; no caller can observe them.
        /// </summary>
        private async void ItemMenuClick_Delete(object sender, System.EventArgs e)
        {
            try
            {
                DataEditTraverseMeasureStationListView view = (Instance as DataEditTraverseMeasureStationListView);

                if (SelectData != null && view != null)
                {
                    TsuikaiStation station = SelectData.SelectItemData.Data as TsuikaiStation;

                    if (station != null)
                    {
                        // The list is rebuilt only when Delete reports success; when it returns
                        // false, the rows stay as they were.
                        bool isSuccess = await view.Delete(station.StationID);

                        if (isSuccess)
                        {
                            view.ReInitializeListView();
                            ReinitializeControls(view);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
