/*
 * Reference-shot screen of the angle offset, where the distance is measured near the target point.
 * It only sets the title and prompt and fixes the dimension; all measuring is left to
 * BaseMeasureTSView.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 角度オフセット 基準の観測（目標点の近くで距離を測る）画面
    /// </summary>
    public class BasicMeasureAngleOffsetMeasureRefView : BaseMeasureTSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット構成データ</param>
        public BasicMeasureAngleOffsetMeasureRefView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet)
            : base(dataCenter, tsControl, targetSet)
        {
            this.ViewTitle = Properties.Resources.BasicMeasureOffsetSubMenu_Angle;
            this.TitleMessage.TextMain = Properties.Resources.BasicMeasureOffsetTargetPointMessage_AngleOffset;
        }

        /// <summary>
        /// Fixed to 3D because CalcAngleOffset later needs this shot's slope distance and vertical
        /// angle.
        /// </summary>
        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }
    }
}
