/*
 * Fills the settings screen shown before a traverse additional-point survey and writes its values
 * back to the station. OnInitialzeView looks up the last stored station. When its point names are
 * found, it prefills the instrument name, a true height taken from that station's first point, the
 * back-sight name and the station's weather, instrument and observer values. Otherwise it shows
 * defaults and reads those values from saved parameter files. DoWork copies the view values into
 * TraverseData.TraverseStation, writes the height stack and can validate the names; SetHAngle
 * separately brings the instrument to face 1 and, when communication is Same, zeroes its
 * horizontal angle.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using din = ObveDex.Mobile.Common.Distance;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 主画面：トラバース測量(追加点測量)設定
    /// </summary>
    public class SurveyTraverseStationInfoView : BaseView
    {

        public SurveyTraverseStationInfoView(TraverseData data)
        {
            TraverseData = data;
            Initalize();
        }

        private void Initalize()
        {
            // Rows are added in display order: instrument name, height, height-recording way and
            // back sight.
            ViewList = new List<BaseViewObject>();

            LayoutType = Common.LayoutType.Setting;
            ViewTitle = Properties.Resources.SurveyTraverseTitle_Settings; // 追加点測量 設定
            // 機械点名
            ViewInstrumentName = new ViewString();
            ViewInstrumentName.TextMain = Properties.Resources.CommonCaption_Instrument; // 機械点
            ViewList.Add(ViewInstrumentName);


            // 機械高
            ViewInstrumentHeight = new ViewDistance();
            ViewInstrumentHeight.TextMain = Properties.Resources.StationDetail_Height_HI;
            ViewInstrumentHeight.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // The height row keeps an input history under this stack path; WriteStack and
            // OnSetStackItems work on it.
            ViewInstrumentHeight.StackPath = StackTool.GetStackPath(null, "TraverseMeasure\\InstHieght");
            ViewList.Add(ViewInstrumentHeight);
            //機械高記録
            ViewHeightInstWay = new ViewInstrumentHeightWay();
            // SetInstance links the height-recording row to the height row; OnInitialzeView and
            // GetViewData work through the recording row's InstrumnetHeightData.
            ViewHeightInstWay.SetInstance(ViewInstrumentHeight, false);
            ViewList.Add(ViewHeightInstWay);
            // BS
            ViewBackSightName = new ViewString();
            ViewBackSightName.TextMain = Properties.Resources.CommonCaption_BS; // 後視
            ViewList.Add(ViewBackSightName);

        }

        protected TraverseData TraverseData { get; set; }

        /// <summary>
        /// 局ID
        /// </summary>
        public int StationID { get; set; }
        /// <summary>
        /// 機械点名
        /// </summary>
        public ViewString ViewInstrumentName { get; private set; }
        /// <summary>
        /// 機械高
        /// </summary>
        public ViewDistance ViewInstrumentHeight { get; private set; }
        /// <summary>
        /// 機械高記録
        /// </summary>
        public ViewInstrumentHeightWay ViewHeightInstWay { get; private set; }
        /// <summary>
        /// 後視点名
        /// </summary>
        public ViewString ViewBackSightName { get; private set; }

        public override void OnInitialzeView()
        {
            DataCenter dataCenter = TraverseData.DataCenter;
            TraverseData td = TraverseData;
            TsuikaiStation traverseStation = td.TraverseStation;
            if (td != null && dataCenter != null)
            {
                // The lookup uses the current station's ID; GetLastStation decides which stored
                // row is used.
                DbTkStation dbTkStation = GetLastStation(dataCenter, td.TraverseStation.StationID);
                if (dbTkStation != null)
                {
                    string instrumentName = string.Empty;
                    string backSightName = string.Empty;
                    // A count above zero means names were found for the stored station; zero or
                    // less falls back to the defaults.
                    if (TraverseStationTool.GetLastPointName(dataCenter, dbTkStation, ref instrumentName, ref backSightName) > 0)
                    {
                        ViewInstrumentName.Item = instrumentName;
                        InstrumnetHeightData heightData = new InstrumnetHeightData();
                        // The height is entered as a true height whose value is the target height
                        // of the stored station's first point, with both other distances zero.
                        heightData.SetInstrumentHeight(
                            GetTargetHeight(dataCenter, dbTkStation), new din(0.0),new din(0.0),HeightMeasurementType.TrueHeight);
                        ViewHeightInstWay.InstrumnetHeightData = heightData;
                        // The back-sight field takes the stored station's name, not the
                        // backSightName returned by GetLastPointName.
                        ViewBackSightName.Item = dbTkStation.StationName;

                        // Weather, wind, temperature, pressure, instrument and observer values are
                        // carried over from the stored station onto the current one.
                        traverseStation.WeatherCode = dbTkStation.WeatherCode;
                        traverseStation.WindCode = (WindScale) dbTkStation.WindScale;
                        traverseStation.Temparature = dbTkStation.Temperature;
                        traverseStation.Pressure = dbTkStation.Pressure;
                        traverseStation.ModelName = dbTkStation.ModelName;
                        traverseStation.SerialNO = dbTkStation.SerialNo;
                        traverseStation.Observer = dbTkStation.Observer;
                    }
                    else
                    {
                        // Without stored names the screen shows "1" and "BS", clears the height
                        // and takes the other station values from saved parameters; the branch
                        // below does the same when no stored station exists.
                        ViewInstrumentName.Item = "1";
                        ViewBackSightName.Item = "BS";
                        ViewHeightInstWay.InstrumnetHeightData.Clear();
                        InitalizeTraverseStationPrm(ref traverseStation);
                    }
                }
                else
                {
                    ViewInstrumentName.Item = "1";
                    ViewBackSightName.Item = "BS";
                    ViewHeightInstWay.InstrumnetHeightData.Clear();
                    InitalizeTraverseStationPrm(ref traverseStation);
                }
            }
        }

        private static DbTkStation GetLastStation(DataCenter dataCenter, int stationID)
        {
            List<DbTkStation> list = TraverseStationTool.GetListStation(dataCenter);
            if (list != null)
            {
                // The list runs newest first. A new station (ID 0) takes the newest row; a reopened
                // station that is the newest row takes the row stored before it (index 1), and
                // otherwise the newest row is returned.
                DbTkStation dbTkStation = Util.Find(list, 0);
                if (stationID == 0)
                {
                    return dbTkStation;
                }
                else if (dbTkStation.StationID == stationID)
                {
                    return Util.Find(list, 1);
                }
                return dbTkStation;
            }
            // Null when no station list could be read, which sends OnInitialzeView to the
            // defaults.
            return null;
        }

        private static din GetTargetHeight(DataCenter dataCenter, DbTkStation station)
        {
            // Uses the station's first stored point; with no point, the height is zero.
            TsuikaiTSRawData tsuikaiTSRawData = Util.Find(TsuikaiDataControl.GetTsuikaiPointList(dataCenter, station), 0);
            if (tsuikaiTSRawData != null)
            {
                return tsuikaiTSRawData.TargetHeight;
            }
            return new din(0.0);
        }

        /// <summary>
        /// Fills the current station from the saved weather, correction and instrument parameters,
        /// replacing all seven values.
        /// </summary>
        private static void InitalizeTraverseStationPrm(ref TsuikaiStation traverseStation)
        {
            WeatherCode weatherCorrect;
            WindScale windCorrect;
            Temperature temperature;
            Pressure pressure;
            string modelName;
            string serialNo;
            string observer;
            ReadTraverseStaionPrm(out weatherCorrect, out windCorrect, out temperature, out pressure, out modelName,
                out serialNo, out observer);
            traverseStation.WeatherCode = weatherCorrect;
            traverseStation.WindCode = windCorrect;
            traverseStation.Temparature = temperature;
            traverseStation.Pressure = pressure;
            traverseStation.ModelName = modelName;
            traverseStation.SerialNO = serialNo;
            traverseStation.Observer = observer;
        }

        private static void ReadTraverseStaionPrm(out WeatherCode weatherCode, out WindScale windScale,
            out Temperature temperature, out Pressure presure, out string modelName, out string serialNo,
            out string observer)
        {
            // Each call reads the three parameter files afresh, so the values follow the latest
            // saved settings.
            WeatherPrmIO weatherPrm = new WeatherPrmIO();
            weatherPrm.Read();
            weatherCode = weatherPrm.Weather;
            windScale = weatherPrm.Wind;
            CorrectionPrmIO correctionPrm = new CorrectionPrmIO();
            correctionPrm.Read();
            temperature = correctionPrm.Temperature;
            presure = correctionPrm.Pressure;

            InstrumentPrmIO instrumentPrm = new InstrumentPrmIO();
            instrumentPrm.Read();
            modelName = instrumentPrm.ModelName;
            serialNo = instrumentPrm.SerialNo;
            observer = instrumentPrm.Observer;
        }
        /// <summary>
        /// The view values are copied and the stack written before the optional check, so they are
        /// stored on the station even when the check fails. Returns false only when there is no
        /// station.
        /// </summary>
        public bool DoWork(bool isCheck)
        {
            var traverseStation = TraverseData.TraverseStation;
            if (traverseStation != null)
            {
                // 画面取得値セット
                GetViewData(ref traverseStation);

                WriteStack();

                if (isCheck)
                {
                    // 入力データのチェック
                    return CheckInputData(traverseStation);
                }
                return true;
            }
            return false;
        }

        private void GetViewData(ref TsuikaiStation traverseStation)
        {
            if (traverseStation != null)
            {
                traverseStation.InstrumentName = ViewInstrumentName.Item;
                // The station receives the height data object held by the recording row.
                traverseStation.InstrumnetHeightData = ViewHeightInstWay.InstrumnetHeightData;
                traverseStation.BackSightName = ViewBackSightName.Item;
            }
        }

        /// <summary>
        /// Runs three checks in order and shows a warning for the first that fails: empty
        /// instrument name, empty back-sight name, then the same name for both.
        /// </summary>
        private static bool CheckInputData(TsuikaiStation traverseStation)
        {
            // チェック し局名
            if (traverseStation.InstrumentName == string.Empty)
            {
                MesBox.ShowWarning(Properties.Resources.SurveyTraverseMessage_InputStationName); // 機械点名が入力されていません。
                return false;
            }
            // チェック　BS局名
            if (traverseStation.BackSightName == string.Empty)
            {
                MesBox.ShowWarning(Properties.Resources.SurveyTraverseMessage_InputBSName); // 後視点名が入力されていません。
                return false;
            }

            // チェック　し局名＝BS局名
            if (traverseStation.InstrumentName == traverseStation.BackSightName)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InstBSSameName); // 機械点と後視点の名前が同じです。
                return false;
            }
            return true;
        }

        /// <summary>
        /// スタック更新処理
        /// </summary>
        protected void WriteStack()
        {
            // Writes the current height to its stack and reads it back, so the row's history
            // includes the new value.
            ViewInstrumentHeight.WriteStack();
            ViewInstrumentHeight.ReadStack();

        }
        /// <summary>
        /// A nonzero stationID wins; otherwise the station's own ID is used, and 0 when neither is
        /// available.
        /// </summary>
        internal static int GetStationID(TsuikaiStation traverseStation, int stationID)
        {
            if (stationID != 0)
            {
                return stationID;
            }
            else if (traverseStation != null)
            {
                return traverseStation.StationID;
            }
            return 0;
        }
        public static async Task SetHAngle(TSControl tsControl)
        {
            if (tsControl != null)
            {
                // On face 2 the instrument is flipped to face 1, and the method waits 2000 ms
                // before sending further commands.
                if (TSControl.GetAngleFace() == TSControl.AngleFace.ANGLE_FACE2)
                {
                    TraverseAuto.Flip(tsControl); // 正側に反転する
                    await Task.Delay(2000); // 待たないとエラーになる
                }
                DebugPrmIO debugPrm = new DebugPrmIO();
                debugPrm.Read();
                // The autofocus wait and the zero horizontal angle happen only when the
                // communication way is Same; otherwise only the face change above is done.
                if (debugPrm.CommWay == CommWay.Same)
                {
                    // 指向する前にオートフォーカスを待つ
                    await tsControl.IsFinishedAutoFocusing(5000);
                    tsControl.SetHAngle((Angle)0.0);
                }
            }
        }

        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Only the instrument height row takes stack items; selections made while another row
            // is selected are ignored.
            if (SelItem == ViewInstrumentHeight)
            {
                await ViewInstrumentHeight.SetStackItem(item);
            }
        }

    }
}
