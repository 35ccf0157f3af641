/*
 * Edits the elements and element points of the horizontal alignment selected in DataCenter and
 * writes each change to the database. The constructor and Reload load the elements and order the
 * points so that point i is the start of element i and point i+1 is its end. The store steps keep
 * GmElementList and ElementPntList in that shape. The Check methods validate input and show
 * errors; the matching Add, Insert and Edit methods then store one element through StoreElement
 * and pass this instance to ElementCalc or BearingDistCalc for recalculation. UpdateHorizontal
 * sums element lengths into the alignment's length and end station, then refreshes DataCenter.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 平面線形（中心線）の入力・編集
    /// 線形は始点（要素点0）から、要素 i が要素点 i から要素点 i+1 までを結ぶ形で並びます。
    /// 入力を確認して DB に格納し、線形全体の再計算は IPCalc / ElementCalc / BearingDistCalc が行います。
    /// </summary>
    public class CenterLineTool
    {
        #region 定数定義

        /// <summary>
        /// 同じ点とみなす距離
        /// </summary>
        internal const double SamePointRange = 0.0005;

        #endregion

        /// <summary>
        /// 入力する要素の種類
        /// </summary>
        public enum InputElementType
        {
            Line,
            CurveRight,
            CurveLeft,
            ClothoidRight,
            ClothoidLeft,
            /// <summary>
            /// End adds no element: StoreElement returns true without storing anything, and
            /// CheckBearingAddData skips the length check for it.
            /// </summary>
            End,
        }

        #region コンストラクタ

        /// <summary>
        /// 選択中の平面線形の要素と要素点を読み込みます。
        /// </summary>
        public CenterLineTool(DataCenter dataCenter)
        {
            DataCenter = dataCenter;
            // Horizontal is read from DataCenter only here; UpdateHorizontal later assigns it back
            // to DataCenter.Horizontal.
            Horizontal = (dataCenter != null) ? dataCenter.Horizontal : null;
            // Reload runs even with a null DataCenter, so both lists exist, possibly empty, before
            // any other member uses them.
            Reload();
        }

        #endregion

        #region プロパティ

        public DataCenter DataCenter { get; private set; }

        public DbHorizontal Horizontal { get; private set; }

        /// <summary>
        /// 線形要素（線形の順）
        /// </summary>
        public List<DbGmElement> GmElementList { get; private set; }

        /// <summary>
        /// 要素点（線形の順：始点、各要素の終点）
        /// </summary>
        public List<DbElementPnt> ElementPntList { get; private set; }

        /// <summary>
        /// IP法の計算結果（IPCalc.CalcCenterLine が作り、IPCalc.CreateDataAddToDB が格納する）
        /// </summary>
        internal IPCalc.Plan IPPlan { get; set; }

        /// <summary>
        /// Has no null guard of its own. Horizontal is null whenever DataCenter is null, so the
        /// Horizontal checks in the public methods also cover this.
        /// </summary>
        internal DBConnection DBConnection
        {
            get { return DataCenter.DBConnection; }
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// 始点の入力を確認します。
        /// </summary>
        public bool CheckStartPoint(SurveyCoordinate coord, Distance cumulativeDist)
        {
            if (Horizontal == null)
            {
                return false;
            }
            // Only the 2D position is checked here; Z is not examined.
            if (coord == null || !coord.Coordinate.IsExist2D())
            {
                MesBox.ShowError(Properties.Resources.RoadPlanMessage_SelectStartPoint);
                return false;
            }
            if (!cumulativeDist.HasValue)
            {
                MesBox.ShowError(Properties.Resources.RoadPlanMessage_InputCumulative);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 始点（要素点0）と始点の累加距離・IPへの方向角と距離を格納します。
        /// editElemPnt が null のときは新しい始点を作ります。
        /// </summary>
        public bool AddStartPoint(DbElementPnt editElemPnt, SurveyCoordinate coord, Distance cumulativeDist, Angle angle, Distance distance)
        {
            if (Horizontal == null || coord == null)
            {
                return false;
            }
            // The alignment holds the starting distance and tangent angle; CalcBearingTangentAngle
            // falls back to that angle when there are no elements.
            Horizontal.CumulativeDist = cumulativeDist;
            Horizontal.TangentAngle = angle;
            Horizontal.LengthToIP = distance;
            Horizontal.UpdateToDB(DBConnection);

            // When the caller passes no point, the point at position 0 is reused if one exists, so
            // a second call updates the start rather than adding another.
            DbElementPnt start = editElemPnt ?? Util.Find(ElementPntList, 0);
            if (start == null)
            {
                start = NewElementPnt(coord, cumulativeDist);
                start.AddToDB(DBConnection);
                // Inserted at position 0 so the start stays first in ElementPntList.
                ElementPntList.Insert(0, start);
            }
            else
            {
                SetCoordinate(start, coord);
                start.CumulativeDist = cumulativeDist;
                start.UpdateToDB(DBConnection);
            }
            // 最初の要素の累加距離は始点に合わせる
            DbGmElement first = Util.Find(GmElementList, 0);
            if (first != null)
            {
                first.CumulativeDist = cumulativeDist;
                first.UpdateToDB(DBConnection);
            }
            return true;
        }

        /// <summary>
        /// 要素法の入力（終点の座標と半径・パラメータ）を確認します。editElemPnt は編集する要素の終点です。
        /// </summary>
        public bool CheckElementAddData(DbElementPnt editElemPnt, InputElementType type, SurveyCoordinate coord, Distance r1, Distance a, Distance r2)
        {
            if (Horizontal == null || Util.Find(ElementPntList, 0) == null)
            {
                MesBox.ShowError(Properties.Resources.RoadPlanMessage_SelectStartPoint);
                return false;
            }
            if (coord == null || !coord.Coordinate.IsExist2D())
            {
                MesBox.ShowError(Properties.Resources.RoadPlanMessage_SelectEndPoint);
                return false;
            }
            // 始点と同じ点は終点にできない
            int endIndex = (editElemPnt != null) ? ElementPntList.FindIndex(p => p.ElementPntID == editElemPnt.ElementPntID) : ElementPntList.Count;
            DbElementPnt prev = Util.Find(ElementPntList, endIndex - 1);
            // Only horizontal distance is compared, so two points 0.0004 apart in plan count as
            // the same even if their Z differs.
            if (prev != null && prev.CoordValue.CalcHorizontalDistance(coord.Coordinate) < SamePointRange)
            {
                MesBox.ShowError(Properties.Resources.RoadPlanMessage_CannotSetSameStartEnd);
                return false;
            }
            return CheckParameter(type, r1, a, r2);
        }

        /// <summary>
        /// 方向角・距離法の入力（長さと半径・パラメータ）を確認します。クロソイドの長さは A と半径から決まります。
        /// </summary>
        public bool CheckBearingAddData(InputElementType type, Distance length, Distance r1, Distance a, Distance r2)
        {
            if (Horizontal == null || Util.Find(ElementPntList, 0) == null)
            {
                MesBox.ShowError(Properties.Resources.RoadPlanMessage_SelectStartPoint);
                return false;
            }
            // A clothoid's length comes from A and the radii, and End needs none, so only lines
            // and circular curves need a positive length here.
            if (!IsClothoid(type) && type != InputElementType.End && !(length.HasValue && length > 0.0))
            {
                MesBox.ShowError(Properties.Resources.CommonMessage_CheckInputData);
                return false;
            }
            return CheckParameter(type, r1, a, r2);
        }

        /// <summary>
        /// 要素法：editElemPnt（要素の終点）があればその要素を、無ければ最後に要素を追加して線形を再計算します。
        /// </summary>
        public bool AddElementData(DbElementPnt editElemPnt, InputElementType type, SurveyCoordinate coord, Distance r1, Distance a, Distance r2)
        {
            // Angle and length are passed empty. Index -1 appends a new element, unless
            // editElemPnt is given, in which case that element is edited.
            if (!StoreElement(editElemPnt, type, coord, Angle.DataEmpty, Distance.DataEmpty, r1, a, r2, -1))
            {
                return false;
            }
            // The whole alignment is recomputed by ElementCalc.CalcCenterLine from this tool, and
            // its result is returned as is.
            return ElementCalc.CalcCenterLine(this);
        }

        /// <summary>
        /// 要素法：要素 index の前に要素を挿入して線形を再計算します。
        /// </summary>
        public bool InsertElementData(DbElementPnt editElemPnt, InputElementType type, SurveyCoordinate coord, Distance r1, Distance a, Distance r2, int index)
        {
            if (!StoreElement(editElemPnt, type, coord, Angle.DataEmpty, Distance.DataEmpty, r1, a, r2, index))
            {
                return false;
            }
            return ElementCalc.CalcCenterLine(this);
        }

        /// <summary>
        /// 方向角・距離法：要素を編集して線形を再計算します。
        /// </summary>
        public bool EditBearingData(DbElementPnt editElemPnt, InputElementType type, SurveyCoordinate coord, Angle angle, Distance length, Distance r1, Distance a, Distance r2)
        {
            // Editing without a target point is refused here, whereas AddBearingData accepts a
            // null point and appends.
            if (editElemPnt == null || !StoreElement(editElemPnt, type, coord, angle, length, r1, a, r2, -1))
            {
                return false;
            }
            return BearingDistCalc.CalcCenterLine(this);
        }

        /// <summary>
        /// 方向角・距離法：最後に要素を追加して線形を再計算します。
        /// </summary>
        public bool AddBearingData(DbElementPnt editElemPnt, InputElementType type, SurveyCoordinate coord, Angle angle, Distance length, Distance r1, Distance a, Distance r2)
        {
            if (!StoreElement(editElemPnt, type, coord, angle, length, r1, a, r2, -1))
            {
                return false;
            }
            return BearingDistCalc.CalcCenterLine(this);
        }

        /// <summary>
        /// 方向角・距離法：要素 index の前に要素を挿入して線形を再計算します。
        /// </summary>
        public bool InsertBearingData(DbElementPnt editElemPnt, InputElementType type, SurveyCoordinate coord, Angle angle, Distance length, Distance r1, Distance a, Distance r2, int index)
        {
            if (!StoreElement(editElemPnt, type, coord, angle, length, r1, a, r2, index))
            {
                return false;
            }
            return BearingDistCalc.CalcCenterLine(this);
        }

        /// <summary>
        /// 方向角・距離法：前の要素点から方向角 angle・長さ length で要素を作ったときの終点を求めます。
        /// editGmElem があればその要素の始点から、index が 0 以上ならその位置の要素点から、それ以外は最後の要素点からです。
        /// </summary>
        public RoadPositionInfo CalcBearingData(DbGmElement editGmElem, int index, InputElementType type, Angle angle, Distance length, Distance r1, Distance a, Distance r2)
        {
            DbElementPnt start;
            // A GmElementID of 0 marks an element not yet stored; it is treated like no element,
            // and index or the last point is used instead.
            if (editGmElem != null && editGmElem.GmElementID != 0)
            {
                // Looked up by ID because the element records its start point by ElementPntID, not
                // by position.
                start = ElementPntList.Find(p => p.ElementPntID == editGmElem.StartPntID);
            }
            else if (index >= 0)
            {
                start = Util.Find(ElementPntList, index);
            }
            else
            {
                start = Util.Find(ElementPntList, ElementPntList.Count - 1);
            }
            if (start == null || !angle.HasValue)
            {
                return null;
            }
            // A temporary element that is never stored; it exists only to run the coordinate
            // calculation from start.
            DbGmElement gm = new DbGmElement();
            SetElementType(gm, type, r1, a, r2);
            gm.TangentAngle = angle;
            gm.Length = IsClothoid(type) ? CalcClothoidLength(r1, a, r2) : length;
            // A start without a distance counts as 0. The end is then sought at start distance
            // plus length, e.g. 120 + 35 = 155.
            gm.CumulativeDist = start.CumulativeDist.HasValue ? start.CumulativeDist : (Distance)0.0;
            gm.StartPntID = start.ElementPntID;
            // Lines and curves with no positive length stop here, as does a clothoid whose length
            // cannot be derived; both return null.
            if (!(gm.Length.HasValue && gm.Length > 0.0))
            {
                return null;
            }
            // Evaluates the one-point, one-element alignment at that element's end distance.
            return RoadCalculator.CalcCoordinate(gm.CumulativeDist + gm.Length, (Distance)0.0, new List<DbElementPnt> { start },
                                                 new List<DbGmElement> { gm }, null, true, false);
        }

        /// <summary>
        /// 要素 index の終点の接線方向角（index が負のときは最後の要素）。要素が無ければ始点の方向角です。
        /// </summary>
        public static Angle CalcBearingTangentAngle(DataCenter dataCenter, int index)
        {
            // Builds a fresh tool, so the result reflects what is in the database now.
            CenterLineTool tool = new CenterLineTool(dataCenter);
            if (tool.GmElementList.Count == 0)
            {
                return (tool.Horizontal != null) ? tool.Horizontal.TangentAngle : Angle.DataEmpty;
            }
            // Any out-of-range index, not only a negative one, falls back to the last element. For
            // example, index 7 with 3 elements uses element 2.
            if (index < 0 || index >= tool.GmElementList.Count)
            {
                index = tool.GmElementList.Count - 1;
            }
            DbGmElement gm = tool.GmElementList[index];
            if (!gm.CumulativeDist.HasValue || !gm.Length.HasValue)
            {
                return Angle.DataEmpty;
            }
            // Evaluated on the full alignment at the chosen element's end distance.
            RoadPositionInfo info = RoadCalculator.CalcCoordinate(gm.CumulativeDist + gm.Length, (Distance)0.0, tool.ElementPntList,
                                                                  tool.GmElementList, null, true, true);
            return (info != null) ? info.TangentLineAngle : Angle.DataEmpty;
        }

        #endregion

        #region 内部処理

        /// <summary>
        /// DB から要素と要素点を読み直し、要素点を線形の順に並べます。
        /// </summary>
        internal void Reload()
        {
            // New lists are created first, so a missing alignment leaves empty lists rather than
            // stale ones.
            GmElementList = new List<DbGmElement>();
            ElementPntList = new List<DbElementPnt>();
            if (DataCenter == null || Horizontal == null)
            {
                return;
            }
            // A null from either query becomes an empty list.
            GmElementList = DbGmElement.GetGmElementListFromDB(DBConnection, Horizontal.HorizontalID) ?? new List<DbGmElement>();
            List<DbElementPnt> pnts = DbElementPnt.GetElementPntListFromDB(DBConnection, Horizontal.HorizontalID) ?? new List<DbElementPnt>();
            ElementPntList = OrderElementPnts(GmElementList, pnts);
        }

        /// <summary>
        /// 格納し直した要素と要素点に置き換えます。
        /// </summary>
        internal void SetAlignment(List<DbGmElement> gmList, List<DbElementPnt> pntList)
        {
            GmElementList = gmList;
            ElementPntList = pntList;
        }

        /// <summary>
        /// 要素点を要素の順（始点、各要素の終点）に並べます。要素が無ければ累加距離の順です。
        /// </summary>
        internal static List<DbElementPnt> OrderElementPnts(List<DbGmElement> gmList, List<DbElementPnt> pnts)
        {
            List<DbElementPnt> list = new List<DbElementPnt>();
            // With no elements there is no chain to follow, so the points are ordered by
            // cumulative distance; a lone start point stays in the list.
            if (gmList == null || gmList.Count == 0)
            {
                list.AddRange(pnts);
                list.Sort(DbElementPnt.CompareByCumulativeDist);
                return list;
            }
            // The chain begins at the first element's start point. If that point is missing, the
            // list begins with the first end point instead.
            DbElementPnt start = pnts.Find(p => p.ElementPntID == gmList[0].StartPntID);
            if (start != null)
            {
                list.Add(start);
            }
            foreach (DbGmElement gm in gmList)
            {
                DbElementPnt end = pnts.Find(p => p.ElementPntID == gm.EndPntID);
                // Points never referenced as a start or end are dropped, and a point already in
                // the list is not added twice.
                if (end != null && !list.Contains(end))
                {
                    list.Add(end);
                }
            }
            return list;
        }

        /// <summary>
        /// 要素を編集（editElemPnt が要素の終点）・追加（index &lt; 0）・挿入（index の前）して DB に格納します。
        /// 要素の順は GmElementID の順なので、挿入したときは要素を並べ直して格納し直します。
        /// </summary>
        private bool StoreElement(DbElementPnt editElemPnt, InputElementType type, SurveyCoordinate coord, Angle angle, Distance length,
                                  Distance r1, Distance a, Distance r2, int index)
        {
            if (Horizontal == null || Util.Find(ElementPntList, 0) == null)
            {
                return false;
            }
            if (type == InputElementType.End)
            {
                // 終了：要素は増やさない
                return true;
            }
            // For a clothoid the length is derived from A and the radii, and the length argument
            // is ignored.
            Distance elemLength = IsClothoid(type) ? CalcClothoidLength(r1, a, r2) : length;

            if (editElemPnt != null)
            {
                // The element to edit is the one ending at editElemPnt; index is ignored in this
                // branch.
                DbGmElement gm = GmElementList.Find(g => g.EndPntID == editElemPnt.ElementPntID);
                if (gm == null)
                {
                    return false;
                }
                // Without a usable coordinate, the point keeps its position and only the element's
                // parameters change.
                if (coord != null && coord.Coordinate.IsExist2D())
                {
                    SetCoordinate(editElemPnt, coord);
                    editElemPnt.UpdateToDB(DBConnection);
                }
                SetElementType(gm, type, r1, a, r2);
                gm.TangentAngle = angle;
                gm.Length = elemLength;
                gm.UpdateToDB(DBConnection);
                return true;
            }

            // The end point is stored before the element, and the new element's EndPntID is read
            // from it after AddToDB.
            DbElementPnt endPnt = NewElementPnt(coord, Distance.DataEmpty);
            endPnt.AddToDB(DBConnection);
            DbGmElement newGm = new DbGmElement();
            newGm.HorizontalID = Horizontal.HorizontalID;
            SetElementType(newGm, type, r1, a, r2);
            newGm.TangentAngle = angle;
            newGm.Length = elemLength;
            newGm.EndPntID = endPnt.ElementPntID;

            // An out-of-range index appends, the same as -1.
            if (index < 0 || index >= GmElementList.Count)
            {
                // Appended elements start at the last point and are named by their 1-based
                // position; for example, the fourth element is named 4.
                newGm.StartPntID = ElementPntList[ElementPntList.Count - 1].ElementPntID;
                newGm.ElementName = (GmElementList.Count + 1).ToString();
                newGm.AddToDB(DBConnection);
                GmElementList.Add(newGm);
                ElementPntList.Add(endPnt);
                return true;
            }

            // 要素 index は新しい要素点から始まる
            DbGmElement next = GmElementList[index];
            // The new element takes over next's start, and next now starts at the new point.
            // Inserting at 1 therefore turns element P1→P2 into new P1→Pnew followed by Pnew→P2.
            newGm.StartPntID = next.StartPntID;
            next.StartPntID = endPnt.ElementPntID;
            List<DbGmElement> list = new List<DbGmElement>(GmElementList);
            list.Insert(index, newGm);
            // Rewriting stores both newGm and the changed next through copies; next's new
            // StartPntID reaches the database only this way.
            RewriteGmElements(list);
            // Inserting at index+1 keeps point i as the start of element i after the insert.
            ElementPntList.Insert(index + 1, endPnt);
            return true;
        }

        /// <summary>
        /// 要素を全て消して、list の順に格納し直します（GmElementID が線形の順になる）。
        /// </summary>
        internal void RewriteGmElements(List<DbGmElement> list)
        {
            try
            {
                // Deletion and re-adding share one transaction, so a failure rolls back to the old
                // elements and the exception is rethrown.
                DBConnection.BeginTransaction();
                foreach (DbGmElement gm in GmElementList)
                {
                    // Elements with ID 0 have no row to delete.
                    if (gm.GmElementID != 0)
                    {
                        DbGmElement.DeleteFromDB(DBConnection, gm.GmElementID);
                    }
                }
                List<DbGmElement> stored = new List<DbGmElement>();
                for (int i = 0; i < list.Count; i++)
                {
                    // Copies do not carry GmElementID, so each gets a new row in list order.
                    // GmElementList is replaced by these copies only after the commit succeeds.
                    DbGmElement gm = CopyElement(list[i]);
                    gm.ElementName = (i + 1).ToString();
                    gm.AddToDB(DBConnection);
                    stored.Add(gm);
                }
                DBConnection.CommitTransaction();
                GmElementList = stored;
            }
            catch
            {
                DBConnection.RollBackTransaction();
                throw;
            }
        }

        private static DbGmElement CopyElement(DbGmElement src)
        {
            DbGmElement gm = new DbGmElement();
            gm.HorizontalID = src.HorizontalID;
            gm.ElementName = src.ElementName;
            gm.StartPntID = src.StartPntID;
            gm.EndPntID = src.EndPntID;
            gm.PI_ID = src.PI_ID;
            gm.LineType = src.LineType;
            gm.LineName = src.LineName;
            gm.Direction = src.Direction;
            gm.R1 = src.R1;
            gm.R2 = src.R2;
            gm.A = src.A;
            gm.Length = src.Length;
            gm.LengthExport = src.LengthExport;
            gm.CumulativeDist = src.CumulativeDist;
            gm.TangentAngle = src.TangentAngle;
            return gm;
        }

        /// <summary>
        /// 新しい要素点（設計データ）
        /// </summary>
        internal DbElementPnt NewElementPnt(SurveyCoordinate coord, Distance cumulativeDist)
        {
            DbElementPnt pnt = new DbElementPnt();
            pnt.HorizontalID = Horizontal.HorizontalID;
            pnt.CumulativeDist = cumulativeDist;
            pnt.PointType = PointTypeT.ElementPoint;
            pnt.DataSource = DataSource.Design;
            pnt.RecordedFunction = RecordedFunction.Undefined;
            SetCoordinate(pnt, coord);
            return pnt;
        }

        private static void SetCoordinate(DbElementPnt pnt, SurveyCoordinate coord)
        {
            if (coord == null)
            {
                return;
            }
            // Z is copied as given, even though callers check only the 2D position.
            pnt.CoordValue = new Coordinate(coord.Coordinate.N, coord.Coordinate.E, coord.Coordinate.Z);
            // An empty point name leaves the existing name unchanged.
            if (!string.IsNullOrEmpty(coord.PointName))
            {
                pnt.PointCtrl.PointName = coord.PointName;
            }
        }

        /// <summary>
        /// 要素の線種・方向・半径・パラメータを入力の種類から決めます。
        /// </summary>
        internal static void SetElementType(DbGmElement gm, InputElementType type, Distance r1, Distance a, Distance r2)
        {
            switch (type)
            {
                case InputElementType.CurveRight:
                case InputElementType.CurveLeft:
                    gm.LineType = LineElementType.CurveLine;
                    // Right turns are clockwise (CW) and left turns counter-clockwise (CCW).
                    gm.Direction = (type == InputElementType.CurveRight) ? DirectionType.CW : DirectionType.CCW;
                    gm.R1 = r1;
                    // A circular curve has one radius, so R2 repeats R1 and A is 0.
                    gm.R2 = r1;
                    gm.A = (Distance)0.0;
                    break;
                case InputElementType.ClothoidRight:
                case InputElementType.ClothoidLeft:
                    gm.LineType = LineElementType.ClothoidCurveLine;
                    gm.Direction = (type == InputElementType.ClothoidRight) ? DirectionType.CW : DirectionType.CCW;
                    gm.R1 = r1;
                    gm.R2 = r2;
                    gm.A = a;
                    break;
                default:
                    gm.LineType = LineElementType.StraightLine;
                    // Straight lines have no direction and zero radii and A.
                    gm.Direction = null;
                    gm.R1 = (Distance)0.0;
                    gm.R2 = (Distance)0.0;
                    gm.A = (Distance)0.0;
                    break;
            }
        }

        internal static bool IsClothoid(InputElementType type)
        {
            return type == InputElementType.ClothoidRight || type == InputElementType.ClothoidLeft;
        }

        /// <summary>
        /// クロソイドの長さ L = A²・|1/R2 − 1/R1|（半径 0・無しは無限大）
        /// </summary>
        internal static Distance CalcClothoidLength(Distance r1, Distance a, Distance r2)
        {
            if (!(a.HasValue && a > 0.0))
            {
                return Distance.DataEmpty;
            }
            // A missing or non-positive radius counts as infinite, with curvature 0. For example,
            // A=60, no R1 and R2=200 gives 3600 × |1/200 − 0| = 18.
            double k1 = (r1.HasValue && r1 > 0.0) ? 1.0 / r1 : 0.0;
            double k2 = (r2.HasValue && r2 > 0.0) ? 1.0 / r2 : 0.0;
            double length = a * a * Math.Abs(k2 - k1);
            // Equal radii give length 0, which is returned as DataEmpty and then rejected by
            // CheckParameter.
            return (length > 0.0) ? (Distance)length : Distance.DataEmpty;
        }

        /// <summary>
        /// 半径・パラメータの確認：円曲線は半径、クロソイドは A と始終点で違う半径が要ります。
        /// </summary>
        internal static bool CheckParameter(InputElementType type, Distance r1, Distance a, Distance r2)
        {
            switch (type)
            {
                case InputElementType.CurveRight:
                case InputElementType.CurveLeft:
                    if (!(r1.HasValue && r1 > 0.0))
                    {
                        MesBox.ShowError(Properties.Resources.RoadPlanMessage_InvalidRadius);
                        return false;
                    }
                    break;
                case InputElementType.ClothoidRight:
                case InputElementType.ClothoidLeft:
                    // Negative radii are rejected even though CalcClothoidLength would treat them
                    // as infinite.
                    if (!CalcClothoidLength(r1, a, r2).HasValue || (r1.HasValue && r1 < 0.0) || (r2.HasValue && r2 < 0.0))
                    {
                        MesBox.ShowError(Properties.Resources.RoadPlanMessage_InvalidClothoidPrm);
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// 要素の長さ・累加距離・接線方向角から平面線形の延長と終点の測点を更新して格納します。
        /// </summary>
        internal void UpdateHorizontal()
        {
            // A missing start distance counts as 0.
            Distance start = Horizontal.CumulativeDist.HasValue ? Horizontal.CumulativeDist : (Distance)0.0;
            double length = 0.0;
            foreach (DbGmElement gm in GmElementList)
            {
                // Elements without a length add nothing to the total.
                if (gm.Length.HasValue)
                {
                    length += gm.Length;
                }
            }
            Horizontal.Length = (Distance)length;
            if (Horizontal.IntervalMain.HasValue && Horizontal.IntervalMain > 0.0)
            {
                double interval = Horizontal.IntervalMain;
                // The tiny epsilon keeps a value such as 199.99999999 on station 10 with interval
                // 20. For example, start 245 with interval 20 gives station 12 and added distance
                // 5.
                Horizontal.StartStationNO = (int)Math.Floor(start / interval + 1.0E-9);
                Horizontal.StartAddDist = start - Horizontal.StartStationNO * interval;
                double end = start + length;
                Horizontal.EndStationNO = (int)Math.Floor(end / interval + 1.0E-9);
                Horizontal.EndAddDist = (Distance)(end - Horizontal.EndStationNO * interval);
            }
            // The status becomes Done when there is at least one element and Fixed when there is
            // none.
            Horizontal.InputStat = (GmElementList.Count > 0) ? InputStat.Done : InputStat.Fixed;
            Horizontal.UpdateToDB(DBConnection);
            if (DataCenter != null)
            {
                DataCenter.Horizontal = Horizontal;
                // 道路の点のリストも読み直す
                if (DataCenter.CoordinateControlList != null)
                {
                    // Road coordinates are rebuilt against the updated alignment only when that
                    // list exists.
                    DataCenter.CoordinateControlList.InitialRoadCoordinate(DBConnection, Horizontal);
                }
            }
        }

        #endregion
    }
}
