/*
 * Drives a two-page scan setup screen. The Start page has selectors for frame type, point density,
 * ring range and panorama, plus distance, slope and a read-only scan-range flag; the Area page is
 * where the scan region is chosen. Each selector's change is forwarded to a callback the owner
 * registers through the Set…Changed methods. Density, distance and slope changes also recompute
 * the left-right and back-front point spacing through the functions given to SetCalcPrmChanged.
 * DoWork is the OK button: it checks instrument connection and station setup, moves Start to Area,
 * and only on Area with a positive distance and a defined region calls OnWriteData and returns
 * Scan. DoBack undoes the page move.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Communications;
using ObveDex.Mobile.App.Properties;
using Brimeto.Ssi.Interfaces.Scanner;
using FrameType = Brimeto.Ssi.Interfaces.Utilities.Types.FrameType;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// スキャン（映像を見ながらスキャン領域を決める）画面のベースクラス
    /// 取り込み方法・点密度・スキャン範囲・パノラマ・距離・傾斜の設定項目と、
    /// スキャン開始までの手順（計測器の接続 → 器械点の設置 → 領域の指定 → スキャン）を持つ。
    /// 設定値の読み書きは派生クラスが OnInitialzeView / OnWriteData で行う。
    /// </summary>
    public abstract class BaseSurveyScanVideoView : BaseView
    {
        #region 定義
        /// <summary>
        /// 画面のページ
        /// </summary>
        public enum Page_Type
        {
            /// <summary>開始（設定項目と測定ボタン）</summary>
            Start,
            /// <summary>スキャン領域の指定</summary>
            Area,
        }

        /// <summary>
        /// DoWork の結果（画面が次にすること）
        /// </summary>
        public enum StateType
        {
            /// <summary>何もしない</summary>
            None,
            /// <summary>設定画面を開く（距離が無い）</summary>
            Exit,
            /// <summary>スキャン領域の指定に切り替える</summary>
            SecItchOver,
            /// <summary>計測器の接続画面を開く</summary>
            ConnectionInstruments,
            /// <summary>器械点の設置画面を開く</summary>
            InstrumentHeight,
            /// <summary>スキャンを開始する</summary>
            Scan,
        }

        /// <summary>
        /// オプションメニュー項目
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>
            /// None has no menu entry; OptionMenuDatas adds only Settings.
            /// </summary>
            None,
            /// <summary>スキャンの設定</summary>
            Settings,
        }

        /// <summary>
        /// ポップアップメニュー項目
        /// </summary>
        public enum PopupMenuItem
        {
            /// <summary>
            /// As with the option menu, None is never added; PopupMenu builds a list holding only
            /// Settings.
            /// </summary>
            None,
            /// <summary>スキャンの設定</summary>
            Settings,
        }

        /// <summary>
        /// スキャン領域のメニュー（一覧の項目）
        /// </summary>
        public enum MenuItem
        {
            /// <summary>スキャン領域の削除</summary>
            Delete_Scan_Area,
            /// <summary>全スキャン領域の削除</summary>
            Delete_All,
            /// <summary>スキャン領域を内外反転</summary>
            Reverse_Scan_Area,
            /// <summary>スキャン範囲を360°へ</summary>
            Ring_360,
            /// <summary>スキャン範囲を270°へ</summary>
            Ring_270,
            /// <summary>スキャン範囲を180°へ</summary>
            Ring_180,
            /// <summary>スキャン範囲を90°へ</summary>
            Undone,
        }
        #endregion

        #region 内部のビュー定義
        /// <summary>
        /// 取り込み方法（スキャン領域の形）
        /// </summary>
        public class View_FrameType : ViewObject
        {
            /// <summary>
            /// Five frame types are listed explicitly in a fixed order rather than by enumerating
            /// FrameType, so FrameType.Unknown is not offered.
            /// </summary>
            public View_FrameType()
            {
                ViewControlType = ViewControlType.Select;
                StackList.Add(GetSelectItemData(FrameType.Rectangular));
                StackList.Add(GetSelectItemData(FrameType.Polygonal));
                StackList.Add(GetSelectItemData(FrameType.Ring));
                StackList.Add(GetSelectItemData(FrameType.Dome));
                StackList.Add(GetSelectItemData(FrameType.FullDome));
            }

            public FrameType Item
            {
                // If the selection's Data is null or not a FrameType, Unknown is returned instead
                // of the cast throwing.
                get { return (SelectItemData.Data is FrameType) ? (FrameType)SelectItemData.Data : FrameType.Unknown; }
                // The setter stores the value together with its label, so ToString shows the same
                // text as the list entry.
                set { SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            private static string ToString(FrameType type)
            {
                switch (type)
                {
                    case FrameType.Rectangular: return Resources.SurveyScanFrameType_Rectangular;
                    case FrameType.Polygonal: return Resources.SurveyScanFrameType_Polygonal;
                    case FrameType.Ring: return Resources.SurveyScanFrameType_Ring;
                    case FrameType.Dome: return Resources.SurveyScanFrameType_Dome;
                    case FrameType.FullDome: return Resources.SurveyScanFrameType_FullDome;
                    // A frame type without a resource label falls back to its enum name, so
                    // Unknown shows as its identifier.
                    default: return type.ToString();
                }
            }

            /// <summary>
            /// Builds each list entry from the same ToString mapping used by the setter, so list
            /// text and selected text always match.
            /// </summary>
            private static SelectItemData GetSelectItemData(FrameType type)
            {
                return new SelectItemData(type, ToString(type));
            }
        }

        /// <summary>
        /// 点密度
        /// </summary>
        public class View_DensityType : ViewObject
        {
            public View_DensityType()
            {
                ViewControlType = ViewControlType.Select;
                // Unlike the frame type list, every Density_Type member is offered, in declaration
                // order.
                foreach (ScanData.Density_Type type in Enum.GetValues(typeof(ScanData.Density_Type)))
                {
                    StackList.Add(new SelectItemData(type, ToString(type)));
                }
            }

            public ScanData.Density_Type Item
            {
                // There is no fallback member here, so a selection that is not a Density_Type
                // yields -1, which matches no declared member and maps to empty text in ToString.
                get { return (SelectItemData.Data is ScanData.Density_Type) ? (ScanData.Density_Type)SelectItemData.Data : (ScanData.Density_Type)(-1); }
                set { SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            private static string ToString(ScanData.Density_Type type)
            {
                switch (type)
                {
                    case ScanData.Density_Type.Coarse: return Resources.SurveyScanDensityType_Coarse;
                    case ScanData.Density_Type.Standard: return Resources.SurveyScanDensityType_Standard;
                    case ScanData.Density_Type.Fine: return Resources.SurveyScanDensityType_Fine;
                    case ScanData.Density_Type.Superfine: return Resources.SurveyScanDensityType_Superfine;
                    // A density without a resource label shows as empty text, unlike frame types,
                    // which fall back to the enum name.
                    default: return string.Empty;
                }
            }
        }

        /// <summary>
        /// パノラマ
        /// </summary>
        public class View_PanoramaType : ViewObject
        {
            public View_PanoramaType()
            {
                ViewControlType = ViewControlType.Select;
                // Every Panorama_Type member is offered, in declaration order.
                foreach (ScanData.Panorama_Type type in Enum.GetValues(typeof(ScanData.Panorama_Type)))
                {
                    StackList.Add(new SelectItemData(type, ToString(type)));
                }
            }

            public ScanData.Panorama_Type Item
            {
                // Falls back to None when the selection does not hold a Panorama_Type.
                get { return (SelectItemData.Data is ScanData.Panorama_Type) ? (ScanData.Panorama_Type)SelectItemData.Data : ScanData.Panorama_Type.None; }
                set { SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            private static string ToString(ScanData.Panorama_Type type)
            {
                switch (type)
                {
                    case ScanData.Panorama_Type.None: return Resources.SurveyScanPanoramaType_None;
                    case ScanData.Panorama_Type.WideAngle: return Resources.SurveyScanPanoramaType_WideAngle;
                    case ScanData.Panorama_Type.Telephoto: return Resources.SurveyScanPanoramaType_Telephoto;
                    default: return string.Empty;
                }
            }
        }

        /// <summary>
        /// スキャン範囲（リングの角度 360/270/180/90）
        /// </summary>
        public class View_RingRangeType : ViewObject
        {
            public View_RingRangeType()
            {
                ViewControlType = ViewControlType.Select;
                foreach (ScanData.RingRange_Type type in Enum.GetValues(typeof(ScanData.RingRange_Type)))
                {
                    // Each RingRange_Type is stored as its int value, and the label is built from
                    // that same integer, so Item works in plain numbers rather than the enum.
                    StackList.Add(new SelectItemData((int)type, ToString((int)type)));
                }
            }

            /// <summary>角度（度）</summary>
            public int Item
            {
                // Falls back to the Degree360 value when the selection does not hold an int.
                get { return (SelectItemData.Data is int) ? (int)SelectItemData.Data : (int)ScanData.RingRange_Type.Degree360; }
                set { SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            private static string ToString(int degree)
            {
                // The label is the number followed by the degree unit resource; for example, 270
                // becomes "270" plus that unit text.
                return string.Format("{0}{1}", degree, Resources.SurveyScanRange_Degree);
            }
        }
        #endregion

        #region 初期化
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">スキャンデータ</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲット設定</param>
        protected BaseSurveyScanVideoView(ScanData data, TSControl tsControl, TargetSetData targetSet)
        {
            // Starts on the Start page. PageType has a private setter, so in this class only
            // DoWork and DoBack move between pages.
            this.Data = data;
            this.TSControl = tsControl;
            this.TargetSetData = targetSet;
            this.PageType = Page_Type.Start;
            this.DebugPrmIO = new DebugPrmIO();
            this.DebugPrmIO.Read();
            // Initialize runs after Data, TSControl and TargetSetData are stored, so the handlers
            // it attaches, which call UpdateCalc and read Data, find them in place.
            Initialize();
        }

        private void Initialize()
        {
            // ViewList holds the editable settings in display order. ViewListTop holds the
            // computed result rows, filled by UpdateCalc and the derived class.
            ViewList = new List<BaseViewObject>();
            ViewListTop = new List<BaseViewObject>();
            LayoutType = LayoutType.Normal;

            ViewFrameType = new View_FrameType();
            ViewFrameType.TextMain = Resources.SurveyScan_FrameType;
            // Handlers read Item when the event fires and forward it. With no callback registered,
            // ?. skips the call, so changes made before Set…Changed are not reported.
            ViewFrameType.SelectedChanged += (s, e) => m_FrameTypeChanged?.Invoke(ViewFrameType.Item);
            ViewList.Add(ViewFrameType);

            ViewDensityType = new View_DensityType();
            ViewDensityType.TextMain = Resources.SurveyScan_DensityType;
            // Density is the only selector that also recomputes spacing; the others only forward
            // their value.
            ViewDensityType.SelectedChanged += (s, e) => { m_DensityTypeChanged?.Invoke(ViewDensityType.Item); UpdateCalc(); };
            ViewList.Add(ViewDensityType);

            ViewRingRangeType = new View_RingRangeType();
            ViewRingRangeType.TextMain = Resources.SurveyScanRange_Range;
            ViewRingRangeType.SelectedChanged += (s, e) => m_RingRangeTypeChanged?.Invoke(ViewRingRangeType.Item);
            ViewList.Add(ViewRingRangeType);

            ViewPanoramaType = new View_PanoramaType();
            ViewPanoramaType.TextMain = Resources.SurveyScan_PanoramaType;
            ViewPanoramaType.SelectedChanged += (s, e) => m_PanoramaTypeChanged?.Invoke(ViewPanoramaType.Item);
            ViewList.Add(ViewPanoramaType);

            ViewLength = new ViewDistance();
            ViewLength.TextMain = Resources.SurveyScan_Length;
            // An empty distance is accepted here. UpdateCalc and DoWork both treat an empty or
            // non-positive distance as not set.
            ViewLength.AcceptEmpty = true;
            ViewLength.SelectedChanged += (s, e) => UpdateCalc();
            ViewList.Add(ViewLength);

            ViewSlope = new ViewDistance();
            ViewSlope.TextMain = Resources.SurveyScan_CalcDensityBF;
            ViewSlope.SelectedChanged += (s, e) => UpdateCalc();
            ViewList.Add(ViewSlope);

            // The scan-range flag starts false and is read-only on this screen, so the user cannot
            // toggle it.
            ViewScanRangeIsUse = new ViewBool(false);
            ViewScanRangeIsUse.TextMain = Resources.SurveyScanRange_Title;
            ViewScanRangeIsUse.ReadOnly = true;
            ViewList.Add(ViewScanRangeIsUse);

            // 計算結果（点間隔）と見積り（パノラマ枚数・スキャン時間）
            ViewCalcDensityLR = new ViewDetail();
            ViewCalcDensityLR.TextMain = Resources.SurveyScan_CalcDensityLR;
            ViewListTop.Add(ViewCalcDensityLR);
            ViewCalcDensityBF = new ViewDetail();
            ViewCalcDensityBF.TextMain = Resources.SurveyScan_CalcDensityBF;
            ViewListTop.Add(ViewCalcDensityBF);
            ViewPanoramaDetail = new ViewDetail();
            ViewPanoramaDetail.TextMain = Resources.SurveyScan_PanoramaType;
            ViewListTop.Add(ViewPanoramaDetail);
            ViewScanDetail = new ViewDetail();
            ViewScanDetail.TextMain = Resources.SurveyScan_TotalPoints;
            ViewListTop.Add(ViewScanDetail);
        }
        #endregion

        #region プロパティ
        /// <summary>スキャンデータ</summary>
        protected ScanData Data { get; private set; }

        /// <summary>TS</summary>
        public TSControl TSControl { get; private set; }

        /// <summary>ターゲット設定</summary>
        public TargetSetData TargetSetData { get; private set; }

        /// <summary>通信方法などのデバッグ設定</summary>
        public DebugPrmIO DebugPrmIO { get; private set; }

        /// <summary>表示中のページ</summary>
        public Page_Type PageType { get; private set; }

        /// <summary>
        /// The selectors are public so the screen and derived classes can read and preset the
        /// selections.
        /// </summary>
        public View_FrameType ViewFrameType { get; private set; }
        public View_DensityType ViewDensityType { get; private set; }
        public View_RingRangeType ViewRingRangeType { get; private set; }
        public View_PanoramaType ViewPanoramaType { get; private set; }
        /// <summary>スキャンする距離</summary>
        public ViewDistance ViewLength { get; private set; }
        /// <summary>地面の傾斜（%）</summary>
        public ViewDistance ViewSlope { get; private set; }
        /// <summary>スキャン範囲（上下の制限）を使うか</summary>
        public ViewBool ViewScanRangeIsUse { get; private set; }
        /// <summary>左右の点間隔</summary>
        public ViewDetail ViewCalcDensityLR { get; private set; }
        /// <summary>前後（傾斜上）の点間隔</summary>
        public ViewDetail ViewCalcDensityBF { get; private set; }
        /// <summary>パノラマの見積り</summary>
        public ViewDetail ViewPanoramaDetail { get; private set; }
        /// <summary>スキャンの見積り</summary>
        public ViewDetail ViewScanDetail { get; private set; }

        /// <summary>
        /// Fixed progress texts for the panorama and scan phases, read from resources on each
        /// access.
        /// </summary>
        public string ProgressTitelPanorama { get { return Resources.SurveyScanProgress_TitlePanorama; } }
        public string ProgressMessagePanorama { get { return Resources.SurveyScanProgress_MessagePanorama; } }
        public string ProgressTitleScan { get { return Resources.SurveyScanProgress_TitleScan; } }
        public string ProgressMessageScan { get { return Resources.SurveyScanProgress_MessageScan; } }

        /// <summary>目標高のアイコン</summary>
        public BitmapFrame DrawableHeightTarget { get { return AppResources.GetImage(DrawableType.Measure_HeightTarget); } }

        /// <summary>プリズム定数のアイコン</summary>
        public BitmapFrame DrawablePrismPrm { get { return AppResources.GetImage(DrawableType.Measure_PrismPrm); } }

        /// <summary>
        /// A new list is built on every get, holding only the Settings entry.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Resources.SurveyScanSettings_Title, OptionMenuItem.Settings, ref list);
                return list;
            }
        }

        /// <summary>
        /// The popup menu mirrors the option menu but carries PopupMenuItem.Settings as its data,
        /// so handlers can tell the source apart.
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Resources.SurveyScanSettings_Title, PopupMenuItem.Settings, ref list);
                return list;
            }
        }
        #endregion

        #region コールバック
        /// <summary>
        /// Each slot holds one delegate. Calling a Set method again replaces the previous callback
        /// rather than adding to it.
        /// </summary>
        private Action<FrameType> m_FrameTypeChanged;
        private Action<ScanData.Density_Type> m_DensityTypeChanged;
        private Action<ScanData.Panorama_Type> m_PanoramaTypeChanged;
        private Action<int> m_RingRangeTypeChanged;
        /// <summary>
        /// m_CalcLR maps distance to left-right spacing. m_CalcBF takes distance, instrument height
        /// and slope, in that argument order.
        /// </summary>
        private Func<Distance, Distance> m_CalcLR;
        private Func<Distance, Distance, Distance, Distance> m_CalcBF;

        /// <summary>
        /// Passing null clears the callback, and later changes of that selector are then not
        /// forwarded.
        /// </summary>
        public void SetFrameTypeChanged(Action<FrameType> callback) { m_FrameTypeChanged = callback; }
        public void SetDensityTypeChanged(Action<ScanData.Density_Type> callback) { m_DensityTypeChanged = callback; }
        public void SetPanoramaTypeChanged(Action<ScanData.Panorama_Type> callback) { m_PanoramaTypeChanged = callback; }
        public void SetRingRangeTypeChanged(Action<int> callback) { m_RingRangeTypeChanged = callback; }

        /// <summary>
        /// 点間隔の計算を設定する（左右：距離から、前後：距離・器械高・傾斜から）
        /// </summary>
        public void SetCalcPrmChanged(Func<Distance, Distance> calcLR, Func<Distance, Distance, Distance, Distance> calcBF)
        {
            m_CalcLR = calcLR;
            m_CalcBF = calcBF;
            // Recomputes at once, so the result rows reflect the new functions without waiting for
            // a field change.
            UpdateCalc();
        }

        /// <summary>
        /// 点間隔を計算し直す（距離が無い、計算が設定されていない場合は空欄）
        /// </summary>
        private void UpdateCalc()
        {
            Distance length = ViewLength.Item;
            // An empty or non-positive distance clears both rows. For example, a distance of 0 or
            // a blank entry shows nothing, and neither function is called.
            if (!length.HasValue || (double)length <= 0.0)
            {
                ViewCalcDensityLR.TextData = string.Empty;
                ViewCalcDensityBF.TextData = string.Empty;
                return;
            }
            // Left-right spacing needs only the distance, so it is shown even when the station has
            // no instrument height.
            ViewCalcDensityLR.TextData = (m_CalcLR != null) ? AppResources.ToString(m_CalcLR(length), true) : string.Empty;
            Distance hi = GetInstrumentHeight();
            // Back-front spacing also needs a positive instrument height, and a blank slope is
            // passed as 0. For example, distance 20 with height 1.5 and no slope calls
            // m_CalcBF(20, 1.5, 0).
            ViewCalcDensityBF.TextData = (m_CalcBF != null && hi.HasValue && (double)hi > 0.0)
                ? AppResources.ToString(m_CalcBF(length, hi, ViewSlope.Item.HasValue ? ViewSlope.Item : (Distance)0.0), true)
                : string.Empty;
        }

        private Distance GetInstrumentHeight()
        {
            // Each link from Data to the station's height data is checked, so an unset station
            // returns Distance.DataEmpty instead of throwing.
            DataCenter dataCenter = (Data != null) ? Data.DataCenter : null;
            if (dataCenter == null || dataCenter.CurrentStation == null || dataCenter.CurrentStation.InstrumnetHeightData == null)
            {
                return Distance.DataEmpty;
            }
            return dataCenter.CurrentStation.InstrumnetHeightData.HeightTrue;
        }
        #endregion

        #region 抽象メソッド
        /// <summary>
        /// 画面の設定値をスキャンデータと設定ファイルに書く
        /// </summary>
        public abstract void OnWriteData();
        #endregion

        #region 操作
        /// <summary>
        /// 測定（OK）ボタン
        /// 計測器が無い → 接続画面、器械点が未設置 → 測設画面、開始ページ → 領域の指定へ、
        /// 領域の指定で距離が無い → 設定画面、領域が無い → 案内を出してそのまま、それ以外 → 設定を書いてスキャン。
        /// </summary>
        /// <param name="isArea">スキャン領域が指定されているか</param>
        public async Task<StateType> DoWork(bool isArea)
        {
            // The checks run in a fixed order. A missing instrument always goes to the connection
            // screen first, even if the station is also unset.
            if (this.TSControl == null)
            {
                return StateType.ConnectionInstruments;
            }
            DataCenter dataCenter = (Data != null) ? Data.DataCenter : null;
            // A missing station, or one whose setup is not done, sends the user to station setup
            // before any page change.
            if (dataCenter == null || dataCenter.CurrentStation == null || !dataCenter.CurrentStation.SetupDone)
            {
                return StateType.InstrumentHeight;
            }
            // On the Start page, OK only switches to Area and reports SecItchOver. Nothing is
            // written yet, so a second press is needed to scan.
            if (this.PageType == Page_Type.Start)
            {
                this.PageType = Page_Type.Area;
                return StateType.SecItchOver;
            }
            // On the Area page, a missing or non-positive distance returns Exit instead of
            // scanning, and the page stays Area.
            if (!ViewLength.Item.HasValue || (double)ViewLength.Item <= 0.0)
            {
                return StateType.Exit;
            }
            if (!isArea)
            {
                // With no region, a warning is shown and the page stays as it is. Awaiting the
                // dialog holds the return until the user dismisses it.
                await MesBox.ShowWarningAsync(Resources.SurveyScanMessage_SetScanRange);
                return StateType.None;
            }
            // Settings are written only after every check has passed, immediately before returning
            // Scan.
            OnWriteData();
            return StateType.Scan;
        }

        /// <summary>
        /// 戻るボタン：領域の指定中は開始ページへ戻り false、開始ページでは true（画面を閉じる）
        /// </summary>
        public bool DoBack()
        {
            // Leaving Area resets to Start and returns false so the screen stays open; a second
            // press on Start returns true.
            if (this.PageType != Page_Type.Start)
            {
                this.PageType = Page_Type.Start;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 距離の測定（測定中なら中止、そうでなければターゲットの設定で 1 回測定を始める）
        /// </summary>
        public bool OnButtonMsrClick(object sender, EventArgs e)
        {
            // Without an instrument, nothing is started and false is returned.
            if (this.TSControl == null)
            {
                return false;
            }
            // The button toggles. While a distance measurement runs, pressing it stops it and
            // returns false rather than starting another.
            if (this.TSControl.MeasureDistStatus.Measuring == TSControl.MeasuringType.ON)
            {
                TSControl.MeasureStopDist();
                return false;
            }
            TSControl.MsrTarget msrTarget;
            // Direct-reflection and high-reflective-film targets use TARGET_DR; every other target
            // type uses TARGET_PR.
            switch (TargetSetTool.TargetTypeToMeasureTarget(this.TargetSetData.TargetType))
            {
                case MeasureTarget.DirectReflection:
                case MeasureTarget.HighReflectiveFilm:
                    msrTarget = TSControl.MsrTarget.TARGET_DR;
                    break;
                default:
                    msrTarget = TSControl.MsrTarget.TARGET_PR;
                    break;
            }
            // The prism constant is written to the instrument only when it differs from the target
            // settings.
            if (this.TSControl.PrismConst != this.TargetSetData.PrismConst)
            {
                this.TSControl.PrismConst = this.TargetSetData.PrismConst;
            }
            // The target type is set on the instrument and also passed to MeasureStartDist, whose
            // result is returned to the caller.
            this.TSControl.TargetType = msrTarget;
            return TSControl.MeasureStartDist(TSControl.MsrMode.MSR_NORMAL, msrTarget, true);
        }

        /// <summary>
        /// ターゲット設定の変更
        /// </summary>
        public void OnMsrSettingsChanged(TargetSetData data)
        {
            // A null argument is ignored, so the previous target settings stay in effect.
            if (data != null)
            {
                this.TargetSetData = data;
            }
        }

        /// <summary>
        /// 測定ボタンのアイコン（測定中は中止、それ以外はターゲットの種類）
        /// </summary>
        public BitmapFrame GetDrawableMsrButton(bool isMeasuring)
        {
            if (isMeasuring)
            {
                return AppResources.GetImage(DrawableType.Cancel);
            }
            // With no target settings, the icon choice falls back to DirectReflection, which shows
            // the non-prism button.
            switch (this.TargetSetData != null ? this.TargetSetData.TargetType : TargetSetData.TargetTypeDefinition.DirectReflection)
            {
                case TargetSetData.TargetTypeDefinition.DirectReflection:
                case TargetSetData.TargetTypeDefinition.HighReflectiveFilm:
                    return AppResources.GetImage(DrawableType.Measure_BtnNonPrism);
                default:
                    return AppResources.GetImage(DrawableType.Measure_BtnPrism);
            }
        }

        /// <summary>
        /// パノラマの進み具合（撮影済み/全枚数）
        /// </summary>
        public string GetProgressData(int complete, int total)
        {
            // For example, 3 of 12 panorama images done gives "3 / 12".
            return string.Format("{0} / {1}", complete, total);
        }

        /// <summary>
        /// スキャンの残り時間
        /// </summary>
        public string GetProgressData(TimeSpan timeRemaining)
        {
            // Only the Hours, Minutes and Seconds components are passed, so whole days in the
            // TimeSpan are not shown; 1 day 2 hours yields the text for 2 hours.
            return AppResources.ToStringTimeRemaining(timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
        }
        #endregion
    }
}
