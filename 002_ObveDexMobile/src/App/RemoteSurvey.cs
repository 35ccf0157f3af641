namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 遠隔観測方法
    /// </summary>
    public enum RemoteSurvey
    {
        /// <summary>
        /// 遠隔3次元観測
        /// </summary>
        RemoteSurvey,
        /// <summary>
        /// 高さ観測
        /// </summary>
        HeightSurvey,
        SurveyRemoteActivity,
    }
}
