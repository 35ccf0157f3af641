/*
 * Validates and stores the change points (PVIs) of the vertical alignment, and uses them to write
 * heights onto the centre line. Every reader goes through GetPVIList, which loads the points of
 * the current vertical from the database and sorts them by cumulative distance. The neighbour
 * searches in CheckInputDataMain depend on that order. AddToDB stores a single entry but does not
 * set PVItype, so CheckAndUpdate must run afterwards. It assigns the start, intermediate and end
 * types, refreshes the vertical's start and length, and reloads DataCenter.PVIPntList.
 * CheckEditData rechecks every stored point before running that same update.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 縦断線形（PVI：縦断変化点）の入力
    /// 変化点は累加距離の順に並び、中間の変化点には縦断曲線長 VCL の放物線を入れられます（始点・終点は不可）。
    /// 縦断曲線は変化点の前後 VCL/2 の範囲で、隣の変化点や隣の縦断曲線と重なってはいけません。
    /// </summary>
    public static class VerticalTool
    {
        #region 定数定義

        /// <summary>
        /// 同じ累加距離とみなす誤差
        /// </summary>
        private const double Tolerance = 0.0005;

        #endregion

        /// <summary>
        /// 入力する変化点の種類
        /// </summary>
        public enum InputElementType
        {
            /// <summary>
            /// Line stores VCL 0 in AddToDB. Curve needs a positive length (CheckCurveLength) and
            /// is refused at the first and last point.
            /// </summary>
            Line,
            Curve,
        }

        #region 公開メソッド

        /// <summary>
        /// 縦断曲線の無い変化点か（VCL・VCR とも無い）
        /// </summary>
        public static bool IsVerticalTypeLine(DbPVIPnt pviPnt)
        {
            // Null counts as a point without a curve.
            if (pviPnt == null)
            {
                return true;
            }
            // A curve exists when either the length VCL or the radius VCR is positive. If both are
            // empty or zero, the point is a plain change point.
            bool hasVCL = pviPnt.VCL.HasValue && pviPnt.VCL > 0.0;
            bool hasVCR = pviPnt.VCR.HasValue && pviPnt.VCR > 0.0;
            return !hasVCL && !hasVCR;
        }

        /// <summary>
        /// 縦断曲線は曲線長が要ります。
        /// </summary>
        public static bool CheckCurveLength(InputElementType type, Distance length)
        {
            // Only Curve entries are checked. An empty, zero or negative length shows the common
            // input error and returns false. Line entries pass whatever length they carry.
            if (type == InputElementType.Curve && !(length.HasValue && length > 0.0))
            {
                MesBox.ShowError(Properties.Resources.CommonMessage_CheckInputData);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 変化点の入力を確認します（同じ累加距離、始終点の曲線、前後の変化点・曲線との重なり）。
        /// </summary>
        public static async Task<bool> CheckInputData(DataCenter dataCenter, DbPVIPnt editPviPnt, InputElementType type, Distance length,
                                                      Distance elevation, Distance cumulativeDist)
        {
            // Checks against the points freshly loaded from the database, not against the cached
            // DataCenter.PVIPntList.
            string message = CheckInputDataMain(GetPVIList(dataCenter), editPviPnt, type, length, elevation, cumulativeDist);
            if (message != null)
            {
                await MesBox.ShowErrorAsync(message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 変化点を格納します。縦断線形が無ければ平面線形の路線に作ります。
        /// </summary>
        public static bool AddToDB(DataCenter dataCenter, DbPVIPnt editPviPnt, InputElementType type, Distance length,
                                   Distance elevation, Distance cumulativeDist)
        {
            // Without a horizontal alignment nothing is written. The new vertical row takes its
            // alignment ID and name from the horizontal.
            if (dataCenter == null || dataCenter.Horizontal == null)
            {
                return false;
            }
            // A vertical with ID 0 has never been stored. A new one is created that starts at this
            // point with length 0, and CheckAndUpdate later corrects both from the full point
            // list.
            if (dataCenter.Vertical == null || dataCenter.Vertical.VerticalID == 0)
            {
                DbVertical vertical = new DbVertical();
                vertical.AlignmentID = dataCenter.Horizontal.HorizontalID;
                vertical.Name = dataCenter.Horizontal.Name;
                vertical.CumulativeDist = cumulativeDist;
                vertical.Length = (Distance)0.0;
                vertical.AddToDB(dataCenter.DBConnection);
                dataCenter.Vertical = vertical;
            }
            // Reuses the edited point when one is given, so its ID decides below between insert
            // and update.
            DbPVIPnt pvi = editPviPnt ?? new DbPVIPnt();
            pvi.VerticalID = dataCenter.Vertical.VerticalID;
            pvi.CumulativeDist = cumulativeDist;
            pvi.PH = elevation;
            // A line point stores VCL 0. VCR is always cleared, so a curve defined by radius
            // becomes length-based or straight once it is edited here.
            pvi.VCL = (type == InputElementType.Curve) ? length : (Distance)0.0;
            pvi.VCR = (Distance)0.0;
            if (pvi.PVIPntID == 0)
            {
                pvi.AddToDB(dataCenter.DBConnection);
            }
            else
            {
                pvi.UpdateToDB(dataCenter.DBConnection);
            }
            return true;
        }

        /// <summary>
        /// 変化点の種類（始点・中間点・終点）と縦断線形の開始累加距離・延長を整えて格納し、DataCenter の変化点を読み直します。
        /// </summary>
        public static bool CheckAndUpdate(DataCenter dataCenter)
        {
            // Needs a stored vertical. Otherwise it returns false and changes nothing.
            if (dataCenter == null || dataCenter.Vertical == null || dataCenter.Vertical.VerticalID == 0)
            {
                return false;
            }
            List<DbPVIPnt> list = GetPVIList(dataCenter);
            try
            {
                // The type updates and the vertical's extent are written in one transaction. On an
                // exception it rolls back and rethrows.
                dataCenter.DBConnection.BeginTransaction();
                for (int i = 0; i < list.Count; i++)
                {
                    // The type follows the position in the sorted list. A single point becomes
                    // StartPoint, because the first test wins.
                    VerticalPviType pviType = (i == 0) ? VerticalPviType.StartPoint
                                            : (i == list.Count - 1) ? VerticalPviType.EndPoint : VerticalPviType.IntermediatePoint;
                    // Only rows whose type changed are written.
                    if (list[i].PVItype != pviType)
                    {
                        list[i].PVItype = pviType;
                        list[i].UpdateToDB(dataCenter.DBConnection);
                    }
                }
                if (list.Count > 0)
                {
                    // Example: points at 20, 50 and 130 give a start of 20 and a length of 110.
                    // With no points, the vertical row is left as it was.
                    dataCenter.Vertical.CumulativeDist = list[0].CumulativeDist;
                    dataCenter.Vertical.Length = list[list.Count - 1].CumulativeDist - list[0].CumulativeDist;
                    dataCenter.Vertical.UpdateToDB(dataCenter.DBConnection);
                }
                dataCenter.DBConnection.CommitTransaction();
            }
            catch
            {
                dataCenter.DBConnection.RollBackTransaction();
                throw;
            }
            // The cached list is replaced only after the commit, so on failure DataCenter keeps
            // its previous points.
            dataCenter.PVIPntList = list;
            return true;
        }

        /// <summary>
        /// 縦断線形を確かめて（変化点が2点以上、各変化点の曲線が前後の変化点と重ならない）整えて格納します。
        /// 誤りがあればメッセージを出して false です。
        /// </summary>
        public static bool CheckEditData(DataCenter dataCenter)
        {
            List<DbPVIPnt> list = GetPVIList(dataCenter);
            // Fewer than two points cannot form a vertical. The warning reuses the start/end curve
            // message.
            if (list.Count < 2)
            {
                MesBox.ShowWarning(Properties.Resources.RoadPlanVerticalMessage_NotPermitVerticalStartEndCurve);
                return false;
            }
            foreach (DbPVIPnt pvi in list)
            {
                // Each stored point is rechecked as if it were being entered. A point with only a
                // radius counts as Curve but passes VCL as its length, so its own half-length is 0
                // here. Its curve is still measured, through GetCurveLength, when it is a
                // neighbour.
                InputElementType type = IsVerticalTypeLine(pvi) ? InputElementType.Line : InputElementType.Curve;
                string message = CheckInputDataMain(list, pvi, type, pvi.VCL, pvi.PH, pvi.CumulativeDist);
                if (message != null)
                {
                    MesBox.ShowWarning(message);
                    return false;
                }
            }
            // Types and extent are written only after every point passes.
            return CheckAndUpdate(dataCenter);
        }

        /// <summary>
        /// 中心線の要素点の標高を縦断線形から求めて格納します（縦断の範囲外の点はそのままです）。
        /// </summary>
        public static bool CalcCenterLineElevation(DataCenter dataCenter)
        {
            List<DbPVIPnt> list = GetPVIList(dataCenter);
            // At least two points are needed. Without a horizontal there are no element points to
            // update.
            if (list.Count < 2 || dataCenter.Horizontal == null)
            {
                return false;
            }
            List<DbElementPnt> pnts = DbElementPnt.GetElementPntListFromDB(dataCenter.DBConnection, dataCenter.Horizontal.HorizontalID);
            if (pnts == null)
            {
                return false;
            }
            foreach (DbElementPnt pnt in pnts)
            {
                // Points without a cumulative distance are skipped. So are points for which the
                // calculator gives no value, which keeps their stored height.
                Distance z = pnt.CumulativeDist.HasValue ? Calculation.RoadCalculator.CalcElevation(pnt.CumulativeDist, list, false) : Distance.DataEmpty;
                if (z.HasValue)
                {
                    // Only the height changes; north and east are carried over.
                    pnt.CoordValue = new Coordinate(pnt.CoordValue.N, pnt.CoordValue.E, z);
                    pnt.UpdateToDB(dataCenter.DBConnection);
                }
            }
            // Returns true even when no point received a height.
            return true;
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// Never returns null; with no stored vertical the list is empty. The list is sorted in
        /// place, which Find and FindLast in CheckInputDataMain rely on.
        /// </summary>
        private static List<DbPVIPnt> GetPVIList(DataCenter dataCenter)
        {
            List<DbPVIPnt> list = null;
            if (dataCenter != null && dataCenter.Vertical != null && dataCenter.Vertical.VerticalID != 0)
            {
                list = DbPVIPnt.GetPVIPntListFromDB(dataCenter.DBConnection, dataCenter.Vertical.VerticalID);
            }
            list = list ?? new List<DbPVIPnt>();
            list.Sort(DbPVIPnt.CompareByCumulativeDist);
            return list;
        }

        /// <summary>
        /// 入力の誤りのメッセージ（誤りが無ければ null）
        /// </summary>
        internal static string CheckInputDataMain(List<DbPVIPnt> list, DbPVIPnt editPviPnt, InputElementType type, Distance length,
                                                  Distance elevation, Distance cumulativeDist)
        {
            // Height and cumulative distance are both required. Length only matters through half
            // below.
            if (!elevation.HasValue || !cumulativeDist.HasValue)
            {
                return Properties.Resources.CommonMessage_CheckInputData;
            }
            // The point being edited is left out by ID, so it does not collide with its own stored
            // row.
            List<DbPVIPnt> others = list.FindAll(p => editPviPnt == null || p.PVIPntID != editPviPnt.PVIPntID);
            // Two points closer than Tolerance count as the same station.
            if (others.Exists(p => System.Math.Abs(p.CumulativeDist - cumulativeDist) < Tolerance))
            {
                return Properties.Resources.RoadPlanXSectionMessage_SameCumulativeDistExistsHere;
            }
            // Because the list is sorted, FindLast gives the nearest point behind and Find the
            // nearest point ahead.
            DbPVIPnt prev = others.FindLast(p => p.CumulativeDist < cumulativeDist);
            DbPVIPnt next = others.Find(p => p.CumulativeDist > cumulativeDist);
            // half is the reach of this curve on each side of the point; a line point has 0.
            double half = (type == InputElementType.Curve && length.HasValue) ? length / 2.0 : 0.0;

            // A curve needs points on both sides, so it is refused at the first or last position.
            if (half > 0.0 && (prev == null || next == null))
            {
                return Properties.Resources.RoadPlanVerticalMessage_NotPermitVerticalStartEndCurve;
            }
            if (prev != null)
            {
                double prevHalf = IsVerticalTypeLine(prev) ? 0.0 : GetCurveLength(prev, others) / 2.0;
                // The tests run in this order: this curve reaches back past prev, prev's curve
                // reaches past this point, or the two curves overlap. Example: prev at 60 with VCL
                // 50 and this point at 100 with VCL 40 pass the first two tests. The third fails
                // because 85 > 80.0005, so CrossPrevCurve is returned.
                if (half > 0.0 && cumulativeDist - half < prev.CumulativeDist - Tolerance)
                {
                    return Properties.Resources.RoadPlanVerticalMessage_CrossPrev;
                }
                if (prevHalf > 0.0 && prev.CumulativeDist + prevHalf > cumulativeDist + Tolerance)
                {
                    return Properties.Resources.RoadPlanVerticalMessage_ExistCrossPrev;
                }
                if (half > 0.0 && prevHalf > 0.0 && prev.CumulativeDist + prevHalf > cumulativeDist - half + Tolerance)
                {
                    return Properties.Resources.RoadPlanVerticalMessage_CrossPrevCurve;
                }
            }
            if (next != null)
            {
                // Two reach checks toward the next point: this curve passing it, or its curve
                // reaching back past this point.
                double nextHalf = IsVerticalTypeLine(next) ? 0.0 : GetCurveLength(next, others) / 2.0;
                if (half > 0.0 && cumulativeDist + half > next.CumulativeDist + Tolerance)
                {
                    return Properties.Resources.RoadPlanVerticalMessage_CrossNext;
                }
                if (nextHalf > 0.0 && next.CumulativeDist - nextHalf < cumulativeDist - Tolerance)
                {
                    return Properties.Resources.RoadPlanVerticalMessage_ExistCrossNext;
                }
            }
            return null;
        }

        /// <summary>
        /// 縦断曲線長（VCL が無ければ半径 × 勾配差）
        /// </summary>
        private static double GetCurveLength(DbPVIPnt pvi, List<DbPVIPnt> list)
        {
            // A positive VCL takes precedence over any radius.
            if (pvi.VCL.HasValue && pvi.VCL > 0.0)
            {
                return pvi.VCL;
            }
            int index = list.IndexOf(pvi);
            // A first or last entry, a point absent from the list (IndexOf gives -1), or no
            // positive radius gives 0.
            if (index <= 0 || index >= list.Count - 1 || !(pvi.VCR.HasValue && pvi.VCR > 0.0))
            {
                return 0.0;
            }
            // The grades are rise over run to each neighbour. Example: PH 8 at 0, 10 at 100 and 9
            // at 200 give g1 0.02 and g2 -0.01. With VCR 1000 this gives 1000 × 0.03 = 30.
            double g1 = (pvi.PH - list[index - 1].PH) / (pvi.CumulativeDist - list[index - 1].CumulativeDist);
            double g2 = (list[index + 1].PH - pvi.PH) / (list[index + 1].CumulativeDist - pvi.CumulativeDist);
            return pvi.VCR * System.Math.Abs(g2 - g1);
        }

        #endregion
    }
}
