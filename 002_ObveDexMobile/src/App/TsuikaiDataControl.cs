/*
 * Reads and writes traverse survey records (stations, direction points, measurement rows and
 * measuring conditions) through the DBConnection held by a DataCenter. Instance methods forward to
 * static overloads with the stored DataCenter, so callers may use either form. Each static method
 * that writes opens a transaction, does the work in a private Main helper or a single DB call,
 * commits, and on any exception rolls back and returns false without rethrowing. A station's
 * back-sight name is not stored on the station row; it is read from the station's back-sight
 * direction point, and editing the station renames that point. Measurement rows hang off direction
 * points, which hang off a station and a measuring condition, so deletions go through the
 * related-data calls.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Reads are not wrapped in transactions; only the methods that change data begin, commit or
    /// roll back one.
    /// </summary>
    public class TsuikaiDataControl
    {
        /// <summary>
        /// The DataCenter is stored as given, without a null check; every instance method passes it
        /// straight to the matching static overload.
        /// </summary>
        public TsuikaiDataControl(DataCenter instance)
        {
            DataCenter = instance;
        }

        /// <summary>
        /// Supplies the DBConnection for every forwarded call made through this instance.
        /// </summary>
        private DataCenter DataCenter;

        public bool AddTsuikaiStation(TsuikaiStation station)
        {
            return AddTsuikaiStation(DataCenter, station);
        }

        public List<TsuikaiStation> GetTsuikaiStationList()
        {
            return GetTsuikaiStationList(DataCenter);
        }

        public bool EditTsuikaiStation(TsuikaiStation station)
        {
            return EditTsuikaiStation(DataCenter, station);
        }

        public bool DeleteTsuikaiStaion(TsuikaiStation station)
        {
            return DeleteTsuikaiStaion(DataCenter, station);
        }

        public bool AddTsuikaiPoint(TsuikaiStation station, ref TsuikaiTSRawData tsRawTsuikai, ref TsuikaiMeasuringCondition condition)
        {
            return AddTsuikaiPoint(DataCenter, station, ref tsRawTsuikai, ref condition);
        }

        public List<TsuikaiTSRawData> GetTsuikaiPointList(TsuikaiStation station)
        {
            return GetTsuikaiPointList(DataCenter, station);
        }
        public bool EditTsuikaiPoint(TsuikaiTSRawData tsRawTsuikai)
        {
            return EditTsuikaiPoint(DataCenter, tsRawTsuikai);
        }

        public bool DeleteTsuikaiPoint(TsuikaiTSRawData tsRawTsuikai)
        {
            return DeleteTsuikaiPoint(DataCenter, tsRawTsuikai);
        }

        public bool DeleteTsuikaiDirectionPoints(TsuikaiStation station, string pointName)
        {
            return DeleteTsuikaiDirectionPoints(DataCenter, station, pointName);
        }

        public List<TsuikaiTSRawData> GetTsuikaiDirectionPointListByName(TsuikaiStation station, string pointName)
        {
            return GetTsuikaiDirectionPointListByName(DataCenter, station, pointName);
        }

        public bool CheckExistDirectionPointName(TsuikaiStation station, string pointName)
        {
            return CheckExistDirectionPointName(DataCenter, station, pointName);
        }

        public string GetBackSightName(TsuikaiStation station)
        {
            return GetBackSightName(DataCenter, station);
        }

        public TsuikaiMeasuringCondition GetMeasuringCondition(TsuikaiTSRawData tsRawTsuikai)
        {
            return GetMeasuringCondition(DataCenter, tsRawTsuikai);
        }

        /// <summary>
        /// Only the station row is inserted; the back-sight name is not written here. Any exception
        /// from the insert rolls back and yields false, so the caller gets no detail of the
        /// failure.
        /// </summary>
        public static bool AddTsuikaiStation(DataCenter instance, TsuikaiStation station)
        {
            try
            {
                instance.DBConnection.BeginTransaction();
                station.DbTkStation.AddToDB(instance.DBConnection);
                instance.DBConnection.CommitTransaction();

                return true;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Returns an empty list, never null, when the query finds no stations. Each station costs
        /// one extra back-sight query to fill BackSightName, so N stations mean N+1 reads.
        /// </summary>
        public static List<TsuikaiStation> GetTsuikaiStationList(DataCenter instance)
        {
            List<TsuikaiStation> list = new List<TsuikaiStation>();
            var stationList = DbTkStation.GetStationListFromDB(instance.DBConnection);
            if (null != stationList)
            {
                foreach (DbTkStation station in stationList)
                {
                    TsuikaiStation tkStation = new TsuikaiStation();
                    tkStation.DbTkStation = station;
                    tkStation.BackSightName = GetBackSightName(instance, tkStation);
                    list.Add(tkStation);
                }
            }

            return list;
        }
        /// <summary>
        /// Only the first row from the name search is used; if several stations share the name, the
        /// rest are ignored. Returns null when none match.
        /// </summary>
        public static TsuikaiStation GetTsuikaiStation(DataCenter instance, string instrumentName)
        {
            List<DbTkStation> stationList = DbTkStation.SearchDbByName(instance.DBConnection, instrumentName);
            if (stationList != null && stationList.Count > 0)
            {
                TsuikaiStation tkStation = new TsuikaiStation();
                tkStation.DbTkStation = stationList[0];
                tkStation.BackSightName = GetBackSightName(instance, tkStation);
                return tkStation;
            }
            return null;
        }

        /// <summary>
        /// Both the possible back-sight rename and the station update run in one transaction, so a
        /// failure in either leaves neither applied.
        /// </summary>
        public static bool EditTsuikaiStation(DataCenter instance, TsuikaiStation station)
        {
            try
            {
                instance.DBConnection.BeginTransaction();

                EditTsuikaiStationMain(instance, station);

                instance.DBConnection.CommitTransaction();
                return true;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
                return false;
            }
        }

        /// <summary>
        /// The name read from the database is compared with the edited BackSightName, and the
        /// back-sight point is touched only when they differ. A station with no back sight reads as
        /// an empty string, so an empty BackSightName skips the lookup. If the names differ but no
        /// back-sight point exists, nothing is renamed, and the station row is updated in either
        /// case.
        /// </summary>
        private static void EditTsuikaiStationMain(DataCenter instance, TsuikaiStation station)
        {
            if (GetBackSightName(instance, station) != station.BackSightName)
            {
                var bockSight = DbTkDirectionPoint.GetBackSightFromDB(instance.DBConnection, station.DbTkStation.StationID);
                if (bockSight != null)
                {
                    bockSight.PointName = station.BackSightName;
                    bockSight.UpdateToDB(instance.DBConnection);
                }
            }
            station.DbTkStation.UpdateToDB(instance.DBConnection);
        }

        /// <summary>
        /// Removes the station together with its related data in one call, using only the StationID
        /// of the wrapped row.
        /// </summary>
        public static bool DeleteTsuikaiStaion(DataCenter instance, TsuikaiStation station)
        {
            try
            {
                instance.DBConnection.BeginTransaction();

                DbTkStation.DeleteRelatedDataFromDB(instance.DBConnection, station.DbTkStation.StationID);

                instance.DBConnection.CommitTransaction();
                return true;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
                return false;
            }
        }

        /// <summary>
        /// The ref parameters are filled by AddTsuikaiPointMain: the condition may be swapped for
        /// the stored one, and the raw data receives its new IDs, which the caller reads after this
        /// returns.
        /// </summary>
        public static bool AddTsuikaiPoint(DataCenter instance, TsuikaiStation station, ref TsuikaiTSRawData tsRawTsuikai, ref TsuikaiMeasuringCondition condition)
        {
            try
            {
                instance.DBConnection.BeginTransaction();

                AddTsuikaiPointMain(instance.DBConnection, station, ref tsRawTsuikai, ref condition);

                instance.DBConnection.CommitTransaction();
                return true;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
                return false;
            }
        }

        /// <summary>
        /// The order matters: the measuring condition must exist first, because a new direction
        /// point takes its MsrCndID. The direction point must exist next, because the measurement
        /// row takes its DirPntID. The null checks return false before any database call.
        /// </summary>
        private static bool AddTsuikaiPointMain(DBConnection dBConnection, TsuikaiStation station, ref TsuikaiTSRawData tsRawTsuikai, ref TsuikaiMeasuringCondition condition)
        {
            if (dBConnection == null) return false;
            if (station == null) return false;
            if (tsRawTsuikai == null) return false;
            if (condition == null) return false;

            // At most one condition is kept per station and survey type. If one is already stored
            // it replaces the caller's object, so later points of that survey share it. Otherwise
            // the caller's condition is tied to this station and inserted.
            DbTkMeasuringCondition dbCondition = DbTkMeasuringCondition.SearchDbBySurveyType(dBConnection, station.DbTkStation.StationID, condition.DbTkMeasuringCondition.SurveyType);
            if (dbCondition == null)
            {
                condition.DbTkMeasuringCondition.StationID = station.DbTkStation.StationID;
                condition.DbTkMeasuringCondition.AddToDB(dBConnection);
            }
            else
            {
                condition.DbTkMeasuringCondition = dbCondition;
            }

            // Direction points are matched by exact PointName within the station. A second
            // measurement of an already known target reuses its point instead of creating a
            // duplicate.
            List<DbTkDirectionPoint> dirPointList = DbTkDirectionPoint.SearchDbByStationID(dBConnection, station.DbTkStation.StationID);
            DbTkDirectionPoint dirPoint = null;
            if (dirPointList != null && dirPointList.Count != 0)
            {
                string finePointName = tsRawTsuikai.PointName;
                dirPoint = dirPointList.Find(input => input.PointName == finePointName);
            }
            if (dirPoint == null)
            {
                // A new point copies name, code and type from the raw data. PointType is an int on
                // the raw data and is cast to TkPointType.
                dirPoint = new DbTkDirectionPoint();
                dirPoint.MsrCndID = condition.DbTkMeasuringCondition.MsrCndID;
                dirPoint.PointName = tsRawTsuikai.PointName;
                dirPoint.FCode = tsRawTsuikai.PointCode;
                dirPoint.StationID = station.DbTkStation.StationID;
                dirPoint.PointType = (TkPointType)(tsRawTsuikai.PointType);
                dirPoint.AddToDB(dBConnection);
            }

            // The measurement row is built from the raw data, then linked to the resolved
            // direction point before insertion.
            DbTkMeasureData dbRawData = tsRawTsuikai.ConvertToDb();
            dbRawData.DirPntID = dirPoint.DirPntID;
            dbRawData.AddToDB(dBConnection);

            // The IDs assigned by the inserts are copied back so that later edits and deletes of
            // this raw data can find its rows by MsrPntID and DirPntID.
            tsRawTsuikai.SetMsrPntID(dbRawData.MsrPntID);
            tsRawTsuikai.StationID = station.DbTkStation.StationID;
            tsRawTsuikai.DirPntID = dbRawData.DirPntID;

            return true;
        }

        /// <summary>
        /// Returns null when the DataCenter, the station or its database row is missing, and also
        /// when the station has no measurement rows.
        /// </summary>
        public static List<TsuikaiTSRawData> GetTsuikaiPointList(DataCenter instance, TsuikaiStation station)
        {
            if (instance != null && station != null && station.DbTkStation != null)
            {
                List<DbTkMeasureData> dbTkPointList = station.DbTkStation.GetMeasureDataListFromDB(instance.DBConnection);

                return GetTsuikaiPointListMain(instance, station.DbTkStation, dbTkPointList);
            }

            return null;
        }

        /// <summary>
        /// The station's direction points are loaded once and handed to every raw-data constructor.
        /// Each point also receives the station's temperature, pressure and PPM. An empty or null
        /// measurement list returns null rather than an empty list.
        /// </summary>
        private static List<TsuikaiTSRawData> GetTsuikaiPointListMain(DataCenter instance, DbTkStation station, List<DbTkMeasureData> dbTkPointList)
        {
            List<DbTkDirectionPoint> dirPointList = station.GetDirectionPointListFromDB(instance.DBConnection);

            if (dbTkPointList != null && dbTkPointList.Count != 0)
            {
                List<TsuikaiTSRawData> tkPointList = new List<TsuikaiTSRawData>();
                foreach (DbTkMeasureData dbTkMeasureData in dbTkPointList)
                {
                    TsuikaiTSRawData tkPoint = new TsuikaiTSRawData(instance, dbTkMeasureData, dirPointList);
                    tkPoint.SetTemperature(station.Temperature);
                    tkPoint.SetPressure(station.Pressure);
                    tkPoint.SetPPM(station.PPM);

                    tkPointList.Add(tkPoint);
                }
                return tkPointList;
            }

            return null;
        }

        /// <summary>
        /// Works the same as the TsuikaiStation overload for callers that hold only the database
        /// row.
        /// </summary>
        public static List<TsuikaiTSRawData> GetTsuikaiPointList(DataCenter dataCenter, DbTkStation station)
        {
            if (dataCenter != null && station != null)
            {
                List<DbTkMeasureData> dbTkPointList = station.GetMeasureDataListFromDB(dataCenter.DBConnection);

                return GetTsuikaiPointListMain(dataCenter, station, dbTkPointList);
            }

            return null;
        }

        /// <summary>
        /// Limits the rows to one survey type of the station before they are converted; the null
        /// rules are those of GetTsuikaiPointListMain.
        /// </summary>
        public static List<TsuikaiTSRawData> GetTsuikaiPointList(DataCenter instance, TsuikaiStation station, TkSurveyType surveyType)
        {
            if (instance != null && station != null && station.DbTkStation != null)
            {
                List<DbTkMeasureData> dbTkPointList = DbTkMeasureData.SearchDbBySurveyType(instance.DBConnection, station.DbTkStation.StationID, surveyType);

                List<TsuikaiTSRawData> list = GetTsuikaiPointListMain(instance, station.DbTkStation, dbTkPointList);
                return list;
            }
            return null;
        }

        /// <summary>
        /// The helper's result is returned after the commit. A rename refused because of a name
        /// clash gives false, but any earlier direction-point update and the transaction are still
        /// committed.
        /// </summary>
        public static bool EditTsuikaiPoint(DataCenter instance, TsuikaiTSRawData tsRawTsuikai)
        {
            try
            {
                instance.DBConnection.BeginTransaction();
                
                var ret = EditTsuikaiPointMain(instance, tsRawTsuikai);
                
                instance.DBConnection.CommitTransaction();
                return ret;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
                return false;
            }
        }

        /// <summary>
        /// The stored measurement row is looked up by MsrPntID, then its direction point by the
        /// stored DirPntID, so the raw data must already have been saved.
        /// </summary>
        private static bool EditTsuikaiPointMain(DataCenter instance, TsuikaiTSRawData tsRawTsuikai)
        {
            var dbMeasureData = DbTkMeasureData.SearchDB(instance.DBConnection, tsRawTsuikai.MsrPntID);
            var dbDirectionPoint = DbTkDirectionPoint.SearchDB(instance.DBConnection, dbMeasureData.DirPntID);

            if ((dbDirectionPoint.PointName == tsRawTsuikai.PointName) ||
                (dbDirectionPoint.FCode != tsRawTsuikai.PointCode) ||
                ((int)dbDirectionPoint.PointType != tsRawTsuikai.PointType))
            {
                dbDirectionPoint.FCode = tsRawTsuikai.PointCode;
                dbDirectionPoint.PointType = (TkPointType)(tsRawTsuikai.PointType);
                dbDirectionPoint.UpdateToDB(instance.DBConnection);
            }
            // A rename is refused with false when another direction point of the same station
            // already has the new name. Otherwise name, code and type are all written. The
            // measurement row is not updated when the rename is refused.
            if (dbDirectionPoint.PointName != tsRawTsuikai.PointName)
            {
                if (GetDbTkDirectionPoint(instance, dbDirectionPoint.StationID, tsRawTsuikai.PointName) != null)
                {
                    return false;
                }

                dbDirectionPoint.PointName = tsRawTsuikai.PointName;
                dbDirectionPoint.FCode = tsRawTsuikai.PointCode;
                dbDirectionPoint.PointType = (TkPointType)(tsRawTsuikai.PointType);
                dbDirectionPoint.UpdateToDB(instance.DBConnection);
            }

            // Copies the edited values into the fetched row, which keeps its IDs, and then writes
            // it back.
            tsRawTsuikai.ConvertToDb(ref dbMeasureData);
            dbMeasureData.UpdateToDB(instance.DBConnection);

            return true;
        }

        /// <summary>
        /// Returns null for a null DataCenter, for a StationID of zero or below, or when no point
        /// of the station has exactly this name. If names repeat, the first match is returned.
        /// </summary>
        private static DbTkDirectionPoint GetDbTkDirectionPoint(DataCenter instance, int stationID, string pointName)
        {
            DbTkDirectionPoint dbTkDirectionPoint = null;
            if (instance != null && stationID > 0)
            {
                List<DbTkDirectionPoint> dirPointList = DbTkDirectionPoint.SearchDbByStationID(instance.DBConnection, stationID);
                if (dirPointList != null && dirPointList.Count != 0)
                {
                    dbTkDirectionPoint = dirPointList.Find(input => input.PointName == pointName);
                }
            }
            return dbTkDirectionPoint;
        }

        /// <summary>
        /// Edits stop at the first item that returns false, yet the commit still runs, so items
        /// edited before it stay saved. An empty list returns false because rest starts false.
        /// </summary>
        public static bool EditTsuikaiPoint(DataCenter instance, List<TsuikaiTSRawData> tsRawTsuikaiList)
        {
            try
            {
                instance.DBConnection.BeginTransaction();

                bool rest = false;
                foreach (var tsRawTsuikai in tsRawTsuikaiList)
                {
                    rest = EditTsuikaiPointMain(instance, tsRawTsuikai);
                    if (!rest) break;
                }

                instance.DBConnection.CommitTransaction();
                return rest;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Whether the point's direction point or only its measurement row is removed is decided in
        /// DeleteTsuikaiPointMain.
        /// </summary>
        public static bool DeleteTsuikaiPoint(DataCenter instance, TsuikaiTSRawData tsRawTsuikai)
        {
            try
            {
                instance.DBConnection.BeginTransaction();

                DeleteTsuikaiPointMain(instance, tsRawTsuikai);

                instance.DBConnection.CommitTransaction();
                return true;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
                return false;
            }
        }

        /// <summary>
        /// A first-face reading of the first set that is not a retry is counted against the
        /// station's measurement rows for the same direction point. If it is the only one, the
        /// whole direction point is removed with its related data. Any other reading deletes just
        /// its own measurement row by MsrPntID.
        /// </summary>
        private static void DeleteTsuikaiPointMain(DataCenter instance, TsuikaiTSRawData tsRawTsuikai)
        {
            if (tsRawTsuikai.Face1 && tsRawTsuikai.TsuikaiNumber == 1 && !tsRawTsuikai.RetryData)
            {
                List<DbTkMeasureData> dbTksmMeasureDataList = DbTkMeasureData.SearchDbByStationID(instance.DBConnection, tsRawTsuikai.StationID);
                int count = 0;
                foreach (var item in dbTksmMeasureDataList)
                {
                    if (item.DirPntID == tsRawTsuikai.DirPntID)
                    {
                        count++;
                    }
                }

                if (count == 1)
                {
                    DbTkDirectionPoint.DeleteRelatedDataFromDB(instance.DBConnection, tsRawTsuikai.DirPntID);
                }
            }
            else
            {
                DbTkMeasureData.DeleteFromDB(instance.DBConnection, tsRawTsuikai.MsrPntID);
            }
        }

        /// <summary>
        /// Passes the station ID and set number to one bulk call inside a transaction; exceptions
        /// become false.
        /// </summary>
        public static bool InvalidateAll(DataCenter instance, TsuikaiStation station, int tsuikaiNumber)
        {
            try
            {
                instance.DBConnection.BeginTransaction();

                DbTkMeasureData.InvalidateAll(instance.DBConnection, station.DbTkStation.StationID, tsuikaiNumber);

                instance.DBConnection.CommitTransaction();
                return true;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Same as the other overload, but the bulk call is also limited to one survey type.
        /// </summary>
        public static bool InvalidateAll(DataCenter instance, TsuikaiStation station, TkSurveyType surveyType, int tsuikaiNumber)
        {
            try
            {
                instance.DBConnection.BeginTransaction();

                DbTkMeasureData.InvalidateAll(instance.DBConnection, station.DbTkStation.StationID, surveyType, tsuikaiNumber);

                instance.DBConnection.CommitTransaction();
                return true;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Works on a single direction point and set number instead of a whole station.
        /// </summary>
        public static bool InvalidateOne(DataCenter instance, int dirPntID, int tsuikaiNumber, bool face1)
        {
            try
            {
                instance.DBConnection.BeginTransaction();

                DbTkMeasureData.InvalidateOne(instance.DBConnection, dirPntID, tsuikaiNumber, !face1);

                instance.DBConnection.CommitTransaction();
                return true;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
                return false;
            }
        }

        /// <summary>
        /// Succeeds and returns true even when no point has the name, because the helper then
        /// deletes nothing.
        /// </summary>
        public static bool DeleteTsuikaiDirectionPoints(DataCenter instance, TsuikaiStation station, string pointName)
        {
            try
            {
                instance.DBConnection.BeginTransaction();

                DeleteTsuikaiDirectionPointsMain(instance, station, pointName);

                instance.DBConnection.CommitTransaction();
                return true;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
                return false;
            }
        }

        /// <summary>
        /// The name is resolved within the station first; only a found point's DirPntID is passed
        /// to the related-data delete.
        /// </summary>
        private static void DeleteTsuikaiDirectionPointsMain(DataCenter instance, TsuikaiStation station, string pointName)
        {
            DbTkDirectionPoint dbDirectionPoint = GetDbTkDirectionPoint(instance, station.DbTkStation.StationID, pointName);
            if (dbDirectionPoint != null)
            {
                DbTkDirectionPoint.DeleteRelatedDataFromDB(instance.DBConnection, dbDirectionPoint.DirPntID);
            }
        }

        /// <summary>
        /// Returns null when any input is missing, the name is empty, the named point or the
        /// station's back sight is absent, or the station has no measurement rows. Returns an empty
        /// list when rows exist but none belong to the point.
        /// </summary>
        public static List<TsuikaiTSRawData> GetTsuikaiDirectionPointListByName(DataCenter instance, TsuikaiStation station, string pointName)
        {
            List<TsuikaiTSRawData> tsuikaiTSRawDataList = null;
            if (instance != null && station != null && station.DbTkStation != null && !string.IsNullOrEmpty(pointName))
            {
                var dbDirectionPoint = GetDbTkDirectionPoint(instance, station.DbTkStation.StationID, pointName);
                var backSight = DbTkDirectionPoint.GetBackSightFromDB(instance.DBConnection, station.DbTkStation.StationID);
                if (dbDirectionPoint != null && backSight != null)
                {
                    // Only the one matched direction point is passed to each raw-data constructor,
                    // since every kept row belongs to it.
                    List<DbTkDirectionPoint> dirPointList = new List<DbTkDirectionPoint>();
                    dirPointList.Add(dbDirectionPoint);

                    var measureDataList = DbTkMeasureData.SearchDbByStationID(instance.DBConnection, station.DbTkStation.StationID);
                    if (measureDataList != null && measureDataList.Count != 0)
                    {
                        tsuikaiTSRawDataList = new List<TsuikaiTSRawData>();
                        foreach (var item in measureDataList)
                        {
                            if (item.DirPntID == dbDirectionPoint.DirPntID)
                            {
                                var tsuikaiTsRaw = new TsuikaiTSRawData(instance, item, dirPointList);
                                // Every row here shares the same direction point, so all of them
                                // get the same BackSignt value: true only when the point is the
                                // back sight itself.
                                tsuikaiTsRaw.BackSignt = tsuikaiTsRaw.PointName == backSight.PointName ? true : false;

                                tsuikaiTSRawDataList.Add(tsuikaiTsRaw);
                            }
                        }
                    }
                }
            }
            return tsuikaiTSRawDataList;
        }

        /// <summary>
        /// Returns false both for missing inputs and for a name that is not found, so a false
        /// result does not tell the two apart.
        /// </summary>
        public static bool CheckExistDirectionPointName(DataCenter instance, TsuikaiStation station, string pointName)
        {
            if (instance != null && station != null && station.DbTkStation != null)
            {
                var dirPoint = GetDbTkDirectionPoint(instance, station.DbTkStation.StationID, pointName);

                return dirPoint != null;
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string, never null, when inputs are missing or the station has no
        /// back-sight point. EditTsuikaiStationMain relies on this when it compares names.
        /// </summary>
        public static string GetBackSightName(DataCenter instance, TsuikaiStation station)
        {
            if (instance != null && station != null && station.DbTkStation != null)
            {
                var backSight = DbTkDirectionPoint.GetBackSightFromDB(instance.DBConnection, station.DbTkStation.StationID);
                if (backSight == null)
                {
                    return string.Empty;
                }
                return backSight.PointName;
            }
            return string.Empty;
        }

        /// <summary>
        /// A DirPntID of zero counts as unsaved and returns null. Otherwise the condition is
        /// reached through the direction point's MsrCndID, and null is returned if either lookup
        /// fails.
        /// </summary>
        public static TsuikaiMeasuringCondition GetMeasuringCondition(DataCenter instance, TsuikaiTSRawData tsRawTsuikai)
        {
            if (instance != null && tsRawTsuikai != null && tsRawTsuikai.DirPntID != 0)
            {
                var dbDirectionPoint = DbTkDirectionPoint.SearchDB(instance.DBConnection, tsRawTsuikai.DirPntID);
                if (dbDirectionPoint != null)
                {
                    var measCondition = DbTkMeasuringCondition.SearchDB(instance.DBConnection, dbDirectionPoint.MsrCndID);
                    if (measCondition != null)
                    {
                        return new TsuikaiMeasuringCondition() { DbTkMeasuringCondition = measCondition };
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up the condition by station and survey type, the same key AddTsuikaiPointMain uses
        /// to reuse conditions.
        /// </summary>
        public static TsuikaiMeasuringCondition GetMeasuringCondition(DataCenter instance, TsuikaiStation station, TkSurveyType surveyType)
        {
            if (instance != null && station != null && station.DbTkStation != null)
            {
                var condition = DbTkMeasuringCondition.SearchDbBySurveyType(instance.DBConnection, station.DbTkStation.StationID, surveyType);
                if (condition != null)
                {
                    return new TsuikaiMeasuringCondition() { DbTkMeasuringCondition = condition };
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the set counts directly. Each limit starts as the empty Angle or Distance marker
        /// and is replaced only when the nullable parameter has a value. The int limit is widened
        /// to double before the cast, so a limit of 5 becomes an Angle or Distance built from 5.0.
        /// </summary>
        public static TsuikaiMeasuringCondition CreateTraverseMeasuringCondition(TraverseConformPrm traverseConformPrm)
        {
            TsuikaiMeasuringCondition ret = new TsuikaiMeasuringCondition();
            ret.SurveyType = traverseConformPrm.TkSurveyType;
            ret.TraverseNumH = traverseConformPrm.TraverseNumH;
            ret.TraverseNumV = traverseConformPrm.TraverseNumV;
            ret.SdSetNum = traverseConformPrm.SdSetNum;
            ret.SdDokuteiNum = traverseConformPrm.SdDokuteiNum;
            ret.MaxBaikakusa = Angle.DataEmpty;
            ret.MaxKansokusa = Angle.DataEmpty;
            ret.MaxJousuusa = Angle.DataEmpty;
            ret.MaxHKakusa = Angle.DataEmpty;
            ret.MaxSetnaiKakusa = Distance.DataEmpty;
            ret.MaxSetkanKakusa = Distance.DataEmpty;

            if (traverseConformPrm.LimitDiffBaikaku != null)
            {
                ret.MaxBaikakusa = (Angle)(double)(traverseConformPrm.LimitDiffBaikaku.Value);
            }
            if (traverseConformPrm.LimitDiffKansoku != null)
            {
                ret.MaxKansokusa = (Angle)(double)(traverseConformPrm.LimitDiffKansoku.Value);
            }
            if (traverseConformPrm.LimitDiffJosuu != null)
            {
                ret.MaxJousuusa = (Angle)(double)(traverseConformPrm.LimitDiffJosuu.Value);
            }
            if (traverseConformPrm.LimitDiffHKakusa != null)
            {
                ret.MaxHKakusa = (Angle)(double)(traverseConformPrm.LimitDiffHKakusa.Value);
            }
            if (traverseConformPrm.LimitDiffSetnaiKakusa != null)
            {
                ret.MaxSetnaiKakusa = (Distance)(double)(traverseConformPrm.LimitDiffSetnaiKakusa.Value);
            }
            if (traverseConformPrm.LimitDiffSetkanKakusa != null)
            {
                ret.MaxSetkanKakusa = (Distance)(double)(traverseConformPrm.LimitDiffSetkanKakusa.Value);
            }
            ret.CheckVaDifferanceFlag = traverseConformPrm.JosusaOver60;

            return ret;
        }

        /// <summary>
        /// Converts in the opposite direction. Each limit becomes null when the source value has no
        /// value, and otherwise becomes its truncated integer.
        /// </summary>
        public static TraverseConformPrm CreateTraverseMeasuringCondition(TsuikaiMeasuringCondition traverseConformPrm)
        {
            TraverseConformPrm ret = new TraverseConformPrm();
            ret.TkSurveyType = traverseConformPrm.SurveyType;
            ret.TraverseNumH = traverseConformPrm.TraverseNumH;
            ret.TraverseNumV = traverseConformPrm.TraverseNumV;
            ret.SdSetNum = traverseConformPrm.SdSetNum;
            ret.SdDokuteiNum = traverseConformPrm.SdDokuteiNum;
            ret.LimitDiffBaikaku = int.MinValue;
            ret.LimitDiffKansoku = int.MinValue;
            ret.LimitDiffJosuu = int.MinValue;
            ret.LimitDiffHKakusa = int.MinValue;
            ret.LimitDiffSetnaiKakusa = int.MinValue;
            ret.LimitDiffSetkanKakusa = int.MinValue;
            ret.LimitDiffBaikaku = Convert(traverseConformPrm.MaxBaikakusa);
            ret.LimitDiffKansoku = Convert(traverseConformPrm.MaxKansokusa);
            ret.LimitDiffJosuu = Convert(traverseConformPrm.MaxJousuusa);
            ret.LimitDiffHKakusa = Convert(traverseConformPrm.MaxHKakusa);

            ret.LimitDiffSetnaiKakusa = Convert(traverseConformPrm.MaxSetnaiKakusa);
            ret.LimitDiffSetkanKakusa = Convert(traverseConformPrm.MaxSetkanKakusa);
            ret.JosusaOver60 = traverseConformPrm.CheckVaDifferanceFlag;

            return ret;
        }

        /// <summary>
        /// The cast to int drops the fraction toward zero, so 12.7 gives 12 and -3.9 gives -3. A
        /// value without HasValue gives null.
        /// </summary>
        private static int? Convert(Distance input)
        {
            if (input.HasValue)
            {
                return (int)(double)input;
            }
            return null;
        }

        /// <summary>
        /// Uses the same truncation as the Distance overload, so a fractional angle limit loses its
        /// fraction in the round trip.
        /// </summary>
        private static int? Convert(Angle input)
        {
            if (input.HasValue)
            {
                return (int)(double)input;
            }
            return null;
        }

        /// <summary>
        /// Sets StatusFlags to 1 on the station's condition for this survey type. If no such
        /// condition exists, nothing is written and true is still returned.
        /// </summary>
        public static bool SetSuccesStatus(DataCenter instance, TsuikaiStation station, TkSurveyType surveyType)
        {
            try
            {
                instance.DBConnection.BeginTransaction();

                var condition = DbTkMeasuringCondition.SearchDbBySurveyType(instance.DBConnection, station.DbTkStation.StationID, surveyType);
                if(condition != null)
                {
                    condition.StatusFlags = 1;
                    condition.UpdateToDB(instance.DBConnection);
                }

                instance.DBConnection.CommitTransaction();
                return true;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
                return false;
            }
        }
    }
}
