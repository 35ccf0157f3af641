namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 角度計算で角を判定する対象
    /// </summary>
    internal static class AngleJudgObj
    {
        /// <summary>
        /// 2点（P1→P2 の方向角）で判定する計算方法
        /// </summary>
        public const AngleWay TwoPoint = AngleWay.HA;
    }
}
