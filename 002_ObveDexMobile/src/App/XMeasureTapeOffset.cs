using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using Tables = ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断計測の標尺(テープ)オフセット
    /// </summary>
    /// <remarks>
    /// A pole point given by tape from a measured point (XMeasurePntID): offset across (the sign
    /// gives the side, right positive) and height difference. Stored through XMeasureControl.
    /// </remarks>
    public class XMeasureTapeOffset
    {
        private Tables.TblXMeasureTapeOffset m_tapeOffset;

        public XMeasureTapeOffset()
        {
            m_tapeOffset = new Tables.TblXMeasureTapeOffset();
        }

        internal XMeasureTapeOffset(Tables.TblXMeasureTapeOffset tbl)
        {
            m_tapeOffset = tbl;
        }

        internal Tables.TblXMeasureTapeOffset TblXMeasureTapeOffset
        {
            get { return m_tapeOffset; }
        }

        /// <summary>
        /// 主キー (未登録は0)
        /// </summary>
        public int XSTapeOffsetID { get { return m_tapeOffset.XSTapeOffsetID; } }

        /// <summary>
        /// 基準の計測点
        /// </summary>
        public int XMeasurePntID
        {
            get { return m_tapeOffset.XMeasurePntID; }
            set { m_tapeOffset.XMeasurePntID = value; }
        }

        /// <summary>
        /// 幅 (右が正)
        /// </summary>
        public Distance OffsetW
        {
            get { return m_tapeOffset.OffsetW; }
            set { m_tapeOffset.OffsetW = value; }
        }

        /// <summary>
        /// 高さ
        /// </summary>
        public Distance OffsetH
        {
            get { return m_tapeOffset.OffsetH; }
            set { m_tapeOffset.OffsetH = value; }
        }
    }
}
