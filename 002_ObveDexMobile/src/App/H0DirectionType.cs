namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 水平角 0 の方向（AngleH0Direction の値）
    /// </summary>
    public static class H0DirectionType
    {
        /// <summary>
        /// 器械の 0 方向（器械に方向角をセットしているので北）
        /// </summary>
        public const AngleH0Direction Instrument = AngleH0Direction.North;

        /// <summary>
        /// 後視点の方向
        /// </summary>
        public const AngleH0Direction BackSight = AngleH0Direction.BackSight;
    }
}
