/*
 * Base for screens that show a whole data list in Normal layout. On initialization, the derived
 * GetData fills the view list from LogicData in one call, with no index or paging.
 */
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// リスト表示されるビューが継承する抽象クラス
    /// データの格納・データの取得・レイアウトをまとめて実装
    /// </summary>
    public abstract class BaseListView : BaseReferencePositionView
    {
        /// <summary>
        /// Leaves DataCenter, LogicData and ViewList unset, because Initialize runs only in the
        /// public constructor.
        /// </summary>
        internal BaseListView() { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseListView(DataCenter dataCenter, BaseLogicData dataDetail)
        {
            Initialize();

            this.DataCenter = dataCenter;
            this.LogicData = dataDetail;
        }

        /// <summary>
        /// メンバ変数の初期化
        /// </summary>
        private void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.Normal;
        }

        /// <summary>
        /// ビューの一覧の一番上に表示する文字列
        /// </summary>
        private ViewDetail ViewTopitemName { get; set; }
        public bool AddTopItem(string textMain, string textData)
        {
            // Both texts must be non-empty. When they are, ViewListTop is replaced by a new
            // one-item list holding them.
            if (!string.IsNullOrEmpty(textMain) && !string.IsNullOrEmpty(textData))
            {
                this.ViewListTop = new List<BaseViewObject>();
                this.ViewTopitemName = new ViewDetail();
                this.ViewTopitemName.TextMain = textMain;
                this.ViewTopitemName.TextData = textData;
                this.ViewListTop.Add(this.ViewTopitemName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// ビュー初期化処理
        /// </summary>
        public override void OnInitialzeView()
        {
            // GetData receives the current ViewList by ref. Neither its result nor a list it
            // assigns is stored back, so only changes made to the existing ViewList object reach
            // the view.
            List<BaseViewObject> list = this.ViewList;
            this.GetData(this.LogicData, ref list);
        }

        /// <summary>
        /// データの取得・OnInitialzeView()が実行された時に呼ばれる
        /// </summary>
        protected abstract bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList);

        /// <summary>
        /// ビューを初期化する命令もしくはデータが更新された時に呼ばれる
        /// </summary>
        public override void OnGetViewData()
        {
        }

        /// <summary>
        /// データセンター
        /// </summary>
        protected DataCenter DataCenter { get; set; }

        /// <summary>
        /// データ一覧
        /// </summary>
        protected BaseLogicData LogicData { get; set; }
    }

}
