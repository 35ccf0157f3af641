/*
 * Records foresight observations for a width stake cross section with the total station. It shows
 * each recorded point's width from the centre and its ground height. Point type, direction and
 * stake height come from the XMeasurePntFS template filled on the point type screens.
 * RecordForeSight copies these into a new point, saves it with the raw observation, recalculates
 * the whole cross section and returns the new point's result. Settings read in OnPageCreated
 * decide whether a completed measurement is recorded at once. The next-section, setup-change and
 * pole-management options appear only after a setup's first foresight.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 幅杭横断測量 前視点（FS）の観測画面。点種の画面で決めた点種・測定方向・杭高で観測を記録し、
    /// 記録した点の中心からの幅と地盤高を表示します。
    /// </summary>
    public class SurveyXSectionWidthMeasureFSView : BaseMeasureTSView
    {
        /// <summary>
        /// オプションメニューの項目
        /// </summary>
        public new enum OptionMenuItem
        {
            /// <summary>
            /// 次の測点へ
            /// </summary>
            NextXSection,
            /// <summary>
            /// 据付の変更
            /// </summary>
            StationSetup,
            /// <summary>
            /// ポールの管理
            /// </summary>
            PoleManage,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット構成データ</param>
        /// <param name="xSecData">横断幅杭測量の計測データ</param>
        /// <param name="isFirst">据付の最初の前視点か</param>
        public SurveyXSectionWidthMeasureFSView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, XSecWidthData xSecData, bool isFirst)
            : base(dataCenter, tsControl, targetSet)
        {
            this.XSecData = xSecData;
            this.IsFirst = isFirst;
            this.ViewTitle = Properties.Resources.Menu_Survey_XSection_WL;
            this.TitleMessage.TextMain = BaseMeasure.MeasureMessage((xSecData != null) ? xSecData.XMeasurePnts.Name : string.Empty);
        }

        private XSecWidthData XSecData { get; set; }

        /// <summary>
        /// 据付の最初の前視点か
        /// </summary>
        public bool IsFirst { get; private set; }

        /// <summary>
        /// 最後に記録した点の幅と高さ
        /// </summary>
        public XMsrResult LastResult { get; private set; }

        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> list = base.OptionMenuDatas ?? new List<SelectItemData>();
                // On the first foresight of a setup, only the base items are offered, or an empty
                // list when the base gives null.
                if (!this.IsFirst)
                {
                    SelectItemData.AddMenuItem(Properties.Resources.SurveyXSectionWidth_StationNextXSection, OptionMenuItem.NextXSection, ref list);
                    SelectItemData.AddMenuItem(Properties.Resources.SurveyXSectionWidth_StationChange, OptionMenuItem.StationSetup, ref list);
                    SelectItemData.AddMenuItem(Properties.Resources.SurveyXSectionWidth_PoleManage, OptionMenuItem.PoleManage, ref list);
                }
                return list;
            }
        }

        internal override void OnInitViewItems()
        {
            base.OnInitViewItems();
            // Adds a result page with two distance fields, 0 for width and 1 for ground height;
            // DoWork finds this page again by its PageAdd0 type.
            MeasureDataTool page = new MeasureDataTool(this.AnglePrmIO, this.CoordRes);
            page.ListTitleF1[0] = Properties.Resources.DataEditXSecWidth_EditLengthWidth;
            page.ListTitleF1[1] = Properties.Resources.DataEditXSecWidth_DetailHeightgrnd;
            page.ListViewType[0] = MeasureDataTool.MeasureViewType.Distance;
            page.ListViewType[1] = MeasureDataTool.MeasureViewType.Distance;
            page.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.PageAdd0;
            page.PageTitle = Properties.Resources.CommonItem_XSectionResult;
            this.ListDspData.Add(page);
        }

        private SurveyXSectionMeasureSettingPrmIO MeasureSettingPrm { get; set; }

        public override void OnPageCreated()
        {
            base.OnPageCreated();
            // Settings are read once per page creation; before that, MeasureSettingPrm is null and
            // no measurement is recorded automatically.
            this.MeasureSettingPrm = new SurveyXSectionMeasureSettingPrmIO();
            this.MeasureSettingPrm.Read();
        }

        protected override void OnMeasureCompleted(TSRawData tsRawData)
        {
            base.OnMeasureCompleted(tsRawData);
            // 記録の設定の場合は測定と同時に記録する
            if (this.MeasureSettingPrm != null && this.MeasureSettingPrm.RecordType == TargetSetData.TargetRecordType.Record)
            {
                // Only the Record setting takes this path; other record types leave recording to a
                // later call.
                this.OnMeasureAndRecord(true);
            }
        }

        /// <summary>
        /// 前視点の観測を記録して、その点の幅と高さを表示する
        /// </summary>
        public void DoWork()
        {
            base.OnButtonOKClick(this, EventArgs.Empty);
            this.LastResult = RecordForeSight(this.XSecData, this.TSRawDataMeasured);
            // When recording fails, the result fields keep their previous values and the
            // measurement is not cleared.
            if (this.LastResult == null)
            {
                return;
            }
            MesBox.ShowRecordMessage(null);
            this.ClearMsrData(true);
            int index = this.GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.PageAdd0);
            // A negative index means the result page is absent, so nothing is displayed.
            if (index >= 0)
            {
                this.ListDspData[index].SetMsrData(0, this.LastResult.Length);
                this.ListDspData[index].SetMsrData(1, this.LastResult.Height);
            }
        }

        /// <summary>
        /// 前視点の観測と計測点を保存し、測点を計算し直してその点の中心からの幅と地盤高を返す。
        /// 据付の最初の点の後は、測定方向を据付の途中の点の向きにします。
        /// </summary>
        /// <returns>記録した点の結果（記録・計算できない場合は null）</returns>
        internal static XMsrResult RecordForeSight(XSecWidthData data, TSRawData rawData)
        {
            // As in RecordBackSight, no data, no observation or no slope distance gives a warning
            // and null, with nothing saved.
            if (data == null || rawData == null || !rawData.SlopeDistance.HasValue)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NoMeasurePoint);
                return null;
            }
            TSRawData record = new TSRawData(rawData);
            // With no current station, the record gets StationID 0.
            record.StationID = (data.DataCenter.CurrentStation != null) ? data.DataCenter.CurrentStation.StationID : 0;
            RawDataControl.AddToDB_TSRawData(data.DataCenter, record);

            // The template itself is never stored. Each shot gets a new point that copies its
            // type, TP number, side and stake length, so the template can serve the next shot.
            XMeasurePnt template = data.XMeasurePntFS;
            XMeasurePnt pnt = new XMeasurePnt();
            pnt.XMeasurePntsID = data.XMeasurePnts.XMeasurePntsID;
            pnt.BackSight = false;
            pnt.TSRawID = record.RawID;
            pnt.PointType = template.PointType;
            pnt.TPNumber = template.TPNumber;
            pnt.LeftSide = template.LeftSide;
            pnt.StakeLen = template.StakeLen;
            if (!data.XMeasureControl.AddToDB(pnt))
            {
                // A failed point save returns null without any warning from this method.
                return null;
            }
            // After a setup's first shot, the template's side changes to its normal form. For
            // example, First_Left is stored on this point and the template becomes Normal_Left.
            // Any other value stays as it is.
            if (template.LeftSide == (int)XSecWidthCalc.RightLeft.First_Right)
            {
                template.LeftSide = (int)XSecWidthCalc.RightLeft.Normal_Right;
            }
            else if (template.LeftSide == (int)XSecWidthCalc.RightLeft.First_Left)
            {
                template.LeftSide = (int)XSecWidthCalc.RightLeft.Normal_Left;
            }

            // The whole cross section is recalculated from XMeasurePnts; the new point's result is
            // matched by its point ID, read after the save, and by its point type.
            List<XMsrResult> results = new XSecWidthCalc(data.DataCenter).CalcXSec(data.XMeasurePnts);
            XMsrResult result = (results != null) ? results.Find(r => r.XMeasurePntID == pnt.XMeasurePntID && r.PointType == pnt.PointType) : null;
            if (result == null)
            {
                // Null results or no match give this warning, and the null return makes DoWork
                // skip the display.
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CannotCalcXSection);
            }
            return result;
        }
    }
}
