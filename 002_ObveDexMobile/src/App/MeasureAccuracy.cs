namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 観測値の精度
    /// </summary>
    public enum MeasureAccuracy
    {
        /// <summary>
        /// 高精度
        /// </summary>
        Accurate = 0,
        /// <summary>
        /// 標準精度
        /// </summary>
        Normal = 1,
        /// <summary>
        /// 簡易精度
        /// </summary>
        coarse = 2,
        /// <summary>
        /// 不明
        /// </summary>
        Unknown = 3,
    }
}
