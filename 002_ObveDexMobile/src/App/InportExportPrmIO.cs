/*
 * Holds two display and recording switches and moves them between properties and the registry key
 * Settings\IO. The constructor starts both from the nested DefaultValue entries. Read replaces
 * each from the registry and falls back to the same entries, and Write stores both back under the
 * same value names.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 入出力（表示・記録）設定の入出力クラスです。
    /// </summary>
    public class InportExportPrmIO
    {
        // レジストリキー
        private const string m_Key = "Settings\\IO";
        /// <summary>
        /// These are value names under m_Key. Renaming one makes Read miss any value saved under
        /// the old name and fall back to the default.
        /// </summary>
        private const string m_RegDspCode = "DspCode";           // 属性(コード)を表示・入出力するか
        private const string m_RegRecordGuide = "RecordGuide";   // 記録時にガイドライトで知らせるか

        public InportExportPrmIO()
        {
            DspCode = DefaultValue.DspCode;
            RecordGuide = DefaultValue.RecordGuide;
        }

        /// <summary>
        /// 属性(コード)を表示・入出力するか
        /// </summary>
        public bool DspCode { get; set; }

        /// <summary>
        /// 記録したときにTSのガイドライトを点滅させるか
        /// </summary>
        public bool RecordGuide { get; set; }

        /// <summary>
        /// Read Method
        /// </summary>
        public void Read()
        {
            // The same DefaultValue entry that the constructor uses is the fallback here, so a
            // fresh instance and a read from an empty key start alike.
            DspCode = RegistryMgr.GetValue<bool>(m_Key, m_RegDspCode, DefaultValue.DspCode);
            RecordGuide = RegistryMgr.GetValue<bool>(m_Key, m_RegRecordGuide, DefaultValue.RecordGuide);
        }

        /// <summary>
        /// Write Method
        /// </summary>
        public void Write()
        {
            // Each property is written under the value name it was read from, and its default is
            // passed along with it.
            RegistryMgr.SetValue(m_Key, m_RegDspCode, DspCode, DefaultValue.DspCode);
            RegistryMgr.SetValue(m_Key, m_RegRecordGuide, RecordGuide, DefaultValue.RecordGuide);
        }

        #region Class DefaultValue
        private static class DefaultValue
        {
            public static readonly bool DspCode = true;
            public static readonly bool RecordGuide = false;
        }
        #endregion
    }
}
