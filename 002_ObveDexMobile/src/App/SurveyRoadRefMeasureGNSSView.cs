/*
 * Turns a GNSS fix into a road reference result. DoWork passes the measured raw data to the static
 * CalcRoadRef, which the TS view also calls. CalcRoadRef checks the observation, converts it to a
 * coordinate and places it on the alignment through CalcRoadPosition. It then fills the road
 * data's measured position, planned position and stakeout info, and writes the log. Every failure
 * after the null checks shows a warning and returns false, leaving the road data's fields as they
 * were.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形の道路参照点測定(GNSS)。計算と記録（CalcRoadRef）は TS の画面と共通です。
    /// </summary>
    public class SurveyRoadRefMeasureGNSSView : BaseMeasureGNSSView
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
            /// TargetReset and ChangeSpan are aliases of the two generic items, so they share the
            /// values 0 and 1 with them.
            /// </summary>
            TargetReset = InputOptionMenu,
            ChangeSpan = InputOptionMenu1,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="gnssControl">GNSS</param>
        /// <param name="data">道路計算データ</param>
        public SurveyRoadRefMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl, StakeoutRoadPointLogic data)
            : base(dataCenter, gnssControl)
        {
            this.Data = data;
            ViewTitle = Resources.SurveyAsBuiltSubMenu_RoadRef;
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(string.Empty);
        }

        /// <summary>
        /// 道路計算データ
        /// </summary>
        public StakeoutRoadPointLogic Data { get; private set; }

        public override int DefaultMeasureTabPageIndex
        {
            get { return GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.PageCoordinate); }
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // Only the span item is appended to the base menu; TargetReset is not offered
                // here.
                List<SelectItemData> ret = base.OptionMenuDatas;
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
            return CalcRoadRef(this.DataCenter, this.Data, this.GNSSRawDataMeasured);
        }

        /// <summary>
        /// 観測データの座標から平面線形へ垂線を下ろした実測位置と、同じ累加距離・離れの計画位置を求め、
        /// 杭打ち情報（計画点と実測座標）を data に設定して記録（ログ）する。計算できない場合はメッセージを表示します。
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="data">道路計算データ</param>
        /// <param name="rawData">観測データ</param>
        /// <returns>true:計算できた</returns>
        internal static bool CalcRoadRef(DataCenter dataCenter, StakeoutRoadPointLogic data, BaseRawData rawData)
        {
            // A missing data centre or missing road data returns false without a message.
            if (dataCenter == null || data == null)
            {
                return false;
            }
            if (!StakeoutTools.IsMeasured(rawData))
            {
                MesBox.ShowWarning(Resources.CommonMessage_NoMeasurePoint);
                return false;
            }
            // A coordinate without a 2D position cannot be placed on the alignment.
            Coordinate coord = dataCenter.GetTargetCoordinate(rawData, false);
            if (coord == null || !coord.IsExist2D())
            {
                MesBox.ShowWarning(Resources.CommonMessage_NotCalc);
                return false;
            }
            RoadPosition measure, plan;
            if (!CalcRoadPosition(dataCenter, coord, out measure, out plan))
            {
                // 線形の範囲外
                MesBox.ShowWarning(Resources.CommonMessage_CumulativeOverRange);
                return false;
            }

            // The stakeout target is the planned point at the same chainage and offset, and the
            // measured coordinate is the actual point; both carry the measured road position's
            // name.
            SurveyCoordinate target = new SurveyCoordinate(plan.OffsetCoord);
            target.PointName = measure.Name;
            SurveyCoordinate measured = new SurveyCoordinate(coord);
            measured.PointName = measure.Name;

            StakeoutInfo info = new StakeoutInfo(target, data.StakeoutType);
            info.MeasureCoordinate = measured;
            info.RawData = RawDataTool.GetNewInstance(rawData);
            info.Checked = true;

            // All three fields are set before LogWrite is called, and LogWrite is given the whole
            // data object.
            data.RoadMeasure = measure;
            data.RoadPlan = plan;
            data.StakeoutInfo = info;

            SurveyRoadRoadRefLogRecordTool.LogWrite(data);
            return true;
        }

        /// <summary>
        /// 座標から平面線形へ垂線を下ろした実測位置（離れた点は座標そのもの、高さも）と、同じ累加距離・離れの計画位置を求める
        /// </summary>
        /// <returns>true:線形の範囲内で求まった</returns>
        internal static bool CalcRoadPosition(DataCenter dataCenter, Coordinate coord, out RoadPosition measure, out RoadPosition plan)
        {
            plan = null;
            // CalcRoadRef reports a null result as outside the alignment's cumulative range.
            measure = RoadCalc.CalcAsBuilt(dataCenter, coord);
            if (measure == null)
            {
                return false;
            }
            // The projected point is replaced by the measured coordinate itself, so its position
            // and height come from the observation and not from the design.
            measure.OffsetCoord = coord;
            // The plan is evaluated at the measured chainage and offset. A null plan makes the
            // call fail even though measure has already been assigned.
            plan = RoadCalc.CalcCoordinate(dataCenter, measure.CumulativeDist, measure.OffsetDist);
            return plan != null;
        }
    }
}
