/*
 * Lists the stations that have basic measurement data and offers a popup menu to view their
 * measurements, show details, delete or edit them. GetData fills the rows through
 * DataEditBasicMeasureStationData and keeps that object so ReInitializeListView can rebuild the
 * list later. Delete checks the station, asks for confirmation and removes the station together
 * with its basic measurement points.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// game点list view
    /// </summary>
    public class DataEditBasicMeasureStationListView : BaseListView
    {
        /// <summary>
        /// PopupMenu 项目
        /// </summary>
        public enum PopupMenuItem : int
        {

            /// <summary>
            /// 测量data一览
            /// </summary>
            ListMeasure = 0,
            /// <summary>
            /// The short names are aliases with the same values, 0 to 3, as the long names, so
            /// either form matches a menu selection.
            /// </summary>
            List = ListMeasure,

            /// <summary>
            /// game点详细
            /// </summary>
            DetailStation,
            Detail = DetailStation,

            /// <summary>
            /// game点删除
            /// </summary>
            DeleteStation,
            Delete = DeleteStation,
            /// <summary>
            /// game点编集
            /// </summary>
            EditStation,
            Edit = EditStation,
        }

        /// <summary>
        /// 建构子
        /// </summary>
        /// <param name="dataCenter">DataCenter(数据设施)</param>
        /// <param name="data">编集data(DataEditBasicMeasureStationData)</param>
        public DataEditBasicMeasureStationListView(DataCenter dataCenter, BaseLogicData data) : base(dataCenter, data)
        {
            ViewTitle = Properties.Resources.DataEditSubMenu_BasicMeasure;
            ViewListTop = new List<BaseViewObject>();
            ViewStationName = new ViewTitle();
            ViewStationName.TextMain = Properties.Resources.DataEditBasicMsr_StationList;
            ViewListTop.Add(ViewStationName);
        }

        /// <summary>
        /// game点名
        /// </summary>
        private ViewTitle ViewStationName { get; set; }

        /// <summary>
        /// game点data
        /// </summary>
        private DataEditBasicMeasureStationData StationData { get; set; }

        /// <summary>
        /// PopupMenuItem
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // The menu is built fresh on each read, in enum order, with each label tied to its
                // PopupMenuItem value.
                List<SelectItemData> popupMenuList = new List<SelectItemData>();
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.DataEditBasicMsrMenuItem_ListSvData, PopupMenuItem.ListMeasure, ref popupMenuList);
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.DataEditBasicMsrMenuItem_DetailStation, PopupMenuItem.DetailStation, ref popupMenuList);
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.DataEditBasicMsrMenuItem_DeleteStation, PopupMenuItem.DeleteStation, ref popupMenuList);
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.DataEditBasicMsrMenuItem_EditStation, PopupMenuItem.EditStation, ref popupMenuList);
                return popupMenuList;
            }
        }

        /// <summary>
        /// listview显示内容获得处理
        /// </summary>
        /// <param name="data">编集data(DataEditBasicMeasureStationData)</param>
        /// <param name="viewList">画面程序清单</param>
        /// <return>成功?(true:成功  false:失败)</return>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            DataEditBasicMeasureStationData stationData = DataEditBasicMeasureStationData.GetInstance(data);    //DataEditBasicMeasureStationData
            if (stationData != null)
            {
                // A null viewList still returns true but leaves StationData unchanged.
                if (viewList != null)
                {
                    // StationData is kept for ReInitializeListView. The result of
                    // SetViewStationList is ignored, so an empty station set still returns true.
                    this.StationData = stationData;
                    viewList.Clear();
                    stationData.SetViewStationList(ref viewList);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// game点删除
        /// </summary>
        /// <param name="stationID">game点id</param>
        /// <return>成功?(true:成功?false:失败)</return>
        public async Task<bool> Delete(int stationID)
        {
            Station station = StationControl.SearchDB(DataCenter, stationID);   //含game点WithBS的Station
            // The checks run before the question, so the current station, or one in use elsewhere,
            // is refused with a warning and no prompt.
            if (station != null && CheckDelete_StationData(DataCenter, station))
            {
                if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, station.InstrumentName)))
                {
                    // Removes the station and every basic measurement point under it; the rows are
                    // not rebuilt here, which is what ReInitializeListView does.
                    StationControl.Delete_StationAndAllBasicMsrPnts(DataCenter, stationID);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// game点data删除前检测
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        /// <param name="station">Station</param>
        /// <return>成功?(true:成功?false:失败)</return>
        private static bool CheckDelete_StationData(DataCenter dataCenter, Station station)
        {
            if (dataCenter != null && station != null)
            {
                int stationID = station.StationID;

                //放入game点检测
                if (stationID > 0)
                {
                    //基准game点检测
                    if (stationID == dataCenter.CurrentStation.StationID)
                    {
                        MesBox.ShowWarning(Properties.Resources.DataEditBasicMsrMessage_NotPermitDeleteCurrentStation);
                        return false;
                    }
                    //座标算出时的使用记录检测
                    else if (!StationControl.CanDeleteTheStation(dataCenter, stationID))
                    {
                        MesBox.ShowWarning(Properties.Resources.DataEditBasicMsrMessage_FailDeleteUseOthers);
                        return false;
                    }

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ListView再生成
        /// </summary>
        /// <return>成功?(true:成功?false:失败)</return>
        public bool ReInitializeListView()
        {
            // GetData clears and refills the existing ViewList in place.
            List<BaseViewObject> viewObjectList = this.ViewList;
            // Fails when GetData has not yet stored StationData, because GetInstance returns null
            // for null.
            if (GetData(StationData, ref viewObjectList))
            {
                this.ViewList = viewObjectList;
                return true;
            }
            return false;
        }
    }
}
