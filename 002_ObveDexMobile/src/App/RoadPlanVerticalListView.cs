/*
 * List screen of the vertical PVI points. GetData fills the rows through RoadPlanVerticalData. The
 * popup always offers detail, and offers edit and delete only for Muramasa jobs. DeleteData
 * removes a point after the user confirms.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    public class RoadPlanVerticalListView : BaseRoadPlanListView
    {
        public RoadPlanVerticalListView(DataCenter dataCenter, BaseLogicData data) : base(dataCenter, data)
        {
            ViewTitle = Properties.Resources.RoadPlanSubMenu_VerticalData;
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var optionMenuList = new List<SelectItemData>();
                // Only the Map entry is offered; MapNextBackView is not added here.
                SelectItemData.AddMenuItem(Properties.Resources.RoadManagerMap_Vertical, OptionMenuItem.Map, ref optionMenuList);
                return optionMenuList;
            }
        }

        public override List<SelectItemData> PopupMenu
        {
            get
            {
                var popupMenuList = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref popupMenuList); // 詳細情報
                if (DataCenter.JobInfo.JobType == JobType.Muramasa)
                {
                    SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref popupMenuList); // 編集 
                    SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref popupMenuList); // 削除 
                }
                return popupMenuList;
            }
        }

        // データ取得
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            var roadPlanVerticalData = RoadPlanVerticalData.GetInstance(data);
            if (roadPlanVerticalData != null)
            {
                if (viewList != null)
                {
                    viewList.Clear();
                    // The result of SetViewVerticalList is ignored. True is returned whenever data
                    // is a RoadPlanVerticalData, even if reading failed and viewList stays empty.
                    roadPlanVerticalData.SetViewVerticalList(ref viewList);
                }
                return true;
            }
            return false;
        }

        public async Task<bool> DeleteData(DbPVIPnt pviPnt)
        {
            if (pviPnt != null)
            {
                // The prompt names the point by the cross-section name at its cumulative distance.
                // Declining returns false with nothing deleted.
                if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, XSectionControlEx.GetXsectionName(DataCenter, pviPnt.CumulativeDist)))) // [{0}]のデータを削除しますか？
                {
                    // Deletion goes by PVIPntID only. Neither the cached PVIList nor the rows are
                    // refreshed here.
                    DbPVIPnt.DeleteFromDB(DataCenter.DBConnection, pviPnt.PVIPntID);
                    return true;
                }
            }
            return false;
        }

        public enum OptionMenuItem
        {
            Map, //!< 縦断図
            MapNextBackView,
        }

        public enum PopupMenuItem
        {
            Detail, //!< 詳細情報
            Edit, //!< 編集
            Delete, //!< 削除
        }
    }
}
