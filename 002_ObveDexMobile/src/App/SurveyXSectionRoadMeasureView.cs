/*
 * Records total station shots against a chosen road cross-section and names them. A shot is
 * recorded on OK, or straight after measuring when the measurement setting says Record. Recording
 * first places the shot on the current section. RecordXSection then stores the coordinate, the raw
 * observation and a measured-point row under the section's station entry, all in one transaction.
 * RecordXSectionLog logs the newest point of that entry, and GetPointName derives the next name
 * and checks it against the in-memory list of section points that RecordXSection extends after
 * each commit. The GNSS view reuses these static methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路横断(放射)測量の測定画面(TS)
    /// 選んだ横断面に対して観測点を記録する。記録は、座標（XRadialMeasure で記録）・観測データ・
    /// 横断の測点（XRadialMeasurePnts、無ければ作る）の計測点（XRadialMeasurePnt）として保存する。
    /// </summary>
    public class SurveyXSectionRoadMeasureView : BaseMeasureTSView
    {
        /// <summary>
        /// オプションメニューの項目
        /// </summary>
        public new enum OptionMenuItem
        {
            /// <summary>横断の管理</summary>
            XSecRoadXSecManagerMenu,
            /// <summary>測設</summary>
            StationSetupMenu,
            /// <summary>標尺の管理</summary>
            XSecRoadPoleManagerMenu,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SurveyXSectionRoadMeasureView(DataCenter dataCenter, Communications.TSControl tsControl, TargetSetData targetSet, XSecRoadData xSecRoadData)
            : base(dataCenter, tsControl, targetSet)
        {
            this.Data = xSecRoadData;
            ViewTitle = Resources.Menu_Survey_XSection_Road;
            ButtonOK.TextMain = Resources.CommonCaption_Record;

            // 点名は横断名と測点名加算から作り、タイトルはその点名で作る
            PointName.Item = GetPointName(xSecRoadData);
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(PointName.Item);
        }

        /// <summary>
        /// 横断データ
        /// </summary>
        private XSecRoadData Data { get; set; }

        private SurveyXSectionMeasureSettingPrmIO MeasureSettingPrm { get; set; }

        /// <summary>
        /// 3次元のみ
        /// </summary>
        public override Dimention Dimention { get { return Dimention.Dimention_3D; } }

        /// <summary>
        /// 座標のページを最初に表示する
        /// </summary>
        public override int DefaultMeasureTabPageIndex
        {
            get { return GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.PageCoordinate); }
        }

        /// <summary>
        /// オプションメニュー
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Resources.CommonItem_XSection, OptionMenuItem.XSecRoadXSecManagerMenu, ref list);
                SelectItemData.AddMenuItem(Resources.MainMenu_StationSetup, OptionMenuItem.StationSetupMenu, ref list);
                SelectItemData.AddMenuItem(Resources.SurveyXSectionWidth_PoleManage, OptionMenuItem.XSecRoadPoleManagerMenu, ref list);
                return list;
            }
        }

        public override void OnPageCreated()
        {
            try
            {
                base.OnPageCreated();

                // Until this runs, MeasureSettingPrm is null, so the measurement handlers never
                // record automatically.
                MeasureSettingPrm = new SurveyXSectionMeasureSettingPrmIO();
                MeasureSettingPrm.Read();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 記録：観測点を横断面に対して記録し、ログを書き、次の点名を用意する。
        /// 横断面が無い、横断面に対して位置が求められない場合は記録しない。
        /// </summary>
        public override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                // The base OK handling runs first. Every failure below, including a database
                // exception rethrown from RecordXSection, ends in a message box instead of
                // propagating.
                base.OnButtonOKClick(sender, e);

                XSection xSection = (this.Data != null) ? this.Data.GetXSection() : null;
                if (xSection == null)
                {
                    MesBox.ShowWarning(Resources.CommonMessage_NoXSectionData);
                    return;
                }
                // The computed coordinate is used only to check that the shot can be placed on the
                // section.
                Coordinate coordinate = this.DataCenter.GetTargetCoordinate(TSRawDataMeasured, false);
                XSecRoadViewData viewData = new XSecRoadViewData();
                if (!viewData.Calc(this.DataCenter, xSection, coordinate))
                {
                    MesBox.ShowWarning(Resources.CommonMessage_CannotCalcXSection);
                    return;
                }

                // TSRawDataMeasured itself is passed, so RecordXSection writes the point name and
                // IDs into that object.
                int sectionIndex = 0;
                RecordXSection(this.DataCenter, xSection, viewData.CalcResult, this.Station, TSRawDataMeasured, PointName.Item, ref sectionIndex);
                RecordXSectionLog(this.DataCenter, xSection, sectionIndex);

                MesBox.ShowRecordMessage(null);

                // Clears the reading, takes a fresh name (the list now holds the point just
                // stored), refreshes the title, clears the display and prepares the next
                // measurement.
                this.TSRawData.Empty();

                PointName.Item = GetPointName(this.Data);
                TitleMessage.TextMain = BaseMeasure.MeasureMessage(PointName.Item);

                ClearMsrData(true);

                PreMeasureSetup();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        protected override void OnMeasureCompleted(TSRawData tsRawData)
        {
            try
            {
                base.OnMeasureCompleted(tsRawData);

                // 記録の設定の場合は測定と同時に記録する
                if (MeasureSettingPrm != null && MeasureSettingPrm.RecordType == TargetSetData.TargetRecordType.Record)
                {
                    OnMeasureAndRecord(true);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        public override void OnManualMeasureCompleted(TSRawData tsRawData)
        {
            try
            {
                base.OnManualMeasureCompleted(tsRawData);

                // 距離の無い手動観測は自動記録しない
                if (tsRawData.SlopeDistance != Distance.DataEmpty &&
                    MeasureSettingPrm != null && MeasureSettingPrm.RecordType == TargetSetData.TargetRecordType.Record)
                {
                    // A manual entry with angles only has DataEmpty as its slope distance and
                    // waits for OK instead.
                    OnMeasureAndRecord(true);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #region 記録
        /// <summary>
        /// 次に記録する点名
        /// 横断名に測点名加算を付けた名前。その名前の観測点がもう横断の観測点にあれば、
        /// 点名の増分ずつ進めた名前のうち使われていないもの。
        /// </summary>
        /// <param name="data">横断データ</param>
        /// <returns>点名（横断が無い場合は測点名加算だけ）</returns>
        internal static string GetPointName(XSecRoadData data)
        {
            // Both settings are read from storage on every call, so a changed add string or
            // increment applies to the next name.
            XSecCoordMeasurePrmIO setting = new XSecCoordMeasurePrmIO();
            setting.Read();
            NamePrmIO namePrm = new NamePrmIO();
            namePrm.Read();

            XSection xSection = (data != null) ? data.GetXSection() : null;
            // Base name = section name + add string; with no section it is the add string alone.
            // Example: section "No5" with add string "-" gives "No5-".
            string baseName = ((xSection != null) ? xSection.Name : string.Empty) + setting.AddString;

            // Any missing link on the way to the section point list gives null, which skips the
            // duplicate check.
            List<DbCoordinate> listRoad = (data != null && data.DataCenter != null && data.DataCenter.CoordinateControlList != null)
                ? data.DataCenter.CoordinateControlList.ListXSecRoad : null;
            return GetUnusedPointName(baseName, namePrm.Increment, listRoad);
        }

        /// <summary>
        /// baseName が使われていなければ baseName、使われていれば増分ずつ進めた名前のうち最初の未使用のもの。
        /// 進めても名前が変わらなくなった場合はその名前を返す。
        /// </summary>
        internal static string GetUnusedPointName(string baseName, int increment, List<DbCoordinate> list)
        {
            string name = baseName;
            // With no list, or an empty one, the base name is returned unchanged.
            if (list == null)
            {
                return name;
            }
            int idx = 0;
            // Each pass checks the current candidate against every stored point name; entries
            // without point control are ignored.
            while (list.Any(x => x.PointCtrl != null && x.PointCtrl.PointName == name))
            {
                idx += increment;
                // Always increments from baseName by the accumulated offset. The candidates are
                // therefore base+increment, base+2·increment and so on, not repeated steps from
                // the last candidate.
                string next = PointNameUtility.IncrementPointName(baseName, idx);
                // If the candidate stops changing, the loop ends and returns a name that may
                // already be in use. With an increment of 0 the offset never grows, so the loop
                // ends by the second pass at the latest.
                if (next == name)
                {
                    break;
                }
                name = next;
            }
            return name;
        }

        /// <summary>
        /// 観測点を横断面の計測点として記録する
        /// 横断の測点（名前と累加距離が同じもの）が無ければ作り、その ID を sectionIndex に返す。
        /// 座標は観測から求め、観測データと共に 1 つのトランザクションで保存する。
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="xSection">横断面</param>
        /// <param name="fromXSectionResult">横断面からの位置（座標の計算に使わない。横断面に対して位置が求められたことの確認用）</param>
        /// <param name="station">測設局</param>
        /// <param name="rawData">観測データ（点名・座標ID・局が入る）</param>
        /// <param name="pointName">点名</param>
        /// <param name="sectionIndex">記録した横断の測点 ID</param>
        /// <returns>記録した場合 true</returns>
        internal static bool RecordXSection(DataCenter dataCenter, XSection xSection, FromXSectionResult fromXSectionResult, Station station, BaseRawData rawData, string pointName, ref int sectionIndex)
        {
            // Nothing is stored without a data centre, a database connection, a section, raw data
            // and a centre-line offset in the section result; sectionIndex then stays unchanged.
            if (dataCenter == null || dataCenter.DBConnection == null || xSection == null || rawData == null || !fromXSectionResult.FromCenterLine.HasValue)
            {
                return false;
            }

            // The coordinate is recomputed from the raw data, marked as measured by this function
            // and stamped with the observation's time.
            SurveyCoordinate coord = new SurveyCoordinate();
            coord.Coordinate = dataCenter.GetTargetCoordinate(rawData, false);
            coord.PointName = pointName;
            coord.DataSource = SurveyCoordinate.DataSourceT.Measure;
            coord.RecordedFunction = SurveyCoordinate.RecordedFunctionT.XRadialMeasure;
            coord.TimeStamp = rawData.TimeStamp;

            try
            {
                // All database writes from here to the commit succeed or fail together.
                dataCenter.DBConnection.BeginTransaction();

                // 横断の測点
                XRadialMeasurePnts pnts = FindMeasurePnts(dataCenter, xSection);
                // The station entry is matched by name and cumulative distance and created only
                // when there is no match, so repeated shots on one section share it.
                if (pnts == null)
                {
                    pnts = new XRadialMeasurePnts();
                    pnts.Name = xSection.Name;
                    pnts.CumulativeDist = xSection.CumulativDist;
                    XRadialMeasureControl.AddToDBXRadialMeasurePnts(dataCenter, pnts);
                }

                // 座標と観測データ
                CoordinateControl.AddToDB_Coordinate(dataCenter, coord);
                // CoordID is read after AddToDB_Coordinate, so the insert has to come first; the
                // stored row is then read back to get its point ID.
                rawData.PointName = pointName;
                rawData.CoordID = coord.CoordID;
                DbCoordinate dbCoord = DbCoordinate.SearchDB(dataCenter.DBConnection, coord.CoordID);
                rawData.PointID = dbCoord.PointCtrl.PointID;
                if (station != null)
                {
                    rawData.StationID = station.StationID;
                }
                // 計測点
                XRadialMeasurePnt pnt = new XRadialMeasurePnt();
                pnt.XRadialMeasurePntsID = pnts.XRadialMeasurePntsID;
                // GNSS data goes to the GNSS table, and its RawID is read from the ref variable
                // after the insert. Every other type is treated as TS data, so exactly one of the
                // two raw IDs is set.
                GNSSRawData gnssRawData = rawData as GNSSRawData;
                if (gnssRawData != null)
                {
                    RawDataControl.AddToDB_GNSSRawData(dataCenter, ref gnssRawData);
                    pnt.TSRawID = null;
                    pnt.GPSRawID = gnssRawData.RawID;
                }
                else
                {
                    RawDataControl.AddToDB_TSRawData(dataCenter, (TSRawData)rawData);
                    pnt.TSRawID = rawData.RawID;
                    pnt.GPSRawID = null;
                }
                // Points recorded here are marked as having no pole.
                pnt.PoleExist = false;
                pnt.TblXRadialMeasurePnt.AddToDB(dataCenter.DBConnection);

                dataCenter.DBConnection.CommitTransaction();

                // 横断の観測点の一覧に加える（点名の重複判定と地図の表示に使う）
                if (dataCenter.CoordinateControlList != null && dataCenter.CoordinateControlList.ListXSecRoad != null && dbCoord != null)
                {
                    // The list is extended only after the commit, so a rolled-back record never
                    // appears in it; GetPointName then skips this name.
                    dataCenter.CoordinateControlList.ListXSecRoad.Add(dbCoord);
                }
                // sectionIndex is set only when the record succeeds.
                sectionIndex = pnts.XRadialMeasurePntsID;
                return true;
            }
            catch
            {
                // Any failure undoes the partial writes, and the exception is rethrown to the
                // caller's handler.
                dataCenter.DBConnection.RollBackTransaction();
                throw;
            }
        }

        /// <summary>
        /// 横断面と名前・累加距離が同じ横断の測点（無ければ null）
        /// </summary>
        private static XRadialMeasurePnts FindMeasurePnts(DataCenter dataCenter, XSection xSection)
        {
            // Loads the full list of station entries; the first entry whose name and cumulative
            // distance exactly equal the section's is returned.
            List<XRadialMeasurePnts> list = XRadialMeasureControl.GetXRadialMeasurePntsListFromDB(dataCenter);
            if (list == null)
            {
                return null;
            }
            return list.Find(item => item.Name == xSection.Name && item.CumulativeDist == xSection.CumulativDist);
        }

        /// <summary>
        /// 横断の測点の観測点をログに書く（横断名・追番と、各観測点の座標と観測データ）
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="xSection">横断面</param>
        /// <param name="sectionIndex">横断の測点 ID（RecordXSection の結果）</param>
        /// <returns>書いた場合 true</returns>
        internal static bool RecordXSectionLog(DataCenter dataCenter, XSection xSection, int sectionIndex)
        {
            // Nothing is logged without a log writer, a current station, a section and a positive
            // entry ID, so the 0 left by a failed record is skipped.
            if (dataCenter == null || dataCenter.LogWriter == null || dataCenter.CurrentStation == null || xSection == null || sectionIndex <= 0)
            {
                return false;
            }
            List<XRadialMeasurePnt> pnts = XRadialMeasureControl.GetXRadialMeasurePntListFromDB(dataCenter, sectionIndex);
            if (pnts == null || pnts.Count == 0)
            {
                return false;
            }
            // 最後に記録した観測点
            XRadialMeasurePnt last = pnts[pnts.Count - 1];
            // The coordinate is found through the point's TS or GNSS raw ID; if none is found,
            // nothing is logged.
            SurveyCoordinate coord = XRadialTool.SearchSurveyCoordinateFromRawID(dataCenter, last.TSRawID, last.GPSRawID);
            if (coord == null)
            {
                return false;
            }

            // One log record holds the section name, its cumulative distance and the point's name
            // and coordinate.
            LogRecord logger = new LogRecord(dataCenter.LogWriter, dataCenter.CurrentStation);
            logger.LogStart(TagNo.SvyXSectionRoad);
            logger.LogOutValue(AtrNo.SvXSec_XSectionName, xSection.Name);
            logger.LogOutValue(AtrNo.SvXSec_Cumulative, xSection.CumulativDist);
            logger.LogOutCoord(coord.PointName, coord.Coordinate);
            logger.LogEnd();
            return true;
        }
        #endregion
    }
}
