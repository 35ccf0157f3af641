/*
 * Holds static plane-survey calculations: bearings and distances, points placed by bearing or by
 * offset, intersections of lines and circles, polygon area and perimeter, division points, and
 * offsets from lines and single curves. The class keeps no state beyond its tolerance constants.
 * Most public methods check that coordinates exist and that inputs have values, then return a
 * status code and fill an out or ref result. The curve methods first build a private CurveGeometry
 * from one of four definitions. They then either place a point by length and width
 * (CalcCurvePoint) or locate an observed point (CalcCurveOffsetMain). The shared helpers Move,
 * GetLocal and GetGradeHeight convert between bearing/length/width and N/E and interpolate Z along
 * a grade.
 */
using System;

namespace ObveDex.Mobile.Common.Calculation
{
    /// <summary>
    /// 平面の基本計算（方向角・距離・交点・オフセット・分割・面積）
    /// 方向角は北を 0 とした右回り（ラジアン）、座標は N（北）・E（東）です。
    /// オフセットの幅と半径は進行方向の右（右回り）が正です。
    /// </summary>
    public class BasicCalc2D
    {
        #region 定数定義

        /// <summary>
        /// 同一点とみなす距離
        /// </summary>
        private const double SamePointRange = 0.000001;

        /// <summary>
        /// 接する（交点1点）とみなす範囲
        /// </summary>
        private const double TouchRange = 0.00001;

        /// <summary>
        /// 曲線上とみなす延長の超過量（描画と同じ 0.001）
        /// </summary>
        private const double CurveEndRange = 0.001;

        #endregion

        #region 列挙型定義

        /// <summary>
        /// 計算結果（正常は 0、交点数は正、エラーは負）
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// 正常
            /// </summary>
            General = 0,

            /// <summary>
            /// 正常（General と同じ値）
            /// </summary>
            Normal = General,

            /// <summary>
            /// 正常終了（General と同じ値）
            /// </summary>
            NormalEnd = General,

            /// <summary>
            /// 正常（General と同じ値）
            /// </summary>
            OK = General,

            /// <summary>
            /// 成功（General と同じ値）
            /// </summary>
            Success = General,

            /// <summary>
            /// 交点1点（接する）
            /// </summary>
            Cross1Point = 1,

            /// <summary>
            /// 交点2点
            /// </summary>
            Cross2Point = 2,

            /// <summary>
            /// 入力値の不足・不正
            /// </summary>
            ErrorParameter = -1,

            /// <summary>
            /// 座標が無い
            /// </summary>
            ErrorInvalidCoord = -2,

            /// <summary>
            /// 形状が成立しない（同一点・平行・交わらない・半径不足など）
            /// </summary>
            ErrorBadGeometry = -3,

            /// <summary>
            /// 杭芯が曲線上に無い（結果は計算済み）
            /// </summary>
            ErrorHearPin = -4
        }

        #endregion

        #region 角度

        /// <summary>
        /// 水平角を -π～+π の値に正規化します（右回りが正、左回りが負）。
        /// </summary>
        /// <param name="angle">水平角</param>
        public static Angle TurnHAngle(Angle angle)
        {
            // An empty angle comes back as empty rather than being normalized.
            if (!angle.HasValue)
            {
                return Angle.DataEmpty;
            }
            double ret = Angle.Normalization(angle);
            // After Normalization, values above π are shifted down by 2π. Example: a normalized
            // 3π/2 becomes −π/2, while exactly π stays +π.
            if (ret > Math.PI)
            {
                ret -= Math.PI * 2.0;
            }
            return (Angle)ret;
        }

        #endregion

        #region 方向角・距離

        /// <summary>
        /// 2点間の方向角・水平距離・高低差・斜距離・天頂角を求めます。
        /// Z が無い場合は高低差・斜距離・天頂角が DataEmpty になります。
        /// </summary>
        /// <param name="from">始点</param>
        /// <param name="to">終点</param>
        /// <param name="angleDist">結果</param>
        public static Status GetAngleDistFromCoord(Coordinate from, Coordinate to, out AngleDist angleDist)
        {
            // The result is preset to all-empty, so every failing return hands back empty fields.
            angleDist = new AngleDist(Angle.DataEmpty, Angle.DataEmpty, Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);
            if (!from.IsExist2D() || !to.IsExist2D())
            {
                return Status.ErrorInvalidCoord;
            }
            double hd = from.CalcHorizontalDistance(to);
            // Points closer than 1e-6 have no usable direction, so the method reports bad geometry
            // instead of a bearing.
            if (hd < SamePointRange)
            {
                return Status.ErrorBadGeometry;
            }
            angleDist.HaVal = from.CalcDirectionAngle(to);
            angleDist.HdVal = (Distance)hd;
            Distance vd = from.CalcVerticalDistance(to);
            // When CalcVerticalDistance yields no value, the height difference, slope distance and
            // zenith angle stay DataEmpty but the status is still Success.
            if (vd.HasValue)
            {
                angleDist.VdVal = vd;
                // Example: hd = 3 and vd = 4 give a slope distance of 5 and a zenith angle of
                // atan2(3, 4) ≈ 0.6435 rad. vd = 0 gives π/2, and a negative vd gives more than
                // π/2.
                angleDist.SdVal = (Distance)Math.Sqrt(hd * hd + (double)vd * vd);
                // 天頂角（真上が 0、水平が π/2）
                angleDist.VaVal = (Angle)Math.Atan2(hd, (double)vd);
            }
            return Status.Success;
        }

        /// <summary>
        /// P1 から P2・P3 への方向角の差（P2 から右回りに P3 まで）と水平距離を求めます。
        /// </summary>
        /// <param name="coordP1">角の頂点</param>
        /// <param name="coordP2">基準方向の点</param>
        /// <param name="coordP3">対象の点</param>
        /// <param name="dHa">方向角の差（0～2π）</param>
        /// <param name="distP1ToP2">P1-P2 の水平距離</param>
        /// <param name="distP1ToP3">P1-P3 の水平距離</param>
        public static Status GetAngleDistFromCoord(Coordinate coordP1, Coordinate coordP2, Coordinate coordP3,
                                                   out Angle dHa, out Distance distP1ToP2, out Distance distP1ToP3)
        {
            dHa = Angle.DataEmpty;
            distP1ToP2 = Distance.DataEmpty;
            distP1ToP3 = Distance.DataEmpty;

            AngleDist toP2, toP3;
            // If either leg fails, its status is returned and all three outputs stay empty.
            Status ret = GetAngleDistFromCoord(coordP1, coordP2, out toP2);
            if (ret != Status.Success)
            {
                return ret;
            }
            ret = GetAngleDistFromCoord(coordP1, coordP3, out toP3);
            if (ret != Status.Success)
            {
                return ret;
            }
            // The bearing difference is measured clockwise from P2. Example: P2 at 350° and P3 at
            // 10° give a raw −340°, which normalizes to 20°.
            dHa = Angle.Normalization(toP3.HaVal - toP2.HaVal);
            distP1ToP2 = toP2.HdVal;
            distP1ToP3 = toP3.HdVal;
            return Status.Success;
        }

