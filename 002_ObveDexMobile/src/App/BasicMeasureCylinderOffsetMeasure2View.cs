/*
 * Second-edge screen of the cylinder offset that uses both edges. CalcOffsetAngle passes the
 * surface shot and both edge shots from the shared BasicMeasureOffsetLogic to
 * BasicMeasureOffsetCalc.CalcCylinderOffset and keeps the center in ResultRawData. RecordModule
 * picks the record page from that result, so it must be called after CalcOffsetAngle.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 円柱オフセット 2 つめの縁を視準する画面。面と両側の縁の観測から中心を求めます。
    /// </summary>
    public class BasicMeasureCylinderOffsetMeasure2View : BaseMeasureTSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット構成データ</param>
        public BasicMeasureCylinderOffsetMeasure2View(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet)
            : base(dataCenter, tsControl, targetSet)
        {
            this.RecordFlow = new SurveyBasicRecordFlow(dataCenter);
            this.ViewTitle = Properties.Resources.BasicMeasureOffsetCylinderMeasureTitle;
            this.TitleMessage.TextMain = Properties.Resources.BasicMeasureOffsetTargetPointMessage_CylinderEdge2;
        }

        private SurveyBasicRecordFlow RecordFlow { get; set; }

        /// <summary>
        /// 求めた中心の観測値
        /// </summary>
        public TSRawData ResultRawData { get; private set; }

        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }

        /// <summary>
        /// 面（TSRawData1）と両側の縁（TSRawData2、TSRawData3）の観測から中心の観測値を求める
        /// </summary>
        /// <returns>中心の観測値。計算できない場合はメッセージを出して null</returns>
        public TSRawData CalcOffsetAngle(BasicMeasureOffsetLogic data)
        {
            // The type is fixed to CylinderSlope, which has the same value as CylinderDetail, so
            // the result records as the three-shot cylinder; TSRawData2 must already hold the
            // first edge.
            this.ResultRawData = (data == null) ? null
                : BasicMeasureOffsetCalc.CalcCylinderOffset(data.TSRawData1, data.TSRawData2, data.TSRawData3, BasicMeasureOffsetLogic.OffsetType.CylinderSlope);
            // Null data and a failed calculation both show the warning and leave ResultRawData
            // null.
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
            // A null ResultRawData gives NextPage.None.
            return BasicMeasureOffsetCalc.GetRecordPage(this.RecordFlow, this.ResultRawData);
        }
    }
}
