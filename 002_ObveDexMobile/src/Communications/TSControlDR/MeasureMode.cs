namespace ObveDex.Mobile.Communications.TSControlDR
{
    /// <summary>
    /// GeoCOMの角度取得時の傾斜補正モード(TMC_GetAngle・TMC_GetSimpleMeaのMode引数)
    /// </summary>
    internal enum MeasureMode
    {
        /// <summary>
        /// 通常の読み取り。自動(センサー/平面)の補正(TMC_AUTO_INC)
        /// </summary>
        NORMAL = InclineMeasureMode.INCL_PRISM,
    }
}
