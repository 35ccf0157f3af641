/*
 * Defines the kinds of coordinate a coordinate picker can be opened with, plus one popup-menu item
 * and one file-output kind. Many later Type members are set equal to earlier members, so they are
 * only other names for the same values and add no new kinds.
 */
namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標選択の定義（選択できる座標の種類と、座標欄のメニュー項目）
    /// </summary>
    public class CoordSelectModule
    {
        /// <summary>
        /// 選択できる座標の種類
        /// </summary>
        public enum Type
        {
            /// <summary>全ての点（検索あり）</summary>
            AllPoint,
            /// <summary>全てのデータ</summary>
            All,
            /// <summary>全ての点（検索なし）</summary>
            NoSearch,
            /// <summary>観測点</summary>
            Survey,
            /// <summary>座標点</summary>
            CoordPoint,
            /// <summary>任意点（基準点）</summary>
            ControlPoint,
            /// <summary>任意点と制御点</summary>
            Control,
            /// <summary>任意点と水準点</summary>
            ControlAndBMPoint,
            /// <summary>任意点・制御点・水準点の全て</summary>
            ControlAllKpointBMPoint,
            /// <summary>水準点</summary>
            BM,
            /// <summary>測設点</summary>
            SS,
            /// <summary>中心線上の点</summary>
            CenterPoint,
            /// <summary>
            /// Center has the same value as CenterPoint, and implicit numbering goes on from it.
            /// NoDrawCoordinate therefore gets CenterPoint + 1.
            /// </summary>
            Center = CenterPoint,
            /// <summary>全ての点（地図に座標を描かない）</summary>
            NoDrawCoordinate,
            /// <summary>
            /// Fixed through ステークオツ take the consecutive values after NoDrawCoordinate.
            /// </summary>
            Fixed,
            Intersection,
            Offset,
            SectionBreak,
            StandardSection,
            getukuImage,
            ステークオツ,
            // 座標欄の「選択」（BaseReferencePositionFragment）と座標選択タブ（CoordSelectTabFragment）が読む名前。
            // 座標欄が持つ種類と同じ値にする（器械点は器械点から 10m の円を描く ControlAndBMPoint）。
            ByPoint = AllPoint,
            /// <summary>
            /// An alias equals its target, so a switch cannot have case labels for both, and
            /// ToString on such a value may print either name.
            /// </summary>
            LineButBve = AllPoint,
            ByRoad = CenterPoint,
            ByCalculation = NoSearch,
            ByLevel = ControlAndBMPoint,
            Instrument = ControlAndBMPoint,
            ByRepresentative = CoordPoint,
            InstrumentNoOffset = CoordPoint,
            ByMagneticNail = Control,
            Mark = Control,
            ByCAD = All,
            LineButMin = All,
        }

        /// <summary>
        /// 座標欄のメニュー項目
        /// </summary>
        public enum PopupMenuItem
        {
            /// <summary>座標を選択する</summary>
            Select,
        }

        /// <summary>
        /// 座標一覧から出力するファイルの種類
        /// </summary>
        public enum FileWriteType
        {
            /// <summary>標高データ</summary>
            Height,
        }
    }
}
