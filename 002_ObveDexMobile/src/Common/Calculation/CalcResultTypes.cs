namespace ObveDex.Mobile.Common.Calculation
{
    /// <summary>
    /// 線分分割計算の結果
    /// </summary>
    public enum CalcResult
    {
        /// <summary>
        /// 正常終了
        /// </summary>
        OK = 0,

        /// <summary>
        /// 異常終了（座標不足・同一点・分割数やピッチの不正）
        /// </summary>
        NG = -1
    }

    /// <summary>
    /// 方向角とオフセットによる座標計算の結果
    /// </summary>
    public enum ERROR_CODE
    {
        /// <summary>
        /// 正常終了
        /// </summary>
        SUCCESS = 0,

        /// <summary>
        /// 入力値の不足・不正
        /// </summary>
        ERROR_PARAMETER = -1
    }

    /// <summary>
    /// BasicCalc2D.GetAngleDistFromCoord の結果値の別名
    /// </summary>
    public static class ErrorValue
    {
        /// <summary>
        /// 正常終了
        /// </summary>
        public const BasicCalc2D.Status Success = BasicCalc2D.Status.Success;
    }

    /// <summary>
    /// 直線解析
    /// </summary>
    public static class RayAnalyse
    {
        /// <summary>
        /// 2直線の交差結果
        /// </summary>
        public enum IntersectResult3
        {
            /// <summary>
            /// 1点で交差する
            /// </summary>
            Cross,

            /// <summary>
            /// 平行（重なる場合を含む）で交点が無い
            /// </summary>
            Parallel,

            /// <summary>
            /// 直線が作成されていない
            /// </summary>
            Error
        }
    }

    /// <summary>
    /// 2点間の対辺測定（RDM）計算結果
    /// </summary>
    public class RdmResult
    {
        /// <summary>
        /// 方向角（北から右回り）
        /// </summary>
        public Angle rHa = Angle.DataEmpty;

        /// <summary>
        /// 水平距離
        /// </summary>
        public Distance rHd = Distance.DataEmpty;

        /// <summary>
        /// 高低差（終点Z - 始点Z）
        /// </summary>
        public Distance rVd = Distance.DataEmpty;

        /// <summary>
        /// 斜距離
        /// </summary>
        public Distance rSd = Distance.DataEmpty;

        /// <summary>
        /// 勾配 1:n の n（水平距離 / 高低差）。高低差が 0 のときは DataEmpty
        /// </summary>
        public Distance rGd = Distance.DataEmpty;

        /// <summary>
        /// 傾斜（高低差 / 水平距離 × 100 %）
        /// </summary>
        public Angle rVp = Angle.DataEmpty;
    }

    /// <summary>
    /// 直線オフセット計算の結果
    /// </summary>
    public class LineOffsetResult
    {
        /// <summary>
        /// 作成
        /// </summary>
        public LineOffsetResult()
        {
        }

        /// <summary>
        /// 複製
        /// </summary>
        public LineOffsetResult(LineOffsetResult src)
        {
            OffsetLength = src.OffsetLength;
            OffsetWidth = src.OffsetWidth;
            OffsetHeight = src.OffsetHeight;
            CoordCalc = src.CoordCalc;
        }

        /// <summary>
        /// 基準点からの延長（進行方向が正）
        /// </summary>
        public Distance OffsetLength { get; set; } = Distance.DataEmpty;

        /// <summary>
        /// 幅（進行方向の右が正）
        /// </summary>
        public Distance OffsetWidth { get; set; } = Distance.DataEmpty;

        /// <summary>
        /// 基準線の高さからの高さ
        /// </summary>
        public Distance OffsetHeight { get; set; } = Distance.DataEmpty;

        /// <summary>
        /// オフセットした点（杭打ちでは計算点、観測では観測点）
        /// </summary>
        public Coordinate CoordCalc { get; set; } = new Coordinate();
    }

    /// <summary>
    /// 曲線オフセット計算の結果
    /// </summary>
    public class CurveOffsetResult : LineOffsetResult
    {
        /// <summary>
        /// 作成
        /// </summary>
        public CurveOffsetResult()
        {
        }

        /// <summary>
        /// 複製
        /// </summary>
        public CurveOffsetResult(CurveOffsetResult src)
            : base(src)
        {
            CoordP0 = src.CoordP0;
            CoordP1 = src.CoordP1;
            CoordP2 = src.CoordP2;
            CoordPt = src.CoordPt;
            Radius = src.Radius;
            ArcLength = src.ArcLength;
            HA1 = src.HA1;
            HA2 = src.HA2;
        }

        /// <summary>
        /// 円の中心
        /// </summary>
        public Coordinate CoordP0 { get; set; } = new Coordinate();

        /// <summary>
        /// 曲線の始点
        /// </summary>
        public Coordinate CoordP1 { get; set; } = new Coordinate();

        /// <summary>
        /// 曲線の終点
        /// </summary>
        public Coordinate CoordP2 { get; set; } = new Coordinate();

        /// <summary>
        /// 延長位置の曲線（始点・終点の先は接線）上の点
        /// </summary>
        public Coordinate CoordPt { get; set; } = new Coordinate();

        /// <summary>
        /// 半径（右回りが正、左回りが負）
        /// </summary>
        public Distance Radius { get; set; } = Distance.DataEmpty;

        /// <summary>
        /// 曲線長
        /// </summary>
        public Distance ArcLength { get; set; } = Distance.DataEmpty;

        /// <summary>
        /// 始点の接線方向角
        /// </summary>
        public Angle HA1 { get; set; } = Angle.DataEmpty;

        /// <summary>
        /// 終点の接線方向角
        /// </summary>
        public Angle HA2 { get; set; } = Angle.DataEmpty;
    }
}
