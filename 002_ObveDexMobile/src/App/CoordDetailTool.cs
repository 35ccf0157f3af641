/*
 * Appends the details of a coordinate picked in a coordinate list to a list of display rows.
 * GetCoordData extracts the CoordinateAllList from the item's SelectItemData and rejects items
 * that have no CoordBase. SetViewCoordDetail then adds the name with the coordinate values, the
 * point type, the measurement data and, for DbCoordinate rows, the note. SetViewSOCoordDetail
 * builds on it, adding the stakeout state looked up by CoordID in the DataCenter's ListCoordSO.
 * Rows are appended, so anything already in the list is kept in front.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標一覧で選んだ座標の詳細表示（座標値・点種・観測データ・備考、杭打ちの場合は杭打ちの状態）
    /// </summary>
    public class CoordDetailTool
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public CoordDetailTool(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
        }

        /// <summary>
        /// データセンター
        /// </summary>
        public DataCenter DataCenter { get; private set; }

        /// <summary>
        /// 座標の詳細を listViewDetail に追加する
        /// </summary>
        /// <param name="input">座標一覧で選んだ項目（BaseCoordSelectListView.CoordinateAllList を持つ）</param>
        /// <param name="listViewDetail">詳細の一覧</param>
        /// <returns>座標を持たない項目の場合は false</returns>
        public bool SetViewCoordDetail(BaseViewObject input, ref List<BaseViewObject> listViewDetail)
        {
            BaseCoordSelectListView.CoordinateAllList coordData = GetCoordData(input);
            // A null target list also returns false, and nothing is added.
            if (coordData == null || listViewDetail == null)
            {
                return false;
            }
            DbCoordBase coord = coordData.CoordBase;
            DataEditXSecRoadDataEditDetailView.AddList_Coord(Properties.Resources.CommonDetail_PointName, coord.PointCtrl.PointName,
                coord.CoordValue, ref listViewDetail);
            ListTool.AddList(Properties.Resources.CommonDetail_Attribute, BaseCoordSelectListView.GetStringPointType(coord), ref listViewDetail);
            DataEditXSecRoadDataEditDetailView.AddList_MeasureData(this.DataCenter, coord.CoordID, ref listViewDetail);
            // Only a DbCoordinate has a Note; other CoordBase kinds get no note row.
            DbCoordinate dbCoordinate = coord as DbCoordinate;
            if (dbCoordinate != null)
            {
                ListTool.AddList(Properties.Resources.CommonDetail_Note, dbCoordinate.Note, ref listViewDetail);
            }
            return true;
        }

        /// <summary>
        /// 杭打ちする座標の詳細（座標の詳細と杭打ちの状態）を listViewDetail に追加する
        /// </summary>
        /// <param name="input">座標一覧で選んだ項目</param>
        /// <param name="listViewDetail">詳細の一覧</param>
        /// <returns>座標を持たない項目の場合は false</returns>
        public bool SetViewSOCoordDetail(BaseViewObject input, ref List<BaseViewObject> listViewDetail)
        {
            // Base rows come first, so the stakeout row is always last. A false result here means
            // nothing was appended.
            if (!SetViewCoordDetail(input, ref listViewDetail))
            {
                return false;
            }
            // GetCoordData cannot return null here, because SetViewCoordDetail just returned true
            // for the same input.
            int coordID = GetCoordData(input).CoordBase.CoordID;
            List<CoordSOInfo> soList = this.DataCenter.CoordinateControlList.ListCoordSO;
            // A null ListCoordSO is treated like a coordinate with no stakeout entry. Find yields
            // the first entry with a matching CoordID.
            CoordSOInfo soInfo = (soList == null) ? null : soList.Find(item => item.CoordID == coordID);
            // The state row is added only for a checked entry; missing or unchecked entries add
            // nothing but still return true.
            if (soInfo != null && soInfo.Checked)
            {
                string state = soInfo.Measured ? Properties.Resources.CommonDetail_StakeoutCompleted : Properties.Resources.CommonDetail_StakeoutUnComplet;
                ListTool.AddList(Properties.Resources.CommonDetail_StakeoutPointAll, state, ref listViewDetail);
            }
            return true;
        }

        /// <summary>
        /// Returns null for a missing item, missing SelectItemData, data of another type, or a
        /// CoordinateAllList whose CoordBase is null.
        /// </summary>
        private static BaseCoordSelectListView.CoordinateAllList GetCoordData(BaseViewObject input)
        {
            if (input == null || input.SelectItemData == null)
            {
                return null;
            }
            BaseCoordSelectListView.CoordinateAllList coordData = input.SelectItemData.Data as BaseCoordSelectListView.CoordinateAllList;
            return (coordData != null && coordData.CoordBase != null) ? coordData : null;
        }
    }
}
