namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 全データのデ－タ種別.
    /// </summary>
    public enum AllDataType
    {
        /// <summary>
        /// 距離測定点.
        /// </summary>
        XMeasurePnt = 0,
        /// <summary>
        /// オフセット距離.
        /// </summary>
        XMeasureTapeOffset = 1,
        xSecData = 2,
          

    }
}
