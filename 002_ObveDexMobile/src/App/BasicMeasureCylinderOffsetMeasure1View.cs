/*
 * Edge-sighting screen of the cylinder offset; what it does depends on the OffsetType given to the
 * constructor. For CylinderSlope it is the first of two edges: CalcOffsetAngle only checks that
 * the edge shot has a horizontal angle and hands back a copy, leaving ResultRawData null.
 * RecordModule therefore returns NextPage.None here, and the center is found on the second-edge
 * screen. For other types the center is computed at once from the surface shot and this one edge.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 円柱オフセット 縁を視準する画面（両側の縁を測る種類では 1 つめの縁）
    /// </summary>
    public class BasicMeasureCylinderOffsetMeasure1View : BaseMeasureTSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット構成データ</param>
        /// <param name="type">円柱オフセットの種類</param>
        public BasicMeasureCylinderOffsetMeasure1View(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, BasicMeasureOffsetLogic.OffsetType type)
            : base(dataCenter, tsControl, targetSet)
        {
            this.OffsetType = type;
            this.RecordFlow = new SurveyBasicRecordFlow(dataCenter);
            this.ViewTitle = Properties.Resources.BasicMeasureOffsetCylinderMeasureTitle;
            // CylinderSlope asks for the first of two edges; any other type asks for a single
            // edge.
            this.TitleMessage.TextMain = (type == BasicMeasureOffsetLogic.OffsetType.CylinderSlope)
                ? Properties.Resources.BasicMeasureOffsetTargetPointMessage_CylinderEdge1
                : Properties.Resources.BasicMeasureOffsetTargetPointMessage_CylinderEdge;
        }

        private SurveyBasicRecordFlow RecordFlow { get; set; }

        /// <summary>
        /// 円柱オフセットの種類
        /// </summary>
        public BasicMeasureOffsetLogic.OffsetType OffsetType { get; private set; }

        /// <summary>
        /// 求めた中心の観測値
        /// </summary>
        public TSRawData ResultRawData { get; private set; }

        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }

        /// <summary>
        /// 縁の観測（TSRawData2）から中心の観測値を求める。両側の縁を測る種類では縁の角度を確かめて、
        /// その観測を返します（中心はもう一方の縁の観測の後に求めます）。
        /// </summary>
        /// <returns>観測値。計算できない場合はメッセージを出して null</returns>
        public TSRawData CalcOffsetAngle(BasicMeasureOffsetLogic data)
        {
            // Cleared first so a stale center from an earlier call never reaches RecordModule.
            this.ResultRawData = null;
            if (data != null)
            {
                if (this.OffsetType == BasicMeasureOffsetLogic.OffsetType.CylinderSlope)
                {
                    if (data.TSRawData2.HorizontalAngle.HasValue)
                    {
                        // Returns the copy without a warning, and ResultRawData stays null.
                        return new TSRawData(data.TSRawData2);
                    }
                }
                else
                {
                    // A null second edge makes CalcCylinderOffset take the surface shot's
                    // direction as the center.
                    this.ResultRawData = BasicMeasureOffsetCalc.CalcCylinderOffset(data.TSRawData1, data.TSRawData2, null, this.OffsetType);
                }
            }
            // Reached with null when data is null, when the CylinderSlope edge lacks a horizontal
            // angle, or when the calculation fails.
            if (this.ResultRawData == null)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NotCalc);
            }
            return this.ResultRawData;
        }

        /// <summary>
        /// 求めた観測値の記録先
        /// </summary>
        public SurveyBasicRecordFlow.NextPage RecordModule()
        {
            return BasicMeasureOffsetCalc.GetRecordPage(this.RecordFlow, this.ResultRawData);
        }
    }
}
