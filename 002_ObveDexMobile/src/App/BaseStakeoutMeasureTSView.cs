/*
 * Adds a stake-out page to the total station measurement screen that shows the right/left,
 * front/back and up/down differences to the stake-out point and the horizontal angle difference.
 * OnInitMsrTitles registers the labels. OnInitViewItems puts the page in front of the base pages.
 * CreateViewString fills the page with CalcStakeout results, turned to the navigation direction by
 * GetStakeoutDiff. SetDiffSlot shows each difference as an absolute value and uses its sign to
 * choose the title and arrow. Setting CoordStakeout also sets TurnToCoord. SetNaviDirection
 * rereads the settings and redraws, and the two Send methods pass stake-out commands to TSControl.
 */
using System;
using System.Threading.Tasks;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Communications;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 杭打ち測定TS画面のベースクラス。
    /// 杭打ち点（CoordStakeout）と測定値から左右・前後・上下の差を求め、杭打ちページに表示します。
    /// </summary>
    public abstract class BaseStakeoutMeasureTSView : BaseMeasureTSView
    {
        #region 初期化
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        /// <param name="tsControl">TS</param>
        /// <param name="targetSet">ターゲットセッテイングデータ</param>
        public BaseStakeoutMeasureTSView(DataCenter dataCenter, TSControl tsControl, TargetSetData targetSet)
            : base(dataCenter, tsControl, targetSet)
        {
            this.StakeoutPrm = new StakeoutPrmIO();
            this.StakeoutPrm.Read();
            this.StakeoutCalc = new CalcStakeout(dataCenter);
            // The field is set directly, bypassing the setter, so TurnToCoord is not changed
            // during construction.
            this.m_CoordStakeout = new SurveyCoordinate();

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
        /// 杭打ち点。平面座標がある点を設定すると、方向指示の座標にもなります。
        /// </summary>
        public SurveyCoordinate CoordStakeout
        {
            get
            {
                return this.m_CoordStakeout;
            }
            set
            {
                this.m_CoordStakeout = value ?? new SurveyCoordinate();
                // Only a point with plane coordinates updates TurnToCoord; any other point leaves
                // the previous direction target in place.
                if (this.m_CoordStakeout.IsExist2D())
                {
                    this.TurnToCoord = this.m_CoordStakeout.Coordinate;
                }
            }
        }

        /// <summary>
        /// 杭打ちの2次元/3次元は杭打ち設定に従う
        /// </summary>
        public override Dimention Dimention
        {
            // This reads the current settings on each access, so a later StakeoutPrm.Read changes
            // the result.
            get { return this.StakeoutPrm.Dimention; }
        }
        #endregion

        #region 杭打ち差
        /// <summary>
        /// 杭打ち点と測定点の差
        /// </summary>
        public struct StakeoutDiff
        {
            /// <summary>右が正の左右の差（誘導方向で向きが変わります）</summary>
            public Distance RightLeft;
            /// <summary>前が正の前後の差（誘導方向で向きが変わります）</summary>
            public Distance FrontBack;
            /// <summary>上が正の上下の差（杭打ち点の高さ − 測定点の高さ）</summary>
            public Distance UpDown;
        }

        /// <summary>
        /// 測定点から杭打ち点までの差を誘導方向に合わせて求める。
        /// width/length は <see cref="CalcStakeDiffTS"/> の値（width は TS から見て左が正、length は TS へ近づく向きが正）です。
        /// TSからプリズムへの誘導では TS から見た向き、プリズムからTSへの誘導ではプリズム側（TS に向いた人）から見た向きにします。
        /// </summary>
        /// <param name="width">横偏距</param>
        /// <param name="length">縦偏距</param>
        /// <param name="upDown">比高差</param>
        /// <param name="prismToTS">true:プリズムからTS、false:TSからプリズム</param>
        /// <returns>差</returns>
        public static StakeoutDiff GetStakeoutDiff(Distance width, Distance length, Distance upDown, bool prismToTS)
        {
            // The height difference is passed through as it is, even when the horizontal values
            // are missing.
            StakeoutDiff diff = new StakeoutDiff();
            diff.UpDown = upDown;
            // If either horizontal value is missing, both are emptied so that no half-direction is
            // shown.
            if (!width.HasValue || !length.HasValue)
            {
                diff.RightLeft = Distance.DataEmpty;
                diff.FrontBack = Distance.DataEmpty;
                return diff;
            }
            // For example, width 0.25 and length 0.40 with prismToTS false give RightLeft -0.25
            // and FrontBack -0.40. SetDiffSlot then shows these as Left 0.25 and Back 0.40.
            if (prismToTS)
            {
                diff.RightLeft = width;
                diff.FrontBack = length;
            }
            else
            {
                diff.RightLeft = -width;
                diff.FrontBack = -length;
            }
            return diff;
        }

        /// <summary>
        /// 最初に開くのは杭打ち誘導のページ
        /// </summary>
        public override int DefaultMeasureTabPageIndex
        {
            get { return GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.Staff); }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 杭打ちページのタイトルを登録する
        /// </summary>
        protected override void OnInitMsrTitles()
        {
            base.OnInitMsrTitles();
            // Clearing first means the registered set is exactly the seven entries below. Each
            // plus/minus pair shares one label and differs only by title ID.
            MeasureTitleTool.ClearStakeout();
            MeasureTitleTool.AddStakeout(MeasureDataTool.Title.Stakeout_Right, Resources.Items_StakeoutRightLeft);
            MeasureTitleTool.AddStakeout(MeasureDataTool.Title.Stakeout_Left, Resources.Items_StakeoutRightLeft);
            MeasureTitleTool.AddStakeout(MeasureDataTool.Title.Stakeout_Front, Resources.Items_StakeoutFrontBack);
            MeasureTitleTool.AddStakeout(MeasureDataTool.Title.Stakeout_Back, Resources.Items_StakeoutFrontBack);
            MeasureTitleTool.AddStakeout(MeasureDataTool.Title.Stakeout_Up, Resources.Items_StakeoutUpDown);
            MeasureTitleTool.AddStakeout(MeasureDataTool.Title.Stakeout_Down, Resources.Items_StakeoutUpDown);
            MeasureTitleTool.AddStakeout(MeasureDataTool.Title.Stakeout_dHA, Resources.Items_dHA);
        }

        /// <summary>
        /// 測定ページの前に杭打ちページ（左右・前後・上下・水平角差）を置く
        /// </summary>
        internal override void OnInitViewItems()
        {
            base.OnInitViewItems();

            MeasureDataTool page = new MeasureDataTool(this.AnglePrmIO, this.CoordRes);
            page.MeasurePageIndex = MeasureDataTool.MeasurePageIndexType.Staff;
            page.PageTitle = Resources.MsrPageTitle_StakeoutDiff;
            SetStakeoutSlot(page, 0, MeasureDataTool.Title.Stakeout_Right, MeasureDataTool.MeasureViewType.Stakeout_Right);
            SetStakeoutSlot(page, 1, MeasureDataTool.Title.Stakeout_Front, MeasureDataTool.MeasureViewType.Stakeout_Front);
            // The 2D/3D choice for slot 2 is fixed when the page is built.
            if (this.Dimention == Dimention.Dimention_3D)
            {
                SetStakeoutSlot(page, 2, MeasureDataTool.Title.Stakeout_Up, MeasureDataTool.MeasureViewType.Stakeout_Up);
            }
            else
            {
                SetStakeoutSlot(page, 2, MeasureDataTool.Title.None, MeasureDataTool.MeasureViewType.None);
            }
            // Slot 3 holds the horizontal angle difference, so its type is Angle.
            SetStakeoutSlot(page, 3, MeasureDataTool.Title.Stakeout_dHA, MeasureDataTool.MeasureViewType.Angle);
            this.ListDspData.Insert(0, page);
        }

        /// <summary>
        /// 杭打ちページの1項目のタイトルと表示種別を設定する
        /// </summary>
        private static void SetStakeoutSlot(MeasureDataTool page, int index, MeasureDataTool.Title title, MeasureDataTool.MeasureViewType viewType)
        {
            // None has no stake-out label, so an empty title is used.
            page.ListTitleF1[index] = title == MeasureDataTool.Title.None ? string.Empty : MeasureTitleTool.TitleStakeout(title);
            page.ListTitleF2[index] = title;
            page.ListViewType[index] = viewType;
        }

        /// <summary>
        /// 測定ページに加えて杭打ちページを作成する
        /// </summary>
        /// <param name="tsRawData">TS測定値</param>
        protected override void CreateViewString(TSRawData tsRawData)
        {
            base.CreateViewString(tsRawData);

            int pageIndex = this.GetPageIndexFromPageType(MeasureDataTool.MeasurePageIndexType.Staff);
            if (pageIndex < 0)
            {
                return;
            }
            MeasureDataTool page = this.ListDspData[pageIndex];
            page.ListMsrDataEmpty();

            Coordinate coordStakeout = this.CoordStakeout.Coordinate;
            // Any early return leaves the page empty, as it was cleared just above.
            if (tsRawData == null || !coordStakeout.IsExist2D() || this.DataCenter == null || this.DataCenter.CurrentStation == null)
            {
                return;
            }

            // 水平角差は角度だけで求まるので、距離が無くても表示する
            page.SetMsrData(3, this.StakeoutCalc.CalcDiffHA(coordStakeout, tsRawData));

            // Without a slope distance, only the angle difference in slot 3 is shown.
            if (!tsRawData.SlopeDistance.HasValue)
            {
                return;
            }
            this.StakeoutCalc.CalcDiffTS(coordStakeout, tsRawData);
            StakeoutDiff diff = GetStakeoutDiff(this.StakeoutCalc.Width, this.StakeoutCalc.Length,
                this.StakeoutCalc.DiffUpDown, this.StakeoutPrm.NaviDirection);

            // changed becomes true if any slot's arrow type changes.
            bool changed = false;
            changed |= SetDiffSlot(page, 0, diff.RightLeft,
                MeasureDataTool.Title.Stakeout_Right, MeasureDataTool.MeasureViewType.Stakeout_Right,
                MeasureDataTool.Title.Stakeout_Left, MeasureDataTool.MeasureViewType.Stakeout_Left);
            changed |= SetDiffSlot(page, 1, diff.FrontBack,
                MeasureDataTool.Title.Stakeout_Front, MeasureDataTool.MeasureViewType.Stakeout_Front,
                MeasureDataTool.Title.Stakeout_Back, MeasureDataTool.MeasureViewType.Stakeout_Back);
            if (this.Dimention == Dimention.Dimention_3D)
            {
                changed |= SetDiffSlot(page, 2, diff.UpDown,
                    MeasureDataTool.Title.Stakeout_Up, MeasureDataTool.MeasureViewType.Stakeout_Up,
                    MeasureDataTool.Title.Stakeout_Down, MeasureDataTool.MeasureViewType.Stakeout_Down);
            }
            // 矢印の向きが変わったときだけアイコンを描き直す
            if (changed && this.MeasurePageList != null && pageIndex < this.MeasurePageList.Count)
            {
                SetTitle(pageIndex);
            }
        }

        /// <summary>
        /// 差の値を表示し、符号に合わせて矢印を選ぶ（値は絶対値で表示）
        /// </summary>
        /// <returns>矢印の向きが変わったか</returns>
        private static bool SetDiffSlot(MeasureDataTool page, int index, Distance value,
            MeasureDataTool.Title plusTitle, MeasureDataTool.MeasureViewType plusType,
            MeasureDataTool.Title minusTitle, MeasureDataTool.MeasureViewType minusType)
        {
            if (!value.HasValue)
            {
                page.SetMsrData(index, Distance.DataEmpty);
                return false;
            }
            // Zero counts as the plus direction.
            bool plus = value >= 0;
            MeasureDataTool.MeasureViewType type = plus ? plusType : minusType;
            // The old type must be compared before SetStakeoutSlot overwrites it.
            bool changed = page.ListViewType[index] != type;
            SetStakeoutSlot(page, index, plus ? plusTitle : minusTitle, type);
            // The value is shown without its sign, because the title and arrow carry the
            // direction; for example, -0.25 is shown as Left 0.25.
            page.SetMsrData(index, (Distance)Math.Abs(value));
            return changed;
        }

        /// <summary>
        /// 誘導方向の設定を読み直して、杭打ちページを更新する
        /// </summary>
        public void SetNaviDirection()
        {
            // All the stake-out settings are read again, including NaviDirection and the
            // dimension.
            this.StakeoutPrm.Read();
            // The page is recomputed from the last TS data, and only when both that data and the
            // display lists exist.
            if (this.TSRawData != null && this.ListDspData != null)
            {
                this.CreateViewString(this.TSRawData);
                if (this.MeasurePageList != null)
                {
                    this.SetDataString();
                }
            }
        }

        /// <summary>
        /// 杭打ち点への測距開始を測量機へ送る（データレコーダーモードの測量機だけが受け付けます）
        /// </summary>
        /// <returns>true:送信した</returns>
        public bool SendStakeoutCommand()
        {
            // A station and a target with plane coordinates are required. The instrument
            // coordinate, the instrument height, the target coordinate and the total target height
            // are sent.
            if (this.Station == null || !this.CoordStakeout.IsExist2D())
            {
                return false;
            }
            return TSControl.StakeoutStartDist(this.Station.InstrumentCoordinate,
                this.Station.InstrumnetHeightData.HeightTrue,
                this.CoordStakeout.Coordinate, this.TargetSetData.HeightTargetTotal);
        }

        /// <summary>
        /// 杭打ち測距の停止を測量機へ送る
        /// </summary>
        /// <returns>true:送信した</returns>
        public bool SendStopCommand()
        {
            // The result of TSControl.StakeoutStopDist is returned unchanged.
            return TSControl.StakeoutStopDist();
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
