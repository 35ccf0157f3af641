namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 円弧指定箇所
    /// </summary>
    public enum CurvePrmWay
    {
        /// <summary>
        /// 始点終点指定
        /// </summary>
        StartFinish_Radius,
        /// <summary>
        /// 終点円心角指定
        /// </summary>
        Finish_HA,
        /// <summary>
        /// 半径円心角指定
        /// </summary>
        Radius_HA,
        /// <summary>
        /// 半径円弧長指定
        /// </summary>
        Radius_Length,
    }
}
