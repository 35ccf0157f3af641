/*
 * GNSS measurement screen for a point whose position against a slope face is wanted. Once a
 * reading exists, SetMeasuredCoordinate stores that reading and the target coordinate DataCenter
 * derives from it in the shared BatterRailData, which later screens read. The OK button is
 * disabled when the screen opens.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 丁張り：のり面に対する位置を求める点の測定（GNSS）
    /// </summary>
    public class BatterRailMeasureGNSSView : BaseMeasureGNSSView
    {
        public BatterRailMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl, BatterRailData batterRailData)
            : base(dataCenter, gnssControl)
        {
            BatterRailData = batterRailData;
            ViewTitle = Properties.Resources.CommonTitle_Measure;
        }

        private BatterRailData BatterRailData { get; set; }

        public override bool InitialButtonOKEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// 測定を実測にする
        /// </summary>
        public void SetMeasuredCoordinate()
        {
            // Does nothing until a GNSS reading exists, so calling it early leaves any earlier
            // measured point in BatterRailData as it was.
            if (GNSSRawDataMeasured != null && BatterRailData != null && DataCenter != null)
            {
                BatterRailData.RawData = RawDataTool.GetNewInstance(GNSSRawDataMeasured);
                // The second argument is passed as false to GetTargetCoordinate, as in every other
                // measurement view here.
                BatterRailData.SetMeasuredCoordinate(DataCenter.GetTargetCoordinate(GNSSRawDataMeasured, false));
            }
        }
    }
}
