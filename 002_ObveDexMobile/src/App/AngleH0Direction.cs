namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Angle H 0度設定.
    /// </summary>
    public enum AngleH0Direction
    {
        /// <summary>
        /// 北に向けて0度にする.
        /// </summary>
        North,

        /// <summary>
        /// 後視に向けて0度にする.
        /// </summary>
        BackSight
    }
}