        /// <summary>
        /// 2点間の対辺（方向角・水平距離・高低差・斜距離・勾配・傾斜）を求めます。
        /// </summary>
        /// <param name="coordP1">始点</param>
        /// <param name="coordP2">終点</param>
        /// <param name="result">結果</param>
        public static Status CalcRdmMain(Coordinate coordP1, Coordinate coordP2, out RdmResult result)
        {
            result = new RdmResult();
            AngleDist angleDist;
            Status ret = GetAngleDistFromCoord(coordP1, coordP2, out angleDist);
            if (ret != Status.Success)
            {
                return ret;
            }
            result.rHa = angleDist.HaVal;
            result.rHd = angleDist.HdVal;
            result.rVd = angleDist.VdVal;
            result.rSd = angleDist.SdVal;
            if (angleDist.VdVal.HasValue)
            {
                // rVp is the grade in percent, so vd = 2 and hd = 50 give 4. rGd is the 1-in-n
                // ratio hd/vd, here 25. rGd is skipped for |vd| < 1e-6 to avoid dividing by almost
                // zero. Without Z, both keep their defaults and General is still returned.
                result.rVp = (Angle)((double)angleDist.VdVal / (double)angleDist.HdVal * 100.0);
                if (Math.Abs(angleDist.VdVal) >= SamePointRange)
                {
                    result.rGd = (Distance)((double)angleDist.HdVal / (double)angleDist.VdVal);
                }
            }
            return Status.General;
        }

        #endregion

        #region 角度と距離・オフセットから座標

        /// <summary>
        /// 基準点から方向角 HaVal・水平距離 HdVal の点を求めます。Z は基準点の Z + VdVal です。
        /// </summary>
        /// <param name="coordP1">基準点</param>
        /// <param name="angleDist">方向角・水平距離・高低差</param>
        /// <param name="coord">結果</param>
        public static Status GetCoordFromAngDist(Coordinate coordP1, AngleDist angleDist, out Coordinate coord)
        {
            coord = new Coordinate();
            if (!coordP1.IsExist2D())
            {
                return Status.ErrorInvalidCoord;
            }
            // Only the bearing and horizontal distance are required. VdVal is not checked here and
            // goes straight into the Z sum below.
            if (!angleDist.HaVal.HasValue || !angleDist.HdVal.HasValue)
            {
                return Status.ErrorParameter;
            }
            coord = Move(coordP1, angleDist.HaVal, angleDist.HdVal, 0.0);
            coord.Z = coordP1.Z + angleDist.VdVal;
            return Status.General;
        }

        /// <summary>
        /// P1 から P2 への方向に水平角 HaVal を加えた方向へ、水平距離 HdVal の点を求めます。
        /// </summary>
        /// <param name="coordP1">基準点</param>
        /// <param name="coordP2">基準方向の点</param>
        /// <param name="angleDist">水平角差・水平距離・高低差</param>
        /// <param name="coord">結果</param>
        public static Status GetCoordFromAngDist(Coordinate coordP1, Coordinate coordP2, AngleDist angleDist, out Coordinate coord)
        {
            coord = new Coordinate();
            AngleDist toP2;
            Status ret = GetAngleDistFromCoord(coordP1, coordP2, out toP2);
            if (ret != Status.Success)
            {
                return ret;
            }
            if (!angleDist.HaVal.HasValue)
            {
                return Status.ErrorParameter;
            }
            // The given angle is turned into a bearing by adding the P1→P2 bearing. Example: P2 at
            // 90° and an angle of 30° give 120°, after which the single-point overload does the
            // placement.
            angleDist.HaVal = toP2.HaVal + angleDist.HaVal;
            return GetCoordFromAngDist(coordP1, angleDist, out coord);
        }

        /// <summary>
        /// P1→P2 の直線上で P1 から延長 length、右へ幅 width の点を求めます。
        /// Z は P1-P2 の勾配上の高さ（P2 の Z が無ければ P1 の Z）に height を加えた値です。
        /// </summary>
        /// <param name="coordP1">基準点</param>
        /// <param name="coordP2">方向の点</param>
        /// <param name="length">延長</param>
        /// <param name="width">幅（右が正）</param>
        /// <param name="height">高さ</param>
        /// <param name="coord">結果</param>
        public static Status GetCoordFromOffset(Coordinate coordP1, Coordinate coordP2, Distance length, Distance width,
                                                Distance height, out Coordinate coord)
        {
            coord = new Coordinate();
            if (!coordP1.IsExist2D() || !coordP2.IsExist2D())
            {
                return Status.ErrorInvalidCoord;
            }
            if (!length.HasValue || !width.HasValue)
            {
                return Status.ErrorParameter;
            }
            double chord = coordP1.CalcHorizontalDistance(coordP2);
            // Coincident points give no direction for the line.
            if (chord < SamePointRange)
            {
                return Status.ErrorBadGeometry;
            }
            coord = Move(coordP1, coordP1.CalcDirectionAngle(coordP2), length, width);
            // Example: Z1 = 10, Z2 = 12, chord 20 and length 5 give a grade height of 10.5, and
            // height is then added. A length beyond the chord extrapolates the same grade.
            coord.Z = GetGradeHeight(coordP1.Z, coordP2.Z, length, chord) + height;
            return Status.General;
        }

        /// <summary>
        /// 基準点から方向角 direction に延長 length、右へ幅 width の点を求めます。Z は基準点の Z + height です。
        /// </summary>
        /// <param name="origin">基準点</param>
        /// <param name="direction">方向角</param>
        /// <param name="length">延長</param>
        /// <param name="width">幅（右が正）</param>
        /// <param name="height">高さ</param>
        /// <param name="coord">結果</param>
        public static ERROR_CODE GetCoordFromOffset(Coordinate origin, Angle direction, Distance length, Distance width,
                                                    Distance height, out Coordinate coord)
        {
            coord = new Coordinate();
            // Unlike the neighbouring methods, this overload reports through ERROR_CODE. height is
            // not checked.
            if (!origin.IsExist2D() || !direction.HasValue || !length.HasValue || !width.HasValue)
            {
                return ERROR_CODE.ERROR_PARAMETER;
            }
            coord = Move(origin, direction, length, width);
            coord.Z = origin.Z + height;
            return ERROR_CODE.SUCCESS;
        }

