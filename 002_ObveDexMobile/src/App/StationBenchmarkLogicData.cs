/*
 * Holds the working state for entering a benchmark during station setup, and stores one saved
 * choice: whether the benchmark entry solves for the instrument elevation or for the instrument
 * height. The constructor takes the current station's instrument coordinate, name and backsight
 * angle from DataCenter. It then reads the saved choice from the registry through
 * StationBenchMarkPrmIO and applies it with SetParameter, which also resets the height data, the
 * dimension and the benchmark coordinate. Write stores the choice under the same key and value
 * name that Read uses.
 */
using ObveDex.Mobile.Common;
using static ObveDex.Mobile.App.StationBenchMarkPrmIO;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 基準点入力の機器高の計算結果を持つクラス
    /// </summary>
    public class StationBenchmarkLogicData : BaseStationData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="isFormCtrl"></param>
        public StationBenchmarkLogicData(DataCenter dataCenter, bool isFormCtrl) : base(dataCenter)
        {
            // PointName is set on the next line, so the station's instrument name replaces any
            // name the instrument coordinate carried.
            this.CoordInst = new SurveyCoordinate(dataCenter.CurrentStation.InstrumentCoordinate);
            this.CoordInst.PointName = dataCenter.CurrentStation.InstrumentName;
            this.AngleBS = dataCenter.CurrentStation.BackSightAngle;
            StationBenchMarkPrmIO prmIO = new StationBenchMarkPrmIO();
            // Read runs before SetParameter, so the registry value decides BenchMarkWay rather
            // than only the constructor default.
            prmIO.Read();
            this.SetParameter(prmIO);
            this.IsFormCtrl = isFormCtrl;
        }

        /// <summary>
        /// 基準点の座標
        /// </summary>
        public SurveyCoordinate CoordBenchmark
        {
            get;
            set;
        }

        /// <summary>
        /// 基準点入力で求める値の種類
        /// </summary>
        public BenchMarkWay BenchMarkWay
        {
            get;
            set;
        }

        /// <summary>
        /// 基準点入力の情報を設定する。
        /// </summary>
        /// <param name="prm"></param>
        /// <returns></returns>
        public bool SetParameter(StationBenchMarkPrmIO prm)
        {
            if (prm != null)
            {
                // Each call starts from a clean state: earlier height results are cleared, the
                // dimension returns to 3D and the benchmark coordinate becomes a new empty point.
                this.InstrumnetHeightData.Clear();
                this.Dimention = Dimention.Dimention_3D;
                this.CoordBenchmark = new SurveyCoordinate();
                this.BenchMarkWay = prm.BenchMarkType;
                return true;
            }
            // With a null parameter nothing is reset and the previous state stays.
            return false;
        }
    }

    /// <summary>
    /// 基準点入力の保存データを管理するクラス
    /// </summary>
    public class StationBenchMarkPrmIO
    {
        /// <summary>
        /// 基準点入力で求める値の種類
        /// </summary>
        public enum BenchMarkWay : int
        {
            CalcInstZ = 0,      // 標高
            CalcInstHi = 1,     // 機械高
        }

        /// <summary>
        /// 保存データをレジストリに書込む際の
        /// キー名
        /// </summary>
        private const string keyName = "App\\StationSetup";

        /// <summary>
        /// 基準点入力で求める値の種類の値名
        /// </summary>
        private const string BenchMarkWayReg = "BenchMarkWay";

        /// <summary>
        /// 基準点入力で記録しているデータ
        /// </summary>
        private class DefaultValue
        {
            public static readonly BenchMarkWay BenchMarkWay = BenchMarkWay.CalcInstZ; // 標高
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StationBenchMarkPrmIO()
        {
            // An object that has not been read yet still holds a valid choice, CalcInstZ.
            this.BenchMarkType = DefaultValue.BenchMarkWay;
        }

        /// <summary>
        /// 基準点入力で求める値の種類
        /// </summary>
        public BenchMarkWay BenchMarkType
        {
            get;
            set;
        }

        /// <summary>
        /// レジストリから取り出して保存する。
        /// </summary>
        public void Read()
        {
            // The default, CalcInstZ, is passed to the registry call together with the key and
            // value name that Write also uses.
            this.BenchMarkType = RegistryMgr.GetValue(keyName, BenchMarkWayReg
                , DefaultValue.BenchMarkWay);
        }

        /// <summary>
        /// レジストリへ書き込む。
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue(keyName, BenchMarkWayReg
                , this.BenchMarkType, DefaultValue.BenchMarkWay);
        }
    }
}
