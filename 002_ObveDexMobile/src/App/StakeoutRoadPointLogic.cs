/*
 * Holds the working data for one road stakeout: the data center, the planned cross-section data,
 * the planned and measured road positions, and the cross-section to use, either from the road data
 * or picked by the user. Dimention is derived each time from whether the current station's
 * instrument coordinate has a Z. SurveyAsBuiltLogCompare takes a snapshot of the dimension, width
 * and slope with SetData. CompareData then reports whether the current StakeoutRoadPointLogic
 * still matches that snapshot.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 杭打道路計算データ
    /// </summary>
    public class StakeoutRoadPointLogic
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public StakeoutRoadPointLogic(DataCenter dataCenter,CoordinateControl.StakeoutType stakeoutType)
        {
            DataCenter = dataCenter;
            // The planned cross-section data is built from the same data center that the rest of
            // this object uses.
            RoadPlanXSectionData = new RoadPlanXSectionData(dataCenter);
            StakeoutType = stakeoutType;
            // A new, empty comparer is created for each logic object. It has no snapshot until
            // SetData is called.
            LogCompare = new SurveyAsBuiltLogCompare();
        }

        /// <summary>
        /// DataCenter
        /// </summary>
        public DataCenter DataCenter { get; set; }

        /// <summary>
        /// Dimension
        /// </summary>
        public Dimention Dimention
        {
            // DataCenter.CurrentStation must be set before this property is read.
            get
            {
                //2次元計算の場合は、2次元計算した結果は作画上は3次元になるが、
                //位置保存の際には2次元で保存する必要がある
                if(!this.DataCenter.CurrentStation.InstrumentCoordinate.Z.HasValue)
                {
                    // A station with no Z gives 2D. For example, a station with only N and E gives
                    // Dimention_2D.
                    return Dimention.Dimention_2D;
                }
                else
                {
                    return Dimention.Dimention_3D;
                }
            }
        }

        /// <summary>
        /// 杭打座標
        /// </summary>
        public StakeoutInfo StakeoutInfo { get; set; }

        /// <summary>
        /// 道路計算タイプ
        /// </summary>
        public CoordinateControl.StakeoutType StakeoutType { get; private set; }
        /// <summary>
        /// Planning cross-section data
        /// </summary>
        public RoadPlanXSectionData RoadPlanXSectionData { get; set; }
        /// <summary>
        /// 実測道路位置
        /// </summary>
        public RoadPosition RoadMeasure { get; set; }
        /// <summary>
        /// 計画道路位置
        /// </summary>
        public RoadPosition RoadPlan { get; set; }
        
        internal SurveyAsBuiltLogCompare LogCompare { get; set; }

        /// <summary>
        /// 実際に使用する横断図
        /// </summary>
        public XSection XSection { get; set; }
        /// <summary>
        /// ユーザーが選択する横断図
        /// </summary>
        public XSection UserXSection {get; set; }
        /// <summary>
        /// ユーザーが選択する横断図を使用する
        /// </summary>
        public bool IsUserXSection {get; set; }
        /// <summary>
        /// 道路データから横断図をセットする
        /// </summary>
        public void SetupXSection()
        {
            // Choosing road-data cross-sections clears the user-selection flag but leaves
            // UserXSection as it was.
            this.IsUserXSection = false;
            if(this.RoadPlanXSectionData != null)
            {
                // The cross-section list is loaded only when cross-section data exists.
                this.RoadPlanXSectionData.SetXSectionListAll();
            }
        }
        /// <summary>
        /// ユーザーが選択した横断図をセットする
        /// </summary>
        /// <param name="userXSection"></param>
        public void SetupUserXSection(XSection userXSection)
        {
            // A null selection is ignored, and IsUserXSection keeps its previous value.
            if(userXSection != null)
            {
                IsUserXSection = true;
                UserXSection = userXSection;
            }
        }
    }
    /// <summary>
    /// 杭打道路ログデータ比較
    /// </summary>
    class SurveyAsBuiltLogCompare
    {
        /// <summary>
        /// B-P,E-Pを書き込むか
        /// </summary>
        public bool BPEPWrite { get; set; }

        /// <summary>
        /// データセット
        /// </summary>
        /// <param name="data"></param>
        public void SetData(StakeoutRoadPointLogic data)
        {
            // The dimension is captured from the station's Z at the moment of the call.
            Dimention = data.Dimention;
            if (data.XSection != null)
            {
                CoordCenter = new SurveyCoordinate(data.XSection.CenterCoordinate);
            }

            Distance width, slope;
            // Both values start as DataEmpty, so any value that CalcWidthSlope does not set is
            // stored as DataEmpty.
            width = slope = Distance.DataEmpty;
            StakeoutRoadSelectPointView.CalcWidthSlope(data, ref width, ref slope);
            Width = width;
            Slope = slope;

            //Trueは比較対象外
            BPEPWrite = true;
            // CoordCenter is reset to a new, empty SurveyCoordinate.
            CoordCenter = new SurveyCoordinate(); 
        }

        /// <summary>
        /// Dimension
        /// </summary>
        Dimention Dimention { get; set; }
        /// <summary>
        /// 中心座標
        /// </summary>
        SurveyCoordinate CoordCenter{ get; set; }

        /// <summary>
        /// 幅員
        /// </summary>
        Distance Width { get; set; }

        /// <summary>
        /// 片勾配
        /// </summary>
        Distance Slope { get; set; }

        /// <summary>
        /// データ比較
        /// </summary>
        /// <returns></returns>
        public bool CompareData(StakeoutRoadPointLogic data)
        {
            //Dimention
            if (Dimention != data.Dimention) return false;
            //Plan->中心座標
            if(CoordCenter != null && CoordCenter.IsExist2D() && 
                data.RoadPlan != null && 
                !RoundCalc.Equals2D(CoordCenter.Coordinate, data.RoadPlan.CenterCoord)) return false;
            //片勾配・幅員
            Distance width, slope;
            // Width and slope are recalculated the same way as in SetData, so the comparison below
            // matches like with like.
            width = slope = Distance.DataEmpty;
            StakeoutRoadSelectPointView.CalcWidthSlope(data, ref width, ref slope);
            //幅員
            if (Width != width) return false;
            //片勾配
            if (Slope != slope) return false;
            
            // Reaching this line means the dimension, width and slope all match the snapshot, and
            // the center matched as well, or was not checked.
            return true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SurveyAsBuiltLogCompare()
        {
        }
    }
}
