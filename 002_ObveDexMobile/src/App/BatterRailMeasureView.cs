/*
 * Total station version of the slope-face point measurement. It always measures in 3D and starts
 * with OK disabled. After a shot, SetMeasuredCoordinate puts the TS reading and the coordinate
 * DataCenter computes from it into the shared BatterRailData.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 丁張り：のり面に対する位置を求める点の測定（TS）
    /// </summary>
    public class BatterRailMeasureView : BaseMeasureTSView
    {
        public BatterRailMeasureView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet, BatterRailData batterRailData)
            : base(dataCenter, tsControl, targetSet)
        {
            BatterRailData = batterRailData;
            ViewTitle = Properties.Resources.CommonTitle_Measure;
        }

        private BatterRailData BatterRailData { get; set; }

        /// <summary>
        /// Fixed to 3D whatever the other settings are.
        /// </summary>
        public override Dimention Dimention
        {
            get { return Dimention.Dimention_3D; }
        }

        public override bool InitialButtonOKEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// 測定を実測にする
        /// </summary>
        public void SetMeasuredCoordinate()
        {
            // Runs only after a TS reading exists and both BatterRailData and DataCenter are
            // present; otherwise BatterRailData is left unchanged.
            if (TSRawDataMeasured != null && BatterRailData != null && DataCenter != null)
            {
                BatterRailData.RawData = RawDataTool.GetNewInstance(TSRawDataMeasured);
                BatterRailData.SetMeasuredCoordinate(DataCenter.GetTargetCoordinate(TSRawDataMeasured, false));
            }
        }
    }
}
