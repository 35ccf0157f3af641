/*
 * Communication method chosen in the debug settings. Normal, Null, Off and ModuleRS232 are aliases
 * that share Same's value, so a stored value for any of them reads back as the same member.
 */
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
        /// <summary>TSをモジュールとして通信（SiteMeasureはブリメトのTSをSSIでモジュールとして接続するので、接続した器械と同じ）</summary>
        ModuleRS232 = Same,
        /// <summary>
        /// Counting resumes after the aliases: Same is 0, so Bluetooth is 1 and each following
        /// member is one more.
        /// </summary>
        Bluetooth,
        BluetoothAppToTS,
        File,
        NotConnect,
        Simulation,
        TargetSetClass,
    }
}
