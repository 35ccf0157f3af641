namespace ObveDex.Mobile.Communications.TSControlDR
{
    /// <summary>
    /// GeoCOMの計測時の傾斜補正モード(TMC_DoMeasureの第2引数)
    /// </summary>
    internal enum InclineMeasureMode
    {
        /// <summary>
        /// 傾斜センサーで計測(TMC_MEA_INC)
        /// </summary>
        INCL_SENSOR = 0,

        /// <summary>
        /// 自動(センサー/平面)。プリズム計測で通常使うモード(TMC_AUTO_INC)
        /// </summary>
        INCL_PRISM = 1,

        /// <summary>
        /// 平面から算出(TMC_PLANE_INC)
        /// </summary>
        INCL_PLANE = 2,
    }
}
