/*
 * Lays out a horizontal alignment by the IP method and stores it in two steps. CalcCenterLine
 * orders the IPs, has CreatePlan build an in-memory Plan of points and elements along the polyline
 * from the start point through the IPs to the end point, and keeps it in tool.IPPlan.
 * CreateDataAddToDB later writes that plan over the tool's elements and intermediate element
 * points in one transaction. At each IP CreatePlan fits an arc with optional entry and exit
 * clothoids, taking R, A1 and A2 from GetIPCurve, and stops with an error message when curves
 * overlap or cannot be formed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// IP法の線形計算
    /// 始点・IP・終点を結ぶ折れ線の各IPに、半径 R と前後のクロソイドパラメータ A1・A2 の曲線を入れて
    /// 要素点（KA・KE または BC・EC）と線形要素を作ります。R・A1・A2 はそのIPを参照する要素から読みます。
    /// </summary>
    public static class IPCalc
    {
        #region 定数定義

        /// <summary>
        /// 直進とみなす交角
        /// </summary>
        private const double AngleRange = 1.0E-9;

        #endregion

        #region 内部クラス

        /// <summary>
        /// IPの曲線の諸元
        /// </summary>
        internal class IPCurve
        {
            /// <summary>
            /// Radius of the arc at the IP; 0 or less gives no curve, and CreatePlan joins the two
            /// legs at the IP with straight lines.
            /// </summary>
            public double R;
            /// <summary>
            /// A1 and A2: 0 leaves out that clothoid, and the arc then starts at BC or ends at EC.
            /// </summary>
            public double A1;
            public double A2;
        }

        /// <summary>
        /// 計算した要素点
        /// </summary>
        internal class PlanPoint
        {
            /// <summary>既存の要素点（始点・終点）。新しい点は null</summary>
            public DbElementPnt Existing;
            public string Name;
            public Coordinate Coord;
            /// <summary>
            /// Chainage: the horizontal's CumulativeDist at the start point plus the lengths of all
            /// earlier elements.
            /// </summary>
            public double CumulativeDist;
        }

        /// <summary>
        /// 計算した線形要素（Start から End の要素点へ）
        /// </summary>
        internal class PlanElement
        {
            /// <summary>
            /// Indexes into Plan.Points; CreateDataAddToDB turns them into ElementPntID values
            /// through the list of saved points.
            /// </summary>
            public int Start;
            public int End;
            public int? PI_ID;
            public LineElementType LineType;
            public DirectionType? Direction;
            public double R1;
            public double R2;
            public double A;
            public double Length;
            public double Tangent;
        }

        /// <summary>
        /// 計算結果
        /// </summary>
        internal class Plan
        {
            public List<PlanPoint> Points = new List<PlanPoint>();
            public List<PlanElement> Elements = new List<PlanElement>();
            public List<DbPI> MovedPIs = new List<DbPI>();
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// 線形を計算して tool に持たせます。曲線が重なる・計算できないときはメッセージを出して false です。
        /// </summary>
        public static async Task<bool> CalcCenterLine(CenterLineTool tool)
        {
            // Without a horizontal or a start element point there is no polyline to anchor, so
            // false returns without a message.
            if (tool == null || tool.Horizontal == null || Util.Find(tool.ElementPntList, 0) == null)
            {
                return false;
            }
            List<DbPI> piList = GetOrderedPIList(tool);
            string error;
            Plan plan = CreatePlan(tool, piList, out error);
            // Stored even when null, so a failed calculation discards an earlier plan and
            // CreateDataAddToDB then returns false.
            tool.IPPlan = plan;
            if (plan == null)
            {
                await MesBox.ShowErrorAsync(error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// CalcCenterLine の結果で要素・要素点を作り直して DB に格納します。
        /// 始点と終点の要素点は残し、IP法で作った中間の要素点は作り直します。
        /// </summary>
        public static bool CreateDataAddToDB(CenterLineTool tool)
        {
            Plan plan = (tool != null) ? tool.IPPlan : null;
            if (plan == null)
            {
                return false;
            }
            DBConnection db = tool.DBConnection;
            try
            {
                // Any exception rolls back every change made below and is rethrown.
                db.BeginTransaction();
                foreach (DbPI pi in plan.MovedPIs)
                {
                    pi.UpdateToDB(db);
                }
                // All existing elements are deleted and rebuilt from the plan.
                foreach (DbGmElement gm in tool.GmElementList)
                {
                    DbGmElement.DeleteFromDB(db, gm.GmElementID);
                }
                // Only the start and end point objects reused by the plan survive; every other
                // element point is deleted and created anew.
                foreach (DbElementPnt pnt in tool.ElementPntList)
                {
                    if (!plan.Points.Exists(p => p.Existing == pnt))
                    {
                        DbElementPnt.DeleteFromDB(db, pnt.ElementPntID, true);
                    }
                }
                // Filled in plan.Points order, so an element's Start and End indexes pick its
                // saved points.
                List<DbElementPnt> pnts = new List<DbElementPnt>();
                foreach (PlanPoint point in plan.Points)
                {
                    DbElementPnt pnt = point.Existing;
                    if (pnt == null)
                    {
                        pnt = tool.NewElementPnt(new SurveyCoordinate(point.Coord.N, point.Coord.E, Distance.DataEmpty, point.Name), Distance.DataEmpty);
                    }
                    else
                    {
                        // A reused start or end point takes the plan's N and E but keeps its own
                        // height.
                        pnt.CoordValue = new Coordinate(point.Coord.N, point.Coord.E, pnt.CoordValue.Z);
                    }
                    pnt.CumulativeDist = (Distance)point.CumulativeDist;
                    // ID 0 marks a point not yet stored; points are written before the elements,
                    // which read their ElementPntID.
                    if (pnt.ElementPntID == 0)
                    {
                        pnt.AddToDB(db);
                    }
                    else
                    {
                        pnt.UpdateToDB(db);
                    }
                    pnts.Add(pnt);
                }
                List<DbGmElement> gms = new List<DbGmElement>();
                for (int i = 0; i < plan.Elements.Count; i++)
                {
                    PlanElement element = plan.Elements[i];
                    DbGmElement gm = new DbGmElement();
                    gm.HorizontalID = tool.Horizontal.HorizontalID;
                    gm.ElementName = (i + 1).ToString();
                    gm.StartPntID = pnts[element.Start].ElementPntID;
                    gm.EndPntID = pnts[element.End].ElementPntID;
                    gm.PI_ID = element.PI_ID;
                    gm.LineType = element.LineType;
                    gm.Direction = element.Direction;
                    gm.R1 = (Distance)element.R1;
                    gm.R2 = (Distance)element.R2;
                    gm.A = (Distance)element.A;
                    gm.Length = (Distance)element.Length;
                    // An element's chainage is that of its start point.
                    gm.CumulativeDist = (Distance)plan.Points[element.Start].CumulativeDist;
                    gm.TangentAngle = Angle.Normalization((Angle)element.Tangent);
                    gm.AddToDB(db);
                    gms.Add(gm);
                }
                // Called before the commit, so an exception here also rolls back the database
                // changes above.
                tool.SetAlignment(gms, pnts);
                tool.UpdateHorizontal();
                db.CommitTransaction();
            }
            catch
            {
                db.RollBackTransaction();
                throw;
            }
            return true;
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// IPを線形の順に並べます（要素が参照している順、残りは登録順）。
        /// </summary>
        internal static List<DbPI> GetOrderedPIList(CenterLineTool tool)
        {
            List<DbPI> all = DbPI.GetPIListFromDB(tool.DBConnection, tool.Horizontal.HorizontalID) ?? new List<DbPI>();
            List<DbPI> list = new List<DbPI>();
            // First the PIs in the order the current elements reference them, each once, since an
            // IP's clothoids and arc all carry its ID.
            foreach (DbGmElement gm in tool.GmElementList)
            {
                if (gm.PI_ID.HasValue)
                {
                    DbPI pi = all.Find(p => p.PI_ID == gm.PI_ID.Value);
                    if (pi != null && !list.Contains(pi))
                    {
                        list.Add(pi);
                    }
                }
            }
            // Unreferenced PIs follow in the order the database returned them.
            foreach (DbPI pi in all)
            {
                if (!list.Contains(pi))
                {
                    list.Add(pi);
                }
            }
            return list;
        }

        /// <summary>
        /// IPの R・A1・A2 をそのIPを参照する要素から読みます（円曲線の前のクロソイドが A1、後が A2）。
        /// </summary>
        internal static IPCurve GetIPCurve(List<DbGmElement> gmList, int piID)
        {
            IPCurve curve = new IPCurve();
            // Set once the IP's arc is seen, so a clothoid listed after it counts as the exit
            // clothoid.
            bool afterCurve = false;
            foreach (DbGmElement gm in gmList)
            {
                if (!gm.PI_ID.HasValue || gm.PI_ID.Value != piID)
                {
                    continue;
                }
                if (gm.LineType == LineElementType.CurveLine)
                {
                    curve.R = gm.R1.HasValue ? (double)gm.R1 : 0.0;
                    afterCurve = true;
                }
                else if (gm.LineType == LineElementType.ClothoidCurveLine)
                {
                    double a = gm.A.HasValue ? (double)gm.A : 0.0;
                    // 半径が大きくなる方（終点が直線側）が出口
                    bool exit = afterCurve || (gm.R1.HasValue && gm.R1 > 0.0 && !(gm.R2.HasValue && gm.R2 > 0.0));
                    // Example: a clothoid with R1 = 200 and no R2 runs from arc to straight, so
                    // its A becomes A2 and, if no arc set R yet, R = 200.
                    if (exit)
                    {
                        curve.A2 = a;
                        if (curve.R == 0.0 && gm.R1.HasValue)
                        {
                            curve.R = gm.R1;
                        }
                    }
                    else
                    {
                        curve.A1 = a;
                        if (curve.R == 0.0 && gm.R2.HasValue)
                        {
                            curve.R = gm.R2;
                        }
                    }
                }
            }
            // An IP that no element references gives R = 0, a corner without curve.
            return curve;
        }

        /// <summary>
        /// 始点・IP・終点から要素点と要素を作ります。作れないときは null で、error に理由です。
        /// </summary>
        internal static Plan CreatePlan(CenterLineTool tool, List<DbPI> piList, out string error)
        {
            error = string.Empty;
            Plan plan = new Plan();
            // The first entry is the start point and, with two or more, the last is the end point;
            // the ones between are regenerated.
            DbElementPnt bp = tool.ElementPntList[0];
            DbElementPnt ep = (tool.ElementPntList.Count > 1) ? tool.ElementPntList[tool.ElementPntList.Count - 1] : null;

            // 折れ線の頂点：始点、IP、終点
            List<Coordinate> vertices = new List<Coordinate>();
            vertices.Add(bp.CoordValue);
            for (int i = 0; i < piList.Count; i++)
            {
                DbPI pi = piList[i];
                // With IPAngDist the first IP is placed LengthToIP along TangentAngle from the
                // start point instead of at its stored position.
                if (i == 0 && tool.Horizontal.Method == HorizontalMethod.IPAngDist &&
                    tool.Horizontal.TangentAngle.HasValue && tool.Horizontal.LengthToIP.HasValue && tool.Horizontal.LengthToIP > 0.0)
                {
                    // 始点からの方向角と距離で最初のIPを決める
                    Coordinate moved = Move(bp.CoordValue, tool.Horizontal.TangentAngle, tool.Horizontal.LengthToIP);
                    // Move returns only N and E, so the PI keeps its height.
                    pi.CoordValue = new Coordinate(moved.N, moved.E, pi.CoordValue.Z);
                    // Recorded for saving; the PI object is already changed in memory even if the
                    // calculation fails later.
                    plan.MovedPIs.Add(pi);
                }
                vertices.Add(pi.CoordValue);
            }
            if (ep != null)
            {
                vertices.Add(ep.CoordValue);
            }
            foreach (Coordinate vertex in vertices)
            {
                if (!vertex.IsExist2D())
                {
                    error = Properties.Resources.CommonMessage_NotCoordData;
                    return null;
                }
            }

            double cumulative = tool.Horizontal.CumulativeDist.HasValue ? (double)tool.Horizontal.CumulativeDist : 0.0;
            plan.Points.Add(new PlanPoint { Existing = bp, Name = bp.PointCtrl.PointName, Coord = bp.CoordValue, CumulativeDist = cumulative });
            if (vertices.Count < 2)
            {
                return plan;
            }

            // 各IPの接線長と曲線の点
            double prevT2 = 0.0;
            // Leg k runs from vertex k-1 to vertex k, and piList[k-1] is the PI at vertex k; the
            // last vertex is the end point, or the last IP when there is none.
            for (int k = 1; k < vertices.Count; k++)
            {
                Coordinate prev = vertices[k - 1];
                Coordinate ip = vertices[k];
                double legLength = prev.CalcHorizontalDistance(ip);
                // Coincident vertices give no direction, so the calculation stops.
                if (legLength < CenterLineTool.SamePointRange)
                {
                    error = Properties.Resources.CommonMessage_AlreadySamePoint;
                    return null;
                }
                double thetaIn = prev.CalcDirectionAngle(ip);
                bool isIP = (k < vertices.Count - 1);
                IPCurve curve = null;
                double ia = 0.0;
                if (isIP)
                {
                    DbPI pi = piList[k - 1];
                    curve = GetIPCurve(tool.GmElementList, pi.PI_ID);
                    double thetaOut = ip.CalcDirectionAngle(vertices[k + 1]);
                    // Deflection IA in (-π, π], positive when the outgoing direction angle exceeds
                    // the incoming one (tagged CW below); legs at 0 and π/2 give IA = +π/2.
                    ia = NormalizePI(thetaOut - thetaIn);
                }

                // A corner with no radius, a near-zero deflection, or the final vertex is reached
                // by a straight line from the last plan point.
                if (!isIP || curve.R <= 0.0 || Math.Abs(ia) < AngleRange)
                {
                    // 曲線なし：IP（終点）まで直線
                    if (prevT2 > legLength + CenterLineTool.SamePointRange)
                    {
                        // The previous IP's exit tangent already runs past this vertex.
                        error = Properties.Resources.MessageIPCalcOverlapError;
                        return null;
                    }
                    PlanPoint last = plan.Points[plan.Points.Count - 1];
                    // The previous curve may end exactly on this vertex; then no zero-length line
                    // is added, and at the end point ep is attached to that last point.
                    if (last.Coord.CalcHorizontalDistance(ip) < CenterLineTool.SamePointRange)
                    {
                        // 前の曲線の終わりがそのまま終点
                        if (!isIP && ep != null)
                        {
                            last.Existing = ep;
                        }
                        prevT2 = 0.0;
                        continue;
                    }
                    // 終点が無いときは最後のIPが線形の終わり
                    bool isEnd = !isIP && ep != null;
                    // A line to the end point reuses ep and its name; a line to a curveless IP
                    // takes the IP's name and ID.
                    AddLine(plan, last.Coord, ip, isEnd ? ep.PointCtrl.PointName : GetPointName(piList[k - 1], string.Empty),
                            isEnd ? ep : null, isEnd ? null : (int?)piList[k - 1].PI_ID);
                    prevT2 = 0.0;
                    continue;
                }

                DbPI ipPnt = piList[k - 1];
                double absIA = Math.Abs(ia);
                double side = (ia > 0.0) ? 1.0 : -1.0;
                DirectionType direction = (ia > 0.0) ? DirectionType.CW : DirectionType.CCW;
                double r = curve.R;
                double x1, y1, tau1, x2, y2, tau2;
                ClothoidShift(r, curve.A1, out x1, out y1, out tau1);
                ClothoidShift(r, curve.A2, out x2, out y2, out tau2);
                // The arc gets what the clothoids leave of the deflection; e.g. IA = 0.5 with tau1
                // = tau2 = 0.18 leaves 0.14 rad, and a negative rest stops the calculation.
                double arcAngle = absIA - tau1 - tau2;
                if (arcAngle < 0.0)
                {
                    error = Properties.Resources.MessageIPCalcHairpinConvexClothoidError;
                    return null;
                }
                // The tangent formulas below divide by sin IA, so a deflection whose sine is this
                // close to 0, as near π, is rejected.
                double sinIA = Math.Sin(absIA);
                if (Math.Abs(sinIA) < AngleRange)
                {
                    error = Properties.Resources.MessageIPCalcCurveOverlapError;
                    return null;
                }
                // w is r plus the clothoid shift y - r(1 - cos tau), the centre's offset from each
                // tangent; xm is the distance along the tangent from KA to the foot of the centre.
                double w1 = r + (y1 - r * (1.0 - Math.Cos(tau1)));
                double w2 = r + (y2 - r * (1.0 - Math.Cos(tau2)));
                double xm1 = x1 - r * Math.Sin(tau1);
                double xm2 = x2 - r * Math.Sin(tau2);
                // Tangent lengths from the IP to KA1 and KA2, unequal when A1 and A2 differ;
                // without clothoids, r = 100 and IA = π/2 give t1 = t2 = 100.
                double t1 = xm1 + (w2 - w1 * Math.Cos(absIA)) / sinIA;
                double t2 = xm2 + (w1 - w2 * Math.Cos(absIA)) / sinIA;
                if (t1 < 0.0 || t2 < 0.0)
                {
                    error = Properties.Resources.MessageIPCalcCurveOverlapError;
                    return null;
                }
                // The previous exit tangent and this entry tangent share the leg and may not
                // exceed its length plus SamePointRange.
                if (prevT2 + t1 > legLength + CenterLineTool.SamePointRange)
                {
                    error = Properties.Resources.MessageIPCalcOverlapError;
                    return null;
                }

                double thetaOutAngle = thetaIn + ia;
                // KA1 is t1 back along the incoming leg, KA2 t2 on along the outgoing one; each KE
                // is its KA moved x along the tangent and y toward the inside of the turn.
                Coordinate ka1 = Move(ip, thetaIn, -t1);
                Coordinate ka2 = Move(ip, thetaOutAngle, t2);
                Coordinate ke1 = Move(Move(ka1, thetaIn, x1), thetaIn + side * Math.PI / 2.0, y1);
                Coordinate ke2 = Move(Move(ka2, thetaOutAngle, -x2), thetaOutAngle + side * Math.PI / 2.0, y2);

                // 直線（前の点から KA1/BC）
                PlanPoint before = plan.Points[plan.Points.Count - 1];
                bool hasA1 = curve.A1 > 0.0;
                bool hasA2 = curve.A2 > 0.0;
                // The straight from the last plan point to KA1 or BC is skipped when shorter than
                // SamePointRange.
                if (before.Coord.CalcHorizontalDistance(ka1) >= CenterLineTool.SamePointRange)
                {
                    AddLine(plan, before.Coord, ka1, GetPointName(ipPnt, hasA1 ? "KA1" : "BC"), null, null);
                }
                // Direction angle at each element's start: the entry clothoid turns it by tau1,
                // the arc by arcAngle.
                double tangent = thetaIn;
                if (hasA1)
                {
                    // L = A²/R; A = 60 and R = 100 give 36.
                    double length = curve.A1 * curve.A1 / r;
                    AddCurve(plan, ke1, GetPointName(ipPnt, "KE1"), ipPnt.PI_ID, LineElementType.ClothoidCurveLine, direction,
                             0.0, r, curve.A1, length, tangent);
                    tangent += side * tau1;
                }
                // A near-zero arc is dropped, so the two clothoids meet at KE1.
                if (arcAngle * r >= CenterLineTool.SamePointRange)
                {
                    AddCurve(plan, hasA2 ? ke2 : ka2, GetPointName(ipPnt, hasA2 ? "KE2" : "EC"), ipPnt.PI_ID, LineElementType.CurveLine,
                             direction, r, r, 0.0, arcAngle * r, tangent);
                    tangent += side * arcAngle;
                }
                if (hasA2)
                {
                    double length = curve.A2 * curve.A2 / r;
                    AddCurve(plan, ka2, GetPointName(ipPnt, "KA2"), ipPnt.PI_ID, LineElementType.ClothoidCurveLine, direction,
                             r, 0.0, curve.A2, length, tangent);
                }
                // This exit tangent is used up on the next leg, whose line starts at KA2 or EC.
                prevT2 = t2;
            }

            // 終点まで（最後のIPの後の直線は上のループで作る）
            if (ep != null)
            {
                PlanPoint last = plan.Points[plan.Points.Count - 1];
                // If the last point is not yet ep, ep is joined by a straight line or, within
                // SamePointRange, takes over the last point.
                if (last.Existing != ep)
                {
                    if (last.Coord.CalcHorizontalDistance(ep.CoordValue) >= CenterLineTool.SamePointRange)
                    {
                        AddLine(plan, last.Coord, ep.CoordValue, ep.PointCtrl.PointName, ep, null);
                    }
                    else
                    {
                        last.Existing = ep;
                    }
                }
            }
            return plan;
        }

        /// <summary>
        /// クロソイド終点（半径 r）の局所座標 (x, y) と接線角 τ。A が 0 のときはすべて 0 です。
        /// </summary>
        internal static void ClothoidShift(double r, double a, out double x, out double y, out double tau)
        {
            x = y = tau = 0.0;
            if (a <= 0.0)
            {
                return;
            }
            Coordinate local = ClothoidCurveLine.CalcPolarCoordinate((Distance)r, a);
            // N is used as x along the starting tangent and E as y, the sideways offset.
            x = local.N;
            y = local.E;
            // Tangent angle at the clothoid's end, L/(2R) with L = A²/R; A = 60 and R = 100 give
            // 0.18 rad.
            tau = a * a / (2.0 * r * r);
        }

        private static void AddLine(Plan plan, Coordinate start, Coordinate end, string name, DbElementPnt existing, int? piID)
        {
            PlanPoint from = plan.Points[plan.Points.Count - 1];
            double length = start.CalcHorizontalDistance(end);
            plan.Points.Add(new PlanPoint { Existing = existing, Name = name, Coord = end, CumulativeDist = from.CumulativeDist + length });
            plan.Elements.Add(new PlanElement
            {
                Start = plan.Points.Count - 2,
                End = plan.Points.Count - 1,
                PI_ID = piID,
                LineType = LineElementType.StraightLine,
                Length = length,
                Tangent = start.CalcDirectionAngle(end),
            });
        }

        private static void AddCurve(Plan plan, Coordinate end, string name, int piID, LineElementType type, DirectionType direction,
                                     double r1, double r2, double a, double length, double tangent)
        {
            PlanPoint from = plan.Points[plan.Points.Count - 1];
            // Curve points are always new, and chainage grows by the curve length rather than the
            // chord.
            plan.Points.Add(new PlanPoint { Name = name, Coord = end, CumulativeDist = from.CumulativeDist + length });
            plan.Elements.Add(new PlanElement
            {
                Start = plan.Points.Count - 2,
                End = plan.Points.Count - 1,
                PI_ID = piID,
                LineType = type,
                Direction = direction,
                R1 = r1,
                R2 = r2,
                A = a,
                Length = length,
                Tangent = tangent,
            });
        }

        private static string GetPointName(DbPI pi, string suffix)
        {
            string name = pi.PointCtrl.PointName ?? string.Empty;
            return string.IsNullOrEmpty(suffix) ? name : name + "-" + suffix;
        }

        /// <summary>
        /// 方向角 bearing へ length 進んだ点
        /// </summary>
        private static Coordinate Move(Coordinate origin, double bearing, double length)
        {
            // Direction angles run from north toward east (N by cos, E by sin); a negative length
            // moves backward, and Z is dropped.
            return new Coordinate(origin.N + length * Math.Cos(bearing), origin.E + length * Math.Sin(bearing));
        }

        /// <summary>
        /// 角度を -π～π にします。
        /// </summary>
        private static double NormalizePI(double angle)
        {
            // 3π/2 becomes -π/2 and -π becomes π.
            while (angle > Math.PI)
            {
                angle -= 2.0 * Math.PI;
            }
            while (angle <= -Math.PI)
            {
                angle += 2.0 * Math.PI;
            }
            return angle;
        }

        #endregion
    }
}
