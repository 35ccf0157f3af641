
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Creation of Batter Rail measurement view.(GNSS)
    /// </summary>
    public class BatterRailStakeoutMeasureGNSSView : BaseStakeoutMeasureGNSSView
    {
        /// <summary>
        /// Creation of Batter Rail measurement view.
        /// </summary>
        /// <param name="dataCenter">DataCenter instance.</param>
        /// <param name="gnssControl">GNSS Controler.</param>
        /// <param name="batterRailData">The Batter Rail data of inputer.</param>
        public BatterRailStakeoutMeasureGNSSView(DataCenter dataCenter, Mobile.Communications.GNSSControl gnssControl, BatterRailData batterRailData)
            : base(dataCenter, gnssControl)
        {
            // The view keeps this reference, so the Clear below also resets the caller's object; a
            // null argument leaves the view without batter rail data and SetMeasuredCoordinate
            // then does nothing.
            this.BatterRailData = batterRailData;

            if (batterRailData != null && batterRailData.StakeoutCoordinate != null)
            {
                // Earlier measured values are cleared only when a stakeout target exists, so the
                // new measurement starts from an empty record.
                this.BatterRailData.Clear();

                SurveyCoordinate stakCoord = batterRailData.StakeoutCoordinate;
                this.CoordStakeout = stakCoord;

                this.TitleMessage.TextMain = BaseMeasure.MeasureMessage(stakCoord.PointName);
                this.TargetCoodForDebug = stakCoord.Coordinate;
            }
        }

        /// <summary>
        /// Batter Rail data of measured.
        /// </summary>
        private BatterRailData BatterRailData { get; set; }

        /// <summary>
        /// Set Batter Rail data.
        /// </summary>
        public void SetMeasuredCoordinate()
        {
            // Nothing is stored until a GNSS measurement exists; calling this before measuring is
            // a silent no-op.
            if (this.GNSSRawDataMeasured != null &&
                this.BatterRailData != null &&
                this.DataCenter != null)
            {
                // The raw data is stored as a new instance rather than as the view's own object,
                // and before the derived coordinate is set.
                this.BatterRailData.RawData = RawDataTool.GetNewInstance(this.GNSSRawDataMeasured);
                this.BatterRailData.SetMeasuredCoordinate(this.DataCenter.GetTargetCoordinate(this.GNSSRawDataMeasured, false));
            }
        }
    }
}
