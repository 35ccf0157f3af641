namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標の PointType に付くデータ種類のビット（PointTypeT の上位の空きビット）
    /// </summary>
    public enum CoordDataType
    {
        /// <summary>
        /// 点検のための観測で求めた座標
        /// </summary>
        Check = 32768,
    }
}
