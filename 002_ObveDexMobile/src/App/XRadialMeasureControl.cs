/*
 * Maps the three radial-survey tables to their wrapper objects and back. Reads wrap each stored
 * row in an XRadialMeasurePnts, XRadialMeasurePnt or XRadialMeasurePole. Plain writes go through
 * the wrapped row on the job's DBConnection. Deletes walk down from station to points to poles,
 * removing child rows before their parent. Adding a pole works out its observation from the pole
 * coordinate. It then stores, in one transaction, the coordinate, the observation that refers to
 * it and the pole row that refers to the observation, so each step needs the ID the step before
 * assigned.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Tables = ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路横断(放射)測量のDB制御
    /// </summary>
    /// <remarks>
    /// Stores the stations (XRadialMeasurePnts), their measured points (XRadialMeasurePnt) and the
    /// poles taken from those points (XRadialMeasurePole). Deleting a row deletes the rows under
    /// it; the observations and coordinates of the points stay in the job. Lists are null when
    /// there is no row.
    /// </remarks>
    public static class XRadialMeasureControl
    {
        #region 測点
        public static List<XRadialMeasurePnts> GetXRadialMeasurePntsListFromDB(DataCenter dataCenter)
        {
            // No filter, ordered by cumulative distance along the road, with the ID breaking ties
            // so stations at the same distance keep a stable order.
            List<Tables.TblXRadialMeasurePnts> list = Tables.TblXRadialMeasurePnts.SearchDB(dataCenter.DBConnection, null, "CumulativeDist ASC, XRadialMeasurePntsID ASC");
            // Each wrapper holds the very row object read here; its constructor stores the row
            // without copying it.
            return (list != null) ? list.ConvertAll(tbl => new XRadialMeasurePnts(tbl)) : null;
        }

        public static XRadialMeasurePnts SearchDBXRadialMeasurePnts(DataCenter dataCenter, int xRadialMeasurePntsID)
        {
            Tables.TblXRadialMeasurePnts tbl = Tables.TblXRadialMeasurePnts.ReadFromDB(dataCenter.DBConnection, xRadialMeasurePntsID);
            // Null when no row has this ID.
            return (tbl != null) ? new XRadialMeasurePnts(tbl) : null;
        }

        public static bool AddToDBXRadialMeasurePnts(DataCenter dataCenter, XRadialMeasurePnts xRadialMeasurePnts)
        {
            // Returns the table layer's result as is; no transaction is opened here.
            return xRadialMeasurePnts.TblXRadialMeasurePnts.AddToDB(dataCenter.DBConnection);
        }

        public static bool UpdateToDB(DataCenter dataCenter, XRadialMeasurePnts xRadialMeasurePnts)
        {
            return xRadialMeasurePnts.TblXRadialMeasurePnts.UpdateToDB(dataCenter.DBConnection);
        }

        /// <summary>
        /// 測点とその計測点・標尺を削除する
        /// </summary>
        public static bool DeleteFromDBXRadialMeasurePnts(DataCenter dataCenter, int xRadialMeasurePntsID)
        {
            // Points are read first and deleted one at a time, rather than by a key filter, so
            // that each point's poles go before the point itself.
            List<XRadialMeasurePnt> pnts = GetXRadialMeasurePntListFromDB(dataCenter, xRadialMeasurePntsID);
            if (pnts != null)
            {
                foreach (XRadialMeasurePnt pnt in pnts)
                {
                    DeleteFromDBXRadialMeasurePnt(dataCenter, pnt.XRadialMeasurePntID);
                }
            }
            // The station row goes last, after every point under it; only this delete's result is
            // returned, the per-point results are not checked.
            return Tables.TblXRadialMeasurePnts.DeleteFromDB(dataCenter.DBConnection, xRadialMeasurePntsID);
        }
        #endregion

        #region 計測点
        public static List<XRadialMeasurePnt> GetXRadialMeasurePntListFromDB(DataCenter dataCenter, int xRadialMeasurePntsID)
        {
            // SqlHelper.MakeID builds the filter from the parent-key column and the station ID, so
            // only this station's points come back.
            List<Tables.TblXRadialMeasurePnt> list = Tables.TblXRadialMeasurePnt.SearchDB(dataCenter.DBConnection, SqlHelper.MakeID("XRadialMeasurePntsID", xRadialMeasurePntsID), "XRadialMeasurePntID ASC");
            return (list != null) ? list.ConvertAll(tbl => new XRadialMeasurePnt(tbl)) : null;
        }

        public static bool UpdateToDBXRadialMeasurePnt(DataCenter dataCenter, XRadialMeasurePnt xRadialMeasurePnt)
        {
            return xRadialMeasurePnt.TblXRadialMeasurePnt.UpdateToDB(dataCenter.DBConnection);
        }

        /// <summary>
        /// 計測点とその標尺を削除する
        /// </summary>
        public static bool DeleteFromDBXRadialMeasurePnt(DataCenter dataCenter, int xRadialMeasurePntID)
        {
            // Poles are removed by the point-key filter before the point row; only the point
            // delete's result is returned.
            Tables.TblXRadialMeasurePole.DeleteFromDB(dataCenter.DBConnection, SqlHelper.MakeID("XRadialMeasurePntID", xRadialMeasurePntID));
            return Tables.TblXRadialMeasurePnt.DeleteFromDB(dataCenter.DBConnection, xRadialMeasurePntID);
        }
        #endregion

        #region 標尺
        public static List<XRadialMeasurePole> GetXRadialMeasurePoleListFromDB(DataCenter dataCenter, int xRadialMeasurePntID)
        {
            // The poles of one point, in ascending ID order.
            List<Tables.TblXRadialMeasurePole> list = Tables.TblXRadialMeasurePole.SearchDB(dataCenter.DBConnection, SqlHelper.MakeID("XRadialMeasurePntID", xRadialMeasurePntID), "XRadialMeasurePoleID ASC");
            return (list != null) ? list.ConvertAll(tbl => new XRadialMeasurePole(tbl)) : null;
        }

        public static bool DeleteFromDBXRadialMeasurePole(DataCenter dataCenter, int xRadialMeasurePoleID)
        {
            return Tables.TblXRadialMeasurePole.DeleteFromDB(dataCenter.DBConnection, xRadialMeasurePoleID);
        }

        /// <summary>
        /// TSで標尺を登録する
        /// </summary>
        /// <remarks>
        /// The pole is not observed itself: its observation is worked back from the station to the
        /// pole coordinate (spnt) and stored with the coordinate, then the pole row refers to it.
        /// measureData receives the stored observation.
        /// </remarks>
        public static bool AddToDBXRadialMeasurePole(DataCenter dataCenter, Station station, XRadialMeasurePole pole, SurveyCoordinate spnt, TSRawData measureData)
        {
            // False is returned only for these null arguments; any later failure throws instead.
            if (dataCenter == null || station == null || pole == null || spnt == null || measureData == null)
            {
                return false;
            }
            // Computed from the instrument coordinate and true instrument height to the pole
            // coordinate with a target height of 0, so the stored angles and distance aim exactly
            // at the pole. Copy fills the caller's object rather than replacing it, so the caller
            // sees the result.
            measureData.Copy(TSRawData.CalcTSRawData(station.InstrumentCoordinate, station.InstrumnetHeightData.HeightTrue, spnt.Coordinate, (Distance)0, false));
            // Stamped before the transaction so the coordinate written by AddCoordinate and the
            // observation carry the same time.
            measureData.SetTimeStamp(DateTime.Now);
            measureData.PointName = spnt.PointName;
            measureData.PointCode = spnt.PointCode;
            measureData.StationID = station.StationID;
            try
            {
                // Order matters: the coordinate first, to get a CoordID; then the observation that
                // refers to it, to get a RawID; then the pole that refers to the observation.
                dataCenter.DBConnection.BeginTransaction();
                AddCoordinate(dataCenter, spnt, SurveyCoordinate.DataSourceT.Measure, measureData.TimeStamp);
                measureData.CoordID = spnt.CoordID;
                // The PointID is found by reading back the coordinate just written, so this must
                // follow AddCoordinate.
                measureData.PointID = DbCoordinate.SearchDB(dataCenter.DBConnection, spnt.CoordID).PointCtrl.PointID;
                RawDataControl.AddToDB_TSRawData(dataCenter, measureData);
                pole.TSRawID = measureData.RawID;
                // A pole links to one kind of observation only, so the GNSS link is cleared when a
                // TS one is set.
                pole.GPSRawID = null;
                pole.TblXRadialMeasurePole.AddToDB(dataCenter.DBConnection);
                dataCenter.DBConnection.CommitTransaction();
            }
            catch
            {
                // Any failure undoes all three inserts and the exception goes on to the caller.
                dataCenter.DBConnection.RollBackTransaction();
                throw;
            }
            return true;
        }

        /// <summary>
        /// GNSSで標尺を登録する
        /// </summary>
        /// <remarks>As the TS one, with a GNSS observation made for the pole coordinate.</remarks>
        public static bool AddToDBXRadialMeasurePole(DataCenter dataCenter, Station station, XRadialMeasurePole pole, SurveyCoordinate spnt, GNSSRawData measureData)
        {
            // The station is optional here; without one, the observation's StationID is left as it
            // came.
            if (dataCenter == null || pole == null || spnt == null || measureData == null)
            {
                return false;
            }
            // The GNSS observation is built from the pole coordinate using the job's coordinate
            // system number and geoid file, with a height offset of 0.
            measureData.Copy(Station.GetGNSSRawData(dataCenter.JobInfo.CoordinateSystemNo, spnt.Coordinate, (Distance)0, dataCenter.JobInfo.GeoidFilePath));
            measureData.SetTimeStamp(DateTime.Now);
            measureData.PointName = spnt.PointName;
            measureData.PointCode = spnt.PointCode;
            if (station != null)
            {
                measureData.StationID = station.StationID;
            }
            try
            {
                dataCenter.DBConnection.BeginTransaction();
                AddCoordinate(dataCenter, spnt, SurveyCoordinate.DataSourceT.Gnss, measureData.TimeStamp);
                measureData.CoordID = spnt.CoordID;
                measureData.PointID = DbCoordinate.SearchDB(dataCenter.DBConnection, spnt.CoordID).PointCtrl.PointID;
                GNSSRawData rawData = measureData;
                // The call takes the object by ref and may hand back a different one, so the RawID
                // is read from this local rather than from measureData.
                RawDataControl.AddToDB_GNSSRawData(dataCenter, ref rawData);
                pole.GPSRawID = rawData.RawID;
                pole.TSRawID = null;
                pole.TblXRadialMeasurePole.AddToDB(dataCenter.DBConnection);
                dataCenter.DBConnection.CommitTransaction();
            }
            catch
            {
                dataCenter.DBConnection.RollBackTransaction();
                throw;
            }
            return true;
        }

        /// <summary>
        /// 編集した標尺を上書きする
        /// </summary>
        /// <remarks>
        /// Writes the pole row and its new coordinate, and works its TS observation again from the
        /// station that took it (tsRawData keeps the target height and station).
        /// </remarks>
        public static bool OverwriteToDB_XRadialMeasurePole(DataCenter dataCenter, XRadialMeasurePole pole, SurveyCoordinate sc, TSRawData tsRawData)
        {
            if (dataCenter == null || pole == null || sc == null)
            {
                return false;
            }
            // The pole row and its new coordinate are written before the observation is reworked.
            pole.TblXRadialMeasurePole.UpdateToDB(dataCenter.DBConnection);
            CoordinateControl.UpdateToDB_Coordinate(dataCenter, sc);
            // Only a TS observation is reworked, and only when the pole already links to one; GNSS
            // observations are not recomputed.
            if (tsRawData != null && pole.TSRawID.HasValue)
            {
                // The station comes from the observation itself; if it is not found, the stored
                // observation stays unchanged.
                Station station = StationControl.SearchDB(dataCenter, tsRawData.StationID);
                if (station != null)
                {
                    // Works on a copy so the caller's tsRawData is left as given.
                    TSRawData rawData = new TSRawData(tsRawData);
                    // Unlike the add, which uses 0, this keeps the observation's own target
                    // height, so the sighted point stays the pole top over the new coordinate.
                    TSRawData calc = TSRawData.CalcTSRawData(station.InstrumentCoordinate, station.InstrumnetHeightData.HeightTrue, sc.Coordinate, tsRawData.TargetHeight, false);
                    // The original time stamp is kept; only angles and distance change.
                    rawData.SetData(calc.HorizontalAngle, calc.VerticalAngle, calc.SlopeDistance, tsRawData.TargetHeight, tsRawData.TimeStamp);
                    RawDataControl.UpdateToDB_TSRawData(dataCenter, pole.TSRawID.Value, rawData);
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Sets the source, recording function and time stamp on the caller's coordinate before
        /// storing it, and callers then read spnt.CoordID, which they need to link the observation.
        /// </summary>
        private static void AddCoordinate(DataCenter dataCenter, SurveyCoordinate spnt, SurveyCoordinate.DataSourceT dataSource, DateTime timeStamp)
        {
            spnt.DataSource = dataSource;
            spnt.RecordedFunction = SurveyCoordinate.RecordedFunctionT.XRadialMeasure;
            spnt.TimeStamp = timeStamp;
            CoordinateControl.AddToDB_Coordinate(dataCenter, spnt);
        }
    }
}
