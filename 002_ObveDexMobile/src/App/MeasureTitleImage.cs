namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 観測データ画面　タイトル部分の画像
    /// </summary>
    public enum MeasureTitleImage
    {
        /// <summary>
        /// →
        /// </summary>
        Arrow,
        /// <summary>
        /// ：
        /// </summary>
        Colon,
    }
}
