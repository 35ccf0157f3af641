/*
 * Provides the total-station measurement screen for cross-section coordinate survey, plus static
 * helpers that the GNSS version also calls. RecordXSection turns raw data into a coordinate in the
 * database and returns its ID. RecordXSectionLog looks that ID up in ListXSec and writes a log
 * entry. GetPointName proposes the next point name from the stored add-string, the name increment
 * and the last measured name. It avoids names already in the list. Completed measurements are
 * recorded automatically when the cross-section record-type setting is Record.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.DBManager;


namespace ObveDex.Mobile.App
{
    public class SurveyXSectionCoordMeasureTSView : BaseMeasureTSView
    {
        /// <summary>
        /// Hides the base OptionMenuItem enum. StationSetupMenu is an alias with the same value as
        /// StationSetup.
        /// </summary>
        public new enum OptionMenuItem
        {
            StationSetup,
            StationSetupMenu = StationSetup,
        }

        public SurveyXSectionCoordMeasureTSView(DataCenter dataCenter, Communications.TSControl tsControl, TargetSetData targetSet)
            : base(dataCenter, tsControl, targetSet)
        {
            ViewTitle = Resources.CommonTitle_Measure;

            // サブ情報バーのテキストを初期化
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(String.Empty);
            ButtonOK.TextMain = Resources.CommonCaption_Record;

            PointName.Item = GetPointName(dataCenter.CoordinateControlList.ListXSec);
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(PointName.Item);
        }

        /// <summary>
        /// Reports this screen's measurements as three-dimensional.
        /// </summary>
        public override Dimention Dimention { get { return Dimention.Dimention_3D; } }

        /// <summary>
        /// Loaded in OnPageCreated. Both completion handlers read RecordType from it.
        /// </summary>
        private SurveyXSectionMeasureSettingPrmIO MeasureSettingPrm { get; set; }

        public override int DefaultMeasureTabPageIndex
        {
            get { return GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.PageCoordinate); }
        }
        public override void OnPageCreated()
        {
            try
            {
                base.OnPageCreated();

                MeasureSettingPrm = new SurveyXSectionMeasureSettingPrmIO();
                MeasureSettingPrm.Read();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// The base handler runs first. The data recorded is TSRawDataMeasured, and TSRawData is
        /// then emptied.
        /// </summary>
        public override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);

                // 観測データ記録
                int coordID = 0;
                RecordXSection(this.DataCenter, this.Station, TSRawDataMeasured, ref coordID);
                RecordXSectionLog(this.DataCenter, coordID);

                // メッセージ表示
                MesBox.ShowRecordMessage(null);

                // 観測データをクリア
                this.TSRawData.Empty();

                PointName.Item = GetPointName(this.DataCenter.CoordinateControlList.ListXSec);
                TitleMessage.TextMain = BaseMeasure.MeasureMessage(PointName.Item);

                ClearMsrData(true);

                PreMeasureSetup();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }


        /// <summary>
        /// Builds the coordinate from DataCenter.GetTargetCoordinate and uses the raw data's own
        /// point name. AddToDB_NewCoordData receives an empty string and sets coordID through ref.
        /// </summary>
        internal static void RecordXSection(DataCenter dataCenter, Station station, BaseRawData rawData, ref int coordID)
        {
            SurveyCoordinate coord = new SurveyCoordinate();
            coord.Coordinate = dataCenter.GetTargetCoordinate(rawData, false);
            coord.PointName = rawData.PointName;
            XSecCoordMeasureControl.AddToDB_NewCoordData(dataCenter, coord, rawData, String.Empty, ref coordID);
        }

        /// <summary>
        /// Returns true whenever dataCenter is non-null, even if the coordinate is not found or
        /// nothing is logged.
        /// </summary>
        internal static bool RecordXSectionLog(DataCenter dataCenter, int coordID)
        {
            if (dataCenter != null)
            {
                SurveyCoordinate surveyCoord = FindSurveyCoordinate(dataCenter, coordID);
                LogWriteSurveyCoordinate(dataCenter, surveyCoord);

                return true;
            }

            return false;
        }


        /// <summary>
        /// Gives null for a null dataCenter, a coordID of 0, or an ID not present in ListXSec.
        /// Otherwise it converts the found entry with CoordinateControl.ConvertToSurveyCoordinate.
        /// </summary>
        public static SurveyCoordinate FindSurveyCoordinate(DataCenter dataCenter, int coordID)
        {
            if (dataCenter != null && coordID != 0)
            {
                DbCoordinate coord = dataCenter.CoordinateControlList.ListXSec.Find(input => input.CoordID == coordID);
                if (coord != null)
                {
                    return CoordinateControl.ConvertToSurveyCoordinate(coord);
                }
            }

            return null;
        }

        /// <summary>
        /// Logs only when the log writer, the current station and the coordinate are all present.
        /// The entry is wrapped between LogStart with the cross-section coordinate tag and LogEnd.
        /// </summary>
        private static bool LogWriteSurveyCoordinate(DataCenter dc, SurveyCoordinate coord)
        {
            if (dc != null && dc.LogWriter != null && dc.CurrentStation != null && coord != null)
            {
                LogRecord logger = new LogRecord(dc.LogWriter, dc.CurrentStation);
                logger.LogStart(TagNo.SvyXSectionCoordCoord);
                logger.LogOutCoord(coord.PointName, coord.Coordinate);
                logger.LogEnd();

                return true;
            }

            return false;
        }


        /// <summary>
        /// Starts from nextAdd, which is the configured add-string incremented once. If the last
        /// measured name, incremented the same way, equals nextAdd, that name is returned directly.
        /// Otherwise the add-string is incremented by growing multiples of the increment until the
        /// result is not already a point name in the list.
        /// </summary>
        internal static string GetPointName(List<DbCoordinate> listSv)
        {
            XSecCoordMeasurePrmIO prmSet = new XSecCoordMeasurePrmIO();
            prmSet.Read();

            NamePrmIO namePrm = new NamePrmIO();
            namePrm.Read();

            string nextAdd = PointNameUtility.IncrementPointName(prmSet.AddString, namePrm.Increment);

            // Getting the last name sorts listSv in place, so the caller's list ends up ordered by
            // descending CoordID.
            string last = GetLastMeasurePointName(listSv);
            // With no earlier measurement, nextAdd is returned without checking for duplicates.
            if (string.IsNullOrEmpty(last) == false)
            {
                last = PointNameUtility.IncrementPointName(last, namePrm.Increment);
                if (nextAdd == last)
                    return nextAdd;
                else
                {
                    string tmpStr = nextAdd;
                    int idx = namePrm.Increment;
                    string tmpStr2 = string.Empty;
                    // The lambda reads tmpStr as it stands on each pass, so every candidate is
                    // checked against the list's point names.
                    while (listSv.Any(x => x.PointCtrl.PointName == tmpStr))
                    {
                        idx += namePrm.Increment;
                        tmpStr2 = tmpStr;
                        tmpStr = PointNameUtility.IncrementPointName(prmSet.AddString, idx);
                        // Stops when another increment produces the same name as before. Without
                        // this check, the loop could run forever on a name that does not change.
                        if (tmpStr2 == tmpStr)
                            break;
                    }

                    return tmpStr;
                }
            }

            return nextAdd;
        }

        /// <summary>
        /// Sorts by descending CoordID so index 0 holds the highest ID. When Util.Find gives null
        /// for index 0, the result is an empty string.
        /// </summary>
        private static string GetLastMeasurePointName(List<DbCoordinate> listSv)
        {
            if (listSv != null)
            {
                listSv.Sort((a, b) =>
                {
                    // Subtracting b's ID from a's gives the descending order.
                    return b.CoordID - a.CoordID;
                });

                DbCoordinate item = Util.Find(listSv, 0);
                if (item != null)
                {
                    return item.PointCtrl.PointName;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Auto-records only when the stored RecordType is Record. Exceptions, including those from
        /// the base handler, are shown through MesBox.
        /// </summary>
        protected override void OnMeasureCompleted(TSRawData tsRawData)
        {
            try
            {
                base.OnMeasureCompleted(tsRawData);

                if (MeasureSettingPrm.RecordType == TargetSetData.TargetRecordType.Record)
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

                // A manual measurement is recorded only when it has a slope distance and the
                // record-type setting is Record.
                if (tsRawData.SlopeDistance != Distance.DataEmpty &&
                    MeasureSettingPrm.RecordType == TargetSetData.TargetRecordType.Record)
                {
                    OnMeasureAndRecord(true);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Adds a Station Setup entry to the base menu only when the connected instrument style is
        /// not GNSS.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> ret = base.OptionMenuDatas;

                // GNSSの[観測]画面ではステーションセットアップは表示しない
                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                    SelectItemData.AddMenuItem(Resources.MainMenu_StationSetup, OptionMenuItem.StationSetup, ref ret);

                return ret;
            }
        }
    }
}
