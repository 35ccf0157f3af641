namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 後方交会の画面　交会法
    /// </summary>
    public enum ResectionType
    {
        /// <summary>
        /// 後方交会法
        /// </summary>
        Resection,
        /// <summary>
        /// 前後方交会法
        /// </summary>
        X,
        NormalDistAndAngle,
    }
}
