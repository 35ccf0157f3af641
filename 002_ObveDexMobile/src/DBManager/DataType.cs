namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// 同名の点を探す際のデータ種類（検索結果の並びの位置としても使います）
    /// </summary>
    public static class DataType
    {
        /// <summary>
        /// 座標データ
        /// </summary>
        public const int Coord = 0;
    }
}
