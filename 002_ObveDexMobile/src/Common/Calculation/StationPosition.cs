/*
 * Computes the instrument station's position and the horizontal-angle correction deltaHA from
 * observations to known points, either by resection or from a known line. Resection first fills
 * horizontal distance and height difference into each PointInfo, then finds a rough position from
 * circle intersections or three directions. It starts the orientation from a circular mean, then
 * refines N, E and deltaHA by weighted Gauss-Newton least squares. Finally it writes residuals
 * back into each PointInfo and averages the station height. The known-line method is a closed-form
 * solve from the first two points. Both methods change the PointInfo objects passed in and throw
 * BaseException when no solution is found.
 */
using System;
using ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.Common.Calculation
{
    /// <summary>
    /// 既知点の観測から器械点の位置と水平角の補正量を求める計算（後方交会・既知線）
    /// 方向角 = 水平角 + deltaHA とします。計算できないときは BaseException を投げます。
    /// </summary>
    public static class StationPosition
    {
        #region 定数定義

        /// <summary>
        /// 方向観測の標準偏差（5秒）
        /// </summary>
        private const double DirectionStdDev = 5.0 / 3600.0 * Math.PI / 180.0;

        /// <summary>
        /// 距離観測の標準偏差
        /// </summary>
        private const double DistanceStdDev = 0.005;

        /// <summary>
        /// 反復計算の最大回数
        /// </summary>
        private const int MaxIteration = 20;

        /// <summary>
        /// 同一点とみなす距離
        /// </summary>
        private const double SamePointRange = 0.000001;

        #endregion

        #region 後方交会

        /// <summary>
        /// 後方交会で器械点を求めます。
        /// 2点以上の水平角（距離があればその水平距離も）を最小二乗で合わせ、既知点ごとの残差を設定します。
        /// 距離の無い観測は3点以上必要です。
        /// </summary>
        /// <param name="ptInfo">既知点と観測値</param>
        /// <param name="heightInstrument">器械高</param>
        public static ResectionResult CalcResection(PointInfo[] ptInfo, Distance heightInstrument)
        {
            // At least two known points are needed; a null array fails here too.
            if (ptInfo == null || ptInfo.Length < 2)
            {
                throw CalcError();
            }
            int distCount = 0;
            foreach (PointInfo pt in ptInfo)
            {
                // Every point, not just some, needs N, E and a horizontal angle, and a null
                // element fails here rather than later.
                if (pt == null || !pt.coordinate.IsExist2D() || !pt.rawDataInfo.ha.HasValue)
                {
                    throw CalcError();
                }
                // Side effect: writes hd and vd into the caller's PointInfo, which the
                // approximation, equations and height step all read afterwards.
                if (SetHorizontalDistance(pt))
                {
                    distCount++;
                }
            }
            if (ptInfo.Length + distCount < 3)
            {
                // 未知数（N, E, deltaHA）に対して観測が足りない
                throw CalcError();
            }

            // Gauss-Newton needs a start near the solution, so a failed rough position ends the
            // calculation.
            double n0, e0;
            if (!Approximate(ptInfo, out n0, out e0))
            {
                throw CalcError();
            }
            // Starting orientation is the circular mean of (bearing from the rough station −
            // observed angle) over all points.
            double omega = MeanOrientation(ptInfo, n0, e0);

            // Keeps the inverse normal matrix of the last iteration, reused after the loop for the
            // standard deviations.
            double[,] q = null;
            bool converged = false;
            for (int iteration = 0; iteration < MaxIteration && !converged; iteration++)
            {
                // Unknowns are ordered [N, E, omega] in every row, matrix and update vector.
                double[,] normal = new double[3, 3];
                double[] rhs = new double[3];
                foreach (PointInfo pt in ptInfo)
                {
                    double[] row;
                    double l = GetDirectionEquation(pt, n0, e0, omega, out row);
                    // Weight 1/σ²: σ = 5″ ≈ 2.424e-5 rad gives about 1.70e9 for each direction.
                    AddObservation(normal, rhs, row, l, 1.0 / (DirectionStdDev * DirectionStdDev));
                    if (HasDistance(pt))
                    {
                        l = GetDistanceEquation(pt, n0, e0, out row);
                        // σ = 0.005 m gives weight 40000 for each distance, so directions and
                        // distances are balanced by their expected errors.
                        AddObservation(normal, rhs, row, l, 1.0 / (DistanceStdDev * DistanceStdDev));
                    }
                }
                q = Invert(normal);
                if (q == null)
                {
                    // 危険円上など、位置が決まらない配置
                    throw CalcError();
                }
                // The correction is q·rhs, the solution of the normal equations (AᵀPA)Δ = AᵀPl.
                double dN = 0.0, dE = 0.0, dO = 0.0;
                for (int i = 0; i < 3; i++)
                {
                    dN += q[0, i] * rhs[i];
                    dE += q[1, i] * rhs[i];
                    dO += q[2, i] * rhs[i];
                }
                n0 += dN;
                e0 += dE;
                omega += dO;
                // Stops once a step moves the station less than 1e-7 in N and E and the
                // orientation less than 1e-10 rad; after 20 iterations without that, the
                // calculation fails.
                converged = Math.Abs(dN) < 1.0E-7 && Math.Abs(dE) < 1.0E-7 && Math.Abs(dO) < 1.0E-10;
            }
            if (!converged)
            {
                throw CalcError();
            }

            ResectionResult result = new ResectionResult();
            // deltaHA is the adjusted omega, normalized with Angle.Normalization.
            result.deltaHA = Angle.Normalization((Angle)omega);

            // 残差と単位重みの標準偏差
            double sumPvv = 0.0;
            // Counts each direction and each distance as one observation; for example 3 points
            // with 2 distances give 5 observations and redundancy 2.
            int observationCount = 0;
            foreach (PointInfo pt in ptInfo)
            {
                double[] row;
                ResectionResidual residual = new ResectionResidual();
                residual.haGap = GetDirectionEquation(pt, n0, e0, omega, out row);
                // Each squared residual is weighted with the same 1/σ² as in the adjustment.
                sumPvv += residual.haGap * residual.haGap / (DirectionStdDev * DirectionStdDev);
                observationCount++;
                if (HasDistance(pt))
                {
                    residual.hdGap = GetDistanceEquation(pt, n0, e0, out row);
                    sumPvv += residual.hdGap * residual.hdGap / (DistanceStdDev * DistanceStdDev);
                    observationCount++;
                }
                // Stores a new residual object on each point; CalcStationHeight later writes vdgap
                // into this same object.
                pt.resectionRegidual = residual;
            }
            int redundancy = observationCount - 3;
            Distance stdN = Distance.DataEmpty;
            Distance stdE = Distance.DataEmpty;
            // With no redundancy, for example exactly 3 directions and no distances, sigma, stdN,
            // stdE and dphi stay DataEmpty.
            if (redundancy > 0)
            {
                double sigma = Math.Sqrt(sumPvv / redundancy);
                result.sigma = (Distance)sigma;
                // Standard deviation of an unknown = sigma × √(diagonal of the inverse normal
                // matrix).
                stdN = (Distance)(sigma * Math.Sqrt(q[0, 0]));
                stdE = (Distance)(sigma * Math.Sqrt(q[1, 1]));
                result.dphi = (Angle)(sigma * Math.Sqrt(q[2, 2]));
            }

            Distance stdZ;
            // Must run after the residual loop, because it writes into the resectionRegidual
            // objects created there.
            Distance z0 = CalcStationHeight(ptInfo, n0, e0, heightInstrument, out stdZ);
            result.tsPos = new Coordinate((Distance)n0, (Distance)e0, z0);
            result.stdDeviation = new Coordinate(stdN, stdE, stdZ);
            return result;
        }

        #endregion

        #region 既知線

        /// <summary>
        /// 既知線（2点の水平角・距離の観測）で器械点を求めます。
        /// 既知点1-2の方向角は lineAngle（DataEmpty のときは既知点1・2の座標から）とし、器械点は既知点1から求めます。
        /// </summary>
        /// <param name="ptInfo">既知点と観測値（先頭2点を使用）</param>
        /// <param name="lineAngle">既知点1から既知点2への方向角</param>
        /// <param name="heightInstrument">器械高</param>
        public static KnownLineResult CalcKnownLine(PointInfo[] ptInfo, Angle lineAngle, Distance heightInstrument)
        {
            if (ptInfo == null || ptInfo.Length < 2)
            {
                throw CalcError();
            }
            // Fills hd and vd for every non-null point, though only the first two are used below.
            foreach (PointInfo pt in ptInfo)
            {
                if (pt != null)
                {
                    SetHorizontalDistance(pt);
                }
            }
            PointInfo pt1 = ptInfo[0];
            PointInfo pt2 = ptInfo[1];
            if (pt1 == null || pt2 == null || !pt1.coordinate.IsExist2D() ||
                !pt1.rawDataInfo.ha.HasValue || !pt2.rawDataInfo.ha.HasValue || !HasDistance(pt1) || !HasDistance(pt2))
            {
                throw CalcError();
            }

            // 器械の水平角で見た既知点1→2の方向
            double t1N = pt1.rawDataInfo.hd * Math.Cos(pt1.rawDataInfo.ha);
            double t1E = pt1.rawDataInfo.hd * Math.Sin(pt1.rawDataInfo.ha);
            double t2N = pt2.rawDataInfo.hd * Math.Cos(pt2.rawDataInfo.ha);
            double t2E = pt2.rawDataInfo.hd * Math.Sin(pt2.rawDataInfo.ha);
            // If both points land on one spot in that frame, the direction from point 1 to point 2
            // is undefined.
            if (Math.Sqrt((t2N - t1N) * (t2N - t1N) + (t2E - t1E) * (t2E - t1E)) < SamePointRange)
            {
                throw CalcError();
            }
            double localAngle = Math.Atan2(t2E - t1E, t2N - t1N);

            if (!lineAngle.HasValue)
            {
                // Without lineAngle, point 2 needs coordinates distinct from point 1 so that a
                // bearing exists.
                if (!pt2.coordinate.IsExist2D() || pt1.coordinate.CalcHorizontalDistance(pt2.coordinate) < SamePointRange)
                {
                    throw CalcError();
                }
                lineAngle = pt1.coordinate.CalcDirectionAngle(pt2.coordinate);
            }

            KnownLineResult result = new KnownLineResult();
            // Example: lineAngle 90°, point 1 at ha 0° and hd 10, point 2 at ha 90° and hd 10 give
            // localAngle atan2(10, −10) = 135°, so omega = −45°, normalized.
            double omega = Angle.Normalization(lineAngle - localAngle);
            result.deltaHA = (Angle)omega;
            // Bearing from the station to point 1; the station is then point 1 moved back hd along
            // it, so point 2's distance only sets orientation.
            double bearing = pt1.rawDataInfo.ha + omega;
            Distance z = Distance.DataEmpty;
            if (pt1.coordinate.Z.HasValue && !double.IsNaN(pt1.rawDataInfo.vd))
            {
                // Station height = known Z + target height − height difference − instrument
                // height; a missing target or instrument height counts as 0.
                z = pt1.coordinate.Z + ValueOrZero(pt1.rawDataInfo.th) - pt1.rawDataInfo.vd - ValueOrZero(heightInstrument);
            }
            result.tsPos = new Coordinate(
                pt1.coordinate.N - pt1.rawDataInfo.hd * Math.Cos(bearing),
                pt1.coordinate.E - pt1.rawDataInfo.hd * Math.Sin(bearing),
                z);
            return result;
        }

        #endregion

        #region 内部計算

        private static BaseException CalcError()
        {
            // Every failure in this class raises the same common calculation-failed message.
            return new BaseException(Resources.CommonMessage_CalculationFailed);
        }

        private static double ValueOrZero(Distance value)
        {
            return value.HasValue ? (double)value : 0.0;
        }

        /// <summary>
        /// 斜距離と天頂角から水平距離・高低差を設定します（無いときは DataEmpty）。
        /// </summary>
        private static bool SetHorizontalDistance(PointInfo pt)
        {
            // Zenith angle va: hd = sd·sin(va), vd = sd·cos(va); for example sd 100 at va 80°
            // gives hd ≈ 98.48 and vd ≈ 17.36.
            if (pt.rawDataInfo.sd.HasValue && pt.rawDataInfo.va.HasValue && pt.rawDataInfo.sd > 0.0)
            {
                pt.rawDataInfo.hd = pt.rawDataInfo.sd * Math.Sin(pt.rawDataInfo.va);
                pt.rawDataInfo.vd = pt.rawDataInfo.sd * Math.Cos(pt.rawDataInfo.va);
                return true;
            }
            // With no usable distance, hd holds DataEmpty, which HasDistance detects by casting
            // back to Distance.
            pt.rawDataInfo.hd = Distance.DataEmpty;
            pt.rawDataInfo.vd = Distance.DataEmpty;
            return false;
        }

        private static bool HasDistance(PointInfo pt)
        {
            return ((Distance)pt.rawDataInfo.hd).HasValue;
        }

        /// <summary>
        /// 概略位置：距離のある2点の円の交点、無ければ3点の水平角から求めます。
        /// </summary>
        private static bool Approximate(PointInfo[] ptInfo, out double n0, out double e0)
        {
            // The outputs stay 0 when no method works.
            n0 = e0 = 0.0;
            PointInfo first = null;
            foreach (PointInfo pt in ptInfo)
            {
                if (!HasDistance(pt))
                {
                    continue;
                }
                // The first point with a distance becomes the fixed partner, and each later
                // distance point is tried with it until one intersection succeeds.
                if (first == null)
                {
                    first = pt;
                    continue;
                }
                if (ApproximateByDistance(first, pt, out n0, out e0))
                {
                    return true;
                }
            }
            // Tries every ordered triple a < b < c; the first one that solves wins.
            for (int a = 0; a < ptInfo.Length - 2; a++)
            {
                for (int b = a + 1; b < ptInfo.Length - 1; b++)
                {
                    for (int c = b + 1; c < ptInfo.Length; c++)
                    {
                        if (ApproximateByAngle(ptInfo[a], ptInfo[b], ptInfo[c], out n0, out e0))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 2点の水平距離の円の交点のうち、水平角の差に合う方を選びます。
        /// </summary>
        private static bool ApproximateByDistance(PointInfo pt1, PointInfo pt2, out double n0, out double e0)
        {
            n0 = e0 = 0.0;
            Coordinate[] cross = new Coordinate[2];
            BasicCalc2D.Status status = BasicCalc2D.GetIntersectCC(new Circle2D(pt1.coordinate, pt1.rawDataInfo.hd),
                                                                   new Circle2D(pt2.coordinate, pt2.rawDataInfo.hd), ref cross);
            // No intersection, for example circles too far apart, lets the caller try another pair
            // or the angle method.
            if (status != BasicCalc2D.Status.Cross1Point && status != BasicCalc2D.Status.Cross2Point)
            {
                return false;
            }
            int best = 0;
            if (status == BasicCalc2D.Status.Cross2Point)
            {
                // The mirror intersection sees the two points with roughly the opposite angle
                // difference, so the candidate closer to the observed difference is taken; Wrap
                // keeps both gaps within ±π.
                double observed = pt2.rawDataInfo.ha - pt1.rawDataInfo.ha;
                double gap0 = Math.Abs(Wrap(DirectionDiff(cross[0], pt1, pt2) - observed));
                double gap1 = Math.Abs(Wrap(DirectionDiff(cross[1], pt1, pt2) - observed));
                best = (gap1 < gap0) ? 1 : 0;
            }
            n0 = cross[best].N;
            e0 = cross[best].E;
            return true;
        }

        private static double DirectionDiff(Coordinate station, PointInfo pt1, PointInfo pt2)
        {
            return station.CalcDirectionAngle(pt2.coordinate) - station.CalcDirectionAngle(pt1.coordinate);
        }

        /// <summary>
        /// 3点の水平角から器械点を求めます（複素数 w = N + iE の偏角が方向角）。
        /// 1/(wA - w0) = v について Im(e^(-iα)((wB - wA)v + 1)) = 0 の2式を解きます。
        /// </summary>
        private static bool ApproximateByAngle(PointInfo ptA, PointInfo ptB, PointInfo ptC, out double n0, out double e0)
        {
            n0 = e0 = 0.0;
            double alpha = ptB.rawDataInfo.ha - ptA.rawDataInfo.ha;
            double beta = ptC.rawDataInfo.ha - ptA.rawDataInfo.ha;
            double abN = ptB.coordinate.N - ptA.coordinate.N;
            double abE = ptB.coordinate.E - ptA.coordinate.E;
            double acN = ptC.coordinate.N - ptA.coordinate.N;
            double acE = ptC.coordinate.E - ptA.coordinate.E;
            // e^(-iα)(N + iE)
            double a1 = Math.Cos(alpha) * abN + Math.Sin(alpha) * abE;
            double b1 = Math.Cos(alpha) * abE - Math.Sin(alpha) * abN;
            double a2 = Math.Cos(beta) * acN + Math.Sin(beta) * acE;
            double b2 = Math.Cos(beta) * acE - Math.Sin(beta) * acN;
            // With v = p + i·q, the two conditions become b1·p + a1·q = sin α and b2·p + a2·q =
            // sin β, solved here by Cramer's rule.
            double det = b1 * a2 - b2 * a1;
            double scale = Math.Sqrt(a1 * a1 + b1 * b1) * Math.Sqrt(a2 * a2 + b2 * b2);
            // Too short a baseline, or nearly dependent equations, gives no unique v, so this
            // triple is skipped.
            if (scale < SamePointRange || Math.Abs(det) < scale * 1.0E-9)
            {
                return false;
            }
            double p = (Math.Sin(alpha) * a2 - Math.Sin(beta) * a1) / det;
            double q = (b1 * Math.Sin(beta) - b2 * Math.Sin(alpha)) / det;
            double norm = p * p + q * q;
            // A vanishing v would put the station at infinity.
            if (norm < 1.0E-30)
            {
                return false;
            }
            // wA - w0 = 1/v
            n0 = ptA.coordinate.N - p / norm;
            e0 = ptA.coordinate.E + q / norm;
            return true;
        }

        private static double MeanOrientation(PointInfo[] ptInfo, double n0, double e0)
        {
            double sumSin = 0.0, sumCos = 0.0;
            foreach (PointInfo pt in ptInfo)
            {
                // Each point contributes its computed bearing minus its observed angle.
                double diff = Math.Atan2(pt.coordinate.E - e0, pt.coordinate.N - n0) - pt.rawDataInfo.ha;
                sumSin += Math.Sin(diff);
                sumCos += Math.Cos(diff);
            }
            // Averaging sines and cosines avoids the ±π jump: differences of 179° and −179° give
            // 180°, not 0°.
            return Math.Atan2(sumSin, sumCos);
        }

        /// <summary>
        /// 方向観測の式（係数と 観測値 - 計算値）
        /// </summary>
        private static double GetDirectionEquation(PointInfo pt, double n0, double e0, double omega, out double[] row)
        {
            double dN = pt.coordinate.N - n0;
            double dE = pt.coordinate.E - e0;
            double d2 = dN * dN + dE * dE;
            // A known point on top of the current station has no defined direction.
            if (d2 < SamePointRange * SamePointRange)
            {
                throw CalcError();
            }
            // Partial derivatives of the predicted angle (bearing − omega) with respect to n0, e0
            // and omega.
            row = new double[] { dE / d2, -dN / d2, -1.0 };
            // Wrap keeps the misclosure small when the sum crosses the 0/2π boundary, for example
            // 359° against 1° gives 2°, not about 358°.
            return Wrap(pt.rawDataInfo.ha + omega - Math.Atan2(dE, dN));
        }

        /// <summary>
        /// 距離観測の式（係数と 観測値 - 計算値）
        /// </summary>
        private static double GetDistanceEquation(PointInfo pt, double n0, double e0, out double[] row)
        {
            double dN = pt.coordinate.N - n0;
            double dE = pt.coordinate.E - e0;
            double d = Math.Sqrt(dN * dN + dE * dE);
            // Moving the station toward the point shortens the distance, hence the negative unit
            // vector; distances do not depend on omega.
            row = new double[] { -dN / d, -dE / d, 0.0 };
            return pt.rawDataInfo.hd - d;
        }

        private static void AddObservation(double[,] normal, double[] rhs, double[] row, double l, double weight)
        {
            // Adds this row's contribution to AᵀPA and AᵀPl.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    normal[i, j] += row[i] * weight * row[j];
                }
                rhs[i] += row[i] * weight * l;
            }
        }

        /// <summary>
        /// 3x3 の逆行列（特異のときは null）
        /// </summary>
        private static double[,] Invert(double[,] m)
        {
            // Cofactors of the first row, which give the determinant and the first column of the
            // inverse.
            double c00 = m[1, 1] * m[2, 2] - m[1, 2] * m[2, 1];
            double c01 = m[1, 2] * m[2, 0] - m[1, 0] * m[2, 2];
            double c02 = m[1, 0] * m[2, 1] - m[1, 1] * m[2, 0];
            double det = m[0, 0] * c00 + m[0, 1] * c01 + m[0, 2] * c02;
            double scale = Math.Abs(m[0, 0] * m[1, 1] * m[2, 2]);
            // The determinant is judged relative to the diagonal product, so a near-singular
            // matrix from a poor geometry returns null.
            if (det == 0.0 || Math.Abs(det) < scale * 1.0E-12)
            {
                return null;
            }
            double[,] inv = new double[3, 3];
            inv[0, 0] = c00 / det;
            inv[1, 0] = c01 / det;
            inv[2, 0] = c02 / det;
            inv[0, 1] = (m[0, 2] * m[2, 1] - m[0, 1] * m[2, 2]) / det;
            inv[1, 1] = (m[0, 0] * m[2, 2] - m[0, 2] * m[2, 0]) / det;
            inv[2, 1] = (m[0, 1] * m[2, 0] - m[0, 0] * m[2, 1]) / det;
            inv[0, 2] = (m[0, 1] * m[1, 2] - m[0, 2] * m[1, 1]) / det;
            inv[1, 2] = (m[0, 2] * m[1, 0] - m[0, 0] * m[1, 2]) / det;
            inv[2, 2] = (m[0, 0] * m[1, 1] - m[0, 1] * m[1, 0]) / det;
            return inv;
        }

        /// <summary>
        /// 器械点の高さ：既知点ごとに Z + 目標高 - 高低差 - 器械高 を求めて平均し、残差を設定します。
        /// 距離の無い観測の高低差は計算した水平距離と天頂角から求めます。
        /// </summary>
        private static Distance CalcStationHeight(PointInfo[] ptInfo, double n0, double e0, Distance heightInstrument,
                                                  out Distance stdZ)
        {
            stdZ = Distance.DataEmpty;
            double[] heights = new double[ptInfo.Length];
            bool[] used = new bool[ptInfo.Length];
            int count = 0;
            double sum = 0.0;
            for (int i = 0; i < ptInfo.Length; i++)
            {
                PointInfo pt = ptInfo[i];
                // Points without Z or zenith angle do not contribute to the height.
                if (!pt.coordinate.Z.HasValue || !pt.rawDataInfo.va.HasValue)
                {
                    continue;
                }
                double vd;
                if (HasDistance(pt))
                {
                    vd = pt.rawDataInfo.vd;
                }
                else
                {
                    // A zenith angle near 0 or π makes tan vanish, and hd/tan would blow up, so
                    // such a point is skipped.
                    double tan = Math.Tan(pt.rawDataInfo.va);
                    if (Math.Abs(tan) < 1.0E-9)
                    {
                        continue;
                    }
                    // Uses the distance from the adjusted station, so vd = hd·cot(va), matching
                    // sd·cos(va) for measured points.
                    vd = Math.Sqrt((pt.coordinate.N - n0) * (pt.coordinate.N - n0) + (pt.coordinate.E - e0) * (pt.coordinate.E - e0)) / tan;
                }
                heights[i] = pt.coordinate.Z + ValueOrZero(pt.rawDataInfo.th) - vd - ValueOrZero(heightInstrument);
                used[i] = true;
                sum += heights[i];
                count++;
            }
            // With no usable heights, the station Z and stdZ stay DataEmpty.
            if (count == 0)
            {
                return Distance.DataEmpty;
            }
            double z0 = sum / count;
            double sumSq = 0.0;
            for (int i = 0; i < ptInfo.Length; i++)
            {
                if (used[i])
                {
                    ptInfo[i].resectionRegidual.vdgap = heights[i] - z0;
                    sumSq += (heights[i] - z0) * (heights[i] - z0);
                }
            }
            if (count > 1)
            {
                // Standard error of the mean; for example heights 10.00 and 10.02 give mean 10.01,
                // sumSq 0.0002, and √(0.0002/1/2) = 0.01.
                stdZ = (Distance)Math.Sqrt(sumSq / (count - 1) / count);
            }
            return (Distance)z0;
        }

        /// <summary>
        /// 角度を -π～+π にします。
        /// </summary>
        private static double Wrap(double angle)
        {
            // Residuals and angle gaps go through this so that they compare as small signed
            // angles.
            return BasicCalc2D.TurnHAngle((Angle)angle);
        }

        #endregion
    }
}
