/*
 * Survey tab of the cross-section road data manager, which lists the measurements and routes taps
 * and popup-menu choices. The selected row is stored on the view's SelectedData rather than on the
 * fragment, and the detail, edit and delete actions read it from there. A tap opens the detail
 * screen with the row's index. Edit opens the pole editor with the ID from
 * GetXRadialMeasurePoleID. Delete asks the view to remove data and redraws only on success.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using MelteRex.Droid;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class DataEditXSecRoadDataManagerSurveyFragment : BaseFragment
    {
        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return GlobalData.DataEditLogic.GetDataEditXSecRoadDataManagerSurveyView();
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                DataEditXSecRoadDataManagerSurveyView view = (Instance as DataEditXSecRoadDataManagerSurveyView);
                // The tap records the row on the view and then goes straight to the detail screen,
                // without a popup menu.
                view.SelectedData = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
                ItemMenuClick_Detail(sender, e);
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                DataEditXSecRoadDataManagerSurveyView view = (Instance as DataEditXSecRoadDataManagerSurveyView);

                if (view != null)
                {
                    // The sender is the row's menu button, so the item is found through ListView,
                    // and the menu shows the view's PopupMenu entries.
                    view.SelectedData = CustomFragmentAdapter.GetItem(ListView, sender) as ViewObject;
                    CustomPopupMenu popupMenu = new CustomPopupMenu(this.Activity, sender);
                    popupMenu.Show(SetPopupMenuClick(view.PopupMenu));
                }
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
                // GetMenuItem returns true.
                DataEditXSecRoadDataManagerSurveyView.PopupMenuItem item = DataEditXSecRoadDataManagerSurveyView.PopupMenuItem.Detail;

                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case DataEditXSecRoadDataManagerSurveyView.PopupMenuItem.Detail:
                            ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case DataEditXSecRoadDataManagerSurveyView.PopupMenuItem.Edit:
                            ItemMenuClick_Edit(this, EventArgs.Empty);
                            break;
                        case DataEditXSecRoadDataManagerSurveyView.PopupMenuItem.Delete:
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

        /// <summary>
        /// This is an async void handler, so failures from the awaited delete are caught only by
        /// this try block.
        /// </summary>
        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                DataEditXSecRoadDataManagerSurveyView view = (Instance as DataEditXSecRoadDataManagerSurveyView);

                if (view != null)
                {
                    // DeleteData takes no argument, so the view decides what it removes; controls
                    // are rebound and the display redrawn only when it returns true.
                    if (await view.DeleteData())
                    {
                        ReinitializeControls(Instance);
                        UpdateDisplay(false);
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                DataEditXSecRoadDataManagerSurveyView view = (Instance as DataEditXSecRoadDataManagerSurveyView);
                // Both the detail and edit actions need a selected row; without one, the menu
                // choice does nothing.
                if (view != null && view.SelectedData != null)
                {
                    // This passes the position of the selected row in Instance.ViewList, not an
                    // ID.
                    int t_index = GetSelectedIndex(view.SelectedData, Instance.ViewList);

                    ParcelableData data = new ParcelableData();
                    data.Index = t_index;
                    StartFragmentEx(typeof(DataEditXSecRoadDataEditDetailFragment), data);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        private void ItemMenuClick_Edit(object sender, EventArgs e)
        {
            try
            {
                DataEditXSecRoadDataManagerSurveyView view = (Instance as DataEditXSecRoadDataManagerSurveyView);
                if (view != null && view.SelectedData != null)
                {
                    ParcelableData data = new ParcelableData();
                    // The pole editor reads this ID in OnGetParcelableData and sets it as its
                    // EditPointID.
                    data.ID = view.GetXRadialMeasurePoleID();

                    StartFragmentEx(typeof(DataEditXSecRoadDataEditPoleFragment), data);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }
    }
}
