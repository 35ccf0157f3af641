/*
 * Builds the read-only detail rows for one coordinate picked from a logic object's coordinate
 * list. The constructor sets the title and layout. GetData receives the selected index, looks up
 * the entry, wraps it into a BaseViewObject through Convert, and lets CoordDetailTool expand that
 * wrapper into the rows shown.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座标删除详细画面
    /// </summary>
    public class CoordDeleteDetailView : BaseDetailView
    {
        /// <summary>
        /// 建构子
        /// </summary>
        /// <param name="data">DataEditCoordDetailLogic</param>
        public CoordDeleteDetailView(DataEditCoordDetailLogic data) : base(data.DataCenter, data)
        {
            Initialize();
        }

        void Initialize()
        {
            // Starts with no rows; they are filled only when GetData is called.
            this.ViewList = new List<BaseViewObject>();
            this.ViewTitle = Properties.Resources.MainMenu_Job_Coordinate;
            this.LayoutType = LayoutType.Setting;
        }
        
        /// <summary>
        /// 获取处理
        /// </summary>
        /// <param name="data">逻辑data(DataEditCoordDetailLogic)</param>
        /// <param name="index">(point list listview用)座标data表示选中位置</param>
        /// <param name="viewList">画面程序清单</param>
        /// <returns>成功? (true:成功  false:失败)</returns>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            //逻辑data类有效时
            DataEditCoordDetailLogic logicData = data as DataEditCoordDetailLogic;
            if (logicData != null)
            {
                //获取(point list listview用)座标选中位置的data
                DbCheckCoordinate checkCoordinate = Util.Find(logicData.CoordList, index);

                //座标data有效时
                if (checkCoordinate != null)
                {
                    //变换为BaseViewObject型
                    BaseViewObject viewObject = Convert(checkCoordinate);
                    // A null viewList still yields true, so the result can serve only as a check
                    // that the index points at a coordinate.
                    if (viewList != null)
                    {
                        // Old rows are dropped first, so a new selection replaces the detail
                        // rather than being appended to it.
                        viewList.Clear();
                        List<BaseViewObject> outViewList = new List<BaseViewObject>();
                        CoordDetailTool coordDetailTool = new CoordDetailTool(data.DataCenter);
                        // The tool writes into a separate list whose rows are then copied over, so
                        // the caller's list instance stays the same.
                        coordDetailTool.SetViewCoordDetail(viewObject, ref outViewList);
                        viewList.AddRange(outViewList);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 变换处理
        /// </summary>
        /// <param name="dbCheckCoordinate">(point list listview用)座标data</param>
        /// <returns>变换完成的BaseViewObject</returns>
        private static BaseViewObject Convert(DbCheckCoordinate dbCheckCoordinate)
        {
            if (dbCheckCoordinate != null)
            {
                BaseCoordSelectListView.CoordinateAllList allListData = new BaseCoordSelectListView.CoordinateAllList();
                // DbCheckCoordinate is used here as a DbCoordinate; its check state is carried
                // separately as Checked.
                DbCoordinate dbCoordinate = dbCheckCoordinate;
                if (dbCoordinate != null)
                {
                    allListData.Checked = dbCheckCoordinate.IsChecked;
                    allListData.CoordBase = dbCoordinate;
                    allListData.DataSource = dbCoordinate.DataSource;
                    allListData.PointType = dbCoordinate.PointType;
                    // The ToString text of the list entry becomes the display text of the
                    // selection item.
                    return new BaseViewObject() { SelectItemData = new SelectItemData(allListData, allListData.ToString()) };
                }
            }
            return null;
        }
    }
}
