/*
 * Lists the measured points of one surface and routes menu actions on them. The surface ID arrives
 * as parcelable data and is handed to DataEditSurfaceCoordListView. Tapping an item's menu button
 * stores that row in SelectData and opens the view's popup, whose Detail and Delete choices then
 * act on SelectData. Detail starts DataEditSurfaceCoordDetailFragment with the row's position and
 * the surface ID. Delete removes the row's record through the view and refreshes the list. The
 * options menu opens the survey settings screen.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using MesBox = ObveDex.Mobile.Common.MesBox;

namespace MelteRex.Droid
{
    public class DataEditSurfaceCoordListFragment : BaseFragment
    {
        //--------------------------------------------------
        // プロパティ
        //--------------------------------------------------
        private ViewObject SelectData { get; set; }

        protected override BaseView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditSurfaceCoordListView(GlobalData.DataCenter);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                ParcelableData = GetParcelableExtraEx();
                var view = Instance as DataEditSurfaceCoordListView;
                // Without parcelable data the view's SurfaceID is left as it was.
                if (ParcelableData != null && view != null)
                {
                    view.SurfaceID = ParcelableData.ID;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnListView_ItemMenuClick(object sender, EventArgs e)
        {
            try
            {
                BaseView view = Instance;
                if (view != null)
                {
                    // The row is captured before the popup opens because the later popup handlers
                    // read it from SelectData rather than from their own arguments.
                    SelectData = CustomFragmentAdapter.GetItem(ListView, sender) as ViewObject;
                    //コンテキストメニューの表示
                    CustomPopupMenu popupMenu = new CustomPopupMenu(Activity, sender);
                    popupMenu.Show(SetPopupMenuClick(view.PopupMenu));
                }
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
                DataEditSurfaceCoordListView.PopupMenuItem menuItem = default(DataEditSurfaceCoordListView.PopupMenuItem);
                // menuItem is acted on only when GetMenuItem reports success; entries other than
                // Detail and Delete fall through the switch with no effect.
                if (SelectItemData.GetMenuItem(sender, ref menuItem))
                {
                    switch (menuItem)
                    {
                        case DataEditSurfaceCoordListView.PopupMenuItem.Detail:
                            ItemMenuClick_Detail(this, EventArgs.Empty);
                            break;
                        case DataEditSurfaceCoordListView.PopupMenuItem.Delete:
                            ItemMenuClick_Delete(this, EventArgs.Empty);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        /// <summary>
        /// Declared async void so it can await the view's delete. The try encloses the await, so
        /// exceptions thrown after it still reach this method's catch.
        /// </summary>
        private async void ItemMenuClick_Delete(object sender, EventArgs e)
        {
            try
            {
                var view = Instance;
                var instance = view as DataEditSurfaceCoordListView;
                if (instance != null)
                {
                    // Only rows whose wrapped data is a DbSurfaceMeasurePnt are deleted; any other
                    // row type is skipped without a message.
                    var record = this.SelectData.SelectItemData.Data as DbSurfaceMeasurePnt;
                    if (record != null)
                    {
                        // The controls are reinitialised and the display refreshed only when
                        // DeleteData returns true; a false result leaves the list untouched.
                        if (await instance.DeleteData(record) == true)
                        {
                            ReinitializeControls(instance);
                            UpdateDisplay(true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                DataEditSurfaceCoordListView instance = Instance as DataEditSurfaceCoordListView;
                if (SelectData != null && Instance != null)
                {
                    // The row's position in the view list is sent as Index, while the ID sent is
                    // the surface rather than the row. For example, tapping a row of surface 12
                    // sends that row's list position and 12.
                    int postion = GetSelectedIndex(SelectData, Instance.ViewList);
                    ParcelableData parcelableData = new ParcelableData();
                    parcelableData.Index = postion;
                    parcelableData.ID = instance.SurfaceID;
                    StartFragmentEx(typeof(DataEditSurfaceCoordDetailFragment), parcelableData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected override void OnOptionsItemSelected(object sender, EventArgs e)
        {
            try
            {
                base.OnOptionsItemSelected(sender, e);
                DataEditSurfaceCoordListView.OptionMenuItem menuItem = default(DataEditSurfaceCoordListView.OptionMenuItem);
                // Only SurveySetting leads anywhere from this fragment; every other option item
                // does nothing here after the base handler has run.
                if (SelectItemData.GetMenuItem(sender, ref menuItem))
                {
                    // 測量・計算設定
                    if (menuItem == DataEditSurfaceCoordListView.OptionMenuItem.SurveySetting)
                        StartFragmentEx(typeof(SurveySurveyCommonSettingsFragment));
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
