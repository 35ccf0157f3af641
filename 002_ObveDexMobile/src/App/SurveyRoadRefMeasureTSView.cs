/*
 * The total station version of the road reference measurement. It offers the same option menu and
 * default coordinate page as the GNSS view, and takes its dimension from the road data. On DoWork
 * it hands the measured TS raw data to SurveyRoadRefMeasureGNSSView.CalcRoadRef. Any change to the
 * calculation or the logging there therefore applies to both views.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形の道路参照点測定(TS)。測定点から平面線形へ垂線を下ろし、累加距離・中心線からの離れと
    /// 同じ位置の計画点を求めて、杭打ち情報として渡します。
    /// </summary>
    public class SurveyRoadRefMeasureTSView : BaseMeasureTSView
    {
        /// <summary>
        /// メニュー項目
        /// </summary>
        public new enum OptionMenuItem
        {
            /// <summary>
            /// 横断図を道路データのものに戻す
            /// </summary>
            InputOptionMenu,
            /// <summary>
            /// スパン切替え
            /// </summary>
            InputOptionMenu1,
            /// <summary>
            /// Same aliasing as in the GNSS view: TargetReset equals InputOptionMenu and ChangeSpan
            /// equals InputOptionMenu1.
            /// </summary>
            TargetReset = InputOptionMenu,
            ChangeSpan = InputOptionMenu1,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット構成データ</param>
        /// <param name="data">道路計算データ</param>
        public SurveyRoadRefMeasureTSView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, StakeoutRoadPointLogic data)
            : base(dataCenter, tsControl, targetSet)
        {
            this.Data = data;
            ViewTitle = Resources.SurveyAsBuiltSubMenu_RoadRef;
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(string.Empty);
        }

        /// <summary>
        /// 道路計算データ
        /// </summary>
        public StakeoutRoadPointLogic Data { get; private set; }

        /// <summary>
        /// 道路の次元（器械点に高さが無ければ2次元）
        /// </summary>
        public override Dimention Dimention
        {
            // Without road data the view falls back to 3D; otherwise it follows the road data's
            // own dimension.
            get { return (this.Data != null) ? this.Data.Dimention : Dimention.Dimention_3D; }
        }

        public override int DefaultMeasureTabPageIndex
        {
            get { return GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.PageCoordinate); }
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> ret = base.OptionMenuDatas;
                // Only the span switch is added; TargetReset stays out of the menu.
                SelectItemData.AddMenuItem(Resources.CommonDetail_XSectionSpanSettings, OptionMenuItem.ChangeSpan, ref ret);
                return ret;
            }
        }

        /// <summary>
        /// 測定値から道路上の位置を求める
        /// </summary>
        /// <returns>true:計算できた</returns>
        public bool DoWork()
        {
            // The shared calculation warns and returns false when nothing has been measured.
            return SurveyRoadRefMeasureGNSSView.CalcRoadRef(this.DataCenter, this.Data, this.TSRawDataMeasured);
        }
    }
}
