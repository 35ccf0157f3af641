namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 測点指示
    /// </summary>
    public enum MeasureTarget
    {
        /// <summary>
        /// プリズム
        /// </summary>
        Prism,
        /// <summary>
        /// ノンプリズム
        /// </summary>
        DirectReflection,
        NoPrism = DirectReflection,
        Reflectorless = DirectReflection,
        /// <summary>
        /// リフレクタシート貼り付け
        /// </summary>
        RefSheet,
        /// <summary>
        /// 不明
        /// </summary>
        Unknown,
        HighReflectiveFilm,
        Target15,
    }
}
