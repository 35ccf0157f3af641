/*
 * Computes positions on a road alignment. CalcCoordinate turns a station and offset into a center
 * point, bearing and offset point, SearchPoint finds the station and offset of a given point, and
 * CalcElevation gives the profile height. The first two rebuild the plan on every call through
 * CreateElements, which sorts the stored elements by station and makes each an Element with start
 * point, start bearing, length and linearly varying curvature. Element integrates that curvature
 * to give points and bearings; nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.Calculation
{
    /// <summary>
    /// 道路線形の計算（追加距離から座標、座標から追加距離、縦断線形の計画高）
    /// 平面線形は要素（直線・円曲線・クロソイド）を累加距離の順に並べたものです。
    /// 各要素は始点の座標・接線方向角（無ければ終点の座標に合わせる）・長さ・始点と終点の曲率で表します。
    /// </summary>
    public static class RoadCalculator
    {
        #region 定数定義

        /// <summary>
        /// 累加距離の許容誤差
        /// </summary>
        private const double DistanceRange = 0.00005;

        /// <summary>
        /// 垂線の足を探すときの最大の刻み
        /// </summary>
        private const double SearchPitch = 1.0;

        #endregion

        #region 公開メソッド

        /// <summary>
        /// 追加距離の中心線上の点・接線方向角と、そこから右へ offset 離れた点を求めます。
        /// 縦断線形（PVI）があれば点の Z は計画高です。線形が無効・計算できないときは null です。
        /// </summary>
        /// <param name="cumulativeDist">追加距離</param>
        /// <param name="offset">中心線からの離れ（右が正）</param>
        /// <param name="listEM">要素点</param>
        /// <param name="listGM">線形要素</param>
        /// <param name="listPVI">縦断線形の変化点（null 可）</param>
        /// <param name="alignmentValid">線形が有効か</param>
        /// <param name="isExtension">線形の始点の手前・終点の先を接線の延長で求めるか</param>
        public static RoadPositionInfo CalcCoordinate(Distance cumulativeDist, Distance offset, List<DbElementPnt> listEM,
                                                      List<DbGmElement> listGM, List<DbPVIPnt> listPVI, bool alignmentValid,
                                                      bool isExtension = true)
        {
            if (!alignmentValid || !cumulativeDist.HasValue || !offset.HasValue)
            {
                return null;
            }
            // A null list means some element lacked a start point, a length or a way to fix its
            // bearing.
            List<Element> elements = CreateElements(listEM, listGM);
            if (elements == null || elements.Count == 0)
            {
                return null;
            }

            Element first = elements[0];
            Element last = elements[elements.Count - 1];
            // Without extension, stations more than DistanceRange outside the span from the first
            // start to the last end return null.
            if (!isExtension &&
                (cumulativeDist < first.StartDist - DistanceRange || cumulativeDist > last.StartDist + last.Length + DistanceRange))
            {
                return null;
            }
            // Picks the last element whose start is at or before the station, within
            // DistanceRange; a station before the first start keeps the first element. Example:
            // with starts at 0, 100 and 150, station 120 selects the element at 100, with s = 20.
            Element element = first;
            foreach (Element item in elements)
            {
                if (cumulativeDist >= item.StartDist - DistanceRange)
                {
                    element = item;
                }
            }
            // s is negative before the first element or beyond Length after the last. GetPoint
            // then extends along the end tangent, and GetTangent holds the end bearing.
            double s = cumulativeDist - element.StartDist;
            Coordinate center = element.GetPoint(s);
            double tangent = element.GetTangent(s);
            // Elevation follows the same isExtension choice against the profile's own ends, so a
            // plan position can come with a DataEmpty Z.
            Distance z = (listPVI != null && listPVI.Count > 0) ? CalcElevation(cumulativeDist, listPVI, isExtension) : Distance.DataEmpty;
            center.Z = z;
            Coordinate target = center.OffsetToLine((Angle)tangent, (Angle)(Math.PI / 2.0), offset);
            return new RoadPositionInfo(cumulativeDist, offset, center, target, Angle.Normalization((Angle)tangent));
        }

        /// <summary>
        /// 点から平面線形へ下ろした垂線の足のうち、累加距離が begin～end にあって最も近いものを求めます。
        /// 見つからないとき・線形が無効なときは null です。
        /// </summary>
        /// <param name="coord">点</param>
        /// <param name="begin">探す範囲の始めの累加距離</param>
        /// <param name="end">探す範囲の終わりの累加距離</param>
        /// <param name="listEM">要素点</param>
        /// <param name="listGM">線形要素</param>
        /// <param name="alignmentValid">線形が有効か</param>
        public static RoadPositionInfo SearchPoint(Coordinate coord, Distance begin, Distance end, List<DbElementPnt> listEM,
                                                   List<DbGmElement> listGM, bool alignmentValid)
        {
            if (!alignmentValid || !coord.IsExist2D() || !begin.HasValue || !end.HasValue)
            {
                return null;
            }
            // There is no empty check: an empty element list simply yields no feet and a null
            // result.
            List<Element> elements = CreateElements(listEM, listGM);
            if (elements == null)
            {
                return null;
            }
            RoadPositionInfo result = null;
            foreach (Element element in elements)
            {
                // FindFeet returns only lengths within 0 to Length, so this search never reaches
                // past the alignment ends; feet from all elements are pooled and then filtered by
                // station.
                foreach (double s in element.FindFeet(coord))
                {
                    double cumulativeDist = element.StartDist + s;
                    if (cumulativeDist < begin || cumulativeDist > end)
                    {
                        continue;
                    }
                    Coordinate center = element.GetPoint(s);
                    double tangent = element.GetTangent(s);
                    double dN = coord.N - center.N;
                    double dE = coord.E - center.E;
                    // Projects the vector from the center to the point onto the tangent's
                    // right-hand normal (-sin, cos), so points to the right give positive offsets.
                    double offset = -dN * Math.Sin(tangent) + dE * Math.Cos(tangent);
                    // Keeps the nearest foot; on a tie, the first found in element order stays.
                    if (result == null || Math.Abs(offset) < Math.Abs(result.Offset))
                    {
                        result = new RoadPositionInfo((Distance)cumulativeDist, (Distance)offset, center, coord,
                                                      Angle.Normalization((Angle)tangent));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 縦断線形の計画高を求めます。変化点の間は勾配、縦断曲線長（無ければ半径×勾配差）の範囲は放物線です。
        /// </summary>
        /// <param name="cumulativeDist">追加距離</param>
        /// <param name="listPVI">縦断線形の変化点</param>
        /// <param name="isExtension">始点の手前・終点の先を勾配の延長で求めるか（しないときは DataEmpty）</param>
        public static Distance CalcElevation(Distance cumulativeDist, List<DbPVIPnt> listPVI, bool isExtension)
        {
            if (!cumulativeDist.HasValue || listPVI == null || listPVI.Count == 0)
            {
                return Distance.DataEmpty;
            }
            // A copy is sorted so the caller's list keeps its order.
            List<DbPVIPnt> list = new List<DbPVIPnt>(listPVI);
            list.Sort(DbPVIPnt.CompareByCumulativeDist);
            double x = cumulativeDist;
            if (list.Count == 1)
            {
                // A single PVI gives a flat profile at its PH: everywhere with extension,
                // otherwise only within DistanceRange of its station.
                return (Math.Abs(x - list[0].CumulativeDist) <= DistanceRange || isExtension) ? list[0].PH : Distance.DataEmpty;
            }
            if (!isExtension &&
                (x < list[0].CumulativeDist - DistanceRange || x > list[list.Count - 1].CumulativeDist + DistanceRange))
            {
                return Distance.DataEmpty;
            }

            // 勾配線上の高さ
            int index = 0;
            // Finds the grade segment holding x; stations before the first PVI use segment 0 and
            // those after the last use the final segment. Example: PVIs at 0 (10), 100 (12) and
            // 200 (11) with x = 150 give index 1, grade -0.01 and height 11.5.
            while (index < list.Count - 2 && x > list[index + 1].CumulativeDist)
            {
                index++;
            }
            double height = list[index].PH + GetGrade(list, index) * (x - list[index].CumulativeDist);

            // 縦断曲線
            for (int i = 1; i < list.Count - 1; i++)
            {
                double g1 = GetGrade(list, i - 1);
                double g2 = GetGrade(list, i);
                // Length comes from VCL, else from radius times the grade change. Example: VCR
                // 3000 with g1 0.02 and g2 -0.01 gives 90, spanning 55 to 145 around a PVI at 100.
                double length = 0.0;
                if (list[i].VCL.HasValue && list[i].VCL > 0.0)
                {
                    length = list[i].VCL;
                }
                else if (list[i].VCR.HasValue && list[i].VCR > 0.0)
                {
                    length = list[i].VCR * Math.Abs(g2 - g1);
                }
                double start = list[i].CumulativeDist - length / 2.0;
                // Only interior PVIs carry curves, and the first curve that contains x wins.
                if (length > 0.0 && x >= start && x <= start + length)
                {
                    // The parabola meets the incoming grade line at start and reaches slope g2 at
                    // start + length. With the numbers above, x = 100 gives 12 - 0.03 / 180 × 45²
                    // = 11.6625.
                    height = list[i].PH + g1 * (x - list[i].CumulativeDist) + (g2 - g1) / (2.0 * length) * (x - start) * (x - start);
                    break;
                }
            }
            return (Distance)height;
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// 変化点 index から次の変化点への勾配
        /// </summary>
        private static double GetGrade(List<DbPVIPnt> list, int index)
        {
            double dx = list[index + 1].CumulativeDist - list[index].CumulativeDist;
            // Two PVIs at the same station would divide by zero, so their grade is taken as 0.
            return (Math.Abs(dx) < DistanceRange) ? 0.0 : (list[index + 1].PH - list[index].PH) / dx;
        }

        /// <summary>
        /// 線形要素を累加距離の順に作ります。要素点が無い要素があれば null です。
        /// </summary>
        private static List<Element> CreateElements(List<DbElementPnt> listEM, List<DbGmElement> listGM)
        {
            if (listEM == null || listGM == null)
            {
                return null;
            }
            List<DbGmElement> list = new List<DbGmElement>(listGM);
            // Sorting a copy by station fixes the element order that CalcCoordinate's element
            // choice relies on.
            list.Sort((a, b) => ((double)a.CumulativeDist).CompareTo(b.CumulativeDist));
            List<Element> elements = new List<Element>();
            // An element without a stored station starts where the previous one ended; the first
            // one defaults to 0.
            double nextStart = 0.0;
            foreach (DbGmElement gm in list)
            {
                // Find returns the first point with the ID, or null. The end point is optional,
                // but a missing start point, or one without 2D coordinates, fails the whole
                // alignment.
                DbElementPnt start = listEM.Find(pnt => pnt.ElementPntID == gm.StartPntID);
                DbElementPnt end = listEM.Find(pnt => pnt.ElementPntID == gm.EndPntID);
                if (start == null || !start.CoordValue.IsExist2D())
                {
                    return null;
                }
                Element element = Element.Create(gm, start.CoordValue, (end != null) ? end.CoordValue : new Coordinate(),
                                                 gm.CumulativeDist.HasValue ? (double)gm.CumulativeDist : nextStart);
                if (element == null)
                {
                    return null;
                }
                elements.Add(element);
                // nextStart uses this element's computed end, even when its own station came from
                // the database.
                nextStart = element.StartDist + element.Length;
            }
            return elements;
        }

        /// <summary>
        /// 線形要素：曲率は始点 K1 から終点 K2 へ長さに比例して変わります（右回りが正）。
        /// </summary>
        private class Element
        {
            /// <summary>
            /// StartDist is the station of the start, m_Tangent0 the bearing at the start in
            /// radians, and m_K1 and m_K2 the signed curvatures at the start and end.
            /// </summary>
            public double StartDist;
            public double Length;
            private Coordinate m_Start;
            private double m_Tangent0;
            private double m_K1;
            private double m_K2;

            public static Element Create(DbGmElement gm, Coordinate start, Coordinate end, double startDist)
            {
                Element element = new Element();
                element.StartDist = startDist;
                element.m_Start = start;
                // Counter-clockwise curves get negative curvature. Straight lines and any other
                // line type keep K1 = K2 = 0.
                double sign = (gm.Direction == DirectionType.CCW) ? -1.0 : 1.0;
                switch (gm.LineType)
                {
                    case LineElementType.CurveLine:
                        element.m_K1 = element.m_K2 = sign * GetCurvature(gm.R1);
                        break;
                    case LineElementType.ClothoidCurveLine:
                        element.m_K1 = sign * GetCurvature(gm.R1);
                        element.m_K2 = sign * GetCurvature(gm.R2);
                        break;
                }

                // Length comes from the stored value, else for a clothoid from A² × |K2 - K1|,
                // else from the end point. Example: A 60 from infinite radius to R 200 gives 3600
                // × 0.005 = 18.
                if (gm.Length.HasValue && gm.Length > 0.0)
                {
                    element.Length = gm.Length;
                }
                else if (gm.LineType == LineElementType.ClothoidCurveLine && gm.A.HasValue)
                {
                    element.Length = gm.A * gm.A * Math.Abs(element.m_K2 - element.m_K1);
                }
                else if (end.IsExist2D() && element.m_K1 == 0.0)
                {
                    element.Length = start.CalcHorizontalDistance(end);
                }
                else if (end.IsExist2D())
                {
                    // 円曲線の弦から曲線長
                    double chord = start.CalcHorizontalDistance(end);
                    double radius = Math.Abs(1.0 / element.m_K1);
                    // Arc length from chord c is 2R asin(c / 2R). Min keeps asin defined when the
                    // chord exceeds the diameter, and the result is never more than half the
                    // circle.
                    element.Length = 2.0 * radius * Math.Asin(Math.Min(1.0, chord / (2.0 * radius)));
                }
                // Written as !(Length > 0) so that a NaN length is also rejected.
                if (!(element.Length > 0.0))
                {
                    return null;
                }

                if (gm.TangentAngle.HasValue)
                {
                    element.m_Tangent0 = gm.TangentAngle;
                }
                else if (end.IsExist2D() && start.CalcHorizontalDistance(end) > DistanceRange)
                {
                    // 始点の接線方向角が無いときは、接線0で作った形の弦を実際の弦に合わせる
                    Coordinate local = element.GetPoint(element.Length);
                    // m_Tangent0 is still 0 here, so local is the element's end laid out from
                    // bearing 0. Rotating about the start by the difference between the real chord
                    // bearing and this chord bearing gives the start bearing.
                    element.m_Tangent0 = start.CalcDirectionAngle(end) - Math.Atan2(local.E - start.E, local.N - start.N);
                }
                else
                {
                    return null;
                }
                return element;
            }

            private static double GetCurvature(Distance radius)
            {
                // A missing or near-zero radius means zero curvature, so a clothoid with no R1
                // starts straight.
                return (radius.HasValue && Math.Abs(radius) > 1.0E-9) ? 1.0 / Math.Abs(radius) : 0.0;
            }

            /// <summary>
            /// 始点から s の接線方向角（範囲外は端の接線）
            /// </summary>
            public double GetTangent(double s)
            {
                double t = Math.Max(0.0, Math.Min(Length, s));
                // The bearing is the integral of the linearly varying curvature. Example: K1 = 0,
                // K2 = 1/100 and Length 50 give a turn of 0.01 × 2500 / 100 = 0.25 rad at the end.
                return m_Tangent0 + m_K1 * t + (m_K2 - m_K1) * t * t / (2.0 * Length);
            }

            /// <summary>
            /// 始点から s の点（範囲外は端の接線の延長）
            /// </summary>
            public Coordinate GetPoint(double s)
            {
                if (s < 0.0)
                {
                    return Move(m_Start, m_Tangent0, s);
                }
                if (s > Length)
                {
                    // Past the end, it takes the end point and then continues straight along the
                    // end bearing.
                    return Move(GetPoint(Length), GetTangent(Length), s - Length);
                }
                if (m_K1 == 0.0 && m_K2 == 0.0)
                {
                    return Move(m_Start, m_Tangent0, s);
                }
                // Equal curvatures (an arc, or a clothoid with R1 = R2) use the exact integral of
                // (cos, sin) of a linearly growing bearing.
                if (m_K1 == m_K2)
                {
                    double k = m_K1;
                    return new Coordinate(
                        m_Start.N + (Math.Sin(m_Tangent0 + k * s) - Math.Sin(m_Tangent0)) / k,
                        m_Start.E - (Math.Cos(m_Tangent0 + k * s) - Math.Cos(m_Tangent0)) / k);
                }
                // クロソイドは Simpson 則で積分する
                int n = Math.Max(16, 2 * (int)Math.Ceiling(s / 0.5));
                // n is even, as Simpson's rule needs, with at least 16 steps of at most 0.25 each:
                // s = 10 gives n = 40 and h = 0.25.
                double h = s / n;
                double sumN = 0.0, sumE = 0.0;
                for (int i = 0; i <= n; i++)
                {
                    // Simpson weights run 1, 4, 2, 4, …, 4, 1.
                    double w = (i == 0 || i == n) ? 1.0 : ((i % 2 == 1) ? 4.0 : 2.0);
                    double t = GetTangent(i * h);
                    sumN += w * Math.Cos(t);
                    sumE += w * Math.Sin(t);
                }
                return new Coordinate(m_Start.N + sumN * h / 3.0, m_Start.E + sumE * h / 3.0);
            }

            /// <summary>
            /// 点から要素へ下ろした垂線の足（始点からの長さ）
            /// </summary>
            public List<double> FindFeet(Coordinate coord)
            {
                List<double> feet = new List<double>();
                // Sample steps are at most SearchPitch long, with at least 8 of them: Length 25
                // gives 25 steps and Length 3 gives 8.
                int n = Math.Max(8, (int)Math.Ceiling(Length / SearchPitch));
                double prevS = 0.0;
                double prevF = Gap(coord, 0.0);
                // A foot exactly at the start is caught before the loop, because the sign test
                // only sees changes between samples.
                if (Math.Abs(prevF) < DistanceRange)
                {
                    feet.Add(0.0);
                }
                for (int i = 1; i <= n; i++)
                {
                    double s = Length * i / n;
                    double f = Gap(coord, s);
                    if (Math.Abs(f) < DistanceRange)
                    {
                        feet.Add(s);
                    }
                    else if (Math.Abs(prevF) >= DistanceRange && Math.Sign(f) != Math.Sign(prevF))
                    {
                        // A sign change between two samples brackets a foot. This branch is
                        // skipped when the previous sample was already counted as near zero, so
                        // the same foot is not added twice.
                        double low = prevS, high = s, fLow = prevF;
                        // 60 halvings shrink the bracket by a factor of 2^60, far below double
                        // precision for a step of SearchPitch or less.
                        for (int j = 0; j < 60; j++)
                        {
                            double mid = (low + high) / 2.0;
                            double fMid = Gap(coord, mid);
                            if (Math.Sign(fMid) == Math.Sign(fLow))
                            {
                                low = mid;
                                fLow = fMid;
                            }
                            else
                            {
                                high = mid;
                            }
                        }
                        feet.Add((low + high) / 2.0);
                    }
                    prevS = s;
                    prevF = f;
                }
                return feet;
            }

            /// <summary>
            /// 点までのベクトルの接線方向の成分（垂線の足で 0）
            /// </summary>
            private double Gap(Coordinate coord, double s)
            {
                Coordinate pt = GetPoint(s);
                double tangent = GetTangent(s);
                // This is the dot product with the unit tangent (cos, sin) in N and E, so it is
                // positive when the point lies ahead of s.
                return (coord.N - pt.N) * Math.Cos(tangent) + (coord.E - pt.E) * Math.Sin(tangent);
            }

            private static Coordinate Move(Coordinate origin, double bearing, double length)
            {
                // Bearings are measured from N toward E, so N takes the cosine and E the sine.
                return new Coordinate(origin.N + length * Math.Cos(bearing),
                                      origin.E + length * Math.Sin(bearing));
            }
        }

        #endregion
    }
}
