using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Tables = ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路横断(放射)測量の標尺
    /// </summary>
    /// <remarks>
    /// One pole taken from a radial measure point (XRadialMeasurePntID): its offset across (the
    /// sign gives the side) and height from that point, its distance from the centre line and its
    /// height, and the TS or GNSS observation stored for it.
    /// </remarks>
    public class XRadialMeasurePole
    {
        private Tables.TblXRadialMeasurePole m_measurePole;

        public XRadialMeasurePole()
        {
            m_measurePole = new Tables.TblXRadialMeasurePole();
        }

        internal XRadialMeasurePole(Tables.TblXRadialMeasurePole tbl)
        {
            m_measurePole = tbl;
        }

        internal Tables.TblXRadialMeasurePole TblXRadialMeasurePole
        {
            get { return m_measurePole; }
        }

        /// <summary>
        /// 主キー (未登録は0)
        /// </summary>
        public int XRadialMeasurePoleID { get { return m_measurePole.XRadialMeasurePoleID; } }

        /// <summary>
        /// 基準の計測点
        /// </summary>
        public int XRadialMeasurePntID
        {
            get { return m_measurePole.XRadialMeasurePntID; }
            set { m_measurePole.XRadialMeasurePntID = value; }
        }

        /// <summary>
        /// TS観測
        /// </summary>
        public int? TSRawID
        {
            get { return m_measurePole.TSRawID; }
            set { m_measurePole.TSRawID = value; }
        }

        /// <summary>
        /// GNSS観測
        /// </summary>
        public int? GPSRawID
        {
            get { return m_measurePole.GPSRawID; }
            set { m_measurePole.GPSRawID = value; }
        }

        /// <summary>
        /// 幅 (右が正)
        /// </summary>
        public Distance OffsetW
        {
            get { return m_measurePole.OffsetW; }
            set { m_measurePole.OffsetW = value; }
        }

        /// <summary>
        /// 高さ
        /// </summary>
        public Distance OffsetH
        {
            get { return m_measurePole.OffsetH; }
            set { m_measurePole.OffsetH = value; }
        }

        /// <summary>
        /// 中心線からの距離
        /// </summary>
        public Distance CLLength
        {
            get { return m_measurePole.CLLength; }
            set { m_measurePole.CLLength = value; }
        }

        /// <summary>
        /// 標高
        /// </summary>
        public Distance Height
        {
            get { return m_measurePole.Height; }
            set { m_measurePole.Height = value; }
        }
    }
}
