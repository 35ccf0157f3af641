/*
 * Holds the inputs for a known-point station setup: the back-sight coordinate, the target height
 * and settings copied from the stored station setup parameters. The constructor and
 * ReloadParameter both read a fresh StationSetupPrmIO and pass it to SetParameter.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public class StationKnownPointLogicData : BaseStationData
    {

        /// <summary>
        /// 既知点Ａ設置データを初期化。
        /// </summary>
        public StationKnownPointLogicData(DataCenter dataCenter, bool isFormCtrl) : base(dataCenter)
        {
            // The CalcHeightInstrument and StationSetupWay defaults set here are always replaced
            // by SetParameter below, because the parameter object passed to it is never null.
            CoordBS = new SurveyCoordinate();
            HeightTarget = (Distance)0d;
            CalcHeightInstrument = false;
            StationSetupWay = Common.StationSetupPrmIO.Station_SetupWay.Coordinate;
            IsFormCtrl = isFormCtrl;
            StationSetupPrmIO prm = new StationSetupPrmIO();
            prm.Read();
            SetParameter(prm);
        }

        /// <summary>
        /// BS座標。
        /// </summary>
        public SurveyCoordinate CoordBS { get; set; }

        /// <summary>
        /// 視準点高。
        /// </summary>
        public Distance HeightTarget { get; set; }

        /// <summary>
        /// 器械高を逆計算する
        /// </summary>
        public bool CalcHeightInstrument { get; set; }

        /// <summary>
        /// "測設方法"
        /// </summary>
        public Common.StationSetupPrmIO.Station_SetupWay StationSetupWay { get; set; }
        // "距離レイアウトの合致範囲"
        public Distance DiffHD { get; private set; }
        // "標高レイアウトの合致範囲"
        public Distance DiffVD { get; private set; }

        /// <summary>
        /// パラメータを再読み込みして更新
        /// </summary>
        /// <returns></returns>
        public bool ReloadParameter()
        {
            StationSetupPrmIO prm = new StationSetupPrmIO();
            prm.Read();
            return SetParameter(prm);
        }

        /// <summary>
        /// Copies the dimension, the height back-calculation flag, the setup way and both
        /// tolerances; DiffHD and DiffVD can only be set here. A null argument returns false and
        /// leaves every value unchanged.
        /// </summary>
        public bool SetParameter(StationSetupPrmIO prm)
        {
            if (prm != null)
            {
                this.Dimention = prm.Dimention;
                this.CalcHeightInstrument = prm.CalcHeightInstrument;
                this.StationSetupWay = prm.StationSetupWay;
                this.DiffHD = prm.DiffHD;
                this.DiffVD = prm.DiffVD;
                return true;
            }
            return false;
        }
    }
}
