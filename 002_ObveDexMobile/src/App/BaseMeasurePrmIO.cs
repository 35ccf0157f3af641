/*
 * Holds a single measurement-screen setting, whether automatic angle detection is on, and reads it
 * from or writes it to the registry under a fixed key through RegistryMgr. The constructor and
 * Read both fall back to the default value, true. Read must be called to load the stored value.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 測定画面共通設定の入出力クラスです。自動角度検知の有効/無効を保持します。
    /// </summary>
    public class BaseMeasurePrmIO
    {
        // レジストリキー
        private const string keyName = @"Settings\BaseMeasure";
        private const string RegAngleUpdateEnabled = "AngleUpdateEnabled";

        public BaseMeasurePrmIO()
        {
            AngleUpdateEnabled = DefaultValue.AngleUpdateEnabled;
        }

        /// <summary>
        /// 自動角度検知を行うか
        /// </summary>
        public bool AngleUpdateEnabled { get; set; }

        public void Read()
        {
            AngleUpdateEnabled = RegistryMgr.GetValue<bool>(keyName, RegAngleUpdateEnabled, DefaultValue.AngleUpdateEnabled);
        }

        public void Write()
        {
            RegistryMgr.SetValue(keyName, RegAngleUpdateEnabled, AngleUpdateEnabled, DefaultValue.AngleUpdateEnabled);
        }

        private static class DefaultValue
        {
            public static readonly bool AngleUpdateEnabled = true;
        }
    }
}
