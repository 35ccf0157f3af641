namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 接続タイプ
    /// </summary>
    public enum LineType
    {
        /// <summary>
        /// 直線
        /// </summary>
        Straight,
        /// <summary>
        /// 曲線
        /// </summary>
        Curve,
        /// <summary>
        /// 進入時のクロソイド
        /// </summary>
        ClothoidF,
        /// <summary>
        /// 脱出時のクロソイド
        /// </summary>
        ClothoidR,
    }
}
