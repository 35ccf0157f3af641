namespace ObveDex.Mobile.Common.Calculation
{
    /// <summary>
    /// 後方交会の計算結果
    /// </summary>
    public class ResectionResult
    {
        /// <summary>
        /// 器械点の座標
        /// </summary>
        public Coordinate tsPos = new Coordinate();

        /// <summary>
        /// 方向角 = 水平角 + deltaHA となる水平角の補正量
        /// </summary>
        public Angle deltaHA = Angle.DataEmpty;

        /// <summary>
        /// 単位重みの標準偏差（冗長な観測が無いときは DataEmpty）
        /// </summary>
        public Distance sigma = Distance.DataEmpty;

        /// <summary>
        /// 器械点座標の標準偏差（N, E, Z）
        /// </summary>
        public Coordinate stdDeviation = new Coordinate();

        /// <summary>
        /// deltaHA の標準偏差
        /// </summary>
        public Angle dphi = Angle.DataEmpty;
    }

    /// <summary>
    /// 後方交会の既知点ごとの残差（観測値 - 計算値）
    /// </summary>
    public class ResectionResidual
    {
        /// <summary>
        /// 方向角の残差（ラジアン）
        /// </summary>
        public double haGap = Angle.DataEmpty;

        /// <summary>
        /// 水平距離の残差
        /// </summary>
        public double hdGap = Distance.DataEmpty;

        /// <summary>
        /// 器械点の高さの残差
        /// </summary>
        public double vdgap = Distance.DataEmpty;
    }

    /// <summary>
    /// 既知線による器械点設置の計算結果
    /// </summary>
    public class KnownLineResult
    {
        /// <summary>
        /// 器械点の座標
        /// </summary>
        public Coordinate tsPos = new Coordinate();

        /// <summary>
        /// 方向角 = 水平角 + deltaHA となる水平角の補正量
        /// </summary>
        public Angle deltaHA = Angle.DataEmpty;
    }

    /// <summary>
    /// 器械点計算に使う既知点と観測値
    /// </summary>
    public class PointInfo
    {
        /// <summary>
        /// 既知点の観測値
        /// </summary>
        public struct RawDataInfo
        {
            /// <summary>
            /// 水平角
            /// </summary>
            public Angle ha;

            /// <summary>
            /// 天頂角
            /// </summary>
            public Angle va;

            /// <summary>
            /// 斜距離
            /// </summary>
            public Distance sd;

            /// <summary>
            /// 目標高
            /// </summary>
            public Distance th;

            /// <summary>
            /// 水平距離（計算時に斜距離と天頂角から設定）
            /// </summary>
            public double hd;

            /// <summary>
            /// 高低差（計算時に斜距離と天頂角から設定）
            /// </summary>
            public double vd;
        }

        /// <summary>
        /// 既知点の座標
        /// </summary>
        public Coordinate coordinate = new Coordinate();

        /// <summary>
        /// 観測値
        /// </summary>
        public RawDataInfo rawDataInfo = new RawDataInfo
        {
            ha = Angle.DataEmpty,
            va = Angle.DataEmpty,
            sd = Distance.DataEmpty,
            th = Distance.DataEmpty,
            hd = Distance.DataEmpty,
            vd = Distance.DataEmpty
        };

        /// <summary>
        /// 後方交会の残差（計算後に設定）
        /// </summary>
        public ResectionResidual resectionRegidual;
    }
}
