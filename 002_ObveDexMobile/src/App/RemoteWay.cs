namespace ObveDex.Mobile.App
{
    /// <summary>
    /// RMT観測の観測方法のタイプ
    /// </summary>
    public enum RemoteWay
    {
        /// <summary>
        /// 放射のみ
        /// </summary>
        Radiation,
        /// <summary>
        /// 放射＋光波
        /// </summary>
        Continuance,
        MainControl = Radiation,
        Reset = Continuance,
    }
}
