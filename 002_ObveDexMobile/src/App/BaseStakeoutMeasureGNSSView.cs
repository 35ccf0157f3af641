/*
 * Adds a stake-out page to the GNSS measurement screen that shows the north, east and height
 * differences from the current position to the stake-out point, plus the horizontal distance. The
 * constructor reads the stake-out settings once. OnInitViewItems puts the page in front of the
 * base pages with four slots. CreateViewString lets the base fill its pages, then recomputes the
 * differences with CalcStakeout for each new raw data. SetCoordinate changes the target and the
 * title text. The settings' 2D/3D choice decides whether slot 2 shows a height, both when the page
 * is built and when it is filled.
 */
using System;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 杭打ち測定GNSS画面のベースクラス。
    /// 杭打ち点（CoordStakeout）と測位座標の差（北・東・高さ）と杭までの水平距離を杭打ちページに表示します。
    /// </summary>
    public abstract class BaseStakeoutMeasureGNSSView : BaseMeasureGNSSView
    {
        #region 初期化
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="gnssControl">GNSS</param>
        public BaseStakeoutMeasureGNSSView(DataCenter dataCenter, GNSSControl gnssControl)
            : base(dataCenter, gnssControl)
        {
            // 杭打ち画面には気泡管ページを出さない
            this.IsGnssStateout = true;
            // The settings are read only here, so the dimension used below is fixed from
            // construction.
            this.StakeoutPrm = new StakeoutPrmIO();
            this.StakeoutPrm.Read();
            this.StakeoutCalc = new CalcStakeout(dataCenter);
            // Starting with an empty coordinate keeps CoordStakeout non-null; CreateViewString
            // then stops at its IsExist2D check.
            this.CoordStakeout = new SurveyCoordinate();

            ViewTitle = Resources.CommonTitle_StakeoutMeasure;
            TitleMessage.TextMain = BaseMeasure.MeasureMessage(string.Empty);
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 杭打ち設定
        /// </summary>
        protected StakeoutPrmIO StakeoutPrm { get; private set; }

        /// <summary>
        /// 杭打ち差の計算
        /// </summary>
        private CalcStakeout StakeoutCalc { get; set; }

        private SurveyCoordinate m_CoordStakeout;
        /// <summary>
        /// 杭打ち点
        /// </summary>
        public SurveyCoordinate CoordStakeout
        {
            get { return this.m_CoordStakeout; }
            // null is replaced with an empty coordinate, so readers never need a null check.
            set { this.m_CoordStakeout = value ?? new SurveyCoordinate(); }
        }

        /// <summary>
        /// 最初に開くのは杭打ち誘導のページ
        /// </summary>
        public override int DefaultMeasureTabPageIndex
        {
            // This returns the index of the stake-out page, which OnInitViewItems inserts at
            // position 0.
            get { return GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.Staff); }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 測定ページの前に杭打ちページ（北・東・高さの差と水平距離）を置く
        /// </summary>
        internal override void OnInitViewItems()
        {
            base.OnInitViewItems();

            // The labels come from CoordRes, so they follow that resource's names for the axes.
            MeasureDataTool page = new MeasureDataTool(this.AnglePrmIO, this.CoordRes);
            page.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.Staff;
            page.PageTitle = Resources.MsrPageTitle_DiffCoord;
            SetSlot(page, 0, this.CoordRes.GetLabelFirstDiff(), MeasureDataTool.Title.dX, MeasureDataTool.MeasureViewType.CoordinateCorr);
            SetSlot(page, 1, this.CoordRes.GetLabelSecondDiff(), MeasureDataTool.Title.dY, MeasureDataTool.MeasureViewType.CoordinateCorr);
            if (this.StakeoutPrm.Dimention == Dimention.Dimention_3D)
            {
                SetSlot(page, 2, this.CoordRes.GetLabelThirdDiff(), MeasureDataTool.Title.dZ, MeasureDataTool.MeasureViewType.Coordinate);
            }
            else
            {
                // In 2D, slot 2 is kept blank with the None type, so the horizontal distance stays
                // at slot 3.
                SetSlot(page, 2, string.Empty, MeasureDataTool.Title.None, MeasureDataTool.MeasureViewType.None);
            }
            SetSlot(page, 3, Resources.Items_HD, MeasureDataTool.Title.HD, MeasureDataTool.MeasureViewType.Distance);
            // Inserting at 0 shifts the base pages by one, which is why lookups go through
            // GetPageIndexFromPageType.
            this.ListDspData.Insert(0, page);
        }

        /// <summary>
        /// Writes the same index in three parallel lists: the display title, the title ID, and the
        /// view type.
        /// </summary>
        private static void SetSlot(MeasureDataTool page, int index, string title, MeasureDataTool.Title titleF2, MeasureDataTool.MeasureViewType viewType)
        {
            page.ListTitleF1[index] = title;
            page.ListTitleF2[index] = titleF2;
            page.ListViewType[index] = viewType;
        }

        /// <summary>
        /// 測定ページに加えて杭打ちページを作成する
        /// </summary>
        protected override void CreateViewString(GNSSRawData gnssRawData, bool isUseCoordConvert = false)
        {
            base.CreateViewString(gnssRawData, isUseCoordConvert);

            // The index is negative until the stake-out page has been created.
            int pageIndex = this.GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.Staff);
            if (pageIndex < 0 || gnssRawData == null || this.DataCenter == null)
            {
                return;
            }
            MeasureDataTool page = this.ListDspData[pageIndex];
            // The page is emptied before the checks, so a missing target or a failed calculation
            // shows blanks instead of old values.
            page.ListMsrDataEmpty();

            Coordinate coordStakeout = this.CoordStakeout.Coordinate;
            if (!coordStakeout.IsExist2D())
            {
                return;
            }
            // 差は「杭打ち点 − 測位座標」で、移動すべき向きと量を表す
            this.StakeoutCalc.CalcDiffCoord(coordStakeout, gnssRawData);
            Coordinate diff = this.StakeoutCalc.CoordDiff;
            // If the difference has no plane value, the page is left empty.
            if (!diff.IsExist2D())
            {
                return;
            }
            page.SetMsrData(0, diff.N);
            page.SetMsrData(1, diff.E);
            if (this.StakeoutPrm.Dimention == Dimention.Dimention_3D)
            {
                page.SetMsrData(2, diff.Z);
            }
            // The horizontal distance from CoordMsr to the target is shown in both 2D and 3D.
            page.SetMsrData(3, this.StakeoutCalc.CoordMsr.CalcHorizontalDistance(coordStakeout));
        }

        /// <summary>
        /// 杭打ち点を設定する（点名はタイトルに表示）
        /// </summary>
        /// <param name="coordinate">杭打ち点</param>
        public void SetCoordinate(SurveyCoordinate coordinate)
        {
            this.CoordStakeout = coordinate;
            this.TitleMessage.TextMain = BaseMeasure.MeasureMessage(this.CoordStakeout.PointName);
            this.TargetCoodForDebug = this.CoordStakeout.Coordinate;
        }
        #endregion
    }
}
