/*
 * Holds the Bluetooth address and name of the TS unit. Both start as empty strings, and Read loads
 * them from the settings key, falling back to those same defaults when a value is not stored.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Bluetooth機器設定の入出力クラスです。TS本体のBluetoothアドレスと名前を保持します。
    /// </summary>
    public class BluetoothDevicePrmIO
    {
        // レジストリキー
        private const string keyName = @"Settings\BluetoothDevice";
        private const string RegBTAddressTS = "BTAddressTS";
        private const string RegBTNameTS = "BTNameTS";

        /// <summary>
        /// The constructor and Read share DefaultValue, so an instance that was never read looks
        /// the same as one read with nothing stored.
        /// </summary>
        public BluetoothDevicePrmIO()
        {
            BTAddressTS = DefaultValue.BTAddressTS;
            BTNameTS = DefaultValue.BTNameTS;
        }

        /// <summary>
        /// TS本体のBluetoothアドレス
        /// </summary>
        public string BTAddressTS { get; set; }

        /// <summary>
        /// TS本体のBluetooth名
        /// </summary>
        public string BTNameTS { get; set; }

        /// <summary>
        /// 設定を読み込みます。登録がなければ空文字です。
        /// </summary>
        public void Read()
        {
            BTAddressTS = RegistryMgr.GetValue<string>(keyName, RegBTAddressTS, DefaultValue.BTAddressTS);
            BTNameTS = RegistryMgr.GetValue<string>(keyName, RegBTNameTS, DefaultValue.BTNameTS);
        }

        private static class DefaultValue
        {
            public static readonly string BTAddressTS = string.Empty;
            public static readonly string BTNameTS = string.Empty;
        }
    }
}
