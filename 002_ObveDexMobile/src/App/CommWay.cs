namespace ObveDex.Mobile.App
{
    /// <summary>
    /// デバッグ設定の通信方法
    /// </summary>
    public enum CommWay
    {
        /// <summary>接続した器械と同じ通信方法</summary>
        Same,
        Normal = Same,
        Null = Same,
        Off = Same,
        /// <summary>モジュール（RS-232C）で通信</summary>
        ModuleRS232,
        Bluetooth,
        BluetoothAppToTS,
        File,
        NotConnect,
        Simulation,
        TargetSetClass,
    }
}
