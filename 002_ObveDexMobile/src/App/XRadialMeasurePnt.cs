using ObveDex.Mobile.DBManager;
using Tables = ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路横断(放射)測量の計測点
    /// </summary>
    /// <remarks>
    /// One point measured at a radial survey station (XRadialMeasurePntsID) from a TS or a GNSS
    /// observation; PoleExist tells whether poles were taken from it.
    /// </remarks>
    public class XRadialMeasurePnt
    {
        private Tables.TblXRadialMeasurePnt m_measurePnt;

        public XRadialMeasurePnt()
        {
            m_measurePnt = new Tables.TblXRadialMeasurePnt();
        }

        internal XRadialMeasurePnt(Tables.TblXRadialMeasurePnt tbl)
        {
            m_measurePnt = tbl;
        }

        internal Tables.TblXRadialMeasurePnt TblXRadialMeasurePnt
        {
            get { return m_measurePnt; }
        }

        /// <summary>
        /// 主キー (未登録は0)
        /// </summary>
        public int XRadialMeasurePntID { get { return m_measurePnt.XRadialMeasurePntID; } }

        /// <summary>
        /// 測点のキー
        /// </summary>
        public int XRadialMeasurePntsID
        {
            get { return m_measurePnt.XRadialMeasurePntsID; }
            set { m_measurePnt.XRadialMeasurePntsID = value; }
        }

        /// <summary>
        /// TS観測
        /// </summary>
        public int? TSRawID
        {
            get { return m_measurePnt.TSRawID; }
            set { m_measurePnt.TSRawID = value; }
        }

        /// <summary>
        /// GNSS観測
        /// </summary>
        public int? GPSRawID
        {
            get { return m_measurePnt.GPSRawID; }
            set { m_measurePnt.GPSRawID = value; }
        }

        /// <summary>
        /// 標尺があるか
        /// </summary>
        public bool PoleExist
        {
            get { return m_measurePnt.PoleExist; }
            set { m_measurePnt.PoleExist = value; }
        }
    }
}
