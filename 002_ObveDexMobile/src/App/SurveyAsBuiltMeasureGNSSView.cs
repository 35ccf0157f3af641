/*
 * Runs the GNSS as-built measurement for one design point selected in StakeoutRoadPointLogic.
 * CalcAsBuilt is shared with the TS screen. It checks the design point and the observation, stores
 * the observed coordinate as the measured point under the design point's name, computes road
 * positions for both points and writes the log through SurveyAsBuiltLogRecordTool. CalcDiff, used
 * by the log and by the result screen, returns measured minus design.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形観測(GNSS)。選んだ設計点に対する実測点の差を求めます。計算（CalcAsBuilt）は TS の画面と共通です。
    /// </summary>
    public class SurveyAsBuiltMeasureGNSSView : BaseMeasureGNSSView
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
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="gnssControl">GNSS</param>
        /// <param name="data">道路計算データ</param>
        public SurveyAsBuiltMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl, StakeoutRoadPointLogic data)
            : base(dataCenter, gnssControl)
        {
            this.Data = data;
            ViewTitle = Resources.MainMenu_Survey_AsBuilt;
            TitleMessage.TextMain = BaseMeasure.MeasureMessage((data != null && data.StakeoutInfo != null) ? data.StakeoutInfo.TargetCoordinate.PointName : string.Empty);
        }

        /// <summary>
        /// 道路計算データ
        /// </summary>
        public StakeoutRoadPointLogic Data { get; private set; }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // The span-settings entry is appended after the base menu items. The new
                // OptionMenuItem enum hides the base one, so InputOptionMenu1 refers to this
                // screen's item.
                List<SelectItemData> ret = base.OptionMenuDatas;
                SelectItemData.AddMenuItem(Resources.CommonDetail_XSectionSpanSettings, OptionMenuItem.InputOptionMenu1, ref ret);
                return ret;
            }
        }

        /// <summary>
        /// 測定値と設計点の差を求める
        /// </summary>
        /// <returns>true:計算できた</returns>
        public bool DoWork()
        {
            return CalcAsBuilt(this.DataCenter, this.Data, this.GNSSRawDataMeasured);
        }

        /// <summary>
        /// 実測点の設計点との差（実測 − 設計）
        /// </summary>
        internal static Coordinate CalcDiff(StakeoutInfo info)
        {
            // Both points need N and E, or an empty Coordinate is returned. For example, measured
            // N 100.020 and design N 100.000 give dN 0.020.
            if (info == null || info.MeasureCoordinate == null || !info.MeasureCoordinate.IsExist2D() || !info.TargetCoordinate.IsExist2D())
            {
                return new Coordinate();
            }
            return RoundCalc.Subtract(info.MeasureCoordinate.Coordinate, info.TargetCoordinate.Coordinate);
        }

        /// <summary>
        /// 観測データの座標を選んだ設計点（data.StakeoutInfo）の実測点にし、道路があれば実測点と設計点の
        /// 累加距離・中心線からの離れを求めて、ログに記録する。計算できない場合はメッセージを表示します。
        /// </summary>
        /// <returns>true:計算できた</returns>
        internal static bool CalcAsBuilt(DataCenter dataCenter, StakeoutRoadPointLogic data, BaseRawData rawData)
        {
            if (dataCenter == null || data == null)
            {
                return false;
            }
            StakeoutInfo info = data.StakeoutInfo;
            // Checks run in this order: a design point with N and E, then an actual observation,
            // then a coordinate with N and E taken from it. Each failure shows a warning and
            // returns false before anything in info is changed.
            if (info == null || !info.TargetCoordinate.IsExist2D())
            {
                MesBox.ShowWarning(Resources.CommonMessage_NotCalc);
                return false;
            }
            if (!StakeoutTools.IsMeasured(rawData))
            {
                MesBox.ShowWarning(Resources.CommonMessage_NoMeasurePoint);
                return false;
            }
            Coordinate coord = dataCenter.GetTargetCoordinate(rawData, false);
            if (coord == null || !coord.IsExist2D())
            {
                MesBox.ShowWarning(Resources.CommonMessage_NotCalc);
                return false;
            }
            // The measured point takes the design point's name so the log and result screens show
            // both under one name. Checked marks the point as observed.
            SurveyCoordinate measured = new SurveyCoordinate(coord);
            measured.PointName = info.TargetCoordinate.PointName;
            info.MeasureCoordinate = measured;
            info.RawData = RawDataTool.GetNewInstance(rawData);
            info.Checked = true;

            // RoadMeasure and RoadPlan are the road positions of the measured and design points.
            // When RoadMeasure is null no offset coordinate is set, and the result screen shows
            // the road differences only when both are present.
            data.RoadMeasure = RoadCalc.CalcAsBuilt(dataCenter, coord);
            if (data.RoadMeasure != null)
            {
                data.RoadMeasure.OffsetCoord = coord;
            }
            data.RoadPlan = RoadCalc.CalcAsBuilt(dataCenter, info.TargetCoordinate.Coordinate);

            // The log is written here, at calculation time, and its return value does not change
            // the result.
            SurveyAsBuiltLogRecordTool.LogWrite(data);
            return true;
        }
    }
}
