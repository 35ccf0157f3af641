namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Angle Way設定.
    /// </summary>
    public enum AngleWay
    {
        /// <summary>
        /// HA.
        /// </summary>
        HA,

        /// <summary>
        /// ΔHA.
        /// </summary>
        dHA
    }
}
