/*
 * Shows and commits the result of a benchmark-based station setup. The public constructor stores
 * the setup data and the station, and OnInitialzeView rebuilds the detail list from them through
 * AddListCoordInst. DoWork writes the computed coordinate, instrument height and back-sight angle
 * into the setup data's station and updates the station store. It then pushes the station to the
 * instrument when one is connected, hands it to the caller's callback and logs the setup.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System.Collections.Generic;
using System.Threading.Tasks;
using static ObveDex.Mobile.Common.ListTool;

namespace ObveDex.Mobile.App
{
    public class StationBenchmarkResultsView : BaseView
    {
        /// <summary>
        /// Reachable only through the public constructor, which chains here so that base setup runs
        /// before the list and title are set.
        /// </summary>
        private StationBenchmarkResultsView() : base() { }

        public StationBenchmarkResultsView(StationBenchmarkLogicData benchmarkData,Station station) : this()
        {
            Initialize();
            BenchmarkData = benchmarkData;
            Station = station;
        }

        private void Initialize()
        {
            // ViewList is created here; OnInitialzeView clears and refills it rather than creating
            // a new one.
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.StationTitle_Result;
        }

        private StationBenchmarkLogicData BenchmarkData { get; set; }
        private Station Station { get; set; }

        /// <summary>
        /// ベンチマークの設置を実行
        /// </summary>
        /// <param name="tsControl"></param>
        public async Task<bool> DoWork(TSControl tsControl, System.Action<Station> porojectSallyStationCallBack)
        {
            StationBenchmarkLogicData data = BenchmarkData;
            // With no setup data, nothing is saved or logged and false is returned.
            if (data != null)
            {
                DataCenter dataCenter = data.DataCenter;

                // The setup values go into data.Station first, and the later instrument transfer
                // and callback both receive that object.
                data.Station.SetSetupDone(true);
                data.Station.SetInstrumentCoordinate(data.CoordInst.Coordinate);
                data.Station.SetInstrumentHeight(data.InstrumnetHeightData);
                data.Station.SetBackSightAngle(data.AngleBS);
                data.Station.EquipmentType = StationKnownPointResultsView.GetEquipmentType(tsControl);

                // The store is updated with the current station's ID and object, together with the
                // observed benchmark coordinate and raw data.
                StationControl.UpdateStation(dataCenter, dataCenter.CurrentStation.StationID, dataCenter.CurrentStation, data.CoordBenchmark, data.TSRawData);
                if (tsControl != null)
                {
                    // The instrument transfer is awaited before the callback runs; without a
                    // connection it is skipped.
                    await tsControl.SetStationInfoToTS(data.Station);
                }
                // The callback is invoked without a null check, so callers must pass one.
                porojectSallyStationCallBack.Invoke(data.Station);
                Log_Benchmark(data, data.TSRawData);
                MesBox.ShowStationSetupMessage();
                return true;
            }
            return false;
        }
        /// <summary>
        /// データログ書き込み
        /// </summary>
        /// <param name="data"></param>
        /// <param name="tsRawData"></param>
        private static void Log_Benchmark(StationBenchmarkLogicData data, TSRawData tsRawData)
        {
            // Writes one StnSetBM record holding the benchmark method as an integer attribute, the
            // observed benchmark coordinate with its raw data, the instrument coordinate's Z under
            // StnData_Zi, and the instrument height data.
            LogRecord logRecord = new LogRecord(data.DataCenter.LogWriter, data.DataCenter.CurrentStation);
            logRecord.LogStart(TagNo.StnSetBM);      // "統合観測データ"
            // 基準点設定方法     
            logRecord.LogOutAtrb(AtrNo.StnData_BenDesignMethod, (int)data.BenchMarkWay);
            // 観測基準点座標
            logRecord.LogOutCoordObs(data.CoordBenchmark, tsRawData);
            // 器械高
            logRecord.LogOutValue(AtrNo.StnData_Zi, data.CoordInst.Coordinate.Z);
            logRecord.LogOutInstrumnetHeightData(data.InstrumnetHeightData);
            logRecord.LogEnd();                 // "統合観測データ"
        }


        /// <summary>
        /// Override: 
        /// </summary>
        public override void OnInitialzeView()
        {
            List<BaseViewObject> viewDetail = ViewList;
            // The existing list is cleared and refilled in place, then assigned back.
            viewDetail.Clear();

            AddListCoordInst(BenchmarkData, Station, new CoordinateResources(), ref viewDetail);
            ViewList = viewDetail;
        }

        /// <summary>
        /// 局座標リストをデータ画面に表示(後視は含まれない)
        /// </summary>
        /// <param name="data"></param>
        /// <param name="station"></param>
        /// <param name="viewDetail"></param>
        internal static bool AddListCoordInst(BaseStationData data, Station station, CoordinateResources coordResources, ref List<BaseViewObject> viewDetail)
        {
            // Returns false and adds nothing when any input is null; the point name row is added
            // only when the name is non-empty.
            if ((data != null) && (station != null) && (coordResources != null))
            {
                if (!string.IsNullOrEmpty(data.CoordInst.PointName)) { AddList(Properties.Resources.StationDetail_StationName, data.CoordInst.PointName, ref viewDetail); }
                // Without a 2D coordinate the rows fall back to a 3D listing plus empty
                // placeholders for back-sight angle and instrument height.
                if (!data.CoordInst.IsExist2D())
                {
                    ListTool.AddListVertical3D(data.CoordInst, coordResources, ref viewDetail);
                    AddList(Properties.Resources.StationDetail_BSAngle, Angle.DataEmpty, ref viewDetail);
                    AddList(Properties.Resources.StationDetail_Height_HI, Distance.DataEmpty, ref viewDetail);
                }
                else
                {
                    // 計算2Dの場合
                    if (data.CoordInst.Coordinate.Z == Distance.DataEmpty)
                    {
                        // A coordinate with no Z always gets the 2D listing, whatever the data's
                        // dimension.
                        ListTool.AddListVertical2D(data.CoordInst, coordResources, ref viewDetail);
                        // Back-sight name and angle rows appear only once the station is set up,
                        // and each only when it has a value.
                        if (station.SetupDone)
                        {
                            if (!string.IsNullOrEmpty(station.BackSightName)) { AddList(Properties.Resources.StationDetail_BSName, station.BackSightName, ref viewDetail); }
                            if (station.BackSightAngle != Angle.DataEmpty) { AddList(Properties.Resources.StationDetail_BSAngle, station.BackSightAngle, ref viewDetail); }
                        }
                    }
                    else
                    {
                        // With Z present, the data's dimension decides: for example, Dimention_2D
                        // with a known Z still lists only 2D rows and no instrument height, while
                        // any other dimension adds the 3D rows and the instrument height data.
                        if (data.Dimention != Dimention.Dimention_2D)
                        {
                            // 計算3Dの場合
                            ListTool.AddListVertical3D(data.CoordInst, coordResources, ref viewDetail);
                            if (station.SetupDone)
                            {
                                if (!string.IsNullOrEmpty(station.BackSightName)) { AddList(Properties.Resources.StationDetail_BSName, station.BackSightName, ref viewDetail); }
                                if (station.BackSightAngle != Angle.DataEmpty) { AddList(Properties.Resources.StationDetail_BSAngle, station.BackSightAngle, ref viewDetail); }
                            }
                            ListTool.AddListInstrumentHeightData(data.InstrumnetHeightData, ref viewDetail);
                        }
                        else
                        {
                            // 計算2Dの場合
                            ListTool.AddListVertical2D(data.CoordInst, coordResources, ref viewDetail);
                            if (station.SetupDone)
                            {
                                if (!string.IsNullOrEmpty(station.BackSightName)) { AddList(Properties.Resources.StationDetail_BSName, station.BackSightName, ref viewDetail); }
                                if (station.BackSightAngle != Angle.DataEmpty) { AddList(Properties.Resources.StationDetail_BSAngle, station.BackSightAngle, ref viewDetail); }
                            }
                        }
                    }
                }
                return true;
            }
            return false;
        }
    }
}