        #endregion

        #region 交点

        /// <summary>
        /// 点から直線へ下ろした垂線の足を求めます（Z は無し）。
        /// </summary>
        /// <param name="line">直線</param>
        /// <param name="coord">点</param>
        /// <param name="intersect">垂線の足</param>
        public static Status GetIntersectPT(Line2D line, Coordinate coord, ref Coordinate intersect)
        {
            if (line == null || line.GetStatus() == Line2D.Status.Error)
            {
                return Status.ErrorParameter;
            }
            if (!coord.IsExist2D())
            {
                return Status.ErrorInvalidCoord;
            }
            // Ax + By = C（x = E, y = N）への垂線の足
            double norm = line.A * line.A + line.B * line.B;
            // Example: the line E = 5 (A = 1, B = 0, C = 5) and the point N = 2, E = 8 give d = 3,
            // so the foot is N = 2, E = 5. intersect is replaced only on success.
            double d = (line.A * coord.E + line.B * coord.N - line.C) / norm;
            intersect = new Coordinate(coord.N - line.B * d, coord.E - line.A * d);
            return Status.General;
        }

        /// <summary>
        /// 2直線の交点を求めます（Z は無し）。
        /// </summary>
        /// <param name="line1">直線1</param>
        /// <param name="line2">直線2</param>
        /// <param name="intersect">交点</param>
        public static RayAnalyse.IntersectResult3 GetIntersect2L(Line2D line1, Line2D line2, ref Coordinate intersect)
        {
            if (line1 == null || line2 == null ||
                line1.GetStatus() == Line2D.Status.Error || line2.GetStatus() == Line2D.Status.Error)
            {
                return RayAnalyse.IntersectResult3.Error;
            }
            double det = line1.A * line2.B - line2.A * line1.B;
            double scale = (Math.Abs(line1.A) + Math.Abs(line1.B)) * (Math.Abs(line2.A) + Math.Abs(line2.B));
            // The determinant tolerance is scaled by the coefficient sizes. This way the parallel
            // test does not change when a line's A, B and C are all multiplied by the same factor.
            if (Math.Abs(det) <= scale * 1.0E-12)
            {
                return RayAnalyse.IntersectResult3.Parallel;
            }
            // Cramer's rule. Example: E = 1 (1, 0, 1) and N = 2 (0, 1, 2) give det = 1, e = 1 and
            // n = 2. On Parallel or Error, intersect keeps its old value.
            double e = (line1.C * line2.B - line2.C * line1.B) / det;
            double n = (line1.A * line2.C - line2.A * line1.C) / det;
            intersect = new Coordinate((Distance)n, (Distance)e);
            return RayAnalyse.IntersectResult3.Cross;
        }

        /// <summary>
        /// 直線 P1-P2 と直線 P3-P4 の交点を求めます。
        /// </summary>
        public static Status GetIntersect4p(Coordinate coordP1, Coordinate coordP2, Coordinate coordP3, Coordinate coordP4,
                                            ref Coordinate intersect)
        {
            if (!coordP1.IsExist2D() || !coordP2.IsExist2D() || !coordP3.IsExist2D() || !coordP4.IsExist2D())
            {
                return Status.ErrorInvalidCoord;
            }
            // Both Parallel and Error from the line intersection become ErrorBadGeometry.
            if (GetIntersect2L(new Line2D(coordP1, coordP2), new Line2D(coordP3, coordP4), ref intersect) !=
                RayAnalyse.IntersectResult3.Cross)
            {
                return Status.ErrorBadGeometry;
            }
            return Status.Success;
        }

        /// <summary>
        /// 直線と円の交点を求めます。2点のときは直線の向き（作成時の始点→終点）の順です。
        /// </summary>
        /// <param name="line">直線</param>
        /// <param name="circle">円</param>
        /// <param name="intersect">交点（2要素）</param>
        public static Status GetIntersectLC(Line2D line, Circle2D circle, ref Coordinate[] intersect)
        {
            if (line == null || circle == null || line.GetStatus() == Line2D.Status.Error || circle.radious <= 0.0)
            {
                return Status.ErrorParameter;
            }
            // Normalizing the coefficients makes d below a true signed distance in coordinate
            // units, which the radius comparisons rely on.
            double norm = Math.Sqrt(line.A * line.A + line.B * line.B);
            double a = line.A / norm;
            double b = line.B / norm;
            double c = line.C / norm;
            double centerN = circle.cdCenter.N;
            double centerE = circle.cdCenter.E;
            double r = circle.radious;

            // 中心から直線までの符号付き距離と垂線の足
            double d = a * centerE + b * centerN - c;
            double footE = centerE - a * d;
            double footN = centerN - b * d;
            if (Math.Abs(d) > r + TouchRange)
            {
                return Status.ErrorBadGeometry;
            }
            // A caller's array of length 2 or more is reused. On Cross1Point only element 0 is
            // written, and element 1 keeps whatever it held.
            if (intersect == null || intersect.Length < 2)
            {
                intersect = new Coordinate[2];
            }
            // Distances within TouchRange on either side of r count as tangent. The square root
            // further down therefore only sees r² − d² > 0.
            if (Math.Abs(Math.Abs(d) - r) <= TouchRange)
            {
                intersect[0] = new Coordinate((Distance)footN, (Distance)footE);
                return Status.Cross1Point;
            }
            // 直線の向き (E, N) = (B, -A)
            double h = Math.Sqrt(r * r - d * d);
            // Element 0 lies behind the foot along (E, N) = (B, −A), and element 1 lies ahead of
            // it. Example: centre (0, 0), r = 5 and the line N = 3 (0, 1, 3) give d = −3, foot N =
            // 3, E = 0 and h = 4, so the points are (N3, E−4) then (N3, E4).
            intersect[0] = new Coordinate((Distance)(footN + a * h), (Distance)(footE - b * h));
            intersect[1] = new Coordinate((Distance)(footN - a * h), (Distance)(footE + b * h));
            return Status.Cross2Point;
        }

