/*
 * Holds the inputs and results shared between an intersection view and its calculation: up to four
 * points, two radii and a result list. Each view uses the subset it needs and copies into the
 * existing point objects. For that reason the constructor calls Clear, which gives every property
 * a fresh value, before any view touches them.
 */
namespace ObveDex.Mobile.App
{
    #region Using Directives

    using System.Collections.Generic;
    using ObveDex.Mobile.Common;

    #endregion

    /// <summary>
    /// Not tied to one intersection type: points and radii that a view does not use stay at their
    /// cleared values.
    /// </summary>
    public class CogoIntersectionLogic
    {
        #region 建構子

        public CogoIntersectionLogic(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
            Clear();
        }
        #endregion

        #region 公用屬性

        /// <summary>
        /// 功能處理程式功能變數。
        /// </summary>
        public DataCenter DataCenter { get; set; }

        /// <summary>
        /// 坐標資料 P1(中心點 / 起始點)
        /// </summary>
        public SurveyCoordinate CoordP1 { get; set; }

        /// <summary>
        /// 坐標資料 P2(截距 / 終點)
        /// </summary>
        public SurveyCoordinate CoordP2 { get; set; }

        /// <summary>
        /// 坐標資料 P3(截距 / 終點)
        /// </summary>
        public SurveyCoordinate CoordP3 { get; set; }

        /// <summary>
        /// 坐標資料 P4
        /// </summary>
        public SurveyCoordinate CoordP4 { get; set; }

        /// <summary>
        /// 半徑 R1
        /// </summary>
        public Distance Radius1 { get; set; }

        /// <summary>
        /// 半徑 R2
        /// </summary>
        public Distance Radius2 { get; set; }

        /// <summary>
        /// 計算結果 
        /// </summary>
        public List<SurveyCoordinate> CoordCalcs { get; private set; }
        #endregion

        #region 公用方法

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            CoordP1 = new SurveyCoordinate();
            CoordP2 = new SurveyCoordinate();
            CoordP3 = new SurveyCoordinate();
            CoordP4 = new SurveyCoordinate();
            // Radii start as Distance.DataEmpty until a view assigns them.
            Radius1 = Distance.DataEmpty;
            Radius2 = Distance.DataEmpty;
            // CoordCalcs is replaced only here and in ClearCoordinate; otherwise the views clear
            // and refill the same list.
            CoordCalcs = new List<SurveyCoordinate>();
        }

        /// <summary>
        /// 清除坐標資料
        /// </summary>
        public void ClearCoordinate()
        {
            // Unlike Clear, this leaves Radius1 and Radius2 unchanged, so the radii survive a
            // coordinate reset.
            CoordP1 = new SurveyCoordinate();
            CoordP2 = new SurveyCoordinate();
            CoordP3 = new SurveyCoordinate();
            CoordP4 = new SurveyCoordinate();
            CoordCalcs = new List<SurveyCoordinate>();
        }
        #endregion
    }
}
