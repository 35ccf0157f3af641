namespace ObveDex.Mobile.App
{
    /// <summary>
    /// アプリ起動区分
    /// </summary>
    public enum DebugWay
    {
        /// <summary>
        /// 製品用
        /// </summary>
        Release,
        /// <summary>
        /// 開発用
        /// </summary>
        Debug,
    }
}
