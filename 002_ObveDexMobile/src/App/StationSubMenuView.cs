/*
 * Builds the station setup submenu and carries out receiving station settings from the total
 * station. OnInitialzeView refills ViewList with the fixed setup entries, then a receive entry
 * whose Enabled state depends on the instrument mode and what the control reports, and last a
 * station-info entry labelled with the current setup status. DoWrok asks the TSControl for its
 * station, and SetuCurrentStation validates it and writes it into DataCenter.CurrentStation
 * through SetStationDataMain. It then applies DeltaF1F2 to the sensor, stores the station in the
 * database, copies it into the current station and logs it. CheckJobAndStationSetup lets other
 * features run only when a job is open and, in 3D mode, setup is done.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Communications;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ビュー
    /// </summary>
    public class StationSubMenuView : BaseView
    {
        #region クラス変数
        /// <summary>
        /// メニュー項目
        /// </summary>
        public enum MenuItem : int
        {
            /// <summary>
            /// 器械点後視点設定
            /// </summary>
            KnowPoint = 0,
            /// <summary>
            /// Each alias takes the value of the item just above it, so the next item still counts
            /// on by one: StationResection and ResectionPoint are both 1, and the seven distinct
            /// values run from 0 to 6.
            /// </summary>
            StationKnownPoint = KnowPoint,

            /// <summary>
            /// 交会法による設置
            /// </summary>
            ResectionPoint,
            StationResection = ResectionPoint,

            /// <summary>
            /// X点設置
            /// </summary>
            KnownLine,
            StationKnownLine = KnownLine,

            /// <summary>
            /// ベンチマーク
            /// </summary>
            BenchMark,
            StationBenchmark = BenchMark,

            /// <summary>
            /// ９後視
            /// </summary>
            BSCheck,
            StationBacksightOrientationCheck = BSCheck,

            /// <summary>
            /// 器械点情報
            /// </summary>
            StationInfo,
            StationInfomation = StationInfo,

            /// <summary>
            /// TSから器械点設定
            /// </summary>
            GetStationInfoFromTS,
            StationSettings = GetStationInfoFromTS,
        }
        #endregion//クラス変数

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        private StationSubMenuView()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="tsControl"></param>
        public StationSubMenuView(DataCenter dataCenter, TSControl tsControl)
            : base()
        {
            // Both dependencies are set before Initialize; the menu entries are built later, in
            // OnInitialzeView.
            DataCenter = dataCenter;
            TSControl = tsControl;

            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // ViewList starts empty and is filled only in OnInitialzeView.
            ViewList = new List<BaseViewObject>();
            ViewTitle = Resources.MainMenu_StationSetup;
            LayoutType = LayoutType.SubMenu;
        }
        #endregion//コンストラクタ

        #region プロパティ
        /// <summary>
        /// DataCenterオブジェクト
        /// </summary>
        private DataCenter DataCenter { get; set; }

        /// <summary>
        /// TSControleオブジェクト
        /// </summary>
        private TSControl TSControl { get; set; }
        #endregion //プロパティ

        #region パブリック・メソッド
        /// <summary>
        /// 初期化
        /// （ビューリストからビューを作成）
        /// </summary>
        public override void OnInitialzeView()
        {
            List<BaseViewObject> viewList = ViewList;
            // Cleared first, so calling OnInitialzeView again rebuilds the list instead of
            // appending a second set.
            viewList.Clear();

            ListTool.AddMenuItem(DrawableType.StationKnown, Resources.StationSubMenu_KnowPoint, MenuItem.KnowPoint, ref viewList);
            ListTool.AddMenuItem(DrawableType.StationResectionPoints, Resources.StationSubMenu_Resection, MenuItem.ResectionPoint, ref viewList);
            ListTool.AddMenuItem(DrawableType.StationKnownLine, Resources.StationSubMenu_X, MenuItem.KnownLine, ref viewList);
            ListTool.AddMenuItem(DrawableType.StationBenchmark, Resources.StationSubMenu_Benchmark, MenuItem.BenchMark, ref viewList);
            ListTool.AddMenuItem(DrawableType.StationBSCheck, Resources.StationSbuMenu_BSCheck, MenuItem.BSCheck, ref viewList);

            // The receive entry's helper reads back the last element in the list, so it must run
            // right after its own AddMenuItem and before any other entry is added.
            AddMenuItemGetStationInfoFromTS(ref viewList);
            AddMenuItemStationInfo(ref viewList);
        }

        /// <summary>
        /// 器械標定設定受取の追加
        /// </summary>
        /// <param name="viewList"></param>
        private void AddMenuItemGetStationInfoFromTS(ref List<BaseViewObject> viewList)
        {
            ListTool.AddMenuItem(DrawableType.StationDataImport, Resources.StationSubMenu_ReceiveFromTS, MenuItem.GetStationInfoFromTS, ref viewList);

            // Takes the entry just added, the last one in the list, so its Enabled state can be
            // set.
            BaseViewObject viewObject = viewList[viewList.Count - 1];

            // IsDataRecorderMode is static and is read before the null check on TSControl; in
            // data-recorder mode the entry is always disabled.
            if (TSControl.IsDataRecorderMode)
            {
                viewObject.Enabled = false;
            }
            else
            {
                // Otherwise the entry is enabled only when a control exists, its sensor data
                // reports diagnostics in use, and IsGetStationInfoFromTS returns true.
                bool isException = TSControl != null ? TSControl.IsGetStationInfoFromTS() : false;
                viewObject.Enabled = TSControl != null && TSControl.SensorData.IsUseDiagnostics() && isException;
            }
        }

        /// <summary>
        /// メニュー項目器械情報項目の追加
        /// </summary>
        /// <param name="viewList"></param>
        private void AddMenuItemStationInfo(ref List<BaseViewObject> viewList)
        {
            // 器械設置状態によって表示ステータス変更
            string setupStatus = (this.DataCenter.CurrentStation.SetupDone) ? Resources.StationSetup_SetupDone : Resources.StationSetup_NotSetupDone;
            // The label is the station-info text, a space, then the done or not-done text chosen
            // above.
            string menuItem = string.Format("{0} {1}", Resources.StationSbuMenu_StationInfo, setupStatus);

            // 登録
            ListTool.AddMenuItem(DrawableType.MainMenu_info, menuItem, MenuItem.StationInfo, ref viewList);
        }
        #endregion//パブリック・メソッド

        #region パブリック・メソッド（器械点設定チェック）
        /// <summary>
        /// Instance shortcut that passes this view's DataCenter to the static check.
        /// </summary>
        public bool CheckJobAndStationSetup(bool mode) => StationSubMenuView.CheckJobAndStationSetup(DataCenter, mode);

        /// <summary>
        /// 器械点設置チェック
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="mode">モード(true:3次元、false:2次元)</param>
        /// <returns>true:器械設置済、false:未設定</returns>
        private static bool CheckJobAndStationSetup(DataCenter dataCenter, bool mode)
        {
            // A job counts as open only when dataCenter, its DBConnection and IsOpen all hold;
            // otherwise a warning is shown and false returned.
            if (!IsOpenJob(dataCenter))
            {
                MesBox.ShowWarning(Resources.CommonMessage_NotOpenJob);
                return false;
            }

            // With mode false (2D), an open job is enough and the setup state is not checked.
            if (mode)
            {
                if (!IsStationSetupDone(dataCenter))
                {
                    MesBox.ShowWarning(Resources.StationMessage_NotStationSetup);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// ジョブが開かれているかチェック
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>true:開かれている、false:開かれてない</returns>
        private static bool IsOpenJob(DataCenter dataCenter)
        {
            if (dataCenter != null && dataCenter.DBConnection != null && dataCenter.DBConnection.IsOpen)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 器械局設置状態を調べる
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <returns>true:設置されている、false:設置されていない</returns>
        private static bool IsStationSetupDone(DataCenter dataCenter)
        {
            // A null data center or current station counts as not set up.
            return (dataCenter != null && dataCenter.CurrentStation != null && dataCenter.CurrentStation.SetupDone);
        }
        #endregion //パブリック・メソッド（器械点設定チェック）

        /// <summary>
        /// Returns false without any message when there is no control or the instrument returns no
        /// station; validation happens only after the await completes.
        /// </summary>
        public async Task<bool> DoWrok()
        {
            if (TSControl != null)
            {
                // 器械設置情報取得
                var station = await TSControl.GetStationInfoFromTS();

                if (station != null)
                {
                    return SetuCurrentStation(this.DataCenter, TSControl, station);
                }
            }
            return false;
        }

        #region パブリック・メソッド（TS器械設置情報取得）
        /// <summary>
        /// 現在の器械設置情報更新
        /// </summary>
        /// <param name="tsControl"></param>
        /// <param name="station"></param>
        private static bool SetuCurrentStation(DataCenter dataCenter, TSControl tsControl, Station station)
        {
            // A SetupDate of DateTime.MinValue means no station info was received, and the method
            // stops before anything is written.
            if (station.SetupDate == DateTime.MinValue)
            {
                MesBox.ShowWarning(Resources.StationMessage_NotReceivedStationInfo);
                return false;
            }

            Station curerentStation = dataCenter.CurrentStation;

            SurveyCoordinate coordInst = new SurveyCoordinate(station.InstrumentCoordinate);
            coordInst.PointName = station.InstrumentName;
            // Passes 3D, a zero bubble offset and ControlAndBMPointType.False, so the range check
            // ends up off for SiteMeasure jobs and on for all others; the results are written into
            // dataCenter.CurrentStation through curerentStation.
            StationSetupTools.SetStationDataMain(tsControl, station.BackSightAngle, coordInst, station.InstrumnetHeightData, station.BackSightName, (Angle)0.0, dataCenter.JobInfo.JobType, Dimention.Dimention_3D, StationCoordCheckTool.ControlAndBMPointType.False, ref curerentStation);

            // Sends the received DeltaF1F2 to the sensor. On failure an error is shown and the
            // database, copy, log and message steps are skipped, though CurrentStation was already
            // updated above.
            if (!ConstApiTS.SetCurrentHAAdjust(tsControl.SensorData.Sensor, station.DeltaF1F2))
            {
                MesBox.ShowError(Resources.StationMessage_FailedBSAngle);
                return false;
            }

            // ソート設定の読込
            SortItemData sortItemData = new SortItemData();
            sortItemData.ReadSortType(dataCenter);
            // The map is refreshed only when the sort settings display from the instrument
            // coordinate.
            if (sortItemData.UseInstrumentCoord)
            {
                // 器械点から表示するにチェックがある場合は地図を更新
                dataCenter.SetVisibleMapEntitiy(sortItemData);
            }

            // 電子平板ので設置情報を作成
            station.SetSetupDone(true);
            // The received station is marked done, with the range check off, the equipment type
            // taken from the control and DeltaF1F2 cleared. It then goes to the database and is
            // copied over CurrentStation, so these values replace what SetStationDataMain wrote.
            station.SetIsUseControlAndBMPoint(false);
            station.EquipmentType = StationKnownPointResultsView.GetEquipmentType(tsControl);
            // DeltaF1F2はなしにする
            station.SetDeltaF1F2(Angle.DataEmpty);

            // 器械点設置情報から、DBに登録する
            StationControl.AddToDBFromTSStation(dataCenter, station);

            // 器械局情報構造体に手開く
            dataCenter.CurrentStation.Copy(station);

            // ログ（作成）
            Log_FromTS(dataCenter, station);

            // TS測定情報ログに出力
            TargetSetReg.LogOutTargetSet(dataCenter);

            // メッセージ
            MesBox.ShowStationSetupMessage();

            return true;
        }
        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="station"></param>
        private static void Log_FromTS(DataCenter dataCenter, Station station)
        {
            // Writes the received station under TagNo.StnSetFromTS: coordinate with point name,
            // instrument height, backsight as azimuth and as converted HA, and setup date, between
            // LogStart here and LogEnd below.
            LogRecord logRecord = new LogRecord(dataCenter.LogWriter, station);
            logRecord.LogStart(TagNo.StnSetFromTS);

            // 座標
            SurveyCoordinate coord = new SurveyCoordinate(station.InstrumentCoordinate);
            coord.PointName = station.InstrumentName;
            logRecord.LogOutCoord(coord, true, AtrNo.StnData_IP, AtrNo.StnData_Ni, AtrNo.StnData_Ei, AtrNo.StnData_Zi);

            // 器械高
            logRecord.LogOutInstrumnetHeightData(station.InstrumnetHeightData);

            // 後視方向角
            logRecord.LogOutValue(AtrNo.StnData_AZ, station.BackSightAngle);
            // ConvertHA receives the backsight angle for both of its arguments.
            logRecord.LogOutValue(AtrNo.StnData_BS, AppResources.ConvertHA(station.BackSightAngle, station.BackSightAngle));

            // 設置日時
            logRecord.LogOutValue(AtrNo.StnData_OT, station.SetupDate);

            logRecord.LogEnd();
        }
        #endregion//パブリック・メソッド（器械設置情報取得）
    }
}
