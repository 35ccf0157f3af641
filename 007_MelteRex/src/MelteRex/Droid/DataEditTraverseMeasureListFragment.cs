/*
 * List of traverse measurements for one station. The station ID comes from parcelable data; it is
 * kept in StationID and also used to fill the view. A row tap stores the row in SelectData and,
 * like the popup's Detail item, opens DataEditTraverseMeasureDetailFragment with the row's list
 * position as Index and the station ID as ID. The view and the detail screen share
 * GlobalData.SurveyTranverseLogic.
 */
using Android.Content;
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class DataEditTraverseMeasureListFragment : BaseRoadPlanListFragment
    {
        //--------------------------------------------------
        // プロパティ
        //--------------------------------------------------
        private int StationID { get; set; }

        //--------------------------------------------------
        // 基底メソッド
        //--------------------------------------------------
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditTraverseMeasureListView(dataCenter, GlobalData.SurveyTranverseLogic);
        }

        protected override void OnGetParcelableData()
        {
            try
            {
                ParcelableData = GetParcelableExtra();
                StationID = ParcelableData != null ? ParcelableData.ID : 0;

                // 測点の一覧表描画
                DataEditTraverseMeasureListView view = Instance as DataEditTraverseMeasureListView;
                if (view != null)
                {
                    view.GetTraverseStationData(ParcelableData.ID); 
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        protected override void OnListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The tapped row is stored first because ItemMenuClick_Detail reads the selection
                // from SelectData, not from its arguments.
                SelectData = CustomFragmentAdapter.GetItem(sender, e);

                ItemMenuClick_Detail(sender, e);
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
                DataEditTraverseMeasureListView.PopupMenuItem menuItem = default(DataEditTraverseMeasureListView.PopupMenuItem);
                if (SelectItemData.GetMenuItem(sender, ref menuItem))
                {
                    // Detail is the only popup item acted on here.
                    if (menuItem == DataEditTraverseMeasureListView.PopupMenuItem.Detail)
                    {
                        ItemMenuClick_Detail(this, EventArgs.Empty);
                    }
                }              
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        private void ItemMenuClick_Detail(object sender, EventArgs e)
        {
            try
            {
                if (SelectData != null && Instance != null)
                {
                    // The detail request pairs the row's position in Instance.ViewList with the
                    // station ID. For example, a row tapped under station 7 sends its position as
                    // Index and 7 as ID. Nothing starts when no row is selected or Instance is
                    // null.
                    int postion = GetSelectedIndex(SelectData, Instance.ViewList);
                    ParcelableData parcelableData = new ParcelableData();
                    parcelableData.Index = postion;
                    parcelableData.ID = StationID;
                    StartFragment(typeof(DataEditTraverseMeasureDetailFragment), parcelableData);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
