/*
 * Reads traverse stations and their direction points from the database and wraps them for the app.
 * One method returns the raw station records with unnamed stations dropped. Another returns
 * TsuikaiStation objects, each with its back sight name looked up, sorted by descending StationID.
 * Point helpers report how many direction points a station has and the names of the last two.
 * Deletes and edits run inside a transaction on the shared connection, rolling back and returning
 * false on any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;

using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    public class TraverseStationTool
    {
        public static List<DbTkStation> GetListStation(DataCenter instance)
        {
            // Stays null when the database returns no stations, so callers get null instead of an
            // empty list.
            List<DbTkStation> olDbTkStationList = null;

            List<DbTkStation> dbTkStationList = DbTkStation.GetStationListFromDB(instance.DBConnection);
            if (dbTkStationList != null && dbTkStationList.Count > 0)
            {
                olDbTkStationList = new List<DbTkStation>();
                // Reversing the list read from the database gives the opposite of its stored
                // order; the result can still be empty if no station has a name.
                dbTkStationList.Reverse();
                foreach (DbTkStation dbTkStation in dbTkStationList)
                {
                    if (string.IsNullOrEmpty(dbTkStation.StationName) == false)
                    {
                        olDbTkStationList.Add(dbTkStation);
                    }
                }
            }
            return olDbTkStationList;
        }

        public static int GetLastPointName(DataCenter instance, DbTkStation station, ref string last1PointName, ref string last2PointName)
        {
            if (instance != null && station != null && station.StationID > 0)
            {
                List<DbTkDirectionPoint> pointList = DbTkDirectionPoint.SearchDbByStationID(instance.DBConnection, station.StationID);

                if (pointList != null && pointList.Count > 0)
                {
                    // After the loop last1PointName holds the final point and last2PointName the
                    // one before it, so A, B, C gives C and B. With a single point A,
                    // last2PointName receives the caller's incoming last1PointName.
                    foreach (DbTkDirectionPoint point in pointList)
                    {
                        last2PointName = last1PointName;
                        last1PointName = point.PointName;
                    }
                    return pointList.Count;
                }
                // This -1 means the station has no points; the outer -1 covers a null argument or
                // a StationID of zero or less.
                return -1;
            }
            return -1;
        }
        public static int GetPointNum(DataCenter instance, DbTkStation station)
        {
            List<DbTkDirectionPoint> pointList = DbTkDirectionPoint.SearchDbByStationID(instance.DBConnection, station.StationID);

            if (pointList != null && pointList.Count > 0)
            {
                return pointList.Count;
            }
            // Returns -1 rather than 0 when the station has no direction points.
            return -1;
        }


        public static TsuikaiStation GetTraverseStation(DataCenter dataCenter, int stationID)
        {
            DbTkStation dbTkStation = DbTkStation.SearchDB(dataCenter.DBConnection, stationID);
            
            if (dbTkStation != null)
            {
                TsuikaiStation tsuikaiStation = new TsuikaiStation();
                tsuikaiStation.DbTkStation = dbTkStation;

                tsuikaiStation.BackSightName = TsuikaiDataControl.GetBackSightName(dataCenter, tsuikaiStation);

                return tsuikaiStation;
            }

            return null;
        }

        public static List<TsuikaiStation> GetTraverseStationList(DataCenter instance)
        {
            // Created lazily, so both a null and an empty database list give null.
            List<TsuikaiStation> tsuikaiStationList = null;

            List<DbTkStation> dbTkStationList = DbTkStation.GetStationListFromDB(instance.DBConnection);
            if (dbTkStationList != null)
            {
                foreach (DbTkStation dbTkStation in dbTkStationList)
                {
                    TsuikaiStation tsuikaiStation = new TsuikaiStation();
                    tsuikaiStation.DbTkStation = dbTkStation;

                    tsuikaiStation.BackSightName = TsuikaiDataControl.GetBackSightName(instance, tsuikaiStation);

                    if(tsuikaiStationList == null)
                    {
                        tsuikaiStationList = new List<TsuikaiStation>();
                    }
                    tsuikaiStationList.Add(tsuikaiStation);
                }

                if (tsuikaiStationList != null)
                {
                    tsuikaiStationList.Sort((a, b) =>
                    {
                        // A larger StationID comes first: ids 3, 7, 5 sort as 7, 5, 3.
                        return a.StationID < b.StationID ? 1 : -1;
                    });
                }
            }
            return tsuikaiStationList;
        }
        #region Edit

        public static bool DeleteTraverseStation(DataCenter dataCenter, int stationID)
        {
            try
            {
                // The station and its related data are deleted together or not at all.
                dataCenter.DBConnection.BeginTransaction();
                DbTkStation.DeleteRelatedDataFromDB(dataCenter.DBConnection, stationID);
                dataCenter.DBConnection.CommitTransaction();
                return true;

            }
            catch
            {
                // Any exception is swallowed after the rollback, and the caller only sees false.
                dataCenter.DBConnection.RollBackTransaction();
                return false;
            }
        }
        public static bool EditTraverseStation(DataCenter dataCenter, TsuikaiStation station)
        {
            try
            {
                dataCenter.DBConnection.BeginTransaction();
                EditTsuikaiStationMain(dataCenter, station);
                dataCenter.DBConnection.CommitTransaction();
                return true;

            }
            catch
            {
                dataCenter.DBConnection.RollBackTransaction();
                return false;
            }
        }

        private static void EditTsuikaiStationMain(DataCenter dataCenter, TsuikaiStation station)
        {
            //後視
            string currBaskSightName = TsuikaiDataControl.GetBackSightName(dataCenter, station);
            if (currBaskSightName != station.BackSightName)
            {
                DbTkDirectionPoint backSightPoint = DbTkDirectionPoint.GetBackSightFromDB(dataCenter.DBConnection, station.DbTkStation.StationID);
                // If no back sight point is found, only the station record below is written.
                if (backSightPoint != null)
                {
                    backSightPoint.PointName = station.BackSightName;
                    backSightPoint.UpdateToDB(dataCenter.DBConnection);
                }
            }

            // The station record is written whether or not the back sight changed.
            station.DbTkStation.UpdateToDB(dataCenter.DBConnection);
        }

    
        #endregion
    }

}
