namespace ObveDex.Mobile.App
{
    /// <summary>
    /// デバッグ設定の局設置方法
    /// </summary>
    public enum StationSetupWay
    {
        /// <summary>通常の局設置</summary>
        Normal,
        /// <summary>LandXML の器械点で局設置</summary>
        LandXML,
    }
}
