namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 器械点の位置
    /// </summary>
    public enum InstrumentPosition
    {
        /// <summary>
        /// 横断
        /// </summary>
        XSection,
        /// <summary>
        /// その他
        /// </summary>
        Other,
        Left,
        Right,
    }
}
