/*
 * Builds a read-only list of detail rows for one entry of a cross-section width edit record. The
 * constructor calls Initialize, which creates the view lists and a header row whose label is fixed
 * and whose value is left for later. GetData, an override of the base view, takes the caller's
 * data and a list index, finds the edit data and the entry at that index, and puts the record name
 * in the header. It then passes the entry to AddList_Detail, which clears the list and picks one
 * layout: benchmark, backsight, other measured point, or tape-offset (pole). The benchmark layout,
 * the backsight "start" case and the other-point layout all end with the raw total-station
 * readings added by AddList_Detail_TSRaw.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// DataEditXSecWidthDataEditDetailView implements Detail's DataEditXSecWidth.
    /// </summary>
    public class DataEditXSecWidthDataEditDetailView : BaseDetailView
    {
        #region コンストラクター


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">DataCenter。</param>
        /// <param name="data">編集するデータ。</param>
        public DataEditXSecWidthDataEditDetailView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            // Initialize creates ViewXSectionName, which GetData writes into when it fills a list.
            this.Initialize();
        }


        #endregion  // コンストラクター


        #region メソッド


        /// <summary>
        /// Initializeを行ったりするよ。
        /// </summary>
        private void Initialize()
        {
            this.ViewList = new System.Collections.Generic.List<BaseViewObject>();
            this.ViewTitle = Properties.Resources.CommonMenuItem_Detail;

            // Top。
            this.ViewListTop = new System.Collections.Generic.List<BaseViewObject>();

            // Header。
            this.ViewXSectionName = new ViewDetail();
            // Only the label is set here; GetData fills TextData with the record name.
            this.ViewXSectionName.TextMain = Properties.Resources.CommonRoad_XSectionName;
            this.ViewListTop.Add(this.ViewXSectionName);
        }


        /// <summary>
        /// データの取得。
        /// </summary>
        /// <param name="data">呼び出し側で保持しているデータ。</param>
        /// <param name="index">リストのインデックス。</param>
        /// <param name="viewList">リスト表示用オブジェクト。</param>
        protected override bool GetData(BaseLogicData data, int index, ref System.Collections.Generic.List<BaseViewObject> viewList)
        {
            // If no edit data can be obtained from data, GetData returns false and viewList is
            // left as it was.
            var editData = XSecWidthEditData.GetInstance(data);
            if (editData != null)
            {
                // Kept on the instance so AddList_Detail can reach XMeasureControl and the
                // formatting methods without passing the edit data along.
                this.XSecEditData = editData;

                // A null result means there is no entry at this index, and GetData returns false.
                var xSecAllData = Util.Find(editData.ListAllData, index);
                if (xSecAllData != null)
                {
                    // With a null viewList the call only reports whether the entry exists: it
                    // returns true and builds no rows.
                    if (viewList != null)
                    {
                        // Called before any rows are built; its return value is not used here.
                        this.XSecEditData.GetFWPointNum();

                        this.ViewXSectionName.TextData = editData.XMeasurePnts.Name;

                        AddList_Detail(xSecAllData, ref viewList);
                    }
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Clears the list and then adds rows by entry kind. An entry with an XMeasurePnt is read
        /// again from the database by PntID. PointType BM is tested before BackSight, so a BM point
        /// that is also marked as a backsight still gets the BM layout. An entry without an
        /// XMeasurePnt is treated as a tape offset. If either lookup finds nothing, the list stays
        /// empty.
        /// </summary>
        private void AddList_Detail(XSecAllData xSecAllData, ref System.Collections.Generic.List<BaseViewObject> viewList)
        {
            if (viewList != null)
            {
                viewList.Clear();

                var pntID = xSecAllData.PntID;
                if (xSecAllData.XMeasurePnt != null)
                {
                    var ctrl = this.XSecEditData.XMeasureControl;
                    var xpnt = ctrl.SearchDBXMeasurePnt(pntID);
                    if (xpnt != null)
                    {
                        if (xpnt.PointType == (int)XSecWidthEditPointType.BM)
                        {
                            AddList_Detail_BM(this.DataCenter, xpnt, ref viewList);
                        }
                        else if (xpnt.BackSight)
                        {
                            AddList_Detail_BS(this.DataCenter, this.XSecEditData, xpnt, ref viewList);
                        }
                        else
                        {
                            AddList_Detail_FW(this.DataCenter, this.XSecEditData, xpnt, ref viewList);
                        }
                    }
                }
                else
                {
                    var xoft = this.XSecEditData.XMeasureControl.SearchDBXMeasureTapeOffset(pntID);
                    // xoft may be null, in which case AddList_Detail_Pole adds nothing and the
                    // list stays cleared.
                    AddList_Detail_Pole(this.XSecEditData, xoft, ref viewList);
                }
            }
        }


        /// <summary>
        /// The raw record is looked up only to take its point name and to confirm it exists.
        /// AddList_Detail_TSRaw looks it up again for the readings.
        /// </summary>
        private void AddList_Detail_BM(DataCenter dataCenter, XMeasurePnt pnt, ref System.Collections.Generic.List<BaseViewObject> viewList)
        {
            if ((dataCenter != null) && (pnt != null))
            {
                var ctrl = new RawDataControl(dataCenter);
                var raw = ctrl.SearchDB(pnt.TSRawID.Value);
                if (raw != null)
                {
                    ListTool.AddList(Properties.Resources.SurveyXSectionWidth_PointType, Properties.Resources.SurveyXSectionWidth_PointTypeBenchMark, ref viewList);
                    ListTool.AddList(Properties.Resources.CommonDetail_PointName, raw.PointName, ref viewList);
                    // Two blank rows bring the head of this layout to four rows, the same as the
                    // backsight "start" and other-point layouts, so the raw-reading block starts
                    // at the same row in each.
                    ListTool.AddList(string.Empty, string.Empty, ref viewList);
                    ListTool.AddList(string.Empty, string.Empty, ref viewList);

                    AddList_Detail_TSRaw(dataCenter, pnt, ref viewList);
                }
            }
        }


        /// <summary>
        /// Has two layouts chosen by MsrState. With Start it shows the backsight name, stake
        /// height, the "other" instrument position and then the raw readings. Otherwise it shows
        /// the instrument, stake height, the cross-section instrument position and the confirmed
        /// instrument height, with no raw readings.
        /// </summary>
        private void AddList_Detail_BS(DataCenter dataCenter, XSecWidthEditData xSecEditData, XMeasurePnt pnt, ref System.Collections.Generic.List<BaseViewObject> viewList)
        {
            if ((dataCenter != null) && (xSecEditData != null) && (pnt != null))
            {
                if (pnt.MsrState == (int)XSecWidthMeasureState.Start)
                {
                    ListTool.AddList(Properties.Resources.SurveyXSectionWidth_PointType, Properties.Resources.CommonCaption_BS, ref viewList);

                    var str = xSecEditData.ToStringBSRefPoint(pnt, false);
                    ListTool.AddList(Properties.Resources.StationDetail_BSName, str, ref viewList);

                    // Stake length is formatted even when it is DataEmpty, unlike the other-point
                    // layout, which shows a blank in that case.
                    str = AppResources.ToString((Distance)pnt.StakeLen);
                    ListTool.AddList(Properties.Resources.DataEditXSecWidth_DetailStakeHeight, str, ref viewList);

                    ListTool.AddList(Properties.Resources.SurveyXSectionWidth_InstPosition, Properties.Resources.SurveyXSectionWidth_InstPositionOther, ref viewList);

                    AddList_Detail_TSRaw(dataCenter, pnt, ref viewList);
                }
                else
                {
                    var str = xSecEditData.ToStringBSRefPoint(pnt, false);
                    ListTool.AddList(Properties.Resources.CommonCaption_Instrument, str, ref viewList);

                    str = AppResources.ToString((Distance)pnt.StakeLen);
                    ListTool.AddList(Properties.Resources.DataEditXSecWidth_DetailStakeHeight, str, ref viewList);

                    ListTool.AddList(Properties.Resources.SurveyXSectionWidth_InstPosition, Properties.Resources.SurveyXSectionWidth_InstPositionXSection, ref viewList);

                    // HI(確定値)
                    var instHeight = XSecWidthEditParts.GetInstrumnetHeightData(dataCenter, pnt);
                    // When no instrument-height record is found, DataEmpty is formatted in place
                    // of a height.
                    var heightTrue = (instHeight == null) ? Distance.DataEmpty : instHeight.HeightTrue;
                    str = AppResources.ToString(heightTrue);
                    ListTool.AddList(Properties.Resources.StationDetail_HeightInstrument, str, ref viewList);
                }
            }
        }


        /// <summary>
        /// Adds four head rows (type, name, stake height, direction) and then the raw readings. The
        /// direction comes from casting LeftSide to RightLeft. Any value other than First_Right or
        /// First_Left gives a blank row, so the head still has four rows.
        /// </summary>
        private static void AddList_Detail_FW(DataCenter dataCenter, XSecWidthEditData xSecEditData, XMeasurePnt pnt, ref System.Collections.Generic.List<BaseViewObject> viewList)
        {
            if ((dataCenter != null) && (xSecEditData != null) && (pnt != null) && (viewList != null))
            {
                var str = xSecEditData.ToStringFW(pnt);
                ListTool.AddList(Properties.Resources.SurveyXSectionWidth_PointType, str, ref viewList);

                str = xSecEditData.ToStringFW(pnt.XMeasurePntID);
                ListTool.AddList(Properties.Resources.CommonDetail_PointName, str, ref viewList);

                // A DataEmpty stake length shows as an empty string rather than a formatted empty
                // distance.
                str = ((Distance)pnt.StakeLen != Distance.DataEmpty) ? AppResources.ToString((Distance)pnt.StakeLen) : string.Empty;
                ListTool.AddList(Properties.Resources.DataEditXSecWidth_DetailStakeHeight, str, ref viewList);

                var leftSide = (XSecWidthCalc.RightLeft)pnt.LeftSide;
                if (leftSide == XSecWidthCalc.RightLeft.First_Right)
                {
                    ListTool.AddList(Properties.Resources.SurveyXSectionWidth_Direction, Properties.Resources.DataEditFormCtrl_Right, ref viewList);
                }
                else if (leftSide == XSecWidthCalc.RightLeft.First_Left)
                {
                    ListTool.AddList(Properties.Resources.SurveyXSectionWidth_Direction, Properties.Resources.DataEditFormCtrl_Left, ref viewList);
                }
                else
                {
                    ListTool.AddList(string.Empty, string.Empty, ref viewList);
                }

                AddList_Detail_TSRaw(dataCenter, pnt, ref viewList);
            }
        }


        /// <summary>
        /// Adds a blank separator row and then the horizontal and vertical angles, slope distance,
        /// target height and timestamp from the raw record. If no raw record matches TSRawID,
        /// nothing is added.
        /// </summary>
        private static void AddList_Detail_TSRaw(DataCenter dataCenter, XMeasurePnt pnt, ref System.Collections.Generic.List<BaseViewObject> viewList)
        {
            if ((dataCenter != null) && (pnt != null) && (viewList != null))
            {
                var ctrl = new RawDataControl(dataCenter);
                var raw = ctrl.SearchDB(pnt.TSRawID.Value);
                if (raw != null)
                {
                    ListTool.AddList(string.Empty, string.Empty, ref viewList);

                    var str = AppResources.ToString(raw.HorizontalAngle);
                    ListTool.AddList(Properties.Resources.CommonAngle_HA, str, ref viewList);

                    str = AppResources.ToString(raw.VerticalAngle);
                    ListTool.AddList(Properties.Resources.CommonAngle_VA, str, ref viewList);

                    str = AppResources.ToString(raw.SlopeDistance);
                    ListTool.AddList(Properties.Resources.CommonDistance_SD, str, ref viewList);

                    str = AppResources.ToString(raw.TargetHeight);
                    ListTool.AddList(Properties.Resources.CommonHeight_Target, str, ref viewList);

                    // The stored timestamp is converted to local time and formatted with the
                    // default DateTime format of the current culture.
                    ListTool.AddList(Properties.Resources.DataEditFormCtrl_TimeStamp, raw.TimeStamp.ToLocalTime().ToString(), ref viewList);
                }
            }
        }


        /// <summary>
        /// Clears the list itself, so its rows never follow leftovers even when it is called
        /// without AddList_Detail. The H and W offsets are passed to ListTool.AddList as they are,
        /// without the Distance formatting used elsewhere.
        /// </summary>
        private static void AddList_Detail_Pole(XSecWidthEditData xSecEditData, XMeasureTapeOffset pnt, ref System.Collections.Generic.List<BaseViewObject> viewList)
        {
            if ((xSecEditData != null) && (pnt != null) && (viewList != null))
            {
                viewList.Clear();
                ListTool.AddList(Properties.Resources.SurveyXSectionWidth_PointType, Properties.Resources.SurveyXSectionWidth_PointTypePole, ref viewList);

                var str = xSecEditData.ToStringPole(pnt.XSTapeOffsetID);
                ListTool.AddList(Properties.Resources.CommonDetail_PointName, str, ref viewList);

                ListTool.AddList(Properties.Resources.DataEditXSecWidth_DetailPoleH, pnt.OffsetH, ref viewList);

                ListTool.AddList(Properties.Resources.DataEditXSecWidth_DetailPoleW, pnt.OffsetW, ref viewList);
            }
        }


        #endregion // メソッド


        #region プロパティ


        /// <summary>
        /// 路線データ。。
        /// </summary>
        private XSecWidthEditData XSecEditData
        {
            // Set by GetData on each successful edit-data lookup; the AddList_Detail helpers read
            // it from here.
            get;
            set;
        }


        /// <summary>
        /// ヘッダー。
        /// </summary>
        public ViewDetail ViewXSectionName
        {
            // Created once in Initialize and reused; only TextData changes per GetData call.
            get;
            private set;
        }


        #endregion  // プロパティ
    }
}
