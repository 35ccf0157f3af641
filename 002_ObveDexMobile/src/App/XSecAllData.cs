namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断計測の全データの1行
    /// </summary>
    /// <remarks>
    /// One row of the measured data of a width-survey station in measuring order: a measured
    /// point or a tape offset taken from one.
    /// </remarks>
    public class XSecAllData
    {
        public XSecAllData(XMeasurePnt xMeasurePnt)
        {
            this.XMeasurePnt = xMeasurePnt;
        }

        public XSecAllData(XMeasureTapeOffset xMeasureTapeOffset)
        {
            this.XMeasureTapeOffset = xMeasureTapeOffset;
        }

        /// <summary>
        /// 計測点 (テープオフセットの行はnull)
        /// </summary>
        public XMeasurePnt XMeasurePnt { get; private set; }

        /// <summary>
        /// テープオフセット (計測点の行はnull)
        /// </summary>
        public XMeasureTapeOffset XMeasureTapeOffset { get; private set; }

        /// <summary>
        /// 観測点（xSecData）か、テープ偏心の杭（XMeasureTapeOffset）か
        /// </summary>
        public AllDataType AllDataType
        {
            get { return (this.XMeasurePnt != null) ? AllDataType.xSecData : AllDataType.XMeasureTapeOffset; }
        }

        /// <summary>
        /// 行のID (計測点ID、またはテープオフセットID)
        /// </summary>
        public int PntID
        {
            get { return (this.XMeasurePnt != null) ? this.XMeasurePnt.XMeasurePntID : this.XMeasureTapeOffset.XSTapeOffsetID; }
        }
    }
}
