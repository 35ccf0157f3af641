/*
 * Provides the screen that adds or edits a pole, an offset point hung off a cross-section radial
 * measurement point, and deletes poles. Initialize builds the input items. OnInitialzeView must
 * run before DoWork: it loads ListData, the display rows of the section, and fills side, width and
 * height from the edited pole or from the saved defaults. DoWork saves the inputs as new defaults,
 * then AddEditPoleData either adds a pole under the newest measurement point or rewrites the
 * edited pole and every pole after it in the chain. DeletePoleData removes a pole only when no
 * later pole uses it as its reference.
 */
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 断面図ポール編集
    /// </summary>
    public class DataEditXSecRoadDataEditPoleView : BaseView
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ　
        /// </summary>
        /// <param name="dataCenter"></param>
        public DataEditXSecRoadDataEditPoleView(DataCenter dataCenter, DataEditXSecionData dataEditXSecionData)
        {
            // Edits the pole chain of the road data currently selected in the section edit data;
            // that object is also kept for OnInitialzeView.
            this.Data = dataEditXSecionData.SelectedRoadData;
            DataEditXSecionData = dataEditXSecionData;
            Initialize();
        }

        /// <summary>
        /// コンストラクタ　
        /// </summary>
        /// <param name="dataCenter"></param>
        public DataEditXSecRoadDataEditPoleView(DataCenter dataCenter, XSecRoadData xSecRoadData)
        {
            // This overload sets only Data; DataEditXSecionData keeps its default.
            this.Data = xSecRoadData;
            Initialize();
        }

        /// <summary>
        /// 初期化（コンストラクタ処理）
        /// </summary>
        private void Initialize()
        {
            // リスト作成
            this.ViewList = new List<BaseViewObject>();
            // Title, layout and two item lists: ViewListTop holds the fixed header rows, ViewList
            // holds the editable rows.
            this.ViewTitle = Properties.Resources.SurveyXSectionWidth_PoleManage;
            this.LayoutType = LayoutType.Normal;

            // 上位固定エリアにリスト作成
            this.ViewListTop = new List<BaseViewObject>();

            // 線形名
            this.ViewXSectionName = new ViewDetail();
            // Section name row, filled from the XSection in OnInitialzeView.
            this.ViewXSectionName.TextMain = Properties.Resources.CommonRoad_XSectionName;
            this.ViewListTop.Add(this.ViewXSectionName);

            // 点名
            this.ViewPointName = new ViewDetail();
            // Point name row: the existing pole's name when editing, or the name the new pole will
            // get.
            this.ViewPointName.TextMain = Properties.Resources.CommonDetail_PointName;
            this.ViewListTop.Add(this.ViewPointName);

            // 左右
            this.ViewRightLeft = new ViewRightLeft();
            // Side of the pole. The stored OffsetW carries the side as well, so the screen splits
            // it into this side and an unsigned width, and GetRealWidth joins them again.
            this.ViewRightLeft.TextMain = Properties.Resources.CommonRoad_HD_XSectionItemDirection;
            this.ViewList.Add(this.ViewRightLeft);

            // 幅
            this.ViewWidth = new ViewDistance();
            this.ViewWidth.TextMain = Properties.Resources.CommonRoad_HD_XSectionItem;
            // Width is entered as a magnitude only, so its range starts at 0; the side comes from
            // ViewRightLeft.
            this.ViewWidth.Min = 0.0;
            this.ViewWidth.Max = 99.99;
            this.ViewWidth.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // Stack path for the history of entered widths; GetViewData pushes to it and
            // OnSetStackItems reads from it.
            this.ViewWidth.StackPath = StackTool.GetStackPath(null, @"XSecRoad\PoleWidth");
            this.ViewList.Add(this.ViewWidth);

            // 比高
            this.ViewHeight = new ViewDistance();
            this.ViewHeight.TextMain = Properties.Resources.CommonRoad_RelativeHeight;
            // Height is relative to the reference point, so it can be negative, from -99.99 to
            // 99.99.
            this.ViewHeight.Min = -99.99;
            this.ViewHeight.Max = 99.99;
            this.ViewHeight.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            this.ViewHeight.StackPath = StackTool.GetStackPath(null, @"XSecRoad\PoleHeight");
            this.ViewList.Add(this.ViewHeight);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Section edit data that supplies the display rows in OnInitialzeView.
        /// </summary>
        private DataEditXSecionData DataEditXSecionData { get; set; }
        /// <summary>
        /// 線形名
        /// </summary>
        public ViewDetail ViewXSectionName { get; private set; }
        /// <summary>
        /// 点名
        /// </summary>
        public ViewDetail ViewPointName { get; private set; }
        /// <summary>
        /// 左右
        /// </summary>
        public ViewRightLeft ViewRightLeft { get; private set; }
        /// <summary>
        /// 幅
        /// </summary>
        public ViewDistance ViewWidth { get; private set; }
        /// <summary>
        /// 比高
        /// </summary>
        public ViewDistance ViewHeight { get; private set; }
        /// <summary>
        /// 編集対象のデータID
        /// </summary>
        public int EditPointID { get; set; }

        /// <summary>
        /// データ
        /// </summary>
        protected XSecRoadData Data { get; set; }
        #endregion

        #region メソッド

        /// <summary>
        /// Display rows of the section, loaded in OnInitialzeView. A row may carry a measurement
        /// point, a pole or both, and poles follow their reference row in list order, or in reverse
        /// order when IsReverse is set; AddEditPoleData returns false while this is null.
        /// </summary>
        protected List<XSecRoadDispData> ListData { get; set; }


        /// <summary>
        /// Saves the screen. Returns true when a pole was added or edited, and false when there is
        /// no Data or AddEditPoleData rejects the input.
        /// </summary>
        public bool DoWork()
        {
            XSecRoadData data = this.Data;
            if (data != null)
            {
                DataCenter dataCenter = this.Data.DataCenter;
                // Station of the section along the alignment; AddEditPoleData computes the road
                // centre and tangent there.
                Distance cumulativDist = this.Data.GetXSection().CumulativDist;
                // Stores the entered values as the new pole defaults and history entries before
                // saving; data is passed by ref but is not replaced.
                this.GetViewData(ref data);

                // Joins side and unsigned width into the signed width value, the reverse of the
                // split done in OnInitialzeView.
                Distance clLengthReal = StakeoutRoadSelectPointView.GetRealWidth(dataCenter, this.ViewRightLeft.Item, this.ViewWidth.Item);
                // EditPointID decides between adding (0 or less) and editing (greater than 0)
                // inside AddEditPoleData.
                bool result = AddEditPoleData(dataCenter, this.EditPointID, this.ListData, cumulativDist, clLengthReal, this.ViewHeight.Item);
                return result;
            }

            return false;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            // ポールのデフォルト値取得
            XSectionPolePrmIO prm = new XSectionPolePrmIO();
            // Reads the saved default offsets; they are used only for a new pole.
            prm.Read();

            // 単一線形名
            XSecRoadData data = this.Data;
            if (data != null)
            {
                DataCenter dataCenter = data.DataCenter;
                XSection xsec = data.GetXSection();
                // データ取得
                if (xsec != null)
                {
                    // 表示データ取得
                    this.ListData = DataEditXSecionData.GetXSecRoadDispData(dataCenter, xsec);
                }
                // Shows an empty name when the road data has no section.
                this.ViewXSectionName.TextData = xsec != null ? xsec.Name : string.Empty;

                // A positive EditPointID is the ID of an existing pole loaded from the database;
                // otherwise a new pole is being added.
                if (this.EditPointID > 0)
                {
                    // 編集のデータ取得
                    var poleData = DbXRadialMeasurePole.SearchDB(dataCenter.DBConnection, this.EditPointID);

                    // Side is derived from the stored signed OffsetW and the width row shows its
                    // absolute value, so a stored -2.5 shows as the other side with width 2.5
                    // (which side a sign means is decided by GetRealRightLeft).
                    this.ViewRightLeft.Item = StakeoutRoadSelectPointView.GetRealRightLeft(dataCenter, poleData.OffsetW);
                    this.ViewWidth.Item = (Distance)Math.Abs(poleData.OffsetW);
                    this.ViewHeight.Item = poleData.OffsetH;

                    // 点名
                    this.ViewPointName.TextData = GetPointNameEdit(dataCenter, poleData);
                }
                else
                {
                    // 新規
                    this.ViewRightLeft.Item = StakeoutRoadSelectPointView.GetRealRightLeft(dataCenter, prm.OffsetW);
                    // Same split as for editing, applied to the saved default offsets.
                    this.ViewWidth.Item = (Distance)Math.Abs(prm.OffsetW);
                    this.ViewHeight.Item = prm.OffsetH;

                    // 点名
                    var lastPnt = FindLastXRadialMeasurePnt(this.ListData);
                    // The new pole will hang under the measurement point with the highest ID, so
                    // its name is built from that point.
                    this.ViewPointName.TextData = GetPointNameNew(dataCenter, lastPnt);
                }
            }
        }

        #region private Method

        /// <summary>
        /// 編集時の点名取得
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="poleData"></param>
        /// <returns></returns>
        private static string GetPointNameEdit(DataCenter dataCenter, DbXRadialMeasurePole poleData)
        {
            // Name of an existing pole: the survey coordinate found by the pole's TS or GNSS raw
            // ID, or an empty string when none is found.
            XRadialTool tool = new XRadialTool(dataCenter);
            var coord = tool.SearchSurveyCoordinateFromRawID(poleData.TSRawID, poleData.GPSRawID);
            if (coord != null)
            {
                return coord.PointName;
            }
            return string.Empty;
        }

        /// <summary>
        /// 新規登録時の点名取得。「[親点名]-[子点番号]」
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="pnt"></param>
        /// <returns></returns>
        private static string GetPointNameNew(DataCenter dataCenter, XRadialMeasurePnt pnt)
        {
            // Builds "<parent name>-<n>" where n is one more than the number of poles the parent
            // already has. pnt is read without a null check, so a point is expected.
            XRadialTool tool = new XRadialTool(dataCenter);
            var coord = tool.SearchSurveyCoordinateFromRawID(pnt.TSRawID, pnt.GPSRawID);
            if (coord != null)
            {
                string childName = coord.PointName;

                // Stays 0 when the parent has no poles, giving suffix 1.
                int postfixNum = 0;
                if (pnt.PoleExist)
                {
                    var polePntList = tool.GetXRadialMeasurePoleList(pnt);
                    if (polePntList != null)
                    {
                        var polePnt = polePntList[polePntList.Count - 1];

                        // Count of the existing poles sets the suffix: a parent "P5" with 2 poles
                        // yields "P5-3". AddPoleData calls this before inserting, so the count
                        // excludes the new pole.
                        postfixNum = polePntList.Count;
                    }
                }
                return string.Format("{0}-{1}", childName, (postfixNum + 1).ToString());
            }
            // No name when the parent's survey coordinate cannot be found.
            return string.Empty;
        }


        /// <summary>
        /// 画面からデータ取得
        /// </summary>
        /// <param name="data"></param>
        protected void GetViewData(ref XSecRoadData data)
        {
            // ポールのデフォルト値取得
            XSectionPolePrmIO prm = new XSectionPolePrmIO();
            // Loads the defaults first so that only the offsets are changed before writing them
            // back.
            prm.Read();

            if (data != null)
            {
                // 左右
                Distance realWidth = StakeoutRoadSelectPointView.GetRealWidth(this.Data.DataCenter, this.ViewRightLeft.Item, this.ViewWidth.Item);
                // Stores the signed width, so the next new pole starts on the same side with the
                // same width.
                prm.OffsetW = realWidth;
                prm.OffsetH = this.ViewHeight.Item;

                // Writes the defaults before anything is saved to the database, so they are kept
                // even if the save is later rejected.
                prm.Write();

                // スタック更新
                this.ViewWidth.WriteStack();
                // Adds the current width and height to their history stacks.
                this.ViewHeight.WriteStack();
            }
        }

        /// <summary>
        /// 保存処理
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="editPointID"></param>
        /// <param name="listData"></param>
        /// <param name="cumulativDist"></param>
        /// <param name="clLengthReal"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public static bool AddEditPoleData(DataCenter dataCenter, int editPointID, List<XSecRoadDispData> listData,
                                              Distance cumulativDist, Distance clLengthReal, Distance height)
        {
            // Every value must be present; a missing width, height or station, or a null list,
            // returns false and writes nothing.
            if ((dataCenter != null) && (listData != null) && cumulativDist.HasValue && clLengthReal.HasValue && height.HasValue)
            {
                // Road centre coordinate and tangent angle at the section's station; both add and
                // edit compute pole coordinates from it.
                RoadPositionInfo roadPosition = GetRoadPositionInfo(dataCenter, cumulativDist);

                // An ID of 0 or less means a new pole.
                if (editPointID <= 0)
                {
                    //　新規
                    int lastTSRawID = FindLastTSRawID(listData);
                    // The highest TS and GNSS raw IDs in the list mark the most recently measured
                    // point or pole, which becomes the reference the new pole is offset from.
                    int lastGNSSRawID = FindLastGNSSRawID(listData);
                    var parentPnt = FindLastXRadialMeasurePnt(listData);

                    AddPoleData(dataCenter, roadPosition, parentPnt, lastTSRawID, lastGNSSRawID, clLengthReal, height);
                    // Returns true once AddPoleData has been called; AddPoleData itself writes
                    // nothing when the road position, the parent or the reference coordinate is
                    // missing.
                    MesBox.ShowRecordMessage();
                    return true;
                }
                else
                {
                    //　編集
                    // リストから探す
                    int poleIndex = FindXRadialMeasurePoleIndex(listData, editPointID);
                    var editPnt = FindXRadialMeasurePnt(listData, poleIndex);

                    if (editPnt != null)
                    {
                        // Rewrites the edited pole and the poles that follow it in the chain.
                        EditPoleData(dataCenter, listData, poleIndex, roadPosition, editPnt, clLengthReal, height);
                        MesBox.ShowRecordMessage();
                        return true;
                    }
                }
            }
            // Also reached when the edited pole is not in the list or its owning point cannot be
            // found.
            return false;
        }

        /// <summary>
        /// 座標計算結果取得
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="cumulativeDist"></param>
        /// <returns></returns>
        private static RoadPositionInfo GetRoadPositionInfo(DataCenter dataCenter, Distance cumulativeDist)
        {
            // Returns null when the data centre, its coordinate control list or the station is
            // missing.
            if (dataCenter != null && dataCenter.CoordinateControlList != null && cumulativeDist.HasValue)
            {
                // 道路関連のパラメータ取得
                CoordinateControlList coordList = dataCenter.CoordinateControlList;
                List<DbPVIPnt> pviList = null;
                // The PVI list is passed only when a vertical alignment is selected (VerticalID
                // not 0); otherwise null is passed.
                if (dataCenter.Vertical.VerticalID != 0)
                {
                    pviList = dataCenter.PVIPntList;
                }

                // 中心座標取得
                return RoadCalculator.CalcCoordinate(cumulativeDist, 0.0, coordList.ListEM, coordList.ListGM, pviList, dataCenter.AlignmentValid);
            }
            return null;
        }

        /// <summary>
        /// 最後の計測点
        /// </summary>
        /// <param name="listData"></param>
        /// <returns></returns>
        private static XRadialMeasurePnt FindLastXRadialMeasurePnt(List<XSecRoadDispData> listData)
        {
            // Returns the measurement point with the highest XRadialMeasurePntID, or null for a
            // null list.
            if (listData != null)
            {
                List<XSecRoadDispData> data = listData.FindAll((input) => { return (input.XRadialMeasurePnt != null); });
                if (data != null)
                {
                    // Sorts descending by ID so that index 0 holds the highest: IDs 3, 7, 5 sort
                    // to 7, 5, 3 and 7 is returned.
                    data.Sort((a, b) =>
                    {
                        return (b.XRadialMeasurePnt.XRadialMeasurePntID - a.XRadialMeasurePnt.XRadialMeasurePntID);
                    });
                    var last = Util.Find(data, 0);
                    return last.XRadialMeasurePnt;
                }
            }
            return null;
        }

        /// <summary>
        /// 最終のTSRawIDを探す
        /// </summary>
        /// <param name="listData"></param>
        /// <returns></returns>
        private static int FindLastTSRawID(List<XSecRoadDispData> listData)
        {
            // Highest TS raw ID in the list, or 0 when no row has one.
            int lastTSRawID = 0;

            if (listData != null)
            {
                foreach (var val in listData)
                {
                    // For each row the measurement point is checked first; the pole is checked
                    // only when the row has no point or the point has no TS ID. Rows with a point
                    // TS 12 and a pole TS 15 give 15.
                    if ((val.XRadialMeasurePnt != null) && (val.XRadialMeasurePnt.TSRawID.HasValue))
                    {
                        if (lastTSRawID < val.XRadialMeasurePnt.TSRawID.GetValueOrDefault())
                        {
                            lastTSRawID = val.XRadialMeasurePnt.TSRawID.Value;
                        }
                    }
                    else if ((val.XRadialMeasurePole != null) && (val.XRadialMeasurePole.TSRawID.HasValue))
                    {
                        if (lastTSRawID < val.XRadialMeasurePole.TSRawID.GetValueOrDefault())
                        {
                            lastTSRawID = val.XRadialMeasurePole.TSRawID.Value;
                        }
                    }
                }
            }
            return lastTSRawID;
        }

        /// <summary>
        /// 最終のGNSSRawIDを探す
        /// </summary>
        /// <param name="listData"></param>
        /// <returns></returns>
        private static int FindLastGNSSRawID(List<XSecRoadDispData> listData)
        {
            // Same search as FindLastTSRawID, for the GNSS raw IDs.
            int lastGNSSRawID = 0;

            if (listData != null)
            {
                foreach (var val in listData)
                {
                    if ((val.XRadialMeasurePnt != null) && (val.XRadialMeasurePnt.GPSRawID.HasValue))
                    {
                        if (lastGNSSRawID < val.XRadialMeasurePnt.GPSRawID.GetValueOrDefault())
                        {
                            lastGNSSRawID = val.XRadialMeasurePnt.GPSRawID.Value;
                        }
                    }
                    else if ((val.XRadialMeasurePole != null) && (val.XRadialMeasurePole.GPSRawID.HasValue))
                    {
                        if (lastGNSSRawID < val.XRadialMeasurePole.GPSRawID.GetValueOrDefault())
                        {
                            lastGNSSRawID = val.XRadialMeasurePole.GPSRawID.Value;
                        }
                    }
                }
            }
            return lastGNSSRawID;
        }

        /// <summary>
        /// 座標編集
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="roadPosition"></param>
        /// <param name="parentPnt"></param>
        /// <param name="lastTSRawID"></param>
        /// <param name="lastGNSSRawID"></param>
        /// <param name="poleWidth"></param>
        /// <param name="poleHeight"></param>
        private static void AddPoleData(DataCenter dataCenter, RoadPositionInfo roadPosition, XRadialMeasurePnt parentPnt,
                                      int lastTSRawID, int lastGNSSRawID, Distance poleWidth, Distance poleHeight)
        {
            // Writes nothing when the road position or the parent point is missing.
            if ((dataCenter != null) && (roadPosition != null) && (parentPnt != null))
            {
                // 計測座標
                XRadialTool tool = new XRadialTool(dataCenter);
                // Reference coordinate: the point or pole measured last, found by the highest raw
                // IDs.
                var sc = tool.SearchSurveyCoordinateFromRawID(lastTSRawID, lastGNSSRawID);
                if (sc != null)
                {

                    // 座標計算
                    Coordinate point = XSecRoadCalc.CalcPoleCoord(sc.Coordinate, roadPosition.TangentLineAngle, poleWidth, poleHeight);
                    // 結果取得
                    FromXSectionResult result;
                    // Projects the pole onto the cross-section to get its distance from the centre
                    // line.
                    XSecRoadCalc.Calc(point, roadPosition.CenterCoord, roadPosition.TangentLineAngle, out result);

                    // 親ポインタ以下
                    XRadialMeasurePole pole = new XRadialMeasurePole();
                    // Links the pole to its parent measurement point and stores the offsets and
                    // the computed values.
                    pole.XRadialMeasurePntID = parentPnt.XRadialMeasurePntID;
                    pole.OffsetH = poleHeight;
                    pole.OffsetW = poleWidth;
                    pole.CLLength = result.FromCenterLine;
                    pole.Height = point.Z;

                    SurveyCoordinate spnt = new SurveyCoordinate(point);
                    // Named before the insert, so the parent's pole count still excludes this
                    // pole.
                    spnt.PointName = GetPointNameNew(dataCenter, parentPnt);

                    // TS wins when both raw IDs exist; with neither, no pole record is added but
                    // the parent is still updated below.
                    if (lastTSRawID > 0)
                    {
                        TSRawData measureData = new TSRawData();
                        // ステーション取得
                        Station station = null;
                        // When no station is set up now, the station is taken from the TS raw
                        // record the reference came from; if that record is missing, station stays
                        // null.
                        if (!dataCenter.CurrentStation.SetupDone)
                        {
                            var DBTSRawData = DbTSRawData.SearchDB(dataCenter.DBConnection, lastTSRawID);
                            if (DBTSRawData != null)
                            {
                                station = StationControl.SearchDB(dataCenter, DBTSRawData.StationID);
                            }
                        }
                        else
                        {
                            station = dataCenter.CurrentStation;
                        }
                        XRadialMeasureControl.AddToDBXRadialMeasurePole(dataCenter, station, pole, spnt, measureData);
                    }
                    else if (lastGNSSRawID > 0)
                    {
                        // A GNSS pole always uses the current station.
                        GNSSRawData measureData = new GNSSRawData();
                        Station station = dataCenter.CurrentStation;
                        XRadialMeasureControl.AddToDBXRadialMeasurePole(dataCenter, station, pole, spnt, measureData);
                    }

                    // Marks the parent as having poles so that GetPointNameNew counts them next
                    // time.
                    parentPnt.PoleExist = true;
                    XRadialMeasureControl.UpdateToDBXRadialMeasurePnt(dataCenter, parentPnt);
                }
            }
        }

        /// <summary>
        /// 編集対象のリストインデックスを特定
        /// </summary>
        /// <param name="listData"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private static int FindXRadialMeasurePoleIndex(List<XSecRoadDispData> listData, int id)
        {
            // Row index of the pole with the given ID, or -1 when the ID is 0 or less, the list is
            // null or no row matches.
            if ((listData != null) && (id > 0))
            {
                return listData.FindIndex((inptut) =>
                {
                    return (inptut.XRadialMeasurePole != null) && (inptut.XRadialMeasurePole.XRadialMeasurePoleID == id);
                });
            }
            return -1;
        }

        /// <summary>
        /// 計測点が含む計測点取得
        /// </summary>
        /// <param name="listData"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        protected static XRadialMeasurePnt FindXRadialMeasurePnt(List<XSecRoadDispData> listData, int index)
        {
            // For a row with a measurement point, returns that point; for a pole row, returns its
            // owning point; out of range gives null.
            if ((0 <= index) && (index < listData.Count))
            {
                var data = listData[index];
                if (data.XRadialMeasurePnt != null)
                {
                    return data.XRadialMeasurePnt;
                }
                else if (data.XRadialMeasurePole != null)
                {

                    // A pole row without a point of its own resolves the owner through the pole's
                    // XRadialMeasurePntID.
                    return FindXRadialMeasurePntMain(data.XRadialMeasurePole, listData);
                }
            }
            return null;
        }

        /// <summary>
        /// ポールが含む計測点取得
        /// </summary>
        /// <param name="input"></param>
        /// <param name="listData"></param>
        /// <returns></returns>
        protected static XRadialMeasurePnt FindXRadialMeasurePntMain(XRadialMeasurePole input, List<XSecRoadDispData> listData)
        {
            // Linear search for the list row whose measurement point has the pole's parent ID;
            // null when not listed.
            foreach (var val in listData)
            {
                if ((val.XRadialMeasurePnt != null) && (val.XRadialMeasurePnt.XRadialMeasurePntID == input.XRadialMeasurePntID))
                {
                    return val.XRadialMeasurePnt;
                }
            }
            return null;
        }

        // 編集処理
        private static void EditPoleData(DataCenter dataCenter, List<XSecRoadDispData> listData, int index, 
                                      RoadPositionInfo roadPosition, XRadialMeasurePnt pnt,
                                      Distance poleWidth, Distance poleHeight)
        {
            // startFlag latches once the edited pole is reached; isNext turns true after the first
            // rewrite so that later poles keep their own offsets.
            bool startFlag = false;
            bool isNext = false;        // ループ2回目以上動作フラグ
            // Reverse direction means the reference row is the next row, not the previous one.
            bool isReverse = IsReverse(listData, index);

            // Poles of the owning point, in database order. Each is paired with the list row at
            // index, so from the edited pole on the database order must match the list order in
            // the chain direction.
            List<XRadialMeasurePole> xRadialMeasurePoleList = XRadialMeasureControl.GetXRadialMeasurePoleListFromDB(dataCenter, pnt.XRadialMeasurePntID);
            if (xRadialMeasurePoleList != null)
            {
                foreach (var pole in xRadialMeasurePoleList)
                {
                    // Poles before the edited one are skipped: with A, B, C and B edited, A is
                    // ignored and B and C are rewritten.
                    startFlag = GetStartFlag(listData, index, pole, startFlag);

                    // 編集
                    if (startFlag)
                    {
                        // 前TSRawIDを探す（逆の場合はプラスで探す）
                        int prevTSRawID = GetPrevTSRawID(listData, index, isReverse);
                        int prevGNSSRawID = GetPrevGNSSRawID(listData, index, isReverse);
                        // Reference is the row before index in chain direction; each pole is
                        // offset from that row's point or pole, so once B moves, C must be
                        // recomputed from B's new position.
                        var cd = XRadialTool.SearchSurveyCoordinateFromRawID(dataCenter, prevTSRawID, prevGNSSRawID);
                        if (cd != null)
                        {
                            // 値取得
                            Distance poleWidth2;
                            Distance poleHeight2;
                            // The first pole takes the entered width and height; later poles keep
                            // their stored offsets but get new coordinates.
                            GetEditPoleData(pole, isNext, poleWidth, poleHeight, out poleWidth2, out poleHeight2);
                            // ポール座標
                            OverwriteToDB_XRadialMeasurePole(dataCenter, listData, index, roadPosition, cd.Coordinate, poleWidth2, poleHeight2);

                            isNext = true;
                            // 逆の場合はマイナス
                            if (!isReverse)
                            {
                                // index moves only after a rewrite, so a pole whose reference is
                                // not found is skipped without moving on.
                                index++;
                            }
                            else
                            {
                                index--;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 逆順か否か
        /// </summary>
        /// <param name="listData"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private static bool IsReverse(List<XSecRoadDispData> listData, int index)
        {
            // Direction of the row at index; false when the row is not found.
            bool isReverse = false;
            var data = Util.Find(listData, index);
            if (data != null)
            {
                return data.IsReverse;
            }
            return isReverse;
        }

        /// <summary>
        /// 開始フラグを探す
        /// </summary>
        /// <param name="listData"></param>
        /// <param name="index"></param>
        /// <param name="pole"></param>
        /// <param name="startFlag"></param>
        /// <returns></returns>
        private static bool GetStartFlag(List<XSecRoadDispData> listData, int index, XRadialMeasurePole pole, bool startFlag)
        {
            // Once true it stays true for the rest of the loop in EditPoleData.
            if (!startFlag)
            {
                if (SearchListDataIndex(listData, pole) == index)
                {
                    startFlag = true;
                }
            }
            return startFlag;
        }
        // ポールがあるインデックス
        protected static int SearchListDataIndex(List<XSecRoadDispData> listData, XRadialMeasurePole pole)
        {
            // Index of the row holding a pole with the same ID, or -1 when the pole is null, the
            // list is null or no row matches.
            if (pole != null)
            {
                if (listData != null)
                {
                    for (int i = 0; i < listData.Count; i++)
                    {
                        var row = listData[i];
                        if ((row.XRadialMeasurePole != null) && (row.XRadialMeasurePole.XRadialMeasurePoleID == pole.XRadialMeasurePoleID))
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// 前ポールのTSIRawID取得
        /// </summary>
        /// <param name="listData"></param>
        /// <param name="index"></param>
        /// <param name="isReverse"></param>
        /// <returns></returns>
        private static int GetPrevTSRawID(List<XSecRoadDispData> listData, int index, bool isReverse)
        {
            // The reference row is index - 1 normally and index + 1 in reverse, so index 5
            // reversed reads row 6.
            int lastTSRawID = 0;
            int prevIndex = (isReverse) ? index + 1 : index - 1;
            if ((0 <= prevIndex) && (prevIndex < listData.Count))
            {
                var data = listData[prevIndex];
                var pnt = data.XRadialMeasurePnt;
                if (pnt != null)
                {
                    if (pnt.TSRawID.HasValue)
                    {
                        // The row's point TS ID is read first; a pole in the same row with a TS ID
                        // overrides it. Returns 0 when the row is out of range or has no TS ID.
                        lastTSRawID = pnt.TSRawID.Value;
                    }
                }
                var p = data.XRadialMeasurePole;
                if (p != null)
                {
                    if (p.TSRawID.HasValue)
                    {
                        lastTSRawID = p.TSRawID.Value;
                    }
                }
            }
            return lastTSRawID;
        }

        /// <summary>
        /// 前GNSSRawID取得
        /// </summary>
        /// <param name="listData"></param>
        /// <param name="index"></param>
        /// <param name="isReverse"></param>
        /// <returns></returns>
        private static int GetPrevGNSSRawID(List<XSecRoadDispData> listData, int index, bool isReverse)
        {
            // Same rule as GetPrevTSRawID, applied to the GNSS raw IDs.
            int lastGNSSRawID = 0;
            int prevIndex = (isReverse) ? index + 1 : index - 1;
            if ((0 <= prevIndex) && (prevIndex < listData.Count))
            {
                var data = listData[prevIndex];
                var pnt = data.XRadialMeasurePnt;
                if (pnt != null)
                {
                    if (pnt.GPSRawID.HasValue)
                    {
                        lastGNSSRawID = pnt.GPSRawID.Value;
                    }
                }
                var p = data.XRadialMeasurePole;
                if (p != null)
                {
                    if (p.GPSRawID.HasValue)
                    {
                        lastGNSSRawID = p.GPSRawID.Value;
                    }
                }
            }
            return lastGNSSRawID;
        }

        private static void GetEditPoleData(XRadialMeasurePole pole, bool isNext, Distance poleWidth, Distance poleHeight,
                                            out Distance width, out Distance height)
        { 
            // Empty entered values fall back to the stored offsets of the pole.
            if (poleWidth == Distance.DataEmpty)
            {
                poleWidth = pole.OffsetW;
            }
            if (poleHeight == Distance.DataEmpty)
            {
                poleHeight = pole.OffsetH;
            }
            // Only the first pole (isNext false) uses the entered values; with isNext true both
            // results are the pole's stored OffsetW and OffsetH.
            width = (!isNext) ? poleWidth : pole.OffsetW;
            height = (!isNext) ? poleHeight : pole.OffsetH;
        }

        /// <summary>
        /// ポール編集した場合のDB更新と座標計算
        /// </summary>
        private static void OverwriteToDB_XRadialMeasurePole(DataCenter dataCenter, List<XSecRoadDispData> listData, int index,
                                                            RoadPositionInfo roadPosition,
                                                                Coordinate coordRef, Distance poleWidth, Distance poleHeight)
        {
            // 座標計算
            Coordinate point = XSecRoadCalc.CalcPoleCoord(coordRef, roadPosition.TangentLineAngle, poleWidth, poleHeight);
            // 結果取得
            FromXSectionResult result;
            // Same coordinate and centre-line distance calculation as AddPoleData, from the given
            // reference coordinate.
            XSecRoadCalc.Calc(point, roadPosition.CenterCoord, roadPosition.TangentLineAngle, out result);

            if ((0 <= index) && (index < listData.Count))
            {
                // Updates the pole object in the list row in place, so ListData shows the new
                // values without reloading.
                XRadialMeasurePole pole = listData[index].XRadialMeasurePole;
                pole.OffsetW = poleWidth;
                pole.OffsetH = poleHeight;
                pole.CLLength = result.FromCenterLine;
                pole.Height = point.Z;

                // TS raw data is looked up only for a pole measured with TS; a GNSS pole passes none.
                var tsRawData2 = pole.TSRawID.HasValue
                    ? RawDataControl.ConvertToDc(dataCenter, DbTSRawData.SearchDB(dataCenter.DBConnection, pole.TSRawID.Value))
                    : null;

                // Moves the pole's survey coordinate to the new position before writing pole and
                // coordinate together.
                var sc = XRadialTool.SearchSurveyCoordinateFromRawID(dataCenter, pole.TSRawID, pole.GPSRawID);
                sc.Coordinate = point;
                XRadialMeasureControl.OverwriteToDB_XRadialMeasurePole(dataCenter, pole, sc, tsRawData2);
            }
        }
        /// <summary>
        /// ポール削除
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="listData"></param>
        /// <param name="poleID"></param>
        /// <returns></returns>
        public static async Task<bool> DeletePoleData(DataCenter dataCenter, List<XSecRoadDispData> listData, int poleID)
        {
            // Returns false without a data centre, a list or a positive pole ID.
            if ((dataCenter != null) && (listData != null) && (poleID > 0))
            {
                var index = listData.FindIndex((input) =>
                {
                    return ((input.XRadialMeasurePole != null) && (input.XRadialMeasurePole.XRadialMeasurePoleID == poleID));
                });
                var data = Util.Find(listData, index);
                if (data != null)
                {
                    // 参照のポールは削除させない
                    var nextIndex = (!data.IsReverse) ? index + 1 : index - 1;
                    var nextData = Util.Find(listData, nextIndex);
                    if (nextData != null)
                    {
                        if (nextData.XRadialMeasurePole != null)
                        {
                            // 編集エラー
                            MesBox.ShowWarning(Properties.Resources.SurveyXSectionWidthMessage_NotDeleteRefPoint);
                            // Deleting is refused with a warning when the following row is a pole;
                            // the last pole in a chain can always be deleted.
                            return false;
                        }
                    }
                    // Deletion happens only after the user confirms; on cancel, false is returned
                    // and nothing is written.
                    if (await DeleteFromDBXRadialMeasurePole(dataCenter, data))
                    {
                        // After deleting, the parent's PoleExist flag is cleared if it has no
                        // poles left.
                        UpdateToDBXRadialMeasurePnt(dataCenter, listData, data.XRadialMeasurePole.XRadialMeasurePntID);
                        return true;
                    }
                }
            }
            return false;
        }

        // 前提：リストデータからDBDXRadialMeasurePoleを探す
        private static async Task<bool> DeleteFromDBXRadialMeasurePole(DataCenter dataCenter, XSecRoadDispData xSecRoadDispData)
        {
            // Asks for confirmation showing the pole's point name; expects the row to carry a pole
            // and a survey coordinate.
            string message = string.Format(Properties.Resources.CommonMessage_DeleteData, xSecRoadDispData.SurveyCoordinate.PointName);
            if (await MesBox.ShowQuestionAsync(message))
            {
                XRadialMeasureControl.DeleteFromDBXRadialMeasurePole(dataCenter, xSecRoadDispData.XRadialMeasurePole.XRadialMeasurePoleID);
                return true;
            }
            return false;
        }

        /// <summary>
        /// DBXRadialMeasurePnt.PoleExistを更新する
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="listData"></param>
        /// <param name="xRadialMeasurePntID"></param>
        /// <returns></returns>
        internal static bool UpdateToDBXRadialMeasurePnt(DataCenter dataCenter, List<XSecRoadDispData> listData, int xRadialMeasurePntID)
        {
            // Reads the poles still stored for the point; only when none are left is PoleExist
            // cleared.
            var list = XRadialMeasureControl.GetXRadialMeasurePoleListFromDB(dataCenter, xRadialMeasurePntID);
            if ((list == null) || (list.Count == 0))
            {
                var pnt = listData.Find((input) =>
                {
                    return ((input.XRadialMeasurePnt != null) && (input.XRadialMeasurePnt.XRadialMeasurePntID == xRadialMeasurePntID));
                });
                if (pnt != null)
                {
                    // Clears the flag on the point object in the list row and writes it, so
                    // GetPointNameNew restarts at suffix 1.
                    pnt.XRadialMeasurePnt.PoleExist = false;
                    XRadialMeasureControl.UpdateToDBXRadialMeasurePnt(dataCenter, pnt.XRadialMeasurePnt);
                    return true;
                }
            }
            // Also false when poles remain or the point is not in the list.
            return false;
        }

        #endregion

        #region Stack
        /// <summary>
        /// スロットを選択した場合の動作
        /// </summary>
        /// <param name="item">選択したスロット情報</param>
        public async override System.Threading.Tasks.Task OnSetStackItems(SelectItemData item)
        {
            // 幅
            if (this.SelItem == this.ViewWidth)
            {
                // A picked history entry goes to the width or height field, whichever is selected;
                // other selections are ignored.
                await this.ViewWidth.SetStackItem(item);
            }
            // 比高
            else if (this.SelItem == this.ViewHeight)
            {
                await this.ViewHeight.SetStackItem(item);
            }
        }


        #endregion

        #endregion
    }
}
