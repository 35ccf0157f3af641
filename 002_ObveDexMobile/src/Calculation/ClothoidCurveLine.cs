using System;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.Calculation
{
    /// <summary>
    /// クロソイド曲線（A² = R・L）
    /// </summary>
    public class ClothoidCurveLine
    {
        /// <summary>
        /// 級数の打ち切り誤差
        /// </summary>
        private const double SeriesAccuracy = 1.0E-15;

        /// <summary>
        /// 原点（半径無限大）から曲線半径 radius の点までのクロソイドの局所座標を求めます。
        /// 原点の接線方向を N（x）、その右を E（y）とし、曲線長は L = A² / R です。
        /// 半径が無い・0以下・パラメータが0以下のときは DataEmpty の座標を返します。
        /// </summary>
        /// <param name="radius">曲線半径</param>
        /// <param name="paramA">クロソイドパラメータ A</param>
        public static Coordinate CalcPolarCoordinate(Distance radius, double paramA)
        {
            if (!radius.HasValue || radius <= 0.0 || paramA <= 0.0)
            {
                return new Coordinate(Distance.DataEmpty, Distance.DataEmpty);
            }
            double length = paramA * paramA / radius;
            // 接線角 τ = L / 2R
            double tau = length / (2.0 * radius);

            // x = L Σ (-1)^n τ^2n / ((4n+1)(2n)!),  y = L Σ (-1)^n τ^(2n+1) / ((4n+3)(2n+1)!)
            double x = 0.0;
            double y = 0.0;
            double term = 1.0;
            for (int k = 0; k < 100; k++)
            {
                // term = τ^k / k!
                double add = term / (2 * k + 1);
                if (k % 4 == 2 || k % 4 == 3)
                {
                    add = -add;
                }
                if (k % 2 == 0)
                {
                    x += add;
                }
                else
                {
                    y += add;
                }
                term *= tau / (k + 1);
                if (Math.Abs(term) < SeriesAccuracy && k > 2)
                {
                    break;
                }
            }
            return new Coordinate((Distance)(length * x), (Distance)(length * y));
        }
    }
}
