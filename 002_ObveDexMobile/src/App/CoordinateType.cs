using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標を点種で検索する際の種類（PointTypeT のビット）
    /// </summary>
    public static class CoordinateType
    {
        /// <summary>
        /// 観測値から計算した座標
        /// </summary>
        public const int Calc = PointTypeT.MeasurePoint;
    }
}
