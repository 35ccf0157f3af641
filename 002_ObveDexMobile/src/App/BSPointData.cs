using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断幅杭測量のBS視準点の選択肢
    /// </summary>
    /// <remarks>
    /// One point a backsight can sight: its kind, the measured point it is (ParentID and
    /// XMeasurePntID, none for a point not yet measured), its stake height and TP number (-1: none).
    /// </remarks>
    public class BSPointData
    {
        public BSPointData()
        {
            this.HeightStake = Distance.DataEmpty;
            this.TPNumber = -1;
        }

        public XSectionBSPoint XSectionBSPoint { get; set; }

        /// <summary>
        /// 点種別 (XMsrPointTypeT)
        /// </summary>
        public int PointType { get; set; }

        public int? ParentID { get; set; }

        public Distance HeightStake { get; set; }

        public int XMeasurePntID { get; set; }

        public int TPNumber { get; set; }
    }
}
