namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Angle V0 Direction 設定.
    /// </summary>
    public enum AngleV0Direction
    {
        /// <summary>
        /// 天頂を0度にする.
        /// </summary>
        Zenith,

        /// <summary>
        /// Hz平面を0度にする.
        /// </summary>
        Horizontal,

        /// <summary>
        /// コンパスを表示する.
        /// </summary>
        Compass

    }
}
