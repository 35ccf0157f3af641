/*
 * Represents a straight line in the E/N plane as A·E + B·N = C, where A multiplies E and B
 * multiplies N. The line can be built from explicit coefficients, from two points, or from a point
 * and an azimuth, optionally after an offset. A successful Setup call overwrites all three
 * coefficients, so one Line2D can be reused, and the point-based overloads also classify the
 * result with Status. Slope, the intercepts and GetStatus are computed on demand from the stored
 * coefficients. They return D_OverRange when the divisor is within CalcAccuracy of zero.
 */
using System;

namespace ObveDex.Mobile.Common
{
    /// <summary>
    /// 直線のクラス(Ax+By=C)
    /// </summary>
    public class Line2D
    {
        #region 定数定義

        /// <summary>
        /// 計算精度
        /// </summary>
        private const double CalcAccuracy = 0.00001;

        /// <summary>
        /// 計算範囲外(オーバーレンジ)=1.0E+32
        /// </summary>
        public const double D_OverRange = 1.0E+32;

        #endregion

        #region メンバー変数

        /// <summary>
        /// Ax + By = C
        /// </summary>
        private double m_A;

        /// <summary>
        /// Ax + By = C
        /// </summary>
        private double m_B;

        /// <summary>
        /// Ax + By = C
        /// </summary>
        private double m_C;

        #endregion

        #region プロパティ定義

        /// <summary>
        /// Ax + By = C
        /// </summary>
        public double A
        {
            get { return m_A; }
        }

        /// <summary>
        /// Ax + By = C
        /// </summary>
        public double B
        {
            get { return m_B; }
        }

        /// <summary>
        /// Ax + By = C
        /// </summary>
        public double C
        {
            get { return m_C; }
        }

        /// <summary>
        /// (E/N座標)の勾配を求める。
        /// </summary>
        public double Slope
        {
            get { return this.GetSlope(); }
        }

        /// <summary>
        /// N方向の切片 N[intecept] = C / B
        /// </summary>
        public double InterceptN
        {
            get { return this.GetInterceptN(); }
        }

        /// <summary>
        /// E方向の切片 E[intecept] = C / A
        /// </summary>
        public double InterceptE
        {
            get { return this.GetInterceptE(); }
        }

        #endregion

        #region 列挙型定義

        /// <summary>
        /// 直線作成状態
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// 正常(直線の式)
            /// A≠0, B≠0
            /// </summary>
            General,

            /// <summary>
            /// N軸に平行な直線
            /// A≠0, B=0
            /// </summary>
            ParallelN,

            /// <summary>
            /// E軸に平行な直線
            /// A=0, B≠0
            /// </summary>
            ParallelE,

            /// <summary>
            /// エラー
            /// </summary>
            Error
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Line2D()
        {
            // An all-zero line fits no classification, so GetStatus reports Error until one of the
            // Setup overloads assigns real coefficients.
            m_A = 0.0;
            m_B = 0.0;
            m_C = 0.0;
        }

        /// <summary>
        /// コンストラクタ[直線の式(Ax + By = C)]
        /// </summary>
        public Line2D(double dblA, double dblB, double dblC)
        {
            this.Setup(dblA, dblB, dblC);
        }

        /// <summary>
        /// コンストラクタ[直線座標２点]
        /// </summary>
        public Line2D(Coordinate cdStart, Coordinate cdEnd)
        {
            this.Setup(cdStart, cdEnd);
        }

        /// <summary>
        /// 座標１点から任意方向に出た直線
        /// </summary>
        public Line2D(Coordinate cdPoint, double dblZimuth)
        {
            this.Setup(cdPoint, dblZimuth);
        }

        /// <summary>
        /// 座標１点から任意方向にオフセットして出た直線
        /// </summary>
        public Line2D(Coordinate cdPoint, double dblZimuth, double OffsetAngle, Distance OffsetDist)
        {
            this.Setup(cdPoint, dblZimuth, OffsetAngle, OffsetDist);
        }

        #endregion

        #region 設定

        /// <summary>
        /// 直線の式(Ax + By = C)から、直線を作成する
        /// </summary>
        public void Setup(double dblA, double dblB, double dblC)
        {
            // Coefficients are stored as given with no checking; A = B = 0 is accepted here and
            // only shows up later as Status.Error from GetStatus.
            m_A = dblA;
            m_B = dblB;
            m_C = dblC;
        }

        /// <summary>
        /// 2つの座標点から、直線を作成する
        /// </summary>
        public Status Setup(Coordinate cdStart, Coordinate cdEnd)
        {
            // A missing N or E on either point leaves the previous coefficients untouched and
            // reports Error.
            if ((!cdStart.N.HasValue) || (!cdStart.E.HasValue) || (!cdEnd.N.HasValue) || (!cdEnd.E.HasValue))
            {
                return Line2D.Status.Error;
            }

            // Coincident points give no direction, so the coefficients are again left unchanged.
            if (cdStart.Equals(cdEnd))
            {
                // 同じ座標の場合
                return Line2D.Status.Error;
            }

            // These values make both points satisfy A·E + B·N = C. Example: start (E=0, N=5) and
            // end (E=10, N=5) give A = 0, B = 10, C = 10·5 − 0·5 = 50, i.e. N = 5.
            m_A = cdStart.N.Value - cdEnd.N.Value;
            m_B = cdEnd.E.Value - cdStart.E.Value;
            m_C = cdEnd.E.Value * cdStart.N.Value - cdStart.E.Value * cdEnd.N.Value;

            // A is the N difference, so a near-zero A means both points share N and the line runs
            // along the E axis; the example above returns ParallelE. If both differences are below
            // CalcAccuracy, ParallelE wins because A is tested first.
            if (Math.Abs(m_A) < CalcAccuracy)
            {
                // Ａ軸方向に平行
                return Line2D.Status.ParallelE;
            }
            else if (Math.Abs(m_B) < CalcAccuracy)
            {
                // Ｂ軸方向に平行
                return Line2D.Status.ParallelN;
            }

            return Line2D.Status.General;
        }

