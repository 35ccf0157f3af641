/*
 * Stores, reads, updates and deletes survey instrument stations in the database behind a
 * DataCenter, along with the back-sight observations and reference-point links that tie each
 * station to known coordinates. Each setup method marks the Station with a SetupWay and writes the
 * station row first through AddToDB_Station, which fills in StationID and SetupDate. Only after
 * that does it write back-sight rows and DbStationRefPnt rows, because those rows need that ID.
 * Reads build a Station from a DbStation row and take correction settings from
 * instance.CurrentStation. Height and elevation changes push a Z difference into coordinates
 * observed from the station and then reload the SS coordinate list.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App {
    //----------------------------------------------------------------------------------
    /// <summary>
    ///  Station管理クラス
    /// </summary>
    //----------------------------------------------------------------------------------
    public class StationControl {
        //==================================================================================
        #region メンバ
        /// <summary> データセンターインスタンス </summary>
        protected DataCenter m_Instance;
        #endregion
        //==================================================================================

        //==================================================================================
        #region コンストラクタ処理
        /// <summary>
        /// コンストラクタ処理
        /// </summary>
        /// <param name="instance">データセンター</param>
        public StationControl(DataCenter instance) {
            // Keeps the data center on the instance; every other member is static and takes its
            // own DataCenter argument.
            m_Instance = instance;
        }
        #endregion
        //==================================================================================

        //==================================================================================
        #region Station テーブルへの追加
        /// <summary>
        /// ローカル座標系でのステーション設置
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="station">Stationクラスインスタンス</param>
        public static void AddToDBLocalStation(DataCenter instance, Station station) {
            // Passing true to AddToDB_Station flags the row as a local-coordinate station. Only
            // the station row is written for this setup: no back-sight observation and no
            // reference link.
            station.SetupWay = ObveDex.Mobile.DBManager.SetupWay.Local;

            AddToDB_Station(instance, station, true);
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 既知点ステーション設置
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="station">Stationクラスインスタンス</param>
        /// <param name="backSingtRaw">後視点TSRawインスタンス</param>
        /// <param name="InputBsAngle">後視点ターゲットの座標から計算された方向角</param>
        public static void AddToDBKnownStation(DataCenter instance, Station station, TSRawData backSingtRaw,
                                               Angle? InputBsAngle) {
           
            // The station's chosen back-sight name is forced onto the observation so that
            // AddToDB_BSPointName stores that name rather than whatever the raw record carried.
            backSingtRaw.PointName = station.BackSightName;
            station.SetupWay = ObveDex.Mobile.DBManager.SetupWay.Known;

            //２）DB追加
            AddToDB_Station(instance, station, false);
            // The station must be saved first, because AddToDB_Station sets station.StationID and
            // AddToDB_BSRaw copies it into the back-sight row. The null coordinate means no
            // DbStationRefPnt link is created for this overload.
            AddToDB_BSRaw(instance, backSingtRaw, station, null);
        }

        /// <summary>
        /// Known-point setup that can also link the instrument and back-sight coordinates. It
        /// shares AddToBaseStation with the quick and base-XYZ setups and differs from them only in
        /// the SetupWay value passed.
        /// </summary>
        public static void AddToDBKnownStation(DataCenter instance, Station station, SurveyCoordinate refInstCoord,
                                               TSRawData backSingtRaw, Angle? InputBsAngle,
                                               SurveyCoordinate refBsCoord) {
            AddToBaseStation(instance, station, refInstCoord, backSingtRaw, InputBsAngle, refBsCoord, ObveDex.Mobile.DBManager.SetupWay.Known);

        }

        //--------------------------------------------------------------------------
        private static void AddToBaseStation(DataCenter instance, Station station, SurveyCoordinate refInstCoord, TSRawData backSingtRaw, Angle? InputBsAngle, SurveyCoordinate refBsCoord, ObveDex.Mobile.DBManager.SetupWay setupWay) {
            // RefInstCoordID 0 is the "no link" value. AddToDB_Station copies it into the row's
            // CoordID only when it is non-zero, so a null refInstCoord leaves the station without
            // an instrument coordinate link.
            if (refInstCoord != null) {
                station.RefInstCoordID = refInstCoord.CoordID;
            }
            else {
                station.RefInstCoordID = 0;
            }
            
            // The order is the same as in the other setups: name the back-sight observation, save
            // the station to obtain StationID, then save the back-sight row. That last step also
            // writes a reference link when refBsCoord is not null.
            backSingtRaw.PointName = station.BackSightName;
            station.SetupWay = setupWay;

            //２）DB追加
            AddToDB_Station(instance, station, false);
            AddToDB_BSRaw(instance, backSingtRaw, station, refBsCoord);
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 後方交会によるステーション設置
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="station">Stationクラスインスタンス</param>
        /// <param name="coordList">後視点座標リスト</param>
        /// <param name="rawList">観測データリスト</param>
        /// <param name="index">中心点となる後視点のindex</param>
        public static void AddToDBResection(DataCenter instance, Station station,
                                            List<SurveyCoordinate> coordList, List<TSRawData> rawList, int index)
        {
            // basicRaw stays null when rawList is null or index is outside its range. The station
            // is still saved below, but without any back-sight or reference rows.
            TSRawData basicRaw = null;
            if (rawList != null && 0 <= index && index < rawList.Count) {
                basicRaw = rawList[index];
            }

            station.SetupWay = ObveDex.Mobile.DBManager.SetupWay.Resection;
            
            AddToDB_Station(instance, station, false);

            // Example: with three resection points and index 1, point 1 becomes the back sight,
            // with its name and code copied into the observation and linked to coordList[1].
            // Points 0 and 2 are written as reference points by AddToDBStationRefPnt. coordList
            // must have an entry at index.
            if (basicRaw != null) {
                basicRaw.PointName = coordList[index].PointName;
                basicRaw.PointCode = coordList[index].PointCode;
                AddToDB_BSRaw(instance, basicRaw, station, coordList[index]);

                AddToDBStationRefPnt(instance, station, coordList, rawList, index);
            }
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 基準線ステーション設置
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="station">Stationクラスインスタンス</param>
        /// <param name="coordList">２点の座標</param>
        /// <param name="rawList">観測データリスト</param>
        /// <param name="bsIndex">指定した観測データリストのインデックス</param>
        public static void AddToDBBaseLine(DataCenter instance, Station station,
                                           List<SurveyCoordinate> coordList, List<TSRawData> rawList, int bsIndex) {
            // Unlike resection, a null list or an out-of-range bsIndex returns without writing
            // anything, not even the station row.
            if (rawList == null) { return; }
            if (0 <= bsIndex && bsIndex < rawList.Count) {

                if (rawList[bsIndex].PointName != station.BackSightName) {
                    // データリスト中の観測点名と、ステーション設置時に後視点として選んだ点名が異なる場合は、
                    // ステーション設置時に入力された後視点名で補正
                    rawList[bsIndex].PointName = station.BackSightName;
                }
                    
                // The setup way is set only once the index has passed the range check, just before
                // the station row is written.
                station.SetupWay = ObveDex.Mobile.DBManager.SetupWay.BaseLine;

                AddToDB_Station(instance, station, false);
                // coordList and rawList are read with the same index, so the two lists must be
                // parallel: entry i of each describes the same point.
                AddToDB_BSRaw(instance, rawList[bsIndex], station, coordList[bsIndex]);

                // 後視点以外の座標をStation参照座標点に書き込み
                AddToDBStationRefPnt(instance, station, coordList, rawList, bsIndex);
            }
        }

        //--------------------------------------------------------------------------
        private static void AddToDBStationRefPnt(DataCenter instance, Station station, List<SurveyCoordinate> coordList,
                                                 List<TSRawData> rawList,
                                                 int bsIndex) {
            // Writes one DbStationRefPnt for every coordinate except the back-sight index, which
            // AddToDB_BSRaw has already linked through a back-sight row. For that reason BSRawID
            // is null here and the link goes through TSRawID. rawList is indexed in step with
            // coordList, so it needs at least coordList.Count entries.
            for (int ii = 0; ii < coordList.Count; ii++) {

                if (ii != bsIndex) {
                    DbStationRefPnt dbStRefPnt = new DbStationRefPnt();
                    dbStRefPnt.StationID = station.StationID;
                    dbStRefPnt.BSRawID = null;
                    dbStRefPnt.CoordID = coordList[ii].CoordID;

                    // A RawID of 0 marks an observation not yet stored. It is stamped with this
                    // station's ID, given a point-name record if it has none, and saved.
                    // Observations already stored are linked as they are.
                    if (rawList[ii].RawID == 0) {
                        rawList[ii].StationID = station.StationID;

                        // PointNameControl更新
                        if (rawList[ii].PointID == 0) {
                            // A PointID of 0 means the observation has no point-name record, so
                            // one is created from the coordinate's name and feature code before
                            // the observation is saved.
                            DbPointNameControl newPointNameControl = new DbPointNameControl();
                            newPointNameControl.PointName = coordList[ii].PointName;
                            newPointNameControl.FCode = coordList[ii].PointCode;
                            newPointNameControl.AddToDB(instance.DBConnection);
                            rawList[ii].PointID = newPointNameControl.PointID; // ちゃんと存在させないと、よくない
                        }

                        // After RawDataControl stores the observation, the next step reads
                        // rawList[ii].RawID to build the link.
                        RawDataControl.AddToDB_TSRawData(instance, rawList[ii]);
                    }
                    dbStRefPnt.TSRawID = rawList[ii].RawID;

                    // ステーション計算方法と点数がわかったのでこの時点で設定する
                    if (station.InstrumentCoordinate.Z.HasValue &&
                        coordList[ii].Coordinate.Z.HasValue) {
                        // The link is 3D only when both the instrument and this reference
                        // coordinate have a Z; if either lacks one, it is 2D. Example: instrument
                        // Z 25.000 with a point whose Z is empty gives Ref_2D.
                        dbStRefPnt.RefType = ObveDex.Mobile.DBManager.RefType.Ref_3D;
                    }
                    else {
                        dbStRefPnt.RefType = ObveDex.Mobile.DBManager.RefType.Ref_2D;
                    }

                    // Each link is inserted on its own as the loop goes, with no transaction
                    // around the whole loop.
                    dbStRefPnt.AddToDB(instance.DBConnection);
                }
            }
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// Station テーブルに対して クイック設置　を追加
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="station">Stationクラスインスタンス</param>
        /// <param name="refInstCoord">基準計算点</param>
        /// <param name="backSingtRaw">後視点観測</param>
        /// <param name="InputBsAngle">入力された後視点角度</param>
        /// <param name="refBsCoord">後視点座標</param>
        public static void AddToDBQuickStation(DataCenter instance, Station station,
                                               SurveyCoordinate refInstCoord, TSRawData backSingtRaw, Angle? InputBsAngle,
                                               SurveyCoordinate refBsCoord) {
            // Quick setup reuses the known-point path, with both coordinate links optional; only
            // the SetupWay value differs.
            AddToBaseStation(instance, station, refInstCoord, backSingtRaw, InputBsAngle, refBsCoord, ObveDex.Mobile.DBManager.SetupWay.Quick);
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// Station テーブルに対して 基準XYZ　を追加
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="station">Stationクラスインスタンス</param>
        /// <param name="backSingtRaw">後視点観測</param>
        /// <param name="InputBsAngle">入力された後視点角度</param>
        public static void AddToDBBaseXYZ(DataCenter instance, Station station,
                                          TSRawData backSingtRaw, Angle? InputBsAngle) {
            // Base XYZ setup passes null for both coordinates. RefInstCoordID therefore becomes 0
            // and no reference link is written; only the station row and the back-sight row are
            // saved.
            AddToBaseStation(instance, station, null, backSingtRaw, InputBsAngle, null, ObveDex.Mobile.DBManager.SetupWay.BaseXYZ);
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// Station テーブルに対して TS からのステーション設置　を追加
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="station">Stationクラスインスタンス</param>
        public static void AddToDBFromTSStation(DataCenter instance, Station station)
        {
            // A station taken from the instrument is recorded as a Known setup, but no back-sight
            // observation is saved with it.
            station.SetupWay = ObveDex.Mobile.DBManager.SetupWay.Known;
            AddToDB_Station(instance, station, false);
        }
#endregion
        //==================================================================================

        //==================================================================================
        #region Station　テーブル更新
        /// <summary>
        /// Stationテーブルの更新
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="stationID">更新するstationID</param>
        /// <param name="station">更新するStationクラスインスタンス</param>
        /// <param name="coordBM">ベンチマーク座標</param>
        /// <param name="rawBM">ベンチマーク観測データ</param>
        public static void UpdateStation(DataCenter instance, int stationID, Station station, SurveyCoordinate coordBM, TSRawData rawBM) {

            // dKei is the elevation shift that is applied to coordinates observed from this
            // station. Example: a new Zi of 10.500 over a stored Zi of 10.000 gives 0.500.
            // bDelegation marks the case where the new or the stored Zi is missing, and that is
            // the only case in which a benchmark link is written below.
            DbStation dbStation = DbStation.SearchDB(instance.DBConnection, stationID);
            Distance dKei = Distance.DataEmpty;
            Distance Zi = station.InstrumentCoordinate.Z;
            bool bDelegation = false;

            if( Zi.HasValue ) {
                if (dbStation.Zi.HasValue) {
                    dKei = Zi - dbStation.Zi;
                } else {
                    // When the stored Zi is empty, the whole new Zi is taken as the shift. When
                    // the new Zi is empty, dKei is taken from it and has no value.
                    dKei = Zi;
                    bDelegation = true;
                }
            }
            else {
                dKei = Zi;
                bDelegation = true;
            }

            if (dbStation.Zi != station.InstrumentCoordinate.Z) {
                dbStation.Zi = station.InstrumentCoordinate.Z;
            }

            // A height change replaces the shift computed from Zi. Example: a new true height of
            // 1.600 against a stored Hi of 1.500 gives 0.100, whatever the Zi difference was.
            if( dbStation.Hi != station.InstrumnetHeightData.HeightTrue ) {
                dKei = station.InstrumnetHeightData.HeightTrue - dbStation.Hi;
                dbStation.Hi = station.InstrumnetHeightData.Height;
                dbStation.HiOffsetHorizontal = station.InstrumnetHeightData.OffsetHorizontal;
                dbStation.HiOffsetVertical = station.InstrumnetHeightData.OffsetVertical;
                dbStation.HeightMeasurementType = station.InstrumnetHeightData.HeightMeasurementType;

            }

            dbStation.EquipmentType = station.EquipmentType;
            dbStation.SetupWay = station.SetupWay;

            if (station.DeltaF1F2 != dbStation.DeltaF1F2) {
                dbStation.DeltaF1F2 = station.DeltaF1F2;
            }
            
            // The station row is saved before coordinates are shifted. UpdateCoordinateZ throws
            // ErrorInput when dKei has no value, which happens when the new Zi is empty and the
            // height branch was not taken. By then the row update has already been written.
            dbStation.UpdateToDB(instance.DBConnection);

            UpdateCoordinateZ(instance, dbStation.StationID, dKei);

            // BM
            if ( coordBM != null & bDelegation ) {
                DbStationRefPnt dbStRefPnt = new DbStationRefPnt();
                dbStRefPnt.StationID = dbStation.StationID;
                dbStRefPnt.BSRawID = null;
                dbStRefPnt.CoordID = coordBM.CoordID;

                if (rawBM.RawID == 0) {
                    rawBM.StationID = dbStation.StationID;

                    // PointNameControl更新
                    if (rawBM.PointID == 0) {
                        DbPointNameControl newPointNameControl = new DbPointNameControl();
                        newPointNameControl.PointName = coordBM.PointName;
                        newPointNameControl.FCode = coordBM.PointCode;
                        newPointNameControl.AddToDB(instance.DBConnection);
                        rawBM.PointID = newPointNameControl.PointID; // ちゃんと存在させないと、よくない
                    }

                    RawDataControl.AddToDB_TSRawData(instance, rawBM);
                }
                dbStRefPnt.TSRawID = rawBM.RawID;
                dbStRefPnt.RefType = ObveDex.Mobile.DBManager.RefType.Ref_BM;
                // Stored as Ref_BM, which keeps it apart from the 2D and 3D reference types
                // written by the setup methods.
                dbStRefPnt.AddToDB(instance.DBConnection);
            }
        }
        #endregion
        //==================================================================================

        //==================================================================================
        #region Station テーブル読み込み
        /// <summary>
        /// Stationクラスインスタンスをデータベースから読込む
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="stationID">検索対象のステーションのID</param>
        /// <returns>該当するステーションのStationクラスインスタンス</returns>
        public static Station SearchDB(DataCenter instance, int stationID) {

            // Returns null when no row has this ID; otherwise returns a Station that includes the
            // back-sight name.
            Station station = null;
            DbStation dbStation = DbStation.SearchDB(instance.DBConnection, stationID);
            if (dbStation != null) {
                // A blank Station serves as the template that DbStationToStation builds from
                // before filling in the stored values.
                Station dumy = new Station();
                station = DbStationToStation(instance, dbStation, dumy, true);
            }

            return station;
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// Stationクラスに変換
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="dbSt">DbStationクラスインスタンス</param>
        /// <param name="dumy">複製元のStationクラスインスタンス</param>
        /// <param name = "flag">後視点名も読込む場合は true</param>
        /// <returns>Stationクラスインスタンス</returns>
        private static Station DbStationToStation(DataCenter instance, DbStation dbSt, Station dumy, bool flag) {
            // Starts from a Station built from the template, then overlays the stored fields. Map
            // scale, curvature and refraction, and projection settings are taken from
            // instance.CurrentStation rather than from the row, so CurrentStation must be set
            // before any read.
            Station station = new Station(dumy);

            station.SetBackSightAngle(dbSt.BSInputAngle);
            station.SetInstrumentCoordinate(new Coordinate((double) dbSt.Ni, (double) dbSt.Ei, (double) dbSt.Zi));
            station.SetInstrumentHeight(dbSt.Hi, dbSt.HiOffsetHorizontal, dbSt.HiOffsetVertical, dbSt.HeightMeasurementType);
            station.StationID = dbSt.StationID;
            // A missing StnPointID gives an empty instrument name; otherwise the name is read from
            // the point-name table.
            if (dbSt.StnPointID == null) {
                station.SetInstrumentName(string.Empty);
            } else if (dbSt.StnPointID != null) {
                station.SetInstrumentName(DbPointNameControl.SearchDB(instance.DBConnection, dbSt.StnPointID.Value).PointName);
            }
            station.SetDeltaF1F2(dbSt.DeltaF1F2);
            // A null SetupWay reads as Undefined and a null SetupDate as DateTime.MinValue, so
            // callers never receive nulls for these two.
            station.SetupWay = (dbSt.SetupWay == null) ? ObveDex.Mobile.DBManager.SetupWay.Undefined : dbSt.SetupWay.Value;
            station.SetupDate = (dbSt.SetupDate == null) ? DateTime.MinValue : dbSt.SetupDate.Value;
            station.MapScale = instance.CurrentStation.MapScale;
            station.CorrectionScale = instance.CurrentStation.CorrectionScale;
            station.CurvatureRefractionParameter = instance.CurrentStation.CurvatureRefractionParameter;
            station.CorrectionCurvatureRefraction = instance.CurrentStation.CorrectionCurvatureRefraction;
            station.CorrectionProjection = instance.CurrentStation.CorrectionProjection;
            // With flag set, the back-sight name comes from the first back-sight row of the
            // station. If there is no such row, the name is not set here. A missing point-name
            // record gives an empty name. The list reader passes false to skip these extra queries
            // for each row.
            if (flag) {
                List<DbBSRawData> bsRawList = DbBSRawData.SearchDbByStationID(instance.DBConnection, dbSt.StationID);
                if (bsRawList != null && bsRawList.Count > 0) {
                    DbPointNameControl bsPointName =
                        DbPointNameControl.SearchDB(instance.DBConnection, bsRawList[0].PointID);

                    string bsName = bsPointName != null ? bsPointName.PointName : string.Empty;
                    station.SetBackSightName(bsName);
                }
            }

            // A null equipment type defaults to TS.
            station.EquipmentType = (dbSt.EquipmentType == null) ?
                global::ObveDex.Mobile.DBManager.EquipmentType.TS : dbSt.EquipmentType.Value;

            return station;
        }
        #endregion
        //==================================================================================

        //==================================================================================
        #region Station テーブル全体の読込
        /// <summary>
        /// Stationテーブルからすべてのレコードを読込む
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <returns>Stationクラスインスタンスのリスト</returns>
        public static List<Station> SearchDB(DataCenter instance) {
            // stList stays null, not empty, when nothing is added, so callers must check for null.
            List<Station> stList = null;

            List<DbStation> dbStationList = DbStation.SearchDB(instance.DBConnection, (string) null);
            // Proceeds only when Util.Find returns something for index 0 of the fetched list.
            if (Util.Find(dbStationList, 0) != null) {
                // The same template is passed for every row, and each row gets a new Station built
                // from it.
                Station dumy = new Station();

                foreach (DbStation dbStation in dbStationList) {
                    // A false flag means back-sight names are not loaded for the list.
                    Station station = DbStationToStation(instance, dbStation, dumy, false);

                    if (stList == null) {
                        stList = new List<Station>();
                    }

                    stList.Add(station);
                }
            }
            return stList;
        }
        #endregion
        //==================================================================================

        //==================================================================================
        #region Stationテーブルからの削除
        /// <summary>
        /// Stationテーブルから所定のレコードを削除
        /// BasicMeasurementPoint テーブルからも、関連する後視点を削除しておく
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="st">Stationクラスインスタンス</param>
        public static void DeleteStationWithBS(DataCenter instance, DbStation st) {
            // BSData 、TSRawDataの観測点名は全て後視点で統一しなければいけない。
            // 同時に削除するのは意味が無いときは支障があるかもしれない。

            // 無弁の場合、２つになる場合がある。
            // 未知点設置の場合、２方向補正の２点が、方向と距離に対応しているので削除すべき。
            // 基準線設置の場合、第２点だけになる。
            // ともかく、Stationに基づいて観測された点を後視点にしておかないと、この関数を動かしてはいけない。

            try {
                // The back-sight rows and the station row are deleted in one transaction, so an
                // exception rolls all of them back. A DCException is rethrown after rollback; any
                // other exception becomes ErrorDeleteToDB.
                instance.DBConnection.BeginTransaction();

                List<DbBSRawData> bsRawList = DbBSRawData.SearchDbByStationID(instance.DBConnection,
                                                                              st.StationID);

                if (bsRawList != null) {
                    foreach (DbBSRawData bsRaw in bsRawList) {
                        bsRaw.DeleteFromDB(instance.DBConnection);
                    }
                }

                // The station row goes only after its back-sight rows have been deleted.
                st.DeleteFromDB(instance.DBConnection);
                instance.DBConnection.CommitTransaction();
            }
            catch (DCException ex) {
                instance.DBConnection.RollBackTransaction();
                throw ex;
            }
            catch {
                instance.DBConnection.RollBackTransaction();
                throw new DCException(DCException.IDType.ErrorDeleteToDB);
            }
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// Stationに記録されたデータを削除する
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="stationID">stationID</param>
        public static void Delete_StationAndAllBasicMsrPnts(DataCenter instance, int stationID) {
            try {
                // The order matters. Basic measurement points go first, then reference links
                // together with their observations and coordinates. Only after that, and only if
                // the station has no observations left, are its back-sight rows and the station
                // itself deleted.
                instance.DBConnection.BeginTransaction();

                // BasicMeasurementPointを削除
                List<DbBasicMeasurePnt> basicPntList =
                    DbBasicMeasurePnt.SearchDbByStationID(instance.DBConnection, stationID);
                if (basicPntList != null && basicPntList.Count > 0) {
                    foreach (DbBasicMeasurePnt basicMeasPnt in basicPntList) {
                        // Basic points are removed one by one by ID through BasicMeasureControl.
                        BasicMeasureControl.Delete_BasicMeasurePnt(instance, basicMeasPnt.BasicMsrPntID);
                    }
                }

                // StationRefPoints テーブルを削除
                // Stationに登録される座標はBasicMeasurePntとして計測されているため、
                // 計算点に関連するレコードを上記の BasicMeasurePnt の削除で削除していると、
                // StationRefPoints テーブルにゴミのレコードが残ることは無い。
                // なので、Stationに関連したStationRefsの検索　→　NULLに相当した場合は、ゴミということになる。

                // でも、一応削除しておく

                List<DbStationRefPnt> stRefList = DbStationRefPnt.SearchDbByStationID(instance.DBConnection, stationID);
                if (stRefList != null && stRefList.Count > 0) {
                    foreach (DbStationRefPnt stRef in stRefList) {
                        // For each link, the TS observation it names is deleted as well. When that
                        // observation had a coordinate, the coordinate row is deleted too and
                        // removed from the global list, so the list matches the database.
                        DbStationRefPnt.DeleteFromDB(instance.DBConnection, stRef.StationRefPntID);

                        // StationRefPointsでTSRawDataを使用して書き込みがあったら、削除する
                        if (stRef.TSRawID != null) {
                            // Coordinate,TSRawData，PointNameControlは、
                            // 以下のようにしてレコードを削除しておかねば残ってしまう。
                            DbTSRawData rawData = DbTSRawData.SearchDB(instance.DBConnection, (int) stRef.TSRawID);

                            if (rawData != null) {
                                rawData.DeleteFromDB(instance.DBConnection, true);

                                // グローバルリストに登録されているものは、リストも削除
                                if (rawData.CoordID != null) {
                                    DbCoordinate deleteCoord =
                                        DbCoordinate.SearchDB(instance.DBConnection, (int) rawData.CoordID);
                                    if (deleteCoord != null) {
                                        deleteCoord.DeleteFromDB(instance.DBConnection);
                                        CoordinateControl.RemoveFromGlobalList(instance, deleteCoord);
                                    }
                                }
                            }
                        }
                    }
                }

                // 観測データが残っていない場合のみ、後視点観測とステーションを削除する
                if (DbStation.CountRawData(instance.DBConnection, stationID) == 0) {
                    // 後視点観測の削除(BasicMeasurePnt以外の継続後視点)
                    List<DbBSRawData> bsRawList = DbBSRawData.SearchDbByStationID(instance.DBConnection, stationID);
                    // If observations remain, the station and its back-sight rows are kept, and
                    // the deletions made above are still committed.
                    if (bsRawList != null) {
                        foreach (DbBSRawData bsRaw in bsRawList) {
                            bsRaw.DeleteFromDB(instance.DBConnection);
                        }
                    }
                    // ステーションの削除
                    DbStation.DeleteFromDB(instance.DBConnection, stationID);
                }

                instance.DBConnection.CommitTransaction();
            }
            catch (DCException ex) {
                instance.DBConnection.RollBackTransaction();
                throw ex;
            }
            catch {
                instance.DBConnection.RollBackTransaction();
                throw new DCException(DCException.IDType.ErrorDeleteToDB);
            }
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 指定フィールドステーションが削除できるか否かを返す。可能の場合は true 
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="stationID">stationID</param>
        /// <returns> true :削除可能</returns>
        public static bool CanDeleteTheStation(DataCenter instance, int stationID) {

            // The station is deletable only when its observation count equals its basic
            // measurement point count. Example: 3 observations and 3 basic points give true; 4
            // observations and 3 points give false. A null list counts as zero points.
            List<DbBasicMeasurePnt> basicPntList =
                DbBasicMeasurePnt.SearchDbByStationID(instance.DBConnection, stationID);
            int basicPntCount = (basicPntList == null) ? 0 : basicPntList.Count;

            if (DbStation.CountRawData(instance.DBConnection, stationID) != basicPntCount) {
                return false;
            }

            return true;
        }
        #endregion
        //==================================================================================

        //==================================================================================
        /// <summary>
        /// Ref1に指定した座標が，同一Stationで取得されたものかどうか判定し
        /// 違う場合は　true を返す
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="stationID">振り返す対象の stationID</param>
        /// <param name="coordinate">座標クラスインスタンス</param>
        /// <returns>それぞれ固有の座標値ではない場合は true 、同一の場合は false</returns>
        /// <history>
        /// 10/10/14 ステーション設置時　ベンチマーク設定時に，
        ///          ベンチマークとステーション設置の観測値が同一Stationにならないように
        /// </history>
        public static bool CanUseTheCoordinateForBenchMark(DataCenter instance, int stationID, SurveyCoordinate coordinate) {
            // A zero station or coordinate ID gives false. A coordinate whose source is not
            // measurement is usable. A measured coordinate is refused if any TS observation of it
            // was taken from this same station.
            if (stationID == 0 || coordinate.CoordID == 0) { return false; }

            // 座標名から用いられないか検索
            if (coordinate.DataSource != SurveyCoordinate.DataSourceT.Measure) { return true; }

            List<DbTSRawData> rawList = DbTSRawData.SearchDbByCoordID(instance.DBConnection, coordinate.CoordID);
            if (rawList != null) {
                foreach (DbTSRawData raw in rawList) {
                    if (raw.StationID == stationID) {
                        return false;
                    }
                }
            }

            return true;
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// DBから最後に登録されたStationを取得します。取得できない場合はNull
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <returns>機械点名のある（または基準XYZ設置の）ステーションで最後に登録されたステーション
        ///          検索対象のStationが無い場合はNull</returns>
        public static Station GetLastStation(DataCenter instance) {

            List<DbStation> DbStationList = DbStation.GetStationListFromDB(instance.DBConnection);

            if (DbStationList != null) {
                // The list is reversed so the loop starts from the end of the list returned by
                // GetStationListFromDB. The first entry that GetStationWithStaionName accepts is
                // returned; null is returned if none qualifies or the list is null.
                DbStationList.Reverse();
                // 新しい順に、取得可能なステーションを探す

                for (int i = 0; i < DbStationList.Count; i++) {
                    // Each candidate goes through a full SearchDB read, including the back-sight
                    // name lookup.
                    Station station = GetStationWithStaionName(instance, DbStationList[i]);
                    if (station != null) {
                        return station;
                    }
                }
            }

            return null;
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// StationエラスをStation名もセットで取得する
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="dbStation">検索するStationのdbStationクラスインスタンス</param>
        /// <returns>正常にStation名も含めて取得できた場合は、Stationクラスインスタンス、なかった場合はnull[</returns>
        private static Station GetStationWithStaionName(DataCenter instance, DbStation dbStation) {

            // A station is accepted only when it has a non-empty instrument name or was set up as
            // BaseXYZ. A row that cannot be read gives null.
            Station staiton = SearchDB(instance, dbStation.StationID);

            if (staiton != null) {
                if (GetStationName(instance, dbStation) == String.Empty) {
                    // ステーション名が無くても、BaseXYZ設置の場合は取得対象とする
                    if (staiton.SetupWay == ObveDex.Mobile.DBManager.SetupWay.BaseXYZ) {
                        return staiton;
                    }
                    return null;
                }

                return staiton;
            }

            return null;
        }

        //--------------------------------------------------------------------------
        private static string GetStationName(DataCenter instance, DbStation station) {
            // A null or 0 StnPointID, a missing point-name record or an empty name all return
            // String.Empty, which the caller compares against.
            if (station.StnPointID != null && station.StnPointID != 0) {
                DbPointNameControl stPointName = DbPointNameControl.SearchDB(instance.DBConnection,
                                                                             (int) station.StnPointID);
                if (stPointName != null) {
                    if (!String.IsNullOrEmpty(stPointName.PointName)) {
                        return stPointName.PointName;
                    }
                }
            }

            return String.Empty;
        }

        //==================================================================================
        #region Station テーブル更新

        /// <summary>
        /// 機械点名の更新
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="id">stationの ID</param>
        /// <param name="pointName">機械点名</param>
        /// <returns>true:更新, false:更新対象レコードなし</returns>
        public static bool UpdateToDB_Station(DataCenter instance, int id, string pointName) {
            bool result = false;

            DbStation station = DbStation.SearchDB(instance.DBConnection, id);
            if (station != null) {
                // 機械点名が登録済みか否かで場合分けして処理
                if (station.StnPointID != null) {
                    result = UpdateToDB_StnPointName(instance, station, pointName);
                }
                else {
                    result = UpdateToDB_StnPointNameEx(instance, station, pointName);
                }

                return result;
            }

            return false;
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// Stationの更新
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="st">変更先のStation</param>
        /// <returns>true:更新, false:更新対象レコードなし</returns>
        public static bool UpdateToDB_StationInstrument(DataCenter instance, Station st) {
            bool result = false;

            DbStation dbStation = DbStation.SearchDB(instance.DBConnection, st.StationID);
            if (dbStation != null) {
                // When the true height differs from the stored Hi, the height, offsets and
                // measurement type are written and true is returned. Returns false both for a
                // missing row and for no change. Unlike UpdataToDB_InstrumentHeight, it does not
                // shift coordinate Z values.
                if (dbStation.Hi != st.InstrumnetHeightData.HeightTrue) {
                    dbStation.Hi = st.InstrumnetHeightData.Height;
                    dbStation.HiOffsetHorizontal = st.InstrumnetHeightData.OffsetHorizontal;
                    dbStation.HiOffsetVertical = st.InstrumnetHeightData.OffsetVertical;
                    dbStation.HeightMeasurementType = st.InstrumnetHeightData.HeightMeasurementType;
                    dbStation.UpdateToDB(instance.DBConnection);
                    result = true;
                }
                return result;
            }

            return false;
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 座標ネットでの機械点名の更新
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="station">更新するStationクラスインスタンス</param>
        /// <param name="pointName">置き換え対象の機械点名</param>
        /// <returns>true:更新, false:更新対象レコードなし</returns>
        private static bool UpdateToDB_StnPointName(DataCenter instance, DbStation station, string pointName) {
            // If the existing record already has a name that differs, it is renamed in place. If
            // its name is empty and the new name differs, a new point-name record is added and the
            // station is repointed to it. The same name returns false.
            DbPointNameControl point = DbPointNameControl.SearchDB(instance.DBConnection, (int) station.StnPointID);

            // 上書き

            if (!String.IsNullOrEmpty(point.PointName)) {
                if (point.PointName != pointName) {
                    point.PointName = pointName;
                    point.UpdateToDB(instance.DBConnection);
                    return true;
                }
            }
            else {
                if (point.PointName != pointName) {
                    AddToDB_PointNameCtrl(instance, station, pointName);
                    return true;
                }
            }

            return false;
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 独立座標系の場合の機械点名の更新
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="station">更新するStationクラスインスタンス</param>
        /// <param name="pointName">置き換え対象の機械点名</param>
        /// <returns>true:更新, false:更新対象レコードなし</returns>
        private static bool UpdateToDB_StnPointNameEx(DataCenter instance, DbStation station, string pointName) {
            
            // 名称が入力されていれば、新規追加
            if (!String.IsNullOrEmpty((pointName))) {
                // Reached only when the station has no point-name record: any non-empty name
                // creates one and links it.
                AddToDB_PointNameCtrl(instance, station, pointName);
                return true;
            }

            // 名称が無く、ローカル座標系ステーションだった場合、Stationの機械点名を消す
            if (station.LocalCoordSys) {
                // For an empty name on a local-coordinate station, StnPointID is written as null
                // and true is returned. For other stations nothing is saved and false is returned.
                station.StnPointID = null;
                station.UpdateToDB(instance.DBConnection);
                return true;
            }

            // 変更なし
            return false;
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 機械点名を追加して、Stationの StnPointID を補正する。
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="station">更新するStationクラスインスタンス</param>
        /// <param name="pointName">置き換え対象の機械点名</param>
        private static void AddToDB_PointNameCtrl(DataCenter instance, DbStation station, string pointName) {
            // Inserts a new point-name record without looking for an existing one with the same
            // name, then points the station row at its new PointID and saves the row.
            DbPointNameControl pointName2 = new DbPointNameControl();
            pointName2.PointName = pointName;
            pointName2.AddToDB(instance.DBConnection);

            station.StnPointID = pointName2.PointID;
            station.UpdateToDB(instance.DBConnection);
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// InstrumnetHeightDataの更新
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="id">stationの ID</param>
        /// <param name="instrumnetHeightData">更新する InstrumentHeightDataクラス：</param>
        /// <returns>true:更新, false:更新対象レコードなし</returns>
        public static bool UpdataToDB_InstrumentHeight(DataCenter instance, int id,
                                                       InstrumnetHeightData instrumnetHeightData) {
            // Looks up the row by ID and forwards it to the overload that also shifts coordinate Z
            // values.
            DbStation station = DbStation.SearchDB(instance.DBConnection, id);

            return UpdataToDB_InstrumentHeight(instance, station, instrumnetHeightData);
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// InstrumnetHeightDataの更新
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="station">更新するStationクラスインスタンス</param>
        /// <param name="instrumnetHeightData">更新する InstrumentHeightDataクラス：</param>
        /// <returns>true:更新, false:更新対象レコードなし</returns>
        private static bool UpdataToDB_InstrumentHeight(DataCenter instance, DbStation station,
                                                        InstrumnetHeightData instrumnetHeightData) {
            // heightData, rebuilt from the stored row, is the old height, and the difference is
            // the Z shift. Example: a new true height of 1.650 against an old 1.500 gives dKei
            // 0.150. Only Height and HeightMeasurementType are written, not the offsets. True is
            // returned unless an exception is thrown.
            InstrumnetHeightData heightData = new InstrumnetHeightData(station);

            Distance dKei = instrumnetHeightData.HeightTrue - heightData.HeightTrue;

            station.Hi = instrumnetHeightData.Height;
            station.HeightMeasurementType = instrumnetHeightData.HeightMeasurementType;

            station.UpdateToDB(instance.DBConnection);
            UpdateCoordinateZ(instance, station.StationID, dKei);

            return true;
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 座標の Z値を更新
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="stationID">stationの ID</param>
        /// <param name="dZ">更新する機械高</param>
        private static void UpdateCoordinateZ(DataCenter instance, int stationID, Distance dZ) {
            // A zero station ID or an empty shift is rejected with ErrorInput before the database
            // is touched. The SS global list is reloaded only when at least one coordinate
            // changed. Errors other than DCException become ErrorUpdateToDB.
            if (stationID == 0) { throw new DCException(DCException.IDType.ErrorInput); }
            if (!dZ.HasValue) { throw new DCException(DCException.IDType.ErrorInput); }

            try {
                if (UpdateToDB_Coordinate(instance, stationID, dZ)) {
                    SetGlobalListSS(instance);
                }
            }
            catch (DCException ex) {
                throw ex;
            }
            catch {
                throw new DCException(DCException.IDType.ErrorUpdateToDB);
            }
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// n値とe値はきまっているが、z値は変化する可能性があるのでその部分のみを更新
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="stationID">ステーションの ID</param>
        /// <param name="dZ">更新する機械高</param>
        /// <returns>
        /// true:更新（観測値あたりの座標があった）
        /// false:更新失敗（観測値は上手く取れていない）
        /// </returns>
        private static bool UpdateToDB_Coordinate(DataCenter instance, int stationID, Distance dZ) {
            // Walks every TS observation of the station that has a coordinate. Returns false when
            // there are none, or when none of their coordinates are found.
            List<DbTSRawData> rawList = DbTSRawData.SearchDbByStationID(instance.DBConnection, stationID);
            if (rawList == null) { return false; }

            bool ret = false;

            foreach (DbTSRawData raw in rawList) {
                if (raw.CoordID != null) {
                    DbCoordinate coord = DbCoordinate.SearchDB(instance.DBConnection, (int) raw.CoordID);
                    if( coord != null ) {
                        // 座標を取り直すのが、 絶対にいい方法だとは限らない。
                        // ０∞方向を読んだ時には、３次元の座標は取れなくなる。

                        Coordinate c;

                        // With a stored Z, the shift is added directly: 12.300 + 0.050 gives
                        // 12.350, with N and E unchanged. Without a Z, the coordinate is
                        // recomputed from the observation using the station row as now stored.
                        // Both callers save that row before this runs.
                        if( coord.CoordValue.Z.HasValue ) {
                            Distance z = coord.CoordValue.Z + dZ;
                            c = new Coordinate((double) coord.CoordValue.N, (double) coord.CoordValue.E, (double) z);
                        } else {
                            // SearchDB is called again for each coordinate that lacks a Z.
                            Station st = SearchDB( instance, stationID );
                            c = st.GetTargetCoordinate( RawDataControl.ConvertToDc( instance, raw ) );
                        }

                        coord.CoordValue = c;
                        coord.UpdateToDB(instance.DBConnection);

                        // ret turns true as soon as one coordinate is rewritten, and that is what
                        // triggers the list reload in UpdateCoordinateZ.
                        ret = true;
                    }
                }
            }

            return ret;
        }

        //--------------------------------------------------------------------------
        internal static void SetGlobalListSS(DataCenter instance) {
            // 今まで持っていたデータは消えないのだが、DBから取得し直す場合はここは
            // "直後の取得操作で" データを更新する。

            instance.CoordinateControlList.ListSS.Clear();
            // Reloads from the database the coordinates of the type code passed here, replacing
            // the list object. A null result becomes an empty list, so code reading ListSS can
            // iterate without a null check.
            instance.CoordinateControlList.ListSS =
                DbCoordinate.SearchDbByType(instance.DBConnection, 96);
            if (instance.CoordinateControlList.ListSS == null) {
                instance.CoordinateControlList.ListSS = new List<DbCoordinate>(); // Ｎｕｌｌ回避
            }
        }

        //--------------------------------------------------------------------------
        internal static void SetGlobalListXSec(DataCenter instance) {
            // 今まで持っていたデータは消えないのだが、DBから取得し直す場合はここは
            // "直後の取得操作で" データを更新する。

            instance.CoordinateControlList.ListXSec.Clear();
            // The same reload pattern, for coordinates recorded by the cross-section measuring
            // function.
            instance.CoordinateControlList.ListXSec =
                DbCoordinate.SearchDbByRecordedFunction(instance.DBConnection,
                                                        ObveDex.Mobile.DBManager.RecordedFunction.
                                                                  XSecCoordMeasure);
            if (instance.CoordinateControlList.ListXSec == null) {
                instance.CoordinateControlList.ListXSec = new List<DbCoordinate>(); // Ｎｕｌｌ回避
            }
        }

        #endregion
        //==================================================================================

        //==================================================================================
        #region 内部関数

        /// <summary>
        /// DBにStation情報を保存
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="station">Stationクラスインスタンス</param>
        /// <param name="localFlag">Stationがローカル座標系で取得されていればTrue</param>
        /// <history>
        /// 記録日	2008/10/2
        /// - UTCの仕様に伴う変更
        /// </history>
        private static void AddToDB_Station(DataCenter instance, Station station, bool localFlag) {

            try {
                // One transaction covers the point-name insert and the station insert. After
                // AddToDB, the generated StationID and the stored UTC setup time are copied back
                // into the Station. The back-sight and reference writes that follow depend on
                // them.
                instance.DBConnection.BeginTransaction();

                DbStation dbStation = new DbStation();
                //StationID point
                dbStation.LocalCoordSys = localFlag;
                dbStation.Ni = station.InstrumentCoordinate.N;
                dbStation.Ei = station.InstrumentCoordinate.E;
                dbStation.Zi = station.InstrumentCoordinate.Z;
                dbStation.Hi = station.InstrumnetHeightData.Height;
                dbStation.HiOffsetHorizontal = station.InstrumnetHeightData.OffsetHorizontal;
                dbStation.HiOffsetVertical = station.InstrumnetHeightData.OffsetVertical;
                dbStation.HeightMeasurementType = station.InstrumnetHeightData.HeightMeasurementType;
                dbStation.BSInputAngle = station.BackSightAngle;
                dbStation.DeltaF1F2 = station.DeltaF1F2;

                // A non-empty instrument name gets a new point-name record; an empty or null name
                // leaves StnPointID unset.
                if (station.InstrumentName != null && station.InstrumentName.Length > 0) {
                    DbPointNameControl pointInfo = new DbPointNameControl();
                    pointInfo.PointName = station.InstrumentName;
                    pointInfo.AddToDB(instance.DBConnection);
                    dbStation.StnPointID = pointInfo.PointID;
                }
                dbStation.SetupWay = station.SetupWay;
                dbStation.EquipmentType = station.EquipmentType;

                // The setup time is taken as the current UTC time, not from the Station passed in.
                dbStation.SetupDate = DateTime.UtcNow;

                // RefInstCoordID 0 means there is no reference coordinate, and CoordID is then
                // left unset.
                if (station.RefInstCoordID != 0) {
                    dbStation.CoordID = station.RefInstCoordID;
                }

                dbStation.Note = station.Note;

                dbStation.AddToDB(instance.DBConnection);

                station.StationID = dbStation.StationID;
                station.SetupDate = (DateTime) dbStation.SetupDate;

                // After the commit, the settings file is written with the new StationID and the
                // control/benchmark flag.
                instance.DBConnection.CommitTransaction();

                // 設定情報のファイル書き込み
                JobReturnPrmIO.WriteStation(dbStation.StationID, station.IsUseControlAndBMPoint);
            }
            catch (DCException ex) {
                instance.DBConnection.RollBackTransaction();
                throw ex;
            }
            catch {
                instance.DBConnection.RollBackTransaction();
                throw new DCException(DCException.IDType.ErrorAddToDB);
            }
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 後視点観測TSRawデータを後視点観測テーブルに格納
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="backSingtRaw">TSRawクラスインスタンス</param>
        /// <param name="station">Stationクラスインスタンス</param>
        /// <param name="refBsCoord">後視点座標</param>
        private static void AddToDB_BSRaw(DataCenter instance, TSRawData backSingtRaw, Station station,
                                          SurveyCoordinate refBsCoord) {

            try {
                // Runs in a transaction separate from AddToDB_Station, so a failure here rolls
                // back only the back-sight row, its point-name record and its link; the station
                // row is already committed. Observation values are copied field by field, with
                // accuracy and target type stored as ints.
                instance.DBConnection.BeginTransaction();

                DbBSRawData bsRaw = new DbBSRawData();
                //BackSight point : pointName = backSingtRaw.pointName
                // HA（後視点水平角）
                bsRaw.HA = backSingtRaw.HorizontalAngle;
                // VA（後視点鉛直角）
                bsRaw.VA = backSingtRaw.VerticalAngle;
                //SD（後視点スロ距）
                bsRaw.SD = backSingtRaw.SlopeDistance;
                // Ht（後視点オフセットなし点高）
                bsRaw.Ht = backSingtRaw.TargetHeight;
                // MsrDate（測定日時）
                bsRaw.MsrDate = backSingtRaw.TimeStamp;
                //後視点補正値
                bsRaw.Pressure = backSingtRaw.Pressure;
                bsRaw.PrismConst = backSingtRaw.PrismConst;
                bsRaw.Temperature = backSingtRaw.Temperature;
                bsRaw.PPM = backSingtRaw.PPM;
                //後視点精度規格
                bsRaw.Accuracy = (int) backSingtRaw.Accuracy;
                //後視点ターゲットタイプ
                bsRaw.TargetType = (int) backSingtRaw.TargetType;
                //StationID point
                bsRaw.StationID = station.StationID;

                // The point ID must be on the row before it is inserted, so the point-name record
                // is resolved first.
                AddToDB_BSPointName(instance, backSingtRaw, station, bsRaw);

                bsRaw.AddToDB(instance.DBConnection);

                // 引数で結合情報が渡されていたら結合情報を追加
                if (refBsCoord != null) {
                    // The link to the known back-sight coordinate goes through BSRawID, so it is
                    // built after bsRaw.AddToDB and reads the ID from the stored row.
                    DbStationRefPnt dbStRefPnt = new DbStationRefPnt();
                    dbStRefPnt.StationID = station.StationID;
                    dbStRefPnt.BSRawID = bsRaw.BSRawID;
                    dbStRefPnt.CoordID = refBsCoord.CoordID;
                    dbStRefPnt.TSRawID = null;

                    // ステーション計算方法がわかったのでこの時点で設定する
                    // 参照点数がわかっているならこの時点で設定してもいいが、
                    // BasicMsr使われていたら２点の情報は観測データにゆだねることにする。
                    if (station.InstrumentCoordinate.Z.HasValue) {
                        // Here only the instrument Z decides between 3D and 2D, unlike
                        // AddToDBStationRefPnt, which also needs the coordinate's Z.
                        dbStRefPnt.RefType = ObveDex.Mobile.DBManager.RefType.Ref_3D;
                    }
                    else {
                        dbStRefPnt.RefType = ObveDex.Mobile.DBManager.RefType.Ref_2D;
                    }

                    dbStRefPnt.AddToDB(instance.DBConnection);
                }

                instance.DBConnection.CommitTransaction();
            }
            catch (DCException ex) {
                instance.DBConnection.RollBackTransaction();
                throw ex;
            }
            catch {
                instance.DBConnection.RollBackTransaction();
                throw new DCException(DCException.IDType.ErrorAddToDB);
            }
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// 必要に応じて BSRaw のPointName書込みを行う。
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="backSingtRaw">TSRawクラスインスタンス</param>
        /// <param name="station">Stationクラスインスタンス</param>
        /// <param name="bsRaw">後視点観測DBインスタンス</param>
        private static void AddToDB_BSPointName(DataCenter instance, TSRawData backSingtRaw, Station station,
                                                DbBSRawData bsRaw) {

            string bsName;
            // The observation's own name takes precedence; the station's back-sight name is the
            // fallback.
            if (!String.IsNullOrEmpty(backSingtRaw.PointName)) {
                bsName = backSingtRaw.PointName;
            }
            else {
                bsName = station.BackSightName;
            }

            DbPointNameControl bsPointInfo = null;
            // A lookup by name is attempted only when bsName is null or empty. For any other name
            // this branch is skipped and a new point-name record is inserted below, so repeated
            // names produce separate records.
            if (String.IsNullOrEmpty(bsName)) {
                List<DbPointNameControl> bsPointList = null;
                bsPointList = DbPointNameControl.SearchDbByName(instance.DBConnection, bsName);

                if (bsPointList != null && bsPointList.Count > 0)
                {
                    bsPointInfo = bsPointList[0];
                }
            }

            if( bsPointInfo == null )
            {
                bsPointInfo = new DbPointNameControl();
                bsPointInfo.PointName = bsName;
                bsPointInfo.AddToDB(instance.DBConnection);
            }
            // bsRaw receives a PointID on every path through this method.
            bsRaw.PointID = bsPointInfo.PointID;
        }

        /// <summary>
        /// DBに後視点観測データを保存
        /// </summary>
        /// <param name="instance">データセンター</param>
        /// <param name="backSingtRaw">TSRawクラスインスタンス</param>
        /// <param name="station">Stationクラスインスタンス</param>
        public static void AddToDB_BSRaw(DataCenter instance, TSRawData backSingtRaw, Station station) {

            // The same back-sight write as the private overload, with the same transaction and
            // error handling, for callers that need no coordinate link: no DbStationRefPnt row is
            // written.
            try {
                instance.DBConnection.BeginTransaction();

                DbBSRawData bsRaw = new DbBSRawData();
                //BackSight point : pointName = backSingtRaw.pointName
                // HA（後視点水平角）
                bsRaw.HA = backSingtRaw.HorizontalAngle;
                // VA（後視点鉛直角）
                bsRaw.VA = backSingtRaw.VerticalAngle;
                //SD（後視点スロ距）
                bsRaw.SD = backSingtRaw.SlopeDistance;
                // Ht（後視点オフセットなし点高）
                bsRaw.Ht = backSingtRaw.TargetHeight;
                // MsrDate（測定日時）
                bsRaw.MsrDate = backSingtRaw.TimeStamp;
                //後視点補正値
                bsRaw.Pressure = backSingtRaw.Pressure;
                bsRaw.PrismConst = backSingtRaw.PrismConst;
                bsRaw.Temperature = backSingtRaw.Temperature;
                bsRaw.PPM = backSingtRaw.PPM;
                //後視点精度規格
                bsRaw.Accuracy = (int) backSingtRaw.Accuracy;
                //後視点ターゲットタイプ
                bsRaw.TargetType = (int) backSingtRaw.TargetType;
                //StationID point
                bsRaw.StationID = station.StationID;

                AddToDB_BSPointName(instance, backSingtRaw, station, bsRaw);

                bsRaw.AddToDB(instance.DBConnection);

                instance.DBConnection.CommitTransaction();
            }
            catch (DCException ex) {
                instance.DBConnection.RollBackTransaction();
                throw ex;
            }
            catch {
                instance.DBConnection.RollBackTransaction();
                throw new DCException(DCException.IDType.ErrorAddToDB);
            }
        }

        #endregion
        //==================================================================================
    }
}
