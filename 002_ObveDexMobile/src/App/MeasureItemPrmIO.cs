using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// TS measurement screen layout: four pages (raw, distance, slope, coordinates) stored under
    /// the Normal keys, with visibility read per viewing mode (Normal or Stakeout).
    /// </summary>
    public class MeasureItemPrmIO : BaseMeasureItemPrmIO
    {
        private BaseMeasureItemPrmIO.ModeType m_TypeVisible = BaseMeasureItemPrmIO.ModeType.Normal;

        public MeasureItemPrmIO() : base()
        {
        }

        protected override int TotalItems
        {
            get { return 4; }
        }

        public override bool Read(BaseMeasureItemPrmIO.ModeType typeVisible)
        {
            // Kept so Write stores visibility under the mode it was read with.
            m_TypeVisible = typeVisible;

            List<BaseMeasureItemPrmIO.MeasureItemPrm> list = ReadPrm(this.TotalItems, ModeType.Normal, typeVisible);
            if (list != null)
            {
                this.MeasureItems = list;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pages outside 0..3 give null.
        /// </summary>
        public override MeasureItemPrm ReadPrm(int page, ModeType typeVisible)
        {
            if (0 <= page && page < TotalItems)
            {
                return ReadPrmSingle(page, ModeType.Normal, typeVisible);
            }

            return null;
        }

        public override bool Write()
        {
            return WritePrm(this.TotalItems, ModeType.Normal, this.m_TypeVisible, this.MeasureItems);
        }
    }
}
