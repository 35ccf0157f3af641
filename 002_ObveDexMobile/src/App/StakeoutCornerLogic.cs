/*
 * Holds the inputs and settings for staking out a corner: four input points as coordinates and raw
 * data, an extra point PT, and corner options such as line or curve style, distances, radius and
 * arc division. The constructor starts every point empty and then copies each setting from a
 * StakeoutCornerPrmIO after reading it, so a new instance starts from the stored parameters. Clear
 * empties the points and raw data but keeps the settings. StakeoutInfos is not set here and stays
 * null until it is assigned.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Common.Calculation;

namespace ObveDex.Mobile.App
{
    public class StakeoutCornerLogic : BaseReferncePositionData
    {
        /// <summary>
        /// DataCenter, CoordPT and RawDataPT are not declared in this class, so they come from
        /// BaseReferncePositionData.
        /// </summary>
        public StakeoutCornerLogic(DataCenter dataCenter)
        {
            DataCenter = dataCenter;

            CoordP1 = new SurveyCoordinate();
            CoordP2 = new SurveyCoordinate();
            CoordP3 = new SurveyCoordinate();
            CoordP4 = new SurveyCoordinate();
            CoordPT = new SurveyCoordinate();
            RawDataP1 = new BaseRawData();
            RawDataP2 = new BaseRawData();
            RawDataP3 = new BaseRawData();
            RawDataP4 = new BaseRawData();
            RawDataPT = new BaseRawData();

            StakeoutCornerPrmIO io = new StakeoutCornerPrmIO();
            // Read runs before the copies below so that each property takes the stored value.
            io.Read();

            CornerType = io.CornerType;
            LineStyle = io.LineStyle;
            PointDistance1 = io.PointDistance1;
            PointDistance2 = io.PointDistance2;
            CutOffLength = io.CutOffLength;
            PerpendicularLength = io.PerpendicularLength;
            CurveStyle = io.CurveStyle;
            DivisionWay = io.DivisionWay;
            Radius = io.Radius;
            PointDefinition = io.PointDefinition;
            CircleDivisionNum = io.CircleDivisionNum;
            CircleDivisionPitch = io.CircleDivisionPitch;
        }

        #region メンバ変数(座標値)
        /// <summary>
        /// 入力するポイント① 座標値
        /// </summary>
        public SurveyCoordinate CoordP1 { get; set; }

        /// <summary>
        /// 入力するポイント② 座標値
        /// </summary>
        public SurveyCoordinate CoordP2 { get; set; }

        /// <summary>
        /// 入力するポイント③ 座標値
        /// </summary>
        public SurveyCoordinate CoordP3 { get; set; }

        /// <summary>
        /// 入力するポイント④ 座標値
        /// </summary>
        public SurveyCoordinate CoordP4 { get; set; }
        #endregion

        /// <summary>
        /// 入力するポイント①
        /// </summary>
        public BaseRawData RawDataP1 { get; set; }

        /// <summary>
        /// 入力するポイント②
        /// </summary>
        public BaseRawData RawDataP2 { get; set; }

        /// <summary>
        /// 入力するポイント③
        /// </summary>
        public BaseRawData RawDataP3 { get; set; }

        /// <summary>
        /// 入力するポイント④
        /// </summary>
        public BaseRawData RawDataP4 { get; set; }

        /// <summary>
        /// Line is 0 and Curve is 1, as held in CornerType.
        /// </summary>
        public enum CornerStyle : int
        {
            Line = 0,
            Curve = 1
        }

        /// <summary>
        /// 出隅入隅の設定
        /// </summary>
        public CornerStyle CornerType { get; set; }

        /// <summary>
        /// 出隅・入隅の切取線
        /// </summary>
        public CornerCutOffLineType LineStyle { get; set; }

        /// <summary>
        /// ポイント距離1
        /// </summary>
        public Distance PointDistance1 { get; set; }

        /// <summary>
        /// ポイント距離2
        /// </summary>
        public Distance PointDistance2 { get; set; }

        /// <summary>
        /// 切取線の長さ
        /// </summary>
        public Distance CutOffLength { get; set; }

        /// <summary>
        /// 切取線　直角の長さ
        /// </summary>
        public Distance PerpendicularLength { get; set; }

        /// <summary>
        /// 曲線入隅・出隅
        /// </summary>
        public CornerCutOffCurveType CurveStyle { get; set; }

        /// <summary>
        /// 分割方法
        /// </summary>
        public BaseStakeoutDivisionLogic.Division_Way DivisionWay { get; set; }

        /// <summary>
        /// 半径
        /// </summary>
        public Distance Radius { get; set; }

        /// <summary>
        /// 円弧分割数
        /// </summary>
        public int CircleDivisionNum { get; set; }

        /// <summary>
        /// 円弧分割間隔
        /// </summary>
        public Distance CircleDivisionPitch { get; set; }

        /// <summary>
        /// ポイント3 or 4
        /// </summary>
        public PointNumDefinition  PointDefinition { get; set; }

        /// <summary>
        /// 出来形情報
        /// </summary>
        public List<StakeoutInfo> StakeoutInfos { get; set; }


        
        /// <summary>
        /// 出隅・入隅ポイントの設定
        /// </summary>
        public enum PointNumDefinition : int
        {
            /// <summary>
            /// ポイント3
            /// </summary>
            Point3Definition,

            /// <summary>
            /// ポイント4
            /// </summary>
            Point4Definition
        }

        /// <summary>
        /// The coordinates are emptied in place, while each raw data is replaced by what
        /// RawDataTool.Empty returns; StakeoutInfos and all the settings stay as they are.
        /// </summary>
        public override void Clear()
        {
            CoordP1.Empty();
            CoordP2.Empty();
            CoordP3.Empty();
            CoordP4.Empty();
            CoordPT.Empty();

            RawDataP1 = RawDataTool.Empty(RawDataP1);
            RawDataP2 = RawDataTool.Empty(RawDataP2);
            RawDataP3 = RawDataTool.Empty(RawDataP3);
            RawDataP4 = RawDataTool.Empty(RawDataP4);
            RawDataPT = RawDataTool.Empty(RawDataPT);
        }

    }
}
