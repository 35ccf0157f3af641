/*
 * Records GNSS fixes against a road cross-section, in the same way as the TS cross-section view.
 * The point name and title come from SurveyXSectionRoadMeasureView.GetPointName. A fix is recorded
 * on OK. When the stored measurement setting says Record, OnMeasureAndRecord is also called as
 * soon as measuring completes. The static Record finds the current section, checks the fix and
 * places it on the section. It then stores the fix through RecordXSection and logs it through
 * RecordXSectionLog, the same storage the TS view uses.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断（道路）の観測(GNSS)。測位した点を横断面に対して記録します。
    /// </summary>
    public class SurveyXSectionRoadMeasureGNSSView : BaseMeasureGNSSView
    {
        /// <summary>
        /// オプションメニューの項目
        /// </summary>
        public new enum OptionMenuItem
        {
            /// <summary>横断の管理</summary>
            XSecRoadXSecManagerMenu,
            /// <summary>標尺の管理</summary>
            XSecRoadPoleManagerMenu,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SurveyXSectionRoadMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl, XSecRoadData xSecRoadData)
            : base(dataCenter, gnssControl)
        {
            this.Data = xSecRoadData;
            ViewTitle = Resources.Menu_Survey_XSection_Road;
            ButtonOK.TextMain = Resources.CommonCaption_Record;
            PointName.Item = SurveyXSectionRoadMeasureView.GetPointName(xSecRoadData);
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(PointName.Item);
        }

        private XSecRoadData Data { get; set; }

        public override int DefaultMeasureTabPageIndex
        {
            get { return GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.PageCoordinate); }
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // Unlike the TS view, this menu has no station setup entry.
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Resources.CommonItem_XSection, OptionMenuItem.XSecRoadXSecManagerMenu, ref list);
                SelectItemData.AddMenuItem(Resources.SurveyXSectionWidth_PoleManage, OptionMenuItem.XSecRoadPoleManagerMenu, ref list);
                return list;
            }
        }

        private SurveyXSectionMeasureSettingPrmIO MeasureSettingPrm { get; set; }

        public override void OnPageCreated()
        {
            base.OnPageCreated();
            // Settings are read once, when the page is created; before that MeasureSettingPrm is
            // null and nothing is recorded automatically.
            this.MeasureSettingPrm = new SurveyXSectionMeasureSettingPrmIO();
            this.MeasureSettingPrm.Read();
        }

        protected override void OnMeasureCompleted(GNSSRawData gnssRawData)
        {
            base.OnMeasureCompleted(gnssRawData);
            // 記録の設定の場合は測定と同時に記録する
            if (this.MeasureSettingPrm != null && this.MeasureSettingPrm.RecordType == TargetSetData.TargetRecordType.Record)
            {
                this.OnMeasureAndRecord(true);
            }
        }

        /// <summary>
        /// 記録：測位した点を横断面に対して記録し、次の点名を用意する
        /// </summary>
        public override void OnButtonOKClick(object sender, EventArgs e)
        {
            try
            {
                base.OnButtonOKClick(sender, e);
                // The name is recomputed only after a successful record. The record has added the
                // new point to the in-memory list, so the next name skips it.
                if (Record(this.DataCenter, this.Data, this.Station, this.GNSSRawDataMeasured, this.PointName))
                {
                    ClearMsrData(true);
                    PointName.Item = SurveyXSectionRoadMeasureView.GetPointName(this.Data);
                    TitleMessage.TextMain = BaseMeasure.MeasureMessage(PointName.Item);
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 観測点を点名 pointName で横断面に対して記録してログを書く（TS の横断観測と同じ記録）。
        /// </summary>
        internal static bool Record(DataCenter dataCenter, XSecRoadData data, Station station, BaseRawData rawData, ViewString pointName)
        {
            // A missing data centre and a missing section give the same "no cross-section"
            // warning.
            XSection xSection = (data != null) ? data.GetXSection() : null;
            if (dataCenter == null || xSection == null)
            {
                MesBox.ShowWarning(Resources.CommonMessage_NoXSectionData);
                return false;
            }
            if (!StakeoutTools.IsMeasured(rawData))
            {
                MesBox.ShowWarning(Resources.CommonMessage_NoMeasurePoint);
                return false;
            }
            Coordinate coordinate = dataCenter.GetTargetCoordinate(rawData, false);
            XSecRoadViewData viewData = new XSecRoadViewData();
            // The section position only confirms that the point can be placed on the section;
            // RecordXSection computes the coordinate again itself.
            if (!viewData.Calc(dataCenter, xSection, coordinate))
            {
                MesBox.ShowWarning(Resources.CommonMessage_CannotCalcXSection);
                return false;
            }
            int sectionIndex = 0;
            // RecordXSection writes the point name and the coordinate, point and station IDs into
            // this record.
            BaseRawData record = RawDataTool.GetNewInstance(rawData);
            // If RecordXSection does not record, sectionIndex stays 0, and RecordXSectionLog
            // returns false for 0, so no log is written.
            SurveyXSectionRoadMeasureView.RecordXSection(dataCenter, xSection, viewData.CalcResult, station, record, pointName.Item, ref sectionIndex);
            SurveyXSectionRoadMeasureView.RecordXSectionLog(dataCenter, xSection, sectionIndex);
            MesBox.ShowRecordMessage(null);
            return true;
        }
    }
}
