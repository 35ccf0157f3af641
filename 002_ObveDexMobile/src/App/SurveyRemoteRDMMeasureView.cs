/*
 * TS counterpart of the RDM GNSS screen. It works on the view's own TSRawData instead of a
 * measurement passed in. It reports 3D points and reuses the GNSS view's label to prompt for P1 or
 * P2. The first measurement that has a slope distance becomes the start point, and OK passes the
 * current raw data to RemoteData, with a warning if it is refused.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// RDM（2点間の対辺観測）TS画面。最初に測った点を始点、OK で確定した点を終点にします。
    /// </summary>
    public class SurveyRemoteRDMMeasureView : BaseMeasureTSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット構成データ</param>
        /// <param name="data">遠隔観測のデータ</param>
        public SurveyRemoteRDMMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, RemoteData data)
            : base(dataCenter, tsControl, targetSet)
        {
            this.Data = data;
            this.ViewTitle = Properties.Resources.Menu_Survey_RemoteRDM;
            this.UpdatePointName();
        }

        /// <summary>
        /// 遠隔観測のデータ
        /// </summary>
        public RemoteData Data { get; private set; }

        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }

        /// <summary>
        /// 次に測る点（始点 P1 か終点 P2）を表示する
        /// </summary>
        public void UpdatePointName()
        {
            // The label depends only on RemoteData.IsMeasuredP1, so both instrument views prompt
            // the same way.
            this.TitleMessage.TextMain = BaseMeasure.MeasureMessage(SurveyRemoteRDMMeasureGNSSView.GetNextPointLabel(this.Data));
        }

        protected override void OnMeasureCompleted(TSRawData tsRawData)
        {
            base.OnMeasureCompleted(tsRawData);
            this.SetStartPoint();
        }

        public override void OnManualMeasureCompleted(TSRawData tsRawData)
        {
            base.OnManualMeasureCompleted(tsRawData);
            this.SetStartPoint();
        }

        public override void OnButtonOKClick(object sender, EventArgs e)
        {
            base.OnButtonOKClick(sender, e);
            // With null Data, only the base handling runs. A refused point gives the
            // not-calculated warning.
            if (this.Data != null && !this.Data.SetMeasured(this.TSRawData))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NotCalc);
            }
        }

        /// <summary>
        /// 始点がまだ無ければ、測った点を始点にして次の点の観測にする
        /// </summary>
        private void SetStartPoint()
        {
            // A shot without a slope distance, such as an angle-only reading, is not taken as the
            // start point.
            if (this.Data != null && !this.Data.IsMeasuredP1 && this.TSRawData.SlopeDistance.HasValue)
            {
                // The target height from the target set is applied before the data is handed over,
                // so P1 carries the full target height.
                this.TSRawData.SetTargetHeight(this.TargetSetData.HeightTargetTotal);
                if (this.Data.SetMeasured(this.TSRawData))
                {
                    // The display is cleared and the prompt switches to P2 only when RemoteData
                    // accepts the start point.
                    this.ClearMsrData(true);
                    this.UpdatePointName();
                }
            }
        }
    }
}
