/*
 * Computes the height of a target that cannot be reached, measured from a prism point below or
 * above it. A distance shot to the prism can arrive through either measure-completed handler; it
 * is stored in BackupTSRawData together with the current target height. From then on, every angle
 * change recomputes RemHeight from that stored shot and the live vertical angle in TSRawData. Both
 * values are written to the display pages set up in OnInitViewItems. Pressing OK recomputes once
 * more and, when a height exists, logs the prism distances and the height.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// REM（遠隔高さ観測）画面。目標の真下（または真上）のプリズムを測距した後、目標を視準した鉛直角から
    /// プリズム点からの目標の高さ H = 目標高 + HD / tan(VA) − SD·cos(VA1) を求めます。
    /// </summary>
    public class SurveyRemoteREMMeasureView : BaseMeasureTSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット構成データ</param>
        public SurveyRemoteREMMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet)
            : base(dataCenter, tsControl, targetSet)
        {
            // RemHeight stays DataEmpty until a prism shot with a distance arrives, so OK logs
            // nothing before then.
            this.BackupTSRawData = new TSRawData();
            this.RemHeight = Distance.DataEmpty;
            this.ViewTitle = Properties.Resources.Menu_Survey_RemoteREM;
            this.TitleMessage.TextMain = BaseMeasure.MeasureMessage(string.Empty);
        }

        /// <summary>
        /// プリズム点の観測（距離あり）
        /// </summary>
        public TSRawData BackupTSRawData { get; private set; }

        /// <summary>
        /// プリズム点からの目標の高さ
        /// </summary>
        public Distance RemHeight { get; private set; }

        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }

        /// <summary>
        /// プリズム点の観測と目標を視準した鉛直角（天頂角）から、プリズム点からの目標の高さを求める
        /// </summary>
        /// <returns>高さ。求められない場合は DataEmpty</returns>
        internal static Distance CalcRemHeight(TSRawData baseShot, Angle va)
        {
            // Without a prism distance, a prism vertical angle and a current angle there is
            // nothing to compute from.
            if (baseShot == null || !baseShot.SlopeDistance.HasValue || !baseShot.VerticalAngle.HasValue || !va.HasValue)
            {
                return Distance.DataEmpty;
            }
            // The sine of the current zenith angle is the divisor; looking straight up or straight
            // down makes it about zero and the height undefined, so DataEmpty is returned.
            double sin = Math.Sin(va);
            if (Math.Abs(sin) < 1e-9)
            {
                return Distance.DataEmpty;
            }
            double sd = baseShot.SlopeDistance;
            double hd = sd * Math.Sin(baseShot.VerticalAngle);
            // A missing target height counts as 0.
            double th = baseShot.TargetHeight.HasValue ? (double)baseShot.TargetHeight : 0.0;
            // Height = target height + HD·cos(VA)/sin(VA) − SD·cos(VA1). Example: a prism shot
            // with SD 10 at zenith 90° gives HD 10 and a last term of 0. Sighting the target at
            // zenith 45° adds 10·1 = 10, so with a target height of 1.5 the result is 11.5.
            return (Distance)(th + hd * Math.Cos(va) / sin - sd * Math.Cos(baseShot.VerticalAngle));
        }

        internal override void OnInitViewItems()
        {
            base.OnInitViewItems();

            // There are two display pages. The distance page holds the prism's SD and HD in slots
            // 0 and 1, and the point page holds the live vertical angle and the computed height.
            // SetBaseShot and UpdateRemHeight find the pages by their page type.
            MeasureDataTool edm = new MeasureDataTool(this.AnglePrmIO, this.CoordRes);
            edm.ListTitleF1[0] = Properties.Resources.Items_SD;
            edm.ListTitleF1[1] = Properties.Resources.Items_HD;
            edm.ListViewType[0] = MeasureDataTool.MeasureViewType.DistanceSD;
            edm.ListViewType[1] = MeasureDataTool.MeasureViewType.Distance;
            edm.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.EdmInformation;
            edm.PageTitle = Properties.Resources.MsrPageTitle_Distance;
            this.ListDspData.Add(edm);

            MeasureDataTool point = new MeasureDataTool(this.AnglePrmIO, this.CoordRes);
            point.ListTitleF1[0] = Properties.Resources.Items_VA;
            point.ListTitleF1[1] = Properties.Resources.Items_VD;
            point.ListViewType[0] = MeasureDataTool.MeasureViewType.Angle;
            point.ListViewType[1] = MeasureDataTool.MeasureViewType.Distance;
            point.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.Point;
            point.PageTitle = Properties.Resources.Menu_Survey_RemoteREM;
            this.ListDspData.Add(point);
        }

        protected override void OnMeasureCompleted(TSRawData tsRawData)
        {
            base.OnMeasureCompleted(tsRawData);
            // The base handler has already updated TSRawData, which is then offered as the prism
            // shot; SetBaseShot ignores shots without a distance.
            this.SetBaseShot(this.TSRawData);
        }

        public override void OnManualMeasureCompleted(TSRawData tsRawData)
        {
            base.OnManualMeasureCompleted(tsRawData);
            this.SetBaseShot(this.TSRawData);
        }

        public override void OnAngleChanged()
        {
            // Each new angle reading gives a new height against the same stored prism shot.
            base.OnAngleChanged();
            this.UpdateRemHeight();
        }

        public override void OnButtonOKClick(object sender, EventArgs e)
        {
            base.OnButtonOKClick(sender, e);
            // Recomputed here so the logged height matches the last angle. The prism's SD and HD
            // and the height are written as one REM record, and only when a height could be
            // formed.
            this.UpdateRemHeight();
            if (this.RemHeight.HasValue && this.DataCenter != null)
            {
                LogRecord log = new LogRecord(this.DataCenter.LogWriter, this.DataCenter.CurrentStation);
                log.LogStart(TagNo.SvyREMCalc);
                log.LogOutValue(AtrNo.SvRmt_RSD, this.BackupTSRawData.SlopeDistance);
                log.LogOutValue(AtrNo.SvRmt_RHD, this.BackupTSRawData.HorizontalDistance);
                log.LogOutValue(AtrNo.SvRmt_RVD, this.RemHeight);
                log.LogEnd();
                MesBox.ShowRecordLogMessage();
            }
        }

        private void SetBaseShot(TSRawData tsRawData)
        {
            // Angle-only readings never replace the stored prism shot.
            if (tsRawData == null || !tsRawData.SlopeDistance.HasValue)
            {
                return;
            }
            // Stored apart from TSRawData, which later angle readings keep changing. It is given
            // the target set's total target height, which the formula uses.
            this.BackupTSRawData.Copy(tsRawData);
            this.BackupTSRawData.SetTargetHeight(this.TargetSetData.HeightTargetTotal);
            // A negative index means the page is not in the list, and the display update is
            // skipped.
            int index = this.GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.EdmInformation);
            if (index >= 0)
            {
                this.ListDspData[index].SetMsrData(0, this.BackupTSRawData.SlopeDistance);
                this.ListDspData[index].SetMsrData(1, this.BackupTSRawData.HorizontalDistance);
            }
            this.UpdateRemHeight();
        }

        private void UpdateRemHeight()
        {
            // Combines the stored prism shot with the current vertical angle. The point page then
            // shows the angle and the result, and SetDataString is called afterwards.
            this.RemHeight = CalcRemHeight(this.BackupTSRawData, this.TSRawData.VerticalAngle);
            int index = this.GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.Point);
            if (index >= 0)
            {
                this.ListDspData[index].SetMsrData(0, this.TSRawData.VerticalAngle);
                this.ListDspData[index].SetMsrData(1, this.RemHeight);
            }
            this.SetDataString();
        }
    }
}