        /// <summary>
        /// 2円の交点を求めます。2点のときは中心1→中心2 の右側の点が先です。
        /// </summary>
        /// <param name="circle1">円1</param>
        /// <param name="circle2">円2</param>
        /// <param name="intersect">交点（2要素）</param>
        public static Status GetIntersectCC(Circle2D circle1, Circle2D circle2, ref Coordinate[] intersect)
        {
            if (circle1 == null || circle2 == null || circle1.radious <= 0.0 || circle2.radious <= 0.0)
            {
                return Status.ErrorParameter;
            }
            double r1 = circle1.radious;
            double r2 = circle2.radious;
            double dN = circle2.cdCenter.N - circle1.cdCenter.N;
            double dE = circle2.cdCenter.E - circle1.cdCenter.E;
            double d = Math.Sqrt(dN * dN + dE * dE);
            // Rejects three cases: coincident centres, circles too far apart, and one circle lying
            // inside the other without touching. Each test allows TouchRange.
            if (d < SamePointRange || d > r1 + r2 + TouchRange || d < Math.Abs(r1 - r2) - TouchRange)
            {
                return Status.ErrorBadGeometry;
            }
            if (intersect == null || intersect.Length < 2)
            {
                intersect = new Coordinate[2];
            }
            double uN = dN / d;
            double uE = dE / d;
            // a is the distance from centre 1 to the midpoint of the common chord, measured along
            // the line between the centres. The chord's half-length is sqrt(r1² − a²).
            double a = (r1 * r1 - r2 * r2 + d * d) / (2.0 * d);
            double baseN = circle1.cdCenter.N + a * uN;
            double baseE = circle1.cdCenter.E + a * uE;
            double h2 = r1 * r1 - a * a;
            // Within the tolerance, h2 may be slightly negative, so the tangent branch also keeps
            // the square root from receiving a negative value.
            if (h2 <= TouchRange * TouchRange)
            {
                intersect[0] = new Coordinate((Distance)baseN, (Distance)baseE);
                return Status.Cross1Point;
            }
            double h = Math.Sqrt(h2);
            // 右方向 (N, E) = (-uE, uN)
            intersect[0] = new Coordinate((Distance)(baseN - h * uE), (Distance)(baseE + h * uN));
            intersect[1] = new Coordinate((Distance)(baseN + h * uE), (Distance)(baseE - h * uN));
            return Status.Cross2Point;
        }

        #endregion

        #region 多角形

        /// <summary>
        /// 多角形の平面面積を求めます。3点未満、または座標の無い点がある場合は DataEmpty です。
        /// </summary>
        public static Distance GetPolygonArea(Coordinate[] coords)
        {
            if (!IsPolygon(coords))
            {
                return Distance.DataEmpty;
            }
            double sum = 0.0;
            for (int i = 0; i < coords.Length; i++)
            {
                Coordinate p = coords[i];
                Coordinate q = coords[(i + 1) % coords.Length];
                // Shoelace sum. The absolute value makes the result independent of winding
                // direction. Example: a unit square gives 1.
                sum += (double)p.E * q.N - (double)q.E * p.N;
            }
            return (Distance)(Math.Abs(sum) / 2.0);
        }

        /// <summary>
        /// 多角形の外周（終点から始点へ閉じる）の平面長を求めます。
        /// </summary>
        public static Distance GetPolygonLengh2D(Coordinate[] coords)
        {
            if (!IsPolygon(coords))
            {
                return Distance.DataEmpty;
            }
            double sum = 0.0;
            for (int i = 0; i < coords.Length; i++)
            {
                // The modulo adds the closing edge from the last point back to the first.
                sum += coords[i].CalcHorizontalDistance(coords[(i + 1) % coords.Length]);
            }
            return (Distance)sum;
        }

