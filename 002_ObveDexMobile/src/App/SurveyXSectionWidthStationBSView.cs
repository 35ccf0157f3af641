/*
 * Builds and runs the station-setup (BS) screen for a cross-section width survey. The constructor
 * creates the view items. OnInitialzeView then reads the last saved parameters and the measured
 * points, fills the instrument-position and BS-point choices, and selects the saved values or the
 * first ones. SetEvent applies both selection handlers once and then subscribes them, and
 * UnSetEvent removes them. A BS choice copies its BSPointData into the shared XSecData. DoWork
 * saves the selections and the stacked inputs and fills the height data. When the section has no
 * points yet, it also writes default section values to the database, then returns which page
 * follows. The handlers read ListAllPnt and ListBSPointData, which only OnInitialzeView fills, so
 * it must run before SetEvent and DoWork.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Common;


namespace ObveDex.Mobile.App
{
	/// <summary>
	/// 横断幅測定の置局設定（BS）
	/// </summary>
	public class SurveyXSectionWidthStationBSView : BaseView
    {
        /// <summary>
        /// Several names share one value: TP and Settings equal SelTP, BS and StationMeasure equal
        /// MeasureBS, and ManualInput equals SelMsrType. DoWork only returns SelTP, MeasureBS,
        /// SelMsrType or Error.
        /// </summary>
        public enum InstrumentPageResult
        {
            SelTP,
            TP = SelTP,
            Settings = SelTP,
            MeasureBS,
            BS = MeasureBS,
            StationMeasure = MeasureBS,
            SelMsrType,
            ManualInput = SelMsrType,
            Error,
        }
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">設定を対象のJobにする場合</param>
        public SurveyXSectionWidthStationBSView(DataCenter dataCenter, XSecWidthData xSecData)
        {
            //// データ登録 ////
            XSecData = xSecData;
            // Created empty here because OnInitialzeView clears and refills it rather than
            // creating it.
            ListBSPointData = new List<BSPointData>();

            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // 表示項目リスト初期化
            ViewList = new List<BaseViewObject>();

            // タイトル
            ViewTitle = Resources.MainMenu_StationSetup;

            LayoutType = LayoutType.Normal;


            //// 表示項目 ////
            ViewListTop = new List<BaseViewObject>();

            // 横断設定名
            ViewXSectionName = new ViewDetail();
            ViewXSectionName.TextMain = Resources.CommonRoad_XSectionName;
            ViewListTop.Add(ViewXSectionName);

            // 置局位置
            ViewInstrumentPosition = new View_InstrumentPosition();
            ViewInstrumentPosition.TextMain = Resources.SurveyXSectionWidth_InstPosition;
            ViewList.Add(ViewInstrumentPosition);

            // BSの設定
            ViewBSPoint = new View_BSPoint();
            ViewList.Add(ViewBSPoint);

            // 器械高（IH）
            ViewInstrumentHeight = new ViewDistance();
            ViewInstrumentHeight.TextMain      = Resources.StationDetail_HeightInstrument;
            ViewInstrumentHeight.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            // Each distance field gets its own stack path under "XSecWidth", which WriteStack and
            // ReadStack in DoWork use.
            ViewInstrumentHeight.StackPath     = StackTool.GetStackPath(null, "XSecWidth\\InstrumentHeight");
            ViewList.Add(ViewInstrumentHeight);

            // 測定方法
            ViewHeightInstWay = new ViewInstrumentHeightWay();
            // Links the measuring-method item to the instrument-height field it belongs to.
            ViewHeightInstWay.SetInstance(ViewInstrumentHeight, false);
            ViewList.Add(ViewHeightInstWay);

            // 鉄筋鉄線高（BS）
            ViewStakeHeightBS = new ViewDistance();
            ViewStakeHeightBS.TextMain        = Resources.SurveyXSectionWidth_HeightStakeBS;
            // Allowed range is -9.99 to 99.99, and AcceptEmpty lets the field stay blank; the
            // instrument-side stake height below uses the same limits.
            ViewStakeHeightBS.Min             = (Distance)(-9.99);
            ViewStakeHeightBS.Max             = (Distance)99.99;
            ViewStakeHeightBS.AcceptEmpty     = true;
            ViewStakeHeightBS.ImageItemStack  = AppResources.GetImage(DrawableType.UnderArrow);
            ViewStakeHeightBS.StackPath       = StackTool.GetStackPath(null, "XSecWidth\\StakeHeightBS");
            ViewList.Add(ViewStakeHeightBS);

            // 鉄筋鉄線高（IH）
            ViewStakeHeightInst = new ViewDistance();
            ViewStakeHeightInst.TextMain       = Resources.SurveyXSectionWidth_HeightStakeInstrument;
            ViewStakeHeightInst.Min            = (Distance)(-9.99);
            ViewStakeHeightInst.Max            = (Distance)99.99;
            ViewStakeHeightInst.AcceptEmpty    = true;
            ViewStakeHeightInst.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewStakeHeightInst.StackPath      = StackTool.GetStackPath(null, "XSecWidth\\StakeHeightInst");
            ViewList.Add(ViewStakeHeightInst);
        }

        #region イベント処理
        /// <summary>
        /// イベントの登録
        /// </summary>
        public void SetEvent()
        {
            // Running both handlers directly first makes visibility and the BS data match the
            // current selections before any change event arrives.
            instrumentPosition_SelectedChanged(this, EventArgs.Empty);
            bsPoint_SelectedChanged(this, EventArgs.Empty);

            ViewInstrumentPosition.SelectedChanged += instrumentPosition_SelectedChanged;
            ViewBSPoint.SelectedChanged            += bsPoint_SelectedChanged;
        }

        /// <summary>
        /// イベントの解除
        /// </summary>
        public void UnSetEvent()
        {
            // Removes exactly the two handlers that SetEvent added.
            ViewInstrumentPosition.SelectedChanged -= instrumentPosition_SelectedChanged;
            ViewBSPoint.SelectedChanged            -= bsPoint_SelectedChanged;
        }

        /// <summary>
        /// 置局位置変更
        /// </summary>
        private void instrumentPosition_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                SetVisibleControl();
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// BS位置の確認
        /// </summary>
        private void bsPoint_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                // Takes the first BSPointData built for the selected choice; an invalid selection
                // such as -1 matches none, and XSecData is left unchanged.
                var bsData = ListBSPointData.Find((input) => { return input.XSectionBSPoint == ViewBSPoint.Item; });
                if (bsData != null)
                {
                    // A property cannot be passed by ref, so it is copied to a local and written
                    // back after GetBSPointData.
                    var data = XSecData;

                    GetBSPointData(bsData, ListAllPnt, ref data);

                    XSecData = data;
                }
            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }
        }

        #endregion
        #endregion

        #region 内部のビュー定義
        #region ビュー
        /// <summary>
        /// 置局位置
        /// </summary>
        public class View_InstrumentPosition : ViewObject
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public View_InstrumentPosition()
            {
                ViewControlType = ViewControlType.Select;
            }

            #region プロパティ
            /// <summary>
            /// 置局位置
            /// </summary>
            public InstrumentPosition Item
            {
                get
                {
                    // When the selected data is not an InstrumentPosition, -1 is returned, and
                    // this value matches no case in SetVisibleControl.
                    if (SelectItemData.Data.GetType() == typeof(InstrumentPosition))
                    {
                        return (InstrumentPosition)SelectItemData.Data;
                    }

                    //// 取れないので、無効値を返す
                    return (InstrumentPosition)(-1);
                }

                set
                {
                    // Stores the value together with its display text, so ToString() then returns
                    // that text.
                    SetData(value, ToString(value));
                }
            }
            #endregion

            #region メソッド
            /// <summary>
            /// ToString
            /// </summary>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// 文字列に変換
            /// </summary>
            private static string ToString(InstrumentPosition type)
            {
                // Values other than XSection and Other get empty text.
                switch (type)
                {
                    // 横断上
                    case InstrumentPosition.XSection:
                        return Resources.SurveyXSectionWidth_InstPositionXSection;

                    // その他
                    case InstrumentPosition.Other:
                        return Resources.SurveyXSectionWidth_InstPositionOther;

                    default:
                        return string.Empty;
                }
            }

            /// <summary>
            /// 画面に選択項目を追加する。
            /// </summary>
            public void AddSelectItem(bool value)
            {
                // Clears first and always adds Other, then adds XSection only when value is true,
                // so SelectFirstStackList selects Other.
                StackList.Clear();

                StackList.Add(GetSelectItemData(InstrumentPosition.Other));

                if (value == true)
                {
                    StackList.Add(GetSelectItemData(InstrumentPosition.XSection));
                }
            }

            private static SelectItemData GetSelectItemData(InstrumentPosition type)
            {
                return new SelectItemData(type, ToString(type));
            }
            #endregion
        }

        /// <summary>
        /// BS位置
        /// </summary>
        public class View_BSPoint : ViewObject
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public View_BSPoint()
            {
                ViewControlType = ViewControlType.Select;
            }

            #region プロパティ
            /// <summary>
            /// BS位置
            /// </summary>
            public XSectionBSPoint Item
            {
                get
                {
                    // Like the position view, an unexpected data type yields -1, which DoWork and
                    // the selection handler treat as no BS choice.
                    if (SelectItemData.Data.GetType() == typeof(XSectionBSPoint))
                    {
                        return (XSectionBSPoint)SelectItemData.Data;
                    }

                    //// 取れないので、無効値を返す
                    return (XSectionBSPoint)(-1);
                }

                set
                {
                    SetData(value, ToString(value));
                }
            }
            #endregion

            #region メソッド
            /// <summary>
            /// ToString
            /// </summary>
            public override string ToString()
            {
                return SelectItemData.Text;
            }

            /// <summary>
            /// 文字列に変換
            /// </summary>
            private static string ToString(XSectionBSPoint type)
            {
                switch (type)
                {
                    // 中心線
                    case XSectionBSPoint.Center:
                        return Resources.SurveyXSectionWidth_PointTypeCenter;

                    // 地点間
                    case XSectionBSPoint.PrevPoint:
                        return Resources.SurveyXSectionWidth_PointTypePrev;

                    // 変化点
                    case XSectionBSPoint.TurningPoint:
                        return Resources.SurveyXSectionWidth_PointTypeTurningPoint;

                    // 幅杭
                    case XSectionBSPoint.Width:
                        return Resources.SurveyXSectionWidth_PointTypeWidth;

                    default:
                        return string.Empty;
                }
            }

            /// <summary>
            /// 画面に選択項目を追加する。
            /// </summary>
            public void AddSelectItem(XSectionBSPoint type)
            {
                // Appends without clearing, so the caller clears StackList before adding; unknown
                // types add nothing.
                switch (type)
                {
                    default:
                        return;

                    // 中心線
                    case XSectionBSPoint.Center:
                        StackList.Add(GetSelectItemData(XSectionBSPoint.Center));
                        return;

                    // 地点間
                    case XSectionBSPoint.PrevPoint:
                        StackList.Add(GetSelectItemData(XSectionBSPoint.PrevPoint));
                        return;

                    // 変化点
                    case XSectionBSPoint.TurningPoint:
                        StackList.Add(GetSelectItemData(XSectionBSPoint.TurningPoint));
                        return;

                    // 幅杭
                    case XSectionBSPoint.Width:
                        StackList.Add(GetSelectItemData(XSectionBSPoint.Width));
                        return;
                }
            }

            private static SelectItemData GetSelectItemData(XSectionBSPoint type)
            {
                return new SelectItemData(type, ToString(type));
            }
            #endregion
        }
        #endregion
        #endregion

        #region コントロール
        #region プロパティ
        private XSecWidthData   XSecData      { get; set; }
        private List<XMeasurePnt> ListAllPnt    { get; set; }
        private List<BSPointData> ListBSPointData { get; set; }

        public ViewDetail              ViewXSectionName       { get; private set; }
        public View_InstrumentPosition ViewInstrumentPosition { get; private set; }
        public View_BSPoint            ViewBSPoint            { get; private set; }
        public ViewDistance            ViewStakeHeightBS      { get; private set; }
        public ViewDistance            ViewInstrumentHeight   { get; private set; }
        public ViewInstrumentHeightWay ViewHeightInstWay      { get; private set; }
        public ViewDistance            ViewStakeHeightInst    { get; private set; }
        #endregion


        #region メソッド
        /// <summary>
        /// Adds the centre-line choice unless the height reference is Width. With no measured
        /// points it adds a placeholder (ParentID null, point ID 0, TPNumber -1). Otherwise it adds
        /// the choice only when XSecWidthCalc.FindCenter finds a centre point, taking that point's
        /// ID, stake length and TP number. PointType 1 marks the centre line.
        /// </summary>
        private static void AddBSPositionSelItemCenter(
            XSecWidthData xSecData, List<XMeasurePnt> listAllPnt, ref View_BSPoint viewBSPoint, ref List<BSPointData> listBSPointData)
        {
            if (xSecData.XSectionHeightRefPoint == XSectionHeightRefPoint.Width) { return; }

            // 点が存在しない場合
            if (IsDataExist(listAllPnt) == false)
            {
                viewBSPoint.AddSelectItem(XSectionBSPoint.Center);

                BSPointData data = new BSPointData();
                data.XSectionBSPoint = XSectionBSPoint.Center;
                data.PointType       = 1;    // 中心線
                data.ParentID        = null;
                data.XMeasurePntID   = 0;
                data.TPNumber        = -1;

                listBSPointData.Add(data);

                return;
            }

            var xSecCalc = new XSecWidthCalc(xSecData.DataCenter);

            var center = xSecCalc.FindCenter(xSecData.XMeasurePnts);
            if (center != null)
            {
                viewBSPoint.AddSelectItem(XSectionBSPoint.Center);

                BSPointData data = new BSPointData();
                data.XSectionBSPoint  = XSectionBSPoint.Center;
                data.PointType        = 1;    // 中心線
                data.ParentID         = center.XMeasurePntID;
                data.HeightStake      = (Distance)center.StakeLen;
                data.XMeasurePntID    = center.XMeasurePntID;
                data.TPNumber         = center.TPNumber;

                listBSPointData.Add(data);
            }
        }

        /// <summary>
        /// Same pattern for the width stake with PointType 4. When points exist, it uses the first
        /// type-4 point that SearchDbByNameAndType returns for this section. When that search finds
        /// none, no width choice is offered.
        /// </summary>
        private static void AddBSPositionSelItemWidth(
            XSecWidthData xSecData, List<XMeasurePnt> listAllPnt, ref View_BSPoint viewBSPoint, ref List<BSPointData> listBSPointData)
        {
            // 点が存在しない場合
            if (IsDataExist(listAllPnt) == false)
            {
                viewBSPoint.AddSelectItem(XSectionBSPoint.Width);

                BSPointData data = new BSPointData();
                data.XSectionBSPoint = XSectionBSPoint.Width;
                data.PointType       = 4;    // 画面から測定した幅地点
                data.ParentID        = null;
                data.XMeasurePntID   = 0;
                data.TPNumber        = -1;

                listBSPointData.Add(data);

                return;
            }

            var widthPoint = Util.Find(xSecData.XMeasureControl.SearchDbByNameAndType(xSecData.XMeasurePnts.XMeasurePntsID, 4), 0);
            if (widthPoint != null)
            {
                viewBSPoint.AddSelectItem(XSectionBSPoint.Width);

                BSPointData data = new BSPointData();
                data.XSectionBSPoint  = XSectionBSPoint.Width;
                data.PointType        = 4;    // 画面から測定した幅地点
                data.ParentID         = widthPoint.XMeasurePntID;
                data.HeightStake      = (Distance)widthPoint.StakeLen;
                data.XMeasurePntID    = widthPoint.XMeasurePntID;
                data.TPNumber         = -1;

                listBSPointData.Add(data);
            }
        }

        /// <summary>
        /// Offered only when points exist; the between-points choice always refers to the first
        /// entry of listAllPnt.
        /// </summary>
        private static void AddBSPositionSelItemPrev(
            List<XMeasurePnt> listAllPnt, ref View_BSPoint viewBSPoint, ref List<BSPointData> listBSPointData)
        {
            if (IsDataExist(listAllPnt) == false) { return; }
            
            //// 表示されるデータ
            viewBSPoint.AddSelectItem(XSectionBSPoint.PrevPoint);

            BSPointData data = new BSPointData();
            data.XSectionBSPoint = XSectionBSPoint.PrevPoint;
            data.PointType       = 2;     // 地点間                
            data.ParentID         = listAllPnt[0].XMeasurePntID;
            data.HeightStake      = (Distance)listAllPnt[0].StakeLen;
            data.XMeasurePntID    = listAllPnt[0].XMeasurePntID;
            data.TPNumber         = -1;

            listBSPointData.Add(data);
        }

        /// <summary>
        /// Offers the turning-point choice only when at least one type-16 point is not the centre.
        /// The count drops by one for the first point whose TPNumber equals XSecWidthCalc.Center,
        /// for example 3 points with one centre give 2 and offer the choice, while 1 centre point
        /// gives 0. The entry carries no point ID or stake height, and DoWork returns SelTP for it.
        /// </summary>
        private static void AddBSPositionSelItemTP(
            XSecWidthData xSecData, List<XMeasurePnt> listAllPnt, ref View_BSPoint viewBSPoint, ref List<BSPointData> listBSPointData)
        {
            // 点が存在しない場合
            if (IsDataExist(listAllPnt) == false) { return; }

            var tpPointList = xSecData.XMeasureControl.SearchDbByNameAndType(xSecData.XMeasurePnts.XMeasurePntsID, 16);
            if (tpPointList == null) { return; }

            // 変化点の数
            int tpCount = tpPointList.Count;
            foreach (var point in tpPointList)
            {
                if (point.TPNumber == XSecWidthCalc.Center)
                {
                    tpCount -= 1;
                    break;
                }
            }

            if (tpCount > 0)
            {
                //// 表示されるデータ
                viewBSPoint.AddSelectItem(XSectionBSPoint.TurningPoint);

                BSPointData data = new BSPointData();
                data.XSectionBSPoint = XSectionBSPoint.TurningPoint;
                data.PointType       = 16;    // 変化点              
                data.HeightStake     = Distance.DataEmpty;
                data.XMeasurePntID   = 0;
                data.TPNumber        = -1;

                listBSPointData.Add(data);
            }
        }
        
        /// <summary>
        /// 点が存在するかしないか
        /// </summary>
        /// <returns></returns>
        private static bool IsDataExist(List<XMeasurePnt> listAllPnt)
        {
            // Util.Find is asked for index 0, so a null or empty list counts as no points.
            return Util.Find(listAllPnt, 0) != null;
        }

        /// <summary>
        /// 画面表示項目の切り替え
        /// </summary>
        private void SetVisibleControl()
        {
            // On the section, the BS label shows the instrument position and the instrument-side
            // fields are shown. Elsewhere, only the BS stake height is shown. A -1 item changes
            // nothing.
            switch (ViewInstrumentPosition.Item)
            {
                case InstrumentPosition.XSection:
                    ViewBSPoint.TextMain            = Resources.SurveyXSectionWidth_InstPosition;
                    ViewInstrumentHeight.Visible    = true;
                    ViewHeightInstWay.Visible       = true;
                    ViewStakeHeightInst.Visible     = true;
                    ViewStakeHeightBS.Visible       = false;
                    break;

                case InstrumentPosition.Other:
                    ViewBSPoint.TextMain            = Resources.SurveyXSectionWidth_BSType;
                    ViewInstrumentHeight.Visible    = false;
                    ViewHeightInstWay.Visible       = false;
                    ViewStakeHeightInst.Visible     = false;
                    ViewStakeHeightBS.Visible       = true;
                    break;
            }
        }

        /// <summary>
        /// Copies the chosen BS data into xSecData and sets the BS coordinate ID. With existing
        /// points, the stake height is shown from the choice and locked. Centre or width choices
        /// then take CoordID from the TS raw record of the referenced point, and other choices use
        /// 0. With no points, the stake height stays editable, and both the BS and BM CoordIDs come
        /// from the height reference point.
        /// </summary>
        private void GetBSPointData(BSPointData data, List<XMeasurePnt> listAllPnt, ref XSecWidthData xSecData)
        {
            xSecData.XSectionBSPoint = data.XSectionBSPoint;
            xSecData.InitXMeasurePntBS(data);

            // 既存
            if (IsDataExist(listAllPnt) == true)
            {
                ViewStakeHeightBS.Item     = data.HeightStake;
                ViewStakeHeightBS.ReadOnly = true;

                if (xSecData.XSectionBSPoint == XSectionBSPoint.Center || xSecData.XSectionBSPoint == XSectionBSPoint.Width)
                {
                    int xMeasurePntID = data.XMeasurePntID;

                    var xMeasurePnt = xSecData.XMeasureControl.SearchDBXMeasurePnt(xMeasurePntID);
                    var tsController = new RawDataControl(xSecData.DataCenter);
                    var tSRawData    = tsController.SearchDB((int)xMeasurePnt.TSRawID);

                    xSecData.TSRawDataBS.CoordID = tSRawData.CoordID;
                }
                else
                {
                    xSecData.TSRawDataBS.CoordID = 0;
                }
            }
            else
            {
                ViewStakeHeightBS.ReadOnly   = false;
                xSecData.TSRawDataBS.CoordID = xSecData.CoordHeightRefPoint.CoordID;
                xSecData.TSRawDataBM.CoordID = xSecData.CoordHeightRefPoint.CoordID;
            }
        }
        #endregion

        #region イベントハンドラ
        #region オーバーライドメソッド
        /// <summary>
        /// 各項目を一ずつ設定した場合
        /// </summary>
        /// <param name="item"></param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // Only the three distance fields take stack items; a selection of any other view is
            // ignored.
            if (SelItem == ViewInstrumentHeight)
            {
                await ViewInstrumentHeight.SetStackItem(item);
            }
            else if (SelItem == ViewStakeHeightBS)
            {
                await ViewStakeHeightBS.SetStackItem(item);
            }
            else if (SelItem == ViewStakeHeightInst)
            {
                await ViewStakeHeightInst.SetStackItem(item);
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// OnInitialzeViewの処理
        /// </summary>
        public override void OnInitialzeView()
        {
            // 前回設定値の読込
            var prm = new SurveyXSectionWidthStationBSPrmIO();
            // Supplies the last saved instrument position and BS choice, which are preferred below
            // when they are still offered.
            prm.Read();

            var data = XSecData;

            // 横断の測定点を読込
            var xMeasurePnts = new XSecWidthEditParts(data.DataCenter);
            var listAllPnt    = xMeasurePnts.ReadXMeasurePnt(data.XMeasurePnts);
            // Stored for the selection handler and DoWork, which decide between new and existing
            // sections by whether this list has a first entry.
            ListAllPnt = listAllPnt;

            // 横断設定名
            ViewXSectionName.TextData = data.XMeasurePnts.Name;

            // 置局位置
            {
                // The on-section position is allowed when the survey is not a continuation, or
                // when the section already has points.
                bool flag = IsEnableOnXSection(data, listAllPnt);

                ViewInstrumentPosition.AddSelectItem(flag);

                if (flag)
                {
                    ViewInstrumentPosition.Item = prm.InstrumentPosition;
                }
                else
                {
                    ViewInstrumentPosition.SelectFirstStackList();
                }
            }
            
            // 器械高の測定方法
            InstrumnetHeightData instrumnetHeightData = new InstrumnetHeightData();
            instrumnetHeightData.ReadReg();
            ViewHeightInstWay.InstrumnetHeightData = instrumnetHeightData;

            // BS位置
            var bsPointList = ListBSPointData;
            var viewBSPoint = ViewBSPoint;

            // Both lists are cleared so a repeated initialisation does not duplicate choices.
            bsPointList.Clear();
            viewBSPoint.StackList.Clear();
                       
            // 注目点の選択肢を追加する
            AddBSPositionSelItemWidth  (   data, listAllPnt, ref viewBSPoint, ref bsPointList);
            AddBSPositionSelItemCenter (   data, listAllPnt, ref viewBSPoint, ref bsPointList);
            AddBSPositionSelItemTP     (   data, listAllPnt, ref viewBSPoint, ref bsPointList);
            AddBSPositionSelItemPrev   (listAllPnt, ref viewBSPoint, ref bsPointList);

            // 前回値があるか
            if (viewBSPoint.StackList.Find((input) => { return (XSectionBSPoint)input.Data == prm.XSectionBSPoint; } ) != null)
            {
                // The item is set only when it differs from the current selection.
                if (viewBSPoint.Item != prm.XSectionBSPoint)
                {
                    viewBSPoint.Item         = prm.XSectionBSPoint;
                }
            }
            else
            {
                viewBSPoint.SelectFirstStackList();
            }


            // Handlers are not yet subscribed at this point, so visibility is applied directly.
            SetVisibleControl();
        }

        private bool IsEnableOnXSection(XSecWidthData xSecData, List<XMeasurePnt> listAllPnt)
        {
            // A new survey can always stand on the section; a continued one needs existing points.
            if (xSecData.Continue == false) { return true; }

            return IsDataExist(listAllPnt);
        }
        /// <summary>
        /// 書き込み実行部分
        /// </summary>
        public InstrumentPageResult DoWork()
        {
            // The steps run in this order. Selections go to data and the saved parameters, stacks
            // are written, the measure state is set, and the heights are filled. HeightStake must
            // be set before UpdateToDB_Pnts, because GetHeightCenter reads it. Any exception is
            // shown and Error is returned.
            try
            {
                var data = XSecData;

                GetViewData(ref data);

                WriteStack(); // スタック

                data.SetMsrState();

                // Instrument height is copied in every case except a benchmark height reference
                // combined with an off-section position.
                if (data.XSectionHeightRefPoint != XSectionHeightRefPoint.Benchmark || data.InstrumentPosition == InstrumentPosition.XSection)
                {
                    data.InstrumnetHeightData.Copy(ViewHeightInstWay.InstrumnetHeightData);
                }

                if (data.XSectionHeightRefPoint == XSectionHeightRefPoint.Benchmark && data.InstrumentPosition == InstrumentPosition.XSection)
                {
                    // For a benchmark reference measured on the section, the BS stake height comes
                    // from the instrument-side stake field.
                    data.HeightStakeBS = ViewStakeHeightInst.Item;
                }

                data.HeightStake = ViewStakeHeightBS.Item;

                // The BS point stores the same stake height as a double, including when the field
                // is empty.
                data.XMeasurePntBS.StakeLen = (double)data.HeightStake;

                data.SetStationData();

                //// 中心線かどうかの判定 ////
                foreach (var dataBS in ListBSPointData.Where((v) => { return v.XSectionBSPoint == ViewBSPoint.Item; }))
                {
                    if (dataBS.TPNumber == XSecWidthCalc.Center)
                    {
                        data.XMeasurePntBS.TPNumber = XSecWidthCalc.Center;
                    }

                    break;
                }

                // Section-level defaults are written only for a section with no measured points
                // yet.
                if (IsDataExist(ListAllPnt) == false)
                {
                    UpdateToDB_Pnts(ref data);
                }


                // 変化点選択
                if (ViewBSPoint.Item == XSectionBSPoint.TurningPoint)
                {
                    // A turning-point choice needs a point picked on the next page, so this result
                    // takes priority over the instrument position.
                    return InstrumentPageResult.SelTP;
                }

                if (ViewInstrumentPosition.Item == InstrumentPosition.Other)
                {
                    return InstrumentPageResult.MeasureBS;
                }
                else
                {
                    // On the section, the angle is measured here before the measuring-type page.
                    data.MeasureAngle_XSection();
                    return InstrumentPageResult.SelMsrType;
                }

            }
            catch (Exception ex)
            {
                MesBox.ShowUnexpected(ex);
            }

            return InstrumentPageResult.Error;
        }

        private void GetViewData(ref XSecWidthData data)
        {
            var prmIO = new SurveyXSectionWidthStationBSPrmIO();
            prmIO.Read();
            { 
                // With null data, nothing is stored and neither the parameters nor the measuring
                // method are written.
                if (data != null)
                {
                    // Each selection goes to both the saved parameters and the survey data in one
                    // assignment.
                    prmIO.InstrumentPosition = data.InstrumentPosition = ViewInstrumentPosition.Item;
                    prmIO.XSectionBSPoint    = data.XSectionBSPoint    = ViewBSPoint.Item;

                    prmIO.Write();

                    // 器械高さの方式
                    ViewHeightInstWay.WriteReg();
                }
            }
        }

        private void WriteStack()
        {
            // Each field's stack is written, then read back so the fields reflect the stored
            // stacks.
            ViewInstrumentHeight.WriteStack(); // スタック
            ViewStakeHeightBS.WriteStack(); // スタック
            ViewStakeHeightInst.WriteStack(); // スタック

            ViewInstrumentHeight.ReadStack(); // スタック
            ViewStakeHeightBS.ReadStack(); // スタック
            ViewStakeHeightInst.ReadStack(); // スタック
        }

        private static void UpdateToDB_Pnts(ref XSecWidthData xSecData)
        {
            // Height and width fields are reset to empty and their types to 0 before the
            // mode-specific values below fill some of them.
            xSecData.XMeasurePnts.HeightType = 0;
            xSecData.XMeasurePnts.HeightBuff = Distance.DataEmpty;
            xSecData.XMeasurePnts.HeightRef  = Distance.DataEmpty;
            xSecData.XMeasurePnts.Width      = Distance.DataEmpty;
            xSecData.XMeasurePnts.WidthBuff  = Distance.DataEmpty;
            xSecData.XMeasurePnts.WidthInput = Distance.DataEmpty;
            xSecData.XMeasurePnts.WidthType  = 0;

            //* 測定方法が作動高さの場合
            switch (xSecData.XSectionHeightRefPoint)
            {
                // 中心線で設定
                case XSectionHeightRefPoint.Center:
                    
                    // Only a centre-line reference with a centre BS computes HeightCenter, and
                    // HeightType stays 0. For example, Z 10.50 with a stake height of 0.30 gives
                    // 10.20.
                    if (xSecData.XSectionBSPoint == XSectionBSPoint.Center)
                    {
                        // 作動高の方式が中心線なので中心線杭までの杭高を利用して作動高を算出する。
                        xSecData.XMeasurePnts.HeightCenter = (double)GetHeightCenter(xSecData);

                        xSecData.XMeasurePnts.HeightInput = xSecData.CoordHeightRefPoint.Coordinate.Z;
                    }
                    else
                    {
                        // A centre-line reference with any other BS point leaves HeightCenter
                        // empty and marks the type WidthCenter.
                        xSecData.XMeasurePnts.HeightCenter = (double)Distance.DataEmpty;
                        xSecData.XMeasurePnts.HeightType = XSecWidthCalc.WidthCenter;
                        xSecData.XMeasurePnts.HeightInput = xSecData.CoordHeightRefPoint.Coordinate.Z;
                    }
                    break;

                // 幅杭で設定
                case XSectionHeightRefPoint.Width:
                    // 作動高さの方式が幅杭なので、入力した作動高さを保存する。
                    xSecData.XMeasurePnts.HeightCenter = (double)Distance.DataEmpty;
                    xSecData.XMeasurePnts.HeightType = XSecWidthCalc.WidthWidth;
                    xSecData.XMeasurePnts.HeightInput = xSecData.CoordHeightRefPoint.Coordinate.Z;
                    break;

                // 標高地点
                case XSectionHeightRefPoint.Benchmark:
                    // A benchmark reference with a centre BS keeps HeightType 0; any other BS
                    // point uses BMWidth. In every case HeightInput is the reference point's Z.
                    if (xSecData.XSectionBSPoint == XSectionBSPoint.Center)
                    {
                        xSecData.XMeasurePnts.HeightCenter =  (double)Distance.DataEmpty;
                        xSecData.XMeasurePnts.HeightInput = xSecData.CoordHeightRefPoint.Coordinate.Z;
                    }
                    else
                    {
                        xSecData.XMeasurePnts.HeightCenter = (double)Distance.DataEmpty;
                        xSecData.XMeasurePnts.HeightType = XSecWidthCalc.BMWidth;
                        xSecData.XMeasurePnts.HeightInput = xSecData.CoordHeightRefPoint.Coordinate.Z;
                    }
                    break;
            }

            // Writes the prepared section values to the database.
            xSecData.UpdateToDB_Pnts();
        }
        #endregion
        #endregion
        #endregion

        #region 内部メソッド

        private static Distance GetHeightCenter(XSecWidthData xSecData)
        {
            if (xSecData is XSecWidthData == true)
            {
                Distance value = xSecData.CoordHeightRefPoint.Coordinate.Z;
            
                // An empty stake height is not subtracted, so the result is then the reference
                // point's Z unchanged.
                if (xSecData.HeightStake != Distance.DataEmpty)
                {
                    value -= xSecData.HeightStake;
                }
            
                return value;
            }
            
            return Distance.DataEmpty;
        }
        #endregion
    }
}
