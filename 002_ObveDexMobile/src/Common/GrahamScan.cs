/*
 * Computes a 2D convex hull in the N/E plane with a Graham scan. ConvexHull2D takes the point with
 * the smallest N as the base and sorts the other points by angle around it. It seeds the hull with
 * the base and the first two sorted points, then passes each remaining point to KeepLeft, which
 * removes hull points until the last two and the new one make a counterclockwise turn. Null input,
 * fewer than three points, or fewer than two points left after removing the base, all give null.
 */
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.Common
{   
    public class GrahamScan
{
        /// <summary>
        /// Get ConvexHull
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static List<Coordinate> ConvexHull2D(List<Coordinate> points)
        {
            if (points != null && points.Count >= 3)
            {
                var p0 = GetCalcBasePoint(points);
                // FindAll drops every point that compares equal to p0 with !=, so copies of the
                // base point are removed together with it.
                var order = points.FindAll(input => input != p0);
                // Sorts by angle from p0. The comparer never returns 0; points at equal angles
                // are ordered nearer first.
                order.Sort((a, b) => 
                {
                    var angleA = GetAngle(p0, a);
                    var angleB = GetAngle(p0, b);
                    // Nearness for the tie-break is the sum |ΔN| + |ΔE|.
                    if(angleA<angleB
                        || (angleA == angleB
                            && Math.Abs(a.N - p0.N) + Math.Abs(a.E - p0.E) < Math.Abs(b.N - p0.N) + Math.Abs(b.E - p0.E)))
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                });

                // Removes the two seed points from order, so the loop below visits only the
                // remaining points.
                var results = GetResultLists(p0, ref order);
                if (results == null)
                {
                    return null;
                }
                foreach (var p in order)
                {
                    KeepLeft(ref results, p);
                }
                return results;
            }
            return null;
        }
		//-------------------------------------
        /// <summary>Get Calculation base point.</summary>
        /// <param name="points"></param>
        /// <returns>Calculation base point of coordinate.</returns>
        private static Coordinate GetCalcBasePoint(List<Coordinate> points)
        {
            if (points != null)
            {
                Coordinate minDataCoord = new Coordinate();
                bool isFirstPoints = false;
                foreach (var p in points)
                {
                    if (!isFirstPoints)
                    {
                        minDataCoord = p;
                        isFirstPoints = true;
                        continue;
                    }

                    // Strict > keeps the earliest of the points that share the smallest N; because
                    // the base has the minimum N, every other point lies between 0° and 180°
                    // around it.
                    if (minDataCoord.N > p.N)
                    {
                        minDataCoord = p;
                    }
                }
                return minDataCoord;
            }
            return new Coordinate(Distance.DataEmpty, Distance.DataEmpty,Distance.DataEmpty);
        }
		//-------------------------------------
        /// <summary>Get initial result list.(list order from consistence of first angle)</summary>
        /// <param name="p0"></param>
        /// <param name="order"></param>
        /// <returns>List of result data.</returns>
        private static List<Coordinate> GetResultLists(Coordinate p0, ref List<Coordinate> order)
        {
            if (order != null
                && order.Count >= 2)
            {
                //3点固定
                var results = new List<Coordinate>();
                results.Add(p0);
                results.Add(order[0]);
                results.Add(order[1]);
                order.RemoveAt(0);
                order.RemoveAt(0);

                return results;
            }
            return null;
        }
		//-------------------------------------
        /// <summary>Get angle.(clockwise standard(usually in case of screen)</summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns>>Angle between first point and second point.</returns>
        private static double GetAngle(Coordinate p1, Coordinate p2)
        {
            var y = p2.E - p1.E;
            var x = p2.N - p1.N;
            // Atan2 receives ΔN as its y argument and ΔE as its x argument, so the angle is
            // measured from the E axis toward N: a point due E gives 0°, due N 90°, due W 180°.
            return Math.Atan2(x, y) * 180.0 / Math.PI;
        }
		//-------------------------------------
        /// <summary>Keep Left </summary>
        /// <param name="results"></param>
        /// <param name="r"></param>
        private static void KeepLeft(ref List<Coordinate> results, Coordinate r)
        {
            // Collinear triples (Turn returns 0) are removed as well as clockwise ones, so points
            // in the middle of a straight edge are left out; the loop never shrinks the list below
            // one point.
            while (results.Count > 1 
                && Turn(results[results.Count - 2], results[results.Count - 1], r) != 1)
            {
                results.RemoveAt(results.Count - 1);
            }

            // A point equal to the current last hull point is not added a second time.
            if(results.Count == 0
                || results[results.Count - 1] !=r)
            {
                results.Add(r);
            }
        }
		//-------------------------------------
        private static int Turn(Coordinate p, Coordinate q, Coordinate r)
        {
            // Cross product of p→q and p→r with E as x and N as y: positive for a counterclockwise
            // turn (reported as 1), zero for collinear, negative for clockwise. With p at the
            // origin, q at E1 N0 and r at E1 N1 it is 1·1 − 1·0 = 1.
            var x = (q.E - p.E) * (r.N - p.N) - (r.E - p.E) * (q.N - p.N);
            return ((double)x).CompareTo(0);
        }
    }
}
