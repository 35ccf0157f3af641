/*
 * Runs the TS as-built measurement for one design point. DoWork passes the TS observation to
 * SurveyAsBuiltMeasureGNSSView.CalcAsBuilt, so checks, stored results and logging are the same as
 * on the GNSS screen.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形観測(TS)。選んだ設計点に対する実測点の差を求めます。
    /// </summary>
    public class SurveyAsBuiltMeasureTSView : BaseMeasureTSView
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
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット構成データ</param>
        /// <param name="data">道路計算データ</param>
        public SurveyAsBuiltMeasureTSView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, StakeoutRoadPointLogic data)
            : base(dataCenter, tsControl, targetSet)
        {
            this.Data = data;
            ViewTitle = Resources.MainMenu_Survey_AsBuilt;
            // The title shows the selected design point name, or an empty name when no point is
            // selected.
            TitleMessage.TextMain = BaseMeasure.MeasureMessage((data != null && data.StakeoutInfo != null) ? data.StakeoutInfo.TargetCoordinate.PointName : string.Empty);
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
            // Without road data the screen falls back to 3D.
            get { return (this.Data != null) ? this.Data.Dimention : Dimention.Dimention_3D; }
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // The span-settings item is appended to the base menu under this class's
                // InputOptionMenu1, which hides the base enum member of the same name.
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
            // CalcAsBuilt returns false when the design point or the observation is missing or
            // lacks N and E.
            return SurveyAsBuiltMeasureGNSSView.CalcAsBuilt(this.DataCenter, this.Data, this.TSRawDataMeasured);
        }
    }
}
