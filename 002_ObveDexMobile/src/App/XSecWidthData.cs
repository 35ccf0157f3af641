using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断幅杭測量の計測データ
    /// </summary>
    /// <remarks>
    /// The station being surveyed and the setup being made on it: where the instrument stands
    /// (on the section over the sighted stake, or elsewhere with a measured BS), the backsight
    /// point (XMeasurePntBS, MsrState 0 on the section, 1 for a start BS with its own
    /// observation), the height reference and the stake heights, and the observations of the BS
    /// and the benchmark.
    /// </remarks>
    public class XSecWidthData : BaseLogicData
    {
        private const int MsrStateOnXSection = 0;
        private const int MsrStateStart = 1;

        public XSecWidthData(DataCenter dataCenter)
            : base(dataCenter)
        {
            this.XMeasureControl = new XMeasureControl(dataCenter);
            this.XMeasurePnts = new XMeasurePnts();
            this.XMeasurePntBS = new XMeasurePnt();
            this.CoordHeightRefPoint = new SurveyCoordinate();
            this.InstrumnetHeightData = new InstrumnetHeightData();
            this.TSRawDataBS = new TSRawData();
            this.TSRawDataBM = new TSRawData();
            this.HeightStake = Distance.DataEmpty;
            this.HeightStakeBS = Distance.DataEmpty;
            this.InstrumentPosition = InstrumentPosition.XSection;
        }

        public XMeasureControl XMeasureControl { get; private set; }

        /// <summary>
        /// 測点
        /// </summary>
        public XMeasurePnts XMeasurePnts { get; set; }

        /// <summary>
        /// 前の横断から続けて測るか
        /// </summary>
        public bool Continue { get; set; }

        /// <summary>
        /// 高さの基準
        /// </summary>
        public XSectionHeightRefPoint XSectionHeightRefPoint { get; set; }

        /// <summary>
        /// 高さの基準点の座標 (Zは杭頭の高さ)
        /// </summary>
        public SurveyCoordinate CoordHeightRefPoint { get; set; }

        /// <summary>
        /// 置局位置
        /// </summary>
        public InstrumentPosition InstrumentPosition { get; set; }

        /// <summary>
        /// BSの視準点
        /// </summary>
        public XSectionBSPoint XSectionBSPoint { get; set; }

        /// <summary>
        /// BSの計測点
        /// </summary>
        public XMeasurePnt XMeasurePntBS { get; set; }

        /// <summary>
        /// 器械高
        /// </summary>
        public InstrumnetHeightData InstrumnetHeightData { get; private set; }

        /// <summary>
        /// BSの杭高
        /// </summary>
        public Distance HeightStake { get; set; }

        /// <summary>
        /// 標高点から器械を横断上に置いたときのBSの杭高
        /// </summary>
        public Distance HeightStakeBS { get; set; }

        /// <summary>
        /// BSの観測
        /// </summary>
        public TSRawData TSRawDataBS { get; private set; }

        /// <summary>
        /// 標高点の観測
        /// </summary>
        public TSRawData TSRawDataBM { get; private set; }

        /// <summary>
        /// 選んだ視準点からBSの計測点を作る
        /// </summary>
        public void InitXMeasurePntBS(BSPointData data)
        {
            var pnt = new XMeasurePnt();
            pnt.XMeasurePntsID = this.XMeasurePnts.XMeasurePntsID;
            pnt.BackSight = true;
            pnt.ParentID = data.ParentID;
            pnt.PointType = data.PointType;
            pnt.TPNumber = data.TPNumber;
            pnt.StakeLen = data.HeightStake;
            this.XMeasurePntBS = pnt;
        }

        /// <summary>
        /// 置局位置からBSの計測状態を決める
        /// </summary>
        public void SetMsrState()
        {
            this.XMeasurePntBS.MsrState = (this.InstrumentPosition == InstrumentPosition.XSection) ? MsrStateOnXSection : MsrStateStart;
        }

        /// <summary>
        /// 器械点をBSと標高点の観測に設定する
        /// </summary>
        public void SetStationData()
        {
            int stationID = (this.DataCenter.CurrentStation != null) ? this.DataCenter.CurrentStation.StationID : 0;
            this.TSRawDataBS.StationID = stationID;
            this.TSRawDataBM.StationID = stationID;
            this.XMeasurePntBS.XMeasurePntsID = this.XMeasurePnts.XMeasurePntsID;
        }

        /// <summary>
        /// 器械を横断上に置いた据付を記録する (BSの観測はなく、器械高で高さを出す)
        /// </summary>
        public bool MeasureAngle_XSection()
        {
            this.XMeasurePntBS.TSRawID = null;
            this.XMeasurePntBS.MsrState = MsrStateOnXSection;
            return this.XMeasureControl.AddToDB(this.XMeasurePntBS);
        }

        /// <summary>
        /// 次に測る前視点の点種・測定方向・杭高 (点種の画面で設定する)
        /// </summary>
        public XMeasurePnt XMeasurePntFS { get; set; } = new XMeasurePnt();

        /// <summary>
        /// 測点の観測を終える (観測済みにして保存する)
        /// </summary>
        /// <returns>true:終えた</returns>
        public Task<bool> EndXSection()
        {
            if (this.XMeasurePnts.XMeasurePntsID == 0)
            {
                return Task.FromResult(true);
            }
            this.XMeasurePnts.SurveyDone = true;
            return Task.FromResult(UpdateToDB_Pnts());
        }

        /// <summary>
        /// 測点を保存する (未登録なら登録)
        /// </summary>
        public bool UpdateToDB_Pnts()
        {
            if (this.XMeasurePnts.XMeasurePntsID == 0)
            {
                return this.XMeasureControl.AddToDB(this.XMeasurePnts);
            }
            return this.XMeasureControl.UpdateToDB(this.XMeasurePnts);
        }
    }
}
