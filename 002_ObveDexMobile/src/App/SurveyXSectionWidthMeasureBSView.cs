/*
 * Observes the chosen backsight when the instrument stands off the cross section. It also holds
 * RecordBackSight, which both this view and the benchmark view use. RecordBackSight saves the raw
 * observation and links the backsight measure point to that observation and to the current cross
 * section. It then sets the instrument position to Other and saves the point.
 */
using System;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 幅杭横断測量 後視点（BS）の観測画面。器械を横断の外に置いたときに、選んだ BS を観測して据付を始めます。
    /// </summary>
    public class SurveyXSectionWidthMeasureBSView : BaseMeasureTSView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット構成データ</param>
        /// <param name="xSecData">横断幅杭測量の計測データ</param>
        public SurveyXSectionWidthMeasureBSView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, XSecWidthData xSecData)
            : base(dataCenter, tsControl, targetSet)
        {
            this.XSecData = xSecData;
            this.ViewTitle = Properties.Resources.SurveyXSectionWidth_BSType;
            this.TitleMessage.TextMain = BaseMeasure.MeasureMessage((xSecData != null) ? xSecData.XMeasurePnts.Name : string.Empty);
        }

        /// <summary>
        /// 横断幅杭測量の計測データ
        /// </summary>
        protected XSecWidthData XSecData { get; private set; }

        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }

        /// <summary>
        /// BS の観測を記録する
        /// </summary>
        /// <returns>true:記録した</returns>
        public bool DoWork()
        {
            base.OnButtonOKClick(this, EventArgs.Empty);
            // false selects the BS branch: TSRawDataBS receives the record, and the point keeps
            // its preset type fields.
            return RecordBackSight(this.XSecData, this.TSRawDataMeasured, false);
        }

        /// <summary>
        /// 据付を始める後視点（標高点または BS）の観測を記録する。観測と計測点（BS、測点の外からの据付）を保存します。
        /// </summary>
        /// <param name="data">横断幅杭測量の計測データ</param>
        /// <param name="rawData">観測（距離あり）</param>
        /// <param name="benchmark">標高点の観測か</param>
        /// <returns>true:記録した</returns>
        internal static bool RecordBackSight(XSecWidthData data, TSRawData rawData, bool benchmark)
        {
            // A missing data object, a missing observation or an observation without slope
            // distance each end with a warning and false, before anything is saved.
            if (data == null || rawData == null || !rawData.SlopeDistance.HasValue)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_NoMeasurePoint);
                return false;
            }
            TSRawData record = new TSRawData(rawData);
            // Without a current station, the record gets StationID 0.
            record.StationID = (data.DataCenter.CurrentStation != null) ? data.DataCenter.CurrentStation.StationID : 0;
            // The raw row is stored before the point so that the point can take record.RawID
            // below; the record then goes into TSRawDataBM or TSRawDataBS according to the flag.
            RawDataControl.AddToDB_TSRawData(data.DataCenter, record);
            (benchmark ? data.TSRawDataBM : data.TSRawDataBS).Copy(record);

            XMeasurePnt bs = data.XMeasurePntBS;
            bs.XMeasurePntsID = data.XMeasurePnts.XMeasurePntsID;
            bs.BackSight = true;
            bs.TSRawID = record.RawID;
            // A benchmark is stored as a root BM point: no parent, TPNumber -1 and stake length 0.
            if (benchmark)
            {
                bs.ParentID = null;
                bs.PointType = XMsrPointTypeT.BMPoint;
                bs.TPNumber = -1;
                bs.StakeLen = 0.0;
            }
            // The instrument position is set to Other before SetMsrState is called; the method's
            // result is that of saving the point.
            data.InstrumentPosition = InstrumentPosition.Other;
            data.SetMsrState();
            return data.XMeasureControl.AddToDB(bs);
        }
    }
}
