/*
 * Pairs a cross-section with an index into its ComposedPoints list so that a single composed point
 * can be referenced. Coordinate resolves that pair, returning a new empty Coordinate when the
 * section is null or the index is out of range.
 */
using System;
using System.Linq;
using Brimeto.Ssi.Interfaces.TotalStation;

namespace ObveDex.Mobile.App
{
    public class RoadComposedPntData
    {
        private XSection m_XSection = new XSection();
        /// <summary>
        /// -1 marks that no point is selected. The field is public, so callers can also set it
        /// directly without going through SelectedIndex.
        /// </summary>
        public int m_SelectedIndex = -1;

        /// <summary>
        /// Constructor 
        /// </summary>
        public RoadComposedPntData()
        {
            m_SelectedIndex = -1;
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="xSection">XSection</param>
        /// <param name="selectedIndex">Selected index</param>
        public RoadComposedPntData(XSection xSection, int selectedIndex)
        {
            m_XSection = xSection;
            m_SelectedIndex = selectedIndex;
        }

        #region Public Methods(Properties)

        /// <summary>
        /// XSection
        /// </summary>
        public XSection XSection
        {
            get { return m_XSection; }
            set { m_XSection = value; }
        }

        /// <summary>
        /// Selected index
        /// </summary>
        public int SelectedIndex
        {
            get { return m_SelectedIndex; }
            set { m_SelectedIndex = value; }
        }

        /// <summary>
        /// Coordinates
        /// </summary>        
        public ObveDex.Mobile.Common.Coordinate Coordinate
        {
            get
            {
                if (m_XSection != null)
                {
                    // With 3 composed points, indices 0 to 2 return the stored coordinate, while
                    // -1 or 3 fall through to a fresh Coordinate.
                    if (0 <= m_SelectedIndex && m_SelectedIndex < m_XSection.ComposedPoints.Count)
                        return m_XSection.ComposedPoints[m_SelectedIndex].Coordinate;
                    return new ObveDex.Mobile.Common.Coordinate();
                }
                return new ObveDex.Mobile.Common.Coordinate();
            }
        }

        #endregion Public Methods(Properties)

        #region Public Methods

        /// <summary>
        /// Copy
        /// </summary>
        /// <param name="input">RoadComposedPntData</param>
        public void Copy(RoadComposedPntData input)
        {
            // The XSection reference is assigned, not its contents, so both objects then share one
            // cross-section and a change made through either one shows in both.
            m_SelectedIndex = input.SelectedIndex;
            m_XSection = input.XSection;
        }

        #endregion Public Methods
    }
}
