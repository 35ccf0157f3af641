/*
 * Holds the state shared by SIMA road import and export: coordinates in output order, a
 * point-number map, parsed roads, and the road and element block being read. Import hands each
 * line and this context to the current SIMARoadBaseState, which returns the state for the next
 * line. RegisterRoad then turns RoadDataList and the point map into one alignment in the database.
 * Export first fills the same lists from the database in LoadRoad, then runs a new state chain
 * from SIMARoadStartState until a state returns null, collecting each state's lines.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.App;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.DataExchange
{
    /// <summary>
    /// SIMA座標＋属性(道路)の入出力コンテキスト
    /// </summary>
    /// <remarks>
    /// Import reads the A block (coordinates by point number) and the F blocks (roads made of C
    /// element blocks whose B01 lines name the points by number), then stores the main line
    /// (or centre line) as an element-method alignment with its element points, and the IPs of
    /// the IP line and of the C04 references as its PIs. Export writes the current alignment the
    /// other way round: G00, the A block of its element points and PIs, one main-line F block
    /// with a C block per geometry element, and G99.
    /// </remarks>
    public class SIMARoadContext : Context
    {
        #region CONST
        /// <summary>
        /// Passed to StreamReadLine for every line after the first during import.
        /// </summary>
        private const int TIMEOUT = 3000; // タイムアウト
        #endregion

        #region 内部クラス
        /// <summary>
        /// SIMAの点番号と座標の対応
        /// </summary>
        public class CoordPointNo
        {
            /// <summary>
            /// Pairs a SIMA point number with its coordinate, because B01 and IP references name
            /// points by number rather than by name.
            /// </summary>
            public CoordPointNo(int pointNo, DbCoordinate dbCoordinate)
            {
                PointNo = pointNo;
                DbCoordinate = dbCoordinate;
            }

            /// <summary>点番号</summary>
            public int PointNo { get; private set; }

            /// <summary>座標</summary>
            public DbCoordinate DbCoordinate { get; private set; }
        }
        #endregion

        public SIMARoadContext()
        {
            CoordinateList = new List<DbCoordinate>();
            CoordPointNoList = new List<CoordPointNo>();
            RoadDataList = new List<SIMARoadData>();
            // Import starts from this state. Export makes its own start state and leaves m_State
            // unchanged.
            m_State = new SIMARoadStartState();
            base.Initialize();
        }

        /// <summary>
        /// The state that will parse the next imported line. Each ImportExecute call replaces it.
        /// </summary>
        private SIMARoadBaseState m_State { get; set; }

        #region プロパティ
        /// <summary>
        /// 座標リスト(A01の出力順)
        /// </summary>
        public List<DbCoordinate> CoordinateList { get; private set; }

        /// <summary>
        /// 点番号と座標の対応リスト
        /// </summary>
        public List<CoordPointNo> CoordPointNoList { get; private set; }

        /// <summary>
        /// 道路リスト
        /// </summary>
        public List<SIMARoadData> RoadDataList { get; private set; }

        /// <summary>
        /// 取込中の道路(F00～F99)
        /// </summary>
        public SIMARoadData CurrentRoad { get; set; }

        /// <summary>
        /// 取込中のエレメントブロック(C00～C99)
        /// </summary>
        public SIMAElementSection CurrentSection { get; set; }
        #endregion

        #region メソッド
        /// <summary>
        /// 座標を点番号付きで追加する。点名の無い座標は点番号を点名にし、IP接頭語の点名は交点とする。
        /// </summary>
        /// <param name="dbCoordinate">座標</param>
        /// <param name="pointNo">点番号</param>
        /// <param name="prefixInfo">測点名の接頭語(IP接頭語の点を交点とする)</param>
        /// <returns>追加した場合true</returns>
        public bool AddToCoordinate(DbCoordinate dbCoordinate, int pointNo, PointPrefixInfo prefixInfo)
        {
            if (dbCoordinate == null)
            {
                return false;
            }
            // A nameless coordinate takes its point number as its name. For example, point 12
            // becomes "12".
            if (string.IsNullOrEmpty(dbCoordinate.PointCtrl.PointName))
            {
                dbCoordinate.PointCtrl.PointName = pointNo.ToString();
            }
            dbCoordinate.DataSource = DataSource.Design;
            // 接頭語が交点のものなら交点、それ以外は要素点として扱う
            bool isIP = (prefixInfo != null) && !string.IsNullOrEmpty(prefixInfo.PrefixIP)
                && dbCoordinate.PointCtrl.PointName.StartsWith(prefixInfo.PrefixIP, StringComparison.Ordinal);
            dbCoordinate.PointType = isIP ? PointTypeT.IntersectionPoint : PointTypeT.ElementPoint;

            // 同じ点番号は後の行で置き換える
            CoordPointNoList.RemoveAll(input => input.PointNo == pointNo);
            CoordinateList.RemoveAll(input => input.PointCtrl.PointName == dbCoordinate.PointCtrl.PointName);
            CoordPointNoList.Add(new CoordPointNo(pointNo, dbCoordinate));
            CoordinateList.Add(dbCoordinate);
            return true;
        }

        /// <summary>
        /// 点番号から座標を取得する
        /// </summary>
        public DbCoordinate FindCoordinate(int pointNo)
        {
            // Returns null when the number was never read. Callers treat that as a format error.
            CoordPointNo item = CoordPointNoList.Find(input => input.PointNo == pointNo);
            return (item != null) ? item.DbCoordinate : null;
        }
        #endregion

        #region インポート
        public async override Task<ImportAsyncData> Import(DataExchangeParam param, DataStream stream)
        {
            // Awaits a completed delay so the method can be async. The work then runs
            // synchronously.
            await Task.Delay(0);
            ImportAsyncData retData = new ImportAsyncData { Result = true };
            if (param == null || stream == null)
            {
                // Missing input returns success without registering anything.
                return retData;
            }
            FileSize = stream.FileSize;
            string stringLine = string.Empty;
            string nextStringLine = string.Empty;
            try
            {
                nextStringLine = Stream_ReadLine(stream);
                while (nextStringLine != string.Empty)
                {
                    // A line that fails the SIMA pattern stops the whole import, not just that
                    // line.
                    if (!System.Text.RegularExpressions.Regex.IsMatch(nextStringLine, State.RESTR_SIMA))
                    {
                        throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
                    }
                    try
                    {
                        // The current state parses the line and returns the state for the next
                        // line.
                        m_State = m_State.ImportExecute(this, param, nextStringLine);
                    }
                    catch (DataExchangeException de)
                    {
                        // The point name is taken from the state that failed, before any
                        // replacement, so the error refers to the offending line.
                        string pt = m_State.GetPointName(nextStringLine, param);
                        List<ErrorInfo> errorInfoList = retData.ErrorInfoList;
                        // If the error cannot be recorded, it is rethrown and the import stops.
                        // Otherwise the line is skipped, Result becomes false and reading
                        // continues.
                        if (!AddErrorInfoList(pt, de, ref errorInfoList))
                        {
                            throw;
                        }
                        retData.ErrorInfoList = errorInfoList;
                        retData.Result = false;
                    }
                    // Advances progress and moves the line just processed into stringLine.
                    ImportProgressReport(stream, ref stringLine, ref nextStringLine);
                    // A serial end code ends the loop after the current line is handled.
                    if (stream.EndCode)
                    {
                        break;
                    }
                    nextStringLine = StreamReadLine(stream, TIMEOUT);
                }
            }
            catch (DataExchangeException de)
            {
                // The serial end-of-data signal counts as a normal end. Every other import error
                // propagates.
                if (de.Id != DataExchangeException.DeExceptionID.ERR_SERIAL_END_CODE)
                {
                    throw;
                }
            }
            catch (TimeoutException)
            {
                // A read timeout ends a serial import normally but is an error for files.
                if (stream.Type != StreamType.Serial)
                {
                    throw;
                }
            }

            // Registration runs even after per-line errors, so the lines that parsed are still
            // stored. A missing road here throws no data.
            RegisterRoad(param.DataCenter.DBConnection);
            retData.StringLine = stringLine;
            retData.NextStringLine = nextStringLine;
            return retData;
        }

        /// <summary>
        /// 取り込んだ道路を線形としてDBに登録する
        /// </summary>
        private void RegisterRoad(DBConnection dbConnection)
        {
            // The main line is preferred, then the centre line. An IP line is used only when
            // neither exists.
            SIMARoadData mainLine = RoadDataList.Find(input => input.Type == SIMARoadData.RoadType.MAIN_LINE)
                                 ?? RoadDataList.Find(input => input.Type == SIMARoadData.RoadType.CENTER_LINE);
            SIMARoadData ipLine = RoadDataList.Find(input => input.Type == SIMARoadData.RoadType.IP_LINE);
            if (mainLine == null && ipLine == null)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
            }
            // Import refuses to add a road to a job that already has any alignment.
            List<DbAlignment> alignments = DbAlignment.GetAlignmentListFromDB(dbConnection);
            if (alignments != null && alignments.Count > 0)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_ROADDATAEXIST);
            }

            SIMARoadData road = mainLine ?? ipLine;
            var alignment = new DbAlignment();
            alignment.Name = road.Name;
            alignment.Note = string.Empty;
            // The alignment is saved first, because its generated AlignmentID becomes the
            // horizontal ID.
            alignment.AddToDB(dbConnection);

            var horizontal = new DbHorizontal();
            horizontal.HorizontalID = alignment.AlignmentID;
            horizontal.Name = road.Name;
            // A main or centre line gives an element-method alignment. An IP line alone gives an
            // IP-coordinate alignment.
            horizontal.Method = (mainLine != null) ? HorizontalMethod.Element : HorizontalMethod.IPCoord;
            horizontal.StartAddDist = road.StartAddDist;
            horizontal.IntervalMain = road.StationPitch;
            horizontal.IntervalSub = road.MiddlePitch;
            horizontal.Note = string.Empty;
            SIMAElementPoint first = (mainLine != null) ? FirstPoint(mainLine) : null;
            if (first != null)
            {
                // The starting cumulative distance comes from the first point of the first element
                // block, when there is one.
                horizontal.CumulativeDist = first.AddDist;
            }
            horizontal.AddToDB(dbConnection);

            // 交点：IPラインの構成点とC04の参照点
            var pis = new Dictionary<string, DbPI>();
            if (ipLine != null)
            {
                foreach (SIMAElementSection section in ipLine.SectionList)
                {
                    foreach (SIMAElementPoint point in section.ElementPntList)
                    {
                        AddPI(dbConnection, horizontal.HorizontalID, point, pis);
                    }
                }
            }
            else
            {
                // IPラインが無い場合はIP接頭語の座標を交点とする
                foreach (CoordPointNo item in CoordPointNoList)
                {
                    // Prefix-marked coordinates become PIs in the order their point numbers were
                    // first added.
                    if (item.DbCoordinate.PointType == PointTypeT.IntersectionPoint)
                    {
                        AddPI(dbConnection, horizontal.HorizontalID, new SIMAElementPoint(item.DbCoordinate.PointCtrl.PointName, item.PointNo, Distance.DataEmpty), pis);
                    }
                }
            }
            // An IP-coordinate alignment stores only its PIs.
            if (mainLine == null)
            {
                return;
            }

            // Element points are keyed by name, so the end point of one block is reused as the
            // start point of the next.
            var elementPnts = new Dictionary<string, DbElementPnt>();
            int index = 1;
            foreach (SIMAElementSection section in mainLine.SectionList)
            {
                SIMAElementPoint start = section.GetTopElementPoint();
                SIMAElementPoint end = section.GetTailElementPoint();
                // Each block needs two distinct end points. A block with fewer than two points
                // fails the whole registration.
                if (start == null || end == null || start == end)
                {
                    throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
                }
                DbElementPnt startPnt = AddElementPnt(dbConnection, horizontal.HorizontalID, start, elementPnts);
                DbElementPnt endPnt = AddElementPnt(dbConnection, horizontal.HorizontalID, end, elementPnts);

                var gmElement = new DbGmElement();
                gmElement.HorizontalID = horizontal.HorizontalID;
                // GM elements are named "1", "2" and so on, in block order.
                gmElement.ElementName = (index++).ToString();
                gmElement.StartPntID = startPnt.ElementPntID;
                gmElement.EndPntID = endPnt.ElementPntID;
                if (section.RefIP != null)
                {
                    DbPI pi = AddPI(dbConnection, horizontal.HorizontalID, section.RefIP, pis);
                    gmElement.PI_ID = pi.PI_ID;
                }
                SetGeometry(section, gmElement);
                // The length comes from the additional distances when both ends have one. For
                // example, 120.0 to 185.5 gives 65.5. Otherwise Length keeps its default value.
                if (start.AddDist.HasValue && end.AddDist.HasValue)
                {
                    gmElement.Length = end.AddDist - start.AddDist;
                }
                gmElement.LineName = string.Empty;
                gmElement.LengthExport = false;
                gmElement.AddToDB(dbConnection);
            }
        }

        /// <summary>
        /// エレメントブロックの線型をGM要素に設定する(半径は左曲がりが負)
        /// </summary>
        internal static void SetGeometry(SIMAElementSection section, DbGmElement gmElement)
        {
            // SIMA radii carry the turn direction in their sign. The database stores a positive
            // radius plus a direction.
            switch (section.Type)
            {
                case SIMAElementSection.SectionType.radius:
                    gmElement.LineType = LineElementType.CurveLine;
                    gmElement.R1 = Abs(section.Radius);
                    gmElement.Direction = ToDirection(section.Radius);
                    break;
                case SIMAElementSection.SectionType.clothoid:
                    gmElement.LineType = LineElementType.ClothoidCurveLine;
                    gmElement.R1 = Abs(section.StartRadius);
                    gmElement.R2 = Abs(section.EndRadius);
                    gmElement.A = (Distance)Math.Abs(section.ParamA);
                    // The direction comes from the start radius unless it is empty or 0. For
                    // example, start 0 and end -150 give R1 0, R2 150 and counter-clockwise.
                    gmElement.Direction = ToDirection(section.StartRadius.HasValue && (double)section.StartRadius != 0.0 ? section.StartRadius : section.EndRadius);
                    break;
                default:
                    gmElement.LineType = LineElementType.StraightLine;
                    break;
            }
        }

        private static Distance Abs(Distance value)
        {
            // 0(無限大)と未入力はそのまま
            return (value.HasValue) ? (Distance)Math.Abs((double)value) : value;
        }

        /// <summary>
        /// Maps -200 to CCW and 200 to CW. An empty or zero radius has no direction and gives null.
        /// </summary>
        private static DirectionType? ToDirection(Distance radius)
        {
            if (!radius.HasValue || (double)radius == 0.0)
            {
                return null;
            }
            return ((double)radius < 0.0) ? DirectionType.CCW : DirectionType.CW;
        }

        private static SIMAElementPoint FirstPoint(SIMARoadData road)
        {
            // The top point of the first block, or null when the road has no blocks.
            SIMAElementSection section = Util.Find(road.SectionList, 0);
            return (section != null) ? section.GetTopElementPoint() : null;
        }

        private DbElementPnt AddElementPnt(DBConnection dbConnection, int horizontalID, SIMAElementPoint point, Dictionary<string, DbElementPnt> elementPnts)
        {
            DbElementPnt elementPnt;
            // A name seen before returns the point already stored, with no new database row.
            if (elementPnts.TryGetValue(point.PointName ?? string.Empty, out elementPnt))
            {
                return elementPnt;
            }
            // The coordinate is looked up by SIMA point number. A B01 that refers to an unread
            // number is a format error.
            DbCoordinate coord = FindCoordinate(point.PointNo);
            if (coord == null)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }
            elementPnt = new DbElementPnt();
            SetAlignmentPoint(coord, PointTypeT.ElementPoint, elementPnt);
            elementPnt.HorizontalID = horizontalID;
            elementPnt.CumulativeDist = point.AddDist;
            elementPnt.AddToDB(dbConnection);
            // The cache is keyed by the name copied from the coordinate.
            elementPnts[elementPnt.PointCtrl.PointName] = elementPnt;
            return elementPnt;
        }

        private DbPI AddPI(DBConnection dbConnection, int horizontalID, SIMAElementPoint point, Dictionary<string, DbPI> pis)
        {
            DbPI pi;
            // Works like AddElementPnt, but for intersection points and the PI cache.
            if (pis.TryGetValue(point.PointName ?? string.Empty, out pi))
            {
                return pi;
            }
            DbCoordinate coord = FindCoordinate(point.PointNo);
            if (coord == null)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_FORMAT);
            }
            pi = new DbPI();
            SetAlignmentPoint(coord, PointTypeT.IntersectionPoint, pi);
            pi.HorizontalID = horizontalID;
            pi.AddToDB(dbConnection);
            pis[pi.PointCtrl.PointName] = pi;
            return pi;
        }

        /// <summary>
        /// Copies only the name and coordinate value. Note, source and function are reset to design
        /// values.
        /// </summary>
        private static void SetAlignmentPoint(DbCoordinate coord, int pointType, DbCoordBase output)
        {
            output.PointCtrl.PointName = coord.PointCtrl.PointName;
            output.CoordValue = coord.CoordValue;
            output.Note = string.Empty;
            output.PointType = pointType;
            output.DataSource = DataSource.Design;
            output.RecordedFunction = RecordedFunction.Undefined;
        }
        #endregion

        #region エクスポート
        /// <summary>
        /// Missing input writes nothing.
        /// </summary>
        public override void Export(DataExchangeParam param, DataStream stream)
        {
            if (param != null && stream != null)
            {
                StateMessage = Resources.DataExchangeMessage_ExportCreateData;
                ProgressReport(0, 10);

                // Fills CoordinateList, CoordPointNoList and RoadDataList, which the export states
                // then read. It throws no data when the alignment has no GM elements.
                LoadRoad(param.DataCenter);

                List<string> allStringList = new List<string>();
                // Each state returns its lines and the next state. A null state ends the file, and
                // cancel is checked after every state.
                SIMARoadBaseState state = new SIMARoadStartState();
                while (state != null)
                {
                    List<string> stringList;
                    state = state.ExportExecute(this, param, out stringList);
                    allStringList.AddRange(stringList);
                    CheckCancel();
                }
                ProgressReport(10, 99);
                double start = 10.0;
                // Spreads progress from 10 to 99 over the lines. For example, 178 lines give 0.5
                // per line. An empty list avoids dividing by zero.
                double progress = allStringList.Count != 0 ? (double)(99 - start) / (double)allStringList.Count : 99.0;
                ExportFileMain(stream, allStringList, start, progress);
                if (stream.Type == StreamType.Serial)
                {
                    // Serial output is written like a file and then followed by the end code.
                    WriteEndCode(stream);
                }
            }
        }

        /// <summary>
        /// 現在の線形(要素点、交点、GM要素)から出力データを作成する
        /// </summary>
        private void LoadRoad(DataCenter dataCenter)
        {
            DBConnection dbConnection = dataCenter.DBConnection;
            DbHorizontal horizontal = (dataCenter.Horizontal != null) ? DbHorizontal.SearchDB(dbConnection, dataCenter.Horizontal.HorizontalID) : null;
            List<DbGmElement> elements = (horizontal != null) ? DbGmElement.GetGmElementListFromDB(dbConnection, horizontal.HorizontalID) : null;
            if (Util.Find(elements, 0) == null)
            {
                throw new DataExchangeException(DataExchangeException.DeExceptionID.ERR_NODATA);
            }

            var points = new Dictionary<int, SIMAElementPoint>();
            List<DbElementPnt> elementPnts = DbElementPnt.GetElementPntListFromDB(dbConnection, horizontal.HorizontalID) ?? new List<DbElementPnt>();
            // Element points are numbered by cumulative distance before PIs. For example, three
            // element points become 1 to 3 and two PIs become 4 and 5.
            elementPnts.Sort(DbElementPnt.CompareByCumulativeDist);
            foreach (DbElementPnt pnt in elementPnts)
            {
                points[pnt.ElementPntID] = AddExportPoint(pnt, pnt.CumulativeDist);
            }
            var piPoints = new Dictionary<int, SIMAElementPoint>();
            List<DbPI> pis = DbPI.GetPIListFromDB(dbConnection, horizontal.HorizontalID);
            if (pis != null)
            {
                foreach (DbPI pi in pis)
                {
                    // PIs carry no additional distance.
                    piPoints[pi.PI_ID] = AddExportPoint(pi, Distance.DataEmpty);
                }
            }

            var road = new SIMARoadData(1, 1, horizontal.Name, SIMARoadData.RoadType.MAIN_LINE);
            road.StartAddDist = horizontal.StartAddDist;
            road.StationPitch = horizontal.IntervalMain;
            road.MiddlePitch = horizontal.IntervalSub;
            foreach (DbGmElement element in elements)
            {
                SIMAElementPoint start;
                SIMAElementPoint end;
                // An element whose start or end point is not among the alignment's element points
                // is left out of the F block.
                if (!points.TryGetValue(element.StartPntID, out start) || !points.TryGetValue(element.EndPntID, out end))
                {
                    continue;
                }
                var section = new SIMAElementSection(ToSectionType(element.LineType));
                // The direction is turned back into a sign. For example, a CCW R1 of 300 is
                // exported as -300.
                double sign = (element.Direction == DirectionType.CCW) ? -1.0 : 1.0;
                switch (section.Type)
                {
                    case SIMAElementSection.SectionType.radius:
                        section.Radius = element.R1.HasValue ? (Distance)(sign * (double)element.R1) : element.R1;
                        section.IPType = IPType.Normal;
                        break;
                    case SIMAElementSection.SectionType.clothoid:
                        // A missing clothoid parameter is written as 0.0.
                        section.ParamA = element.A.HasValue ? (double)element.A : 0.0;
                        section.StartRadius = element.R1.HasValue ? (Distance)(sign * (double)element.R1) : element.R1;
                        section.EndRadius = element.R2.HasValue ? (Distance)(sign * (double)element.R2) : element.R2;
                        break;
                }
                section.Distance = element.Length;
                SIMAElementPoint refIP;
                // The C04 reference is set only when the element's PI is among the exported
                // points.
                if (element.PI_ID.HasValue && piPoints.TryGetValue(element.PI_ID.Value, out refIP))
                {
                    section.RefIP = refIP;
                }
                section.AddToElementPoint(start);
                section.AddToElementPoint(end);
                road.AddToSectionList(section);
            }
            RoadDataList.Add(road);
        }

        private SIMAElementPoint AddExportPoint(DbCoordBase pnt, Distance addDist)
        {
            // Point numbers follow the order of calls, starting at 1, across element points and
            // PIs alike.
            int pointNo = CoordPointNoList.Count + 1;
            var coordinate = new DbCoordinate()
            {
                CoordValue = pnt.CoordValue,
                PointCtrl = { PointName = pnt.PointCtrl.PointName },
            };
            CoordPointNoList.Add(new CoordPointNo(pointNo, coordinate));
            CoordinateList.Add(coordinate);
            return new SIMAElementPoint(pnt.PointCtrl.PointName, pointNo, addDist);
        }

        /// <summary>
        /// Any element type other than curve or clothoid is exported as a straight line.
        /// </summary>
        private static SIMAElementSection.SectionType ToSectionType(LineElementType type)
        {
            switch (type)
            {
                case LineElementType.CurveLine:
                    return SIMAElementSection.SectionType.radius;
                case LineElementType.ClothoidCurveLine:
                    return SIMAElementSection.SectionType.clothoid;
                default:
                    return SIMAElementSection.SectionType.Line;
            }
        }
        #endregion
    }
}
