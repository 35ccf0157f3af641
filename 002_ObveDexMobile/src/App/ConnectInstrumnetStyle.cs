namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 使用機器モード
    /// </summary>
    public enum ConnectInstrumnetStyle
    {
        /// <summary>
        /// T200モーター付き
        /// </summary>
        TSMotor,
        /// <summary>
        /// T100/CTS手動モデル
        /// </summary>
        TSManual,
        /// <summary>
        /// GNSS
        /// </summary>
        GNSS,
        /// <summary>
        /// スキャン
        /// </summary>
        Scan,
        LaserScanner = Scan,
        /// <summary>
        /// TS-Moter（Bluetoothなし）
        /// </summary>
        TSMotorNoBT,
        /// <summary>
        /// TS-Moter（通信IDなし）
        /// </summary>
        TSMoterNoID,
        Auto,
        L1,
        L2,
        L5,
        BrimetoLSR,
        LS_WPF,
        ObveDex = TSManual,
        Brimeto = TSMotor,
    }
}
