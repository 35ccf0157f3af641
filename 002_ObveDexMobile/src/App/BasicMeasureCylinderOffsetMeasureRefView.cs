/*
 * Surface-distance screen of the cylinder offset. It sets the title, chooses the prompt by
 * OffsetType and fixes the dimension to 3D. The measuring itself is left to BaseMeasureTSView, and
 * OffsetType is only stored for callers to read.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 円柱オフセット 円柱の面までの距離を測る画面
    /// </summary>
    public class BasicMeasureCylinderOffsetMeasureRefView : BaseMeasureTSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット構成データ</param>
        /// <param name="type">円柱オフセットの種類</param>
        public BasicMeasureCylinderOffsetMeasureRefView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, BasicMeasureOffsetLogic.OffsetType type)
            : base(dataCenter, tsControl, targetSet)
        {
            // Stored as given; this screen itself uses it only to choose the prompt.
            this.OffsetType = type;
            this.ViewTitle = Properties.Resources.BasicMeasureOffsetCylinderMeasureRefTitle;
            // 自動は円柱の中心を視準して面を測り、両側の縁を測る場合は面のどこを測ってもよい
            this.TitleMessage.TextMain = (type == BasicMeasureOffsetLogic.OffsetType.CylinderSlope)
                ? Properties.Resources.BasicMeasureOffsetTargetPointMessage_CylinderSurface
                : Properties.Resources.BasicMeasureOffsetTargetPointMessage_CylinderCenter;
        }

        /// <summary>
        /// 円柱オフセットの種類
        /// </summary>
        public BasicMeasureOffsetLogic.OffsetType OffsetType { get; private set; }

        /// <summary>
        /// 3D because CalcCylinderOffset needs this shot's slope distance and vertical angle.
        /// </summary>
        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }
    }
}
