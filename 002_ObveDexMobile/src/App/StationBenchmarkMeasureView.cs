/*
 * Handles the measurement step of a benchmark station setup. Each total-station reading is turned
 * into either the instrument's elevation or its instrument height, depending on BenchMarkWay. The
 * result is shown in the fourth row of the first display list and written back into the shared
 * StationBenchmarkLogicData that the input screen filled. DoWork accepts only a face-1 reading,
 * copies it into that data and range-checks the instrument height before the next screen is
 * allowed.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

using static ObveDex.Mobile.App.StationBenchMarkPrmIO;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 基準点入力の状態管理用クラス
    /// </summary>
    public class StationBenchmarkMeasureView : BaseStationSetupMeasureView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="tsControl"></param>
        /// <param name="targetSet"></param>
        /// <param name="benchmarkData"></param>
        public StationBenchmarkMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet
            , StationBenchmarkLogicData benchmarkData)
            : base(dataCenter, tsControl, targetSet)
        {
            // Dimention and Calc read BenimarkData without a null check, so the data passed in
            // must not be null.
            this.Initialize();
            this.BenimarkData = benchmarkData;
            this.ViewTitle = Properties.Resources.StationSubMenu_Benchmark;
            this.TitleMessage.TextMain = MeasureMessage(Properties.Resources.StationDetail_BMMsrTitleMessage);
            this.ButtonOK.Enabled = false;
        }

        /// <summary>
        /// imitialize
        /// </summary>
        private void Initialize()
        {
        }

        /// <summary>
        /// 基準点入力の情報クラス
        /// </summary>
        private StationBenchmarkLogicData BenimarkData
        {
            get;
            set;
        }

        /// <summary>
        /// 「次の画面へ」のボタンをONにするかどうか
        /// Onの時は、Trueで測定値の座標と入力した座標を計算すると出来上がり
        /// </summary>
        public override bool InitialButtonOKEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// 座標系
        /// </summary>
        public override Dimention Dimention
        {
            get
            {
                // The coordinate dimension comes from the benchmark data, so the readings shown by
                // UpdateMeasureData in Calc follow it.
                return this.BenimarkData.Dimention;
            }
        }

        /// <summary>
        /// 表示データを初期化する
        /// </summary>
        internal override void OnInitViewItems()
        {
            base.OnInitViewItems();
            // Row 0, column 3 is relabelled as elevation and typed as a distance, so that Calc can
            // later place the computed elevation or instrument height there. Calc also replaces
            // this title.
            this.ListDspData[0].ListTitleF1[3] = Properties.Resources.CommonDetail_Elevation;
            this.ListDspData[0].ListViewType[3] = MeasureDataTool.MeasureViewType.Distance;
        }

        /// <summary>
        /// 測定イベント
        /// </summary>
        /// <param name="tsRawData"></param>
        protected override void OnMeasureDataReceived(TSRawData tsRawData)
        {
            try
            {
                // Any exception from the base handler or from Calc is shown as an unexpected error
                // and does not propagate to the measurement event source.
                base.OnMeasureDataReceived(tsRawData);
                this.Calc(tsRawData);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 測定結果の標高を計算する
        /// </summary>
        /// <param name="tsRawData"></param>
        public void Calc(TSRawData tsRawData)
        {
            // A null reading does nothing and leaves the display and the benchmark data as they
            // were.
            if (tsRawData != null)
            {
                SurveyCoordinate coordInst = this.BenimarkData.CoordInst;
                InstrumnetHeightData instrumnetHeightData = this.BenimarkData.InstrumnetHeightData;

                // The calculation runs on a new Station built from the current station and given
                // the benchmark data's instrument height, rather than on the DataCenter station
                // itself.
                Station tmpStation = new Station(this.DataCenter.CurrentStation);
                tmpStation.InstrumnetHeightData.Copy(instrumnetHeightData);

                if (CalcMain(tmpStation, tsRawData, this.BenimarkData.BenchMarkWay
                    , this.BenimarkData.CoordBenchmark
                    , out string textMain, out string textData
                    , ref coordInst, ref instrumnetHeightData))
                {
                    // Only the value the chosen way computed is written back: the instrument
                    // height for CalcInstHi, otherwise the instrument coordinate. The display row
                    // changes only when CalcMain succeeded.
                    if (this.BenimarkData.BenchMarkWay == BenchMarkWay.CalcInstHi)
                    {
                        this.BenimarkData.InstrumnetHeightData.Copy(instrumnetHeightData);
                    }
                    else
                    {
                        this.BenimarkData.CoordInst = coordInst;
                    }
                    this.UpdateMeasureData(this.Dimention, tsRawData);
                    this.ListDspData[0].ListTitleF1[3] = textMain;
                    this.ListDspData[0].ListMsrF1Data[3] = textData;
                }
            }
        }

        /// <summary>
        /// 標高(mm)を計算し、計算できた場合は画面へ表示する。
        /// </summary>
        /// <param name="station"></param>
        /// <param name="tsRawData"></param>
        /// <param name="benchmarkWay"></param>
        /// <param name="coordBenchmark"></param>
        /// <param name="textMain"></param>
        /// <param name="textData"></param>
        /// <param name="coordInst"></param>
        /// <param name="instrumnetHeightData"></param>
        /// <returns></returns>
        private static bool CalcMain(Station station, TSRawData tsRawData
            , BenchMarkWay benchmarkWay
            , SurveyCoordinate coordBenchmark
            , out string textMain, out string textData
            , ref SurveyCoordinate coordInst
            , ref InstrumnetHeightData instrumnetHeightData)
        {
            // Both outputs start empty so that they are assigned on every path. A false result
            // leaves them empty, and Calc then skips the display update.
            textMain = textData = string.Empty;
            if (station != null && tsRawData != null)
            {
                //標高を求める
                if (benchmarkWay == BenchMarkWay.CalcInstZ)
                {
                    // CalcInstZ selects the elevation calculation, and every other BenchMarkWay
                    // value falls through to the instrument height calculation.
                    if (CalcInstZ(station, tsRawData, coordBenchmark, ref coordInst))
                    {
                        textMain = Properties.Resources.CommonDetail_Elevation;
                        textData = AppResources.ToString(coordInst.Coordinate.Z);
                        return true;
                    }
                }
                //器械高を求める
                else if (CallcHI(station, tsRawData, coordBenchmark, ref instrumnetHeightData))
                {
                    textMain = Properties.Resources.StationDetail_HeightInstrument;
                    textData = AppResources.ToString(instrumnetHeightData.HeightTrue);
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// 器械標高(mm)を計算する。
        /// </summary>
        /// <param name="station"></param>
        /// <param name="tsRawData"></param>
        /// <param name="coordBenchmark"></param>
        /// <param name="coordInst"></param>
        /// <returns></returns>
        private static bool CalcInstZ(Station station, TSRawData tsRawData, SurveyCoordinate coordBenchmark
            , ref SurveyCoordinate coordInst)
        {
            if (station != null && tsRawData != null && coordBenchmark != null)
            {
                // Instrument elevation = benchmark Z + target height − vertical distance to the
                // target − instrument height. Example: 10.000 + 1.500 − 2.000 − 1.200 = 8.300.
                Distance distanceZ = coordBenchmark.Coordinate.Z + tsRawData.TargetHeight
                    - station.GetTargetVerticalDistance(tsRawData) - station.InstrumnetHeightData.HeightTrue;

                // A new coordinate replaces the one passed by reference. It keeps the instrument's
                // N and E and the old point name, and only Z is recomputed.
                string pointName = coordInst.PointName;
                coordInst = new SurveyCoordinate((double)station.InstrumentCoordinate.N
                    , (double)station.InstrumentCoordinate.E
                    , (double)distanceZ);
                coordInst.PointName = pointName;

                return true;
            }
            return false;
        }

        /// <summary>
        /// 機械高(m)を計算する。
        /// </summary>
        /// <param name="station"></param>
        /// <param name="tsRawData"></param>
        /// <param name="coordBenchmark"></param>
        /// <param name="instrumnetHeightData"></param>
        /// <returns></returns>
        private static bool CallcHI(Station station, TSRawData tsRawData, SurveyCoordinate coordBenchmark
            , ref InstrumnetHeightData instrumnetHeightData)
        {
            if (station != null && tsRawData != null && coordBenchmark != null)
            {
                // The same relation is solved for the height instead: benchmark Z + target height
                // − vertical distance − instrument Z. Example: 10.000 + 1.500 − 2.000 − 8.300 =
                // 1.200, the inverse of the CalcInstZ example.
                Distance distanceZ = coordBenchmark.Coordinate.Z + tsRawData.TargetHeight
                    - station.GetTargetVerticalDistance(tsRawData) - station.InstrumentCoordinate.Z;

                // 想定以外だが、セントレ定義により区別
                if (instrumnetHeightData.HeightMeasurementType == HeightMeasurementType.BottomNotch)
                {
                    // For the bottom-notch measurement type, the raw difference is converted by
                    // CalcNotchHeight before it is stored; other types store the difference
                    // directly as Height.
                    Distance calcV = instrumnetHeightData.CalcNotchHeight(distanceZ);
                    instrumnetHeightData.Height = calcV;
                }
                else
                {
                    instrumnetHeightData.Height = distanceZ;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 「次の画面へ」のボタン押下
        /// </summary>
        /// <returns></returns>
        public bool DoWork()
        {
            // Returns false without a warning when there is no benchmark data or no reading yet.
            // The vertical angle is compared in radians: a value above π, such as 4.71 (about
            // 270°), is treated as a face-2 reading and rejected.
            if (this.BenimarkData != null && this.TSRawDataMeasured != null)
            {
                //基準点入力の座標算出には、「Face1」側で計測する必要があるので、２Fで計算しようとしたら警告
                if ((double)this.TSRawDataMeasured.VerticalAngle > Math.PI)
                {
                    MesBox.ShowWarning(Properties.Resources.StationMessage_MeasureFace1);
                    return false;
                }

                //距離測定情報の取得
                this.BenimarkData.TSRawData.Copy(this.TSRawDataMeasured);
                // The measured reading is copied into the benchmark data before the offset is
                // taken from the instrument. The range check runs last, on the resulting
                // HeightTrue.
                this.BenimarkData.InstrumnetHeightData.GetCalcOffset(this.TSControl);

                //入力の限界チェック
                return CheckInputData(this.BenimarkData.BenchMarkWay
                    , this.BenimarkData.InstrumnetHeightData.HeightTrue);
            }
            return false;
        }

        /// <summary>
        /// 入力の限界チェック
        /// </summary>
        /// <param name="benchmarkWay"></param>
        /// <param name="heightInstrument"></param>
        /// <returns></returns>
        private static bool CheckInputData(BenchMarkWay benchmarkWay, Distance heightInstrument)
        {
            //器械高の入力だったら、器械高の入力限界チェック
            if (benchmarkWay == BenchMarkWay.CalcInstHi)
            {
                // Only the CalcInstHi way is checked. The bounds are inclusive, so 99.999 and
                // -9.999 pass, while 100.000 or -10.000 show a warning and return false.
                if ((double)heightInstrument < -9.999 || (double)heightInstrument > 99.999)
                {
                    MesBox.ShowWarning(Properties.Resources.StationMessage_OverRangeHi);
                    return false;
                }
            }
            return true;
        }
    }
}
