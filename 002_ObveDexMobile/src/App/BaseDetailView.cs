/*
 * Base for detail screens in Setting layout that show one record of a data list at a time and step
 * to neighbouring records. Navigation methods set or move Index and call the derived GetData,
 * which builds the view list for that index. ViewList is replaced only when GetData succeeds. On
 * initialization, the record at SelectedIndex is loaded if a caller set it to 0 or more.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    public abstract class BaseDetailView : BaseReferencePositionView
    {
        /// <summary>
        /// Leaves DataCenter, LogicData, ViewList and both indexes unset; only the public
        /// constructor runs Initialize.
        /// </summary>
        internal BaseDetailView() { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseDetailView(DataCenter dataCenter, BaseLogicData detailData)
        {
            Initialize();

            this.DataCenter = dataCenter;
            this.LogicData = detailData;
        }

        /// <summary>
        /// 一番上に表示する文字列
        /// </summary>
        private ViewDetail ViewTopitemName { get; set; }

        /// <summary>
        /// メンバ変数の初期化
        /// </summary>
        private void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.Setting;
            this.Index = IndexInitialValue;
            // Both indexes start at -1, meaning no record is chosen, and in that state
            // OnInitialzeView loads nothing.
            this.SelectedIndex = SelectedIndexInitialValue;
        }

        /// <summary>
        /// データセンター
        /// </summary>
        protected DataCenter DataCenter { get; private set; }

        /// <summary>
        /// データ一覧
        /// </summary>
        public BaseLogicData LogicData { get; set; }

        /// <summary>
        /// データ一覧の表示位置
        /// </summary>
        const int IndexInitialValue = -1;
        public int Index { get; private set; }

        /// <summary>
        /// 次のデータがあるか
        /// </summary>
        public bool IsNext
        {
            get { return this.IsNextPrev(true); }
        }

        /// <summary>
        /// 前のデータがあるか
        /// </summary>
        public bool IsPrev
        {
            get { return this.IsNextPrev(false); }
        }

        /// <summary>
        /// 次または前のデータがあるか
        /// </summary>
        private bool IsNextPrev(bool mode)
        {
            // Probes the neighbouring index with a throwaway list, leaving Index and ViewList
            // unchanged; the answer is GetData's return value.
            int index = mode ? this.Index + 1 : this.Index - 1;
            List<BaseViewObject> list = null;
            return this.GetData(this.LogicData, index, ref list);
        }

        public bool AddTopItem(string textMain, string textData)
        {
            // Both texts must be non-empty. When they are, ViewListTop is replaced by a new
            // one-item list.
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
        /// 一つのデータを取得する
        /// </summary>
        public bool GetItemData(int index)
        {
            // There is no range check here: Index takes any value, including a negative one, and
            // stays set even if GetData fails.
            this.Index = index;
            return this.GetNextPrevData(false, false);
        }

        /// <summary>
        /// 先頭のデータを取得する
        /// </summary>
        public bool GetHeadData()
        {
            this.Index = 0;
            return this.GetNextPrevData(false, false);
        }

        /// <summary>
        /// 次のデータを取得する
        /// </summary>
        public bool GetNextData()
        {
            return this.GetNextPrevData(true, true);
        }

        /// <summary>
        /// 前のデータを取得する
        /// </summary>
        public bool GetPrevData()
        {
            return this.GetNextPrevData(false, true);
        }

        /// <summary>
        /// 次または前のデータを取得する
        /// </summary>
        private bool GetNextPrevData(bool mode, bool isIndex)
        {
            // mode true moves forward and false moves back; isIndex false reloads the current
            // Index. Index and ViewList change only when GetData succeeds. For example, with Index
            // 0, GetPrevData asks for -1 and Index stays 0 if GetData rejects it.
            List<BaseViewObject> list = this.ViewList;
            int index = this.Index;

            if (isIndex)
            {
                if (!mode)      // Prev
                {
                    index--;
                }
                else            // Next
                {
                    index++;
                }
            }

            if (this.GetData(this.LogicData, index, ref list))
            {
                if (isIndex)
                {
                    this.Index = index;
                }

                this.ViewList = list;
                return true;
            }
            return false;
        }

        /// <summary>
        /// データを現在ののインデックスのデータを取得する
        /// </summary>
        public bool GetCurrentData(int index)
        {
            // Has the same effect as GetItemData: Index is set first and the list is replaced only
            // on success.
            List<BaseViewObject> list = this.ViewList;

            this.Index = index;
            if (this.GetData(this.LogicData, index, ref list))
            {
                this.ViewList = list;
                return true;
            }
            return false;
        }

        /// <summary>
        /// データの取得・OnInitialzeView()が実行された時とGetNextData、GetPrevData、GetItemDataによって呼ばれる
        /// </summary>
        protected abstract bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList);

        /// <summary>
        /// ビュー初期化処理
        /// </summary>
        public override void OnInitialzeView()
        {
            // Loading the record at SelectedIndex also moves Index there; SelectedIndex itself is
            // not changed.
            if (this.SelectedIndex > SelectedIndexInitialValue)
                this.GetItemData(this.SelectedIndex);
        }

        /// <summary>
        /// ビューを初期化する命令もしくはデータが更新された時に呼ばれる(GetNextData、GetPrevData、GetItemDataは呼ばない)
        /// </summary>
        public override void OnGetViewData()
        {
        }

        /// <summary>
        /// 初期呼び出し時に選択するデータインデックス
        /// </summary>
        const int SelectedIndexInitialValue = -1;
        public int SelectedIndex { get; set; }
    }
}
