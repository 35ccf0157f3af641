/*
 * Reads the IPs of an IP-method alignment in order, together with each IP's curve values (R, A1,
 * A2), and changes them by adding, inserting, moving or deleting an IP. SaveIP and DeleteIP each
 * take a working copy of the IP list and curve map from GetPIList, change it, and pass it to
 * Rebuild. Rebuild turns each IP into one to three in-memory placeholder elements, swaps them into
 * the CenterLineTool and lets IPCalc compute the geometry. If IPCalc fails, Rebuild puts the old
 * element and point lists back, and SaveIP also undoes its own DB change. The tool's GmElementList
 * and ElementPntList are the shared state, and ElementPntList[0] is treated throughout as the
 * start point. PointFromAngle finds an IP coordinate from a turning angle and a distance, and
 * rewrites the start point when measuring from it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// IP法の平面線形の入力：IP（交点）とその曲線（R・A1・A2）を格納し、始点と IP の並びから線形を作り直します。
    /// IP法の線形は始点と IP だけで決まり、最後の IP が線形の終わりです。
    /// </summary>
    internal static class IPInputTool
    {
        /// <summary>
        /// 線形の順の IP と、それぞれの曲線の諸元
        /// </summary>
        internal static List<DbPI> GetPIList(CenterLineTool tool, out Dictionary<int, IPCalc.IPCurve> curves)
        {
            // The curve map is keyed by PI_ID, so a caller can replace one IP's R/A1/A2 before a
            // rebuild without touching the others.
            List<DbPI> list = IPCalc.GetOrderedPIList(tool);
            curves = new Dictionary<int, IPCalc.IPCurve>();
            foreach (DbPI pi in list)
            {
                // Each curve is read from the geometry elements now held by the tool, so it
                // reflects the stored alignment, not unsaved edits.
                curves[pi.PI_ID] = IPCalc.GetIPCurve(tool.GmElementList, pi.PI_ID);
            }
            return list;
        }

        /// <summary>
        /// 始点と IP の座標（線形の順）
        /// </summary>
        internal static List<Coordinate> GetVertices(CenterLineTool tool, List<DbPI> list)
        {
            // Vertex 0 is the start point, so vertex k (k ≥ 1) is list[k-1]; the prev index used
            // by the callers follows this numbering. Example: with IPs A and B the vertices are
            // [start, A, B], and prev = 2 means B.
            var vertices = new List<Coordinate> { tool.ElementPntList[0].CoordValue };
            foreach (DbPI pi in list)
            {
                vertices.Add(pi.CoordValue);
            }
            return vertices;
        }

        /// <summary>
        /// 前の点へ入る方向（前の点が始点のときは始点の方向角）
        /// </summary>
        internal static double GetIncomingDirection(CenterLineTool tool, List<Coordinate> vertices, int prev)
        {
            if (prev == 0)
            {
                // The start point has no leg coming into it, so its stored tangent angle stands
                // in; if none is set, 0.0 is used.
                return tool.Horizontal.TangentAngle.HasValue ? (double)tool.Horizontal.TangentAngle : 0.0;
            }
            // Otherwise this is the direction of the leg from vertex prev-1 to vertex prev.
            return vertices[prev - 1].CalcDirectionAngle(vertices[prev]);
        }

        /// <summary>
        /// 前の点（始点が 0、IP は 1 から）での交角 ia（右が正）と距離 length で決まる IP の座標。
        /// 始点からの最初の IP は、始点の方向角と距離も合わせます（IP法（交角）の線形は始点の方向角から始まるため）。
        /// </summary>
        internal static Coordinate PointFromAngle(CenterLineTool tool, List<DbPI> list, int prev, Angle ia, Distance length)
        {
            List<Coordinate> vertices = GetVertices(tool, list);
            // N uses Cos and E uses Sin, so directions run clockwise from the N axis and a
            // positive ia turns right; the value goes straight into Math.Cos, so it is in radians.
            // Example: incoming direction 0, ia = π/2, length 10 gives (N, E + 10).
            double dir = GetIncomingDirection(tool, vertices, prev) + (double)ia;
            Coordinate from = vertices[prev];
            var coord = new Coordinate(from.N + length * Math.Cos(dir), from.E + length * Math.Sin(dir));
            // This writes the start point at once with the new, normalized direction and the
            // distance; the IP itself is not stored here, so the caller must save the returned
            // coordinate.
            if (prev == 0)
            {
                DbElementPnt bp = tool.ElementPntList[0];
                tool.AddStartPoint(bp, CoordinateControl.ConvertToSurveyCoordinate(bp), tool.Horizontal.CumulativeDist,
                                   Angle.Normalization((Angle)dir), length);
            }
            return coord;
        }

        /// <summary>
        /// IP を編集（editID）・挿入（beforeID の IP の前）・追加（どちらも 0）して線形を作り直します。
        /// 線形が作れないときは IP を元に戻して false です。
        /// </summary>
        internal static async Task<bool> SaveIP(CenterLineTool tool, int editID, int beforeID, Coordinate coord, string name,
                                                Distance r, Distance a1, Distance a2)
        {
            DBConnection db = tool.DataCenter.DBConnection;
            Dictionary<int, IPCalc.IPCurve> curves;
            // Working copies taken from the stored alignment; they are changed below and handed to
            // Rebuild.
            List<DbPI> list = GetPIList(tool, out curves);
            // editID 0, or an editID not found in the list, leads to the new-IP path.
            DbPI pi = (editID != 0) ? list.Find(p => p.PI_ID == editID) : null;
            bool isNew = (pi == null);
            // The old values are used only to roll back an edit.
            Coordinate oldCoord = new Coordinate();
            string oldName = null;
            if (isNew)
            {
                pi = new DbPI();
                pi.HorizontalID = tool.Horizontal.HorizontalID;
                pi.PointType = PointTypeT.IntersectionPoint;
                pi.DataSource = DataSource.Design;
                pi.RecordedFunction = RecordedFunction.Undefined;
                pi.Note = string.Empty;
                pi.PointCtrl.PointName = name;
                // A new IP gets an empty Z; an edited IP keeps its existing Z.
                pi.CoordValue = new Coordinate(coord.N, coord.E, Distance.DataEmpty);
                // The IP is stored before the rebuild, and its PI_ID keys both the curve entry and
                // the placeholder elements.
                pi.AddToDB(db);
                // A beforeID that is not found (including 0) gives -1, so the IP is appended and
                // becomes the new end of the alignment. Example: [A, B, C] with beforeID = B gives
                // [A, new, B, C].
                int index = list.FindIndex(p => p.PI_ID == beforeID);
                list.Insert(index < 0 ? list.Count : index, pi);
            }
            else
            {
                oldCoord = pi.CoordValue;
                oldName = pi.PointCtrl.PointName;
                pi.PointCtrl.PointName = name;
                pi.CoordValue = new Coordinate(coord.N, coord.E, oldCoord.Z);
                pi.UpdateToDB(db);
            }
            // A missing value becomes 0.0. In Rebuild, R ≤ 0 means a straight with no curve, and A
            // ≤ 0 means no clothoid on that side.
            curves[pi.PI_ID] = new IPCalc.IPCurve
            {
                R = r.HasValue ? (double)r : 0.0,
                A1 = a1.HasValue ? (double)a1 : 0.0,
                A2 = a2.HasValue ? (double)a2 : 0.0,
            };

            if (await Rebuild(tool, list, curves))
            {
                return true;
            }
            // Rebuild has already restored the tool's lists, so only the IP record needs undoing
            // here: a new IP is deleted, and an edited one gets back its old name and coordinate.
            if (isNew)
            {
                DbPI.DeleteFromDB(db, pi.PI_ID, true);
            }
            else
            {
                pi.PointCtrl.PointName = oldName;
                pi.CoordValue = oldCoord;
                pi.UpdateToDB(db);
            }
            return false;
        }

        /// <summary>
        /// IP を消して線形を作り直します。
        /// </summary>
        internal static async Task<bool> DeleteIP(CenterLineTool tool, DbPI target)
        {
            Dictionary<int, IPCalc.IPCurve> curves;
            List<DbPI> list = GetPIList(tool, out curves);
            // This is checked before the removal, because the removal changes list[0].
            bool isFirst = list.Count > 0 && list[0].PI_ID == target.PI_ID;
            // The match is by ID, so target does not have to be the same object as the list entry.
            list.RemoveAll(p => p.PI_ID == target.PI_ID);
            // 要素からの参照を先に外します。
            foreach (DbGmElement gm in tool.GmElementList)
            {
                DbGmElement.DeleteFromDB(tool.DataCenter.DBConnection, gm.GmElementID);
            }
            // The element points are kept, so Rebuild sees an empty element list and deletes only
            // the old points other than the start point.
            tool.SetAlignment(new List<DbGmElement>(), tool.ElementPntList);
            if (isFirst && list.Count > 0 && tool.Horizontal.Method == HorizontalMethod.IPAngDist)
            {
                // IP法（交角）の最初の IP は始点の方向角と距離で決まるので、次の IP へ向け直します。
                DbElementPnt bp = tool.ElementPntList[0];
                // The start point is aimed at the new first IP: its direction and horizontal
                // distance are taken from the start point to that IP.
                tool.AddStartPoint(bp, CoordinateControl.ConvertToSurveyCoordinate(bp), tool.Horizontal.CumulativeDist,
                                   bp.CoordValue.CalcDirectionAngle(list[0].CoordValue), bp.CoordValue.CalcHorizontalDistance(list[0].CoordValue));
            }
            DbPI.DeleteFromDB(tool.DataCenter.DBConnection, target.PI_ID, true);
            return await Rebuild(tool, list, curves);
        }

        /// <summary>
        /// 始点と IP の並び・曲線の諸元で線形を計算し、古い要素・要素点を消して格納します。
        /// 並びと諸元は、IP を参照する仮の要素（DB には無い）で IPCalc に渡します。
        /// </summary>
        private static async Task<bool> Rebuild(CenterLineTool tool, List<DbPI> list, Dictionary<int, IPCalc.IPCurve> curves)
        {
            // The old lists are kept to restore the tool if the calculation fails, and to delete
            // their DB rows if it succeeds.
            List<DbGmElement> oldGms = tool.GmElementList;
            List<DbElementPnt> oldPnts = tool.ElementPntList;
            var gms = new List<DbGmElement>();
            // Each IP becomes a straight (R ≤ 0), or else an optional entry clothoid (radius 0→R,
            // A1), an arc (R→R) and an optional exit clothoid (R→0, A2). Example: R = 200, A1 =
            // 80, A2 = 0 gives a clothoid 0→200 with A = 80, then an arc of 200.
            foreach (DbPI pi in list)
            {
                // Every IP in the list needs an entry in curves, or the indexer throws
                // KeyNotFoundException. GetPIList fills all of them, and SaveIP adds the new one.
                IPCalc.IPCurve curve = curves[pi.PI_ID];
                if (curve.R <= 0.0)
                {
                    gms.Add(Placeholder(pi, LineElementType.StraightLine, 0.0, 0.0, 0.0));
                    continue;
                }
                if (curve.A1 > 0.0)
                {
                    gms.Add(Placeholder(pi, LineElementType.ClothoidCurveLine, 0.0, curve.R, curve.A1));
                }
                gms.Add(Placeholder(pi, LineElementType.CurveLine, curve.R, curve.R, 0.0));
                if (curve.A2 > 0.0)
                {
                    gms.Add(Placeholder(pi, LineElementType.ClothoidCurveLine, curve.R, 0.0, curve.A2));
                }
            }
            DbElementPnt bp = oldPnts[0];
            // Only the start point is kept; IPCalc recomputes every other element point.
            tool.SetAlignment(gms, new List<DbElementPnt> { bp });
            if (!await IPCalc.CalcCenterLine(tool))
            {
                // Nothing in the DB has been changed by this method at this point, so restoring
                // the tool's lists is enough.
                tool.SetAlignment(oldGms, oldPnts);
                return false;
            }
            DBConnection db = tool.DataCenter.DBConnection;
            foreach (DbGmElement gm in oldGms)
            {
                DbGmElement.DeleteFromDB(db, gm.GmElementID);
            }
            foreach (DbElementPnt pnt in oldPnts)
            {
                // The start point is recognised by reference, so it survives while all other old
                // points are deleted.
                if (pnt != bp)
                {
                    DbElementPnt.DeleteFromDB(db, pnt.ElementPntID, true);
                }
            }
            return IPCalc.CreateDataAddToDB(tool);
        }

        /// <summary>
        /// Builds an element that is never added to the DB; it carries only the IP reference, the
        /// line type, the start and end radius, and A. Here 0.0 marks the straight end of a
        /// clothoid.
        /// </summary>
        private static DbGmElement Placeholder(DbPI pi, LineElementType type, double r1, double r2, double a)
        {
            var gm = new DbGmElement();
            gm.PI_ID = pi.PI_ID;
            gm.LineType = type;
            gm.R1 = (Distance)r1;
            gm.R2 = (Distance)r2;
            gm.A = (Distance)a;
            return gm;
        }
    }
}
