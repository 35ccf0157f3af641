namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断幅杭の後視点の計測状態（XMeasurePnt.MsrState と比較する値）
    /// </summary>
    public enum XSecWidthMeasureState
    {
        /// <summary>始点（器械を横断外に据え、後視点を観測した）</summary>
        Start = 1,
    }
}
