/*
 * Loads and saves three hardware switches, AutoLock, TrackLight and AutoFocus, as booleans under
 * the Settings\Hardware registry key through RegistryMgr. Read replaces all three properties with
 * stored values, passing true, false and true as the fallbacks. Write stores the current property
 * values under the same value names.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// Hardwareパラメータデータクラス
    /// </summary>
    public class HardwarePrmIO
    {
        #region メンバー変数
        private const string RegAutoLock = "AutoLock";
        private const string RegTrackLight = "TrackLight";
        private const string RegAutoFocus = "AutoFocus";
        #endregion

        #region メンバ変数(デフォルト)
        /// <summary>
        /// These fallbacks are used only by Read. A freshly constructed instance has false in every
        /// property, including AutoLock and AutoFocus, until Read is called.
        /// </summary>
        private class DefaultValue
        {
            public static readonly bool AutoLock = true;
            public static readonly bool TrackLight = false;
            public static readonly bool AutoFocus = true;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 自動視準オン設定
        /// </summary>
        public bool AutoLock { get; set; }

        /// <summary>
        /// トラッキングライトオン設定
        /// </summary>
        public bool TrackLight { get; set; }

        /// <summary>
        /// オートフォーカス設定
        /// </summary>
        public bool AutoFocus { get; set; }

        /// <summary>
        /// レジストリの位置
        /// </summary>
        private static string RegKeyName
        {
            // Returns a fixed path, so Read and Write always address the same key.
            get { return @"Settings\Hardware"; }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// レジストリからロード
        /// </summary>
        public void Read()
        {
            AutoLock = RegistryMgr.GetValue<bool>(RegKeyName, RegAutoLock, DefaultValue.AutoLock);
            TrackLight = RegistryMgr.GetValue<bool>(RegKeyName, RegTrackLight, DefaultValue.TrackLight);
            AutoFocus = RegistryMgr.GetValue<bool> (RegKeyName, RegAutoFocus, DefaultValue.AutoFocus);
        }

        /// <summary>
        /// レジストリに保存
        /// </summary>
        public void Write()
        {
            RegistryMgr.SetValue<bool> (RegKeyName, RegAutoLock, AutoLock);
            RegistryMgr.SetValue<bool> (RegKeyName, RegTrackLight, TrackLight);
            RegistryMgr.SetValue<bool> (RegKeyName, RegAutoFocus, AutoFocus);
        }
        #endregion
    }
}