        /// <summary>
        /// 座標点から座標軸の方向角のよって、直線を作成する
        /// </summary>
        public Status Setup(Coordinate cdPoint, double dblAzimuth)
        {
            Status ret = Line2D.Status.General;

            // Azimuth is measured from the N axis. Values within CalcAccuracy of 0 or π give a
            // line along N (E constant), and values near π/2 or 3π/2 give a line along E (N
            // constant). Angles outside 0..2π are not folded back, so −π/2 takes the general
            // branch.
            if ((Math.Abs(dblAzimuth) <= CalcAccuracy) ||
                (Math.Abs(dblAzimuth - Math.PI) <= CalcAccuracy))
            {
                // Ｅ軸を平行な線(N軸を交差)
                m_A = 1.0;
                m_B = 0.0;
                // With A = 1 and B = 0 the equation reduces to E = C, so C is the point's E.
                m_C = cdPoint.E.Value;
                ret = Line2D.Status.ParallelN;
            }
            else if ((Math.Abs(dblAzimuth - (Math.PI / 2.0)) <= CalcAccuracy) ||
                     (Math.Abs(dblAzimuth - ((Math.PI * 2) - (Math.PI / 2.0))) <= CalcAccuracy))
            {
                // Ｎ軸を平行な線(E軸を交差)
                m_A = 0.0;
                m_B = 1.0;
                // With A = 0 and B = 1 the equation reduces to N = C.
                m_C = cdPoint.N.Value;
                ret = Line2D.Status.ParallelE;
            }
            else
            {
                // 通常の直線
                m_A = Math.Tan((Math.PI / 2.0) - dblAzimuth);
                // A is the slope dN/dE = tan(π/2 − azimuth) and B = −1, so the line reads N − N0 =
                // A·(E − E0) with C = A·E0 − N0. Example: azimuth π/4 gives A = 1 and C = E0 − N0,
                // and Slope returns 1.
                m_B = -1.0;
                m_C = (double)(-cdPoint.N.Value + cdPoint.E.Value * (Distance)m_A);
            }

            return ret;
        }

        /// <summary>
        /// 座標点から任意方向にオフセットして直線を作成する
        /// </summary>
        public void Setup(Coordinate cdPoint, double dblZimuth, double OffsetAngle, Distance OffsetDist)
        {
            // 座標点から任意方向に座標を出す
            Coordinate cdOffset = cdPoint.OffsetToLine((Angle)dblZimuth, (Angle)OffsetAngle, OffsetDist);
            // The line passes through the point returned by OffsetToLine and runs in direction
            // dblZimuth + OffsetAngle. That sum is passed on without normalisation, and the Status
            // from the inner Setup is discarded.
            this.Setup(cdOffset, dblZimuth + OffsetAngle);
        }

        #endregion

        #region (公開)座標計算

        /// <summary>
        /// (E/N座標)の勾配を求める。
        /// </summary>
        public double GetSlope()
        {
            // Slope is dN/dE = −A/B. A line with B near zero runs along N, has no finite slope,
            // and gets the D_OverRange sentinel.
            if (Math.Abs(m_B) <= CalcAccuracy)
            {
                return D_OverRange;
            }

            return -(m_A / m_B);
        }

        /// <summary>
        /// N方向の切片 N[intecept] = C / B
        /// </summary>
        private double GetInterceptN()
        {
            if (Math.Abs(m_B) <= CalcAccuracy)
            {
                return D_OverRange;
            }

            // Setting E = 0 in A·E + B·N = C gives the N intercept N = C/B.
            return m_C / m_B;
        }

        /// <summary>
        /// E方向の切片 E[intecept] = C / A
        /// </summary>
        private double GetInterceptE()
        {
            if (Math.Abs(m_A) <= CalcAccuracy)
            {
                return D_OverRange;
            }

            // Setting N = 0 gives E = C/A; a line with A near zero runs along E and gets
            // D_OverRange instead.
            return m_C / m_A;
        }

        #endregion

        #region (公開)STATUS値取得

        /// <summary>
        /// 直線作成状態
        /// </summary>
        public Status GetStatus()
        {
            Status ret = Line2D.Status.General;
            // Both coefficients near zero means they describe no line. Here a coefficient exactly
            // equal to CalcAccuracy also counts as zero.
            if ((Math.Abs(m_A) <= CalcAccuracy) && (Math.Abs(m_B) <= CalcAccuracy))
            {
                return Line2D.Status.Error;
            }
            else if (Math.Abs(m_A) <= CalcAccuracy)
            {
                // A=0, B≠0
                return Line2D.Status.ParallelE;
            }
            else if (Math.Abs(m_B) <= CalcAccuracy)
            {
                // A≠0, B=0
                return Line2D.Status.ParallelN;
            }

            // A≠0, B≠0
            return ret;
        }

        #endregion

    }
}
