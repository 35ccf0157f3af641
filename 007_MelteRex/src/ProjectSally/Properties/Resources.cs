/*
 * A table of user-interface texts kept as public static fields and shown as they stand. Most
 * values are Japanese labels, a later group holds English identifiers, one field holds a font size
 * written as text and one holds a brush.
 */
namespace ProjectSally.Properties
{
    /// <summary>
    /// The fields are static readonly rather than const, so each value is read at run time instead
    /// of being copied into code that references it from another assembly; changing a text here
    /// needs no rebuild of that code.
    /// </summary>
    public static class Resources
    {
        public static readonly string ZoomIn = "ズームイン";
        public static readonly string ZoomOut = "ズームアウト";
        public static readonly string ZoomWide = "広角";
        public static readonly string ZoomTele = "望遠";
        public static readonly string Control = "コントロール";
        public static readonly string CameraSetting = "カメラ設定";
        public static readonly string Face = "反転";
        /// <summary>
        /// The size is stored as the string "14pt", unit included, not as a number, so whoever
        /// applies it must convert it to a font size.
        /// </summary>
        public static readonly string DialogMessageFontSize = "14pt";
        public static readonly string Scan = "スキャン";
        /// <summary>
        /// These four labels use the same size words as ExtraLarge, Large, Midium and Small further
        /// down, with a prefix added here and without it there.
        /// </summary>
        public static readonly string PointSizeEL = "サイズ-極大";
        public static readonly string PointSizeL = "サイズ-大";
        public static readonly string PointSizeM = "サイズ-中";
        public static readonly string PointSizeS = "サイズ-小";
        public static readonly string ModePan = "移動モード";
        public static readonly string ModeRotate = "回転モード";
        public static readonly string SelectAll = "全選択";
        public static readonly string DeselectAll = "全解除";
        public static readonly string Move = "移動";
        public static readonly string ScanList = "一覧";
        public static readonly string ExtraLarge = "極大";
        public static readonly string Large = "大";
        public static readonly string Midium = "中";
        public static readonly string Small = "小";
        /// <summary>
        /// Both header texts carry their own bracket characters, so whoever displays them adds no
        /// decoration of its own.
        /// </summary>
        public static readonly string Viewer3DDataShowHeader = "【データ表示】";
        public static readonly string Viewer3DRangeFilterHeader = "【レンジフィルタ】";
        public static readonly string Setting = "設定";
        public static readonly string LookExtents = "全体表示";
        public static readonly string LookNorth = "北を向く";
        public static readonly string LookUp = "上から見る";
        public static readonly string DataShow = "データ表示";
        public static readonly string DirectionDataShow = "器械方向線";
        public static readonly string SetupDataShow = "既知点設置データ";
        public static readonly string ResectionDataShow = "任意点設置データ";
        public static readonly string CollectDataShow = "座標観測データ";
        public static readonly string CoordDataShow = "座標データ";
        public static readonly string NoNameDataShow = "点番・点名表示";
        public static readonly string Enter = "確定";
        public static readonly string Close = "閉じる";
        public static readonly string Recapture = "再撮影";
        /// <summary>
        /// Labels whose texts the first commit does not hold: each shows its own name until the text
        /// is known.
        /// </summary>
        public static readonly string AllHide = "AllHide";
        /// <summary>
        /// The same holds for every string field from here to ScanColorToggle. ColorPanelOverWhite
        /// is the one member in the group that is not a string, and Brushes.White is a shared
        /// frozen brush, so it cannot be changed through this field.
        /// </summary>
        public static readonly string ButtonFitToExtents = "ButtonFitToExtents";
        public static readonly string ButtonGOTO = "ButtonGOTO";
        public static readonly string ButtonNumericFilter = "ButtonNumericFilter";
        public static readonly string ButtonNumericSet = "ButtonNumericSet";
        public static readonly string ChangeDefaultView = "ChangeDefaultView";
        /// <summary>
        /// A brush, since XAML fills a panel with it; its colour is not known, so plain white.
        /// </summary>
        public static readonly System.Windows.Media.Brush ColorPanelOverWhite = System.Windows.Media.Brushes.White;
        public static readonly string ColorScheme = "ColorScheme";
        public static readonly string ColorSchemeByBrightness = "ColorSchemeByBrightness";
        public static readonly string ColorSchemeByColor = "ColorSchemeByColor";
        public static readonly string ColorSchemeByHeight = "ColorSchemeByHeight";
        public static readonly string ColorSchemeByInstrument = "ColorSchemeByInstrument";
        public static readonly string ColorSchemeByScan = "ColorSchemeByScan";
        public static readonly string LookDownward = "LookDownward";
        public static readonly string LookEast = "LookEast";
        public static readonly string LookSouth = "LookSouth";
        public static readonly string LookUpward = "LookUpward";
        public static readonly string LookWest = "LookWest";
        public static readonly string ModelList = "ModelList";
        public static readonly string NoFilter = "NoFilter";
        public static readonly string NumericRange = "NumericRange";
        public static readonly string NumericUnit = "NumericUnit";
        public static readonly string ScanColorToggle = "ScanColorToggle";
    }
}
