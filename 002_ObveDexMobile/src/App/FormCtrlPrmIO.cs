/*
 * Holds the form-control tolerances and point-naming settings as plain properties and moves them
 * to and from the registry. The constructor fills every property from DefaultValue. Read replaces
 * each property with the value stored under the Settings\FormCtrl key, passing the same default
 * along, and Write stores each value with its default. These steps are independent: an instance
 * that is never read keeps the defaults, and changes reach the registry only through Write.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理設定の入出力クラスです。
    /// 設計との差のリミット（高さ、幅、中心線、横断面、厚さ、深さ、法長）と、
    /// 記録時に点名へ付ける文字列、その位置、座標記録の有無を保持します。
    /// 距離は m、法長5m以上のリミットは % で持ちます。
    /// </summary>
    public class FormCtrlPrmIO
    {
        #region 定数
        // レジストリキー
        private const string keyName = @"Settings\FormCtrl";

        /// <summary>
        /// Each property has its own value name under keyName. Renaming one makes Read miss the
        /// stored value and return the default instead.
        /// </summary>
        private const string RegDiffHeightLo = "DiffHeightLo";
        private const string RegDiffHeightHi = "DiffHeightHi";
        private const string RegDiffWidthLo = "DiffWidthLo";
        private const string RegDiffWidthHi = "DiffWidthHi";
        /// <summary>
        /// The centre-line and cross-section limits are single values, unlike the height, width,
        /// thickness and depth limits, which each have a lower and an upper value.
        /// </summary>
        private const string RegDiffCLLength = "DiffCLLength";
        private const string RegDiffXSection = "DiffXSection";
        private const string RegDiffThicknessLo = "DiffThicknessLo";
        private const string RegDiffThicknessHi = "DiffThicknessHi";
        private const string RegDiffThicknessHD = "DiffThicknessHD";
        private const string RegDiffDepthLo = "DiffDepthLo";
        private const string RegDiffDepthHi = "DiffDepthHi";
        /// <summary>
        /// Four slope-length values: cut and fill, each for lengths under and over 5 m. The over-5
        /// m pair holds percentages in a Distance.
        /// </summary>
        private const string RegDiffLengthLessCut = "DiffLengthLessCut";
        private const string RegDiffLengthLessFill = "DiffLengthLessFill";
        private const string RegDiffLengthOverCut = "DiffLengthOverCut";
        private const string RegDiffLengthOverFill = "DiffLengthOverFill";
        /// <summary>
        /// There are five point-name strings, one for each measure type except Any.
        /// </summary>
        private const string RegStringControled = "StringControled";
        private const string RegStringQualityInspection = "StringQualityInspection";
        private const string RegStringBySupervisor = "StringBySupervisor";
        private const string RegStringByInspector = "StringByInspector";
        private const string RegStringExtraFormControl = "StringExtraFormControl";
        /// <summary>
        /// The Position and bool settings are read and written through the same generic RegistryMgr
        /// calls as the distances.
        /// </summary>
        private const string RegAddPosition = "AddPosition";
        private const string RegSaveCoordinate = "SaveCoordinate";
        #endregion

        /// <summary>
        /// 点名に文字列を付ける位置
        /// </summary>
        public enum Position
        {
            /// <summary>接頭</summary>
            Head = 0,
            /// <summary>接尾</summary>
            Tail,
            /// <summary>付けない</summary>
            None,
        }

        /// <summary>
        /// The constructor only applies defaults and does not touch the registry. Call Read to load
        /// stored settings.
        /// </summary>
        public FormCtrlPrmIO()
        {
            DiffHeightLo = DefaultValue.DiffHeightLo;
            DiffHeightHi = DefaultValue.DiffHeightHi;
            DiffWidthLo = DefaultValue.DiffWidthLo;
            DiffWidthHi = DefaultValue.DiffWidthHi;
            DiffCLLength = DefaultValue.DiffCLLength;
            DiffXSection = DefaultValue.DiffXSection;
            DiffThicknessLo = DefaultValue.DiffThicknessLo;
            DiffThicknessHi = DefaultValue.DiffThicknessHi;
            DiffThicknessHD = DefaultValue.DiffThicknessHD;
            DiffDepthLo = DefaultValue.DiffDepthLo;
            DiffDepthHi = DefaultValue.DiffDepthHi;
            DiffLengthLessCut = DefaultValue.DiffLengthLessCut;
            DiffLengthLessFill = DefaultValue.DiffLengthLessFill;
            DiffLengthOverCut = DefaultValue.DiffLengthOverCut;
            DiffLengthOverFill = DefaultValue.DiffLengthOverFill;
            StringControled = DefaultValue.PointString;
            StringQualityInspection = DefaultValue.PointString;
            StringBySupervisor = DefaultValue.PointString;
            StringByInspector = DefaultValue.PointString;
            StringExtraFormControl = DefaultValue.PointString;
            AddPosition = DefaultValue.AddPosition;
            SaveCoordinate = DefaultValue.SaveCoordinate;
        }

        #region プロパティ
        /// <summary>設計高さ差 下限</summary>
        public Distance DiffHeightLo { get; set; }
        /// <summary>設計高さ差 上限</summary>
        public Distance DiffHeightHi { get; set; }
        /// <summary>設計横断距離差 下限</summary>
        public Distance DiffWidthLo { get; set; }
        /// <summary>設計横断距離差 上限</summary>
        public Distance DiffWidthHi { get; set; }
        /// <summary>設計中心線距離差</summary>
        public Distance DiffCLLength { get; set; }
        /// <summary>横断面差</summary>
        public Distance DiffXSection { get; set; }
        /// <summary>厚さ 下限</summary>
        public Distance DiffThicknessLo { get; set; }
        /// <summary>厚さ 上限</summary>
        public Distance DiffThicknessHi { get; set; }
        /// <summary>厚さを測る点の水平方向の上限</summary>
        public Distance DiffThicknessHD { get; set; }
        /// <summary>深さ 下限</summary>
        public Distance DiffDepthLo { get; set; }
        /// <summary>深さ 上限</summary>
        public Distance DiffDepthHi { get; set; }
        /// <summary>法長5m未満 切土 [m]</summary>
        public Distance DiffLengthLessCut { get; set; }
        /// <summary>法長5m未満 盛土 [m]</summary>
        public Distance DiffLengthLessFill { get; set; }
        /// <summary>法長5m以上 切土 [%]</summary>
        public Distance DiffLengthOverCut { get; set; }
        /// <summary>法長5m以上 盛土 [%]</summary>
        public Distance DiffLengthOverFill { get; set; }

        /// <summary>管理 の点名文字列</summary>
        public string StringControled { get; set; }
        /// <summary>品質検査 の点名文字列</summary>
        public string StringQualityInspection { get; set; }
        /// <summary>立会 の点名文字列</summary>
        public string StringBySupervisor { get; set; }
        /// <summary>検査 の点名文字列</summary>
        public string StringByInspector { get; set; }
        /// <summary>その他 の点名文字列</summary>
        public string StringExtraFormControl { get; set; }
        /// <summary>点名文字列の付け方</summary>
        public Position AddPosition { get; set; }
        /// <summary>座標を記録するか</summary>
        public bool SaveCoordinate { get; set; }
        #endregion

        #region メソッド
        public void Read()
        {
            // Each distance is read under its own value name, with the matching DefaultValue entry
            // passed as its default.
            DiffHeightLo = RegistryMgr.GetValue<Distance>(keyName, RegDiffHeightLo, DefaultValue.DiffHeightLo);
            DiffHeightHi = RegistryMgr.GetValue<Distance>(keyName, RegDiffHeightHi, DefaultValue.DiffHeightHi);
            DiffWidthLo = RegistryMgr.GetValue<Distance>(keyName, RegDiffWidthLo, DefaultValue.DiffWidthLo);
            DiffWidthHi = RegistryMgr.GetValue<Distance>(keyName, RegDiffWidthHi, DefaultValue.DiffWidthHi);
            DiffCLLength = RegistryMgr.GetValue<Distance>(keyName, RegDiffCLLength, DefaultValue.DiffCLLength);
            DiffXSection = RegistryMgr.GetValue<Distance>(keyName, RegDiffXSection, DefaultValue.DiffXSection);
            DiffThicknessLo = RegistryMgr.GetValue<Distance>(keyName, RegDiffThicknessLo, DefaultValue.DiffThicknessLo);
            DiffThicknessHi = RegistryMgr.GetValue<Distance>(keyName, RegDiffThicknessHi, DefaultValue.DiffThicknessHi);
            DiffThicknessHD = RegistryMgr.GetValue<Distance>(keyName, RegDiffThicknessHD, DefaultValue.DiffThicknessHD);
            DiffDepthLo = RegistryMgr.GetValue<Distance>(keyName, RegDiffDepthLo, DefaultValue.DiffDepthLo);
            DiffDepthHi = RegistryMgr.GetValue<Distance>(keyName, RegDiffDepthHi, DefaultValue.DiffDepthHi);
            DiffLengthLessCut = RegistryMgr.GetValue<Distance>(keyName, RegDiffLengthLessCut, DefaultValue.DiffLengthLessCut);
            DiffLengthLessFill = RegistryMgr.GetValue<Distance>(keyName, RegDiffLengthLessFill, DefaultValue.DiffLengthLessFill);
            DiffLengthOverCut = RegistryMgr.GetValue<Distance>(keyName, RegDiffLengthOverCut, DefaultValue.DiffLengthOverCut);
            DiffLengthOverFill = RegistryMgr.GetValue<Distance>(keyName, RegDiffLengthOverFill, DefaultValue.DiffLengthOverFill);
            // All five point strings share PointString as their default, so an unset string comes
            // back empty.
            StringControled = RegistryMgr.GetValue<string>(keyName, RegStringControled, DefaultValue.PointString);
            StringQualityInspection = RegistryMgr.GetValue<string>(keyName, RegStringQualityInspection, DefaultValue.PointString);
            StringBySupervisor = RegistryMgr.GetValue<string>(keyName, RegStringBySupervisor, DefaultValue.PointString);
            StringByInspector = RegistryMgr.GetValue<string>(keyName, RegStringByInspector, DefaultValue.PointString);
            StringExtraFormControl = RegistryMgr.GetValue<string>(keyName, RegStringExtraFormControl, DefaultValue.PointString);
            // AddPosition is read as the Position enum.
            AddPosition = RegistryMgr.GetValue<Position>(keyName, RegAddPosition, DefaultValue.AddPosition);
            SaveCoordinate = RegistryMgr.GetValue<bool>(keyName, RegSaveCoordinate, DefaultValue.SaveCoordinate);
        }

        public void Write()
        {
            // Each call passes the current value together with its default, in the same order as
            // Read, so the two methods stay paired name by name.
            RegistryMgr.SetValue(keyName, RegDiffHeightLo, DiffHeightLo, DefaultValue.DiffHeightLo);
            RegistryMgr.SetValue(keyName, RegDiffHeightHi, DiffHeightHi, DefaultValue.DiffHeightHi);
            RegistryMgr.SetValue(keyName, RegDiffWidthLo, DiffWidthLo, DefaultValue.DiffWidthLo);
            RegistryMgr.SetValue(keyName, RegDiffWidthHi, DiffWidthHi, DefaultValue.DiffWidthHi);
            RegistryMgr.SetValue(keyName, RegDiffCLLength, DiffCLLength, DefaultValue.DiffCLLength);
            RegistryMgr.SetValue(keyName, RegDiffXSection, DiffXSection, DefaultValue.DiffXSection);
            RegistryMgr.SetValue(keyName, RegDiffThicknessLo, DiffThicknessLo, DefaultValue.DiffThicknessLo);
            RegistryMgr.SetValue(keyName, RegDiffThicknessHi, DiffThicknessHi, DefaultValue.DiffThicknessHi);
            RegistryMgr.SetValue(keyName, RegDiffThicknessHD, DiffThicknessHD, DefaultValue.DiffThicknessHD);
            RegistryMgr.SetValue(keyName, RegDiffDepthLo, DiffDepthLo, DefaultValue.DiffDepthLo);
            RegistryMgr.SetValue(keyName, RegDiffDepthHi, DiffDepthHi, DefaultValue.DiffDepthHi);
            RegistryMgr.SetValue(keyName, RegDiffLengthLessCut, DiffLengthLessCut, DefaultValue.DiffLengthLessCut);
            RegistryMgr.SetValue(keyName, RegDiffLengthLessFill, DiffLengthLessFill, DefaultValue.DiffLengthLessFill);
            RegistryMgr.SetValue(keyName, RegDiffLengthOverCut, DiffLengthOverCut, DefaultValue.DiffLengthOverCut);
            RegistryMgr.SetValue(keyName, RegDiffLengthOverFill, DiffLengthOverFill, DefaultValue.DiffLengthOverFill);
            // A null string is written as empty, so no null reaches RegistryMgr, and a later Read
            // gives back an empty string.
            RegistryMgr.SetValue(keyName, RegStringControled, StringControled ?? string.Empty, DefaultValue.PointString);
            RegistryMgr.SetValue(keyName, RegStringQualityInspection, StringQualityInspection ?? string.Empty, DefaultValue.PointString);
            RegistryMgr.SetValue(keyName, RegStringBySupervisor, StringBySupervisor ?? string.Empty, DefaultValue.PointString);
            RegistryMgr.SetValue(keyName, RegStringByInspector, StringByInspector ?? string.Empty, DefaultValue.PointString);
            RegistryMgr.SetValue(keyName, RegStringExtraFormControl, StringExtraFormControl ?? string.Empty, DefaultValue.PointString);
            RegistryMgr.SetValue(keyName, RegAddPosition, AddPosition, DefaultValue.AddPosition);
            RegistryMgr.SetValue(keyName, RegSaveCoordinate, SaveCoordinate, DefaultValue.SaveCoordinate);
        }
        #endregion

        #region Class DefaultValue
        /// <summary>
        /// 既定のリミットは設定画面の入力範囲の内側にあります（下限は 0 以下、上限は 0 以上）。
        /// 法長のリミットは入力範囲の端（5m未満 切土 -200mm、盛土 -100mm、5m以上 切土 -4%、盛土 -2%）です。
        /// </summary>
        private static class DefaultValue
        {
            /// <summary>
            /// The height limits are ±0.050 m, that is, ±50 mm around the design height.
            /// </summary>
            public static readonly Distance DiffHeightLo = -0.050;
            public static readonly Distance DiffHeightHi = 0.050;
            /// <summary>
            /// The width limits are ±0.100 m.
            /// </summary>
            public static readonly Distance DiffWidthLo = -0.100;
            public static readonly Distance DiffWidthHi = 0.100;
            /// <summary>
            /// The centre-line limit has a single value, 0.100 m, with no sign.
            /// </summary>
            public static readonly Distance DiffCLLength = 0.100;
            /// <summary>
            /// The cross-section limit is 0.050 m.
            /// </summary>
            public static readonly Distance DiffXSection = 0.050;
            public static readonly Distance DiffThicknessLo = -0.050;
            public static readonly Distance DiffThicknessHi = 0.050;
            /// <summary>
            /// DiffThicknessHD is a horizontal limit of 0.050 m, unlike the thickness limits above,
            /// which are ±0.050 m.
            /// </summary>
            public static readonly Distance DiffThicknessHD = 0.050;
            public static readonly Distance DiffDepthLo = -0.050;
            public static readonly Distance DiffDepthHi = 0.050;
            /// <summary>
            /// The two slope-length limits under 5 m are in metres: -0.200 for cut and -0.100 for
            /// fill.
            /// </summary>
            public static readonly Distance DiffLengthLessCut = -0.200;
            public static readonly Distance DiffLengthLessFill = -0.100;
            /// <summary>
            /// -4.0 and -2.0 are percentages even though the type is Distance, so they must not be
            /// compared with metre values.
            /// </summary>
            public static readonly Distance DiffLengthOverCut = -4.0;
            public static readonly Distance DiffLengthOverFill = -2.0;
            /// <summary>
            /// The empty string is the default for all five point-name strings.
            /// </summary>
            public static readonly string PointString = string.Empty;
            /// <summary>
            /// Head is the enum's first value (0).
            /// </summary>
            public static readonly Position AddPosition = Position.Head;
            /// <summary>
            /// Coordinates are recorded by default.
            /// </summary>
            public static readonly bool SaveCoordinate = true;
        }
        #endregion
    }
}
