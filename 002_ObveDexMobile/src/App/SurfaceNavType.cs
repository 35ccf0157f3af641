namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標-角距オフセット　IBA処理状態
    /// </summary>
    public enum SurfaceNavType
    {
        /// <summary>
        /// 終了
        /// </summary>
        OK,
        SurfaceNavOK = OK,
        /// <summary>
        /// 右
        /// </summary>
        KIRI,
        Kiri = KIRI,
        SurfaceNavKiri = KIRI,
        /// <summary>
        /// 左
        /// </summary>
        MORI,
        Mori = MORI,
        SurfaceNavMori = MORI,
        /// <summary>
        /// 不明
        /// </summary>
        UNKNOWN,
        KiriAppeal,
        MoriAppeal,
    }
}
