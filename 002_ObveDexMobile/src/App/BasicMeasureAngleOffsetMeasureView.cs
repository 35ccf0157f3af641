/*
 * Target-sighting screen of the angle offset. SetMeasuredData shows the reference shot's slope
 * distance in this view. CalcOffsetRawData turns the reference and angle shots held in a
 * BasicMeasureOffsetLogic into the target observation through BasicMeasureOffsetCalc. RecordModule
 * picks the record page from that stored result. CalcOffsetRawData must run before RecordModule,
 * because RecordModule only reads ResultRawData and yields NextPage.None while it is null.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 角度オフセット 目標点を視準する画面。基準の観測の水平距離と高さで目標点の観測値を求めます。
    /// </summary>
    public class BasicMeasureAngleOffsetMeasureView : BaseMeasureTSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット構成データ</param>
        public BasicMeasureAngleOffsetMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet)
            : base(dataCenter, tsControl, targetSet)
        {
            // Kept for RecordModule, which asks it whether the result is saved as a coordinate or
            // as raw data.
            this.RecordFlow = new SurveyBasicRecordFlow(dataCenter);
            this.ViewTitle = Properties.Resources.BasicMeasureOffsetSubMenu_Angle;
            this.TitleMessage.TextMain = BaseMeasure.MeasureMessage(string.Empty);
        }

        private SurveyBasicRecordFlow RecordFlow { get; set; }

        /// <summary>
        /// 求めた目標点の観測値
        /// </summary>
        public TSRawData ResultRawData { get; private set; }

        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }

        /// <summary>
        /// 基準の観測の距離を表示する
        /// </summary>
        public void SetMeasuredData(BasicMeasureOffsetLogic data)
        {
            // Without a reference distance the display is left as it is.
            if (data != null && data.TSRawData1.SlopeDistance.HasValue)
            {
                // The distance is set first, then the view strings are rebuilt from TSRawData and
                // pushed to the display.
                this.TSRawData.SetSlopeDistance(data.TSRawData1.SlopeDistance);
                this.CreateViewString(this.TSRawData);
                this.SetDataString();
            }
        }

        /// <summary>
        /// 基準の観測（TSRawData1）と角度の観測（TSRawData2）から目標点の観測値を求める
        /// </summary>
        /// <returns>目標点の観測値。計算できない場合はメッセージを出して null</returns>
        public TSRawData CalcOffsetRawData(BasicMeasureOffsetLogic data)
        {
            // This is overwritten on every call, so a failed calculation also clears an earlier
            // result, and RecordModule then returns NextPage.None.
            this.ResultRawData = (data == null) ? null : BasicMeasureOffsetCalc.CalcAngleOffset(data.TSRawData1, data.TSRawData2);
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
