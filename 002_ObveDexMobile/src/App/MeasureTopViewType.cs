namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 観測データ画面　タイトル部分の画像
    /// </summary>
    public enum MeasureTopViewType
    {
        /// <summary>
        /// 点名入力
        /// </summary>
        PointNameInput,
        /// <summary>
        /// メッセージ
        /// </summary>
        Message,
    }
}
