namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 観測方法
    /// </summary>
    public enum MeasureWay
    {
        /// <summary>
        /// Single
        /// </summary>
        Single,
        /// <summary>
        /// Continue
        /// </summary>
        Continue,
    }
}
