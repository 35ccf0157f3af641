using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断測量　ポール位置情報のレジストリIO。
    /// </summary>
    internal class XSectionPolePrmIO
    {
        /// <summary>
        /// レジストリに使用する キー:高さ方向オフセット
        /// </summary>
        private const string RegOffsetH = "OffsetH";

        /// <summary>
        /// レジストリに使用する キー:幅方向オフセット
        /// </summary>
        private const string RegOffsetW = "OffsetW";

        /// <summary>
        /// 高さ方向オフセット
        /// </summary>
        public Distance OffsetH { get; set; }


        /// <summary>
        /// 幅方向オフセット
        /// </summary>
        public Distance OffsetW { get; set; }

        /// <summary>
        /// 読み込み
        /// </summary>
        public void Read()
        {
            // Read falls back to the DefaultValue entries when a key is not stored: height offset
            // 0 and width offset 1.
            OffsetH = RegistryMgr.GetValue(RegKeyName, RegOffsetH, DefaultValue.OffsetH);
            OffsetW = RegistryMgr.GetValue(RegKeyName, RegOffsetW, DefaultValue.OffsetW);
        }

        /// <summary>
        /// 書き込み
        /// </summary>
        public void Write()
        {
            // Write passes the same defaults as Read, so both sides agree on the value that stands
            // for nothing stored.
            RegistryMgr.SetValue(RegKeyName, RegOffsetH, OffsetH, DefaultValue.OffsetH);
            RegistryMgr.SetValue(RegKeyName, RegOffsetW, OffsetW, DefaultValue.OffsetW);
        }

        /// <summary>
        /// レジストリに使用するパス
        /// </summary>
        private static string RegKeyName => @"App\XSectionWidth";

        /// <summary>
        /// デフォルト値。
        /// </summary>
        private class DefaultValue
        {
            /// <summary>
            /// Defaults shared by Read and Write. Change them only here so the two stay in step.
            /// </summary>
            public static readonly Distance OffsetH = (Distance)0d;
            public static readonly Distance OffsetW = (Distance)1d;
        }
    }
}
