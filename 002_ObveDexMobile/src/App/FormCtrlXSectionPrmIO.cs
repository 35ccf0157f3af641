/*
 * Holds two flags that decide whether unmeasured and measured cross sections appear in the
 * selection list, and stores them under one settings key through RegistryMgr. The constructor sets
 * both flags to the defaults. Read replaces them with the stored values, using the same defaults
 * when none are stored, and Write saves the current values.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理の横断選択リストの表示設定の入出力クラスです。未計測・計測済みの横断を一覧に出すかを保持します。
    /// </summary>
    public class FormCtrlXSectionPrmIO
    {
        // レジストリキー
        private const string keyName = @"Settings\FormCtrlXSection";
        /// <summary>
        /// These value names go under keyName. Read and Write must use the same names, or saved
        /// settings are not found again.
        /// </summary>
        private const string RegUnMeasured = "UnMeasured";
        private const string RegMeasured = "Measured";

        public FormCtrlXSectionPrmIO()
        {
            UnMeasured = DefaultValue.UnMeasured;
            Measured = DefaultValue.Measured;
        }

        /// <summary>
        /// 未計測の横断を表示するか
        /// </summary>
        public bool UnMeasured { get; set; }

        /// <summary>
        /// 計測済みの横断を表示するか
        /// </summary>
        public bool Measured { get; set; }

        public void Read()
        {
            UnMeasured = RegistryMgr.GetValue<bool>(keyName, RegUnMeasured, DefaultValue.UnMeasured);
            Measured = RegistryMgr.GetValue<bool>(keyName, RegMeasured, DefaultValue.Measured);
        }

        public void Write()
        {
            RegistryMgr.SetValue(keyName, RegUnMeasured, UnMeasured, DefaultValue.UnMeasured);
            RegistryMgr.SetValue(keyName, RegMeasured, Measured, DefaultValue.Measured);
        }

        /// <summary>
        /// 既定ではすべての横断を表示します。
        /// </summary>
        private static class DefaultValue
        {
            public static readonly bool UnMeasured = true;
            public static readonly bool Measured = true;
        }
    }
}
