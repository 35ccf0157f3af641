using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// CAD core parameter attribute
    /// </summary>
    internal class CadCoreParameter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public CadCoreParameter()
        {
            EntitiesExtents = new Extents();
            EntitiesViewExtents = new Extents();
            SetExtents = false;
            // Starts at 1.0 in Distance units, so control point marks are drawn even before any
            // size is configured.
            PointSize = (Distance)1.0;
            // Starts at 0; anything scaling by this rate gets zero until it is set.
            ToIntRate = 0.0f;
            ExtentsCenter = new CadCoordinate(0.0f, 0.0f);
            ExtentsViewCenter = new CadCoordinate(0.0f, 0.0f);
        }

        /// <summary>
        /// X mark size of control point
        /// </summary>
        public Distance PointSize { get; set; }
        public bool SetExtents { get; set; }
        public bool ExtentsUpdateRequest { get; set; }
        public Extents EntitiesExtents { get; set; }
        public Extents EntitiesViewExtents { get; set; }
        public double ToIntRate { get; set; }
        public CadCoordinate ExtentsCenter { get; set; }
        public CadCoordinate ExtentsViewCenter { get; set; }
    }

    /// <summary>
    /// CAD integer view
    /// </summary>
    internal struct IntViewPort
    {
        public IntCoordinate Min;
        public IntCoordinate Max;
        public IntViewPort(IntCoordinate min, IntCoordinate max)
        {
            Min = min;
            Max = max;
            // Min and Max are swapped as needed by CadControl.NormalizeRect, so callers may pass
            // the corners in either order.
            CadControl.NormalizeRect(ref Min, ref Max);
        }
    }

    /// <summary>
    /// CAD pen
    /// </summary>
    internal class CadPen
    {
        #region Color
        private System.Drawing.Color m_Color;
        /// <summary>
        /// Pen color
        /// </summary>
        public System.Drawing.Color Color
        {
            get
            {
                return m_Color;
            }
            set
            {
                m_Color = value;
            }
        }
        #endregion

        #region LineStyle
        private CadEntity.LineStyle m_LineStyle;
        /// <summary>
        /// Pen line style
        /// </summary>
        public CadEntity.LineStyle LineStyle
        {
            get
            {
                return m_LineStyle;
            }
            set
            {
                m_LineStyle = value;
            }
        }
        #endregion

        #region LineWidth
        private int m_LineWidth;
        /// <summary>
        /// Pen line width
        /// </summary>
        public int LineWidth
        {
            get
            {
                return m_LineWidth;
            }
            set
            {
                m_LineWidth = value;
            }
        }
        #endregion

        #region LinePattern
        private uint m_LinePattern;
        /// <summary>
        /// Pen line pattern
        /// </summary>
        public uint LinePattern
        {
            get
            {
                return m_LinePattern;
            }
            set
            {
                // Changing the pattern restarts it at bit 0 so a new dash sequence begins at its
                // start.
                m_LinePattern = value;
                // Reset the pattern pointer.
                m_LinePatternPt = 0;
            }
        }
        #endregion

        #region LinePatternPt
        private int m_LinePatternPt;
        /// <summary>
        /// Bit masks in order from the lowest bit to the highest. The pattern is read least
        /// significant bit first, one bit per pixel.
        /// </summary>
        private uint[] maskPattern = new uint[] {
            0x00000001, 0x00000002, 0x00000004, 0x00000008, 
            0x00000010, 0x00000020, 0x00000040, 0x00000080,
            0x00000100, 0x00000200, 0x00000400, 0x00000800,
            0x00001000, 0x00002000, 0x00004000, 0x00008000,
            0x00010000, 0x00020000, 0x00040000, 0x00080000,
            0x00100000, 0x00200000, 0x00400000, 0x00800000,
            0x01000000, 0x02000000, 0x04000000, 0x08000000,
            0x10000000, 0x20000000, 0x40000000, 0x80000000 };

        #endregion

        #region Method
        /// <summary>
        /// Constructor
        /// </summary>
        public CadPen()
        {
            // All 32 bits set means a solid line; every pixel query returns true.
            m_LinePattern = 0xFFFFFFFF;
            m_Color = System.Drawing.Color.Black;
            m_LinePatternPt = 0;
        }

        /// <summary>
        /// Get one bit from the line patter and move the pointer to the next bit.
        /// </summary>
        /// <returns>true when the bit is 1.false when the it is 0.</returns>
        internal bool GetLinePatternPixel()
        {
            // m_LinePatternPt always stays in 0..31 because it wraps after 32 steps. For example,
            // pattern 0x0000FFFF draws 16 pixels and then skips 16.
            bool draw = ((maskPattern[m_LinePatternPt] & m_LinePattern) != 0);

            // Move the pointer.
            if ((++m_LinePatternPt) == 32)
                m_LinePatternPt = 0;

            return draw;
        }

        /// <summary>
        /// Reset the pattern pointer.
        /// </summary>
        internal void ResetLinePatternPt()
        {
            m_LinePatternPt = 0;
        }
        #endregion

    }
}
