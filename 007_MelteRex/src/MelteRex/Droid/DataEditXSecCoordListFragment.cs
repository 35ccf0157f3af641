/*
 * Lists the stored cross-section coordinates and handles taps and the popup menu of each row. A
 * tap or the Detail item opens the coordinate detail screen with the row's index. Delete converts
 * the row's DbCoordinate into a SurveyCoordinate and asks the view to remove it. The chosen row is
 * kept in SelectData, which both the tap and the menu button set before any action runs.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;

namespace MelteRex.Droid
{
    public class DataEditXSecCoordListFragment : BaseFragment
    {
        /// <summary>
        /// Holds the row last tapped or whose menu button was pressed; it is null when the item is
        /// not a ViewObject.
        /// </summary>
        protected ViewObject SelectData { get; set; }

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            DataEditXSecCoordListView view = new DataEditXSecCoordListView(GlobalData.DataCenter);
            return view;
        }

        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                SelectData = CustomFragmentAdapter.GetItem(sender, e) as ViewObject;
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
                BaseView view = Instance;
                if (view != null)
                {
                    // Here the sender is the row's menu button, so the item is looked up through
                    // ListView, and the menu is filled from the view's PopupMenu entries.
                    SelectData = CustomFragmentAdapter.GetItem(ListView, sender) as ViewObject;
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

                // This is only a starting value for the ref argument; nothing runs unless
                // GetMenuItem returns true.
                BaseDataEditXSecListView.PopupMenuItem item = BaseDataEditXSecListView.PopupMenuItem.Detail;

                if (SelectItemData.GetMenuItem(sender, ref item))
                {
                    switch (item)
                    {
                        case BaseDataEditXSecListView.PopupMenuItem.Detail:
                            ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case BaseDataEditXSecListView.PopupMenuItem.Delete:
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

        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                DataEditXSecCoordListView view = (Instance as DataEditXSecCoordListView);
                // The result is null when no row is selected or the row's data is not a
                // DbCoordinate, and then nothing is deleted.
                SurveyCoordinate surveyCoordinate = GetSurveyCoordinate(SelectData);

                if (view != null && surveyCoordinate != null)
                {
                    // DeleteData returns a nullable bool, and only an explicit true refreshes the
                    // screen; both false and null leave it unchanged.
                    bool? isSuccess = await view.DeleteData(surveyCoordinate);

                    if (isSuccess == true)
                    {
                        ReinitializeControls(view);
                        UpdateDisplay(false);
                    }
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        protected void ItemMenuClick_Detail(object sender, System.EventArgs e)
        {
            try
            {
                if (SelectData != null && Instance != null)
                {
                    // The detail screen is given the row's position in Instance.ViewList.
                    int index = GetSelectedIndex(SelectData, Instance.ViewList);

                    ParcelableData data = new ParcelableData();
                    data.Index = index;

                    StartFragmentEx(typeof(DataEditXSecCoordDetailFragment), data, null);
                }
            }
            catch (Exception exception)
            {
                MesBox.ShowUnexpected(exception);
            }
        }

        /// <summary>
        /// Returns null for a null row or for data that is not a DbCoordinate; otherwise
        /// CoordinateControl.ConvertToSurveyCoordinate builds the result.
        /// </summary>
        protected SurveyCoordinate GetSurveyCoordinate(ViewObject data)
        {
            if (data != null)
            {
                DbCoordinate coord = data.SelectItemData.Data as DbCoordinate;

                if (coord != null)
                {
                    return CoordinateControl.ConvertToSurveyCoordinate(coord);
                }
            }

            return null;
        }
    }
}