        private static bool IsPolygon(Coordinate[] coords)
        {
            if (coords == null || coords.Length < 3)
            {
                return false;
            }
            foreach (Coordinate coord in coords)
            {
                if (!coord.IsExist2D())
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region 分割

        /// <summary>
        /// P1-P2 を divNum 等分した点を求めます。
        /// 結果は P1 の手前の延長点 divNum 点、P1～P2 の divNum + 1 点、P2 の先の延長点 divNum 点の順です。
        /// </summary>
        public static CalcResult CalcDivision(Coordinate coordP1, Coordinate coordP2, int divNum, out DivisionResult result)
        {
            result = new DivisionResult();
            if (divNum < 1 || !coordP1.IsExist2D() || !coordP2.IsExist2D())
            {
                return CalcResult.NG;
            }
            double chord = coordP1.CalcHorizontalDistance(coordP2);
            if (chord < SamePointRange)
            {
                return CalcResult.NG;
            }
            double pitch = chord / divNum;
            result.DivisionPtArray = new Coordinate[divNum * 3 + 1];
            for (int i = 0; i < result.DivisionPtArray.Length; i++)
            {
                // Index i sits at distance (i − divNum)·pitch from P1. Example: chord 10 and
                // divNum 2 give 7 points at −10, −5, 0, 5, 10, 15 and 20. Z follows the P1–P2
                // grade, extended beyond the ends.
                result.DivisionPtArray[i] = GetLinePoint(coordP1, coordP2, chord, (i - divNum) * pitch);
            }
            return CalcResult.OK;
        }

        /// <summary>
        /// P1-P2 をピッチ pitch で区切った点を求めます。
        /// 分割数 n = (P1-P2 の距離 / pitch) の切り捨てとして、P1 の手前の延長点 n 点、P1 と P1 からピッチごとの n - 1 点、
        /// P2（割り切れないときの端数は最後の区間に入ります）、P2 の先の延長点 n 点の順です（等分数と同じ並び）。
        /// </summary>
        public static CalcResult CalcDivision(Coordinate coordP1, Coordinate coordP2, Distance pitch, out DivisionResult result)
        {
            result = new DivisionResult();
            if (!pitch.HasValue || pitch <= 0.0 || !coordP1.IsExist2D() || !coordP2.IsExist2D())
            {
                return CalcResult.NG;
            }
            double chord = coordP1.CalcHorizontalDistance(coordP2);
            if (chord < SamePointRange)
            {
                return CalcResult.NG;
            }
            int divNum = (int)(chord / pitch);
            int inner = Math.Max(divNum - 1, 0);
            // Example: chord 10 and pitch 3 give divNum 3 and inner 2, so 10 points at −9, −6, −3,
            // 0, 3, 6, then P2 at 10, then 13, 16, 19. With a pitch longer than the chord, divNum
            // is 0 and only P1 and P2 are returned.
            result.DivisionPtArray = new Coordinate[divNum * 2 + inner + 2];
            int index = 0;
            for (int i = -divNum; i <= inner; i++)
            {
                result.DivisionPtArray[index++] = GetLinePoint(coordP1, coordP2, chord, i * (double)pitch);
            }
            result.DivisionPtArray[index++] = GetLinePoint(coordP1, coordP2, chord, chord);
            for (int i = 1; i <= divNum; i++)
            {
                result.DivisionPtArray[index++] = GetLinePoint(coordP1, coordP2, chord, chord + i * (double)pitch);
            }
            return CalcResult.OK;
        }

        /// <summary>
        /// 円周を divNum 等分した点を、中心の北から右回りに求めます。
        /// </summary>
        public static Status CalcCurveDivision(Coordinate center, Distance radius, int divNum, out DivisionResult result)
        {
            result = new DivisionResult();
            if (!center.IsExist2D())
            {
                return Status.ErrorInvalidCoord;
            }
            if (!radius.HasValue || radius <= 0.0 || divNum < 2)
            {
                return Status.ErrorParameter;
            }
            return CalcCurveDivisionMain(center, radius, divNum, Math.PI * 2.0 / divNum, out result);
        }

        /// <summary>
        /// 円周を中心の北から右回りに弧長 pitch ごとに区切った点を求めます。2点以上取れない場合はエラーです。
        /// </summary>
        public static Status CalcCurveDivision(Coordinate center, Distance radius, Distance pitch, out DivisionResult result)
        {
            result = new DivisionResult();
            if (!center.IsExist2D())
            {
                return Status.ErrorInvalidCoord;
            }
            if (!radius.HasValue || radius <= 0.0 || !pitch.HasValue || pitch <= 0.0)
            {
                return Status.ErrorParameter;
            }
            // The small addend lets an exact fit whose division comes out just below an integer,
            // such as 3.9999999, still count as 4 points.
            int divNum = (int)(Math.PI * 2.0 * radius / pitch + SamePointRange);
            if (divNum < 2)
            {
                return Status.ErrorParameter;
            }
            // The angular step is the arc pitch divided by the radius. Example: r = 10 and pitch
            // 20 give 3 points at bearings 0, 2 and 4 rad. The leftover arc after the last point
            // is not marked.
            return CalcCurveDivisionMain(center, radius, divNum, pitch / radius, out result);
        }

        private static Status CalcCurveDivisionMain(Coordinate center, double radius, int divNum, double step,
                                                    out DivisionResult result)
        {
            result = new DivisionResult();
            result.DivisionPtArray = new Coordinate[divNum];
            for (int i = 0; i < divNum; i++)
            {
                // Point i lies at bearing i·step from the centre, starting due north and going
                // clockwise.
                Coordinate pt = Move(center, i * step, radius, 0.0);
                pt.Z = center.Z;
                result.DivisionPtArray[i] = pt;
            }
            return Status.NormalEnd;
        }

        #endregion

        #region 直線オフセット

        /// <summary>
        /// 観測点 PT の直線 始点→終点 に対する延長・幅（右が正）・高さを求めます。
        /// </summary>
        /// <param name="coordStart">始点</param>
        /// <param name="coordEnd">終点</param>
        /// <param name="coordPT">観測点</param>
        /// <param name="result">結果（CoordCalc は観測点）</param>
        public static Status CalcLineOffset(Coordinate coordStart, Coordinate coordEnd, Coordinate coordPT,
                                            out LineOffsetResult result)
        {
            result = new LineOffsetResult();
            if (!coordStart.IsExist2D() || !coordEnd.IsExist2D() || !coordPT.IsExist2D())
            {
                return Status.ErrorInvalidCoord;
            }
            double chord = coordStart.CalcHorizontalDistance(coordEnd);
            if (chord < SamePointRange)
            {
                return Status.ErrorBadGeometry;
            }
            double bearing = coordStart.CalcDirectionAngle(coordEnd);
            double length, width;
            // Projects the point onto the line. Example: start (0, 0), end N = 10 and point (N4,
            // E2) give length 4 and width +2, since east is to the right of north.
            GetLocal(coordStart, bearing, coordPT, out length, out width);
            result.OffsetLength = (Distance)length;
            result.OffsetWidth = (Distance)width;
            // The height is measured from the line's grade at the projected length, not from the
            // start Z.
            result.OffsetHeight = coordPT.Z - GetGradeHeight(coordStart.Z, coordEnd.Z, length, chord);
            result.CoordCalc = coordPT;
            return Status.OK;
        }

        #endregion

        #region 曲線オフセット

        /// <summary>
        /// 始点・終点・半径（右回りが正）で決まる曲線上の延長 offsetLength、幅 offsetWidth の点を求めます。
        /// </summary>
        public static Status GetCoordFromCurveOffset(Coordinate coordP1, Coordinate coordP2, double radius,
                                                     Distance offsetLength, Distance offsetWidth, Distance offsetHeight,
                                                     out CurveOffsetResult result)
        {
            CurveGeometry geometry;
            // Each GetCoordFromCurveOffset overload differs only in how the curve is defined.
            // Construction errors pass through CalcCurvePoint unchanged.
            Status ret = CurveGeometry.FromChordRadius(coordP1, coordP2, radius, out geometry);
            return CalcCurvePoint(ret, geometry, offsetLength, offsetWidth, offsetHeight, out result);
        }

        /// <summary>
        /// 始点・終点と始点・終点の接線方向角で決まる曲線（中心角は方向角の差）上の点を求めます。
        /// </summary>
        public static Status GetCoordFromCurveOffset(Coordinate coordP1, Coordinate coordP2, Angle ha1, Angle ha2,
                                                     Distance offsetLength, Distance offsetWidth, Distance offsetHeight,
                                                     out CurveOffsetResult result)
        {
            CurveGeometry geometry;
            Status ret = CurveGeometry.FromChordAngles(coordP1, coordP2, ha1, ha2, out geometry);
            return CalcCurvePoint(ret, geometry, offsetLength, offsetWidth, offsetHeight, out result);
        }

        /// <summary>
        /// 始点・始点と終点の接線方向角・半径で決まる曲線上の点を求めます（回る向きは方向角の差の符号）。
        /// </summary>
        public static Status GetCoordFromCurveOffset(Coordinate coordP1, Angle ha1, Angle ha2, double radius,
                                                     Distance offsetLength, Distance offsetWidth, Distance offsetHeight,
                                                     out CurveOffsetResult result)
        {
            CurveGeometry geometry;
            Status ret = CurveGeometry.FromRadiusAngles(coordP1, ha1, ha2, radius, out geometry);
            return CalcCurvePoint(ret, geometry, offsetLength, offsetWidth, offsetHeight, out result);
        }

        /// <summary>
        /// 始点・始点の接線方向角・半径（右回りが正）・曲線長で決まる曲線上の点を求めます。
        /// </summary>
        public static Status GetCoordFromCurveOffset(Coordinate coordP1, Angle ha1, double radius, double arcLength,
                                                     Distance offsetLength, Distance offsetWidth, Distance offsetHeight,
                                                     out CurveOffsetResult result)
        {
            CurveGeometry geometry;
            Status ret = CurveGeometry.FromRadiusLength(coordP1, ha1, radius, arcLength, out geometry);
            return CalcCurvePoint(ret, geometry, offsetLength, offsetWidth, offsetHeight, out result);
        }

        /// <summary>
        /// 観測点 PT の曲線（始点・終点・半径）に対する延長・幅・高さを求めます。
        /// </summary>
        public static Status CalcCurveOffset(Coordinate coordP1, Coordinate coordP2, double radius, Coordinate coordPT,
                                             out CurveOffsetResult result)
        {
            CurveGeometry geometry;
            Status ret = CurveGeometry.FromChordRadius(coordP1, coordP2, radius, out geometry);
            return CalcCurveOffsetMain(ret, geometry, coordPT, out result);
        }

        /// <summary>
        /// 観測点 PT の曲線（始点・終点・接線方向角）に対する延長・幅・高さを求めます。
        /// </summary>
        public static Status CalcCurveOffset(Coordinate coordP1, Coordinate coordP2, Angle ha1, Angle ha2,
                                             Coordinate coordPT, out CurveOffsetResult result)
        {
            CurveGeometry geometry;
            Status ret = CurveGeometry.FromChordAngles(coordP1, coordP2, ha1, ha2, out geometry);
            return CalcCurveOffsetMain(ret, geometry, coordPT, out result);
        }

        /// <summary>
        /// 観測点 PT の曲線（始点・接線方向角・半径）に対する延長・幅・高さを求めます。
        /// </summary>
        public static Status CalcCurveOffset(Coordinate coordP1, Angle ha1, Angle ha2, double radius,
                                             Coordinate coordPT, out CurveOffsetResult result)
        {
            CurveGeometry geometry;
            Status ret = CurveGeometry.FromRadiusAngles(coordP1, ha1, ha2, radius, out geometry);
            return CalcCurveOffsetMain(ret, geometry, coordPT, out result);
        }

        /// <summary>
        /// 観測点 PT の曲線（始点・接線方向角・半径・曲線長）に対する延長・幅・高さを求めます。
        /// </summary>
        public static Status CalcCurveOffset(Coordinate coordP1, Angle ha1, double radius, double arcLength,
                                             Coordinate coordPT, out CurveOffsetResult result)
        {
            CurveGeometry geometry;
            Status ret = CurveGeometry.FromRadiusLength(coordP1, ha1, radius, arcLength, out geometry);
            return CalcCurveOffsetMain(ret, geometry, coordPT, out result);
        }

        /// <summary>
        /// 曲線上の延長位置から幅・高さをオフセットした点を求めます。
        /// 延長が曲線の外（始点の手前・終点の先）のときは接線上で求め、ErrorHearPin を返します。
        /// </summary>
        private static Status CalcCurvePoint(Status ret, CurveGeometry geometry, Distance offsetLength,
                                             Distance offsetWidth, Distance offsetHeight, out CurveOffsetResult result)
        {
            // On any failure before the geometry is used, result is null. This differs from
            // CalcCurveOffsetMain, which returns an empty object.
            result = null;
            if (ret != Status.General)
            {
                return ret;
            }
            if (!offsetLength.HasValue || !offsetWidth.HasValue)
            {
                return Status.ErrorParameter;
            }
            result = geometry.CreateResult();
            double tangent;
            // Lengths before the start or past the end are placed on the extended tangents, so a
            // result exists even for ErrorHearPin.
            Coordinate pt = geometry.GetPathPoint(offsetLength, out tangent);
            Coordinate calc = Move(pt, tangent, 0.0, offsetWidth);
            calc.Z = pt.Z + offsetHeight;
            result.CoordPt = pt;
            result.CoordCalc = calc;
            result.OffsetLength = offsetLength;
            result.OffsetWidth = offsetWidth;
            result.OffsetHeight = offsetHeight;

            // The end tolerance of 0.001 accepts lengths slightly beyond the arc as on the curve.
            // No tolerance is applied at the start.
            bool onCurve = offsetLength >= 0.0 && offsetLength <= geometry.ArcLength + CurveEndRange;
            // 曲線の内側へ半径以上ずらすと中心を越える
            bool overCenter = offsetWidth * Math.Sign(geometry.Radius) >= Math.Abs(geometry.Radius);
            // Example: with R = +50 (centre on the right), a width of 50 or more to the right
            // reaches the centre and gives ErrorHearPin. A width of −60 outward is accepted. The
            // result is filled in either case.
            return (onCurve && !overCenter) ? Status.General : Status.ErrorHearPin;
        }

        /// <summary>
        /// 観測点の曲線（始点の手前・終点の先は接線）に対する延長・幅・高さを求めます。
        /// </summary>
        private static Status CalcCurveOffsetMain(Status ret, CurveGeometry geometry, Coordinate coordPT,
                                                  out CurveOffsetResult result)
        {
            result = new CurveOffsetResult();
            if (ret != Status.General)
            {
                return ret;
            }
            if (!coordPT.IsExist2D())
            {
                return Status.ErrorInvalidCoord;
            }
            double length, width;
            // The only failure is a point at the centre, where no direction to the point exists.
            if (!geometry.GetLocal(coordPT, out length, out width))
            {
                return Status.ErrorBadGeometry;
            }
            result = geometry.CreateResult();
            double tangent;
            Coordinate pt = geometry.GetPathPoint(length, out tangent);
            result.CoordPt = pt;
            result.CoordCalc = coordPT;
            result.OffsetLength = (Distance)length;
            result.OffsetWidth = (Distance)width;
            // The height is relative to the grade-interpolated Z of the matching curve point.
            result.OffsetHeight = coordPT.Z - pt.Z;
            return Status.OK;
        }

        /// <summary>
        /// 単曲線（始点 P1 から接線方向角 Bearing1 で出て、半径 Radius（右回りが正）で曲線長 ArcLength 進む）
        /// </summary>
        private struct CurveGeometry
        {
            public Coordinate P1;
            public Coordinate P2;
            public Coordinate Center;
            public double Bearing1;
            /// <summary>
            /// The sign gives the turn: positive means the centre is on the right and the curve
            /// turns clockwise.
            /// </summary>
            public double Radius;
            public double ArcLength;

            /// <summary>
            /// 中心から始点への方向角
            /// </summary>
            private double CenterBearing1
            {
                // The bearing from the centre back to P1 is a quarter turn from the tangent, away
                // from the centre side. Example: Bearing1 0 and R > 0 give −π/2, so P1 lies due
                // west of the centre.
                get { return Bearing1 - Math.Sign(Radius) * Math.PI / 2.0; }
            }

            /// <summary>
            /// 終点の接線方向角
            /// </summary>
            public double Bearing2
            {
                // The signed radius turns the tangent in the right direction. Example: R = 100 and
                // an arc of 50 add +0.5 rad, while R = −100 subtracts 0.5 rad.
                get { return Bearing1 + ArcLength / Radius; }
            }

            public static Status FromChordRadius(Coordinate p1, Coordinate p2, double radius, out CurveGeometry geometry)
            {
                geometry = new CurveGeometry();
                Status ret = CheckChord(p1, p2);
                if (ret != Status.General)
                {
                    return ret;
                }
                double chord = p1.CalcHorizontalDistance(p2);
                // A radius smaller than half the chord cannot span it. Within TouchRange, the Min
                // below keeps Asin's argument at 1 or less.
                if (double.IsNaN(radius) || Math.Abs(radius) * 2.0 < chord - TouchRange)
                {
                    return Status.ErrorBadGeometry;
                }
                // 弦に対する中心角（劣弧）
                double angle = 2.0 * Math.Asin(Math.Min(1.0, chord / (2.0 * Math.Abs(radius))));
                // This takes the minor arc, with the start tangent half the central angle off the
                // chord. Example: chord 100 and R = 100 give an angle of 2·asin(0.5) = π/3 and an
                // arc of ≈ 104.72. For a right curve the tangent is the chord bearing minus π/6.
                double bearing1 = (double)p1.CalcDirectionAngle(p2) - Math.Sign(radius) * angle / 2.0;
                geometry = Create(p1, bearing1, radius, Math.Abs(radius) * angle, p2);
                return Status.General;
            }

            public static Status FromChordAngles(Coordinate p1, Coordinate p2, Angle ha1, Angle ha2, out CurveGeometry geometry)
            {
                geometry = new CurveGeometry();
                Status ret = CheckChord(p1, p2);
                if (ret != Status.General)
                {
                    return ret;
                }
                if (!ha1.HasValue || !ha2.HasValue)
                {
                    return Status.ErrorParameter;
                }
                // TurnHAngle folds the tangent change into −π…π, so central angles of π or more
                // cannot be described this way.
                double angle = TurnHAngle(ha2 - ha1);
                if (Math.Abs(angle) < TouchRange)
                {
                    return Status.ErrorBadGeometry;
                }
                double chord = p1.CalcHorizontalDistance(p2);
                // Example: chord 100 and a tangent change of π/3 give radius 100/(2·0.5) = 100 and
                // an arc of 100π/3. A left turn gives a negative radius.
                double radius = Math.Sign(angle) * chord / (2.0 * Math.Sin(Math.Abs(angle) / 2.0));
                // The start tangent is rebuilt from the chord and the half angle. ha1 itself only
                // enters through the difference.
                double bearing1 = (double)p1.CalcDirectionAngle(p2) - angle / 2.0;
                geometry = Create(p1, bearing1, radius, Math.Abs(radius * angle), p2);
                return Status.General;
            }

            public static Status FromRadiusAngles(Coordinate p1, Angle ha1, Angle ha2, double radius, out CurveGeometry geometry)
            {
                geometry = new CurveGeometry();
                if (!p1.IsExist2D())
                {
                    return Status.ErrorInvalidCoord;
                }
                if (!ha1.HasValue || !ha2.HasValue || double.IsNaN(radius) || Math.Abs(radius) < TouchRange)
                {
                    return Status.ErrorParameter;
                }
                double angle = TurnHAngle(ha2 - ha1);
                if (Math.Abs(angle) < TouchRange)
                {
                    return Status.ErrorBadGeometry;
                }
                // Here the turn direction comes from the sign of the bearing change, and the sign
                // of the given radius is ignored.
                double signedRadius = Math.Sign(angle) * Math.Abs(radius);
                geometry = Create(p1, ha1, signedRadius, Math.Abs(radius * angle), null);
                return Status.General;
            }

            public static Status FromRadiusLength(Coordinate p1, Angle ha1, double radius, double arcLength, out CurveGeometry geometry)
            {
                geometry = new CurveGeometry();
                if (!p1.IsExist2D())
                {
                    return Status.ErrorInvalidCoord;
                }
                if (!ha1.HasValue || double.IsNaN(radius) || Math.Abs(radius) < TouchRange ||
                    double.IsNaN(arcLength) || arcLength <= 0.0)
                {
                    return Status.ErrorParameter;
                }
                // For this definition, the radius sign sets the turn direction directly.
                geometry = Create(p1, ha1, radius, arcLength, null);
                return Status.General;
            }

            private static Status CheckChord(Coordinate p1, Coordinate p2)
            {
                if (!p1.IsExist2D() || !p2.IsExist2D())
                {
                    return Status.ErrorInvalidCoord;
                }
                if (p1.CalcHorizontalDistance(p2) < SamePointRange)
                {
                    return Status.ErrorBadGeometry;
                }
                return Status.General;
            }

            /// <summary>
            /// 終点が与えられないときは計算した終点を始点と同じ高さで使います。
            /// </summary>
            private static CurveGeometry Create(Coordinate p1, double bearing1, double radius, double arcLength, Coordinate? p2)
            {
                CurveGeometry geometry = new CurveGeometry();
                geometry.P1 = p1;
                geometry.Bearing1 = Angle.Normalization((Angle)bearing1);
                geometry.Radius = radius;
                geometry.ArcLength = arcLength;
                // The centre lies a quarter turn from the start tangent, on the right for a
                // positive radius, at distance |R|.
                geometry.Center = Move(p1, geometry.Bearing1 + Math.Sign(radius) * Math.PI / 2.0, Math.Abs(radius), 0.0);
                if (p2.HasValue)
                {
                    geometry.P2 = p2.Value;
                }
                else
                {
                    geometry.P2 = geometry.GetArcPoint(arcLength);
                    // A computed end point takes P1's Z, so the grade along such a curve is flat.
                    geometry.P2 = new Coordinate(geometry.P2.N, geometry.P2.E, p1.Z);
                }
                return geometry;
            }

            private Coordinate GetArcPoint(double length)
            {
                // Example: R = +100, Bearing1 0 and P1 (0, 0) put the centre at (N0, E100). Length
                // 0 gives P1 itself, and positive lengths sweep clockwise around the centre.
                return Move(Center, CenterBearing1 + length / Radius, Math.Abs(Radius), 0.0);
            }

            /// <summary>
            /// 延長位置の点（始点の手前・終点の先は接線上）と接線方向角。Z は始点～終点の勾配上の高さ。
            /// </summary>
            public Coordinate GetPathPoint(double length, out double tangent)
            {
                Coordinate pt;
                if (length < 0.0)
                {
                    // A negative length moves backwards along the start tangent from P1.
                    tangent = Bearing1;
                    pt = Move(P1, tangent, length, 0.0);
                }
                else if (length > ArcLength)
                {
                    tangent = Bearing2;
                    // Beyond the arc, points run along the end tangent from P2.
                    pt = Move(P2, tangent, length - ArcLength, 0.0);
                }
                else
                {
                    tangent = Bearing1 + length / Radius;
                    pt = GetArcPoint(length);
                }
                // Z follows the straight P1→P2 grade over the arc length, extrapolated outside it.
                pt.Z = GetGradeHeight(P1.Z, P2.Z, length, ArcLength);
                return pt;
            }

            /// <summary>
            /// 点の延長位置と幅（右が正）。曲線の範囲に無い点は近い側の接線で求めます。
            /// </summary>
            public bool GetLocal(Coordinate coord, out double length, out double width)
            {
                length = width = 0.0;
                double distance = Center.CalcHorizontalDistance(coord);
                if (distance < SamePointRange)
                {
                    return false;
                }
                // turn is the normalized angle swept from P1 in the direction of travel, flipped
                // for left curves by the sign factor.
                double turn = Angle.Normalization((Center.CalcDirectionAngle(coord) - CenterBearing1) * Math.Sign(Radius));
                if (turn * Math.Abs(Radius) <= ArcLength)
                {
                    length = turn * Math.Abs(Radius);
                    // Example: R = +100 and a point 90 from the centre give width +10, to the
                    // right and toward the centre. A distance of 110 gives −10.
                    width = Math.Sign(Radius) * (Math.Abs(Radius) - distance);
                    return true;
                }

                double beforeLength, beforeWidth, afterLength, afterWidth;
                BasicCalc2D.GetLocal(P1, Bearing1, coord, out beforeLength, out beforeWidth);
                BasicCalc2D.GetLocal(P2, Bearing2, coord, out afterLength, out afterWidth);
                bool before = beforeLength < 0.0;
                bool after = afterLength > 0.0;
                // Off the arc, the point is tested against both tangents. When it lies before the
                // start and past the end at once, the tangent with the smaller |width| wins.
                if (before && (!after || Math.Abs(beforeWidth) <= Math.Abs(afterWidth)))
                {
                    length = beforeLength;
                    width = beforeWidth;
                }
                else if (after)
                {
                    length = ArcLength + afterLength;
                    width = afterWidth;
                }
                else if (P1.CalcHorizontalDistance(coord) <= P2.CalcHorizontalDistance(coord))
                {
                    // The point is neither before the start nor past the end, for example behind
                    // the centre. It is snapped to the nearer end point, with length 0 or
                    // ArcLength.
                    length = 0.0;
                    width = beforeWidth;
                }
                else
                {
                    length = ArcLength;
                    width = afterWidth;
                }
                return true;
            }

            public CurveOffsetResult CreateResult()
            {
                CurveOffsetResult result = new CurveOffsetResult();
                // The centre is copied without its Z.
                result.CoordP0 = new Coordinate(Center.N, Center.E);
                result.CoordP1 = P1;
                result.CoordP2 = P2;
                result.Radius = (Distance)Radius;
                result.ArcLength = (Distance)ArcLength;
                result.HA1 = (Angle)Bearing1;
                // Bearing2 can run past 2π or below 0, so it is normalized for the result.
                // Bearing1 was already normalized in Create.
                result.HA2 = Angle.Normalization((Angle)Bearing2);
                return result;
            }
        }

        #endregion

        #region 内部計算

        /// <summary>
        /// 方向角 bearing に length、その右へ width 移動した点（Z は元の点のまま）
        /// </summary>
        private static Coordinate Move(Coordinate origin, double bearing, double length, double width)
        {
            // Example: bearing 0 (north), length 10 and width 2 give N + 10, E + 2. Bearing π/2
            // (east) with width 2 moves 2 south, to the right of east.
            double n = origin.N + length * Math.Cos(bearing) - width * Math.Sin(bearing);
            double e = origin.E + length * Math.Sin(bearing) + width * Math.Cos(bearing);
            return new Coordinate((Distance)n, (Distance)e, origin.Z);
        }

        /// <summary>
        /// 基準点・方向角に対する点の延長と幅（右が正）
        /// </summary>
        private static void GetLocal(Coordinate origin, double bearing, Coordinate coord, out double length, out double width)
        {
            double dN = coord.N - origin.N;
            double dE = coord.E - origin.E;
            // This inverts Move by rotating the offset into the bearing's frame. Length is along
            // the bearing and width is positive to its right.
            length = dN * Math.Cos(bearing) + dE * Math.Sin(bearing);
            width = -dN * Math.Sin(bearing) + dE * Math.Cos(bearing);
        }

        /// <summary>
        /// 始点 Z1 から終点 Z2 への勾配で延長 length の位置の高さ（Z2 が無ければ Z1、Z1 が無ければ DataEmpty）
        /// </summary>
        private static Distance GetGradeHeight(Distance z1, Distance z2, double length, double total)
        {
            if (!z1.HasValue)
            {
                return Distance.DataEmpty;
            }
            if (!z2.HasValue || total <= 0.0)
            {
                return z1;
            }
            // Linear in length and not limited to 0…total. Example: Z1 = 10, Z2 = 14, total 20 and
            // length 25 give 15.
            return z1 + (z2 - z1) * length / total;
        }

        /// <summary>
        /// 直線 P1-P2 上で P1 から延長 length の点（Z は勾配上の高さ）
        /// </summary>
        private static Coordinate GetLinePoint(Coordinate coordP1, Coordinate coordP2, double chord, double length)
        {
            Coordinate pt = Move(coordP1, coordP1.CalcDirectionAngle(coordP2), length, 0.0);
            pt.Z = GetGradeHeight(coordP1.Z, coordP2.Z, length, chord);
            return pt;
        }

        #endregion
    }
}
