/*
 * Records, edits and deletes "basic measure" points, where each point pairs a raw observation row
 * (total-station or GNSS) with a basic-measure row holding a note, plus a coordinate and a
 * point-name row. The public add and overwrite entry points pick the TS or GNSS path from the
 * runtime type of the raw data, then write coordinate, raw row and basic-measure row inside one
 * DBConnection transaction. The update methods look up the existing rows by basic-measure ID,
 * change height, name/code and note separately, and report whether anything changed. Height
 * changes shift the stored coordinate's Z by the same difference and refresh the DataCenter global
 * coordinate list. Deletion removes the basic-measure row, then its raw row and linked coordinate,
 * and a separate routine finds and optionally deletes empty local stations.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 基本測量 制御
    /// </summary>
    public class BasicMeasureControl
    {
        /// <summary>
        /// 座標(既知点・計測点)が含まれているかチェック
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="id"></param>
        /// <param name="coordID"></param>
        /// <returns></returns>
        public static bool CheckIncludeCoordinate(DataCenter instance, int id, out int coordID)
        {
            // Returns false with coordID 0 as soon as no basic-measure row exists for id, so
            // GetRawData is only reached for an existing row.
            string note = string.Empty;
            if (GetDbBasicMeasurePnt(instance, id, out note) == null)
            {
                coordID = 0;
                return false;
            }
            DbTSRawData tsRaw = null;
            DbGPSRawData gnssRaw = null;
            string pntName = string.Empty;
            string pntCode = string.Empty;
            // GetRawData fills at most one of tsRaw and gnssRaw: the TS raw row when the
            // basic-measure row has a TS raw ID, otherwise the GNSS raw row when it has a GPS raw
            // ID.
            GetRawData(instance, id, ref pntName, ref pntCode, ref note, ref tsRaw, ref gnssRaw);

            // A TS raw row takes precedence; the GNSS row is only consulted when there is no TS
            // row or the TS row has no coordinate.
            if (tsRaw != null)
            {
                if (tsRaw.CoordID != null)
                {
                    coordID = tsRaw.CoordID.Value;
                    return true;
                }
            }
            if (gnssRaw != null)
            {
                if (gnssRaw.CoordID != null)
                {
                    coordID = gnssRaw.CoordID.Value;
                    return true;
                }
            }

            // Reached when the raw row exists but is not linked to any coordinate, or when the
            // basic-measure row references neither raw table.
            coordID = 0;
            return false;
        }

        #region 上書き保存
        /// <summary>
        /// 上書き保存
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="coordinate"></param>
        /// <param name="rawData"></param>
        /// <param name="note"></param>
        public static void OverwriteToDB_BasicMeasurePnt(DataCenter instance, SurveyCoordinate coordinate, BaseRawData rawData, string note)
        {
            // Dispatches on the runtime type of rawData; if it is neither TSRawData nor
            // GNSSRawData, nothing is written and no error is raised.
            if (rawData as TSRawData != null)
            {
                OverwriteToDB_BasicMeasurePntTS(instance, coordinate, rawData as TSRawData, note);
            }
            else if (rawData as GNSSRawData != null)
            {
                OverwriteToDB_BasicMeasurePntGNSS(instance, coordinate, rawData as GNSSRawData, note);
            }
        }

        /// <summary>
        /// tsの場合
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="coordinate"></param>
        /// <param name="tsRawData"></param>
        /// <param name="note"></param>
        private static void OverwriteToDB_BasicMeasurePntTS(DataCenter instance, SurveyCoordinate coordinate, TSRawData tsRawData, string note)
        {
            // Every write below shares one transaction, so a failure in any step undoes the raw
            // row, basic-measure row and coordinate changes together.
            try
            {
                instance.DBConnection.BeginTransaction();

                // The TS raw row is tied to the station currently in use before it is either
                // inserted or used to update an existing row.
                tsRawData.StationID = instance.CurrentStation.StationID;
                // Decides between insert and update: if no basic-measure row is yet linked to this
                // coordinate, new raw and basic-measure rows are created; otherwise the existing
                // ones are overwritten.
                DbBasicMeasurePnt dbBasicMeasure = DbBasicMeasurePnt.SearchDbByCoordID(instance.DBConnection, coordinate.CoordID);
                if (dbBasicMeasure == null)
                {
                    // 新規データと同じ内容
                    if (coordinate.CoordID == 0)
                    {
                        // A CoordID of 0 means the coordinate has no stored row to link the new
                        // raw data to, so the whole overwrite fails and rolls back.
                        throw new DCException(DCException.IDType.ErrorUpdateToDB);
                    }
                    tsRawData.CoordID = coordinate.CoordID;
                    DbCoordinate dbCoord = DbCoordinate.SearchDB(instance.DBConnection, coordinate.CoordID);
                    // The raw row's PointID is taken from the stored coordinate's point-name
                    // control row, so the raw row and the coordinate share one point name.
                    tsRawData.PointID = dbCoord.PointCtrl.PointID;
                    RawDataControl.AddToDB_TSRawData(instance, tsRawData);
                    // tsRawData.RawID is read after AddToDB_TSRawData, so the new basic-measure
                    // row links to the raw row inserted just above.
                    AddToDB_BasicMsrPnt(instance, note, tsRawData.RawID, null);
                }
                else
                {
                    // 元のデータと同じ内容
                    DbTSRawData dbTSRaw = DbTSRawData.SearchDB(instance.DBConnection, dbBasicMeasure.TSRawID.Value);
                    if (dbTSRaw == null)
                    {
                        throw new DCException(DCException.IDType.ErrorUpdateToDB);
                    }
                    // The existing raw row keeps its TSRawID and only its contents are replaced,
                    // so the basic-measure row can be found again by that same ID.
                    RawDataControl.UpdateToDB_TSRawData(instance, dbTSRaw.TSRawID, tsRawData);
                    UpdateToDB_BasicMsrPnt(instance, note, dbTSRaw.TSRawID, null);
                }

                // The coordinate itself is written last in both branches, after the raw data and
                // basic-measure rows are in place.
                CoordinateControl.UpdateToDB_Coordinate(instance, coordinate);

                instance.DBConnection.CommitTransaction();
            }
            catch (DCException ex)
            {
                // On any failure the transaction is rolled back; a DCException is passed on as it
                // is, while any other exception becomes ErrorUpdateToDB.
                instance.DBConnection.RollBackTransaction();

                throw ex;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();

                throw new DCException(DCException.IDType.ErrorUpdateToDB);
            }
        }

        /// <summary>
        /// gnssの場合
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="coordinate"></param>
        /// <param name="gnssRawData"></param>
        /// <param name="note"></param>
        private static void OverwriteToDB_BasicMeasurePntGNSS(DataCenter instance, SurveyCoordinate coordinate, GNSSRawData gnssRawData, string note)
        {
            try
            {
                instance.DBConnection.BeginTransaction();

                // Same insert-or-update choice as the TS path, keyed on the coordinate's ID;
                // unlike the TS path, no station ID is assigned to the GNSS raw data here.
                DbBasicMeasurePnt dbBasicMeasure = DbBasicMeasurePnt.SearchDbByCoordID(instance.DBConnection, coordinate.CoordID);
                if (dbBasicMeasure == null)
                {
                    // 新規データと同じ内容
                    if (coordinate.CoordID == 0)
                    {
                        throw new DCException(DCException.IDType.ErrorUpdateToDB);
                    }
                    gnssRawData.CoordID = coordinate.CoordID;
                    DbCoordinate dbCoord = DbCoordinate.SearchDB(instance.DBConnection, coordinate.CoordID);
                    gnssRawData.PointID = dbCoord.PointCtrl.PointID;
                    RawDataControl.AddToDB_GNSSRawData(instance, ref gnssRawData);
                    // The raw ID assigned by AddToDB_GNSSRawData is read back through the ref
                    // parameter to link the new basic-measure row.
                    AddToDB_BasicMsrPnt(instance, note, null, gnssRawData.RawID);
                }
                else
                {
                    // 元のデータと同じ内容
                    DbGPSRawData dbGpsRaw = DbGPSRawData.SearchDB(instance.DBConnection, dbBasicMeasure.GPSRawID.Value);
                    if (dbGpsRaw == null)
                    {
                        throw new DCException(DCException.IDType.ErrorUpdateToDB);
                    }
                    // Overwrites the found GNSS raw row in place, keeping its GPSRawID so the
                    // matching basic-measure row is then located by it.
                    RawDataControl.UpdateToDB_GNSSRawData(instance, dbGpsRaw.GPSRawID, gnssRawData);
                    UpdateToDB_BasicMsrPnt(instance, note, null, dbGpsRaw.GPSRawID);
                }

                CoordinateControl.UpdateToDB_Coordinate(instance, coordinate);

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

                throw new DCException(DCException.IDType.ErrorUpdateToDB);
            }
        }

        /// <summary>
        /// 基本測量更新TS
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="id"></param>
        /// <param name="pointName"></param>
        /// <param name="ht"></param>
        /// <param name="code"></param>
        /// <param name="note"></param>
        /// <returns></returns>
        public static bool UpdateToDB_BasicMeasurePntTS(DataCenter instance, int id, string pointName, Distance ht, string code, string note)
        {
            // Applies three independent edits to a TS basic-measure point: target height, point
            // name with code, and note. Each edit writes only when its value differs, and the
            // result is true when at least one wrote.
            bool isChanged = false;
            string saveNote = string.Empty;
            DbBasicMeasurePnt dbBasicMeasure = GetDbBasicMeasurePnt(instance, id, out saveNote);
            DbTSRawData tsRaw = null;
            DbGPSRawData gnssRaw = null;
            string saveName = string.Empty;
            string saveCode = string.Empty;

            // Loads the raw row and the stored name, code and note for id; only tsRaw is used
            // afterwards, so this path expects a TS-backed basic-measure row.
            GetRawData(instance, id, ref saveName, ref saveCode, ref saveNote, ref tsRaw, ref gnssRaw);

            // TSRawData
            if (UpdateToDB_TSRawData(instance, tsRaw, ht))
            {
                isChanged = true;
            }
            // PointName
            if (UpdateToDB_PointName(instance, tsRaw.PointID, pointName, code))
            {
                isChanged = true;
            }
            // Note
            if (UpdateToDB_Note(instance, dbBasicMeasure, note))
            {
                isChanged = true;
            }
            // Update GlobalList
            if (isChanged)
            {
                // The global list is refreshed once at the end for any kind of change, so name,
                // code or note edits also reach the cached coordinate.
                DbCoordinate dbCoord = DbCoordinate.SearchDB(instance.DBConnection, tsRaw.CoordID.Value);
                if (dbCoord != null)
                {
                    CoordinateControl.UpdateGlobalList(instance, dbCoord);
                }
            }
            return isChanged;
        }

        /// <summary>
        /// TSRawData更新
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="tsRawData"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        private static bool UpdateToDB_TSRawData(DataCenter instance, DbTSRawData tsRawData, Distance ht)
        {
            // When RoundCalc.Compare returns 0 for the stored and new heights, nothing is written
            // and false is returned, so the coordinate is not shifted.
            if (RoundCalc.Compare(tsRawData.Ht, ht)== 0)
            {
                return false;
            }

            // 座標値更新
            if (tsRawData.CoordID.HasValue)
            {
                DbCoordinate dbCoord = DbCoordinate.SearchDB(instance.DBConnection, tsRawData.CoordID.Value);

                if (dbCoord.CoordValue.Z.HasValue)
                {
                    // Raising the height lowers the point by the same amount: old Ht 1.500 and new
                    // 1.650 give distZ 0.150, so a stored Z of 100.000 becomes 99.850; N and E are
                    // kept.
                    Distance distZ = ht - tsRawData.Ht;
                    Coordinate newCoordValue = new Coordinate((double)dbCoord.CoordValue.N, (double)dbCoord.CoordValue.E,
                                                                (double)(dbCoord.CoordValue.Z - distZ));
                    // The coordinate is only recalculated when it has a Z value; a 2D coordinate
                    // keeps its values while the raw height still changes below.
                    dbCoord.CoordValue = newCoordValue;
                    dbCoord.UpdateToDB(instance.DBConnection);
                    // Update GlobalList
                    CoordinateControl.UpdateGlobalList(instance, dbCoord);
                }
            }
            // 値更新
            tsRawData.Ht = ht;
            // The new height is stored only after the Z shift, because distZ needs the old
            // tsRawData.Ht.
            tsRawData.UpdateToDB(instance.DBConnection);

            return true;
        }

        /// <summary>
        /// Rewrites the point-name control row for pointID when either the name or the code differs
        /// by plain string comparison; both fields are always written together.
        /// </summary>
        private static bool UpdateToDB_PointName(DataCenter instance, int pointID, string pointName, string code)
        {
            bool isChanged = false;
            DbPointNameControl dbPntName = DbPointNameControl.SearchDB(instance.DBConnection, pointID);
            if (pointName != dbPntName.PointName || code != dbPntName.FCode)
            {
                dbPntName.PointName = pointName;
                dbPntName.FCode = code;
                dbPntName.UpdateToDB(instance.DBConnection);
                isChanged = true;
            }
            return isChanged;
        }

        private static bool UpdateToDB_Note(DataCenter instance, DbBasicMeasurePnt basicMsrPnt, string note)
        {
            bool isChanged = false;
            // Null and empty notes count as different here, so changing null to an empty string
            // still writes the row.
            if (note != basicMsrPnt.Note)
            {
                basicMsrPnt.Note = note;
                basicMsrPnt.UpdateToDB(instance.DBConnection);
                isChanged = true;
            }
            return isChanged;
        }

        /// <summary>
        /// 基本測量更新GNSS
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="id"></param>
        /// <param name="pointName"></param>
        /// <param name="antennaHeight"></param>
        /// <param name="code"></param>
        /// <param name="note"></param>
        /// <returns></returns>
        public static bool UpdateToDB_BasicMeasurePntGNSS(DataCenter instance, int id, string pointName, Distance antennaHeight, string code, string note)
        {
            // GNSS version of the TS update above: antenna height, point name with code, and note,
            // each written only when changed.
            bool isChanged = false;
            string saveNote = string.Empty;
            DbBasicMeasurePnt dbBasicMeasure = GetDbBasicMeasurePnt(instance, id, out saveNote);
            DbTSRawData tsRaw = null;
            DbGPSRawData gnssRaw = null;
            string saveName = string.Empty;
            string saveCode = string.Empty;

            // Only gnssRaw is used afterwards, so this path expects a basic-measure row that
            // references a GNSS raw row.
            GetRawData(instance, id, ref saveName, ref saveCode, ref saveNote, ref tsRaw, ref gnssRaw);

            // GNSSRawData
            if (UpdateToDB_GNSSRawData(instance, gnssRaw, antennaHeight))
            {
                isChanged = true;
            }
            // PointName
            if (UpdateToDB_PointName(instance, gnssRaw.PointID, pointName, code))
            {
                isChanged = true;
            }
            // Note
            if (UpdateToDB_Note(instance, dbBasicMeasure, note))
            {
                isChanged = true;
            }
            // Update GlobalList
            if (isChanged)
            {
                // As in the TS update, the global list is refreshed once for any changed field,
                // looked up through the GNSS raw row's coordinate.
                DbCoordinate dbCoord = DbCoordinate.SearchDB(instance.DBConnection, gnssRaw.CoordID.Value);
                if (dbCoord != null)
                {
                    CoordinateControl.UpdateGlobalList(instance, dbCoord);
                }
            }
            return isChanged;
        }

        /// <summary>
        /// GNSS更新
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="gnssRawData"></param>
        /// <param name="antennaHgeith"></param>
        /// <returns></returns>
        private static bool UpdateToDB_GNSSRawData(DataCenter instance, DbGPSRawData gnssRawData, Distance antennaHgeith)
        {
            // An antenna height equal to the stored one by RoundCalc.Compare leaves every row
            // untouched and returns false.
            if (RoundCalc.Compare(gnssRawData.AntennaHeight, antennaHgeith) == 0)
            {
                return false;
            }

            //在GNSS测量中在基本测量中更新可以修改天线高；基本测量得到的的坐标数据亦要重新计算
            if (gnssRawData.CoordID.HasValue)
            {
                DbCoordinate dbCoord = DbCoordinate.SearchDB(instance.DBConnection, gnssRawData.CoordID.Value);
                if (dbCoord.CoordValue.Z.HasValue)
                {
                    // Same rule as for TS heights: antenna height 1.800 raised to 2.000 gives
                    // distZ 0.200, so a Z of 55.300 becomes 55.100.
                    Distance distZ = antennaHgeith - gnssRawData.AntennaHeight;
                    Coordinate newCoordValue = new Coordinate((double)dbCoord.CoordValue.N, (double)dbCoord.CoordValue.E,
                                                                (double)(dbCoord.CoordValue.Z - distZ));
                    dbCoord.CoordValue = newCoordValue;
                    dbCoord.UpdateToDB(instance.DBConnection);
                    // Update GlobalList
                    CoordinateControl.UpdateGlobalList(instance, dbCoord);
                }
            }

            // Assigned only after the Z shift, which needs the old antenna height.
            gnssRawData.AntennaHeight = antennaHgeith;
            gnssRawData.UpdateToDB(instance.DBConnection);

            return true;
        }
        #endregion

        #region 記録
        /// <summary>
        /// 新規点データ追加
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="coordinate"></param>
        /// <param name="rawData"></param>
        /// <param name="note"></param>
        /// <param name="onlyCoord"></param>
        public static void AddToDB_NewCoordData(DataCenter instance, SurveyCoordinate coordinate, BaseRawData rawData, string note, bool onlyCoord)
        {
            // The coordinate's DataSource is set from the raw data's runtime type before saving;
            // raw data of any other type leaves the coordinate unchanged and stores nothing.
            if (rawData as TSRawData != null)
            {
                coordinate.DataSource = SurveyCoordinate.DataSourceT.Measure;
                AddToDB_NewCoordDataTS(instance, coordinate, rawData as TSRawData, note, onlyCoord);
            }
            else if (rawData as GNSSRawData != null)
            {
                coordinate.DataSource = SurveyCoordinate.DataSourceT.Gnss;
                AddToDB_NewCoordDataGNSS(instance, coordinate, rawData as GNSSRawData, note, onlyCoord);
            }
        }


        /// <summary>
        /// TSの場合
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="coordinate"></param>
        /// <param name="tsRawData"></param>
        /// <param name="note"></param>
        /// <param name="onlyCoord"></param>
        private static void AddToDB_NewCoordDataTS(DataCenter instance, SurveyCoordinate coordinate, TSRawData tsRawData, string note, bool onlyCoord)
        {
            try
            {
                // Coordinate, raw row and optional basic-measure row are inserted in one
                // transaction so they are stored or rolled back together.
                instance.DBConnection.BeginTransaction();

                // 標準値設定
                coordinate.RecordedFunction = SurveyCoordinate.RecordedFunctionT.BasicMeasure;
                // The coordinate is marked as recorded by basic measure and takes its time stamp
                // from the observation.
                coordinate.TimeStamp = tsRawData.TimeStamp;

                // COORDINATES table
                if ((coordinate.Type & SurveyCoordinate.TypeT.ControlPoint) != 0)
                {
                    // Type is a flag set; any coordinate with the ControlPoint bit goes through
                    // the control-point insert with its Class, all others through the plain
                    // coordinate insert.
                    CoordinateControl.AddToDB_ControlPoint(instance, coordinate, coordinate.Class);
                }
                else
                {
                    CoordinateControl.AddToDB_Coordinate(instance, coordinate);
                }
                // TSRAWDATA table
                tsRawData.CoordID = coordinate.CoordID;
                // coordinate.CoordID is read after the insert above to link the raw row, and the
                // stored coordinate supplies the point ID for it.
                DbCoordinate dbCoord = DbCoordinate.SearchDB(instance.DBConnection, coordinate.CoordID);
                tsRawData.PointID = dbCoord.PointCtrl.PointID;
                // Tied to the station currently in use, as in the TS overwrite path.
                tsRawData.StationID = instance.CurrentStation.StationID;
                RawDataControl.AddToDB_TSRawData(instance, tsRawData);
                // BasicMsrPntテーブルへの登録設定
                if (!onlyCoord)
                {
                    // With onlyCoord true the coordinate and raw row are stored but no
                    // basic-measure row is added, so the point is not among the basic-measure
                    // records that the lookups in this class search.
                    AddToDB_BasicMsrPnt(instance, note, tsRawData.RawID, null);
                }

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

                // Failures other than DCException are reported as ErrorAddToDB after the rollback.
                throw new DCException(DCException.IDType.ErrorAddToDB);

            }
        }

        /// <summary>
        /// Inserts one basic-measure row; callers pass exactly one of the two raw IDs and leave the
        /// other null.
        /// </summary>
        private static void AddToDB_BasicMsrPnt(DataCenter instance, string note, int? tsRawID, int? gnssRawID)
        {
            DbBasicMeasurePnt dbBasicMsrPnt = new DbBasicMeasurePnt();
            dbBasicMsrPnt.Note = note;
            dbBasicMsrPnt.TSRawID = tsRawID;
            dbBasicMsrPnt.GPSRawID = gnssRawID;
            dbBasicMsrPnt.AddToDB(instance.DBConnection);
        }

        private static void UpdateToDB_BasicMsrPnt(DataCenter instance, string note, int? tsRawID, int? gnssRawID)
        {
            DbBasicMeasurePnt dbBasicMsrPnt = null;
            // The row is found by whichever raw ID is given; if both were given, the GNSS lookup
            // would run last and decide the row.
            if (tsRawID != null)
            {
                dbBasicMsrPnt = DbBasicMeasurePnt.SearchDbByTSRawID(instance.DBConnection, tsRawID.Value);
            }
            if (gnssRawID != null)
            {
                dbBasicMsrPnt = DbBasicMeasurePnt.SearchDbByGPSRawID(instance.DBConnection, gnssRawID.Value);
            }
            // All three fields are rewritten, so the row ends linked only to the raw IDs passed
            // in.
            dbBasicMsrPnt.Note = note;
            dbBasicMsrPnt.TSRawID = tsRawID;
            dbBasicMsrPnt.GPSRawID = gnssRawID;
            dbBasicMsrPnt.UpdateToDB(instance.DBConnection);
        }

        /// <summary>
        /// GNSS counterpart of the TS insert: sets the recording function and time stamp, adds the
        /// coordinate or control point, the GNSS raw row and, unless onlyCoord is set, a
        /// basic-measure row, all in one transaction.
        /// </summary>
        private static void AddToDB_NewCoordDataGNSS(DataCenter instance, SurveyCoordinate coordinate,
                                                     GNSSRawData gnssRawData, string note, bool onlyCoord)
        {
            try
            {
                instance.DBConnection.BeginTransaction();

                // 標準値設定
                coordinate.RecordedFunction = SurveyCoordinate.RecordedFunctionT.BasicMeasure;
                // The observation time stamp becomes the coordinate's time stamp.
                coordinate.TimeStamp = gnssRawData.TimeStamp;

                // COORDINATES table
                if ((coordinate.Type & SurveyCoordinate.TypeT.ControlPoint) != 0)
                {
                    CoordinateControl.AddToDB_ControlPoint(instance, coordinate, coordinate.Class);
                }
                else
                {
                    CoordinateControl.AddToDB_Coordinate(instance, coordinate);
                }

                gnssRawData.CoordID = coordinate.CoordID;
                DbCoordinate dbCoord = DbCoordinate.SearchDB(instance.DBConnection, coordinate.CoordID);
                gnssRawData.PointID = dbCoord.PointCtrl.PointID;
                // Passed by ref so the raw ID assigned during the insert is visible on gnssRawData
                // afterwards.
                RawDataControl.AddToDB_GNSSRawData(instance, ref gnssRawData);

                if (!onlyCoord)
                {
                    // Skipped when onlyCoord is true, as in the TS path.
                    AddToDB_BasicMsrPnt(instance, note, null, gnssRawData.RawID);
                }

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

                throw new DCException(DCException.IDType.ErrorAddToDB);
            }
        }

        /// <summary>
        /// TS生データ追加
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="tsRawData"></param>
        /// <param name="note"></param>
        public static void AddToDB_NewRawData(DataCenter instance, TSRawData tsRawData, string note)
        {
            // Stores a TS observation without a coordinate: the point-name row first, then the raw
            // row, then a basic-measure row linked by the new RawID, in one transaction.
            try
            {
                instance.DBConnection.BeginTransaction();

                // PointNameコントロールDB
                RawDataControl.AddToDB_PointName(instance, tsRawData);
                // TSRawDataのDB
                RawDataControl.AddToDB_TSRawData(instance, tsRawData);
                // BasicMsrPntテーブルへの登録設定
                AddToDB_BasicMsrPnt(instance, note, tsRawData.RawID, null);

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

                throw new DCException(DCException.IDType.ErrorAddToDB);

            }
        }

        /// <summary>
        /// GNSS生データ追加
        /// </summary>
        /// <param name="gnssRawData"></param>
        /// <param name="note"></param>
        private static void AddToDB_NewRawData(DataCenter instance, GNSSRawData gnssRawData, string note)
        {
            // GNSS version of the raw-only insert; both RawDataControl calls take gnssRawData by
            // ref, and the RawID read afterwards links the basic-measure row.
            try
            {
                instance.DBConnection.BeginTransaction();

                // PointNameコントロールDB
                RawDataControl.AddToDB_PointName(instance, ref gnssRawData);
                // GNSSRawDataのDB
                RawDataControl.AddToDB_GNSSRawData(instance, ref gnssRawData);
                // BasicMsrPntテーブルへの登録設定
                AddToDB_BasicMsrPnt(instance, note, null, gnssRawData.RawID);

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

                throw new DCException(DCException.IDType.ErrorAddToDB);

            }
        }

        /// <summary>
        /// ローカル局
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="instName">機械名</param>
        /// <param name="instHight">器高</param>
        public static void AddToDB_LocalStation(DataCenter instance, string instName, Distance instHight)
        {
            // A StationID of 0 marks a current station that has no stored row yet; a station that
            // already has one is left alone.
            if (instance.CurrentStation.StationID == 0)
            {
                // The new local station gets its instrument at 0,0,0, a dummy instrument flag, the
                // given instrument name and a back-sight angle of 0 before being stored.
                Coordinate coord = new Coordinate(0.0, 0.0, 0.0);
                instance.CurrentStation.SetInstrumentCoordinate(coord);
                instance.CurrentStation.SetInstrumentDummy();
                instance.CurrentStation.SetInstrumentName(instName);
                instance.CurrentStation.SetBackSightAngle((Angle)0.0);
                
                // StationControl stores the station object held by the DataCenter as the current
                // station.
                StationControl.AddToDBLocalStation(instance, instance.CurrentStation);
            }
        }
        #endregion

        #region 共通
        /// <summary>
        /// 基本測量情報データ取得
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="id"></param>
        /// <param name="pointName"></param>
        /// <param name="pointCode"></param>
        /// <param name="note"></param>
        /// <param name="tsRaw"></param>
        /// <param name="gnssRaw"></param>
        public static void GetRawData(DataCenter instance, int id, ref string pointName, ref string pointCode, ref string note,
                                ref DbTSRawData tsRaw, ref DbGPSRawData gnssRaw)
        {
            // note is overwritten through the out parameter from the basic-measure row, replacing
            // whatever the caller passed in by ref.
            DbBasicMeasurePnt dbBasicMeasure = GetDbBasicMeasurePnt(instance, id, out note);
            DbPointNameControl dbPointCtrl = null;
            // TS takes precedence: the GNSS row is only read when the basic-measure row has no TS
            // raw ID; with neither ID set, the name, code and raw outputs keep their incoming
            // values.
            if (dbBasicMeasure.TSRawID.HasValue)
            {
                tsRaw = DbTSRawData.SearchDB(instance.DBConnection, dbBasicMeasure.TSRawID.Value);
                dbPointCtrl = DbPointNameControl.SearchDB(instance.DBConnection, tsRaw.PointID);
                // When no point-name row exists, pointName and pointCode keep the values the
                // caller passed in.
                if (dbPointCtrl != null)
                {
                    pointName = dbPointCtrl.PointName;
                    pointCode = dbPointCtrl.FCode;
                }
            }
            else if (dbBasicMeasure.GPSRawID.HasValue)
            {
                gnssRaw = DbGPSRawData.SearchDB(instance.DBConnection, dbBasicMeasure.GPSRawID.Value);
                dbPointCtrl = DbPointNameControl.SearchDB(instance.DBConnection, gnssRaw.PointID);
                if (dbPointCtrl != null)
                {
                    pointName = dbPointCtrl.PointName;
                    pointCode = dbPointCtrl.FCode;
                }
            }
        }

        /// <summary>
        /// 基本測量情報
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="id"></param>
        /// <param name="note"></param>
        /// <returns></returns>
        private static DbBasicMeasurePnt GetDbBasicMeasurePnt(DataCenter instance, int id, out string note)
        {
            // Returns null with an empty note when id matches no row, otherwise the row together
            // with its note.
            DbBasicMeasurePnt dbBasicMeasure = DbBasicMeasurePnt.SearchDB(instance.DBConnection, id);

            if (dbBasicMeasure == null)
            {
                note = string.Empty;
                return null;
            }

            note = dbBasicMeasure.Note;
            return dbBasicMeasure;
        }

        /// <summary>
        /// 基本測量データ削除
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="basicMsrPntID"></param>
        public static void Delete_BasicMeasurePnt(DataCenter instance, int basicMsrPntID)
        {
            try
            {
                // The basic-measure row, its raw row and the linked coordinate are deleted in one
                // transaction.
                instance.DBConnection.BeginTransaction();

                DbBasicMeasurePnt dbBasicMsrPnt = DbBasicMeasurePnt.SearchDB(instance.DBConnection, basicMsrPntID);
                // The basic-measure row is deleted first, but its raw IDs stay readable on the
                // loaded object for the deletes below.
                dbBasicMsrPnt.DeleteFromDB(instance.DBConnection);
                if (dbBasicMsrPnt.TSRawID.HasValue)
                {
                    // A TS raw ID takes precedence; the GNSS delete only runs when there is no TS
                    // raw ID.
                    DeleteTSRawDataAndCoordinate(instance, dbBasicMsrPnt.TSRawID);
                }
                else if (dbBasicMsrPnt.GPSRawID.HasValue)
                {
                    DeteleGNSSRawDataAndCoordinate(instance, dbBasicMsrPnt.GPSRawID);
                }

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

                throw new DCException(DCException.IDType.ErrorDeleteToDB);

            }
        }

        private static void DeleteTSRawDataAndCoordinate(DataCenter instance, int? tsRawID)
        {
            // Null instance, null ID or a raw row that cannot be found make this a no-op.
            if (instance != null && tsRawID != null)
            {
                DbTSRawData dbTSRawData = DbTSRawData.SearchDB(instance.DBConnection, tsRawID.Value);

                if (dbTSRawData != null)
                {
                    // The linked coordinate is deleted before the raw row itself.
                    if (dbTSRawData.CoordID.HasValue)
                    {
                        DeleteCoordinate(instance, dbTSRawData.CoordID);
                    }
                    // The boolean passed to DeleteFromDB depends on whether the raw row belongs to
                    // the station currently in use: false for the current station, true for any
                    // other.
                    if (dbTSRawData.StationID == instance.CurrentStation.StationID)
                    {
                        dbTSRawData.DeleteFromDB(instance.DBConnection, false);
                    }
                    else
                    {
                        dbTSRawData.DeleteFromDB(instance.DBConnection, true);
                    }
                }
            }
        }

        /// <summary>
        /// GNSS counterpart of the TS delete: removes the linked coordinate first, then the raw
        /// row, and does nothing for a null instance, null ID or missing row.
        /// </summary>
        private static void DeteleGNSSRawDataAndCoordinate(DataCenter instance, int? gnssRawID)
        {
            if (instance != null && gnssRawID != null)
            {
                DbGPSRawData dbGPSRawData = DbGPSRawData.SearchDB(instance.DBConnection, gnssRawID.Value);

                if (dbGPSRawData != null)
                {
                    if (dbGPSRawData.CoordID.HasValue)
                    {
                        DeleteCoordinate(instance, dbGPSRawData.CoordID);
                    }
                    dbGPSRawData.DeleteFromDB(instance.DBConnection);
                }
            }
        }

        private static void DeleteCoordinate(DataCenter instance, int? coordID)
        {
            // Does nothing unless both the DataCenter and the coordinate ID are given.
            if (instance != null && coordID != null)
            {
                // コネクションのグローバルリストから削除する
                CoordinateControl.RemoveFromGlobalList(instance, coordID.Value);

                // The coordinate is taken out of the global list even when no stored row is found
                // for it below.
                DbCoordinate dbCoord = DbCoordinate.SearchDB(instance.DBConnection, coordID.Value);

                if (dbCoord != null)
                {
                    // Control points are deleted through DbControlPoint with a flag of true; any
                    // other point type through DbCoordinate.
                    if ((dbCoord.PointType & SurveyCoordinate.TypeT.ControlPoint) != 0)
                    {
                        DbControlPoint.DeleteFromDB(instance.DBConnection, coordID.Value, true);
                    }
                    else
                    {
                        DbCoordinate.DeleteFromDB(instance.DBConnection, coordID.Value);
                    }
                }
            }
        }

        /// <summary>
        /// 不要局削除
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="station"></param>
        /// <param name="flag"></param>
        public static bool ClearUnUseStation(DataCenter instance, DbStation station, bool flag)
        {
            try
            {
                // Any exception from the check or the deletion rolls the transaction back and the
                // method returns false instead of throwing.
                instance.DBConnection.BeginTransaction();

                // With flag false the inner check only reports whether the station could be
                // removed; with flag true it also deletes it, and the transaction is committed in
                // both cases.
                bool ret = ClearUnUseStationMain(instance, station, flag);

                instance.DBConnection.CommitTransaction();

                return ret;
            }
            catch
            {
                instance.DBConnection.RollBackTransaction();
            }

            return false;
        }

        private static bool ClearUnUseStationMain(DataCenter instance, DbStation station, bool flag)
        {
            // The station qualifies only if no basic-measure point is recorded for its StationID;
            // a null or empty list counts as none.
            List<DbBasicMeasurePnt> dbBasicMeasureList = DbBasicMeasurePnt.SearchDbByStationID(instance.DBConnection, station.StationID);

            if (dbBasicMeasureList == null || dbBasicMeasureList.Count == 0)
            {
                // CurrentStationと一致しなかったら
                if (instance.CurrentStation.StationID != station.StationID)
                {
                    // RAWDATAが0 かつ ローカル局だったら
                    if (station.CountRawData(instance.DBConnection) == 0 && station.LocalCoordSys)
                    {
                        // The station has no usable point name when it has no StnPointID, its
                        // point-name row cannot be found, or that row's name is null or empty.
                        DbPointNameControl dbPntName = null;
                        // 点名がなかったら
                        if (station.StnPointID.HasValue)
                        {
                            dbPntName = DbPointNameControl.SearchDB(instance.DBConnection, station.StnPointID.Value);
                        }
                        if (dbPntName == null || string.IsNullOrEmpty(dbPntName.PointName))
                        {
                            // 対象局を削除する
                            if (flag)
                            {
                                // Deletion goes through StationControl.DeleteStationWithBS;
                                // without flag the method still returns true to report that the
                                // station qualifies.
                                StationControl.DeleteStationWithBS(instance, station);
                            }
                            // Example: a local station other than the current one, with 0 raw data
                            // rows, no basic-measure points and StnPointID unset returns true
                            // here.
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the point name of the basic-measure record with the highest BasicMsrPntID that
        /// has a TS raw ID, or a GPS raw ID when isGNSS is true; any failed lookup gives an empty
        /// string.
        /// </summary>
        public static string GetLastMeasurePointName(DataCenter dataCenter, bool isGNSS)
        {
            if (dataCenter != null)
            {
                List<DbBasicMeasurePnt> dbBasicMeasureList = DbBasicMeasurePnt.GetMeasurePntListFromDB(dataCenter.DBConnection);
                if (dbBasicMeasureList != null)
                {
                    // Sorts by BasicMsrPntID descending, so the first match found below is the
                    // record with the highest ID.
                    dbBasicMeasureList.Sort(new Comparison<DbBasicMeasurePnt>(delegate(DbBasicMeasurePnt a, DbBasicMeasurePnt b)
                    {
                        return a.BasicMsrPntID > b.BasicMsrPntID ? -1 : 1;
                    }));

                    if (!isGNSS)
                    {
                        // FindIndex returns -1 when no record has a TS raw ID; Util.Find turns the
                        // index into an item, and only a non-null item is used.
                        int idx = dbBasicMeasureList.FindIndex(delegate(DbBasicMeasurePnt input)
                        {
                            return input.TSRawID.HasValue;
                        });
                        DbBasicMeasurePnt item = Util.Find(dbBasicMeasureList, idx);

                        if (item != null)
                        {
                            // The point name comes from the raw row's PointID, not from the
                            // basic-measure row.
                            DbTSRawData dbTSRawData = DbTSRawData.SearchDB(dataCenter.DBConnection, item.TSRawID.Value);
                            if (dbTSRawData != null)
                            {
                                DbPointNameControl dbPointControl = DbPointNameControl.SearchDB(dataCenter.DBConnection, dbTSRawData.PointID);
                                if (dbPointControl != null)
                                {
                                    return dbPointControl.PointName;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Same search restricted to records that have a GPS raw ID.
                        int idx = dbBasicMeasureList.FindIndex(delegate(DbBasicMeasurePnt input)
                        {
                            return input.GPSRawID.HasValue;
                        });
                        DbBasicMeasurePnt item = Util.Find(dbBasicMeasureList, idx);

                        if (item != null)
                        {
                            DbGPSRawData dbGPSRawData = DbGPSRawData.SearchDB(dataCenter.DBConnection, item.GPSRawID.Value);
                            if (dbGPSRawData != null)
                            {
                                DbPointNameControl dbPointControl = DbPointNameControl.SearchDB(dataCenter.DBConnection, dbGPSRawData.PointID);
                                if (dbPointControl != null)
                                {
                                    return dbPointControl.PointName;
                                }
                            }
                        }
                    }
                }
            }

            // Reached when the DataCenter or list is null or any lookup along the way finds
            // nothing.
            return string.Empty;
        }

        /// <summary>
        /// TSRawDataの更新処理(基本測量以外)
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="tsRawDataID"></param>
        /// <param name="pointName"></param>
        /// <param name="targetHeight"></param>
        /// <param name="code"></param>
        /// <param name="note"></param>
        /// <returns></returns>
        public static bool UpdateToDB_OtherMeasureTS(DataCenter dataCenter, int tsRawDataID, string pointName, Distance targetHeight,
                                                     string code, string note)
        {
            // Edits a TS raw row that is not part of basic measure: the height goes through the
            // shared height update, and the linked coordinate's name, code and note are written
            // directly.
            bool isChanged = false;
            DbTSRawData dbTSRawData = DbTSRawData.SearchDB(dataCenter.DBConnection, tsRawDataID);
            if (dbTSRawData != null)
            {
                // A changed target height also shifts the linked coordinate's Z, as in the
                // basic-measure path.
                if (UpdateToDB_TSRawData(dataCenter, dbTSRawData, targetHeight))
                {
                    isChanged = true;
                }
                if (dbTSRawData.CoordID != null)
                {
                    // The coordinate's name, code and note are written whenever it exists, whether
                    // or not they changed, and that write does not affect the returned flag.
                    SurveyCoordinate coordinate = CoordinateControl.SearchCoordinateByID(dataCenter, dbTSRawData.CoordID.Value);
                    coordinate.PointName = pointName;
                    coordinate.PointCode = code;
                    coordinate.Note = note;
                    CoordinateControl.UpdateToDB_Coordinate(dataCenter, coordinate);
                }
            }

            // The result reflects only the height change: same height with a new name writes the
            // coordinate but returns false.
            return isChanged;
        }

        /// <summary>
        /// GNSSRawDataの更新処理(基本測量以外)
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="gnssRawDataID"></param>
        /// <param name="pointName"></param>
        /// <param name="angennaHeight"></param>
        /// <param name="code"></param>
        /// <param name="note"></param>
        /// <returns></returns>
        public static bool UpdateToDB_OtherMeasureGNSS(DataCenter dataCenter, int gnssRawDataID, string pointName, Distance angennaHeight, 
                                                      string code, string note)
        {
            // GNSS counterpart: antenna height through the shared GNSS update, then name, code and
            // note on the linked coordinate.
            bool isChanged = false;
            DbGPSRawData dbGNSSRawData = DbGPSRawData.SearchDB(dataCenter.DBConnection, gnssRawDataID);
            if (dbGNSSRawData != null)
            {
                if (UpdateToDB_GNSSRawData(dataCenter, dbGNSSRawData, angennaHeight))
                {
                    isChanged = true;
                }
                if (dbGNSSRawData.CoordID != null)
                {
                    // Writes name, code and note to the coordinate unconditionally, independent of
                    // the height comparison.
                    SurveyCoordinate coordinate = CoordinateControl.SearchCoordinateByID(dataCenter, dbGNSSRawData.CoordID.Value);
                    coordinate.PointName = pointName;
                    coordinate.PointCode = code;
                    coordinate.Note = note;
                    CoordinateControl.UpdateToDB_Coordinate(dataCenter, coordinate);
                }
            }

            // True only when the antenna height changed; name, code or note edits alone give
            // false.
            return isChanged;
        }

        #endregion
    }
}
