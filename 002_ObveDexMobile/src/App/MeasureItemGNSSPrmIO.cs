/*
 * Stores the GNSS measurement display layout as two pages, always under the NormalGNSS settings
 * key. The visibility entry follows the mode passed to Read, which is kept so that Write stores
 * visibility under the same name.
 */
using System.Collections.Generic;
using static ObveDex.Mobile.App.MeasureDataTool;

namespace ObveDex.Mobile.App
{
    public class MeasureItemGNSSPrmIO : BaseMeasureItemPrmIO
    {
        /// <summary>
        /// Visibility mode from the last Read, used by Write; Read must run first for Write to
        /// target any mode other than NormalGNSS.
        /// </summary>
        private BaseMeasureItemPrmIO.ModeType m_TypeVisible = BaseMeasureItemPrmIO.ModeType.NormalGNSS;

        public MeasureItemGNSSPrmIO(bool isGNSSGeoidHeight): base()
        {
            this.IsGNSSGeoidHeight = isGNSSGeoidHeight;
        }

        protected override int TotalItems
        {
            get { return 2; }
        }

        public override bool Read(BaseMeasureItemPrmIO.ModeType typeVisible)
        {
            m_TypeVisible = typeVisible;

            List<BaseMeasureItemPrmIO.MeasureItemPrm> list = ReadPrm(this.TotalItems, ModeType.NormalGNSS, typeVisible);
            if (list != null)
            {
                this.MeasureItems = list;
                return true;
            }

            return false;
        }

        /// <summary>
        /// A page outside 0..1 returns null without reading settings.
        /// </summary>
        public override MeasureItemPrm ReadPrm(int page, ModeType typeVisible)
        {
            if (0 <= page && page < TotalItems)
            {
                return ReadPrmSingle(page, ModeType.NormalGNSS, typeVisible);
            }

            return null;
        }
        
        public override bool Write()
        {
            return WritePrm(this.TotalItems, ModeType.NormalGNSS, this.m_TypeVisible, this.MeasureItems);
        }
    }
}
