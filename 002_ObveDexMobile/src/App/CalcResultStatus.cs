namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 計算結果ステータス cs
    /// </summary>
    public enum CalcResultStatus
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// 失敗
        /// </summary>
        Fail = 1,
        /// <summary>
        /// 屈折誤差が発生可能
        /// </summary>
        Bend = 2,
    }
}
