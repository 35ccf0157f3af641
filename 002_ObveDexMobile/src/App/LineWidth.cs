namespace ObveDex.Mobile.App
{
    /// <summary>
    /// ドローアイテム用の 線の太さ定義
    /// </summary>
    public enum LineWidth
    {
        /// <summary>
        /// 標準の太さ
        /// </summary>
        Regular,
        /// <summary>
        /// 太い線
        /// </summary>
        Bold,
    }
}
