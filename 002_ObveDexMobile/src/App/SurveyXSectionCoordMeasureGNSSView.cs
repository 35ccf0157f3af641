/*
 * Provides the GNSS measurement screen for cross-section coordinate survey, reusing
 * SurveyXSectionCoordMeasureTSView's static helpers for point naming, recording and logging. The
 * constructor proposes the next point name from DataCenter.CoordinateControlList.ListXSec.
 * OnPageCreated loads the cross-section record-type setting. That setting is what lets
 * OnMeasureCompleted record automatically. OnButtonOKClick stores GNSSRawData as a new coordinate,
 * logs it, clears the data, proposes the next name and resets for the next measurement.
 */
using System;
using System.Windows;

using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;

using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;


namespace ObveDex.Mobile.App
{
    public class SurveyXSectionCoordMeasureGNSSView : BaseMeasureGNSSView
    {
        public SurveyXSectionCoordMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl)
            : base(dataCenter, gnssControl)
        {
            ViewTitle = Resources.CommonTitle_Measure;
            
            // サブ情報バーのテキストを初期化
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(String.Empty);
            // The subtitle is first set from an empty name and then replaced once PointName holds
            // the proposed name.
            ButtonOK.TextMain = Resources.CommonCaption_Record;

            PointName.Item = SurveyXSectionCoordMeasureTSView.GetPointName(dataCenter.CoordinateControlList.ListXSec);
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(PointName.Item);
        }

        /// <summary>
        /// Stays null until OnPageCreated loads it. OnMeasureCompleted reads RecordType from it.
        /// </summary>
        private SurveyXSectionMeasureSettingPrmIO MeasureSettingPrm { get; set; }

        public override int DefaultMeasureTabPageIndex
        {
            get { return GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.PageCoordinate); }
        }
        /// <summary>
        /// Any exception from the base setup or the parameter read is shown to the user instead of
        /// propagating.
        /// </summary>
        public override void OnPageCreated()
        {
            try
            {
                base.OnPageCreated();

                MeasureSettingPrm = new SurveyXSectionMeasureSettingPrmIO();
                MeasureSettingPrm.Read();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// The base handler runs first. After that, the current GNSSRawData is recorded and coordID
        /// receives the new coordinate's ID, which RecordXSectionLog uses to find and log it.
        /// </summary>
        public override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);
                
                // 観測データ記録
                int coordID = 0;
                SurveyXSectionCoordMeasureTSView.RecordXSection(this.DataCenter, this.Station, this.GNSSRawData, ref coordID);
                SurveyXSectionCoordMeasureTSView.RecordXSectionLog(this.DataCenter, coordID);

                // メッセージ表示
                MesBox.ShowRecordMessage(null);

                // 観測データをクリア
                this.GNSSRawData.Clear();

                // The next name is recomputed from ListXSec after recording, so the suggestion is
                // based on the list's state at that point.
                PointName.Item = SurveyXSectionCoordMeasureTSView.GetPointName(this.DataCenter.CoordinateControlList.ListXSec);
                TitleMessage.TextMain = BaseMeasure.MeasureMessage(PointName.Item);

                ClearMsrData(true);

                // Runs after the raw data and display are cleared, so the next measurement starts
                // from an empty state.
                PreMeasureSetup();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// Records automatically only when the stored RecordType is Record. It depends on
        /// OnPageCreated having set MeasureSettingPrm, and any exception is reported through
        /// MesBox.
        /// </summary>
        protected override void OnMeasureCompleted(GNSSRawData gnssRawData)
        {
            try
            {
                base.OnMeasureCompleted(gnssRawData);

                if (MeasureSettingPrm.RecordType == TargetSetData.TargetRecordType.Record)
                {
                    OnMeasureAndRecord(true);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }
    }
}
