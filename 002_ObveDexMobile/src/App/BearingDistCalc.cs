/*
 * Computes a horizontal alignment by walking its elements from the start point, giving each
 * element's end point its coordinates and cumulative distance. It then writes every element and
 * point back in one database transaction. Elements with a positive length are placed one at a time
 * by RoadCalculator from a tangent angle and that length. Elements without a length are fitted to
 * their stored end coordinates by CalcByEndPoint. prevTangent carries each element's end tangent
 * to the next element, so list order matters: points i and i+1 are the start and end of element i.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 方向角・距離法の線形計算
    /// 始点から要素を順にたどり、各要素の接線方向角・長さ・半径・パラメータから終点の座標と累加距離を求めて格納します。
    /// 2番目以降の円曲線・クロソイドは前の要素の終点の接線方向角から始まります。
    /// </summary>
    public static class BearingDistCalc
    {
        /// <summary>
        /// 線形全体を計算して DB に格納します。計算できない要素があれば false です。
        /// </summary>
        public static bool CalcCenterLine(CenterLineTool tool)
        {
            if (tool == null || tool.Horizontal == null)
            {
                return false;
            }
            List<DbGmElement> gmList = tool.GmElementList;
            List<DbElementPnt> pntList = tool.ElementPntList;
            // There must be one more point than elements; for example, 3 elements need at least 4
            // points, or nothing is computed.
            if (pntList.Count < gmList.Count + 1)
            {
                return false;
            }

            // The start distance falls back to 0 when the horizontal has none.
            double cumulative = tool.Horizontal.CumulativeDist.HasValue ? (double)tool.Horizontal.CumulativeDist : 0.0;
            pntList[0].CumulativeDist = (Distance)cumulative;
            Angle prevTangent = tool.Horizontal.TangentAngle;
            for (int i = 0; i < gmList.Count; i++)
            {
                DbGmElement gm = gmList[i];
                DbElementPnt start = pntList[i];
                DbElementPnt end = pntList[i + 1];
                gm.StartPntID = start.ElementPntID;
                gm.EndPntID = end.ElementPntID;
                gm.CumulativeDist = (Distance)cumulative;
                if (gm.LineType == LineElementType.ClothoidCurveLine)
                {
                    // A clothoid's length is always recomputed from R1, A and R2 before the length
                    // test.
                    gm.Length = CenterLineTool.CalcClothoidLength(gm.R1, gm.A, gm.R2);
                }
                if (!(gm.Length.HasValue && gm.Length > 0.0))
                {
                    // 予約入力（方向角・長さ無し）の要素は終点の座標で決まる
                    if (!CalcByEndPoint(gm, start, end, cumulative, ref prevTangent))
                    {
                        MesBox.ShowError(Properties.Resources.CommonMessage_CalculationFailed);
                        return false;
                    }
                    // cumulative grows by the fitted length, so the next element starts where this
                    // one ends.
                    cumulative += gm.Length;
                    end.CumulativeDist = (Distance)cumulative;
                    continue;
                }
                // Curves after the first element, and any element without its own angle, take the
                // previous end tangent. A straight line that has its own angle keeps it, and so
                // does a curve at index 0.
                if ((gm.LineType != LineElementType.StraightLine && i > 0) || !gm.TangentAngle.HasValue)
                {
                    gm.TangentAngle = prevTangent;
                }
                if (!gm.TangentAngle.HasValue || !(gm.Length.HasValue && gm.Length > 0.0))
                {
                    MesBox.ShowError(Properties.Resources.CommonMessage_CalculationFailed);
                    return false;
                }
                // For example, cumulative 100 and length 25.5 give endDist 125.5, evaluated using
                // only this element and its start point.
                Distance endDist = cumulative + gm.Length;
                RoadPositionInfo info = RoadCalculator.CalcCoordinate(endDist, (Distance)0.0, new List<DbElementPnt> { start },
                                                                      new List<DbGmElement> { gm }, null, true, true);
                if (info == null)
                {
                    MesBox.ShowError(Properties.Resources.CommonMessage_CalculationFailed);
                    return false;
                }
                // Only N and E are replaced; the end point keeps its height.
                Distance z = end.CoordValue.Z;
                end.CoordValue = new Coordinate(info.CenterCoord.N, info.CenterCoord.E, z);
                end.CumulativeDist = endDist;
                prevTangent = info.TangentLineAngle;
                cumulative = endDist;
            }

            // On any exception the transaction is rolled back and the exception is rethrown. An
            // earlier false return writes nothing to the database, although gm and pnt objects may
            // already have been changed in memory.
            try
            {
                tool.DBConnection.BeginTransaction();
                foreach (DbGmElement gm in gmList)
                {
                    gm.UpdateToDB(tool.DBConnection);
                }
                foreach (DbElementPnt pnt in pntList)
                {
                    pnt.UpdateToDB(tool.DBConnection);
                }
                tool.UpdateHorizontal();
                tool.DBConnection.CommitTransaction();
            }
            catch
            {
                tool.DBConnection.RollBackTransaction();
                throw;
            }
            return true;
        }

        /// <summary>
        /// 終点の座標がある要素：長さを始終点から求め、始点の接線方向角を要素の形を弦に合わせて求めます。
        /// 終点の座標は動かしません。prevTangent は終点の接線方向角になります。
        /// </summary>
        private static bool CalcByEndPoint(DbGmElement gm, DbElementPnt start, DbElementPnt end, double cumulative, ref Angle prevTangent)
        {
            // A zero, negative or NaN length fails, because !(length > 0) is also true for NaN.
            double length = ElementCalc.CalcLength(gm, start.CoordValue, end.CoordValue);
            if (!(length > 0.0))
            {
                return false;
            }
            gm.Length = (Distance)length;
            gm.TangentAngle = Angle.DataEmpty;
            List<DbElementPnt> pnts = new List<DbElementPnt> { start, end };
            List<DbGmElement> gms = new List<DbGmElement> { gm };
            // The element is evaluated at its start and end distances; for example, 100 and 112.5
            // for length 12.5. The start tangent becomes the element's angle and the end tangent
            // is handed to the next element.
            RoadPositionInfo startInfo = RoadCalculator.CalcCoordinate((Distance)cumulative, (Distance)0.0, pnts, gms, null, true, true);
            RoadPositionInfo endInfo = RoadCalculator.CalcCoordinate((Distance)(cumulative + length), (Distance)0.0, pnts, gms, null, true, true);
            if (startInfo == null || endInfo == null)
            {
                return false;
            }
            gm.TangentAngle = startInfo.TangentLineAngle;
            prevTangent = endInfo.TangentLineAngle;
            return true;
        }
    }
}
