/*
 * Results detail for a traverse station, whose view list begins with instance.Count rows that are
 * not opened. A row tap, or the popup's DetailResults item after an item-menu tap, stores the row
 * in SelectData and calls ItemMenuClick_DetailResults. That method converts the row's list
 * position into an index past those leading rows and opens
 * DataEditTraverseMeasurePointDetailFragment for the view's current station.
 */
using Android.Widget;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using System;

namespace MelteRex.Droid
{
    public class DataEditTraverseMeasureResultsDetailFragment : BaseDetailFragment
    {
        //--------------------------------------------------
        // プロパティ
        //--------------------------------------------------
        private ViewDetail SelectData { get; set; }

        //--------------------------------------------------
        // 基底メソッド
        //--------------------------------------------------
        protected override BaseReferencePositionView OnCreateInstance(DataCenter dataCenter)
        {
            return new DataEditTraverseMeasureResultsDetailView(dataCenter, GlobalData.SurveyTranverseLogic);
        }

        public override void OnStart()
        {
            try
            {
                base.OnStart();

                // 詳細画面の表示ボタン表示
                OnVisibleButton();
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
                SelectData = CustomFragmentAdapter.GetItem(sender, e) as ViewDetail;
                ItemMenuClick_DetailResults(this, EventArgs.Empty);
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
                // Here the row is resolved from ListView and the tapped menu button, then kept for
                // the popup item handler.
                SelectData = CustomFragmentAdapter.GetItem(ListView, sender) as ViewDetail;
                //コンテキストメニューの表示
                CustomPopupMenu popupMenu = new CustomPopupMenu(Activity, sender);
                popupMenu.Show(SetPopupMenuClick(Instance.PopupMenu));  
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
                DataEditTraverseMeasureResultsDetailView.PopupMenuItem menuItem = default(DataEditTraverseMeasureResultsDetailView.PopupMenuItem);
                if (SelectItemData.GetMenuItem(sender, ref menuItem))
                {
                    // DetailResults is the only popup entry acted on.
                    if (menuItem == DataEditTraverseMeasureResultsDetailView.PopupMenuItem.DetailResults)
                    {
                        ItemMenuClick_DetailResults(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
        private void ItemMenuClick_DetailResults(object sender, EventArgs e)
        {
            try
            {
                DataEditTraverseMeasureResultsDetailView instance = Instance as DataEditTraverseMeasureResultsDetailView;
                if (SelectData != null && instance != null)
                {
                    int postion = GetSelectedIndex(SelectData, Instance.ViewList);
                    ParcelableData parcelableData = new ParcelableData();
                    // The list position is shifted by the view's Count, so the index counts from
                    // the first row past the leading ones. For example, with Count 3, position 5
                    // gives Index 2, while position 1 gives -1, which the check below rejects.
                    parcelableData.Index = postion - instance.Count;
                    //測点数以下が選択されていた場合は処理しない
                    if (parcelableData.Index >= 0)
                    {
                        // The ID sent is the StationID of the view's CurrentStation, so every
                        // opened row carries the same ID and differs only by Index.
                        parcelableData.ID = instance.CurrentStation.StationID;
                        StartFragment(typeof(DataEditTraverseMeasurePointDetailFragment), parcelableData);
                    }
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
