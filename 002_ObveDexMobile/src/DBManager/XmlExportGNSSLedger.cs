/*
 * Builds a GNSS field-book XML document with root element JobFile from the job held in a
 * DataCenter and saves it to a file. MakeGNSSXmlFile first calls GetRawData to collect the raw
 * GNSS records, split into VRS and RTK lists sorted by measurement time. It groups records that
 * share a date and receiver settings into sessions and writes one SyoboKibo page per session,
 * holding a SyuboHeader and a KiboHeader. After those pages it can add a coordinate-exchange page,
 * for which CalcDiff must run first, and a coordinate-difference page. The static _sessionCount
 * names the sessions: it is reset at the start of each export and raised after each page, so no
 * two exports should run at the same time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using ObveDex.Mobile.App;
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.Common.TransCoord;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// GNSS野帳XMLエクスポートクラス
    /// </summary>
    public class XmlExportGNSSLedger
    {
        /// <summary>
        /// 杭打ち点の点種別
        /// </summary>
        private const int StakeoutPointType = 64;

        /// <summary>
        /// 較差報告対象の点種別
        /// </summary>
        private const int DiffTargetPointType = 8193;

        /// <summary>
        /// セッションカウント
        /// </summary>
        private static int _sessionCount = 1;

        /// <summary>
        /// 取得データタイプ
        /// </summary>
        private enum Type
        {
            /// <summary>
            /// なし
            /// </summary>
            None,

            /// <summary>
            /// 座標変換
            /// </summary>
            TransCoord,

            /// <summary>
            /// 杭打ち
            /// </summary>
            Stakeout,

            /// <summary>
            /// コントロール
            /// </summary>
            Control
        }

        /// <summary>
        /// 野帳XMLエクスポートを行う
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="isShuboKibo">主杭反映ありの場合true、なしの場合false</param>
        /// <param name="isCoordExchange">座標変換報告ありの場合true、なしの場合false</param>
        /// <param name="isDiff">較差報告ありの場合true、なしの場合false</param>
        /// <param name="isCoordList">既知点リストありの場合true、なしの場合false</param>
        /// <param name="xmlPath">XML出力先</param>
        /// <returns>true エクスポート成功、false エクスポート失敗</returns>
        public async Task<bool> ExportXml(DataCenter dataCenter, string xmlPath, bool isShuboKibo, bool isCoordExchange, bool isDiff, bool isCoordList)
        {
            // Hands all arguments straight to MakeGNSSXmlFile. The result is true only when the
            // XML file was saved.
            return await MakeGNSSXmlFile(dataCenter, xmlPath, isShuboKibo, isCoordExchange, isDiff, isCoordList);
        }

        /// <summary>
        /// XMLを作成する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="xmlPath">出力先</param>
        /// <param name="isShuboKibo">主杭反映出力したい場合true、したくない場合false</param>
        /// <param name="isCoordExchange">座標変換報告を出力したい場合true、したくない場合false</param>
        /// <param name="isDiff">較差報告を出力したい場合はtrue、したくない場合はfalse</param>
        /// <param name="isCoordList">既知点リスト出力したい場合true、したくない場合false</param>
        /// <returns>true ファイル作成成功、false ファイル作成失敗</returns>
        private static async Task<bool> MakeGNSSXmlFile(DataCenter dataCenter, string xmlPath, bool isShuboKibo, bool isCoordExchange, bool isDiff, bool isCoordList)
        {
            // Without a DataCenter or an output path nothing can be read or written, so the method
            // returns false without showing a message.
            if (dataCenter == null || string.IsNullOrEmpty(xmlPath))
            {
                return false;
            }

            // Gathering, building and saving all run inside this try. Save is the last step, so an
            // exception anywhere earlier means this call writes no file. The catch below shows the
            // error and returns false.
            try
            {
                List<ExtendDbGPSRawData> vrsRawList;
                List<ExtendDbGPSRawData> rtkRawList;
                List<DbSoCoordItemInfo> soCoordItemInfoList;
                List<ExtendDbGPSRawData> soRawList;
                // GetRawData returns false when no VRS or RTK record was collected for the chosen
                // reports. The user then sees the no-data message and nothing is built.
                if (!GetRawData(dataCenter, isShuboKibo, isCoordExchange, isDiff,
                    out vrsRawList, out rtkRawList, out soCoordItemInfoList, out soRawList))
                {
                    await MesBox.ShowErrorAsync(App.Properties.Resources.DataExchangeMessage_ExportNoData);
                    return false;
                }

                // _sessionCount is static and so outlives a single call. Resetting it here makes
                // every export start its session names at 1, which becomes the letter A.
                _sessionCount = 1;

                // ヘッダ作成
                XElement xml = new XElement("JobFile");

                // outputDb keeps one representative record for each session that already has a
                // page. A group therefore gets its page only when its first member is reached, and
                // later members that match a representative are skipped.
                List<ExtendDbGPSRawData> outputDb = new List<ExtendDbGPSRawData>();

                if (vrsRawList.Any())
                {
                    // Example: three VRS records are taken on the same day with identical MinSVs,
                    // ElevationMask, AntennaTotalHeight, EnableL5 and ReceiverName, and a fourth
                    // on the same day has a different antenna height. The result is two pages: one
                    // holding the first three records, and one holding the fourth.
                    foreach (var vrs in vrsRawList)
                    {
                        // A record starts a new session when no stored representative matches it
                        // on all six key fields. Dates are compared through ToShortDateString, so
                        // only the calendar day counts and the time of day is ignored.
                        if (!outputDb.Any() ||
                            !outputDb.Any(x =>
                            (x.MsrDate.ToShortDateString() == vrs.MsrDate.ToShortDateString()) &&
                            (x.MinSVs == vrs.MinSVs) &&
                            (x.ElevationMask == vrs.ElevationMask) &&
                            (x.AntennaTotalHeight == vrs.AntennaTotalHeight) &&
                            (x.EnableL5 == vrs.EnableL5) &&
                            (x.ReceiverName == vrs.ReceiverName)))
                        {
                            outputDb.Add(vrs);
                            // The filter uses the same six fields as the test above. The group
                            // therefore contains the new record and every later record with the
                            // same key, in the MsrDate order set by GetRawData.
                            var targetData = vrsRawList
                                .Where(x => (x.MsrDate.ToShortDateString() == vrs.MsrDate.ToShortDateString()) &&
                                (x.MinSVs == vrs.MinSVs) &&
                                (x.ElevationMask == vrs.ElevationMask) &&
                                (x.AntennaTotalHeight == vrs.AntennaTotalHeight) &&
                                (x.EnableL5 == vrs.EnableL5) &&
                                (x.ReceiverName == vrs.ReceiverName)).ToList();

                            // Each session page holds the common page header, then the
                            // SyuboHeader, then the KiboHeader. Both headers read _sessionCount
                            // before it is raised below, so they carry the same session name.
                            XElement page = MakePageHeader(dataCenter, "SyoboKibo");
                            XElement syuboHeader = MakeSyuboHeader(dataCenter, targetData);
                            page.Add(syuboHeader);
                            XElement kiboHeader = MakeKiboHeader(dataCenter, targetData);
                            page.Add(kiboHeader);
                            // The counter is raised only after both headers are built. The next
                            // session, VRS or RTK, therefore gets the next letter or number.
                            ++_sessionCount;
                            xml.Add(page);
                        }
                    }
                }

                // Clearing the list lets the RTK loop group its records from scratch. VRS
                // representatives could never match an RTK record anyway, because GetRawData split
                // the lists by GNSSType.
                outputDb.Clear();

                if (rtkRawList.Any())
                {
                    foreach (var rtk in rtkRawList)
                    {
                        // RTK sessions also compare RTKBaseID. Records from the same day and
                        // receiver settings that were measured against two different base stations
                        // therefore become two separate sessions.
                        if (!outputDb.Any() ||
                            !outputDb.Any(x =>
                            (x.RTKBaseID == rtk.RTKBaseID) &&
                            (x.MsrDate.ToShortDateString() == rtk.MsrDate.ToShortDateString()) &&
                            (x.MinSVs == rtk.MinSVs) &&
                            (x.ElevationMask == rtk.ElevationMask) &&
                            (x.AntennaTotalHeight == rtk.AntennaTotalHeight) &&
                            (x.EnableL5 == rtk.EnableL5) &&
                            (x.ReceiverName == rtk.ReceiverName)))
                        {
                            outputDb.Add(rtk);
                            var targetData = rtkRawList
                                .Where(x => (x.RTKBaseID == rtk.RTKBaseID) &&
                                (x.MsrDate.ToShortDateString() == rtk.MsrDate.ToShortDateString()) &&
                                (x.MinSVs == rtk.MinSVs) &&
                                (x.ElevationMask == rtk.ElevationMask) &&
                                (x.AntennaTotalHeight == rtk.AntennaTotalHeight) &&
                                (x.EnableL5 == rtk.EnableL5) &&
                                (x.ReceiverName == rtk.ReceiverName)).ToList();

                            XElement page = MakePageHeader(dataCenter, "SyoboKibo");
                            XElement syuboHeader = MakeSyuboHeader(dataCenter, targetData);
                            page.Add(syuboHeader);
                            XElement kiboHeader = MakeKiboHeader(dataCenter, targetData);
                            page.Add(kiboHeader);
                            ++_sessionCount;
                            xml.Add(page);
                        }
                    }
                }

                // The coordinate-exchange page needs the flag, finished transformation settings
                // and CheckRawData passing. CheckRawData ensures that at least one checked item
                // has raw data, and MakeCoordExchange relies on that when it takes the first
                // checked item.
                if (isCoordExchange && dataCenter.TransCoordData != null && dataCenter.TransCoordData.IsSettingDone &&
                    CheckRawData(dataCenter))
                {
                    // 座標変換報告
                    XElement page = MakePageHeader(dataCenter, "CoordExchange");
                    TransCoordData data = dataCenter.TransCoordData;
                    // CalcDiff writes SDDiff, HOffset and HDiff onto the KnownCoord items of
                    // TransCoordData. MakeCoordExchange reads those values when it builds each
                    // Coord element, so the calculation has to come first.
                    CalcDiff(ref data);
                    XElement coordExchange = MakeCoordExchange(dataCenter);
                    page.Add(coordExchange);
                    xml.Add(page);
                }

                // The difference page is added only when GetRawData found at least one measured
                // target. It needs both the item-info list and the matching raw list.
                if (isDiff && soCoordItemInfoList.Any() && soRawList.Any())
                {
                    // 较差报告
                    XElement page = MakePageHeader(dataCenter, "CoordDifference");
                    XElement coordDifference = MakeCoordDifference(dataCenter, soCoordItemInfoList, soRawList);
                    page.Add(coordDifference);
                    xml.Add(page);
                }

                // The document is written to xmlPath only after every page is built. A failure
                // while building therefore never leaves a partly written file from this call.
                xml.Save(xmlPath);
                return true;
            }
            catch (Exception e)
            {
                // Any exception, including those from database lookups or XML building, is
                // reported twice: first through the unexpected-error handler, then through the
                // export-failed message. The method then returns false.
                MesBox.ShowUnexpected(e);

                await MesBox.ShowErrorAsync(App.Properties.Resources.DataExchangeMessage_ExportFaild);
            }

            return false;
        }

        /// <summary>
        /// 野帳出力に必要なデータを取得する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="isShuboKibo">主杭反映存在する場合true、しない場合はfalse</param>
        /// <param name="isCoordExchange">座標変換報告存在する場合true、しない場合はfalse</param>
        /// <param name="isDiff">較差報告存在する場合はtrue、しない場合はfalse</param>
        /// <param name="vrsRawList">すべてのVRSデータ取得</param>
        /// <param name="rtkRawList">すべてのRTKデータ取得</param>
        /// <param name="soCoordItemInfoList">較差報告対象の較差報告用テーブル取得</param>
        /// <param name="soRawList">較差報告対象のGPSRaw取得</param>
        /// <returns>true データ取得成功、false データ取得失敗</returns>
        private static bool GetRawData(DataCenter dataCenter, bool isShuboKibo, bool isCoordExchange, bool isDiff,
            out List<ExtendDbGPSRawData> vrsRawList, out List<ExtendDbGPSRawData> rtkRawList,
            out List<DbSoCoordItemInfo> soCoordItemInfoList, out List<ExtendDbGPSRawData> soRawList)
        {
            // The out lists are set to empty lists before any check. The caller gets non-null
            // lists even when the method returns false.
            vrsRawList = new List<ExtendDbGPSRawData>();
            rtkRawList = new List<ExtendDbGPSRawData>();
            soRawList = new List<ExtendDbGPSRawData>();
            soCoordItemInfoList = new List<DbSoCoordItemInfo>();
            if (dataCenter == null)
            {
                return false;
            }
            List<ExtendDbGPSRawData> rawDataList = new List<ExtendDbGPSRawData>();

            // For the main-stake report, one raw record is collected for each coordinate in the
            // three lists: ListSS, ListXSec and ListXSecRoad. Stakeout points are tagged as such.
            if (isShuboKibo)
            {
                // 主杭反映
                var jobCoordList = dataCenter.CoordinateControlList;
                GetRawData(dataCenter.DBConnection, jobCoordList.ListSS, ref rawDataList);
                GetRawData(dataCenter.DBConnection, jobCoordList.ListXSec, ref rawDataList);
                GetRawData(dataCenter.DBConnection, jobCoordList.ListXSecRoad, ref rawDataList);
            }

            // Each coordinate-exchange item is looked up by its RawID, and a found record is
            // tagged TransCoord. In the session pages that tag gives the memo for coordinates used
            // in the transformation. Items with no database record are skipped.
            if (isCoordExchange && dataCenter.TransCoordData != null && dataCenter.TransCoordData.IsSettingDone)
            {
                // 座標変換報告
                foreach (var item in dataCenter.TransCoordData.CoordList)
                {
                    DbGPSRawData dB = DbGPSRawData.SearchDB(dataCenter.DBConnection, item.GNSSRawData.RawID);
                    if (dB != null)
                    {
                        ExtendDbGPSRawData extendDB = new ExtendDbGPSRawData(dB);
                        extendDB.Type = Type.TransCoord;                // 取得種別：座変
                        rawDataList.Add(extendDB);
                    }
                }
            }

            if (isDiff)
            {
                // 較差報告
                List<DbCoordinate> coords = SearchDbByType(dataCenter);
                // SearchDbByType returns null when the database query gave nothing. In that case
                // no difference targets are collected, but the earlier records still count.
                if (coords != null)
                {
                    foreach (var coord in coords)
                    {
                        // For each target coordinate, its item info gives SO_ID, the coordinate
                        // that was observed when staking it out. The raw records are then fetched
                        // under that SO_ID.
                        DbSoCoordItemInfo item = DbSoCoordItemInfo.SearchDB(dataCenter.DBConnection, coord.CoordID);
                        if (item != null)
                        {
                            List<DbGPSRawData> soRaws = DbGPSRawData.SearchDbByCoordID(dataCenter.DBConnection, item.SO_ID);
                            // A target counts only if it is marked Measured and at least one raw
                            // record exists for it. Only the first raw record is used.
                            if (item.Measured && soRaws != null && soRaws.Any())
                            {
                                soCoordItemInfoList.Add(item);              // 較差報告取得
                                var soRaw = soRaws.First();
                                // PointID is overwritten with the target's CoordID. Later name
                                // lookups in MakeSyuboRover, MakeKiboRover and MakeCoord then show
                                // the target point's name instead of the observed coordinate's
                                // name.
                                soRaw.PointID = coord.CoordID;
                                // The item info and its raw record are added in the same step.
                                // soCoordItemInfoList and soRawList therefore stay the same length
                                // and aligned by index, which MakeCoordDifference depends on.
                                ExtendDbGPSRawData extendDB = new ExtendDbGPSRawData(soRaw);
                                extendDB.Type = Type.Control;               // 取得種別：精度確認
                                soRawList.Add(extendDB);                    // SO_ID取得

                                // Any record collected earlier for the same observed coordinate is
                                // dropped. The Control-tagged copy added below then stands as the
                                // only entry for that observation in the session pages.
                                rawDataList.RemoveAll(x => x.CoordID == soRaw.CoordID);             // 杭打ち用のDbGPSRawDataを削除
                            }
                        }
                    }
                }

                if (soRawList.Any())
                {
                    // The Control records also go into rawDataList. Besides the difference page,
                    // they appear in the normal session pages with the memo for accuracy checks.
                    rawDataList.AddRange(soRawList);
                }
            }

            if (rawDataList == null || !rawDataList.Any())
            {
                return false;
            }

            // OrderBy is a stable sort, so records with equal MsrDate keep the order in which they
            // were collected. The query is run again by each Where below, and both runs give the
            // same order.
            var groupingData = rawDataList.OrderBy(x => x.MsrDate);

            // GNSSType 0 goes to the VRS list and 1 to the RTK list. Records with any other value
            // are in neither list and so appear on no session page.
            vrsRawList = groupingData.Where(x => x.GNSSType == 0).ToList();

            rtkRawList = groupingData.Where(x => x.GNSSType == 1).ToList();

            // This is false when every collected record had some other GNSSType. The caller then
            // treats the export as having no data.
            return vrsRawList.Any() || rtkRawList.Any();
        }

        /// <summary>
        /// データベースを検索する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        private static List<DbCoordinate> SearchDbByType(DataCenter dataCenter)
        {
            // The database search result is filtered again, so only coordinates whose PointType
            // equals DiffTargetPointType remain, whatever the query returned.
            var coords = DbCoordinate.SearchDbByType(dataCenter.DBConnection, DiffTargetPointType);
            if (coords != null)
            {
                int pointTypeT = DiffTargetPointType;
                return coords.FindAll(input => input.PointType == pointTypeT);
            }

            return null;
        }

        /// <summary>
        /// 主杭反映用のデータ
        /// DbGPSRawDataを取得する
        /// </summary>
        /// <param name="dBConnection">データベース</param>
        /// <param name="list">座標リスト</param>
        /// <param name="rawDataList">主杭反映用のリスト</param>
        private static void GetRawData(DBConnection dBConnection, List<DbCoordinate> list, ref List<ExtendDbGPSRawData> rawDataList)
        {
            // A missing connection, list or target, or an empty coordinate list, adds nothing. The
            // method is called once for each coordinate list, and the additions accumulate in
            // rawDataList.
            if (dBConnection == null || list == null || !list.Any() || rawDataList == null)
            {
                return;
            }

            foreach (var item in list)
            {
                // Only the first raw record found for a coordinate is used. Coordinates with no
                // record are skipped.
                var dbGPS = DbGPSRawData.SearchDbByCoordID(dBConnection, item.CoordID);

                if (dbGPS != null && dbGPS.Any())
                {
                    ExtendDbGPSRawData extendDB = new ExtendDbGPSRawData(dbGPS.First());

                    // Coordinates of the stakeout point type get the Stakeout tag. All others keep
                    // the default, None, and so get an empty memo1 in the report.
                    if (item.PointType == StakeoutPointType)
                    {
                        extendDB.Type = Type.Stakeout;
                    }

                    rawDataList.Add(extendDB);
                }
            }
        }

        /// <summary>
        /// 座標変換の計算を行う
        /// </summary>
        /// <param name="data">座標変換用データ</param>
        /// <returns>true 計算成功、false 計算失敗</returns>
        private static bool CalcDiff(ref TransCoordData data)
        {
            if (data == null)
            {
                return false;
            }

            // The shared TransCoord instance keeps the settings passed to SetTransSetting.
            // CalcParameterHelmert, CalcCoordHelmert, CalcParamterOneShift and OffsetZ all work
            // from that state, so SetTransSetting must run first.
            TransCoord trans = TransCoord.GetInstance();
            List<KnownCoord> checkList = data.CoordList;

            int use3D = data.Is3DCalc ? 1 : 0;
            // ヘルマート変換
            if (trans.SetTransSetting(1, use3D, checkList) &&
                trans.CalcParameterHelmert())
            {
                foreach (var item in checkList)
                {
                    // Only checked items get a new SDDiff. Unchecked items keep whatever value
                    // they already had.
                    if (item.Checked)
                    {
                        double[] result = trans.CalcCoordHelmert((double)item.Obs.Coordinate.N, (double)item.Obs.Coordinate.E, (double)item.Obs.Coordinate.Z);
                        // The observed N, E and Z are transformed, and the known N and E are
                        // compared with the result. Element 0 of the result is treated as N and
                        // element 1 as E.
                        item.SDDiff = CalcSDdiff((double)item.Kwn.Coordinate.N, result[0], (double)item.Kwn.Coordinate.E, result[1]);
                    }
                }
            }

            // The height check runs only for 3D calculation. It uses the checked items only.
            if (data.Is3DCalc)
            {
                var selectedCalc = checkList.Where(x => x.Checked).ToList();

                // With no checked item there is nothing to shift, so the method reports success
                // without writing any height values.
                if (selectedCalc.Count() == 0)
                {
                    return true;
                }

                double offset = double.NaN;
                // The single height shift is rounded and stored on the first checked item only, as
                // HOffset. MakeConvertCoord later uses HOffset to decide whether to write baseH or
                // vertical for each item.
                if (trans.CalcParamterOneShift())
                {
                    selectedCalc.First().HOffset = (double)RoundCalc.Round((Distance)trans.OffsetZ);
                    offset = selectedCalc.First().HOffset;
                }
                else
                {
                    return false;
                }

                foreach (var item in selectedCalc)
                {
                    // Example: Kwn Z is 50.000, Obs Z is 49.980 and offset is 0.015. Then HDiff =
                    // 50.000 - (49.980 + 0.015) = 0.005 before rounding.
                    item.HDiff = CalcHdiff((double)item.Kwn.Coordinate.Z, (double)item.Obs.Coordinate.Z, offset);
                }
            }

            return true;
        }

        /// <summary>
        /// 較差を計算する
        /// </summary>
        /// <param name="ox">出発点X</param>
        /// <param name="ix">到着点X</param>
        /// <param name="oy">出発点Y</param>
        /// <param name="iy">到着点Y</param>
        /// <returns>較差</returns>
        private static double CalcSDdiff(double ox, double ix, double oy, double iy)
        {
            // Example: known N 100.000 and E 200.000, transformed N 100.003 and E 199.996. Then dX
            // = -0.003 and dY = 0.004, and the result is sqrt(0.000009 + 0.000016) = 0.005. Each
            // difference is rounded first, and then the final distance is rounded.
            Distance dX = RoundCalc.Round((Distance)ox - (Distance)ix);
            Distance dY = RoundCalc.Round((Distance)oy - (Distance)iy);

            return (double)RoundCalc.Round((Distance)Math.Sqrt(Math.Pow((double)dX, 2.0f) + Math.Pow((double)dY, 2.0f)));
        }

        /// <summary>
        /// 較差を計算する
        /// </summary>
        /// <param name="oh">出発点標高</param>
        /// <param name="ih">到着点標高</param>
        /// <param name="offset">定数</param>
        private static double CalcHdiff(double oh, double ih, double offset)
        {
            // The observed height is raised by the constant offset before it is subtracted from
            // the known height. The result is rounded through the Distance type.
            return (double)RoundCalc.Round((Distance)(oh - (ih + offset)));
        }

        /// <summary>
        /// 野帳XMLファイルのセッション名を作成する
        /// </summary>
        /// <param name="date">日付</param>
        /// <param name="sessionNo">20文字以内かつ使用できる文字はA～Z、0～9</param>
        private static string MakeSessionName(DateTime date, int sessionNo)
        {
            string characters;
            // Sessions 1 to 26 become the letters A to Z, since char 65 is A. Example: session 3
            // gives 'C'.
            if (sessionNo <= 26)
            {
                char c = (char)(64 + sessionNo);
                characters = c.ToString();
            }
            else
            {
                // From session 27 onwards the suffix is a number: 27 gives "1" and 28 gives "2".
                characters = (sessionNo - 26).ToString();
            }

            // The prefix is the day of the year. Example: a measurement on 3 February, with
            // session 2, gives "34-B".
            return date.DayOfYear.ToString() + "-" + characters;
        }

        /// <summary>
        /// ページヘッダを作成する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="attribute">属性</param>
        /// <returns>ページヘッダ情報</returns>
        private static XElement MakePageHeader(DataCenter dataCenter, string attribute)
        {
            // A null or empty attribute produces a Page element with no Type attribute. Otherwise
            // the attribute names the kind of page, such as SyoboKibo.
            XElement xml = string.IsNullOrEmpty(attribute) ? new XElement("Page") : new XElement("Page", new XAttribute("Type", attribute));
            XElement name = new XElement("jobName", dataCenter.JobInfo.JobName);
            xml.Add(name);

            // Every page repeats the job name, program name and program version, so each page can
            // be read on its own.
            name = new XElement("product", Utility.GetProgramName());
            xml.Add(name);

            name = new XElement("productVersion", Utility.GetVersion());
            xml.Add(name);
            return xml;
        }

        /// <summary>
        /// ページヘッダ
        /// 主杭反映
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="rawList">量グル対象のデータ</param>
        /// <returns>ページヘッダ情報</returns>
        private static XElement MakeSyuboHeader(DataCenter dataCenter, List<ExtendDbGPSRawData> rawList)
        {
            // For a null or empty list the method returns null. XElement.Add ignores null content,
            // so the page would then simply have no SyuboHeader.
            if (rawList == null || !rawList.Any())
            {
                return null;
            }

            // The first record supplies every session-level field. All records in the group share
            // the grouping key, so the first one stands for them all.
            ExtendDbGPSRawData first = rawList.First();

            XElement xml = new XElement("SyuboHeader");

            XElement element = new XElement("date", first.MsrDate.ToShortDateString());
            xml.Add(element);

            // Reads the shared counter, which the caller raises only after the page is complete.
            element = new XElement("sessionName", MakeSessionName(first.MsrDate, _sessionCount));
            xml.Add(element);

            // The analysis-software text and the baseline mode depend only on whether the first
            // record is VRS (GNSSType 0) or any other type.
            string processor = first.GNSSType == 0 ? "ＲＴＫ－ＧＮＳＳ（ＶＲＳ）" : "ＲＴＫ－ＧＰＳ";
            element = new XElement("analysisSoftware", processor);
            xml.Add(element);

            string mode = first.GNSSType == 0 ? "ｾｯﾄ内全ﾃﾞｰﾀ" : "ｾｯﾄ内独立";
            element = new XElement("baselineAnalysisMode", mode);
            xml.Add(element);

            string ellipsoidName = "ＧＲＳ８０";
            element = new XElement("ellipsoidName", ellipsoidName);
            xml.Add(element);

            // RTKBaseID.Value requires the record to carry a base ID. If it is null, the exception
            // ends the export through the catch in MakeGNSSXmlFile.
            element = new XElement("frequencyTypeBase", SetFrequencyTypeBase(dataCenter.DBConnection, first.RTKBaseID.Value));
            xml.Add(element);

            string type = first.EnableL5 ? "L1,L2,L5" : "L1,L2";
            element = new XElement("frequencyTypeRover", type);
            xml.Add(element);

            string gnssMode = first.GNSSType == 0 ? "ネットワーク型RTK" : "RTK-OTF";
            element = new XElement("gnssType", gnssMode);
            xml.Add(element);

            // The element is built in this order: the base block, then a rover block describing
            // the first record's receiver, then one SyuboRover element for every record in the
            // session.
            XElement syuboBase = MakeSyuboHeaderBase(dataCenter, first.RTKBaseID.Value, "SyuboHeaderBase");
            xml.Add(syuboBase);

            XElement syuboRover = MakeSyuboHeaderRover(first, "SyuboHeaderRover");
            xml.Add(syuboRover);

            foreach (var item in rawList)
            {
                XElement syuboRover2 = MakeSyuboRover(dataCenter, item);
                xml.Add(syuboRover2);
            }

            return xml;
        }

        /// <summary>
        /// ページヘッダ
        /// 主杭反映BASE情報を作成する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="rtkID">rtkID</param>
        /// <param name="tag">タグ</param>
        /// <returns>ページヘッダ情報</returns>
        private static XElement MakeSyuboHeaderBase(DataCenter dataCenter, int rtkID, string tag)
        {
            XElement result = new XElement(tag);

            // A base ID of 0 writes every base tag with empty text. The element keeps the same
            // child structure as when a base record exists.
            if (rtkID == 0)
            {
                XElement element = new XElement("pointName", string.Empty);
                result.Add(element);

                element = new XElement("receiverName", string.Empty);
                result.Add(element);

                element = new XElement("receiverSN", string.Empty);
                result.Add(element);

                element = new XElement("antennaName", string.Empty);
                result.Add(element);

                element = new XElement("antennaSN", string.Empty);
                result.Add(element);

                element = new XElement("interval", string.Empty);
                result.Add(element);

                element = new XElement("elevationMask", string.Empty);
                result.Add(element);

                element = new XElement("minSVs", string.Empty);
                result.Add(element);

                element = new XElement("antennaHeight", string.Empty);
                result.Add(element);
            }
            else
            {
                var rtkBase = TblRTKBaseData.ReadFromDB(dataCenter.DBConnection, rtkID);

                // When no base record is found, the element is returned with no children at all,
                // unlike the empty-text case above.
                if (rtkBase == null)
                {
                    return result;
                }

                XElement element = new XElement("pointName", rtkBase.PointName);
                result.Add(element);

                string receiverName = string.Empty;
                string receiverSN = string.Empty;
                // ReceiverName is expected to hold "name,serial". Example: "ABC,123" gives
                // receiverName ABC and receiverSN 123. A string without exactly one comma leaves
                // both values empty.
                var receiver = rtkBase.ReceiverName.Split(',');
                if (receiver.Length == 2)
                {
                    receiverName = receiver[0];
                    receiverSN = receiver[1];
                }

                element = new XElement("receiverName", receiverName);
                result.Add(element);

                element = new XElement("receiverSN", receiverSN);
                result.Add(element);

                // The stored AntennaID is cast to AntennaVM.Antenna_ID, and AntennaVM supplies the
                // antenna name for that ID.
                AntennaVM antenna = new AntennaVM((AntennaVM.Antenna_ID)rtkBase.AntennaID);
                element = new XElement("antennaName", antenna.AntennaName);
                result.Add(element);

                element = new XElement("antennaSN", receiverSN);
                result.Add(element);

                // The interval is always written as 1.
                element = new XElement("interval", "1");
                result.Add(element);

                element = new XElement("elevationMask", rtkBase.ElevationMask.ToString());
                result.Add(element);

                element = new XElement("minSVs", rtkBase.MinSVs.ToString());
                result.Add(element);

                // The total antenna height is formatted to 0.001 with the flag set to true. The
                // text " True Vert" is then appended.
                string height = AppResources.ToString(rtkBase.AntennaTotalHeight, 0.001, true);
                element = new XElement("antennaHeight", height + " True Vert");
                result.Add(element);
            }

            return result;
        }

        /// <summary>
        /// ページヘッダ
        /// 主杭反映Rover情報を作成する
        /// </summary>
        /// <param name="dbRawData">rover情報</param>
        /// <param name="tag">タグ</param>
        /// <returns>ページヘッダ情報</returns>
        private static XElement MakeSyuboHeaderRover(DbGPSRawData dbRawData, string tag)
        {
            XElement result = new XElement(tag);

            if (dbRawData == null)
            {
                return result;
            }

            string receiverName = string.Empty;
            string receiverSN = string.Empty;
            // The rover block uses the same "name,serial" split as the base block. An unexpected
            // format gives empty receiver name and serial.
            var receiver = dbRawData.ReceiverName.Split(',');
            if (receiver.Length == 2)
            {
                receiverName = receiver[0];
                receiverSN = receiver[1];
            }

            XElement element = new XElement("receiverName", receiverName);
            result.Add(element);

            element = new XElement("receiverSN", receiverSN);
            result.Add(element);

            // The antenna name comes from AntennaVM for the record's AntennaID, as in the base
            // block.
            AntennaVM antenna = new AntennaVM((AntennaVM.Antenna_ID)dbRawData.AntennaID);
            element = new XElement("antennaName", antenna.AntennaName);
            result.Add(element);

            element = new XElement("antennaSN", receiverSN);
            result.Add(element);

            element = new XElement("interval", "1");
            result.Add(element);

            // The elevation mask and minimum satellite count are the record's own values. They are
            // part of the session grouping key.
            element = new XElement("elevationMask", dbRawData.ElevationMask.ToString());
            result.Add(element);

            element = new XElement("minSVs", dbRawData.MinSVs.ToString());
            result.Add(element);

            string height = AppResources.ToString(dbRawData.AntennaTotalHeight, 0.001, true);
            element = new XElement("antennaHeight", height + " True Vert");
            result.Add(element);

            return result;
        }

        /// <summary>
        /// ページヘッダ
        /// 主杭反映Rover情報を作成する
        /// </summary>
        /// <param name="rawData">rover情報</param>
        /// <param name="tag">タグ</param>
        /// <returns>ページヘッダ情報</returns>
        private static XElement MakeSyuboHeaderRover(GNSSRawData rawData, string tag)
        {
            XElement result = new XElement(tag);

            if (rawData == null)
            {
                return result;
            }

            string receiverName = string.Empty;
            string receiverSN = string.Empty;
            // This overload serves the coordinate-exchange page, which works from GNSSRawData. It
            // reads LimitVerticalMask and LimitMinSVS in place of ElevationMask and MinSVs.
            var receiver = rawData.ReceiverName.Split(',');
            if (receiver.Length == 2)
            {
                receiverName = receiver[0];
                receiverSN = receiver[1];
            }

            XElement element = new XElement("receiverName", receiverName);
            result.Add(element);

            element = new XElement("receiverSN", receiverSN);
            result.Add(element);

            AntennaVM antenna = new AntennaVM((AntennaVM.Antenna_ID)rawData.AntennaID);
            element = new XElement("antennaName", antenna.AntennaName);
            result.Add(element);

            element = new XElement("antennaSN", receiverSN);
            result.Add(element);

            element = new XElement("interval", "1");
            result.Add(element);

            element = new XElement("elevationMask", rawData.LimitVerticalMask.ToString());
            result.Add(element);

            element = new XElement("minSVs", rawData.LimitMinSVS.ToString());
            result.Add(element);

            string height = AppResources.ToString(rawData.AntennaTotalHeight, 0.001, true);
            element = new XElement("antennaHeight", height + " True Vert");
            result.Add(element);

            return result;
        }

        /// <summary>
        /// ページヘッダ
        /// 主杭反映Rover情報を作成する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="rawData">rover情報</param>
        /// <returns>ページヘッダ情報</returns>
        private static XElement MakeSyuboRover(DataCenter dataCenter, ExtendDbGPSRawData rawData)
        {
            XElement result = new XElement("SyuboRover");

            if (dataCenter == null || rawData == null)
            {
                return result;
            }

            // The name is looked up by PointID. For difference targets GetRawData set PointID to
            // the target coordinate. If no name is found, an empty SyuboRover element is returned.
            var pointName = DbPointNameControl.SearchDB(dataCenter.DBConnection, rawData.PointID);

            if (pointName == null)
            {
                return result;
            }

            // pointNo and pointName both carry the same stored point name.
            XElement xml = new XElement("pointNo", pointName.PointName);
            result.Add(xml);

            xml = new XElement("pointName", pointName.PointName);
            result.Add(xml);

            string height = AppResources.ToString(rawData.AntennaTotalHeight, 0.001, false);
            xml = new XElement("antennaHeight", height);
            result.Add(xml);

            // EpocNum must have a value, and it is counted in seconds. Example: MsrDate 10:00:30
            // with 30 epochs gives startTime 10:00:00 and endTime 10:00:30.
            TimeSpan epoc = new TimeSpan(0, 0, 0, rawData.EpocNum.Value);
            DateTime startTiem = rawData.MsrDate - epoc;

            xml = new XElement("startTime", startTiem.ToLongTimeString());
            result.Add(xml);

            xml = new XElement("endTime", rawData.MsrDate.ToLongTimeString());
            result.Add(xml);

            // svs holds the total satellite count. The G, J, R, E and C elements that follow hold
            // the per-constellation counts stored on the record.
            xml = new XElement("svs", rawData.NumSatellite);    // 捕捉数

            result.Add(xml);

            xml = new XElement("G", rawData.SatelliteG);
            result.Add(xml);

            xml = new XElement("J", rawData.SatelliteJ);
            result.Add(xml);

            xml = new XElement("R", rawData.SatelliteR);
            result.Add(xml);

            xml = new XElement("E", rawData.SatelliteE);
            result.Add(xml);

            xml = new XElement("C", rawData.SatelliteC);
            result.Add(xml);

            string memo = string.Empty;
            // The memo text depends on how GetRawData tagged the record. Records tagged None get
            // an empty memo1.
            switch (rawData.Type)
            {
                case Type.TransCoord:
                    memo = "座標変換に使用";
                    break;

                case Type.Control:
                    memo = "精度確認に使用";
                    break;

                case Type.Stakeout:
                    memo = "測設点";
                    break;

                default:
                    memo = string.Empty;
                    break;
            }

            xml = new XElement("memo1", memo);


            result.Add(xml);

            xml = new XElement("memo2", string.Empty);
            result.Add(xml);


            return result;
        }

        /// <summary>
        /// 記帳ヘッダを作成
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="rawList">記帳対象のデータ</param>
        /// <returns>記帳ヘッダ情報</returns>
        private static XElement MakeKiboHeader(DataCenter dataCenter, List<ExtendDbGPSRawData> rawList)
        {
            // For an empty group the method returns null, and the page then has no KiboHeader.
            if (rawList == null || !rawList.Any())
            {
                return null;
            }

            ExtendDbGPSRawData first = rawList.First();

            XElement xml = new XElement("KiboHeader");

            XElement element = new XElement("date", first.MsrDate.ToShortDateString());
            xml.Add(element);

            element = new XElement("sessionName", MakeSessionName(first.MsrDate, _sessionCount));
            xml.Add(element);

            string processor = first.GNSSType == 0 ? "ＲＴＫ－ＧＮＳＳ（ＶＲＳ）" : "ＲＴＫ－ＧＰＳ";
            element = new XElement("analysisSoftware", processor);
            xml.Add(element);

            string mode = first.GNSSType == 0 ? "ｾｯﾄ内全ﾃﾞｰﾀ" : "ｾｯﾄ内独立";
            element = new XElement("baselineAnalysisMode", mode);
            xml.Add(element);

            string ellipsoidName = "ＧＲＳ８０";
            element = new XElement("ellipsoidName", ellipsoidName);
            xml.Add(element);

            // Unlike the SyuboHeader, this frequency text lists the constellations that have
            // satellites on the first record, followed by the frequency bands.
            string type = SetFrequencyType(first);
            element = new XElement("frequencyType", type);
            xml.Add(element);

            string gnssMode = first.GNSSType == 0 ? "ネットワーク型RTK" : "RTK-OTF";
            element = new XElement("gnssType", gnssMode);
            xml.Add(element);

            // Only the file name of the geoid path is written. Example: D:\data\geo1.bin gives
            // geo1. With no geoid path the element is empty.
            string geoidName = string.IsNullOrEmpty(dataCenter.JobInfo.GeoidFilePath) ? string.Empty : Path.GetFileNameWithoutExtension(dataCenter.JobInfo.GeoidFilePath);
            element = new XElement("geoidName", geoidName);
            xml.Add(element);

            element = new XElement("no", dataCenter.JobInfo.CoordinateSystemNo);
            xml.Add(element);

            // The base block comes from the first record. After it comes one KiboRover element for
            // each record in the session.
            XElement kiboBase = MakeKiboBase(dataCenter, first);
            xml.Add(kiboBase);

            foreach (var item in rawList)
            {
                XElement kiboRover = MakeKiboRover(dataCenter, item);
                xml.Add(kiboRover);
            }

            return xml;
        }

        /// <summary>
        /// 転周波数を設定する
        /// </summary>
        /// <param name="raw">対象データ</param>
        /// <returns>転周波数</returns>
        private static string SetFrequencyType(DbGPSRawData raw)
        {
            if (raw == null)
            {
                return string.Empty;
            }

            // GPS is always listed. Example: SatelliteR 5, SatelliteE 3, no other satellites and
            // EnableL5 false give "GPS ＆ GLONASS ＆ Galileo L1 + L2".
            string result = "GPS";
            if (raw.SatelliteR > 0)
            {
                result += " ＆ GLONASS";
            }

            if (raw.SatelliteJ > 0)
            {
                result += " ＆ QZSS";
            }

            if (raw.SatelliteE > 0)
            {
                result += " ＆ Galileo";
            }

            if (raw.SatelliteC > 0)
            {
                result += " ＆ BeiDou";
            }

            // This text uses "L1 + L2" when L5 is off. The header and rover elements use "L1,L2".
            string freType = raw.EnableL5 ? "L1,L2,L5" : "L1 + L2";

            return result + " " + freType;
        }

        /// <summary>
        /// 転周波数を設定する
        /// </summary>
        /// <param name="dbConnection">データベース</param>
        /// <param name="rtkID">RTKID</param>
        /// <returns>転周波数</returns>
        private static string SetFrequencyTypeBase(DBConnection dbConnection, int rtkID)
        {
            if (dbConnection == null)
            {
                return string.Empty;
            }

            // The bands come from the base record's EnableL5. The result is empty when there is no
            // connection or no base record.
            var result = TblRTKBaseData.ReadFromDB(dbConnection, rtkID);
            if (result == null)
            {
                return string.Empty;
            }

            if (result.EnableL5)
            {
                return "L1,L2,L5";
            }

            return "L1,L2";
        }

        /// <summary>
        /// 記帳ヘッダ
        /// 基地局情報を作成する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="data">データ</param>
        /// <returns>記帳ヘッダ情報</returns>
        private static XElement MakeKiboBase(DataCenter dataCenter, DbGPSRawData data)
        {
            XElement xml = new XElement("KiboBase");

            if (data == null)
            {
                return xml;
            }

            // A base ID of 0 writes surveyWay from GNSSType and leaves every other base field
            // empty.
            if (data.RTKBaseID == 0)
            {
                string surveyWay = data.GNSSType == 0 ? "VRS" : "RTK";
                XElement element = new XElement("surveyWay", surveyWay);
                xml.Add(element);

                element = new XElement("pointName", string.Empty);
                xml.Add(element);

                element = new XElement("geoidName", string.Empty);
                xml.Add(element);

                element = new XElement("no", string.Empty);
                xml.Add(element);

                element = new XElement("localX", string.Empty);
                xml.Add(element);

                element = new XElement("localY", string.Empty);
                xml.Add(element);

                element = new XElement("elevation", string.Empty);
                xml.Add(element);

                element = new XElement("geoidH", string.Empty);
                xml.Add(element);

                element = new XElement("lat", string.Empty);
                xml.Add(element);

                element = new XElement("lon", string.Empty);
                xml.Add(element);

                element = new XElement("hgt", string.Empty);
                xml.Add(element);

                element = new XElement("X", string.Empty);
                xml.Add(element);

                element = new XElement("Y", string.Empty);
                xml.Add(element);

                element = new XElement("H", string.Empty);
                xml.Add(element);
            }
            else
            {
                // With a base record, surveyWay is always RTK, whatever the record's GNSSType. If
                // the base record is missing, the element is returned with no children.
                var rtkBase = TblRTKBaseData.ReadFromDB(dataCenter.DBConnection, data.RTKBaseID.Value);
                if (rtkBase == null)
                {
                    return xml;
                }

                XElement element = new XElement("surveyWay", "RTK");
                xml.Add(element);

                element = new XElement("pointName", rtkBase.PointName);
                xml.Add(element);

                element = new XElement("geoidName", rtkBase.GeoidName);
                xml.Add(element);

                element = new XElement("no", rtkBase.No);
                xml.Add(element);

                string localXValue = AppResources.ToString(rtkBase.LocalX, 0.001);
                element = new XElement("localX", localXValue);
                xml.Add(element);

                string localYValue = AppResources.ToString(rtkBase.LocalY, 0.001);
                element = new XElement("localY", localYValue);
                xml.Add(element);

                // When GeoidH is zero, both elevation and geoidH are left empty. The local height
                // is written only when a geoid height exists.
                string localhValue = rtkBase.GeoidH == (Distance)0 ? string.Empty : AppResources.ToString(rtkBase.LocalZ, 0.001);
                element = new XElement("elevation", localhValue);
                xml.Add(element);

                localhValue = rtkBase.GeoidH == (Distance)0 ? string.Empty : AppResources.ToString(rtkBase.GeoidH, 0.001);
                element = new XElement("geoidH", localhValue);
                xml.Add(element);

                string latitude = AppResources.ToStringLatLon(rtkBase.Latitude, true);
                element = new XElement("lat", latitude);
                xml.Add(element);

                string longitude = AppResources.ToStringLatLon(rtkBase.Longitude, true);
                element = new XElement("lon", longitude);
                xml.Add(element);

                AntennaVM antenna = new AntennaVM((AntennaVM.Antenna_ID)rtkBase.AntennaID);
                // The antenna height plus the antenna offset is subtracted from the WGS height.
                // Example: WgsHgt 45.800, AntennaHeight 1.800 and offset 0.050 give hgt 43.950.
                Distance wgsHgt = rtkBase.AntennaHeight + antenna.AntennaOffset;
                string wgsHgtValue = AppResources.ToString(rtkBase.WgsHgt - wgsHgt, 0.001);
                element = new XElement("hgt", wgsHgtValue);
                xml.Add(element);

                // X, Y and H here are the base record's stored X, Y and Z. MakeKiboRover subtracts
                // these values to get the rover's dX, dY and dH.
                localXValue = AppResources.ToString(rtkBase.X, 0.001);
                element = new XElement("X", localXValue);
                xml.Add(element);

                localYValue = AppResources.ToString(rtkBase.Y, 0.001);
                element = new XElement("Y", localYValue);
                xml.Add(element);

                localhValue = AppResources.ToString(rtkBase.Z, 0.001);
                element = new XElement("H", localhValue);
                xml.Add(element);
            }

            return xml;
        }

        /// <summary>
        /// 記帳ヘッダ
        /// ローバー情報を作成する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="data">拡張DBデータ</param>
        /// <returns>記帳ヘッダ情報</returns>
        private static XElement MakeKiboRover(DataCenter dataCenter, ExtendDbGPSRawData data)
        {
            XElement xml = new XElement("KiboRover");

            if (data == null)
            {
                return xml;
            }

            string surveyWay = data.GNSSType == 0 ? "VRS" : "RTK";
            XElement element = new XElement("surveyWay", surveyWay);
            xml.Add(element);

            // The point name is looked up by PointID. If no name is found, pointName is empty.
            var pointName = DbPointNameControl.SearchDB(dataCenter.DBConnection, data.PointID);
            string pointNameValue = pointName != null ? pointName.PointName : string.Empty;
            element = new XElement("pointName", pointNameValue);
            xml.Add(element);

            string localXValue, localYValue, localhValue;
            Coordinate coord = new Coordinate();
            DbCoordinate dbCoord = null;

            // A record without CoordID has no stored coordinate. Its local N, E and Z are computed
            // from the raw data by the current station, using the job's coordinate system number
            // and geoid file.
            if (data.CoordID == null)
            {
                GNSSRawData rawData = RawDataControl.ConvertToDc(dataCenter.DBConnection, data);
                coord = dataCenter.CurrentStation.GetTargetCoordinate(dataCenter.JobInfo.CoordinateSystemNo,
                    rawData, dataCenter.JobInfo.GeoidFilePath);
                localXValue = AppResources.ToString(coord.N, 0.001);
                element = new XElement("localX", localXValue);
                xml.Add(element);

                localYValue = AppResources.ToString(coord.E, 0.001);
                element = new XElement("localY", localYValue);
                xml.Add(element);

                localhValue = AppResources.ToString(coord.Z, 0.001);
                element = new XElement("localh", localhValue);
                xml.Add(element);
            }
            else
            {
                // With a CoordID, the stored coordinate is used. If the coordinate is not found,
                // localX, localY and localh are written empty.
                dbCoord = DbCoordinate.SearchDB(dataCenter.DBConnection, (int)data.CoordID);
                localXValue = dbCoord == null ? string.Empty : AppResources.ToString(dbCoord.CoordValue.N, 0.001);
                element = new XElement("localX", localXValue);
                xml.Add(element);

                localYValue = dbCoord == null ? string.Empty : AppResources.ToString(dbCoord.CoordValue.E, 0.001);
                element = new XElement("localY", localYValue);
                xml.Add(element);

                localhValue = dbCoord == null ? string.Empty : AppResources.ToString(dbCoord.CoordValue.Z, 0.001);
                element = new XElement("localh", localhValue);
                xml.Add(element);
            }

            string latitude = AppResources.ToStringLatLon(data.Latitude, true);
            element = new XElement("lat", latitude);
            xml.Add(element);

            string longitude = AppResources.ToStringLatLon(data.Longitude, true);
            element = new XElement("lon", longitude);
            xml.Add(element);

            AntennaVM antenna = new AntennaVM((AntennaVM.Antenna_ID)data.AntennaID);
            // This is the same antenna-height correction as for the base: WgsHgt minus the antenna
            // height and the antenna offset.
            Distance wgsHgt = data.AntennaHeight + antenna.AntennaOffset;
            string wgsHgtValue = AppResources.ToString(data.WgsHgt - wgsHgt, 0.001);
            element = new XElement("hgt", wgsHgtValue);
            xml.Add(element);

            CoordinateManager cm = CoordinateManager.GetInstance();

            double x = 0d, y = 0d, h = 0d;

            // Latitude, longitude and WGS height are converted to X, Y and H. The x, y and h
            // values are also used below to compute the differences from the base.
            if (cm.Examination_BLtoXYZ((double)data.Latitude, (double)data.Longitude, (double)data.WgsHgt, out x, out y, out h))
            {
                localXValue = AppResources.ToString((Distance)x, 0.001);
                element = new XElement("X", localXValue);
                xml.Add(element);

                localYValue = AppResources.ToString((Distance)y, 0.001);
                element = new XElement("Y", localYValue);
                xml.Add(element);

                localXValue = AppResources.ToString((Distance)h, 0.001);
                element = new XElement("H", localXValue);
                xml.Add(element);
            }
            else
            {
                element = new XElement("X", string.Empty);
                xml.Add(element);

                element = new XElement("Y", string.Empty);
                xml.Add(element);

                element = new XElement("H", string.Empty);
                xml.Add(element);
            }
            // With a geoid file, geoidH is the corrected WGS height minus the local height, and Z
            // repeats the localh text. Example: hgt 43.950 and local Z 5.200 give 38.750.
            if (!string.IsNullOrEmpty(dataCenter.JobInfo.GeoidFilePath))
            {
                string geoidH = AppResources.ToString(dbCoord != null ? data.WgsHgt - wgsHgt - dbCoord.CoordValue.Z : data.WgsHgt - wgsHgt - coord.Z,
                    0.001);
                element = new XElement("geoidH", geoidH);
                xml.Add(element);

                element = new XElement("Z", localhValue);
                xml.Add(element);
            }
            else
            {
                element = new XElement("geoidH", string.Empty);
                xml.Add(element);

                element = new XElement("Z", string.Empty);
                xml.Add(element);
            }

            // RTKBaseID.Value requires a base ID on the record. When no base record is found, dX,
            // dY, dH and S are all empty.
            var rtkBase = TblRTKBaseData.ReadFromDB(dataCenter.DBConnection, data.RTKBaseID.Value);
            if (rtkBase == null)
            {
                element = new XElement("dX", string.Empty);
                xml.Add(element);

                element = new XElement("dY", string.Empty);
                xml.Add(element);

                element = new XElement("dH", string.Empty);
                xml.Add(element);

                element = new XElement("S", string.Empty);
                xml.Add(element);
            }
            else
            {
                // The differences are the rover's converted X, Y and H minus the base's stored X,
                // Y and Z.
                Distance deltaX = ((Distance)x - rtkBase.X);
                Distance deltaY = ((Distance)y - rtkBase.Y);
                Distance deltaH = ((Distance)h - rtkBase.Z);
                localhValue = AppResources.ToString(deltaX, 0.001);
                element = new XElement("dX", localhValue);
                xml.Add(element);

                localhValue = AppResources.ToString(deltaY, 0.001);
                element = new XElement("dY", localhValue);
                xml.Add(element);

                localhValue = AppResources.ToString(deltaH, 0.001);
                element = new XElement("dH", localhValue);
                xml.Add(element);

                // S is the spatial distance from base to rover. Example: differences of 3, 4 and
                // 12 give sqrt(9 + 16 + 144) = 13.
                localhValue = AppResources.ToString((Distance)Math.Sqrt(
                    (double)(deltaX * deltaX + deltaY * deltaY + deltaH * deltaH)), 0.001);
                element = new XElement("S", localhValue);
                xml.Add(element);
            }

            // The solution type is always written as FIX.
            element = new XElement("solutionType", "FIX");
            xml.Add(element);

            string memo = string.Empty;
            // This uses the same tag-to-memo mapping as MakeSyuboRover, so both headers show the
            // same memo1 for a record.
            switch (data.Type)
            {
                case Type.TransCoord:
                    memo = "座標変換に使用";
                    break;

                case Type.Control:
                    memo = "精度確認に使用";
                    break;

                case Type.Stakeout:
                    memo = "測設点";
                    break;

                default:
                    memo = string.Empty;
                    break;
            }

            element = new XElement("memo1", memo);
            xml.Add(element);

            element = new XElement("memo2", string.Empty);
            xml.Add(element);

            return xml;
        }

        /// <summary>
        /// 対象となるデータが存在するか確認する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>true 存在する、false 存在しない</returns>
        private static bool CheckRawData(DataCenter dataCenter)
        {
            if (dataCenter == null)
            {
                return false;
            }

            // The method assumes TransCoordData is set. The caller checks it before calling this
            // method.
            var checkedData = dataCenter.TransCoordData.CoordList;

            // An empty coordinate list rules out the coordinate-exchange page.
            if (!checkedData.Any())
            {
                return false;
            }

            // When no item is checked the result is null, and the check below returns false
            // so the report is skipped.
            var firstRaw = checkedData
                .Where(x => x.Checked)
                .FirstOrDefault();

            // A RawID of 0 is treated the same as having no raw data at all.
            if (firstRaw == null ||
                firstRaw.GNSSRawData == null ||
                firstRaw.GNSSRawData.RawID == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 記帳ヘッダ
        /// 座標変換報告を作成する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>座標変換報告情報</returns>
        private static XElement MakeCoordExchange(DataCenter dataCenter)
        {
            XElement xml = new XElement("CoordExchange");

            if (dataCenter == null || dataCenter.TransCoordData == null)
            {
                return xml;
            }
            var checkedData = dataCenter.TransCoordData.CoordList;

            // First needs at least one checked item. CheckRawData is called before this method and
            // ensures that, so this method must not run without that check.
            var firstRaw = checkedData
                .Where(x => x.Checked)
                .First().GNSSRawData;

            XElement element = new XElement("date", firstRaw.TimeStamp.ToShortDateString());
            xml.Add(element);

            // Here the VRS choice comes from DataSourceType being VRSRover, not from a GNSSType
            // number.
            string processor = firstRaw.DataSourceType == GNSSSurveySettings.Type.VRSRover ? "ＲＴＫ－ＧＮＳＳ（ＶＲＳ）" : "ＲＴＫ－ＧＰＳ";
            element = new XElement("analysisSoftware", processor);
            xml.Add(element);

            string ellipsoidName = "ＧＲＳ８０";
            element = new XElement("ellipsoidName", ellipsoidName);
            xml.Add(element);

            // GNSSRawData carries RTKBaseID as a plain value, so no .Value is needed. A missing
            // base record gives an empty frequencyTypeBase.
            element = new XElement("frequencyTypeBase", SetFrequencyTypeBase(dataCenter.DBConnection, firstRaw.RTKBaseID));
            xml.Add(element);

            string type = firstRaw.EnableL5 ? "L1,L2,L5" : "L1,L2";
            element = new XElement("frequencyTypeRover", type);
            xml.Add(element);

            string gnssMode = firstRaw.DataSourceType == GNSSSurveySettings.Type.VRSRover ? "ネットワーク型RTK" : "RTK-OTF";
            element = new XElement("gnssType", gnssMode);
            xml.Add(element);

            element = new XElement("no", dataCenter.JobInfo.CoordinateSystemNo);
            xml.Add(element);

            string geoidName = !string.IsNullOrEmpty(dataCenter.JobInfo.GeoidFilePath) ? Path.GetFileNameWithoutExtension(dataCenter.JobInfo.GeoidFilePath) : string.Empty;
            element = new XElement("geoidName", geoidName);
            xml.Add(element);

            // The same base and rover builders as the session pages are used, but under
            // CoordHeaderBase and CoordHeaderRover tags. The rover call uses the GNSSRawData
            // overload.
            XElement headerBase = MakeSyuboHeaderBase(dataCenter, firstRaw.RTKBaseID, "CoordHeaderBase");
            xml.Add(headerBase);

            XElement headerRover = MakeSyuboHeaderRover(firstRaw, "CoordHeaderRover");
            xml.Add(headerRover);

            // Every item in the list is written, checked or not. An item appears only if its RawID
            // still has a database record.
            foreach (var item in checkedData)
            {
                DbGPSRawData raw = DbGPSRawData.SearchDB(dataCenter.DBConnection, item.GNSSRawData.RawID);
                if (raw != null)
                {
                    XElement coord = MakeConvertCoord(dataCenter, item, raw);
                    xml.Add(coord);
                }
            }

            return xml;
        }

        /// <summary>
        /// 記帳ヘッダ
        /// 座標変換報告を作成する
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="coord">計算済みデータ</param>
        /// <param name="dbGPSRawData">既知点・DBGPSRawData</param>
        /// <returns>座標変換報告情報</returns>
        private static XElement MakeConvertCoord(DataCenter dataCenter, KnownCoord coord, DbGPSRawData dbGPSRawData)
        {
            XElement xml = new XElement("Coord");

            if (dataCenter == null || coord == null || dbGPSRawData == null)
            {
                return xml;
            }

            bool Is3D = dataCenter.TransCoordData.Is3DCalc;

            XElement element = new XElement("pointName", coord.Kwn.PointName);
            xml.Add(element);

            element = new XElement("solutionType", "FIX");
            xml.Add(element);

            // Checked items, those that took part in the transformation, are marked 使用. Unchecked
            // items leave Use empty.
            string use = coord.Checked ? "使用" : string.Empty;
            element = new XElement("Use", use);
            xml.Add(element);

            string valueOriginalX = AppResources.ToString(coord.Kwn.Coordinate.N, 0.001);
            element = new XElement("originalX", valueOriginalX);
            xml.Add(element);

            string valueOriginalY = AppResources.ToString(coord.Kwn.Coordinate.E, 0.001);
            element = new XElement("originalY", valueOriginalY);
            xml.Add(element);

            // The height is written only when the known point has a 3D value and the calculation
            // is 3D. The bool & operator evaluates both sides and gives the same result as &&.
            string valueOriginalH = coord.Kwn.IsExist3D() & Is3D ?
                AppResources.ToString(coord.Kwn.Coordinate.Z, 0.001) : string.Empty;
            element = new XElement("originalH", valueOriginalH);
            xml.Add(element);

            // The exchange values are the observed coordinates of the item, not the transformed
            // ones.
            string valueExchengeX = AppResources.ToString(coord.Obs.Coordinate.N, 0.001);
            element = new XElement("exchangeX", valueExchengeX);
            xml.Add(element);

            string valueExchangeY = AppResources.ToString(coord.Obs.Coordinate.E, 0.001);
            element = new XElement("exchangeY", valueExchangeY);
            xml.Add(element);

            string valueExchangeH = coord.Obs.IsExist3D() && Is3D ?
                AppResources.ToString(coord.Obs.Coordinate.Z, 0.001) : string.Empty;
            element = new XElement("exchangeH", valueExchangeH);
            xml.Add(element);

            string lat = AppResources.ToStringLatLon(dbGPSRawData.Latitude, true);
            element = new XElement("lat", lat);
            xml.Add(element);

            string lon = AppResources.ToStringLatLon(dbGPSRawData.Longitude, true);
            element = new XElement("lon", lon);
            xml.Add(element);

            AntennaVM antenna = new AntennaVM((AntennaVM.Antenna_ID)dbGPSRawData.AntennaID);
            Distance wgsHgt = dbGPSRawData.AntennaHeight + antenna.AntennaOffset;
            string wgsHgtValue = AppResources.ToString(dbGPSRawData.WgsHgt - wgsHgt, 0.001);

            element = new XElement("hgt", wgsHgtValue);
            xml.Add(element);

            // With a geoid file, geoidH is hgt minus the observed local Z. Z is the observed Z, or
            // empty when the observation has no 3D value.
            if (!string.IsNullOrEmpty(dataCenter.JobInfo.GeoidFilePath))
            {
                string geoidH = AppResources.ToString(dbGPSRawData.WgsHgt - wgsHgt - coord.Obs.Coordinate.Z,
                    0.001);
                element = new XElement("geoidH", geoidH);
                xml.Add(element);

                string Z = coord.Obs.IsExist3D() ?
                    AppResources.ToString(coord.Obs.Coordinate.Z, 0.001) : string.Empty;

                element = new XElement("Z", Z);
                xml.Add(element);
            }
            else
            {
                element = new XElement("geoidH", string.Empty);
                xml.Add(element);

                // Without a geoid file, Z repeats the corrected WGS height text.
                element = new XElement("Z", wgsHgtValue);
                xml.Add(element);
            }

            if (coord.Checked)
            {
                // The horizontal value is the SDDiff written by CalcDiff. It is rounded to 0.001.
                string horizontal = AppResources.ToString((Distance)coord.SDDiff, 0.001);
                element = new XElement("horizontal", horizontal);
                xml.Add(element);

                // The item holding an HOffset value writes it as baseH and leaves vertical empty.
                // In CalcDiff only the first checked item gets HOffset.
                if (!double.IsNaN(coord.HOffset))
                {
                    element = new XElement("vertical", string.Empty);
                    xml.Add(element);

                    string offset = !double.IsNaN(coord.HOffset) ? AppResources.ToString((Distance)coord.HOffset, 0.001) : string.Empty;
                    element = new XElement("baseH", offset);
                    xml.Add(element);
                }
                else
                {
                    // Otherwise HDiff is written as vertical. A NaN HDiff is written as empty.
                    string diff = !double.IsNaN(coord.HDiff) ? AppResources.ToString((Distance)coord.HDiff, 0.001) : string.Empty;
                    element = new XElement("vertical", diff);
                    xml.Add(element);

                    element = new XElement("baseH", string.Empty);
                    xml.Add(element);
                }
            }
            else
            {
                // Unchecked items write all three comparison fields empty.
                element = new XElement("horizontal", string.Empty);
                xml.Add(element);

                element = new XElement("vertical", string.Empty);
                xml.Add(element);

                element = new XElement("baseH", string.Empty);
                xml.Add(element);
            }

            return xml;
        }

        /// <summary>
        /// 較差報告
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="soCoordItemInfoList">較差報告用のDbCoordinate</param>
        /// <param name="soRawList">較差報告用のDbGPSRawData</param>
        /// <returns>較差報告出力用の情報</returns>
        private static XElement MakeCoordDifference(DataCenter dataCenter, List<DbSoCoordItemInfo> soCoordItemInfoList, List<ExtendDbGPSRawData> soRawList)
        {
            XElement xml = new XElement("CoordDifference");
            if (dataCenter == null || soCoordItemInfoList == null || soRawList == null)
            {
                return xml;
            }

            // Both lists must have entries, because the header fields come from the first raw
            // record.
            if (!soCoordItemInfoList.Any() ||
                !soRawList.Any())
            {
                return xml;
            }

            ExtendDbGPSRawData firstRaw = soRawList.First();

            XElement element = new XElement("date", firstRaw.MsrDate.ToShortDateString());
            xml.Add(element);

            string processor = firstRaw.GNSSType == 0 ? "ＲＴＫ－ＧＮＳＳ（ＶＲＳ）" : "ＲＴＫ－ＧＰＳ";
            element = new XElement("analysisSoftware", processor);
            xml.Add(element);

            string ellipsoidName = "ＧＲＳ８０";
            element = new XElement("ellipsoidName", ellipsoidName);
            xml.Add(element);

            // RTKBaseID.Value requires the first difference record to carry a base ID.
            element = new XElement("frequencyTypeBase", SetFrequencyTypeBase(dataCenter.DBConnection, firstRaw.RTKBaseID.Value));
            xml.Add(element);

            string type = firstRaw.EnableL5 ? "L1,L2,L5" : "L1,L2";
            element = new XElement("frequencyTypeRover", type);
            xml.Add(element);

            string gnssMode = firstRaw.GNSSType == 0 ? "ネットワーク型RTK" : "RTK-OTF";
            element = new XElement("gnssType", gnssMode);
            xml.Add(element);

            element = new XElement("no", dataCenter.JobInfo.CoordinateSystemNo);
            xml.Add(element);

            string geoidName = !string.IsNullOrEmpty(dataCenter.JobInfo.GeoidFilePath) ? Path.GetFileNameWithoutExtension(dataCenter.JobInfo.GeoidFilePath) : string.Empty;
            element = new XElement("geoidName", geoidName);
            xml.Add(element);

            // The shared builders write the header blocks under StakeoutHeaderBase and
            // StakeoutHeaderRover tags. The rover block describes the first difference record.
            XElement headerBase = MakeSyuboHeaderBase(dataCenter, firstRaw.RTKBaseID.Value, "StakeoutHeaderBase");
            xml.Add(headerBase);

            XElement headerRover = MakeSyuboHeaderRover(firstRaw, "StakeoutHeaderRover");
            xml.Add(headerRover);

            // The two lists are paired by index, as GetRawData built them together. If their
            // counts differ, no StakeoutCoord is written.
            if (soCoordItemInfoList.Count() == soRawList.Count())
            {
                for (int i = 0; i < soCoordItemInfoList.Count(); i++)
                {
                    DbSoCoordItemInfo item = soCoordItemInfoList[i];
                    ExtendDbGPSRawData raw = soRawList[i];

                    XElement coord = MakeCoord(dataCenter, item, raw);
                    xml.Add(coord);
                }
            }

            return xml;
        }

        /// <summary>
        /// 較差報告
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="soCoordItemInfo">較差報告用のDbCoordinate</param>
        /// <param name="soRawData">較差報告用のDbGPSRawData</param>
        /// <returns>較差報告出力用の情報</returns>
        private static XElement MakeCoord(DataCenter dataCenter, DbSoCoordItemInfo soCoordItemInfo, DbGPSRawData soRawData)
        {
            XElement xml = new XElement("StakeoutCoord");

            if (dataCenter == null || soCoordItemInfo == null || soRawData == null)
            {
                return xml;
            }

            // PointID was set to the target coordinate in GetRawData, so this shows the target
            // point's name.
            var point = DbPointNameControl.SearchDB(dataCenter.DBConnection, soRawData.PointID);
            string pointName = point != null ? point.PointName : string.Empty;
            XElement element = new XElement("pointName", pointName);
            xml.Add(element);

            element = new XElement("solutionType", "FIX");
            xml.Add(element);

            // The original values are those of the target coordinate, looked up by PointID.
            DbCoordinate stakeout = DbCoordinate.SearchDB(dataCenter.DBConnection, soRawData.PointID);
            string valueOriginalX = AppResources.ToString(stakeout.CoordValue.N, 0.001);
            element = new XElement("originalX", valueOriginalX);
            xml.Add(element);

            string valueOriginalY = AppResources.ToString(stakeout.CoordValue.E, 0.001);
            element = new XElement("originalY", valueOriginalY);
            xml.Add(element);

            string valueOriginalH = stakeout.CoordValue.IsExist3D() ?
                AppResources.ToString(stakeout.CoordValue.Z, 0.001) : string.Empty;
            element = new XElement("originalH", valueOriginalH);
            xml.Add(element);

            // The observation values are those of the staked-out coordinate, found through SO_ID.
            DbCoordinate observe = DbCoordinate.SearchDB(dataCenter.DBConnection, (int)soCoordItemInfo.SO_ID);
            string valueObserveX = AppResources.ToString(observe.CoordValue.N, 0.001);
            element = new XElement("observationX", valueObserveX);
            xml.Add(element);

            string valueObserveY = AppResources.ToString(observe.CoordValue.E, 0.001);
            element = new XElement("observationY", valueObserveY);
            xml.Add(element);

            string valueObserveH = observe.CoordValue.IsExist3D() ?
                AppResources.ToString(observe.CoordValue.Z, 0.001) : string.Empty;
            element = new XElement("observationH", valueObserveH);
            xml.Add(element);

            string lat = AppResources.ToStringLatLon(soRawData.Latitude, true);
            element = new XElement("lat", lat);
            xml.Add(element);

            string lon = AppResources.ToStringLatLon(soRawData.Longitude, true);
            element = new XElement("lon", lon);
            xml.Add(element);

            AntennaVM antenna = new AntennaVM((AntennaVM.Antenna_ID)soRawData.AntennaID);
            Distance wgsHgt = soRawData.AntennaHeight + antenna.AntennaOffset;
            string wgsHgtValue = AppResources.ToString(soRawData.WgsHgt - wgsHgt, 0.001);

            element = new XElement("hgt", wgsHgtValue);
            xml.Add(element);

            // With a geoid file, geoidH is the corrected WGS height minus the observed local Z,
            // and Z is the target's stored height.
            if (!string.IsNullOrEmpty(dataCenter.JobInfo.GeoidFilePath))
            {
                string geoidH = AppResources.ToString(soRawData.WgsHgt - wgsHgt - observe.CoordValue.Z,
                    0.001);
                element = new XElement("geoidH", geoidH);
                xml.Add(element);

                string Z = stakeout.CoordValue.IsExist3D() ?
                    AppResources.ToString(stakeout.CoordValue.Z, 0.001) : string.Empty;

                element = new XElement("Z", Z);
                xml.Add(element);
            }
            else
            {
                element = new XElement("geoidH", string.Empty);
                xml.Add(element);

                // Without a geoid file, Z repeats the corrected WGS height text.
                element = new XElement("Z", wgsHgtValue);
                xml.Add(element);
            }

            if (stakeout != null && observe != null)
            {
                // The difference is observed minus target. Example: observed N 100.012 against
                // target 100.000 gives deltaX 0.012. deltaH is written only when the difference
                // has a 3D value.
                Coordinate diff = RoundCalc.Subtract(observe.CoordValue, stakeout.CoordValue);
                string deltaX = AppResources.ToString(diff.N, 0.001);
                element = new XElement("deltaX", deltaX);
                xml.Add(element);

                string deltaY = AppResources.ToString(diff.E, 0.001);
                element = new XElement("deltaY", deltaY);
                xml.Add(element);

                string deltaH = diff.IsExist3D() ?
                    AppResources.ToString(diff.Z, 0.001) : string.Empty;

                element = new XElement("deltaH", deltaH);
                xml.Add(element);
            }
            else
            {
                string noValue = string.Empty;
                element = new XElement("deltaX", noValue);
                xml.Add(element);

                element = new XElement("deltaY", noValue);
                xml.Add(element);

                element = new XElement("deltaH", noValue);
                xml.Add(element);
            }

            return xml;
        }

        /// <summary>
        /// DBGPSRawDataを拡張したクラス
        /// </summary>
        private class ExtendDbGPSRawData : DbGPSRawData
        {
            /// <summary>
            /// 取得したデータ種別を取得または設定する
            /// </summary>
            public Type Type { get; set; }

            /// <summary>
            /// オブジェクトの新しいインスタンスを初期化します
            /// </summary>
            /// <param name="data">拡張元のデータ</param>
            public ExtendDbGPSRawData(DbGPSRawData data)
            {
                // The constructor copies every listed property of the source record onto the new
                // instance. Properties not assigned here keep their default values in the copy,
                // and Type starts as None until the caller sets it.
                this.CoordID = data.CoordID;
                this.EpocNum = data.EpocNum;
                this.Latitude = data.Latitude;
                this.Longitude = data.Longitude;
                this.WgsHgt = data.WgsHgt;
                this.AntennaID = data.AntennaID;
                this.AntennaHeight = data.AntennaHeight;
                this.AntennaTotalHeight = data.AntennaTotalHeight;
                this.MsrDate = data.MsrDate;
                this.NumSatellite = data.NumSatellite;
                this.RMS = data.RMS;
                this.PDOP = data.PDOP;
                this.HDOP = data.HDOP;
                this.VDOP = data.VDOP;
                this.SatelliteG = data.SatelliteG;
                this.SatelliteJ = data.SatelliteJ;
                this.SatelliteR = data.SatelliteR;
                this.SatelliteE = data.SatelliteE;
                this.SatelliteC = data.SatelliteC;
                this.ReceiverID = data.ReceiverID;
                this.ReceiverName = data.ReceiverName;
                this.ElevationMask = data.ElevationMask;
                this.MinSVs = data.MinSVs;
                this.EnableL5 = data.EnableL5;
                this.GNSSType = data.GNSSType;
                this.RTKBaseID = data.RTKBaseID;
                this.VCVxx = data.VCVxx;
                this.VCVxy = data.VCVxy;
                this.VCVxz = data.VCVxz;
                this.VCVyy = data.VCVyy;
                this.VCVyz = data.VCVyz;
                this.VCVzz = data.VCVzz;
                this.AlignmentStatus = data.AlignmentStatus;
                this.VelocityHeading = data.VelocityHeading;
                this.VelocityHorizontal = data.VelocityHorizontal;
                this.VelocityVertical = data.VelocityVertical;
                this.MotionState = data.MotionState;
                this.TiltPitch = data.TiltPitch;
                this.TiltRoll = data.TiltRoll;
                this.TiltYaw = data.TiltYaw;
                this.TiltPitchPrecision = data.TiltPitchPrecision;
                this.TiltRollPrecision = data.TiltRollPrecision;
                this.TiltYawPrecision = data.TiltYawPrecision;
                this.GroundLatitude = data.GroundLatitude;
                this.GroundLongitude = data.GroundLongitude;
                this.GroundWgsHgt = data.GroundWgsHgt;
                this.PointID = data.PointID;
            }
        }
    }
}
