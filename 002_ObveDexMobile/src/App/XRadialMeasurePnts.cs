using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Tables = ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路横断(放射)測量の測点
    /// </summary>
    /// <remarks>
    /// One station of a radial cross-section survey by name and cumulative distance; its measured
    /// points are XRadialMeasurePnt rows. Stored through XRadialMeasureControl.
    /// </remarks>
    public class XRadialMeasurePnts
    {
        private Tables.TblXRadialMeasurePnts m_measurePnts;

        public XRadialMeasurePnts()
        {
            m_measurePnts = new Tables.TblXRadialMeasurePnts();
        }

        internal XRadialMeasurePnts(Tables.TblXRadialMeasurePnts tbl)
        {
            m_measurePnts = tbl;
        }

        internal Tables.TblXRadialMeasurePnts TblXRadialMeasurePnts
        {
            get { return m_measurePnts; }
        }

        /// <summary>
        /// 主キー (未登録は0)
        /// </summary>
        public int XRadialMeasurePntsID { get { return m_measurePnts.XRadialMeasurePntsID; } }

        /// <summary>
        /// 測点名
        /// </summary>
        public string Name
        {
            get { return m_measurePnts.Name; }
            set { m_measurePnts.Name = value; }
        }

        /// <summary>
        /// 累加距離
        /// </summary>
        public Distance CumulativeDist
        {
            get { return m_measurePnts.CumulativeDist; }
            set { m_measurePnts.CumulativeDist = value; }
        }
    }
}
