/*
 * Holds five Bluetooth, radio and serial-port settings and moves them between its properties and
 * the "Settings" registry key through RegistryMgr. Read fills the properties from stored values
 * and Write stores them back. Each call pairs a value name from the constants with the matching
 * DefaultValue member. Until Read runs, the properties hold the C# defaults (false and 0), not the
 * DefaultValue ones.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// BTインフォメーション関連のインスタンスへのアクセスを行います。
    /// </summary>
    public class BTInfoPrmIO
    {
        #region メソッド

        /// <summary>
        /// パラメータを読み込みます。
        /// </summary>
        public void Read()
        {
            // Each GetValue call gets the DefaultValue member of the same type as its third
            // argument. The flags default to false, and channel, address and port default to 1.
            IsEnableBT = RegistryMgr.GetValue(keyName, EnableBT, DefaultValue.IsEnableBT);
            IsEnableRadioBT = RegistryMgr.GetValue(keyName, EnableBTRadio, DefaultValue.IsEnableRadioBT);
            RadioChannel = RegistryMgr.GetValue(keyName, Channel, DefaultValue.RadioChannel);
            RadioAddress = RegistryMgr.GetValue(keyName, Address, DefaultValue.RadioAddress);
            SerialPort = RegistryMgr.GetValue(keyName, PCSerialPort, DefaultValue.PCSerialPort);
        }

        /// <summary>
        /// パラメータを出力します。
        /// </summary>
        public void Write()
        {
            // Write passes SetValue the same default that Read uses, so Read and Write agree on
            // each name's value and default.
            RegistryMgr.SetValue(keyName, EnableBT, IsEnableBT, DefaultValue.IsEnableBT);
            RegistryMgr.SetValue(keyName, EnableBTRadio, IsEnableRadioBT, DefaultValue.IsEnableRadioBT);
            RegistryMgr.SetValue(keyName, Channel, RadioChannel, DefaultValue.RadioChannel);
            RegistryMgr.SetValue(keyName, Address, RadioAddress, DefaultValue.RadioAddress);
            RegistryMgr.SetValue(keyName, PCSerialPort, SerialPort, DefaultValue.PCSerialPort);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// BTを有効化して操作できるか判定します。
        /// </summary>
        public bool IsEnableBT { get; set; }

        /// <summary>
        /// Radioを有効化して操作できるか判定します。
        /// </summary>
        public bool IsEnableRadioBT { get; set; }

        /// <summary>
        /// Radioに設定するチャンネルを取得もしくは設定します。
        /// </summary>
        public int RadioChannel { get; set; }

        /// <summary>
        /// Radioに設定するアドレスを取得もしくは設定します。
        /// </summary>
        public int RadioAddress { get; set; }

        /// <summary>
        /// PCのシリアルポートを取得もしくは設定します。
        /// </summary>
        public int SerialPort { get; set; }

        #endregion

        #region 内部的に使用中

        /// <summary>
        /// These are the stored value names under the Settings key. Renaming one makes Read look
        /// under a different name from the one earlier Write calls used.
        /// </summary>
        private const string keyName = @"Settings";
        private const string EnableBT = "EnableBluetooth";
        private const string EnableBTRadio = "EnableBluetoothRadio";
        private const string Channel = "RadioChannel";
        private const string Address = "RadioAddress";
        private const string PCSerialPort = "SerialPort";

        private class DefaultValue
        {
            public static readonly bool IsEnableBT = false;
            public static readonly bool IsEnableRadioBT = false;
            public static readonly int RadioChannel = 1;
            public static readonly int RadioAddress = 1;
            public static readonly int PCSerialPort = 1;
        }

        #endregion
    }
}
