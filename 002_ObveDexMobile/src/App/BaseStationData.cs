/*
 * Holds the station setup state that the station screens share. The constructor starts in 3D mode
 * with an instrument coordinate whose N, E and Z are all Distance.DataEmpty, fresh height and raw
 * data objects, and a zero backsight angle. Station is not stored here: it reads and writes
 * DataCenter.CurrentStation, so setting it replaces the data center's current station.
 * IsUseControlAndBMPoint acts as a latch.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Stationで必要なデータはここに置く
    /// 結果格納用構造体も配置する
    /// </summary>
    public class BaseStationData : BaseLogicData
    {
        StationCoordCheckTool.ControlAndBMPointType m_IsUseControlAndBMPoint;


        public BaseStationData(DataCenter dataCenter) : base(dataCenter)
        {
            Dimention = Dimention.Dimention_3D;

            CoordInst = new SurveyCoordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);

            InstrumnetHeightData = new InstrumnetHeightData();

            AngleBS = 0;

            TSRawData = new TSRawData();
        }

        public TSRawData TSRawData { get; set; }

        /// <summary>
        /// 局の設置情報
        /// </summary>
        public Station Station { get => DataCenter.CurrentStation; set => DataCenter.CurrentStation = value; }
        /// <summary>
        /// 2次元 or 3次元
        /// </summary>
        public Dimention Dimention { get; set; }

        /// <summary>
        /// 局の座標
        /// </summary>
        public SurveyCoordinate CoordInst { get; set; }

        /// <summary>
        /// 高さ情報
        /// </summary>
        public InstrumnetHeightData InstrumnetHeightData { get; private set; }

        public Angle AngleBS { get; set; }

        /// <summary>
        /// Reset and False are always stored. True is stored only when the current value is Reset.
        /// For example, after False is set, a later True is ignored until Reset is set again.
        /// </summary>
        internal StationCoordCheckTool.ControlAndBMPointType IsUseControlAndBMPoint
        {
            get => m_IsUseControlAndBMPoint;
            set
            {
                switch (value)
                {
                    case StationCoordCheckTool.ControlAndBMPointType.Reset:
                        m_IsUseControlAndBMPoint = value;
                        break;
                    case StationCoordCheckTool.ControlAndBMPointType.False:
                        m_IsUseControlAndBMPoint = value;
                        break;
                    case StationCoordCheckTool.ControlAndBMPointType.True:
                        // True can move the flag only out of Reset, so it never overrides an
                        // earlier False.
                        if (m_IsUseControlAndBMPoint == StationCoordCheckTool.ControlAndBMPointType.Reset)
                        {
                            m_IsUseControlAndBMPoint = value;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        public bool IsFormCtrl { get; set; }
    }
}
