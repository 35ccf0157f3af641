/*
 * Provides the GNSS measurement settings screen for cross-section survey. General GNSS values such
 * as average count, antenna, measure mode and bubble limits are stored in MeasureSettingGNSSPrmIO.
 * The record-type choice is stored separately in SurveyXSectionMeasureSettingPrmIO, where the
 * cross-section measurement screens read it. DoWork saves both and then calls
 * CommonData.RecodeData. OnInitialzeView also reloads the shared CommonData.MeasureSetting.
 */
using System;
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.App.Properties;

using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    public class SurveyXSectionMeasureSettingGNSSView : BaseMeasureSettingGNSSView
    {
        public SurveyXSectionMeasureSettingGNSSView(GNSSControl gnssControl)
            : base(gnssControl)
        {
        }

        /// <summary>
        /// The antenna field gets a new AntennaVM built from the stored antenna ID and this view's
        /// GNSSControl.
        /// </summary>
        public override void OnInitialzeView()
        {
            MeasureSettingGNSSPrmIO prm = new MeasureSettingGNSSPrmIO();
            prm.Read();
            ViewAverageCount.Item = prm.AverageCount;
            ViewAntennaHeight.Item = prm.AntennaHeight;
            ViewAntennaType.Item = new AntennaVM(prm.AntennaID, this.GNSSControl);
            ViewMeasureMode.Item = prm.Measure;
            ViewBubbleLimit.Item = prm.BubbleLimit;
            ViewBubbleSence.Item = prm.BubbleSence;
            // AddStack(false) is called on the record-type field before its value and visibility
            // are set.
            ViewRecordType.AddStack(false);

            SurveyXSectionMeasureSettingPrmIO xsectionPrm = new SurveyXSectionMeasureSettingPrmIO();
            xsectionPrm.Read();

            // 記録有無
            ViewRecordType.Item = xsectionPrm.RecordType;
            // The record-type field is made visible here.
            ViewRecordType.Visible = true;

            // Creates the shared CommonData.MeasureSetting if it is missing, then reads it again
            // in every case so it matches the stored settings.
            if (CommonData.MeasureSetting == null)
                CommonData.MeasureSetting = new MeasureSettingGNSSPrmIO();
            CommonData.MeasureSetting.Read();
        }

        /// <summary>
        /// Reads each store before changing it so that Write keeps unrelated values. The GNSS
        /// settings are written before the record type. The final await lets CommonData.RecodeData
        /// finish before the caller continues.
        /// </summary>
        public async Task DoWork()
        {
            MeasureSettingGNSSPrmIO prm = new MeasureSettingGNSSPrmIO();
            prm.Read();

            prm.AverageCount = ViewAverageCount.Item;
            prm.AntennaHeight = ViewAntennaHeight.Item;
            prm.AntennaTotalHeight = ViewAntennaTotalHeight.Item;
            // AntennaId is read from the selected AntennaVM, so the antenna field must hold an
            // item at this point.
            var item = ViewAntennaType.Item;
            prm.AntennaID = item.AntennaId;
            prm.Measure = ViewMeasureMode.Item;
            prm.BubbleLimit = ViewBubbleLimit.Item;
            prm.BubbleSence = ViewBubbleSence.Item;
            prm.Write();

            WriteStack();

            SurveyXSectionMeasureSettingPrmIO xsectionPrm = new SurveyXSectionMeasureSettingPrmIO();
            xsectionPrm.Read();

            // 記録有無
            xsectionPrm.RecordType = ViewRecordType.Item;

            xsectionPrm.Write();

            await CommonData.RecodeData();
        }

        /// <summary>
        /// Increments the shared CommonData.TabCount counter.
        /// </summary>
        public void TabCountUp()
        {
            CommonData.TabCount++;
        }
    }
}
