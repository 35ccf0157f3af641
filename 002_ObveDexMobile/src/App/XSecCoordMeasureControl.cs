/*
 * Stores and removes cross-section coordinate measurements as groups of three rows: a coordinate,
 * its TS or GNSS observation and an XSecCoordMeasurePnt row linking them. Adding writes them in
 * that order inside one transaction, since each step needs IDs from the step before. Deleting
 * removes the linking row first, then the observation, then the coordinate. On failure both
 * methods roll back and rethrow a DCException. Adding also takes the coordinate out of the
 * in-memory list, so that list matches the rolled-back DB.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Tables = ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断(座標)計測のDB制御
    /// </summary>
    /// <remarks>
    /// A measured cross-section point is stored as its coordinate (recorded by XSecCoordMeasure,
    /// marked XSecCoordMsrPoint), the TS or GNSS observation it was computed from, and the
    /// XSecCoordMeasurePnt row that links the two. The coordinate list ListXSec follows the DB.
    /// </remarks>
    public static class XSecCoordMeasureControl
    {
        /// <summary>
        /// 新規点データ追加
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="coordinate">座標（点名・座標値）</param>
        /// <param name="rawData">観測データ（TSRawData または GNSSRawData）</param>
        /// <param name="note">備考</param>
        /// <param name="coordID">記録した座標の ID</param>
        public static void AddToDB_NewCoordData(DataCenter instance, SurveyCoordinate coordinate, BaseRawData rawData, string note, ref int coordID)
        {
            // Any other observation type returns without writing anything and leaves coordID
            // unchanged.
            TSRawData tsRawData = rawData as TSRawData;
            GNSSRawData gnssRawData = rawData as GNSSRawData;
            if (tsRawData == null && gnssRawData == null)
            {
                return;
            }

            try
            {
                instance.DBConnection.BeginTransaction();

                // 標準値設定
                coordinate.DataSource = (tsRawData != null) ? SurveyCoordinate.DataSourceT.Measure : SurveyCoordinate.DataSourceT.Gnss;
                coordinate.RecordedFunction = SurveyCoordinate.RecordedFunctionT.XSecCoordMeasure;
                // OR keeps any type flags the coordinate already has and adds the cross-section
                // mark.
                coordinate.Type |= PointTypeT.XSecCoordMsrPoint;
                // The coordinate takes the observation's time, so both records share one time
                // stamp.
                coordinate.TimeStamp = rawData.TimeStamp;
                coordinate.Note = note;

                // COORDINATES table (ListXSec にも加わる)
                DbCoordinate dbCoord = CoordinateControl.AddToDB_Coordinate(instance, coordinate);

                // 観測データ
                rawData.CoordID = coordinate.CoordID;
                // The PointID comes from the DbCoordinate the add returned, so this must follow
                // the coordinate insert.
                rawData.PointID = dbCoord.PointCtrl.PointID;
                var tbl = new Tables.TblXSecCoordMeasurePnt();
                tbl.CoordID = coordinate.CoordID;
                if (tsRawData != null)
                {
                    // TS の観測は現在の器械点で行ったもの
                    tsRawData.StationID = instance.CurrentStation.StationID;
                    // The RawID is assigned by this insert and is read next for the linking row.
                    RawDataControl.AddToDB_TSRawData(instance, tsRawData);
                    tbl.TSRawID = tsRawData.RawID;
                }
                else
                {
                    // Passed by ref, so the RawID is read from gnssRawData after the call, which
                    // may be a different object.
                    RawDataControl.AddToDB_GNSSRawData(instance, ref gnssRawData);
                    tbl.GPSRawID = gnssRawData.RawID;
                }

                // XSecCoordMeasurePnt table
                tbl.AddToDB(instance.DBConnection);

                instance.DBConnection.CommitTransaction();

                // Set only after the commit, so on any failure the caller's coordID keeps its old
                // value.
                coordID = coordinate.CoordID;
            }
            catch (DCException ex)
            {
                instance.DBConnection.RollBackTransaction();
                // Removes the coordinate from the in-memory list that the add put it in, since the
                // rollback only undoes the DB.
                CoordinateControl.RemoveFromGlobalList(instance, coordinate.CoordID);

                throw ex;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
                CoordinateControl.RemoveFromGlobalList(instance, coordinate.CoordID);

                // Any non-DCException failure is reported as ErrorAddToDB.
                throw new DCException(DCException.IDType.ErrorAddToDB);
            }
        }

        /// <summary>
        /// 横断計測点の削除（座標と観測データも削除する）
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="xSecCoordMsrPntID">横断計測点の ID</param>
        public static void Delete_XSecCoordMeasurePnt(DataCenter instance, int xSecCoordMsrPntID)
        {
            try
            {
                instance.DBConnection.BeginTransaction();

                // If no row has this ID, nothing is deleted and the empty transaction still
                // commits without error.
                DbXSecCoordMeasurePnt dbMsrPnt = DbXSecCoordMeasurePnt.SearchDB(instance.DBConnection, xSecCoordMsrPntID);
                if (dbMsrPnt != null)
                {
                    // 参照する側から順に削除する（計測点の行 → 観測データ → 座標）
                    Tables.TblXSecCoordMeasurePnt.DeleteFromDB(instance.DBConnection, xSecCoordMsrPntID);

                    // 観測データ
                    if (dbMsrPnt.TSRawID.HasValue)
                    {
                        // A TS observation is deleted by ID; a GNSS one is read first and deleted
                        // only if it is found.
                        DbTSRawData.DeleteFromDB(instance.DBConnection, dbMsrPnt.TSRawID.Value);
                    }
                    else if (dbMsrPnt.GPSRawID.HasValue)
                    {
                        DbGPSRawData dbGPSRawData = DbGPSRawData.SearchDB(instance.DBConnection, dbMsrPnt.GPSRawID.Value);
                        if (dbGPSRawData != null)
                        {
                            dbGPSRawData.DeleteFromDB(instance.DBConnection);
                        }
                    }

                    // 座標（点名は参照が無くなった場合に削除される）
                    DbCoordinate.DeleteFromDB(instance.DBConnection, dbMsrPnt.CoordID);

                    // コネクションのグローバルリストから削除する
                    CoordinateControl.RemoveFromGlobalList(instance, dbMsrPnt.CoordID);
                }

                // Commits all three deletes together.
                instance.DBConnection.CommitTransaction();
            }
            catch (DCException ex)
            {
                instance.DBConnection.RollBackTransaction();

                throw ex;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();

                // Any non-DCException failure is reported as ErrorDeleteToDB.
                throw new DCException(DCException.IDType.ErrorDeleteToDB);
            }
        }
    }
}
