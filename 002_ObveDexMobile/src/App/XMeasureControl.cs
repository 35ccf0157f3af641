/*
 * Reads and writes cross-section survey rows on one DataCenter's connection, turning table rows
 * into XMeasurePnts, XMeasurePnt and XMeasureTapeOffset objects and back. Measured points are
 * found through XMeasurePntsID, and tape offsets through XMeasurePntID. Deletion therefore runs
 * from the offsets up to the station. Tape offset lists differ from the others: an empty search
 * stays an empty list. Static overloads take the DataCenter directly, for callers that have no
 * instance.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Tables = ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断計測(幅杭・レベル)のDB制御
    /// </summary>
    /// <remarks>
    /// Stores the stations (XMeasurePnts), their measured points (XMeasurePnt, each setup's points
    /// hang under the point of the setup before through ParentID) and the tape offsets taken from
    /// a point (XMeasureTapeOffset). Deleting a row deletes the rows under it. Lists are null
    /// when there is no row.
    /// </remarks>
    public class XMeasureControl
    {
        public XMeasureControl(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
        }

        public DataCenter DataCenter { get; private set; }

        /// <summary>
        /// Read through DataCenter on each use, so a connection replaced on the DataCenter is
        /// picked up.
        /// </summary>
        private DBConnection DBConnection { get { return this.DataCenter.DBConnection; } }

        #region 測点
        public List<XMeasurePnts> GetXMeasurePntsListFromDB()
        {
            // Ordered by cumulative distance, with the ID breaking ties.
            return ToXMeasurePnts(Tables.TblXMeasurePnts.SearchDB(this.DBConnection, null, "CumulativeDist ASC, XMeasurePntsID ASC"));
        }

        public XMeasurePnts SearchDBXMeasurePnts(int xMeasurePntsID)
        {
            Tables.TblXMeasurePnts tbl = Tables.TblXMeasurePnts.ReadFromDB(this.DBConnection, xMeasurePntsID);
            return (tbl != null) ? new XMeasurePnts(tbl) : null;
        }

        /// <summary>
        /// 測点名で測点を検索する
        /// </summary>
        public List<XMeasurePnts> SearchDbByName(string name)
        {
            // Loads every station, then filters in memory with exact, case-sensitive string
            // equality. No match gives null.
            var list = Tables.TblXMeasurePnts.SearchDB(this.DBConnection, null, "XMeasurePntsID ASC");
            return (list != null) ? ToXMeasurePnts(list.FindAll(tbl => tbl.Name == name)) : null;
        }

        public bool AddToDB(XMeasurePnts xMeasurePnts)
        {
            // Writes the wrapped row object itself; no copy is made.
            return xMeasurePnts.TblXMeasurePnts.AddToDB(this.DBConnection);
        }

        public bool UpdateToDB(XMeasurePnts xMeasurePnts)
        {
            return xMeasurePnts.TblXMeasurePnts.UpdateToDB(this.DBConnection);
        }

        /// <summary>
        /// 測点とその計測点・テープオフセットを削除する
        /// </summary>
        public bool DeleteFromDBXMeasurePnts(int xMeasurePntsID)
        {
            // Offsets are removed point by point, then the points, then the station. The return
            // value reports only the station delete.
            var pnts = Tables.TblXMeasurePnt.SearchDB(this.DBConnection, SqlHelper.MakeID("XMeasurePntsID", xMeasurePntsID), "XMeasurePntID ASC");
            if (pnts != null)
            {
                foreach (var pnt in pnts)
                {
                    Tables.TblXMeasureTapeOffset.DeleteFromDB(this.DBConnection, SqlHelper.MakeID("XMeasurePntID", pnt.XMeasurePntID));
                }
                Tables.TblXMeasurePnt.DeleteFromDB(this.DBConnection, SqlHelper.MakeID("XMeasurePntsID", xMeasurePntsID));
            }
            return Tables.TblXMeasurePnts.DeleteFromDB(this.DBConnection, xMeasurePntsID);
        }
        #endregion

        #region 計測点
        public XMeasurePnt SearchDBXMeasurePnt(int xMeasurePntID)
        {
            return SearchDBXMeasurePnt(this.DataCenter, xMeasurePntID);
        }

        public static XMeasurePnt SearchDBXMeasurePnt(DataCenter dataCenter, int xMeasurePntID)
        {
            Tables.TblXMeasurePnt tbl = Tables.TblXMeasurePnt.ReadFromDB(dataCenter.DBConnection, xMeasurePntID);
            return (tbl != null) ? ToXMeasurePnt(tbl) : null;
        }

        /// <summary>
        /// 測点の最初の据付の計測点(親なし)を取得する
        /// </summary>
        public List<XMeasurePnt> SearchDbByParentID(int xMeasurePntsID)
        {
            return SearchDbByParentID(this.DataCenter, xMeasurePntsID, null);
        }

        /// <summary>
        /// 測点の同じ親を持つ計測点を取得する
        /// </summary>
        public static List<XMeasurePnt> SearchDbByParentID(DataCenter dataCenter, int xMeasurePntsID, int? parentID)
        {
            // Combines the station filter and the parent filter with AND. A null parent becomes
            // ParentID IS NULL, because an SQL equality test never matches NULL.
            string condition = SqlHelper.MakeID("XMeasurePntsID", xMeasurePntsID) + " AND " +
                (parentID.HasValue ? SqlHelper.MakeID("ParentID", parentID.Value) : "ParentID IS NULL");
            return ToXMeasurePnt(Tables.TblXMeasurePnt.SearchDB(dataCenter.DBConnection, condition, "XMeasurePntID ASC"));
        }

        /// <summary>
        /// 測点の点種別(XMsrPointTypeTのビット)を持つ計測点を取得する
        /// </summary>
        public List<XMeasurePnt> SearchDbByNameAndType(int xMeasurePntsID, int pointType)
        {
            var list = Tables.TblXMeasurePnt.SearchDB(this.DBConnection, SqlHelper.MakeID("XMeasurePntsID", xMeasurePntsID), "XMeasurePntID ASC");
            if (list == null)
            {
                return null;
            }
            // Any shared bit matches. With pointType 3, rows of type 1, 2 or 3 are returned, but
            // type 4 is not.
            return ToXMeasurePnt(list.FindAll(tbl => (tbl.PointType & pointType) != 0));
        }

        /// <summary>
        /// 測点の全計測点を取得する
        /// </summary>
        public List<XMeasurePnt> GetXMeasurePntListFromDB(int xMeasurePntsID)
        {
            return ToXMeasurePnt(Tables.TblXMeasurePnt.SearchDB(this.DBConnection, SqlHelper.MakeID("XMeasurePntsID", xMeasurePntsID), "XMeasurePntID ASC"));
        }

        /// <summary>
        /// 計測点を親とする計測点を取得する
        /// </summary>
        public List<XMeasurePnt> GetChildrenFromDB(XMeasurePnt xMeasurePnt)
        {
            // Children are selected by ParentID alone, without a station filter.
            return ToXMeasurePnt(Tables.TblXMeasurePnt.SearchDB(this.DBConnection, SqlHelper.MakeID("ParentID", xMeasurePnt.XMeasurePntID), "XMeasurePntID ASC"));
        }

        /// <summary>
        /// 計測点を登録する(登録後XMeasurePntIDが付く)
        /// </summary>
        public bool AddToDB(XMeasurePnt xMeasurePnt)
        {
            // The row is built fresh from the object's fields. The key is not copied.
            Tables.TblXMeasurePnt tbl = ToTbl(xMeasurePnt, new Tables.TblXMeasurePnt());
            if (!tbl.AddToDB(this.DBConnection))
            {
                return false;
            }
            // On success the object takes a DbXMeasurePnt built from the stored row, which carries
            // the new ID. On failure the object is left untouched.
            xMeasurePnt.DbXMeasurePnt = new DbXMeasurePnt(tbl);
            return true;
        }

        public bool UpdateToDB(XMeasurePnt xMeasurePnt)
        {
            // The stored row is read first and then overlaid, so columns that ToTbl does not copy
            // keep their stored values. A missing row gives false.
            Tables.TblXMeasurePnt tbl = Tables.TblXMeasurePnt.ReadFromDB(this.DBConnection, xMeasurePnt.XMeasurePntID);
            return (tbl != null) && ToTbl(xMeasurePnt, tbl).UpdateToDB(this.DBConnection);
        }

        /// <summary>
        /// 計測点の観測のターゲット高を更新する
        /// </summary>
        public bool UpdateToDBTargetHeight(XMeasurePnt xMeasurePnt, Distance heightTarget)
        {
            // The target height is kept on the DbTSRawData record named by TSRawID. A point
            // without that ID, or whose record is gone, returns false.
            if (!xMeasurePnt.TSRawID.HasValue)
            {
                return false;
            }
            DbTSRawData raw = DbTSRawData.SearchDB(this.DBConnection, xMeasurePnt.TSRawID.Value);
            if (raw == null)
            {
                return false;
            }
            raw.Ht = heightTarget;
            // The update's own result is not checked; true follows once the call returns.
            raw.UpdateToDB(this.DBConnection);
            return true;
        }

        /// <summary>
        /// 計測点とそのテープオフセットを削除する
        /// </summary>
        public bool DeleteFromDB(XMeasurePnt xMeasurePnt)
        {
            // Offsets go first, so none remains for a removed point.
            Tables.TblXMeasureTapeOffset.DeleteFromDB(this.DBConnection, SqlHelper.MakeID("XMeasurePntID", xMeasurePnt.XMeasurePntID));
            return Tables.TblXMeasurePnt.DeleteFromDB(this.DBConnection, xMeasurePnt.XMeasurePntID);
        }
        #endregion

        #region テープオフセット
        public XMeasureTapeOffset SearchDBXMeasureTapeOffset(int xsTapeOffsetID)
        {
            return SearchDBXMeasureTapeOffset(this.DataCenter, xsTapeOffsetID);
        }

        public static XMeasureTapeOffset SearchDBXMeasureTapeOffset(DataCenter dataCenter, int xsTapeOffsetID)
        {
            Tables.TblXMeasureTapeOffset tbl = Tables.TblXMeasureTapeOffset.ReadFromDB(dataCenter.DBConnection, xsTapeOffsetID);
            return (tbl != null) ? new XMeasureTapeOffset(tbl) : null;
        }

        public static List<XMeasureTapeOffset> GetXMeasureTapeOffsetListFromDB(DataCenter dataCenter, int xMeasurePntID)
        {
            var list = Tables.TblXMeasureTapeOffset.SearchDB(dataCenter.DBConnection, SqlHelper.MakeID("XMeasurePntID", xMeasurePntID), "XSTapeOffsetID ASC");
            // An empty search stays an empty list; only a null search result gives null.
            return (list != null) ? list.ConvertAll(tbl => new XMeasureTapeOffset(tbl)) : null;
        }

        public bool AddToDB(XMeasureTapeOffset xMeasureTapeOffset)
        {
            return xMeasureTapeOffset.TblXMeasureTapeOffset.AddToDB(this.DBConnection);
        }

        public bool UpdateToDB(XMeasureTapeOffset xMeasureTapeOffset)
        {
            return xMeasureTapeOffset.TblXMeasureTapeOffset.UpdateToDB(this.DBConnection);
        }

        public bool DeleteFromDB(XMeasureTapeOffset xMeasureTapeOffset)
        {
            return Tables.TblXMeasureTapeOffset.DeleteFromDB(this.DBConnection, xMeasureTapeOffset.XSTapeOffsetID);
        }
        #endregion

        private static List<XMeasurePnts> ToXMeasurePnts(List<Tables.TblXMeasurePnts> list)
        {
            // Returns null for both null and empty input, so callers test for null rather than
            // Count.
            return (list != null && list.Count > 0) ? list.ConvertAll(tbl => new XMeasurePnts(tbl)) : null;
        }

        private static List<XMeasurePnt> ToXMeasurePnt(List<Tables.TblXMeasurePnt> list)
        {
            return (list != null && list.Count > 0) ? list.ConvertAll(ToXMeasurePnt) : null;
        }

        private static XMeasurePnt ToXMeasurePnt(Tables.TblXMeasurePnt tbl)
        {
            var pnt = new XMeasurePnt();
            pnt.DbXMeasurePnt = new DbXMeasurePnt(tbl);
            return pnt;
        }

        /// <summary>
        /// Copies every column except the key. The key stays as the target row has it: fresh for
        /// inserts, stored for updates.
        /// </summary>
        private static Tables.TblXMeasurePnt ToTbl(XMeasurePnt src, Tables.TblXMeasurePnt tbl)
        {
            tbl.XMeasurePntsID = src.XMeasurePntsID;
            tbl.ParentID = src.ParentID;
            tbl.TSRawID = src.TSRawID;
            tbl.GPSRawID = src.GPSRawID;
            tbl.StakeLen = src.StakeLen;
            tbl.MsrState = src.MsrState;
            tbl.BackSight = src.BackSight;
            tbl.PointType = src.PointType;
            tbl.TPNumber = src.TPNumber;
            tbl.NoSortFlag = src.NoSortFlag;
            tbl.LeftSide = src.LeftSide;
            return tbl;
        }
    }
}
