/*
 * Abstract base for measurement screens. The constructor stores the DataCenter, builds the title
 * message, point name field and OK and measure buttons, and loads debug and angle settings.
 * OnInitialzeView lets the subclass fill ListDspData through its hooks. It then builds one
 * MeasurePageList page per ListDspData entry, with label text, visibility and icons, picks each
 * page's blink label and loads the point name stack. The two lists share indexes: page i always
 * describes entry i. MeasureAndCheck and MeasureAndRecord are raised around a measurement, and the
 * record event can be deferred through Util.PostHandler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

using ObveDex.Mobile.App.Properties;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 各種測定の表示
    /// </summary>
    public abstract class BaseMeasureView : BaseView
    {
        #region 抽象メソッド達
        /// <summary>
        /// OKボタンが押されたときのアクション
        /// </summary>
        public abstract void OnButtonOKClick(object sender, EventArgs e);
        /// <summary>
        /// 測定ボタンが押されたときのアクション
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">測定MessageEventArgs</param>
        /// <returns>測定に成功したら、TRUE</returns>
        public abstract bool OnButtonMsrClick(object sender, EventArgs e);

        /// <summary>
        /// 測定データをクリア
        /// </summary>
        /// <param name="mode">モード<br/>
        /// true(タブ選択時のみクリア)<br/>
        /// false(測定共通部分もクリア)</param>
        public abstract void ClearMsrData(bool mode);
        
        /// <summary>
        /// 測定中画面に表示されるライン名を作成する
        /// </summary>
        protected abstract void SetDataString();

        /// <summary>
        /// 観測画面の表示項目を初期化する
        /// </summary>
        protected abstract void OnInitMsrTitles();

        /// <summary>
        /// 画面の表示項目を初期化する
        /// </summary>
        internal abstract void OnInitViewItems();

        /// <summary>
        /// CSVファイルを読み込んで、各項目を設定する
        /// </summary>
        /// <param name="index">画面項目配置のインデックス</param>
        /// <param name="typeVisible">観測項目セレクターの表示項目</param>
        /// <param name="output">項目の出力</param>
        protected abstract void OnReadViewItems(int index, BaseMeasureItemPrmIO.ModeType typeVisible, ref MeasureDataTool output);
        #endregion 抽象メソッド達

        #region フィールド
        // CSVファイルから読込んだ観測項目情報
        private List<MeasureDataTool> m_ListDspDataBuff = new List<MeasureDataTool>();
        #endregion フィールド
        #region コンストラクタ
        /// <summary>
        /// 標準観測のコンストラクタ
        /// </summary>
        /// <param name="dataCenter">DataCenter</param>
        public BaseMeasureView(DataCenter dataCenter): base()
        {
            // DataCenter has to be assigned before Initialize runs, because StackTool.GetStackPath
            // receives it when the point name stack path is built.
            DataCenter = dataCenter;

            Initialize();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();

            LayoutType = LayoutType.Normal;

            // 画面のタイトルメッセージ
            TitleMessage = new ViewString();
            TitleMessage.ViewControlType = ViewControlType.Title;
            // Passing an empty string makes MeasureMessage return the generic target or
            // observation caption until a real target is known.
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(string.Empty);
            ViewList.Add(TitleMessage);

            // 点名(自動入力あり)
            PointName = new ViewString(StackDataType.PointName);
            PointName.TextMain = Resources.CommonDetail_PointName;
            PointName.IsShowStackList = true;
            PointName.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            PointName.StackPath = StackTool.GetStackPath(DataCenter, StackPath);
            PointName.ViewControlSize = ViewControlSize.Small;
            ViewList.Add(PointName);

            // This is a virtual property read inside the constructor, so a subclass override takes
            // effect here. Exactly one of the point name and the title message ends up visible.
            if (this.MeasureTopViewType == MeasureTopViewType.Message)
            {
                // どちらかのみ表示
                PointName.Visible = false;
                TitleMessage.Visible = true;
            }
            else
            {
                // どちらかのみ表示
                PointName.Visible = true;
                TitleMessage.Visible = false;
            }

            // OKボタン
            ButtonOK = new BaseViewObject();
            ButtonOK.TextMain = AppResources.CommonCaption_OK;
            ButtonOK.Visible = true;
            // This is also a virtual property read during construction. It is false unless a
            // subclass overrides it.
            ButtonOK.Enabled = InitialButtonOKEnabled;
            
            // 測定ボタン
            ButtonMSR = new BaseViewObject();
            ButtonMSR.TextMain = AppResources.CommonCaption_Measure;
            ButtonMSR.Visible = true;
            ButtonMSR.Enabled = true;

            // All three axes start as Distance.DataEmpty, so the dummy coordinate begins with no
            // value.
            TargetCoodForDebug = new Coordinate(Distance.DataEmpty, Distance.DataEmpty, Distance.DataEmpty);

            // 各種項目の表示
            ListDspData = new List<MeasureDataTool>();

            // 各種項目のページ設定
            MeasurePageList = new List<BaseMeasurePage>();

            // These settings are read once here. SetTitleIcon passes AnglePrmIO and CoordRes into
            // each buffered MeasureDataTool it creates.
            DebugPrmIO = new DebugPrmIO();
            DebugPrmIO.Read();
            AnglePrmIO = new AnglePrmIO();
            AnglePrmIO.Read();

            CoordRes = new CoordinateResources();
        }
        #endregion コンストラクタ

        #region プロパティ
        /// <summary>
        /// 画面のタイトルメッセージ
        /// </summary>
        public ViewString TitleMessage { get; protected set; }

        /// <summary>
        /// 点名(自動入力あり)
        /// </summary>
        public ViewString PointName { get; protected set; }
        /// <summary>
        /// OKボタン
        /// </summary>
        public BaseViewObject ButtonOK { get; protected set; }
        /// <summary>
        /// 測定ボタン
        /// ※ボタン無しの場合は、ボタン測定以外から回数を指定する
        /// </summary>
        public BaseViewObject ButtonMSR { get; protected set; }
        /// <summary>
        /// DataCenter
        /// </summary>
        protected DataCenter DataCenter { get; set; }
        /// <summary>
        /// 変換用の逆ターゲット座標に使用するダミー座標
        /// </summary>
        public Coordinate TargetCoodForDebug  { get; set; }

        /// <summary>
        /// 標準観測・基準局観測などの測定項目一覧
        /// </summary>
        public List<MeasureDataTool> ListDspData { get; set; }

        /// <summary>
        /// 観測項目のページ
        /// </summary>
        public List<BaseMeasurePage> MeasurePageList { get; protected set; }

        /// <summary>
        /// 測定成功
        /// </summary>
        /// <remarks>SD偏心測定と、視点変更前のSDで使用する</remarks>
        public bool MeasureOK { get; set; }
        #endregion プロパティ

        #region プロパティ（画面切り替え系）
        /// <summary>
        /// 標準観測での観測項目初期選択ページ
        /// </summary>
        /// <remarks>
        /// 含む：ページ0、選択横引きなし<br/>
        /// 含まない：最初に見つかったページ
        /// </remarks>
        public virtual int DefaultMeasureTabPageIndex { get { return GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.PageAdd0); } }
        
        /// <summary>
        /// 測定画面の上部ラベルの種類メッセージ、点名(デフォルト：メッセージ)
        /// </summary>
        /// <remarks>
        /// これが Message → 画面のタイトルメッセージを表示<br/>
        /// これが PointName → 点名(自動入力あり)
        /// </remarks>
        public virtual MeasureTopViewType MeasureTopViewType { get { return MeasureTopViewType.Message; } }
        
        /// <summary>
        /// OKボタンの初期状態
        /// </summary>
        /// <remarks>
        /// 基本線測定以外：false<br/>
        /// 基本線測定：true
        /// </remarks>
        public virtual bool InitialButtonOKEnabled { get { return false; } }

        /// <summary>
        /// 角度関連の環境設定
        /// </summary>
        public AnglePrmIO AnglePrmIO { get; set; }

        /// <summary>
        /// Coordinate立体観測の各種プロパティ
        /// </summary>
        public CoordinateResources CoordRes { get; set; }

        /// <summary>
        /// デバック環境設定
        /// </summary>
        public DebugPrmIO DebugPrmIO { get; private set; }

        /// <summary>
        /// 標準測定の点名スタックの保存場所
        /// </summary>
        public static string StackPath
        {
            // This is a static fixed relative path, so every subclass shares the same point name
            // stack location.
            get { return "BasicMeasure\\PointName2"; }
        }
        #endregion プロパティ（画面切り替え系）

        #region メソッド（画面切り替え系）
        /// <summary>
        /// タブ番号から該当ページのインデックスを取得する。
        /// </summary>
        /// <param name="type">タブ番号</param>
        /// <returns>該当ページのインデックス、-1：該当ページ無し</returns>
        public int GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType type)
        {
            // Linear search that returns the first matching entry. For example, page types [X,
            // PageAdd0, PageAdd0] give 1. It returns -1 when the list is null or nothing matches,
            // so DefaultMeasureTabPageIndex can also be -1.
            if (ListDspData != null)
            {
                for (int i = 0; i < ListDspData.Count; i++)
                {
                    if (ListDspData[i].MeasurePageIndex == type)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }
        #endregion メソッド（画面切り替え系）

        #region メソッド（カメラ設定で参照する距離のみ切り替え系）
        /// <summary>
        /// 点設置から距離合わせにOKを押したとき、<br/>
        /// 既に点設置での高さ、右、左の測定でカメラ設定SDが設定されていた場合、切り替え後はすぐボタン押すのみなので、<br/>
        /// 同じアイコンに変更する
        /// </summary>
        protected void ChangeIconSD()
        {
            // Only DistanceSD labels are refreshed. LoadIconSD reads MeasureOK at call time, so
            // calling this after MeasureOK changes swaps the icon. The loop assumes
            // MeasurePageList has a page for every entry and that each DataList is at least as
            // long as its ListViewType.
            if (ListDspData != null && MeasurePageList != null)
            {
                for (int page = 0; page < ListDspData.Count; page++)
                {
                    for (int label = 0; label < ListDspData[page].ListViewType.Count; label++)
                    {
                        MeasureDataTool.MeasureViewType type = ListDspData[page].ListViewType[label];
                        if (type == MeasureDataTool.MeasureViewType.DistanceSD)
                        {
                            MeasurePageList[page].DataList[label].Image = LoadTitleImage(type);
                        }
                    }
                }
            }
        }
        #endregion メソッド（カメラ設定で参照する距離のみ切り替え系）

        #region メソッド（その他）
        // 画面に項目を表示する
        /// <summary>
        /// View の初期化
        /// </summary>
        public override void OnInitialzeView()
        {
            // The order matters. The subclass hooks fill ListDspData, which SetTitle reads.
            // SetTitle creates the pages that SetBlinkIndex indexes. OnPageCreated runs only once
            // the pages exist. If any step throws, the exception is shown through MesBox and the
            // remaining steps are skipped.
            try
            {
                OnInitMsrTitles();
                OnInitViewItems();
                SetTitle();
                SetBlinkIndex();
                OnPageCreated();
                OnReadStackPointName();
            }
            catch (Exception e)
            {
                MesBox.ShowUnexpected(e);
            }
        }
        #endregion メソッド（その他）

        #region メソッド（タイトル画像読込み系）
        /// <summary>
        /// ページにタイトルを表示する
        /// </summary>
        protected void SetTitle()
        {
            if (MeasurePageList != null)
            {
                // Clearing first lets SetTitleString's padding loop create a fresh page for every
                // entry. ListDspData must be non-null here.
                MeasurePageList.Clear();
                for (int i = 0; i < ListDspData.Count; i++)
                {
                    // ページタイトルを表示する
                    SetTitle(i);
                }
            }
        }
        /// <summary>
        /// ページタイトルの表示を行う。
        /// </summary>
        /// <param name="i">ページインデックス</param>
        protected void SetTitle(int i)
        {
            // 表示文字の設定
            SetTitleString(i);

            // 表示アイコンの設定
            SetTitleIcon(i);
        }
        /// <summary>
        /// ページのタイトル文字設定処理
        /// </summary>
        /// <param name="pageIndex">ページインデックス</param>
        private void SetTitleString(int pageIndex)
        {
            // An index outside ListDspData is ignored without error.
            if (this.MeasurePageList != null && 0 <= pageIndex && pageIndex < this.ListDspData.Count)
            {
                // This pads MeasurePageList until it matches ListDspData. After the clear in
                // SetTitle, the call for index 0 creates all pages at once: 3 entries give 3 new
                // pages.
                while (this.ListDspData.Count > this.MeasurePageList.Count)
                {
                    BaseMeasurePage page = new BaseMeasurePage();
                    this.MeasurePageList.Add(page);
                }
                // Visibility comes from the view types before the texts are written, so labels
                // whose type is Null are hidden.
                SetLabelVisible(this.MeasurePageList[pageIndex], this.ListDspData[pageIndex]);
                // The number of titles written follows ListTitleF1, which is assumed not to exceed
                // the page's DataList.
                for (int i = 0; i < this.ListDspData[pageIndex].ListTitleF1.Count; i++)
                {
                    this.MeasurePageList[pageIndex].DataList[i].TextTitle = this.ListDspData[pageIndex].ListTitleF1[i];
                }
                this.MeasurePageList[pageIndex].Title = this.ListDspData[pageIndex].PageTitle;
            }

        }

        /// <summary>
        /// ページのタイトルアイコン設定処理
        /// </summary>
        /// <param name="pageIndex">ページインデックス</param>
        private void SetTitleIcon(int pageIndex)
        {
            if (this.MeasurePageList != null && 0 <= pageIndex && pageIndex < this.ListDspData.Count)
            {
                // The buffer only grows, with one MeasureDataTool per entry, each built from the
                // current angle and coordinate settings.
                while (this.m_ListDspDataBuff.Count < this.ListDspData.Count)
                {
                    MeasureDataTool tool = new MeasureDataTool(AnglePrmIO, CoordRes);
                    this.m_ListDspDataBuff.Add(tool);
                }
                for (int i = 0; i < this.ListDspData[pageIndex].ListViewType.Count; i++)
                {
                    MeasureDataTool.MeasureViewType type = this.ListDspData[pageIndex].ListViewType[i];
                    // The view type is mirrored into the buffer at the same page and label
                    // position. This relies on the buffered tool's ListViewType being long enough.
                    this.m_ListDspDataBuff[pageIndex].ListViewType[i] = type;
                    // The icon and its image kind are both derived from the same view type, so
                    // they stay consistent.
                    this.MeasurePageList[pageIndex].DataList[i].Image = LoadTitleImage(type);
                    this.MeasurePageList[pageIndex].DataList[i].ImageType = GetTitleImageType(type);
                }
            }
        }

        /// <summary>
        /// タイトル画像を返す
        /// </summary>
        private BitmapFrame LoadTitleImage(MeasureDataTool.MeasureViewType type)
        {
            // Types with no case here, including Null, produce no image.
            BitmapFrame ret = null;
            switch (type)
            {
                // 方向値系
                case MeasureDataTool.MeasureViewType.Angle:                 // V1
                case MeasureDataTool.MeasureViewType.SlopeVP:               // V1（点設置用）
                case MeasureDataTool.MeasureViewType.Tsuikai_Angle:         // 追加計算4
                case MeasureDataTool.MeasureViewType.Tsuikai_DistanceSD:   // 追加計算1
                    ret = AppResources.GetImage(DrawableType.Measure_Colon);
                break;
            case MeasureDataTool.MeasureViewType.AngleAverage:          // V1
                ret = AppResources.GetImage(DrawableType.Measure_ColonSDAve);
                break;
            case MeasureDataTool.MeasureViewType.AngleSigma:           // V2
                ret = AppResources.GetImage(DrawableType.Measure_Sigma);
                break;
            // 距離系
            case MeasureDataTool.MeasureViewType.Distance:              // 追加計算2
                ret = AppResources.GetImage(DrawableType.Measure_Colon);
                break;
            case MeasureDataTool.MeasureViewType.DistanceCorr:         // 追加計算3
                // The correction icon depends on the saved correction settings at the moment of
                // the call.
                ret = LoadIconCorr();
                break;
            case MeasureDataTool.MeasureViewType.DistanceSD:            // 追加計算1
            // The SD icon depends on MeasureOK at call time. ChangeIconSD re-runs this mapping to
            // update the icon later.
            ret = LoadIconSD();
            break;
            // 座標系
            case MeasureDataTool.MeasureViewType.Coordinate:           // 追加計算4
                // Plain coordinates use the colon icon; only CoordinateCorr checks the correction
                // settings.
                ret = AppResources.GetImage(DrawableType.Measure_Colon);
                break;
            case MeasureDataTool.MeasureViewType.CoordinateCorr:       // 追加計算5
                ret = LoadIconCorr();
                break;
            // 座標系以外
            case MeasureDataTool.MeasureViewType.Other:                 // その他項目↓
                ret = AppResources.GetImage(DrawableType.Measure_Colon);
                break;
            case MeasureDataTool.MeasureViewType.Wide:                 // その他項目↓
                ret = AppResources.GetImage(DrawableType.Measure_Colon);
                break;
            // 杭打ち系
            case MeasureDataTool.MeasureViewType.Stakeout_Back:        // いつもの
            // Each stakeout direction gets its own arrow icon. The dHA left and right variants
            // reuse the left and right arrows.
            ret = AppResources.GetImage(DrawableType.StakeArrowBack);
                break;
            case MeasureDataTool.MeasureViewType.Stakeout_Front:       // いつもの
            ret = AppResources.GetImage(DrawableType.StakeArrowFront);
            break;
            case MeasureDataTool.MeasureViewType.Stakeout_Up:          // いつもの
            ret = AppResources.GetImage(DrawableType.StakeArrowUp);
            break;
            case MeasureDataTool.MeasureViewType.Stakeout_Down:        // いつもの
            ret = AppResources.GetImage(DrawableType.StakeArrowDown);
            break;
            case MeasureDataTool.MeasureViewType.Stakeout_Left:        // いつもの
            case MeasureDataTool.MeasureViewType.Stakeout_dHA_Left:    // 固定ポール高さ    追加
            ret = AppResources.GetImage(DrawableType.StakeArrowLeft);
                break;
            case MeasureDataTool.MeasureViewType.Stakeout_Right:       // いつもの
            case MeasureDataTool.MeasureViewType.Stakeout_dHA_Right:   // 固定ポール高さ    追加
            ret = AppResources.GetImage(DrawableType.StakeArrowRight);
                break;
            default:
                ret = null;
                break;
            }

            return ret;
        }

        /// <summary>
        /// カメラ設定標高補正状況アイコンを読み込む
        /// </summary>
        private BitmapFrame LoadIconCorr()
        {
            BitmapFrame ret;
            // Settings are re-read on every call, so a change to scale or projection correction
            // shows up the next time the icons are loaded.
            CorrectionPrmIO io = new CorrectionPrmIO();
            io.Read();

            // The coloured icon appears if either scale or projection correction is on, and the
            // plain colon only when both are off.
            if (io.CorrectionScale || io.CorrectionProjection)
            {
                // 出力結果に補正値が含まれていれば、色付きのイメージを表示
                ret = AppResources.GetImage(DrawableType.Measure_ColonCorr);
            }
            else
            {
                ret = AppResources.GetImage(DrawableType.Measure_Colon);
            }
            io = null;

            return ret;
        }

        /// <summary>
        /// その他観測設定のカメラ設定の「SD」を読み込む
        /// </summary>
        private BitmapFrame LoadIconSD()
        {
            BitmapFrame ret;
            // MeasureOK true selects the averaged SD icon; otherwise the plain colon is shown.
            if (this.MeasureOK)
            {
                // SD偏心測定成功後のみ表示
                ret = AppResources.GetImage(DrawableType.Measure_ColonSDAve);
            }
            else
            {
                ret = AppResources.GetImage(DrawableType.Measure_Colon);
            }

            return ret;
        }

        /// <summary>
        /// タイトル画像を送る
        /// </summary>
        private MeasureTitleImage GetTitleImageType(MeasureDataTool.MeasureViewType type)
        {
            // The eight stakeout types use the arrow layout. Every other type, including Null,
            // uses the colon layout.
            switch (type)
            {
                case MeasureDataTool.MeasureViewType.Stakeout_Back:         // いつもの
                case MeasureDataTool.MeasureViewType.Stakeout_Down:         // いつもの
                case MeasureDataTool.MeasureViewType.Stakeout_Front:        // いつもの
                case MeasureDataTool.MeasureViewType.Stakeout_Left:         // いつもの
                case MeasureDataTool.MeasureViewType.Stakeout_dHA_Left:     // 固定ポール高さ    追加
                case MeasureDataTool.MeasureViewType.Stakeout_Right:        // いつもの
                case MeasureDataTool.MeasureViewType.Stakeout_dHA_Right:    // 固定ポール高さ    追加
                case MeasureDataTool.MeasureViewType.Stakeout_Up:           // いつもの
                    return MeasureTitleImage.Arrow;   // 矢印
                default:
                    return MeasureTitleImage.Colon;
            }
        }

        /// <summary>
        /// ラベルのVisibleが切替わるので、再度有効な項目の第１候補のインデックスを設定する。
        /// </summary>
        private void SetBlinkIndex()
        {
            bool isFind = false;
            if (this.MeasurePageList != null)
            {
                // Each page is handled separately. isFind is reset per page so one page's result
                // does not carry over to the next.
                for (int i = 0; i < this.ListDspData.Count; i++)
                {
                    isFind = false;
                    // The search runs backwards, so the last distance or coordinate label wins.
                    // For example, [Angle, Distance, Coordinate, Null] gives BlinkIndex 2.
                    for (int j = this.ListDspData[i].ListViewType.Count - 1; j >= 0; j--)
                    {
                        MeasureDataTool.MeasureViewType type = this.ListDspData[i].ListViewType[j];
                        if (type == MeasureDataTool.MeasureViewType.Distance
                            || type == MeasureDataTool.MeasureViewType.DistanceCorr
                            || type == MeasureDataTool.MeasureViewType.DistanceSD
                            || type == MeasureDataTool.MeasureViewType.CoordinateCorr
                            || type == MeasureDataTool.MeasureViewType.Coordinate)
                        {
                            this.MeasurePageList[i].BlinkIndex = j;
                            isFind = true;
                            break;
                        }
                    }
                    if (isFind == false)
                    {
                        // Fallback: the last non-Null label among indexes 3 down to 0, so [Angle,
                        // Other, Null, Null] gives 1. If all four are Null, BlinkIndex keeps its
                        // previous value. ListViewType must have at least four entries here.
                        for (int j = 3; j >= 0; j--)
                        {
                            if (this.ListDspData[i].ListViewType[j] != MeasureDataTool.MeasureViewType.Null)
                            {
                                this.MeasurePageList[i].BlinkIndex = j;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ページ作成後処理
        /// </summary>
        public virtual void OnPageCreated()
        { }

        /// <summary>
        /// ラベルの表示設定を行う
        /// </summary>
        protected void SetLabelVisible(BaseMeasurePage page, MeasureDataTool data)
        {
            if (page != null && data != null)
            {
                for (int i = 0; i < page.DataList.Count; i++)
                {
                    // A label is visible exactly when its view type is not Null. ListViewType is
                    // indexed up to the DataList count, so it must be at least that long.
                    page.DataList[i].Visible = data.ListViewType[i] == MeasureDataTool.MeasureViewType.Null ? false : true;
                }
            }
        }
        #endregion メソッド（タイトル画像読込み系）

        #region メソッド（点名用スタック系）
        /// <summary>
        /// スタック点名の読み込み処理
        /// </summary>
        protected virtual void OnReadStackPointName()
        {
            // This is a virtual hook, so subclasses can load the stack differently or skip it.
            PointName.ReadStack();
        }

        /// <summary>
        /// 選択した項目設定処理
        /// </summary>
        /// <param name="item">選択項目</param>
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // In the base class, only a selection made on the point name field is handled; other
            // selections are ignored.
            if (SelItem == PointName)
            {
                // The chosen stack entry is applied first. The field is then replaced with that
                // name advanced by the increment read freshly from NamePrmIO.
                await PointName.SetStackItem(item);

                // ポイント名をインクリメントして、PointNameにセットする
                NamePrmIO ni = new NamePrmIO();
                ni.Read();
                PointName.Item = PointNameUtility.IncrementPointName(item.Text, ni.Increment);
            }
        }
        #endregion メソッド（点名用スタック系）

        #region 各種測定で実行
        /// <summary>
        /// 測定開始した直後
        /// <para>（GUIDE COMで実行）</para>
        /// </summary>
        public event EventHandler MeasureAndCheck;
        
        /// <summary>
        /// 測定が完了した直後
        /// <para>（GUIDE COMで実行）</para>
        /// </summary>
        public event EventHandler MeasureAndRecord;

        /// <summary>
        /// 測定開始した直後
        /// <para>（GUIDE COMで実行）</para>
        /// </summary>
        public void OnMeasureAndCheck()
        {
            // The null check means raising the event with no subscribers does nothing.
            if (MeasureAndCheck != null)
            {
                MeasureAndCheck(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 測定が完了した直後
        /// <para>（GUIDE COMで実行）</para>
        /// </summary>
        public void OnMeasureAndRecord(bool flag)
        {
            if (MeasureAndRecord != null)
            {
                // When flag is true, the call is queued through Util.PostHandler instead of
                // running the handlers immediately. When false, they run synchronously on the
                // caller.
                if (flag == true)
                {
                    Util.PostHandler(new Action(postMessage_MeasureAndRecord));
                }
                else
                {
                    MeasureAndRecord(this, EventArgs.Empty);
                }
            }
        }

        private void postMessage_MeasureAndRecord()
        {
            // This runs from the posted callback, so any exception from the handlers is caught and
            // discarded.
            try
            {
                MeasureAndRecord(this, EventArgs.Empty);
            }
            catch { }
        }
        #endregion 各種測定で実行
    }
}
