/*
 * Observes the benchmark, the height reference point, at the start of a width stake cross-section
 * setup with the total station in 3D. DoWork runs the base OK handling and then records through
 * the BS view's shared RecordBackSight with the benchmark flag set, returning its result.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 幅杭横断測量 標高点（BM）の観測画面。標高点を後視して、その高さから据付を始めます。
    /// </summary>
    public class SurveyXSectionWidthMeasureBMView : BaseMeasureTSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット構成データ</param>
        /// <param name="xSecData">横断幅杭測量の計測データ</param>
        public SurveyXSectionWidthMeasureBMView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, XSecWidthData xSecData)
            : base(dataCenter, tsControl, targetSet)
        {
            this.XSecData = xSecData;
            this.ViewTitle = Properties.Resources.SurveyXSectionWidth_PointTypeBenchMark;
            // The prompt names the height reference point; without data it falls back to an empty
            // name.
            this.TitleMessage.TextMain = BaseMeasure.MeasureMessage((xSecData != null) ? xSecData.CoordHeightRefPoint.PointName : string.Empty);
        }

        private XSecWidthData XSecData { get; set; }

        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }

        /// <summary>
        /// 標高点の観測を記録する
        /// </summary>
        /// <returns>true:記録した</returns>
        public bool DoWork()
        {
            base.OnButtonOKClick(this, EventArgs.Empty);
            // Passing true makes RecordBackSight store the record into TSRawDataBM and save the
            // point as a BM point.
            return SurveyXSectionWidthMeasureBSView.RecordBackSight(this.XSecData, this.TSRawDataMeasured, true);
        }
    }
}
