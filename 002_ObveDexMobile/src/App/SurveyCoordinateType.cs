using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標選択で扱う座標の種類（SurveyCoordinate.Type のビット）
    /// </summary>
    public static class SurveyCoordinateType
    {
        /// <summary>
        /// 通常の座標（種類のビットなし）
        /// </summary>
        public const int NORMAL = PointTypeT.Undefined;

        /// <summary>
        /// 表示を制限した（地図に描かない）座標
        /// </summary>
        public const int H_LIMITED = PointTypeT.InvisiblePoint;
    }
}
