/*
 * Builds the screens for viewing, editing and deleting basic control-point measurement records.
 * Two detail views look up one record by index and fill a row list. An edit view loads the point
 * name, heights, code and note from either a basic-measure record or a standalone TS/GNSS raw
 * record, then writes them back. Two list views, one for TS rows filtered by station and one for
 * all GNSS rows, offer detail, delete and edit menus. The edit view must receive its IDs through
 * Initialize(int, int, int, int) before DoWork, which reuses those IDs and the TS/GNSS flag set
 * while loading. Saving checks that the name is non-empty and not a duplicate, pushes every
 * field's stack, and passes the update to BasicMeasureControl.
 */
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// データ編集 > 基準点測量 > 観測ビュー
    /// </summary>
    public class DataEditBasicMeasureDetailView : BaseDetailView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataEditBasicMeasureDetailView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            // The detail view and both list views use this sub-menu title; the edit view sets its
            // own title instead.
            ViewTitle = Properties.Resources.DataEditSubMenu_BasicMeasure;
        }

        /// <summary>
        /// データ取得
        /// </summary>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // A failed cast or lookup returns false and leaves viewList untouched, so the caller
            // keeps whatever rows it already had.
            var dataCast = DataEditBasicMeasureData.GetInstance(data);
            if (dataCast != null)
            {
                // The index is resolved through Util.Find against BasicMeasureList; a null item
                // means the index has no record.
                var item = Util.Find(dataCast.BasicMeasureList, index);
                if (item != null)
                {
                    // A null viewList still yields true, so a caller can pass null just to test
                    // whether the index exists.
                    if (viewList != null)
                    {
                        // The list is cleared before SetViewDetail fills it, so repeated calls
                        // replace the rows instead of appending to them.
                        viewList.Clear();
                        dataCast.SetViewDetail(item, ref viewList);
                    }
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// データ編集 > 基準点測量 > 局情報ビュー
    /// </summary>
    public class DataEditBasicMeasureStationDetailView : BaseRoadPlanDetailView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataEditBasicMeasureStationDetailView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            ViewTitle = Properties.Resources.DataEditSubMenu_BasicMeasure;

            // ViewListTop holds only the header row, which is shown above the detail rows that
            // GetData fills.
            ViewListTop = new List<BaseViewObject>();

            // The header text marks this as the station-detail screen, while ViewTitle keeps the
            // shared sub-menu title.
            ViewBasicMsrName = new ViewTitle();
            ViewBasicMsrName.TextMain = Properties.Resources.DataEditBasicMsr_StationDetail;
            ViewListTop.Add(ViewBasicMsrName);
        }

        /// <summary>
        /// Holds the header row so it stays reachable after it is added to ViewListTop.
        /// </summary>
        private ViewTitle ViewBasicMsrName { get; set; }


        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // Same lookup pattern as the observation detail view, but it searches StationList and
            // fills rows through SetViewStationDetail.
            var dataCast = DataEditBasicMeasureStationData.GetInstance(data);
            if (dataCast != null)
            {
                var item = Util.Find(dataCast.StationList, index);
                if (item != null)
                {
                    // As above, a null viewList only checks that the station index exists and
                    // returns true.
                    if (viewList != null)
                    {
                        viewList.Clear();
                        dataCast.SetViewStationDetail(item, ref viewList);
                    }
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// データ編集 > 基準点測量 > 編集ビュー
    /// </summary>
    public class DataEditBasicMeasureEditView : BaseView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataEditBasicMeasureEditView(DataCenter dataCenter)
        {
            // DataCenter must be set before Initialize runs, because the point-name row derives
            // its stack path from it.
            DataCenter = dataCenter;

            Initialize();
        }

        /// <summary>
        /// Keeps outside code from building the view without a DataCenter, which would leave every
        /// row property null.
        /// </summary>
        private DataEditBasicMeasureEditView()
        {
        }

        /// <summary> DataCenter </summary>
        private DataCenter DataCenter { get; set; }

        private void Initialize()
        {
            // The rows are added in display order: point name, target height, antenna height,
            // code, note.
            ViewList = new List<BaseViewObject>();
            // ビュータイトル
            ViewTitle = Properties.Resources.DataEditBasicMsr_DataEdit;

            LayoutType = LayoutType.Normal;

            // Only the point-name row carries a StackDataType and a DataCenter-dependent stack
            // path; the other rows pass null and use fixed path keys.
            ViewPointName = new ViewString(StackDataType.PointName);
            ViewPointName.TextMain = Properties.Resources.CommonDetail_PointName;
            // These values are placeholders until Initialize(int, int, int, int) loads a record;
            // whatever a lookup leaves unfilled keeps them.
            ViewPointName.Item = string.Empty;
            ViewPointName.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewPointName.StackPath = StackTool.GetStackPath(DataCenter, BaseMeasureView.StackPath);
            ViewList.Add(ViewPointName);

            // Both height rows start at zero and both are visible; loading decides which one stays
            // shown.
            ViewHeightTarget = new ViewDistance();
            ViewHeightTarget.TextMain = Properties.Resources.CommonHeight_Target;
            ViewHeightTarget.Item = (Distance)0d;
            ViewHeightTarget.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewHeightTarget.StackPath = StackTool.GetStackPath(null, "Measure\\TargetHeight");
            ViewList.Add(ViewHeightTarget);

            ViewHeightAntenna = new ViewDistance();
            ViewHeightAntenna.TextMain = Properties.Resources.CommonGNSS_AntennaHeight;
            ViewHeightAntenna.Item = (Distance)0d;
            ViewHeightAntenna.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewHeightAntenna.StackPath = StackTool.GetStackPath(null, "Measure\\AntennaHeight");
            ViewList.Add(ViewHeightAntenna);

            ViewCode = new ViewString();
            ViewCode.TextMain = Properties.Resources.CommonDetail_Attribute;
            // Code and note accept empty input, whereas an empty point name is rejected later by
            // CheckPointName when saving.
            ViewCode.AcceptEmpty = true;
            // The code row is the only row with a menu icon in addition to the stack arrow.
            ViewCode.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            ViewCode.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewCode.StackPath = StackTool.GetStackPath(null, "CoordInput\\PointCode");
            ViewCode.Item = string.Empty;
            ViewList.Add(ViewCode);

            ViewMemo = new ViewString();
            ViewMemo.TextMain = Properties.Resources.CommonDetail_Note;
            ViewMemo.AcceptEmpty = true;
            ViewMemo.Item = string.Empty;
            ViewMemo.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewMemo.StackPath = StackTool.GetStackPath(null, "CoordInput\\PointNote");
            ViewList.Add(ViewMemo);
        }

        #region ■Model Data

        /// <summary> 局番号 </summary>
        private int StationID { get; set; }
        /// <summary> 基準点測量観測番号 </summary>
        private int BasicMsrPntID { get; set; }
        /// <summary> TS観測データ </summary>
        private int TSRawDataID { get; set; }
        /// <summary> GNSS観測データ </summary>
        private int GNSSRawDataID { get; set; }
        /// <summary> GNSS観測の場合</summary>
        private bool IsGNSS { get; set; }

        #endregion

        #region ■View Object

        /// <summary> 点名 </summary>
        public ViewString ViewPointName { get; private set; }
        /// <summary> 目標点高 </summary>
        public ViewDistance ViewHeightTarget { get; private set; }
        /// <summary> アンテナ高 </summary>
        public ViewDistance ViewHeightAntenna { get; private set; }
        /// <summary> 属性 </summary>
        public ViewString ViewCode { get; private set; }
        /// <summary> 備考 </summary>
        public ViewString ViewMemo { get; private set; }

        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="stationID">局ID</param>
        /// <param name="basicMsrPntID">基準点測量観測ID</param>
        /// <param name="tsRawID">TS観測ID</param>
        /// <param name="gnssRawID">GNSS観測ID</param>
        /// <returns>処理成否</returns>
        public bool Initialize(int stationID, int basicMsrPntID, int tsRawID, int gnssRawID)
        {
            // The IDs are stored so that DoWork later picks the same save path that was used for
            // loading.
            StationID = stationID;
            BasicMsrPntID = basicMsrPntID;
            TSRawDataID = tsRawID;
            GNSSRawDataID = gnssRawID;

            // A positive basic-measure ID wins over the raw IDs. For example, (3, 12, 5, 0) loads
            // through the basic path and ignores TS ID 5, while (3, 0, 5, 0) loads TS raw data 5.
            // Both loaders return true in every case.
            if (basicMsrPntID > 0)
            {
                return Initialize_BasicMeasure(basicMsrPntID);
            }
            return Initialize_OtherMeasure(tsRawID, gnssRawID);
        }

        /// <summary>
        /// 初期化（基準点観測）
        /// </summary>
        /// <param name="basicMsrPntID">基準点測量観測ID</param>
        /// <returns>処理成否</returns>
        private bool Initialize_BasicMeasure(int basicMsrPntID)
        {
            // 表示データ
            string pointName = string.Empty;
            // These defaults stay in place when BasicMeasureControl.GetRawData fills nothing, so
            // the name, code and note rows then show empty text.
            string pointCode = string.Empty;
            string note = string.Empty;
            DbTSRawData tsRawData = null;
            DbGPSRawData gnssRawData = null;

            // 座標情報を取得
            BasicMeasureControl.GetRawData(DataCenter, basicMsrPntID, ref pointName, ref pointCode, ref note, ref tsRawData, ref gnssRawData);

            // 表示
            ViewPointName.Item = pointName;
            // Code and note are shown here even though OnInitialzeView may later hide the code row
            // depending on a setting.
            ViewCode.Item = pointCode;
            ViewMemo.Item = note;

            // TS data is checked first, so it decides the mode if both raw records come back. The
            // target-height row is hidden when Ht equals Distance.DataEmpty, and the antenna row
            // is always hidden for TS.
            if (tsRawData != null)
            {
                IsGNSS = false;
                ViewHeightTarget.Item = tsRawData.Ht;
                ViewHeightTarget.Visible = tsRawData.Ht != Distance.DataEmpty;
                ViewHeightAntenna.Visible = false;
            }
            else if (gnssRawData != null)
            {
                // In GNSS mode the antenna row's visibility is not set here, so it keeps its
                // constructor default of visible. If neither raw record is returned, IsGNSS and
                // both height rows keep their earlier state.
                IsGNSS = true;
                ViewHeightAntenna.Item = gnssRawData.AntennaHeight;
                ViewHeightTarget.Visible = false;
            }
            return true;
        }

        /// <summary>
        /// 初期化（その他観測）
        /// </summary>
        /// <param name="tsRawDataID">TS観測ID</param>
        /// <param name="gnssRawDataID">GNSS観測ID</param>
        /// <returns>処理成否</returns>
        private bool Initialize_OtherMeasure(int tsRawDataID, int gnssRawDataID)
        {
            // 表示データ
            string pointName = string.Empty;
            // Empty defaults, as in the basic path, for when the coordinate lookup fills nothing.
            string pointCode = string.Empty;
            string note = string.Empty;

            // The TS ID is tried first; the GNSS ID is used only when the TS ID is not positive.
            // When both are zero or negative, nothing is displayed or changed.
            if (tsRawDataID > 0)
            {
                DbTSRawData tsRawData = null;

                // 座標情報を取得
                GetRawData(DataCenter, tsRawDataID, ref pointName, ref pointCode, ref note, ref tsRawData);

                // 表示
                ViewPointName.Item = pointName;
                // The rows are overwritten even if GetRawData returned false. A raw record whose
                // coordinate is missing still comes back in tsRawData, so the heights load while
                // the name, code and note stay empty.
                ViewCode.Item = pointCode;
                ViewMemo.Item = note;

                if (tsRawData != null)
                {
                    // IsGNSS recorded here later makes DoWork save the target height through the
                    // TS update path.
                    IsGNSS = false;
                    ViewHeightTarget.Item = tsRawData.Ht;
                    ViewHeightTarget.Visible = tsRawData.Ht != Distance.DataEmpty;
                    ViewHeightAntenna.Visible = false;
                }
            }
            else if (gnssRawDataID > 0)
            {
                DbGPSRawData gnssRawData = null;

                // 座標情報を取得
                GetRawData(DataCenter, gnssRawDataID, ref pointName, ref pointCode, ref note, ref gnssRawData);

                // 表示
                ViewPointName.Item = pointName;
                ViewCode.Item = pointCode;
                ViewMemo.Item = note;

                if (gnssRawData != null)
                {
                    // GNSS mode hides the target row and shows the antenna height; the antenna row
                    // stays visible from construction.
                    IsGNSS = true;
                    ViewHeightTarget.Visible = false;
                    ViewHeightAntenna.Item = gnssRawData.AntennaHeight;
                }
            }
            // Returns true even when neither ID is positive or no raw record was found.
            return true;
        }

        /// <summary>
        /// TS観測データを取得
        /// </summary>
        /// <returns>処理成否</returns>
        private static bool GetRawData(DataCenter dataCenter, int tsRawDataID, ref string pointName, ref string pointCode, ref string note, ref DbTSRawData tsRawData)
        {
            // This overload and the GNSS one share a name and are told apart only by the type of
            // the last ref parameter. A missing DataCenter, a missing connection or an ID of zero
            // or less returns false and leaves tsRawData as the caller passed it.
            if (dataCenter != null && dataCenter.DBConnection != null &&
                tsRawDataID > 0)
            {
                // tsRawData is assigned before the coordinate checks, so the caller gets the raw
                // record even when the method then returns false.
                tsRawData = DbTSRawData.SearchDB(dataCenter.DBConnection, tsRawDataID);
                if (tsRawData != null)
                {
                    // A raw record with no CoordID has no linked coordinate, so the name, code and
                    // note stay as the caller set them.
                    if (tsRawData.CoordID.HasValue)
                    {
                        var coordinate = CoordinateControl.SearchCoordinateByID(dataCenter, tsRawData.CoordID.Value);
                        if (coordinate != null)
                        {
                            pointName = coordinate.PointName;
                            pointCode = coordinate.PointCode;
                            note = coordinate.Note;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// GNSS観測データを取得
        /// </summary>
        /// <returns>処理成否</returns>
        private static bool GetRawData(DataCenter dataCenter, int gnssRawDataID, ref string pointName, ref string pointCode, ref string note, ref DbGPSRawData gnssRawData)
        {
            // Same rules as the TS overload, using the GNSS raw table; gnssRawData is assigned
            // before the coordinate checks.
            if (dataCenter != null && dataCenter.DBConnection != null &&
                gnssRawDataID > 0)
            {
                gnssRawData = DbGPSRawData.SearchDB(dataCenter.DBConnection, gnssRawDataID);
                if (gnssRawData != null)
                {
                    // Without a CoordID the method returns false but still hands back the raw
                    // record, so the antenna height can be shown.
                    if (gnssRawData.CoordID.HasValue)
                    {
                        var coordinate = CoordinateControl.SearchCoordinateByID(dataCenter, gnssRawData.CoordID.Value);
                        if (coordinate != null)
                        {
                            pointName = coordinate.PointName;
                            pointCode = coordinate.PointCode;
                            note = coordinate.Note;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 表示開始直前
        /// </summary>
        public override void OnInitialzeView()
        {
            // The import/export settings are read each time the view is about to show, so a
            // changed setting takes effect on the next display. DspCode alone decides whether the
            // code row is visible.
            var prmIO = new InportExportPrmIO();
            prmIO.Read();
            ViewCode.Visible = prmIO.DspCode;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns>保存成功した場合はtrue</returns>
        public bool DoWork()
        {
            // CheckPointName shows its own warning, so an empty name ends here with false and no
            // further message.
            if (CheckPointName(ViewPointName.Item))
            {
                // Stacks are written before the database update, so the entered values reach the
                // stacks even if the later duplicate check or write fails.
                WriteStack();

                // The same priority as Initialize applies: a positive basic-measure ID wins.
                // IsGNSS then chooses which of the two heights is saved.
                if (BasicMsrPntID > 0)
                {
                    return UpdateToDB_BasicMeasure(DataCenter, BasicMsrPntID, IsGNSS, ViewPointName.Item, ViewHeightTarget.Item, ViewHeightAntenna.Item, ViewCode.Item, ViewMemo.Item);
                }
                // If no ID is positive, nothing is written and false is returned.
                if (TSRawDataID > 0 || GNSSRawDataID > 0)
                {
                    return UpdateToDB_OtherMeasure(DataCenter, TSRawDataID, GNSSRawDataID, IsGNSS, ViewPointName.Item, ViewHeightTarget.Item, ViewHeightAntenna.Item, ViewCode.Item, ViewMemo.Item);
                }
            }
            return false;
        }

        /// <summary>
        /// データベースへ書き込み処理（基準点観測）
        /// </summary>
        /// <param name="basicMsrPntID">基準点測量観測ID</param>
        /// <param name="isGNSS">GNSS観測ならtrue</param>
        /// <param name="pointName">点名</param>
        /// <param name="targetHeight">目標点高</param>
        /// <param name="antennaHeight">アンテナ高</param>
        /// <param name="code">座標情報のコード</param>
        /// <param name="note">座標情報の備考</param>
        /// <returns>処理成否</returns>
        private static bool UpdateToDB_BasicMeasure(DataCenter dataCenter, int basicMsrPntID,
                                                    bool isGNSS, string pointName, Distance targetHeight, Distance antennaHeight,
                                                    string code, string note)
        {
            try
            {
                // 座標取込み中のチェック
                int coordID = 0;
                // When the measurement point already has an imported coordinate, that coordinate's
                // ID comes back through coordID, and the proposed name is checked against other
                // coordinates before anything is written.
                if (BasicMeasureControl.CheckIncludeCoordinate(dataCenter, basicMsrPntID, out coordID))
                {
                    var coordinate = CoordinateControl.SearchCoordinateByID(dataCenter, coordID);
                    // The new name is set on the fetched object so that the duplicate check
                    // compares the proposed name while still recognising the point's own CoordID.
                    coordinate.PointName = pointName;

                    // A name clash stops here, before either update call, so the database is left
                    // unchanged.
                    if (!CheckSameNameNotExist(dataCenter, coordinate))
                    {
                        return false;
                    }
                }

                // Only one height is saved: antenna height for GNSS, target height for TS. The
                // other value is passed in but not used.
                if (isGNSS)
                {
                    BasicMeasureControl.UpdateToDB_BasicMeasurePntGNSS(dataCenter, basicMsrPntID, pointName, antennaHeight, code, note);
                }
                else
                {
                    BasicMeasureControl.UpdateToDB_BasicMeasurePntTS(dataCenter, basicMsrPntID, pointName, targetHeight, code, note);
                }
                return true;
            }
            catch (DCException ex)
            {
                // A DCException's message is shown as a warning; any other exception goes to the
                // unexpected-error box. Either way the method falls through to false.
                MesBox.ShowWarning(ex.Message);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }

        /// <summary>
        /// データベースへ書き込み処理（基準観測以外の観測）
        /// </summary>
        /// <param name="tsRawDataID">TS観測ID</param>
        /// <param name="gnssRawDataID">GNSS観測ID</param>
        /// <param name="isGNSS">GNSS観測ならtrue</param>
        /// <param name="pointName">点名</param>
        /// <param name="targetHeight">目標点高</param>
        /// <param name="antennaHeight">アンテナ高</param>
        /// <param name="code">座標情報のコード</param>
        /// <param name="note">座標情報の備考</param>
        /// <returns>処理成否</returns>
        private static bool UpdateToDB_OtherMeasure(DataCenter dataCenter, int tsRawDataID, int gnssRawDataID,
                                                    bool isGNSS,  string pointName, Distance targetHeight, Distance antennaHeight,
                                                    string code, string note)
        {
            try
            {
                // IsGNSS, set during loading, selects which stored raw ID is used; the other ID is
                // ignored.
                if (isGNSS == false)
                {
                    return UpdateToDB_OtherMeasureTS(dataCenter, tsRawDataID, pointName, targetHeight, code, note);
                }
                else
                {
                    return UpdateToDB_OtherMeasureGNSS(dataCenter, gnssRawDataID, pointName, antennaHeight, code, note);
                }
            }
            catch (DCException ex)
            {
                // Error handling matches the basic path: a warning for DCException, the
                // unexpected-error box for everything else, then false.
                MesBox.ShowWarning(ex.Message);
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }

        /// <summary>
        /// データベースへ書き込み処理（基準観測以外のTS観測）
        /// </summary>
        /// <param name="tsRawDataID">TS観測ID</param>
        /// <param name="pointName">点名</param>
        /// <param name="targetHeight">目標点高</param>
        /// <param name="code">座標情報のコード</param>
        /// <param name="note">座標情報の備考</param>
        /// <returns>処理成否</returns>
        private static bool UpdateToDB_OtherMeasureTS(DataCenter dataCenter, int tsRawDataID,
                                                      string pointName, Distance targetHeight,
                                                      string code, string note)
        {
            // The coordinate is found through the raw-data link; if none exists, false is returned
            // without writing.
            var coordinate = CoordinateControl.SearchCoordinateByTSRawDataID(dataCenter, tsRawDataID);
            if (coordinate != null)
            {
                // The proposed name is set on the fetched coordinate so the duplicate check can
                // exclude this same coordinate.
                coordinate.PointName = pointName;
                
                if (!CheckSameNameNotExist(dataCenter, coordinate))
                {
                    return false;
                }

                // The write goes through BasicMeasureControl with the raw ID, carrying name,
                // target height, code and note together.
                BasicMeasureControl.UpdateToDB_OtherMeasureTS(dataCenter, tsRawDataID, pointName, targetHeight, code, note);
                return true;
            }
            return false;
        }

        /// <summary>
        /// データベースへ書き込み処理（基準観測以外のGNSS観測）
        /// </summary>
        /// <param name="gnssRawDataID">GNSS観測ID</param>
        /// <param name="pointName">点名</param>
        /// <param name="antennaHeight">アンテナ高</param>
        /// <param name="code">座標情報のコード</param>
        /// <param name="note">座標情報の備考</param>
        /// <returns>処理成否</returns>
        private static bool UpdateToDB_OtherMeasureGNSS(DataCenter dataCenter, int gnssRawDataID,
                                                        string pointName, Distance antennaHeight,
                                                        string code, string note)
        {
            // Same flow as the TS variant, but it looks up the coordinate by GNSS raw ID.
            var coordinate = CoordinateControl.SearchCoordinateByGNSSRawDataID(dataCenter, gnssRawDataID);
            if (coordinate != null)
            {
                coordinate.PointName = pointName;

                if (!CheckSameNameNotExist(dataCenter, coordinate))
                {
                    return false;
                }

                // The GNSS write carries the antenna height instead of a target height.
                BasicMeasureControl.UpdateToDB_OtherMeasureGNSS(dataCenter, gnssRawDataID, pointName, antennaHeight, code, note);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 点名のチェック
        /// </summary>
        /// <param name="pointName">点名</param>
        /// <returns>NG：入力なし-false　OK：入力有り-true　</returns>
        private static bool CheckPointName(string pointName)
        {
            // Null and "" are rejected; a name made only of spaces passes this check.
            if (string.IsNullOrEmpty(pointName))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_InputPointName);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 同名座標チェック
        /// </summary>
        /// <param name="dataCenter">プロジェクトデータ</param>
        /// <param name="coordinate">入力座標</param>
        /// <returns>同名座標の可不可</returns>
        private static bool CheckSameNameNotExist(DataCenter dataCenter, SurveyCoordinate coordinate)
        {
            SurveyCoordinate outTargetCoordinate = new SurveyCoordinate();

            // A same-name hit is allowed only when it is the coordinate being edited. For example,
            // keeping a point's name unchanged finds its own CoordID and returns true, while
            // taking a name already used by another coordinate shows a warning and returns false.
            if (CoordinateControl.CheckExistSameNameCoordinateByInput(dataCenter, coordinate, out outTargetCoordinate))
            {
                if (outTargetCoordinate.CoordID == coordinate.CoordID)
                {
                    return true;
                }

                MesBox.ShowWarning(Properties.Resources.DataEditFormCtrlMessage_SameName);

                return false;
            }
            // No coordinate with the same name was found, so the name is free.
            return true;
        }

        /// <summary>
        /// View内にあるViewObjectクラスのスタック保存
        /// </summary>
        private void WriteStack()
        {
            // Every row first writes its current value to its stack, and then every row rereads
            // its stack, so the stack lists reflect the values about to be saved.
            ViewPointName.WriteStack();
            ViewHeightTarget.WriteStack();
            ViewHeightAntenna.WriteStack();
            ViewCode.WriteStack();
            ViewMemo.WriteStack();

            ViewPointName.ReadStack();
            ViewHeightTarget.ReadStack();
            ViewHeightAntenna.ReadStack();
            ViewCode.ReadStack();
            ViewMemo.ReadStack();
        }

        /// <summary>
        /// 選択項目反映
        /// </summary>
        /// <param name="item">選択項目</param>
        public async override System.Threading.Tasks.Task OnSetStackItems(SelectItemData item)
        {
            // 点名（インクリメント処理含む）
            if (SelItem == ViewPointName)
            {
                // The chosen stack text is applied first and then replaced by
                // PointNameUtility.IncrementPointName, using the Increment setting read fresh from
                // NamePrmIO. The row ends up holding the incremented name, not the picked one.
                await ViewPointName.SetStackItem(item);

                var dataItem = new NamePrmIO();
                dataItem.Read();
                ViewPointName.Item = PointNameUtility.IncrementPointName(item.Text, dataItem.Increment);
            }
            // 目標点高
            else if (SelItem == ViewHeightTarget)
            {
                // The remaining rows take the stack item as it is. SelItem is compared by
                // reference, so a selection that matches no row does nothing.
                await ViewHeightTarget.SetStackItem(item);
            }
            // アンテナ高
            else if (SelItem == ViewHeightAntenna)
            {
                await ViewHeightAntenna.SetStackItem(item);
            }
            // 属性
            else if (SelItem == ViewCode)
            {
                await ViewCode.SetStackItem(item);
            }
            // 備考
            else if (SelItem == ViewMemo)
            {
                await ViewMemo.SetStackItem(item);
            }
        }
    }

    /// <summary>
    /// データ編集 > 基準点測量 > TS一覧ビュー
    /// </summary>
    public class DataEditBasicMeasureListTSView : BaseListView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataEditBasicMeasureListTSView(DataCenter dataCenter, BaseLogicData data, int stationID)
            : base(dataCenter, data)
        {
            // StationID is stored so that GetData can limit the list to that station's rows.
            ViewTitle = Properties.Resources.DataEditSubMenu_BasicMeasure;
            StationID = stationID;

            ViewListTop = new List<BaseViewObject>();

            // The header row above the list is kept in ViewListTop, apart from the data rows.
            ViewBasicMsrName = new ViewTitle();
            ViewBasicMsrName.TextMain = Properties.Resources.DataEditBasicMsr_DataList;
            ViewListTop.Add(ViewBasicMsrName);
        }

        private ViewTitle ViewBasicMsrName { get; set; }

        /// <summary> 局番号 </summary>
        private int StationID { get; set; }

        /// <summary> 基準点測量 </summary>
        private DataEditBasicMeasureData BasicMeasureData { get; set; }

        /// <summary> ポップアップメニュー項目番号の種類 </summary>
        public enum PopupMenuItem
        {
            /// <summary>
            /// Values follow declaration order, Detail 0, Delete 1 and Edit 2, which matches the
            /// order items are added to PopupMenu.
            /// </summary>
            Detail,         // 詳細
            Delete,         // 削除
            Edit,           // 編集
        }

        /// <summary>
        /// ポップアップメニュー項目
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // A new list is built on every get, so callers never share or change a cached
                // menu.
                List<SelectItemData> selectItemData = new List<SelectItemData>();

                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref selectItemData);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref selectItemData);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref selectItemData);
                return selectItemData;
            }
        }

        /// <summary>
        /// データ取得
        /// </summary>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            var dataCast = DataEditBasicMeasureData.GetInstance(data);
            if (dataCast != null)
            {
                if (viewList != null)
                {
                    // The cast data is cached only when a list is supplied; ReInitializeListView
                    // depends on this cached value to rebuild the rows.
                    BasicMeasureData = dataCast;
                    viewList.Clear();
                    // SetViewList receives StationID, unlike the GNSS list, which requests every
                    // row.
                    dataCast.SetViewList(StationID, ref viewList);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 削除
        /// </summary>
        /// <param name="basicMsrPntID">基準点測量 成果 ID</param>
        /// <param name="tsRawID">TS観測 ID</param>
        /// <param name="gnssRawDataID">GNSS観測 ID</param>
        /// <returns>処理成否</returns>
        public async System.Threading.Tasks.Task<bool> Delete(int basicMsrPntID, int? tsRawID, int? gnssRawDataID)
        {
            // Priority is basic-measure ID first, then TS, then GNSS. The raw IDs are tested with
            // HasValue and not > 0, so a supplied value of 0 still reaches the TS or GNSS delete.
            if (basicMsrPntID > 0)
            {
                return await Delete_BasicMeasure(DataCenter, basicMsrPntID);
            }
            if (tsRawID.HasValue)
            {
                return await Delete_OtherMeasure(DataCenter, tsRawID.Value);
            }
            if (gnssRawDataID.HasValue)
            {
                return await Delete_OtherMeasureGNSS(DataCenter, gnssRawDataID.Value);
            }
            return false;
        }

        //============================================================
        // 基準点観測
        //============================================================
        /// <summary>
        /// 削除処理（基準点測量観測）
        /// </summary>
        /// <param name="basicMsrPntID">基準点測量観測 ID</param>
        /// <returns>処理成否</returns>
        private async static System.Threading.Tasks.Task<bool> Delete_BasicMeasure(DataCenter dataCenter, int basicMsrPntID)
        {
            // 生データ情報
            DbTSRawData tsRawData = null;
            // These locals exist only to learn whether a raw record exists and which name to show
            // in the prompt; code and note are unused.
            DbGPSRawData gnssRawData = null;

            // 表示情報
            string pointName = string.Empty;
            string Code = string.Empty;
            string Note = string.Empty;

            // 生データを抽出し表示情報にセット
            BasicMeasureControl.GetRawData(dataCenter, basicMsrPntID, ref pointName, ref Code, ref Note, ref tsRawData, ref gnssRawData);

            // 削除確認
            if (tsRawData != null || gnssRawData != null)
            {
                // The confirmation names the point, and the delete runs only on a yes. Declining,
                // or having no raw record, returns false.
                if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, pointName)))
                {
                    BasicMeasureControl.Delete_BasicMeasurePnt(dataCenter, basicMsrPntID);
                    return true;
                }
            }
            return false;
        }

        //============================================================
        // TS観測
        //============================================================
        /// <summary>
        /// 削除処理（その他の観測：TS）
        /// </summary>
        /// <param name="tsRawDataID">TS観測ID</param>
        /// <returns>処理成否</returns>
        private static async System.Threading.Tasks.Task<bool> Delete_OtherMeasure(DataCenter dataCenter, int tsRawDataID)
        {
            // For a standalone TS observation, the delete removes the coordinate linked to the raw
            // record, by its CoordID.
            var coord = CoordinateControl.SearchCoordinateByTSRawDataID(dataCenter, tsRawDataID);
            if (coord != null)
            {
                // No linked coordinate, or a no to the prompt, returns false without deleting
                // anything.
                if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, coord.PointName)))
                {
                    CoordinateControl.DeleteCoordinate(dataCenter, coord.CoordID);
                    return true;
                }
            }
            return false;
        }

        //============================================================
        // GNSS観測
        //============================================================
        /// <summary>
        /// 削除処理（その他の観測：GNSS）
        /// </summary>
        /// <param name="gnssRawDataID">GNSS観測ID</param>
        /// <returns>処理成否</returns>
        private static async System.Threading.Tasks.Task<bool> Delete_OtherMeasureGNSS(DataCenter dataCenter, int gnssRawDataID)
        {
            // Same flow for a standalone GNSS observation, looking up the coordinate by GNSS raw
            // ID.
            var coord = CoordinateControl.SearchCoordinateByGNSSRawDataID(dataCenter, gnssRawDataID);
            if (coord != null)
            {
                if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, coord.PointName)))
                {
                    CoordinateControl.DeleteCoordinate(dataCenter, coord.CoordID);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// リスト更新
        /// </summary>
        /// <returns>処理成否</returns>
        public bool ReInitializeListView()
        {
            // The current ViewList object is handed to GetData, which clears and refills it from
            // the cached BasicMeasureData.
            var viewList = ViewList;
            if (GetData(BasicMeasureData, ref viewList))
            {
                // The refilled list is assigned back through the ViewList property only when
                // GetData succeeded.
                ViewList = viewList;
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// データ編集 > 基準点測量 > GNSS一覧ビュー
    /// </summary>
    public class DataEditBasicMeasureListGNSSView : BaseListView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataEditBasicMeasureListGNSSView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            // This list takes no station ID and shows every row, as SetViewListAll below does.
            ViewTitle = Properties.Resources.DataEditSubMenu_BasicMeasure;

            ViewListTop = new List<BaseViewObject>();

            ViewBasicMsrName = new ViewTitle();
            ViewBasicMsrName.TextMain = Properties.Resources.DataEditBasicMsr_DataList;
            ViewListTop.Add(ViewBasicMsrName);
        }

        private ViewTitle ViewBasicMsrName { get; set; }

        /// <summary> 基準点測量 </summary>
        private DataEditBasicMeasureData BasicMeasureData { get; set; }

        /// <summary> ポップアップメニュー項目番号の種類 </summary>
        public enum PopupMenuItem
        {
            /// <summary>
            /// Same numbering as the TS list's menu; the two enums are separate types with equal
            /// values.
            /// </summary>
            Detail,         // 詳細
            Delete,         // 削除
            Edit,           // 編集
        }

        /// <summary>
        /// ポップアップメニュー項目
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // A new menu list is built on each get, in the same order as the enum.
                List<SelectItemData> selectItemData = new List<SelectItemData>();

                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref selectItemData);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref selectItemData);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref selectItemData);
                return selectItemData;
            }
        }

        /// <summary>
        /// データ取得
        /// </summary>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            var dataCast = DataEditBasicMeasureData.GetInstance(data);
            if (dataCast != null)
            {
                if (viewList != null)
                {
                    // As in the TS list, the data is cached only when a row list is passed in.
                    BasicMeasureData = dataCast;
                    viewList.Clear();
                    // SetViewListAll has no station filter, which is the only difference from the
                    // TS list's GetData.
                    dataCast.SetViewListAll(ref viewList);
                }
                return true;
            }
            return false;
        }
		
        /// <summary>
        /// 削除
        /// </summary>
        /// <param name="basicMsrPntID">基準点測量観測ID</param>
        /// <param name="gnssRawDataID">GNSS観測ID</param>
        /// <param name="tsRawID">TS観測ID</param>
        /// <returns>処理成否</returns>
        public async System.Threading.Tasks.Task<bool> Delete(int basicMsrPntID, int? gnssRawDataID, int? tsRawID)
        {
            // The parameters come in the order GNSS then TS, the reverse of the TS list's Delete,
            // so callers must match this order. The priority is basic-measure ID, then GNSS, then
            // TS.
            if (basicMsrPntID > 0)
            {
                return await Delete_BasicMeasure(DataCenter, basicMsrPntID);
            }
            if (gnssRawDataID.HasValue)
            {
                return await Delete_OtherMeasure(DataCenter, gnssRawDataID.Value);
            }
            if (tsRawID.HasValue)
            {
                return await Delete_OtherMeasureTS(DataCenter, tsRawID.Value);
            }
            return false;
        }

        //============================================================
        // 基準点観測
        //============================================================
        /// <summary>
        /// 削除処理（基準点測量観測）
        /// </summary>
        /// <param name="basicMsrPntID">基準点測量観測 ID</param>
        /// <returns>処理成否</returns>
        private async static System.Threading.Tasks.Task<bool> Delete_BasicMeasure(DataCenter dataCenter, int basicMsrPntID)
        {
            // 生データ情報
            DbTSRawData tsRawData = null;
            // Used only to confirm that a raw record exists and to get the point name for the
            // prompt.
            DbGPSRawData gnssRawData = null;

            // 表示情報
            string pointName = string.Empty;
            string Code = string.Empty;
            string Note = string.Empty;

            // 生データを抽出し表示情報にセット
            BasicMeasureControl.GetRawData(dataCenter, basicMsrPntID, ref pointName, ref Code, ref Note, ref tsRawData, ref gnssRawData);

            // 削除確認
            if (tsRawData != null || gnssRawData != null)
            {
                // The delete runs only after the user confirms; otherwise, or when no raw record
                // exists, the result is false.
                if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, pointName)))
                {
                    BasicMeasureControl.Delete_BasicMeasurePnt(dataCenter, basicMsrPntID);
                    return true;
                }
            }
            return false;
        }

        //============================================================
        // GNSS観測
        //============================================================
        /// <summary>
        /// 削除処理（その他の観測：GNSS）
        /// </summary>
        /// <param name="gnssRawDataID">GNSS観測ID</param>
        /// <returns>処理成否</returns>
        private static async System.Threading.Tasks.Task<bool> Delete_OtherMeasure(DataCenter dataCenter, int gnssRawDataID)
        {
            // In this class Delete_OtherMeasure handles GNSS, while the same name in the TS list
            // handles TS; it deletes the linked coordinate.
            var coord = CoordinateControl.SearchCoordinateByGNSSRawDataID(dataCenter, gnssRawDataID);
            if (coord != null)
            {
                if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, coord.PointName)))
                {
                    CoordinateControl.DeleteCoordinate(dataCenter, coord.CoordID);
                    return true;
                }
            }
            return false;
        }

        //============================================================
        // TS観測
        //============================================================
        /// <summary>
        /// 削除処理（その他の観測：TS）
        /// </summary>
        /// <param name="tsRawDataID">TS観測ID</param>
        /// <returns>処理成否</returns>
        private static async System.Threading.Tasks.Task<bool> Delete_OtherMeasureTS(DataCenter dataCenter, int tsRawDataID)
        {
            // The TS fallback removes the coordinate linked to the TS raw record after
            // confirmation.
            var coord = CoordinateControl.SearchCoordinateByTSRawDataID(dataCenter, tsRawDataID);
            if (coord != null)
            {
                if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, coord.PointName)))
                {
                    CoordinateControl.DeleteCoordinate(dataCenter, coord.CoordID);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// リスト更新
        /// </summary>
        /// <returns>処理成否</returns>
        public bool ReInitializeListView()
        {
            // The list is rebuilt from the BasicMeasureData cached by an earlier GetData call and
            // written back only on success.
            var viewList = ViewList;
            if (GetData(BasicMeasureData, ref viewList))
            {
                ViewList = viewList;
                return true;
            }
            return false;
        }
    }
}
