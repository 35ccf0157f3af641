/*
 * Computes the horizontal alignment of a CenterLineTool in two passes and then stores it. The
 * first pass pairs each element with the points on either side of it, takes its length from
 * CalcLength and carries a running cumulative distance onto both the elements and the points. The
 * second pass asks RoadCalculator for the coordinate at each element's start to get its tangent
 * angle. Elements, points and the horizontal are written to the DB in one transaction, and only
 * after both passes have succeeded.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 要素法の線形計算
    /// 要素点の座標と各要素の線種・半径・パラメータから、要素の長さ・累加距離・始点の接線方向角を求めて格納します。
    /// </summary>
    public static class ElementCalc
    {
        /// <summary>
        /// 線形全体を計算して DB に格納します。計算できない要素があれば false です。
        /// </summary>
        public static bool CalcCenterLine(CenterLineTool tool)
        {
            // Returns false without touching any data when there is no tool or no horizontal.
            if (tool == null || tool.Horizontal == null)
            {
                return false;
            }
            List<DbGmElement> gmList = tool.GmElementList;
            List<DbElementPnt> pntList = tool.ElementPntList;
            // Element i runs from point i to point i+1, so n elements need at least n+1 points.
            // Any extra points are still written in the final loop, with their cumulative distance
            // left unchanged.
            if (pntList.Count < gmList.Count + 1)
            {
                return false;
            }

            // 長さと累加距離
            double cumulative = tool.Horizontal.CumulativeDist.HasValue ? (double)tool.Horizontal.CumulativeDist : 0.0;
            pntList[0].CumulativeDist = (Distance)cumulative;
            for (int i = 0; i < gmList.Count; i++)
            {
                DbGmElement gm = gmList[i];
                gm.StartPntID = pntList[i].ElementPntID;
                gm.EndPntID = pntList[i + 1].ElementPntID;
                double length = CalcLength(gm, pntList[i].CoordValue, pntList[i + 1].CoordValue);
                // The negated test also rejects NaN. CalcLength returns 0 for any element it
                // cannot measure, so that case ends here with an error message.
                if (!(length > 0.0))
                {
                    MesBox.ShowError(Properties.Resources.CommonMessage_CalculationFailed);
                    return false;
                }
                gm.Length = (Distance)length;
                gm.CumulativeDist = (Distance)cumulative;
                // Every tangent stays empty until all start tangents are known, so the second pass
                // runs while all elements have an empty tangent.
                gm.TangentAngle = Angle.DataEmpty;
                // Example: a start of 100 and lengths 20 and 35 give points at 100, 120 and 155,
                // and elements starting at 100 and 120.
                cumulative += length;
                pntList[i + 1].CumulativeDist = (Distance)cumulative;
            }

            // 始点の接線方向角（要素の形を始終点の弦に合わせたもの）
            List<Angle> tangents = new List<Angle>();
            foreach (DbGmElement gm in gmList)
            {
                // The query uses the element's own start cumulative distance and an offset of 0,
                // so the returned tangent is the direction at that start.
                RoadPositionInfo info = RoadCalculator.CalcCoordinate(gm.CumulativeDist, (Distance)0.0, pntList, gmList, null, true, true);
                if (info == null)
                {
                    MesBox.ShowError(Properties.Resources.CommonMessage_CalculationFailed);
                    return false;
                }
                tangents.Add(info.TangentLineAngle);
            }

            // No DB write happens before this point. If any update throws, the transaction is
            // rolled back and the exception is passed on, but the in-memory objects keep their new
            // values.
            try
            {
                tool.DBConnection.BeginTransaction();
                for (int i = 0; i < gmList.Count; i++)
                {
                    gmList[i].TangentAngle = tangents[i];
                    gmList[i].UpdateToDB(tool.DBConnection);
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
        /// 要素の長さ：直線は弦、円曲線は弦と半径からの弧長（短い方）、クロソイドは A²・|1/R2 − 1/R1|
        /// 求まらないときは 0 です。
        /// </summary>
        internal static double CalcLength(DbGmElement gm, Coordinate start, Coordinate end)
        {
            switch (gm.LineType)
            {
                case LineElementType.ClothoidCurveLine:
                    {
                        Distance length = CenterLineTool.CalcClothoidLength(gm.R1, gm.A, gm.R2);
                        return length.HasValue ? (double)length : 0.0;
                    }
                case LineElementType.CurveLine:
                    {
                        if (!start.IsExist2D() || !end.IsExist2D() || !(gm.R1.HasValue && gm.R1 > 0.0))
                        {
                            return 0.0;
                        }
                        double chord = start.CalcHorizontalDistance(end);
                        double radius = gm.R1;
                        // A chord longer than the diameter has no arc, so that case returns 0.
                        // Within SamePointRange of the diameter, the ratio is clamped to 1 so that
                        // Asin stays defined.
                        if (chord > 2.0 * radius + CenterLineTool.SamePointRange)
                        {
                            return 0.0;
                        }
                        // Example: radius 100 and chord 100 give 200 × asin(0.5) ≈ 104.72.
                        return 2.0 * radius * Math.Asin(Math.Min(1.0, chord / (2.0 * radius)));
                    }
                default:
                    return (start.IsExist2D() && end.IsExist2D()) ? (double)start.CalcHorizontalDistance(end) : 0.0;
            }
        }
    }
}
