namespace ObveDex.Mobile.App
{
    /// <summary>
    /// OffsetLine偏心タイプ
    /// </summary>
    enum OffsetType
    {
        /// <summary>
        /// 角度
        /// </summary>
        Angle = 0,
        /// <summary>
        /// 水平直線長
        /// </summary>
        HD,
        /// <summary>
        /// オフセットNone
        /// </summary>
        None,
        /// <summary>
        /// 斜線距離
        /// </summary>
        SD,
        /// <summary>
        /// 円
        /// </summary>
        Circle,
        /// <summary>
        /// スチールTape
        /// </summary>
        Tape,
        /// <summary>
        /// ターゲット
        /// </summary>
        Target, 
    }
}
