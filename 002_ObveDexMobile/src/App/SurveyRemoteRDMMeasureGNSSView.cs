/*
 * Drives a two-point remote observation with GNSS through a RemoteData object shared with its
 * caller. A completed measurement, automatic or manual, becomes P1 if no start point is set yet;
 * the measurement display is then cleared and the prompt switches to P2. Pressing OK hands the
 * confirmed measurement to RemoteData.SetMeasured and warns if it is refused. GetNextPointLabel is
 * also used by the TS variant.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// RDM（2点間の対辺観測）GNSS画面。最初に測った点を始点、OK で確定した点を終点にします。
    /// </summary>
    public class SurveyRemoteRDMMeasureGNSSView : BaseMeasureGNSSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="gnssControl">GNSS</param>
        /// <param name="data">遠隔観測のデータ</param>
        public SurveyRemoteRDMMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl, RemoteData data)
            : base(dataCenter, gnssControl)
        {
            this.Data = data;
            this.ViewTitle = Properties.Resources.Menu_Survey_RemoteRDM;
            this.UpdatePointName();
        }

        /// <summary>
        /// 遠隔観測のデータ
        /// </summary>
        public RemoteData Data { get; private set; }

        /// <summary>
        /// 次に測る点（始点 P1 か終点 P2）を表示する
        /// </summary>
        public void UpdatePointName()
        {
            this.TitleMessage.TextMain = BaseMeasure.MeasureMessage(GetNextPointLabel(this.Data));
        }

        /// <summary>
        /// 次に測る点の呼び名
        /// </summary>
        internal static string GetNextPointLabel(RemoteData data)
        {
            // Null data is treated like an unmeasured start point, giving P1.
            return (data != null && data.IsMeasuredP1) ? "P2" : "P1";
        }

        protected override void OnMeasureCompleted(GNSSRawData gnssRawData)
        {
            base.OnMeasureCompleted(gnssRawData);
            this.SetStartPoint(gnssRawData);
        }

        public override void OnManualMeasureCompleted(GNSSRawData gnssRawData)
        {
            base.OnManualMeasureCompleted(gnssRawData);
            this.SetStartPoint(gnssRawData);
        }

        public override void OnButtonOKClick(object sender, EventArgs e)
        {
            base.OnButtonOKClick(sender, e);
            // GNSSRawDataMeasured is the measurement confirmed by OK. With null Data, only the
            // base handling runs.
            if (this.Data != null && !this.Data.SetMeasured(this.GNSSRawDataMeasured))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NotCalc);
            }
        }

        /// <summary>
        /// 始点がまだ無ければ、測った点を始点にして次の点の観測にする
        /// </summary>
        private void SetStartPoint(GNSSRawData gnssRawData)
        {
            // Once P1 is set, later measurements no longer change it; only OK passes them on. If
            // SetMeasured refuses the point, the display and prompt stay unchanged, so the user
            // measures P1 again.
            if (this.Data != null && !this.Data.IsMeasuredP1 && this.Data.SetMeasured(gnssRawData))
            {
                this.ClearMsrData(true);
                this.UpdatePointName();
            }
        }
    }
}
