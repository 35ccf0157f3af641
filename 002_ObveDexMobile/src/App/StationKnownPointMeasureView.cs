using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using System;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 既知点Ａ測定画面。
    /// </summary>
    public class StationKnownPointMeasureView : BaseStationSetupMeasureView
    {
        /// <summary>
        /// Creates a new instance of the StationKnownPointMeasureView class.
        /// </summary>
        /// <param name="dataCenter">The DataCenter instance to use.</param>
        /// <param name="tsControl">The TSControl instance to use.</param>
        /// <param name="targetSet">The TargetSetData instance to use.</param>
        /// <param name="knowPointData">The known point setup data.</param>
        public StationKnownPointMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, StationKnownPointLogicData knowPointData) : base(dataCenter, tsControl, targetSet)
        {
            KnowPointData = knowPointData;
            ViewTitle = Properties.Resources.StationTitle_KnownPoint;
            // If the backsight point has no name, the generic backsight caption is used instead.
            string text = knowPointData.CoordBS.PointName == string.Empty ? Properties.Resources.CommonCaption_BS : knowPointData.CoordBS.PointName;
            TitleMessage.TextMain = MeasureMessage(text);
        }

        private StationKnownPointLogicData KnowPointData { get; set; }

        /// <summary>
        /// The dimension.
        /// </summary>
        public override Dimention Dimention => KnowPointData.Dimention;

        /// <summary>
        /// Executes the process of work.
        /// </summary>
        /// <returns>True if the process is successful; otherwise, false.</returns>
        public bool DoWork()
        {
            if((KnowPointData != null) && (TSRawDataMeasured != null))
            {
                // A vertical angle above π means face 2, which is rejected so that only face 1
                // readings are accepted.
                if((double)TSRawDataMeasured.VerticalAngle > Math.PI)
                {
                    MesBox.ShowWarning(Properties.Resources.StationMessage_MeasureFace1);
                    return false;
                }
                // The measured data is copied in, so later measurements do not change the setup
                // data.
                KnowPointData.TSRawData.Copy(TSRawDataMeasured);
                KnowPointData.InstrumnetHeightData.GetCalcOffset(TSControl);
                KnowPointData.HeightTarget = HeightTarget.Item;   
                return true;
            }
            return false;
        }

        /// <summary>
        /// Calculate the raw data for debugging.
        /// </summary>
        /// <returns>The calculated raw data, or empty raw data.</returns>
        public override TSRawData CalcRawDataForDebug()
        {
            TSRawData tsRawData = new TSRawData();
            tsRawData.Empty();
            // A simulated reading is built only for the distance setup method when both points
            // have 2D coordinates; otherwise empty raw data is returned.
            if ((KnowPointData.StationSetupWay == StationSetupPrmIO.Station_SetupWay.Distance) && 
                (KnowPointData.CoordInst.IsExist2D()) && 
                (KnowPointData.CoordBS.IsExist2D()))
            {
                return TSRawData.CalcTSRawData(KnowPointData.CoordInst.Coordinate, KnowPointData.InstrumnetHeightData.HeightTrue, KnowPointData.CoordBS.Coordinate, HeightTarget.Item, false);
            }
            return tsRawData;
        }


        /// <summary>
        /// 観測座標を基に、測設局と統合観測データを取得
        /// </summary>
        /// <param name="tsRawData">基準点観測結果</param>
        /// <param name="outTSRaw">統合観測データ</param>
        /// <param name="outStation">測設局</param>
        protected override void GetTSRawAndStation(TSRawData tsRawData, ref TSRawData outTSRaw, ref Station outStation)
        {
            // When a backsight angle is known, it replaces the measured horizontal angle, and a
            // copy of the current station carries that angle.
            if (KnowPointData.AngleBS != Angle.DataEmpty)
            {
                TSRawData tsRaw = new TSRawData(tsRawData);
                tsRaw.SetAngle(KnowPointData.AngleBS, tsRawData.VerticalAngle);
                // Work is done on copies, so the current station and the input data are not
                // changed.
                Station station = new Station(DataCenter.CurrentStation);
                station.SetBackSightAngle(KnowPointData.AngleBS);
                outTSRaw.Copy(tsRaw);
                outStation.Copy(station);
                return;
            }
            base.GetTSRawAndStation(tsRawData, ref outTSRaw, ref outStation);
        }
    }
}
