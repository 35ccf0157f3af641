namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標-角距オフセット　IBA処理状態
    /// </summary>
    public enum PTType
    {
        /// <summary>
        /// 路線始点
        /// </summary>
        BC,
        /// <summary>
        /// 路線終点
        /// </summary>
        EC,
        /// <summary>
        /// 緩和曲線始点
        /// </summary>
        SP,
        /// <summary>
        /// 円曲線終点
        /// </summary>
        KA1,
        /// <summary>
        /// 進入クロソイド終点
        /// </summary>
        KE1,
        /// <summary>
        /// 脱出クロソイド始点
        /// </summary>
        KE2,
        /// <summary>
        /// 円曲線始点
        /// </summary>
        KA2,
        /// <summary>
        /// ＩＰ
        /// </summary>
        IP,
    }
}
