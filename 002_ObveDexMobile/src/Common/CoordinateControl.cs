/*
 * Converts coordinates between the SurveyCoordinate form and the DB rows (DbCoordinate,
 * DbControlPoint, DbBenchMark and other DbCoordBase types), reads and writes them through
 * DataCenter.DBConnection, and keeps the DataCenter's CoordinateControlList and its map entities
 * in step with every write. A write copies fields with SetDbCoordBase, stores the row, puts the
 * new CoordID back on the caller's object, and then calls AddToGlobalList or UpdateGlobalList,
 * which place the point in the in-memory lists by its PointTypeT bits and RecordedFunction and
 * redraw it. A lookup by ID checks the cached control points in ListCP before it reads the DB. A
 * stakeout result runs its coordinate, raw-data and stakeout-info writes on one connection inside
 * one transaction, rolled back on any exception. A delete clears the in-memory lists and map
 * first, then removes the DB row.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// ジョブの座標の管理。
    /// 測量座標（SurveyCoordinate）と DB の座標（DbCoordinate、DbControlPoint）の変換と読み書きを行い、
    /// 書き込んだ座標をデータセンターの座標一覧（CoordinateControlList）と地図にも反映します。
    /// </summary>
    public class CoordinateControl
    {
        /// <summary>
        /// 杭打ちの種類
        /// </summary>
        public enum StakeoutType
        {
            /// <summary>座標入力からの杭打ち</summary>
            StakeoutCoord,
            /// <summary>座標一覧からの杭打ち</summary>
            StakeoutCoord_List,
            /// <summary>角度距離杭打ち</summary>
            StakeoutAngleDistance,
            /// <summary>オフセット杭打ち</summary>
            StakeoutOffset,
            /// <summary>コーナーカット杭打ち（直線）</summary>
            StakeoutCornerCut_Line,
            /// <summary>コーナーカット杭打ち（曲線）</summary>
            StakeoutCornerCut_Curve,
            /// <summary>等分割杭打ち</summary>
            StakeoutDivision,
            /// <summary>路線杭打ち（点指定）</summary>
            StakeoutRoad_Point,
            /// <summary>路線杭打ち（一覧）</summary>
            StakeoutRoad_List,
            FlexForm,
            /// <summary>
            /// The aliases below reuse existing values, so SurveyBuivCorrection gets the value
            /// after SurveyAsBuilding and does not clash with any earlier member.
            /// </summary>
            SurveyAsBuilding,
            /// <summary>路線杭打ち（StakeoutRoad_Point の別名）</summary>
            Road = StakeoutRoad_Point,
            /// <summary>出来形観測（SurveyAsBuilding の別名）</summary>
            SurveyBuiv = SurveyAsBuilding,
            /// <summary>出来形の補正観測</summary>
            SurveyBuivCorrection,
            /// <summary>計算メニューの道路計算</summary>
            CogoBuiv,
        }

        /// <summary>
        /// 地図の点種に含めない点種のビット（表示専用と、断面・面観測の用途のビット）
        /// </summary>
        private const int UsageBits = PointTypeT.InvisiblePoint | PointTypeT.XSecCoordMsrPoint | PointTypeT.XRadialMsrPoint
            | PointTypeT.XSectionRefPoint | PointTypeT.XSecRawMsrRefPoint | PointTypeT.SurfaceMeasurePoint;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        public CoordinateControl(DataCenter dataCenter)
        {
            // The value may be null; the instance search then returns null instead of failing.
            this.DataCenter = dataCenter;
        }

        /// <summary>
        /// データセンター
        /// </summary>
        public DataCenter DataCenter { get; private set; }

        #region 検索

        /// <summary>
        /// 点名と点名の種類が一致する点名管理の行を探す
        /// </summary>
        /// <returns>見つからない場合は null</returns>
        public List<DbPointNameControl> SearchCoordinateByNameAndType(string pointName, DbPointNameControl.DbPointType pointType)
        {
            // This is the only instance member that uses the stored DataCenter; the other members
            // take it as a parameter.
            if (this.DataCenter == null || this.DataCenter.DBConnection == null)
            {
                return null;
            }
            List<DbPointNameControl> list = DbPointNameControl.SearchDbByNameAndType(this.DataCenter.DBConnection, pointName, pointType);
            // An empty result becomes null, so callers only need to test for null.
            return (list == null || list.Count == 0) ? null : list;
        }

        /// <summary>
        /// ID の座標を読み込む（既知点の場合は等級も設定します）
        /// </summary>
        /// <returns>無い場合は null</returns>
        public static SurveyCoordinate SearchCoordinateByID(DataCenter dataCenter, int coordID)
        {
            if (dataCenter == null || dataCenter.DBConnection == null)
            {
                return null;
            }
            // A control point found in the cached ListCP is returned with its in-memory values and
            // its class name, without a DB read; UpdateGlobalList keeps those cached values
            // current after updates.
            if (dataCenter.CoordinateControlList != null && dataCenter.CoordinateControlList.ListCP != null)
            {
                DbControlPoint controlPoint = dataCenter.CoordinateControlList.ListCP.Find(cp => cp.CoordID == coordID);
                if (controlPoint != null)
                {
                    return ConvertToSurveyCoordinate(controlPoint);
                }
            }
            // For an ID with no row, SearchDB gives null and ConvertToSurveyCoordinate turns that
            // null into null.
            return ConvertToSurveyCoordinate(DbCoordinate.SearchDB(dataCenter.DBConnection, coordID));
        }

        /// <summary>
        /// TS の観測データに結び付いた座標を読み込む
        /// </summary>
        /// <returns>観測データか座標が無い場合は null</returns>
        public static SurveyCoordinate SearchCoordinateByTSRawDataID(DataCenter dataCenter, int tsRawID)
        {
            if (dataCenter == null || dataCenter.DBConnection == null)
            {
                return null;
            }
            // A raw-data row without a CoordID is treated the same as a missing row; otherwise the
            // lookup goes through SearchCoordinateByID, so cached control points win here too.
            DbTSRawData dbRaw = DbTSRawData.SearchDB(dataCenter.DBConnection, tsRawID);
            if (dbRaw == null || !dbRaw.CoordID.HasValue)
            {
                return null;
            }
            return SearchCoordinateByID(dataCenter, dbRaw.CoordID.Value);
        }

        /// <summary>
        /// GNSS の観測データに結び付いた座標を読み込む
        /// </summary>
        /// <returns>観測データか座標が無い場合は null</returns>
        public static SurveyCoordinate SearchCoordinateByGNSSRawDataID(DataCenter dataCenter, int gpsRawID)
        {
            if (dataCenter == null || dataCenter.DBConnection == null)
            {
                return null;
            }
            // Same steps as the TS lookup, using the GNSS raw-data table.
            DbGPSRawData dbRaw = DbGPSRawData.SearchDB(dataCenter.DBConnection, gpsRawID);
            if (dbRaw == null || !dbRaw.CoordID.HasValue)
            {
                return null;
            }
            return SearchCoordinateByID(dataCenter, dbRaw.CoordID.Value);
        }

        /// <summary>
        /// 点種（PointTypeT のビット）が一致する座標を読み込む
        /// </summary>
        /// <returns>DB に接続していない場合は null</returns>
        public static List<SurveyCoordinate> SearchCoordinateByType(DataCenter dataCenter, int pointType)
        {
            if (dataCenter == null || dataCenter.DBConnection == null)
            {
                return null;
            }
            // Unlike the other searches, no matches give an empty list, not null; null only means
            // there is no connection.
            List<SurveyCoordinate> result = new List<SurveyCoordinate>();
            AddSurveyCoordinates(DbCoordinate.SearchDbByType(dataCenter.DBConnection, pointType), null, result);
            return result;
        }

        /// <summary>
        /// 同名の座標を探す。horizontalID が 0 以外の場合は、その道路線形の要素点と中間点も探します。
        /// </summary>
        /// <param name="dbConnection">DB への接続</param>
        /// <param name="pointName">点名</param>
        /// <param name="dataType">データ種類（DataType）</param>
        /// <param name="horizontalID">道路線形（平面）の ID</param>
        /// <returns>同名の座標が無い場合は null</returns>
        public static List<SurveyCoordinate> SearchCoordinateByNameAndType(DBConnection dbConnection, string pointName, int dataType, int horizontalID)
        {
            if (dbConnection == null || string.IsNullOrEmpty(pointName))
            {
                return null;
            }
            List<SurveyCoordinate> result = new List<SurveyCoordinate>();
            // Rows found by the DB name search are added without a second name check.
            AddSurveyCoordinates(DbCoordinate.SearchDbByNameAndType(dbConnection, pointName, dataType), null, result);
            // Element and intermediate points are read for the whole alignment and then filtered
            // by an exact, case-sensitive name match in AddSurveyCoordinates; a horizontalID of 0
            // skips them.
            if (horizontalID != 0)
            {
                AddSurveyCoordinates(DbElementPnt.GetElementPntListFromDB(dbConnection, horizontalID), pointName, result);
                AddSurveyCoordinates(DbIntermediatePnt.GetIntermediatePntListFromDB(dbConnection, horizontalID), pointName, result);
            }
            return (result.Count == 0) ? null : result;
        }

        /// <summary>
        /// 入力した座標と同じ点名（大文字と小文字は区別しません）の座標が DB にあるかどうかを調べる。
        /// 入力した座標自身も見つかった座標に含まれます（呼び出し側が CoordID で区別します）。
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="input">入力した座標</param>
        /// <param name="existCoordinate">見つかった座標（大文字と小文字まで一致するものを優先します）</param>
        /// <returns>同名の座標がある場合は true</returns>
        public static bool CheckExistSameNameCoordinateByInput(DataCenter dataCenter, SurveyCoordinate input, out SurveyCoordinate existCoordinate)
        {
            existCoordinate = null;
            if (dataCenter == null || dataCenter.DBConnection == null || input == null || string.IsNullOrEmpty(input.PointName))
            {
                return false;
            }
            // The loop below prefers an exact-case name. Example: input "p1" with rows "P1" then
            // "p1": the first row is kept as a case-insensitive match, then the second replaces it
            // as an exact match and the loop stops. With only "P1", that row is the result.
            List<DbCoordinate> list = DbCoordinate.SearchDbByNameAndType(dataCenter.DBConnection, input.PointName, DataType.Coord);
            if (list == null)
            {
                return false;
            }
            DbCoordinate found = null;
            foreach (DbCoordinate item in list)
            {
                // A row without PointCtrl gives a null name, which never equals the non-empty
                // input name, so the row is skipped.
                string name = (item.PointCtrl == null) ? null : item.PointCtrl.PointName;
                if (string.Equals(name, input.PointName, StringComparison.Ordinal))
                {
                    found = item;
                    break;
                }
                // Only the first case-insensitive match is kept, so a later one cannot replace it
                // unless it matches exactly.
                if (found == null && string.Equals(name, input.PointName, StringComparison.OrdinalIgnoreCase))
                {
                    found = item;
                }
            }
            if (found == null)
            {
                return false;
            }
            existCoordinate = ConvertToSurveyCoordinate(found);
            return true;
        }

        /// <summary>
        /// 記録した機能が一致する座標のうち、最後に記録した座標の点名
        /// </summary>
        /// <returns>座標が無い場合は空文字列</returns>
        public static string GetLastMeasurePointNameByRecordedFunction(DataCenter dataCenter, RecordedFunction recordedFunction)
        {
            if (dataCenter == null || dataCenter.DBConnection == null)
            {
                return string.Empty;
            }
            List<DbCoordinate> list = DbCoordinate.SearchDbByRecordedFunction(dataCenter.DBConnection, recordedFunction);
            // The row with the highest CoordID is taken as the last recorded. Example: IDs 5, 12
            // and 9 pick 12.
            DbCoordinate last = null;
            if (list != null)
            {
                foreach (DbCoordinate item in list)
                {
                    if (last == null || item.CoordID > last.CoordID)
                    {
                        last = item;
                    }
                }
            }
            if (last == null || last.PointCtrl == null)
            {
                return string.Empty;
            }
            return last.PointCtrl.PointName ?? string.Empty;
        }

        /// <summary>
        /// DB の杭打ち情報の一覧
        /// </summary>
        /// <returns>杭打ち情報が無い場合は null</returns>
        public static List<CoordSOInfo> GetCoordSOInfoList(DBConnection dbConnection)
        {
            if (dbConnection == null)
            {
                return null;
            }
            List<DbSoCoordItemInfo> list = DbSoCoordItemInfo.SearchDB(dbConnection);
            if (list == null)
            {
                return null;
            }
            // Each info row is wrapped in a CoordSOInfo; an empty DB list gives an empty list, not
            // null.
            return list.ConvertAll(item => new CoordSOInfo(item));
        }
        #endregion

        #region 記録

        /// <summary>
        /// 座標を DB に追加し、追加した座標の ID を CoordID に設定する
        /// </summary>
        /// <returns>追加した DB の座標（DB に接続していない場合は null）</returns>
        public static DbCoordinate AddToDB_Coordinate(DataCenter dataCenter, SurveyCoordinate coordinate)
        {
            if (dataCenter == null || dataCenter.DBConnection == null || coordinate == null)
            {
                return null;
            }
            DbCoordinate dbCoord = new DbCoordinate();
            SetDbCoordBase(coordinate, dbCoord);
            // A TimeStamp of DateTime.MinValue means no time was set, so the current local time is
            // stored instead.
            dbCoord.RecDate = (coordinate.TimeStamp == DateTime.MinValue) ? DateTime.Now : coordinate.TimeStamp;
            dbCoord.AddToDB(dataCenter.DBConnection);
            // The ID assigned by AddToDB is written back to the caller's object;
            // RecordToDB_Coordinate and RecordToDB_StakeoutData read it afterwards.
            coordinate.CoordID = dbCoord.CoordID;
            // Puts the new row into the in-memory lists and draws it; see AddToGlobalList for
            // which list it goes to.
            AddToGlobalList(dataCenter.CoordinateControlList, dbCoord);
            return dbCoord;
        }

        /// <summary>
        /// 座標を既知点として DB に追加し、追加した座標の ID を CoordID に設定する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="coordinate">座標（点種に既知点のビットを含めて記録します）</param>
        /// <param name="className">等級</param>
        /// <returns>追加した既知点（DB に接続していない場合は null）</returns>
        public static DbControlPoint AddToDB_ControlPoint(DataCenter dataCenter, SurveyCoordinate coordinate, string className)
        {
            if (dataCenter == null || dataCenter.DBConnection == null || coordinate == null)
            {
                return null;
            }
            // This changes the caller's object, so the ControlPoint bit stays on it; a later
            // RecordToDB_Coordinate call for the same object that has to add a new row takes the
            // control-point path.
            coordinate.Type |= PointTypeT.ControlPoint;
            DbCoordinate dbCoord = new DbCoordinate();
            SetDbCoordBase(coordinate, dbCoord);
            dbCoord.RecDate = (coordinate.TimeStamp == DateTime.MinValue) ? DateTime.Now : coordinate.TimeStamp;
            DbControlPoint controlPoint = new DbControlPoint(dbCoord);
            controlPoint.ClassName = className ?? string.Empty;
            controlPoint.AddToDB(dataCenter.DBConnection);
            coordinate.CoordID = controlPoint.CoordID;

            CoordinateControlList list = dataCenter.CoordinateControlList;
            // Invisible control points are saved to the DB but are not cached in ListCP and not
            // drawn. AddToGlobalList is not used because it leaves out the control bits.
            if (list != null && list.ListCP != null && (controlPoint.PointType & PointTypeT.InvisiblePoint) == 0)
            {
                list.ListCP.Add(controlPoint);
                list.DrawCoordinate(controlPoint);
            }
            return controlPoint;
        }

        /// <summary>
        /// 座標を DB に記録する。CoordID が DB にある座標の場合は上書きし、それ以外は追加します
        /// （点種に既知点のビットがある場合は既知点として追加します）。
        /// </summary>
        /// <returns>記録した座標の ID（記録できない場合は 0）</returns>
        public static int RecordToDB_Coordinate(DataCenter dataCenter, SurveyCoordinate coordinate)
        {
            if (dataCenter == null || dataCenter.DBConnection == null || coordinate == null)
            {
                return 0;
            }
            // When CoordID is positive but the row is gone, the update returns false and the code
            // falls through to add a new row, which replaces CoordID with the new ID. Example:
            // CoordID 40 whose row was deleted gets a fresh ID.
            if (coordinate.CoordID > 0 && UpdateToDB_Coordinate(dataCenter, coordinate))
            {
                return coordinate.CoordID;
            }
            if ((coordinate.Type & PointTypeT.ControlPoint) != 0)
            {
                // The coordinate's Class is stored as the control point's class name.
                AddToDB_ControlPoint(dataCenter, coordinate, coordinate.Class);
            }
            else
            {
                AddToDB_Coordinate(dataCenter, coordinate);
            }
            return coordinate.CoordID;
        }

        /// <summary>
        /// CoordID の座標を座標の内容（座標値・点名・コード・備考・点種・出所・記録した機能）で更新する
        /// </summary>
        /// <returns>座標が DB に無い場合は false</returns>
        public static bool UpdateToDB_Coordinate(DataCenter dataCenter, SurveyCoordinate coordinate)
        {
            if (dataCenter == null || dataCenter.DBConnection == null || coordinate == null)
            {
                return false;
            }
            // A CoordID of 0 or below is still looked up; it finds no row, so the method returns
            // false.
            DbCoordinate dbCoord = DbCoordinate.SearchDB(dataCenter.DBConnection, coordinate.CoordID);
            if (dbCoord == null)
            {
                return false;
            }
            SetDbCoordBase(coordinate, dbCoord);
            // 日時の無い座標は記録日時を残します。
            if (coordinate.TimeStamp != DateTime.MinValue)
            {
                dbCoord.RecDate = coordinate.TimeStamp;
            }
            // 点名管理の行（点名とコード）も一緒に書き込まれます。
            dbCoord.UpdateToDB(dataCenter.DBConnection);
            // Refreshes the cached copy, lists and map from the row just written, so any type
            // change moves the point to the matching lists.
            UpdateGlobalList(dataCenter, dbCoord);
            return true;
        }

        /// <summary>
        /// 杭打ち結果を DB に記録する。
        /// 計算で求めた（DB に無い）杭打ち点はそのまま DB に追加し、実測座標と観測データを追加します。
        /// 座標からの杭打ちでは、杭打ち点の杭打ち情報を観測・記録済みにします。
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="stakeCoord">杭打ち点</param>
        /// <param name="measureCoord">実測座標</param>
        /// <param name="rawData">観測データ（TS または GNSS）</param>
        /// <param name="stakeoutType">杭打ちの種類</param>
        /// <returns>実測座標の ID（記録できない場合は 0）</returns>
        public static int RecordToDB_StakeoutData(DataCenter dataCenter, SurveyCoordinate stakeCoord, SurveyCoordinate measureCoord,
            BaseRawData rawData, StakeoutType stakeoutType)
        {
            if (dataCenter == null || dataCenter.DBConnection == null || measureCoord == null)
            {
                return 0;
            }
            DBConnection dbConnection = dataCenter.DBConnection;
            try
            {
                // Every write below, including those made inside the called methods, uses this
                // same connection, so all of them commit or roll back together.
                dbConnection.BeginTransaction();

                // Only a computed stake point that has no ID yet and has a 2D value (IsExist2D) is
                // inserted; a stake point already in the DB is not rewritten.
                if (stakeCoord != null && stakeCoord.CoordID <= 0 && stakeCoord.IsExist2D())
                {
                    AddToDB_Coordinate(dataCenter, stakeCoord);
                }

                // Updates the measured point if its CoordID is in the DB; otherwise adds it, which
                // sets measureCoord.CoordID.
                RecordToDB_Coordinate(dataCenter, measureCoord);
                // The row is read again to get the PointCtrl.PointID that the DB assigned, which
                // the raw data needs.
                DbCoordinate dbMeasure = DbCoordinate.SearchDB(dbConnection, measureCoord.CoordID);
                if (dbMeasure == null)
                {
                    // A missing row aborts the transaction: this DCException goes to the first
                    // catch below, which rolls back and rethrows it.
                    throw new DCException(DCException.IDType.ErrorAddToDB);
                }

                if (rawData != null)
                {
                    // The raw data is linked to the measured point's ID, point ID, name and code
                    // before it is stored, so the observation refers to the row just written.
                    rawData.CoordID = measureCoord.CoordID;
                    rawData.PointID = dbMeasure.PointCtrl.PointID;
                    rawData.PointName = measureCoord.PointName;
                    rawData.PointCode = measureCoord.PointCode;
                    // Only TS and GNSS raw data are written; any other BaseRawData subtype gets
                    // the link fields but no DB row.
                    TSRawData tsRawData = rawData as TSRawData;
                    if (tsRawData != null)
                    {
                        RawDataControl.AddToDB_TSRawData(dataCenter, tsRawData);
                    }
                    GNSSRawData gnssRawData = rawData as GNSSRawData;
                    if (gnssRawData != null)
                    {
                        RawDataControl.AddToDB_GNSSRawData(dataCenter, ref gnssRawData);
                    }
                }

                // Only coordinate stakeouts update the stakeout info. A stake point inserted above
                // already has a positive CoordID at this step.
                if ((stakeoutType == StakeoutType.StakeoutCoord || stakeoutType == StakeoutType.StakeoutCoord_List)
                    && stakeCoord != null && stakeCoord.CoordID > 0)
                {
                    DbSoCoordItemInfo soItem = DbSoCoordItemInfo.SearchDB(dbConnection, stakeCoord.CoordID);
                    bool isExist = (soItem != null);
                    // A new info row starts as Checked; an existing row keeps its Checked value
                    // and only gets the fields set below.
                    if (!isExist)
                    {
                        soItem = new DbSoCoordItemInfo();
                        soItem.CoordID = stakeCoord.CoordID;
                        soItem.Checked = true;
                    }
                    soItem.Measured = true;
                    // SO_ID links the stake point's info to the measured point's row.
                    soItem.SO_ID = measureCoord.CoordID;
                    // 表示専用のビットの無い点種を残すと、記録済みとして扱われます（CoordSOInfo.Recorded）。
                    soItem.Attributes = measureCoord.Type;
                    if (isExist)
                    {
                        soItem.UpdateToDB(dbConnection);
                    }
                    else
                    {
                        soItem.AddToDB(dbConnection);
                    }
                    if (dataCenter.CoordinateControlList != null)
                    {
                        // Reloads the stakeout info list from the DB so it includes the row just
                        // added or changed.
                        dataCenter.CoordinateControlList.GetListCoordSOFromDB(dbConnection);
                    }
                }

                dbConnection.CommitTransaction();
                return measureCoord.CoordID;
            }
            catch (DCException)
            {
                dbConnection.RollBackTransaction();
                throw;
            }
            catch
            {
                // Any other exception is replaced with ErrorAddToDB after the rollback, so callers
                // only see DCException.
                dbConnection.RollBackTransaction();
                throw new DCException(DCException.IDType.ErrorAddToDB);
            }
        }

        /// <summary>
        /// 座標を DB と座標一覧から削除する（既知点は既知点の行も削除します）
        /// </summary>
        /// <returns>座標が DB に無い場合は false</returns>
        public static bool DeleteCoordinate(DataCenter dataCenter, int coordID)
        {
            if (dataCenter == null || dataCenter.DBConnection == null)
            {
                return false;
            }
            // The in-memory lists and map are cleared before the DB check, so an entry with no row
            // left is still removed, and the method then returns false.
            RemoveFromGlobalList(dataCenter, coordID);
            DbCoordinate dbCoord = DbCoordinate.SearchDB(dataCenter.DBConnection, coordID);
            if (dbCoord == null)
            {
                return false;
            }
            // The path is chosen by the ControlPoint bit of the stored row, not of any in-memory
            // copy.
            if ((dbCoord.PointType & PointTypeT.ControlPoint) != 0)
            {
                DbControlPoint.DeleteFromDB(dataCenter.DBConnection, coordID, true);
            }
            else
            {
                DbCoordinate.DeleteFromDB(dataCenter.DBConnection, coordID);
            }
            return true;
        }
        #endregion

        #region 座標一覧

        /// <summary>
        /// 座標一覧の座標を DB の座標の内容に置き換え、地図に描き直す。
        /// 既知点・水準点はその一覧の点を、それ以外は点種と記録した機能で決まる一覧の点を置き換えます。
        /// 面観測の一覧の点はその位置で置き換え、杭打ち情報はそのまま残します。
        /// </summary>
        /// <returns>座標一覧が無い場合は false</returns>
        public static bool UpdateGlobalList(DataCenter dataCenter, DbCoordinate dbCoord)
        {
            if (dataCenter == null || dataCenter.CoordinateControlList == null || dbCoord == null)
            {
                return false;
            }
            CoordinateControlList list = dataCenter.CoordinateControlList;
            // Control and benchmark points are updated in place, so other holders of the same
            // cached object see the new values. If the point is in neither list, it falls through
            // to the general path below.
            if ((dbCoord.PointType & (PointTypeT.ControlPoint | PointTypeT.BenchMarkPoint)) != 0)
            {
                DbCoordBase point = null;
                if (list.ListCP != null)
                {
                    point = list.ListCP.Find(cp => cp.CoordID == dbCoord.CoordID);
                }
                if (point == null && list.ListBM != null)
                {
                    point = list.ListBM.Find(bm => bm.CoordID == dbCoord.CoordID);
                }
                if (point != null)
                {
                    // The old map entity is removed before the redraw, so the point is not drawn
                    // twice.
                    RemoveCadEntity(list, dbCoord.CoordID);
                    point.CoordValue = dbCoord.CoordValue;
                    point.PointType = dbCoord.PointType;
                    point.DataSource = dbCoord.DataSource;
                    point.RecordedFunction = dbCoord.RecordedFunction;
                    point.Note = dbCoord.Note;
                    point.PointCtrl.PointName = dbCoord.PointCtrl.PointName;
                    point.PointCtrl.FCode = dbCoord.PointCtrl.FCode;
                    // The matching DrawCoordinate overload is chosen by the cached object's actual
                    // type.
                    if (point is DbControlPoint)
                    {
                        list.DrawCoordinate((DbControlPoint)point);
                    }
                    else
                    {
                        list.DrawCoordinate((DbBenchMark)point);
                    }
                    return true;
                }
            }
            // 面観測の点は面ごとに読み込む一覧なので、その位置で置き換えます。
            int surfaceIndex = (list.ListSurface == null) ? -1 : list.ListSurface.FindIndex(item => item != null && item.CoordID == dbCoord.CoordID);
            if (surfaceIndex >= 0)
            {
                list.ListSurface[surfaceIndex] = dbCoord;
            }
            // Removing from every categorized list and adding again moves a point whose type
            // changed. Example: CalculatedPoint changed to MeasurePoint leaves ListCC and joins
            // ListSS. ListCoordSO is not touched, so stakeout info stays.
            RemoveFromCoordinateLists(list, dbCoord.CoordID);
            RemoveCadEntity(list, dbCoord.CoordID);
            AddToGlobalList(list, dbCoord);
            return true;
        }

        /// <summary>
        /// 座標を座標一覧（杭打ち情報を含む）と地図から外す
        /// </summary>
        /// <returns>座標一覧が無い場合は false</returns>
        public static bool RemoveFromGlobalList(DataCenter dataCenter, int coordID)
        {
            if (dataCenter == null || dataCenter.CoordinateControlList == null)
            {
                return false;
            }
            CoordinateControlList list = dataCenter.CoordinateControlList;
            // Unlike RemoveFromCoordinateLists, this also clears the surface, control-point,
            // benchmark and stakeout lists.
            RemoveFromCoordinateLists(list, coordID);
            RemoveByID(list.ListSurface, coordID);
            RemoveByID(list.ListCP, coordID);
            RemoveByID(list.ListBM, coordID);
            if (list.ListCoordSO != null)
            {
                // Stakeout entries are matched on their own CoordID; entries that point to this
                // coordinate only through another field stay.
                list.ListCoordSO.RemoveAll(so => so.CoordID == coordID);
            }
            RemoveCadEntity(list, coordID);
            return true;
        }

        /// <summary>
        /// 座標を座標一覧と地図から外す
        /// </summary>
        public static bool RemoveFromGlobalList(DataCenter dataCenter, DbCoordBase coord)
        {
            // A null coord returns false without touching any list.
            return (coord != null) && RemoveFromGlobalList(dataCenter, coord.CoordID);
        }

        /// <summary>
        /// DB から読み込むときと同じ規則で、座標を座標一覧に加え、地図に描く。
        /// 制御点（計算点のビット）と設計値（観測点・測設点のビット）は既知点・水準点と表示専用を除き、
        /// 表示専用の設計値、点種の無い未定義点、断面計測の点はそれぞれの一覧に加えます。
        /// </summary>
        private static void AddToGlobalList(CoordinateControlList list, DbCoordinate dbCoord)
        {
            if (list == null || dbCoord == null)
            {
                return;
            }
            // Example: a visible CalculatedPoint|StakeoutPoint goes into both ListCC and ListSS
            // and is drawn once; an invisible MeasurePoint goes only into ListUVSS and is not
            // drawn; a visible ControlPoint goes into neither.
            int pointType = dbCoord.PointType;
            bool invisible = (pointType & PointTypeT.InvisiblePoint) != 0;
            bool control = (pointType & (PointTypeT.ControlPoint | PointTypeT.BenchMarkPoint)) != 0;
            bool design = (pointType & (PointTypeT.MeasurePoint | PointTypeT.StakeoutPoint)) != 0;
            bool draw = false;
            if (!invisible && !control)
            {
                if ((pointType & PointTypeT.CalculatedPoint) != 0 && list.ListCC != null)
                {
                    list.ListCC.Add(dbCoord);
                    draw = true;
                }
                if (design && list.ListSS != null)
                {
                    list.ListSS.Add(dbCoord);
                    draw = true;
                }
            }
            if (invisible && design && list.ListUVSS != null)
            {
                list.ListUVSS.Add(dbCoord);
            }
            // Exact equality: any set bit stops a point from counting as undefined.
            if (pointType == PointTypeT.Undefined && list.ListUDF != null)
            {
                list.ListUDF.Add(dbCoord);
                draw = true;
            }
            // The cross-section lists are chosen by RecordedFunction alone, whatever the type
            // bits, and adding to them does not cause drawing.
            if (dbCoord.RecordedFunction == RecordedFunction.XSecCoordMeasure && list.ListXSec != null)
            {
                list.ListXSec.Add(dbCoord);
            }
            if (dbCoord.RecordedFunction == RecordedFunction.XRadialMeasure && list.ListXSecRoad != null)
            {
                list.ListXSecRoad.Add(dbCoord);
            }
            // The point is drawn once even when it went into more than one list.
            if (draw)
            {
                list.DrawCoordinate(dbCoord);
            }
        }

        /// <summary>
        /// 点種と記録した機能で分ける座標の一覧（AddToGlobalList が加える一覧）から座標を外す
        /// </summary>
        private static void RemoveFromCoordinateLists(CoordinateControlList list, int coordID)
        {
            // ListSurface, ListCP, ListBM and ListCoordSO are not touched here, which is why
            // UpdateGlobalList keeps surface positions and stakeout info.
            RemoveByID(list.ListCC, coordID);
            RemoveByID(list.ListSS, coordID);
            RemoveByID(list.ListUDF, coordID);
            RemoveByID(list.ListUVSS, coordID);
            RemoveByID(list.ListXSec, coordID);
            RemoveByID(list.ListXSecRoad, coordID);
        }

        /// <summary>
        /// Removes every entry with the ID, including duplicates, and skips null entries; a null
        /// list does nothing.
        /// </summary>
        private static void RemoveByID<T>(List<T> list, int coordID) where T : DbCoordBase
        {
            if (list != null)
            {
                list.RemoveAll(item => item != null && item.CoordID == coordID);
            }
        }

        /// <summary>
        /// 座標 ID を DataHandle に持つ地図の点を消す
        /// </summary>
        private static void RemoveCadEntity(CoordinateControlList list, int coordID)
        {
            if (list.CadEntities == null)
            {
                return;
            }
            // The matches are copied first, so CadEntities is not changed while it is being
            // searched. One coordinate can have several entities, and all of them are removed.
            List<CadEntity> entities = list.CadEntities.FindAll(entity => entity != null && entity.DataHandle == coordID);
            foreach (CadEntity entity in entities)
            {
                // The entity is deleted through the list and then also dropped from CadEntities.
                list.DeleteCoordinate(entity);
                list.CadEntities.Remove(entity);
            }
        }
        #endregion

        #region 変換・判定

        /// <summary>
        /// DB の座標から測量座標を作る（既知点の場合は等級も設定します）
        /// </summary>
        /// <returns>input が null の場合は null</returns>
        public static SurveyCoordinate ConvertToSurveyCoordinate(DbCoordBase input)
        {
            if (input == null)
            {
                return null;
            }
            // A null RecDate becomes DateTime.MinValue, which the write methods read as no
            // timestamp. Updating such a value keeps the stored date, while adding it stores the
            // current time.
            SurveyCoordinate result = new SurveyCoordinate(input.CoordValue);
            result.CoordID = input.CoordID;
            result.Type = input.PointType;
            // The enums are converted by numeric value, not by name.
            result.DataSource = (SurveyCoordinate.DataSourceT)input.DataSource;
            result.RecordedFunction = (SurveyCoordinate.RecordedFunctionT)input.RecordedFunction;
            result.Note = input.Note ?? string.Empty;
            result.TimeStamp = input.RecDate ?? DateTime.MinValue;
            if (input.PointCtrl != null)
            {
                result.PointName = input.PointCtrl.PointName ?? string.Empty;
                result.PointCode = input.PointCtrl.FCode ?? string.Empty;
            }
            // Only control points carry a class; other rows keep the SurveyCoordinate default.
            DbControlPoint controlPoint = input as DbControlPoint;
            if (controlPoint != null)
            {
                result.Class = controlPoint.ClassName ?? string.Empty;
            }
            return result;
        }

        /// <summary>
        /// DB の点種を地図の点種（TsaPointType）にする。
        /// 表示専用と、断面・面観測の用途のビットを除いた点種のビットの組み合わせを返します。
        /// </summary>
        public static int ConvertPointType(int pointType)
        {
            // Clears only the UsageBits. Example: ControlPoint|InvisiblePoint becomes
            // ControlPoint, and any other bits pass through unchanged.
            return pointType & ~UsageBits;
        }

        /// <summary>
        /// 点種に mask のビットのどれかがある場合は true
        /// </summary>
        public static bool CheckPointTypeT(int pointType, int mask)
        {
            return (pointType & mask) != 0;
        }

        /// <summary>
        /// 座標として使える値かどうか（CheckCoordinateDimension が 0 以外）
        /// </summary>
        public static bool CheckCoordinate(Coordinate coord)
        {
            // A Z-only value (dimension 1) also counts as usable.
            return CheckCoordinateDimension(coord) != 0;
        }

        /// <summary>
        /// 座標の次元。3: N・E・Z、2: N・E（Z 無し）、1: Z のみ（N・E 無し）、0: それ以外（値が無い、N か E だけ）
        /// </summary>
        public static int CheckCoordinateDimension(Coordinate coord)
        {
            // Examples: N, E and Z give 3; N and E give 2; Z alone gives 1; N alone, N with Z, or
            // nothing gives 0.
            bool hasN = coord.N.HasValue;
            bool hasE = coord.E.HasValue;
            bool hasZ = coord.Z.HasValue;
            if (hasN && hasE)
            {
                return hasZ ? 3 : 2;
            }
            if (!hasN && !hasE && hasZ)
            {
                return 1;
            }
            return 0;
        }
        #endregion

        /// <summary>
        /// 測量座標の内容を DB の座標に設定する（記録日時は呼び出し側が設定します）
        /// </summary>
        private static void SetDbCoordBase(SurveyCoordinate input, DbCoordBase output)
        {
            output.CoordValue = input.Coordinate;
            output.PointType = input.Type;
            // 単独測位は座標画面だけの区分なので、DB には衛星測位として記録します。
            output.DataSource = (input.DataSource == SurveyCoordinate.DataSourceT.GnssAlonePositioning)
                ? DataSource.Gnss : (DataSource)input.DataSource;
            // Converted by numeric value, as in ConvertToSurveyCoordinate.
            output.RecordedFunction = (RecordedFunction)input.RecordedFunction;
            output.Note = input.Note ?? string.Empty;
            // Null name and code are stored as empty strings, so rows read back never carry null
            // for them.
            output.PointCtrl.PointName = input.PointName ?? string.Empty;
            output.PointCtrl.FCode = input.PointCode ?? string.Empty;
        }

        /// <summary>
        /// DB の座標を測量座標にして result に加える（pointName が null 以外の場合は点名が一致するものだけ）
        /// </summary>
        private static void AddSurveyCoordinates<T>(List<T> input, string pointName, List<SurveyCoordinate> result) where T : DbCoordBase
        {
            if (input == null)
            {
                return;
            }
            foreach (T item in input)
            {
                if (item == null)
                {
                    continue;
                }
                // The name comparison uses !=, which is exact and case-sensitive. With pointName
                // null, every non-null item is added; with a name given, items without PointCtrl
                // are left out.
                if (pointName != null && (item.PointCtrl == null || item.PointCtrl.PointName != pointName))
                {
                    continue;
                }
                result.Add(ConvertToSurveyCoordinate(item));
            }
        }
    }
}
