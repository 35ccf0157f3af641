/*
 * Converts between G coordinate blocks of the APA format and coordinate records in the database,
 * handing the terminating Z block to APACoordEndState. Import matches each line against a G
 * pattern, optionally verifies and strips a trailing checksum, builds a DbCoordinate and stores
 * it, staying in this state until a Z line arrives. Export gathers coordinates by merging control
 * points, measured points and undefined points chosen through the export filter, drops Reference
 * points and sorts by coordinate ID. Each coordinate becomes a G line, with the name or code
 * shortened when the packet check reports excess. Installed app packages decide how TS and GNSS
 * measurements are split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// APA Coordinate ステートクラス
    /// </summary>
    internal class APACoordState : State
    {
        /// <summary>
        /// 点種別
        /// </summary>
        private enum PointType
        {
            /// <summary>
            /// 観測点
            /// </summary>
            Measure,
            /// <summary>
            /// 未定義
            /// </summary>
            Undefined
        }

        /// <summary>
        /// Pairs a station ID with the coordinate IDs found in its TS raw data; CoordIDs may be
        /// null when the station has none.
        /// </summary>
        private class StationItem
        {
            private StationItem()
            {

            }
            public StationItem(int stationID, List<int> coordIDs)
            {
                StationID = stationID;
                CoordIDs = coordIDs;
            }

            public int StationID { get; private set; }
            public List<int> CoordIDs { get; private set; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public APACoordState()
        {
            Type = StateType.APA_COORD;
        }

        /// <summary>
        /// インポート実行<br>
        /// データフォーマットからGブロック座標値の抽出を行う
        /// </summary>
        /// <param name="context">処理委譲先</param>
        /// <param name="param">入力パラメータ</param>
        /// <param name="strLine">データフォーマット文字列</param>
        /// <returns>ステート</returns>
        public override async System.Threading.Tasks.Task<State> ImportExecute(Context context, DataExchangeParam param, string strLine)
        {
            //入力パラメータのチェック
            if (context != null && param != null && !string.IsNullOrEmpty(strLine))
            {
                DbCoordinate dbCoordinate;
                string lineTemp = strLine;
                var regexG = new Regex(RESTR_APA_GBLOCK);
                var matchZ = regexG.Match(strLine);
                if (matchZ.Success)
                {
                    // Checksum stripping happens only when FilePath is exactly the empty string
                    // and the line matched the checksum-carrying G pattern; otherwise the line is
                    // parsed as received.
                    if (param.FilePath == string.Empty)
                    {
                        // GブロックからCR・LF・チェックサムを削除
                        RemoveCRLF(ref lineTemp);
                    }
                }


                // Both alternatives need G, a point name and three coordinates, and the code field
                // may be empty. "G,P1,100.0,200.0,10.0,ABC," yields pt P1, x 100.0 (north), y
                // 200.0 (east), z 10.0 and code ABC.
                var regex = new Regex(@"(^(?:\s*(?<block>G)\s*,(?<pt>[^,]*),(?<x>[^,]*),(?<y>[^,]*),(?<z>[^,]*),(?<code>[^,]*),?))|(^(?:\s*(?<block>G)\s*,(?<pt>[^,]*),(?<x>[^,]*),(?<y>[^,]*),(?<z>[^,]*),))");
                var match = regex.Match(lineTemp);
                if (match.Success)
                {
                    //Gブロック文字列の抽出
                    dbCoordinate = CreateDbCoordinate(match, param.Settings.DspCode);
                    //DB登録
                    await CoordinateAddToDB(param.DataCenter, context, dbCoordinate, param);

                    // Returning this keeps the import in the G state for the next line.
                    return this;
                }
                else
                {
                    var regexZ = new Regex(RESTR_APA_BLOCK_Z);
                    matchZ = regexZ.Match(strLine);
                    if (matchZ.Success)
                    {
                        // The end state verifies the Z checksum and returns null, which ends the
                        // import loop.
                        return await (new APACoordEndState()).ImportExecute(context, param, strLine);
                    }
                    else
                    {
                        // Any line that is neither a G nor a Z block is a format error.
                        throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
                    }
                }
            }

            // A null context or parameter, or an empty line, ends the chain without an error.
            return null;
        }

        /// <summary>
        /// ブロック文字列の末尾からチェックサム・CR・LFを削除し、チェックサムを照合する
        /// </summary>
        /// <param name="inputStr">ブロック文字列</param>
        /// <returns>成功</returns>
        private static bool RemoveCRLF(ref string inputStr)
        {
            // The first of the last four characters is taken as the checksum. All four are
            // removed, and CalcCkS over the remaining text must reproduce it, otherwise
            // APA_ERR_CKSILLEGAL is thrown. A line shorter than four characters makes Substring
            // throw ArgumentOutOfRangeException.
            string cks = inputStr.Substring(inputStr.Length - 4, 1);
            inputStr = inputStr.Remove(inputStr.Length - 4, 4);
            if (CalcCkS(inputStr) != cks)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.APA_ERR_CKSILLEGAL);
            }
            return true;
        }

        /// <summary>
        /// 要求データエクスポート実行<br>
        /// </summary>
        /// <param name="context">処理委譲先</param>
        /// <param name="param">入力パラメータ</param>
        /// <param name="stringList">データフォーマット文字列リスト</param>
        /// <returns>ステート(制御状態)</returns>
        public override State ExportExecute(Context context, DataExchangeParam param, out List<string> stringList)
        {
            // 発列の取得
            stringList = new List<string>();

            // 座標値リストの取得
            List<DbCoordinate> coordinateList = GetCoordinateList(param.DataCenter, param.ExportFilter);

            // Gブロック文字列のリスト化
            GetGBlockStringList(coordinateList, param.Settings.DspCode, ref stringList);

            // 座標値なしエラーの判定
            if (Util.Find(coordinateList, 0) == null)
            {
                // An export that finds no coordinates stops here with ERR_NODATA instead of
                // producing a lone Z footer.
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
            }

            // The end state is returned so that the caller's loop next emits the Z footer.
            return new APACoordEndState();
        }

        /// <summary>
        /// 座標値リストをAPAブロック文字列リストに変換する
        /// </summary>
        /// <param name="coordinateList">座標値リスト</param>
        /// <param name="dspCode">フィーチャーコード名を表示する</param>
        /// <param name="stringList">APAブロック文字列リスト</param>
        /// <returns>成功</returns>
        private static bool GetGBlockStringList(List<DbCoordinate> coordinateList, bool dspCode, ref List<string> stringList)
        {
            // Returns false and adds nothing when either list is null; null entries are skipped.
            if (coordinateList != null && stringList != null)
            {
                for (int i = 0; i < coordinateList.Count; i++)
                {
                    DbCoordinate coordinate = Util.Find(coordinateList, i);
                    if (coordinate != null)
                    {
                        // 座標値をAPAブロック文字列に変換する
                        string gBlock = string.Empty;
                        gBlock = GetGBlockString(coordinate, dspCode);
                        {
                            // When CheckPacketSize reports excess characters, the name or code is
                            // shortened on the coordinate object itself. The block is then rebuilt
                            // once from the shortened values and is not measured again.
                            if (CheckPacketSizeToName(gBlock, dspCode, ref coordinate))
                            {
                                gBlock = GetGBlockString(coordinate, dspCode);
                            }
                        }
                        // 終端子付加(CR/LF);
                        gBlock = AddEnd(gBlock);
                        // Every emitted line carries the terminator from AddEnd.
                        stringList.Add(gBlock);
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 座標値からAPAブロック文字列(CR/LF無し)に変換する
        /// </summary>
        /// <param name="coordinate">座標値</param>
        /// <param name="dspCode">フィーチャーコード名を表示する</param>
        /// <returns>APAブロック文字列</returns>
        private static string GetGBlockString(DbCoordinate coordinate, bool dspCode)
        {
            if (coordinate != null)
            {
                //各要素の取得
                string ptid = coordinate.PointCtrl.PointName;
                Distance x = coordinate.CoordValue.N;
                Distance y = coordinate.CoordValue.E;
                Distance z = coordinate.CoordValue.Z;
                string code = coordinate.PointCtrl.FCode;

                // Field order is name, north, east, height and, when dspCode is set, the feature
                // code, each followed by a comma. A null coordinate gives an empty string.
                if (dspCode)
                {
                    return string.Format(
                        "G,{0},{1},{2},{3},{4},",
                        ptid, ToStringCoordOutput(x), ToStringCoordOutput(y), ToStringCoordOutput(z), code);
                }
                else
                {
                    return string.Format(
                        "G,{0},{1},{2},{3},",
                        ptid, ToStringCoordOutput(x), ToStringCoordOutput(y), ToStringCoordOutput(z));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Trims the excess reported by CheckPacketSize from the end of the longer of name and code
        /// when codes are output, or from the name alone otherwise; on equal lengths the code is
        /// trimmed. With excess 3, name STATION01 and code AB, the name becomes STATIO. Changes go
        /// into the DbCoordinate held by the list, and true tells the caller to rebuild.
        /// String.Remove throws when the excess exceeds the chosen field's length.
        /// </summary>
        private static bool CheckPacketSizeToName(string gBlock, bool dspCode, ref DbCoordinate coordinate)
        {
            if (coordinate != null)
            {
                int nProtSize = CheckPacketSize(gBlock);
                if (nProtSize > 0)
                {
                    string p1 = coordinate.PointCtrl.PointName;
                    string p4 = coordinate.PointCtrl.FCode;

                    if (dspCode)
                    {
                        if (p1.Length > p4.Length)
                        {
                            coordinate.PointCtrl.PointName = p1.Remove(p1.Length - nProtSize, nProtSize);
                        }
                        else
                        {
                            coordinate.PointCtrl.FCode = p4.Remove(p4.Length - nProtSize, nProtSize);
                        }
                    }
                    else
                    {
                        coordinate.PointCtrl.PointName = p1.Remove(p1.Length - nProtSize, nProtSize);
                    }

                    return true;
                }
            }
            return false;
        }

        #region インポート

        /// <summary>
        /// 受信データフォーマットから座標ポイントデータを抽出する
        /// </summary>
        /// <param name="match">Gブロックの照合結果</param>
        /// <param name="dspCode">フィーチャーコード名を取り込む</param>
        /// <returns>座標ポイントデータ</returns>
        private static DbCoordinate CreateDbCoordinate(Match match, bool dspCode)
        {
            // Each captured group is trimmed, and a group that took no part in the match gives an
            // empty string. The code is kept only when dspCode is set.
            if (match != null)
            {
                string sPoint = match.Groups["pt"].Value;
                string sNCoord = match.Groups["x"].Value;
                string sECoord = match.Groups["y"].Value;
                string sHCoord = match.Groups["z"].Value;
                string sCode = match.Groups["code"].Value;

                string pointid = sPoint.Trim();
                string x = sNCoord.Trim();
                string y = sECoord.Trim();
                string h = sHCoord.Trim();
                string code = sCode.Trim();
                code = dspCode ? code : string.Empty;

                return CreateDbCoordinate(pointid, x, y, h, code, string.Empty);
            }
            return null;
        }

        #endregion

        #region エクスポート
        /// <summary>
        /// DBにある座標値情報クラスのリストを取得する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="filter">フィルタ情報</param>
        /// <returns>座標値情報クラスリスト</returns>
        internal static List<DbCoordinate> GetCoordinateList(App.DataCenter dataCenter, DataExchangeParam.Export_Filter filter)
        {
            // A null data center or connection yields null, which GetGBlockStringList treats as
            // nothing to write.
            if (dataCenter != null && dataCenter.DBConnection != null)
            {
                DBConnection dbConnection = dataCenter.DBConnection;

                List<DbCoordinate> definedcoordList = null;
                // GetPointTypeT and IsUse read filter.Attribs directly, so filter must not be null
                // here.
                var pointTypes = GetPointTypeT(filter);

                // A zero mask skips the query, because type 0 is the value searched below for
                // undefined points.
                if (pointTypes != 0)
                {
                    definedcoordList = DbCoordinate.SearchDbByType(dbConnection, pointTypes);
                    FilterControlPoints(filter, ref definedcoordList);
                }

                List<DbCoordinate> measurecoordList = null;
                // Measured points are appended after the control points.
                if (IsUse(filter, PointType.Measure))
                {
                    measurecoordList = GetMeasurePointList(dbConnection, filter);
                }

                if (measurecoordList != null)
                {
                    if (definedcoordList == null)
                    {
                        definedcoordList = new List<DbCoordinate>();
                    }

                    definedcoordList.AddRange(measurecoordList);
                }

                List<DbCoordinate> undefinedcoordList = null;
                if (IsUse(filter, PointType.Undefined))
                {
                    undefinedcoordList = DbCoordinate.SearchDbByType(dbConnection, 0);
                }

                // Removes every defined entry with the same point name and a coordinate equal
                // under RoundCalc.Equals to an undefined point, so such a point appears once, as
                // its undefined copy.
                if (definedcoordList != null && undefinedcoordList != null)
                {
                    foreach (var undefinedcoord in undefinedcoordList)
                    {
                        definedcoordList.RemoveAll(coordinate => undefinedcoord.PointCtrl.PointName
                            == coordinate.PointCtrl.PointName &&
                            RoundCalc.Equals(undefinedcoord.CoordValue, coordinate.CoordValue));
                    }
                }

                // Before sorting, defined points come first and undefined points after them.
                // Entries with the Reference flag are dropped whatever their other flags, then the
                // list is ordered by ComparisonByCoordID.
                List<DbCoordinate> coordinateList = new List<DbCoordinate>();
                if (definedcoordList != null)
                {
                    coordinateList.AddRange(definedcoordList);
                }

                if (undefinedcoordList != null)
                {
                    coordinateList.AddRange(undefinedcoordList);
                }
                coordinateList.RemoveAll(coordinate => (coordinate.PointType & (int)DbCoordinate.Kind.Reference) != 0);
                //coordIDでソートする
                coordinateList.Sort((a, b) => ComparisonByCoordID(a, b));

                return coordinateList;
            }
            return null;
        }
        /// <summary>
        /// Fetches points of measure type value 96, narrows them by data source, then intersects
        /// the date selection with the station or GNSS selection. With both TS and GNSS packages,
        /// IsSS takes the station-filtered TS points and IsSS_GNSS adds every GNSS-sourced point.
        /// With only TS, only the station filter applies; otherwise all measure points are kept. A
        /// null filter returns the search result unchanged.
        /// </summary>
        private static List<DbCoordinate> GetMeasurePointList(DBConnection dbConnection, DataExchangeParam.Export_Filter filter)
        {
            if (dbConnection != null)
            {
                int measurePointType = 96;
                var measurecoordList = DbCoordinate.SearchDbByType(dbConnection, measurePointType);
                FilterMeasurePoints(filter, ref measurecoordList);

                if (filter != null)
                {
                    var listByDateTime = GetMeasurePointList(measurecoordList, filter.DateTimes);
                    var stationItemList = GetStationItemList(dbConnection, filter.StationIDs);
                    List<DbCoordinate> measureData = null;
                    if (AppPackageTool.CheckPackage(AppPackage.TSBasic) &&
                        AppPackageTool.CheckPackage(AppPackage.GNSSBasic))
                    {
                        if (filter.Attribs != null && filter.Attribs.IsSS)
                        {
                            measureData = GetMeasurePointList(measurecoordList, stationItemList);
                        }

                        if (filter.Attribs != null && filter.Attribs.IsSS_GNSS && measurecoordList != null)
                        {
                            var measureDataGNSS = measurecoordList.Where(x => x.DataSource == DataSource.Gnss);
                            // Once IsSS_GNSS is set the list exists even when empty. An empty list
                            // makes FindCoordinate return null, so no measured points are
                            // exported, whereas a null list leaves the date selection as it is.
                            if (measureData == null)
                            {
                                measureData = new List<DbCoordinate>();
                            }
                            if (measureDataGNSS.Any())
                            {
                                measureData.AddRange(measureDataGNSS);
                            }
                        }
                    }
                    else if (AppPackageTool.CheckPackage(AppPackage.TSBasic))
                    {
                        measureData = GetMeasurePointList(measurecoordList, stationItemList);
                    }
                    else
                    {
                        measureData = measurecoordList;
                    }

                    return FindCoordinate(listByDateTime, measureData);
                }
                return measurecoordList;
            }
            return null;
        }

        /// <summary>
        /// Unions the points recorded on each listed date, so a date listed twice adds its points
        /// twice. A null date list keeps all points, while an empty one returns null.
        /// </summary>
        private static List<DbCoordinate> GetMeasurePointList(List<DbCoordinate> coordinateList, List<DateTime> dateTimes)
        {
            if (coordinateList != null)
            {
                if (dateTimes != null)
                {
                    List<DbCoordinate> definedcoordList = null;
                    foreach (var item in dateTimes)
                    {
                        var tempList = coordinateList.FindAll(coordinate => FindDateTime(coordinate, item));
                        if (definedcoordList == null)
                        {
                            definedcoordList = new List<DbCoordinate>();
                        }

                        definedcoordList.AddRange(tempList);
                    }
                    return definedcoordList;
                }
                else
                {
                    return coordinateList;
                }
            }
            return null;
        }

        private static bool FindDateTime(DbCoordinate item, DateTime dateTime)
        {
            if (item.RecDate != null)
            {
                // Only the calendar date is compared, in local time.
                return item.RecDate.Value.ToLocalTime().Date == dateTime.ToLocalTime().Date;
            }
            return false;
        }

        /// <summary>
        /// Unions the points whose coordinate ID belongs to each listed station, keeping duplicates
        /// across stations. With no station list only DataSource.Measure points remain, and an
        /// empty station list returns null.
        /// </summary>
        private static List<DbCoordinate> GetMeasurePointList(List<DbCoordinate> coordinateList, List<StationItem> stationItemList)
        {
            if (coordinateList != null)
            {
                if (stationItemList != null)
                {
                    List<DbCoordinate> definedcoordList = null;
                    foreach (var item in stationItemList)
                    {
                        var tempList = coordinateList.FindAll(coordinate => FindCoordID(coordinate, item));
                        if (definedcoordList == null)
                        {
                            definedcoordList = new List<DbCoordinate>();
                        }

                        definedcoordList.AddRange(tempList);
                    }
                    return definedcoordList;
                }
                else
                {
                    return coordinateList.Where(x => x.DataSource == DataSource.Measure).ToList();
                }
            }
            return null;
        }

        private static bool FindCoordID(DbCoordinate item, StationItem stationItem)
        {
            if (stationItem.CoordIDs == null)
            {
                return false;
            }

            // List<int>.Find returns 0 when no element matches, so a non-zero result means the
            // coordinate's ID is among the station's IDs.
            return stationItem.CoordIDs.Find(input => input == item.CoordID) != 0;
        }

        /// <summary>
        /// Builds one StationItem per station ID, in order, even for a station without coordinate
        /// IDs. Null or empty input returns null.
        /// </summary>
        private static List<StationItem> GetStationItemList(DBConnection dbConnection, List<int> stationIDs)
        {
            List<StationItem> stationItemList = null;
            if (stationIDs != null)
            {
                foreach (var stationID in stationIDs)
                {
                    var list = GetCoordIDList(dbConnection, stationID);
                    if (stationItemList == null)
                    {
                        stationItemList = new List<StationItem>();
                    }

                    var stationItem = new StationItem(stationID, list);
                    stationItemList.Add(stationItem);
                }
            }

            return stationItemList;
        }

        /// <summary>
        /// Collects the non-null coordinate IDs from the station's TS raw data, returning null
        /// rather than an empty list when there are none.
        /// </summary>
        private static List<int> GetCoordIDList(DBConnection dbConnection, int stationID)
        {
            List<int> stationItemList = null;
            var tsrawdataList = DbTSRawData.SearchDbByStationID(dbConnection, stationID);
            if (tsrawdataList != null)
            {
                foreach (var tsrawdata in tsrawdataList)
                {
                    if (tsrawdata.CoordID != null)
                    {
                        if (stationItemList == null)
                        {
                            stationItemList = new List<int>();
                        }

                        stationItemList.Add((int)tsrawdata.CoordID);
                    }
                }
            }

            return stationItemList;
        }

        /// <summary>
        /// With no station selection the date list is returned unchanged. Otherwise, in date-list
        /// order, the result holds the station-side entry whose CoordID matches each date entry. It
        /// is null when nothing matches or the date list is null.
        /// </summary>
        private static List<DbCoordinate> FindCoordinate(List<DbCoordinate> listDateTime, List<DbCoordinate> listStation)
        {
            if (listStation == null)
            {
                return listDateTime;
            }

            List<DbCoordinate> interSectionList = null;
            if (listDateTime != null & listStation != null)
            {
                foreach (var item in listDateTime)
                {
                    var interSection = listStation.Find(input => input.CoordID == item.CoordID);
                    if (interSection != null)
                    {
                        if (interSectionList == null)
                        {
                            interSectionList = new List<DbCoordinate>();
                        }

                        interSectionList.Add(interSection);
                    }
                }
            }

            return interSectionList;
        }

        /// <summary>
        /// Builds the DbCoordinate.Kind bitmask for control-point queries. With no attributes every
        /// kind listed here is included; otherwise each flag adds its kinds. IsCP and IsCP_GNSS
        /// both add Coordinate, and FilterControlPoints tells them apart afterwards. IsBM with IsEM
        /// gives Base|Mobile|MDTMSensor|MDTTSensor.
        /// </summary>
        private static int GetPointTypeT(DataExchangeParam.Export_Filter filter)
        {
            int pointTypes = 0;
            if (filter.Attribs == null)
            {
                pointTypes = (int)DbCoordinate.Kind.Coordinate |
                             (int)DbCoordinate.Kind.Base |
                             (int)DbCoordinate.Kind.Mobile |
                             (int)DbCoordinate.Kind.MDTMSensor |
                             (int)DbCoordinate.Kind.MDTTSensor |
                             (int)DbCoordinate.Kind.CCCode;
            }
            else
            {
                if (filter.Attribs.IsBM)
                {
                    pointTypes |= (int)DbCoordinate.Kind.Base;
                }
                if (filter.Attribs.IsCC)
                {
                    pointTypes |= (int)DbCoordinate.Kind.CCCode;
                }
                if (filter.Attribs.IsCP)
                {
                    pointTypes |= (int)DbCoordinate.Kind.Coordinate;
                }
                if (filter.Attribs.IsCP_GNSS)
                {
                    pointTypes |= (int)DbCoordinate.Kind.Coordinate;
                }
                if (filter.Attribs.IsEM)
                {
                    pointTypes |= (int)DbCoordinate.Kind.Mobile |
                                  (int)DbCoordinate.Kind.MDTMSensor |
                                  (int)DbCoordinate.Kind.MDTTSensor;
                }
            }
            return pointTypes;
        }

        /// <summary>
        /// With no attributes both measured and undefined points are included. Measured points need
        /// IsSS, or, with both TS and GNSS packages installed, either IsSS or IsSS_GNSS.
        /// </summary>
        private static bool IsUse(DataExchangeParam.Export_Filter filter, PointType type)
        {
            if (filter.Attribs == null)
            {
                return true;
            }
            switch (type)
            {
                case PointType.Measure:
                    if (AppPackageTool.CheckPackage(AppPackage.TSBasic) &&
                        AppPackageTool.CheckPackage(AppPackage.GNSSBasic))
                    {
                        return filter.Attribs.IsSS || filter.Attribs.IsSS_GNSS;
                    }
                    return filter.Attribs.IsSS;
                case PointType.Undefined:
                    return filter.Attribs.IsUDF;
                default:
                    break;
            }
            return false;
        }

        /// <summary>
        /// With the GNSS ledger package installed, choosing only one of CP and CP_GNSS drops the
        /// coordinate points of the other kind. Choosing both or neither leaves the list as it is.
        /// </summary>
        private static void FilterControlPoints(DataExchangeParam.Export_Filter filter, ref List<DbCoordinate> definedcoordList)
        {
            if (definedcoordList != null)
            {
                List<DbCoordinate> newList = new List<DbCoordinate>();
                newList.AddRange(definedcoordList);

                if (filter != null)
                {
                    if (filter.Attribs != null)
                    {
                        if (AppPackageTool.CheckPackage(AppPackage.GNSS_Ledger))
                        {
                            if (filter.Attribs.IsCP && !filter.Attribs.IsCP_GNSS)
                            {
                                // Only entries whose PointType equals exactly Coordinate +
                                // CoordFromGnss are dropped; other types stay.
                                definedcoordList = newList.FindAll(input => input.PointType != (int)DbCoordinate.Kind.Coordinate + (int)DbCoordinate.Kind.CoordFromGnss);
                            }
                            else if (!filter.Attribs.IsCP && filter.Attribs.IsCP_GNSS)
                            {
                                // Likewise only entries whose PointType is exactly Coordinate are
                                // dropped here.
                                definedcoordList = newList.FindAll(input => input.PointType != (int)DbCoordinate.Kind.Coordinate);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Acts only when both TS and GNSS packages are installed and exactly one of IsSS and
        /// IsSS_GNSS is chosen. IsSS keeps DataSource.Measure points and IsSS_GNSS keeps
        /// DataSource.Gnss points; otherwise the list is left unchanged. A filtered list is a new
        /// list, bound back to the caller through ref.
        /// </summary>
        private static void FilterMeasurePoints(DataExchangeParam.Export_Filter filter, ref List<DbCoordinate> definedcoordList)
        {
            if (definedcoordList != null)
            {
                List<DbCoordinate> newList = new List<DbCoordinate>();
                newList.AddRange(definedcoordList);

                if (filter != null)
                {
                    if (filter.Attribs != null)
                    {
                        // This package check has no braces, so it governs the whole if/else-if
                        // that follows.
                        if (AppPackageTool.CheckPackage(AppPackage.TSBasic) && AppPackageTool.CheckPackage(AppPackage.GNSSBasic))

                            if (filter.Attribs.IsSS && !filter.Attribs.IsSS_GNSS)//TS
                            {
                                definedcoordList = newList.FindAll(input => input.DataSource == DataSource.Measure);
                            }
                            else if (!filter.Attribs.IsSS && filter.Attribs.IsSS_GNSS)
                            {
                                definedcoordList = newList.FindAll(input => input.DataSource == DataSource.Gnss);
                            }
                    }
                }
            }
        }
        /// <summary>
        /// データフォーマット文字列から点名を取得する
        /// </summary>
        /// <param name="strLine">データフォーマット文字列</param>
        /// <param name="param">入力パラメータ</param>
        /// <returns>点名</returns>
        public override string GetPointName(string strLine, DataExchangeParam param)
        {
            // Uses the same G pattern as import but on the raw line. It returns the trimmed point
            // name, or an empty string when inputs are missing or the line is not a G block.
            if (!string.IsNullOrEmpty(strLine) && param != null)
            {
                var regex = new Regex(@"(^(?:\s*(?<block>G)\s*,(?<pt>[^,]*),(?<x>[^,]*),(?<y>[^,]*),(?<z>[^,]*),(?<code>[^,]*),?))|(^(?:\s*(?<block>G)\s*,(?<pt>[^,]*),(?<x>[^,]*),(?<y>[^,]*),(?<z>[^,]*),))");
                var match = regex.Match(strLine);
                if (match.Success)
                {
                    string sPoint = match.Groups["pt"].Value;

                    string pointid = sPoint.Trim();

                    return pointid;
                }
            }
            return string.Empty;
        }
        #endregion
    }
}
