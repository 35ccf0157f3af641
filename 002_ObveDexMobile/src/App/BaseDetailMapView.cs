/*
 * Base for detail screens that show a CAD map next to one record of a data list, stepping through
 * records by index and managing the map's popup menu. Navigation methods move Index and call the
 * derived GetData, replacing ViewList only when GetData succeeds. The popup menu is built from
 * PopupMenuMapItem values whose labels reflect the on/off flags in DataCenter.CadControlPrmIO.
 * OnCadControlVisibleLayer applies those same flags to the CAD control for each listed item. Toast
 * helpers show the message for the selected item, replacing any toast already on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObveDex.Mobile.Common;

using ObveDex.Mobile.Cad;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 詳細表示中でマップを表示するビューが継承する抽象クラス
    /// データの格納・データの取得・レイアウトをまとめて実装
    /// </summary>
    public abstract class BaseDetailMapView : BaseReferencePositionView
    {
        /// <summary>
        /// Leaves DataCenter, LogicData, ViewList and Index unset; Initialize runs only in the
        /// public constructor.
        /// </summary>
        internal BaseDetailMapView() { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseDetailMapView(DataCenter dataCenter, BaseLogicData data, CadControl.Type type)
        {
            // Initialize runs first so ViewList, LayoutType and Index start from known values
            // before the arguments are stored.
            Initialize();

            this.DataCenter = dataCenter;
            this.LogicData = data;
            this.CadControlType = type;
        }

        /// <summary>
        /// メンバ変数の初期化
        /// </summary>
        private void Initialize()
        {
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.Normal;
            // Index -1 means no record is loaded yet; OnInitialzeView loads nothing until
            // SetInitialIndex sets Index to 0 or more.
            this.Index = IndexInitialValue;
        }

        /// <summary>
        /// データセンター
        /// </summary>
        protected DataCenter DataCenter { get; set; }

        /// <summary>
        /// データ一覧
        /// </summary>
        protected BaseLogicData LogicData { get; set; }

        /// <summary>
        /// データ一覧の表示位置
        /// </summary>
        const int IndexInitialValue = -1;
        /// <summary>
        /// Only changed inside this class. Next and previous move it only after GetData succeeds,
        /// while GetItemData and GetHeadData set it before the fetch.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// ビューの一覧の一番上に表示する文字列の登録
        /// </summary>
        protected ViewDetail ViewTopitemName { get; set; }
        /// <summary>
        /// Replaces ViewListTop with a new one-item list holding the given pair; only null is
        /// rejected, so empty strings are accepted here.
        /// </summary>
        public bool AddTopItem(string textMain, string textData)
        {
            if ((textMain != null) && (textData != null))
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
        /// カド図の制御クラス (詳細表示中の画面のみ使用する)
        /// </summary>
        protected RoadCadControl RoadCadControl { get; set; }

        /// <summary>
        /// マップ上の検索点
        /// </summary>
        public CoordSelectModule.Type SearchPointType { get; set; }

        /// <summary>
        /// 一つのデータを取得する
        /// </summary>
        public bool GetItemData(int index)
        {
            // Negative indexes are rejected without touching Index; otherwise Index is set before
            // the fetch and stays set even if GetData fails.
            if (index >= 0)
            {
                this.Index = index;
                return this.GetNextPrevData(false, false);
            }
            return false;
        }
        /// <summary>
        /// 先頭のデータを取得する
        /// </summary>
        public bool GetHeadData()
        {
            // Index becomes 0 before GetData runs, so it stays 0 even when the list has no first
            // record.
            this.Index = 0;
            return this.GetNextPrevData(false, false);
        }
        /// <summary>
        /// 次のデータを取得する
        /// </summary>
        public bool GetNextData()
        {
            // Tries Index+1 and moves there only on success.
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
            // mode picks the direction, true for next and false for previous, and isIndex says
            // whether to move at all; with isIndex false the record at the current Index is
            // reloaded. Work is done on local copies of Index and ViewList, so a failed GetData
            // leaves both as they were. For example, with Index 3, GetNextData asks for 4 and
            // stays at 3 if GetData rejects 4.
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
            // GetData may fill list or replace it through the ref parameter; ViewList takes it
            // only on success.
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
        /// 【外部から使用する】初回表示インデックスを設定する
        /// BaseView.InitializeView()を実行してOnInitialzeView()の前に実行する必要がある
        /// ※LayoutDetail専用のため、他で使用しないこと
        /// </summary>
        public void SetInitialIndex(int index)
        {
            // Only stores the index that OnInitialzeView will load; nothing is fetched here.
            this.Index = index;
        }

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
            // Probes the neighbouring index with a throwaway list, so neither Index nor ViewList
            // changes and the answer depends entirely on GetData's return value.
            int index = mode ? this.Index + 1 : this.Index - 1;
            List<BaseViewObject> list = null;
            return this.GetData(this.LogicData, index, ref list);
        }

        /// <summary>
        /// カド図の初期化時対象とする図面の指定
        /// </summary>
        public CadControl.Type CadControlType { get; set; }

        /// <summary>
        /// ビューの表示中にメニューに登録したいメニュー項目
        /// </summary>
        public virtual List<SelectItemData> PopupMenuMap
        {
            get
            {
                // The default map menu is Scale then PointName, followed by the background entry
                // when GetPopupMenuMap_BackGroundName provides one.
                List<PopupMenuMapItem> itemList = new List<PopupMenuMapItem>();

                itemList.Add(PopupMenuMapItem.Scale);
                itemList.Add(PopupMenuMapItem.PointName);
                List<SelectItemData> popupMenuMap_BackGroundName = this.GetPopupMenuMap_BackGroundName();
                List<SelectItemData> popupMenuMap = GetPopupMenuMap(this.DataCenter.CadControlPrmIO, itemList);

                if (popupMenuMap_BackGroundName != null)
                    popupMenuMap.AddRange(popupMenuMap_BackGroundName);

                return popupMenuMap;
            }
        }

        /// <summary>
        /// ビュー初期化処理
        /// </summary>
        public override void OnInitialzeView()
        {
            // Shows the CAD drawing type chosen for this view before any record is loaded.
            MapInfo.SetVisibleCadControl(DataCenter.CadControlPrmIO, this.CadControlType);

            // Only loads when Index was set beforehand, such as by SetInitialIndex; with the
            // initial -1 the view starts without a record.
            if(this.Index > IndexInitialValue)
                this.GetItemData(this.Index);
        }

        /// <summary>
        /// Cadメニュー項目で指定された項目を表示設定にする
        /// </summary>
        public virtual void OnCadControlVisibleLayer(CadControl cadControl)
        {
            // Applies the stored display flags to the given control for each item in PopupMenuMap.
            // Items tied to one control type are skipped when the cast gives null. Items without a
            // case here, such as Scale, change nothing. With the default menu, only PointName and
            // BackGround have an effect.
            CadControlPrmIO param = this.DataCenter.CadControlPrmIO;
            BaseCadControl baseCadControl = cadControl as BaseCadControl;
            RoadCadControl roadCadControl = cadControl as RoadCadControl;

            foreach (SelectItemData data in this.PopupMenuMap)
            {
                // Aliases in PopupMenuMapItem share values, so an alias such as Coordinate matches
                // the Coord case.
                switch ((PopupMenuMapItem)data.Data)
                {
                    case PopupMenuMapItem.Rotate:
                        if (baseCadControl != null)
                            baseCadControl.SetRotation(param.Rotation);
                        break;
                    case PopupMenuMapItem.PointName:
                        if (baseCadControl != null)
                            baseCadControl.SetShowPointName(param.PointName);
                        break;
                    case PopupMenuMapItem.Coord:
                        if (roadCadControl != null)
                            roadCadControl.SetVisibleCoordinateLayer(param.Coordinate, this.SearchPointType);
                        break;
                    case PopupMenuMapItem.XSection:
                        if (roadCadControl != null)
                            roadCadControl.VisibleXSectionAll = param.XSection;
                        break;
                    case PopupMenuMapItem.BackGround:
                        if (roadCadControl != null)
                            roadCadControl.SetVisibleBackGroundLayer(param.BackGround);
                        break;
                }
            }
            return;
        }

        /// <summary>
        /// メニューの表示定義クラス
        /// </summary>
        public enum PopupMenuMapItem
        {
            /// <summary>
            /// An alias takes the value of the member it names and the next plain member continues
            /// from there, so the values run Rotate 0, Scale 1, PointName 2, XSection 3, Coord 4,
            /// MaxCircle 5, Detail 6, BackGround 7, Deselect 8.
            /// </summary>
            Rotate,
            Scale,
            VisibleScale = Scale,
            PointName,
            VisiblePointName = PointName,
            XSection,
            VisibleXSection = XSection,
            Coord,
            Coordinate = Coord,
            VisibleCoordinate = Coord,
            /// <summary>
            /// MaxCircle has no case in GetPopupMenuMapMain, so listing it adds no menu entry; the
            /// same holds for Deselect.
            /// </summary>
            MaxCircle,
            Detail,
            VisibleDetail = Detail,
            BackGround,
            Background = BackGround,
            VisibleBackGround = BackGround,
            Deselect,
            FindingDetails = Detail,
            Kiritsuke = XSection,
            RotateHojo = Rotate,
            ScaleDispName = Scale,
        }

        /// <summary>
        /// データの取得・OnInitialzeView()が実行された時とGetNextData、GetPrevData、GetItemDataによって呼ばれる
        /// </summary>
        protected abstract bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList);

        /// <summary>
        /// CadControlの基本描画を行う
        /// </summary>
        public abstract void OnCadControlDrawBase(CadControl cadcontrol);

        /// <summary>
        /// CadControlのエンティティが選択された場合の処理
        /// </summary>
        public abstract void OnCadControlEntitySelected(List<CadEntity> entList, System.Windows.Forms.MouseEventArgs me, EventHandler func);

        /// <summary>
        /// CadControlのレイヤーを削除する
        /// </summary>
        public abstract void OnDeleteLayer(CadControl cadControl);

        /// <summary>
        /// ビューを初期化する命令もしくはデータが更新された時に呼ばれる(GetNextData、GetPrevData、GetItemDataは呼ばない)
        /// </summary>
        public override void OnGetViewData()
        {
        }

        //==========================================================================

        /// <summary>
        /// PopupMenuItemがクリックされた？
        /// </summary>
        public bool IsDoWorkPopupMenuItemClicked { get; protected set; }

        /// <summary>
        /// CadControlのポイントが見つかった場合の処理デフォルトはどの図面でも使用可能
        /// </summary>
        public virtual bool OnSetEntitySelected(CadEntity cadEntity)
        {
            // By default the entity is reported as not handled.
            return false;
        }

        /// <summary>
        /// ポップアップメニューが選択された場合の処理
        /// </summary>
        public virtual bool OnPopupMenuItemClick(CadEntity cadEntity)
        {
            // A menu click is handled the same way as a direct entity selection unless a derived
            // view overrides this.
            return this.OnSetEntitySelected(cadEntity);
        }

        /// <summary>
        /// SelectWindowの処理停止する場合、呼ばれる
        /// </summary>
        public virtual void OnClearSelectData() { }

        /// <summary>
        /// SelectWindowの処理開始する場合、呼ばれる
        /// </summary>
        public virtual void OnIntializeSelectData(CadEntity cadEntity) { }

        /// <summary>
        /// CadControlのポイントが見つかった場合の処理
        /// </summary>
        public virtual List<CadEntity> OnCadEntityFindAll(List<CadEntity> entList)
        {
            // Keeps only point entities from the hit list; a null list gives null, and a list
            // without points gives an empty list.
            if (entList != null)
            {
                List<CadEntity> pointList = entList.FindAll(delegate(CadEntity input)
                {
                    return (input.Type == CadEntity.EntityType.Point);
                });

                return pointList;
            }
            return null;
        }

        /// <summary>
        /// CadEntity⇒SelectItemList変換
        /// </summary>
        public virtual List<SelectItemData> OnConvertToSelectItemDatas(List<CadEntity> cadPointList)
        {
            // By default no items are produced and null is returned.
            return null;
        }

        /// <summary>
        /// RotateScalePointName(回転、縮尺、点名称)表示メニューリストを返す
        /// </summary>
        protected List<SelectItemData> GetPopupMenuMap_RotateScalePointName()
        {
            // The items are Rotate, Scale and PointName in that order, then the background entry
            // when one applies.
            List<PopupMenuMapItem> itemList = new List<PopupMenuMapItem>();

            itemList.Add(PopupMenuMapItem.Rotate);
            itemList.Add(PopupMenuMapItem.Scale);
            itemList.Add(PopupMenuMapItem.PointName);
            List<SelectItemData> popupMenuMap_BackGroundName = this.GetPopupMenuMap_BackGroundName();
            List<SelectItemData> popupMenuMap = GetPopupMenuMap(this.DataCenter.CadControlPrmIO, itemList);

            if (popupMenuMap_BackGroundName != null)
                popupMenuMap.AddRange(popupMenuMap_BackGroundName);

            return popupMenuMap;
        }

        /// <summary>
        /// BackGroundName(背景名)表示メニューリストを返す
        /// </summary>
        protected List<SelectItemData> GetPopupMenuMap_BackGroundName()
        {
            List<PopupMenuMapItem> itemList = new List<PopupMenuMapItem>();

            // The null-conditional calls make the count a nullable int, and comparing 0 with null
            // is false. So the entry needs a RoadCadControl that returns at least one background
            // image layer.
            int maxCircle = 0;
            if (maxCircle < this.RoadCadControl?.GetBackGroundImageLayers(true)?.Count())
            {
                // Even then, the entry is added only for views whose CadControlType is Default.
                if (this.CadControlType == CadControl.Type.Default)
                {
                    itemList.Add(PopupMenuMapItem.BackGround);
                }
            }
            
            // Returns an empty list, not null, when no background entry applies, as long as
            // CadControlPrmIO is set.
            return GetPopupMenuMap(this.DataCenter.CadControlPrmIO, itemList);
        }

        /// <summary>
        /// SelectItemData⇒メニューリスト
        /// </summary>
        protected static List<SelectItemData> GetPopupMenuMap(CadControlPrmIO cadControlPrmIO, List<PopupMenuMapItem> popupMenuMapItems)
        {
            // If either argument is null, null is returned instead of a list.
            if ((cadControlPrmIO != null) && (popupMenuMapItems != null))
            {
                List<SelectItemData> list = new List<SelectItemData>();
                foreach (PopupMenuMapItem menuItem in popupMenuMapItems)
                {
                    // Entries follow the order of the input list. Items with no case in
                    // GetPopupMenuMapMain are dropped, and the bool it returns is discarded.
                    _ = BaseDetailMapView.GetPopupMenuMapMain(menuItem, cadControlPrmIO, ref list);
                }
                return list;
            }
            return null;
        }

        /// <summary>
        /// 指定されたメニュー項目をメニューリストに追加する
        /// </summary>
        private static bool GetPopupMenuMapMain(PopupMenuMapItem menuItem, CadControlPrmIO cadControlPrmIO, ref List<SelectItemData> list)
        {
            if (cadControlPrmIO != null)
            {
                // Each label is built by AppResources.ToStringBool from a text and the matching
                // flag in CadControlPrmIO, except Rotate, which has a fixed label and no flag. The
                // enum value is stored as the item's data, which OnCadControlVisibleLayer casts
                // back.
                switch (menuItem)
                {
                    case PopupMenuMapItem.Rotate:
                        SelectItemData.AddMenuItem(Properties.Resources.CadControl_Rotation, PopupMenuMapItem.Rotate, ref list);
                        return true;
                    case PopupMenuMapItem.Scale:
                        SelectItemData.AddMenuItem(AppResources.ToStringBool(Properties.Resources.CadControl_VisibleScale, cadControlPrmIO.Scale), PopupMenuMapItem.Scale, ref list);
                        return true;
                    case PopupMenuMapItem.Coord:
                        SelectItemData.AddMenuItem(AppResources.ToStringBool(Properties.Resources.CadControl_VisibleCoordinate, cadControlPrmIO.Coordinate), PopupMenuMapItem.Coord, ref list);
                        return true;
                    case PopupMenuMapItem.PointName:
                        SelectItemData.AddMenuItem(AppResources.ToStringBool(Properties.Resources.CadControl_VisiblePointName, cadControlPrmIO.PointName), PopupMenuMapItem.PointName, ref list);
                        return true;
                    case PopupMenuMapItem.XSection:
                        SelectItemData.AddMenuItem(AppResources.ToStringBool(Properties.Resources.CadControl_VisibleXSection, cadControlPrmIO.XSection), PopupMenuMapItem.XSection, ref list);
                        return true;
                    case PopupMenuMapItem.Detail:
                        // Detail uses a literal label instead of a resource string.
                        SelectItemData.AddMenuItem(AppResources.ToStringBool("詳細表示", cadControlPrmIO.Detail), PopupMenuMapItem.Detail, ref list);
                        return true;
                    case PopupMenuMapItem.BackGround:
                        SelectItemData.AddMenuItem(AppResources.ToStringBool(Properties.Resources.CadControl_VisibleBackGround, cadControlPrmIO.BackGround), PopupMenuMapItem.BackGround, ref list);
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// CoordXSection(座標、横断)表示メニューリストを返す
        /// </summary>
        protected List<SelectItemData> GetPopupMenuMap_CoordXSection()
        {
            // The items are Coord then XSection, without the background entry.
            List<PopupMenuMapItem> itemList = new List<PopupMenuMapItem>();

            itemList.Add(PopupMenuMapItem.Coord);
            itemList.Add(PopupMenuMapItem.XSection);

            return GetPopupMenuMap(this.DataCenter.CadControlPrmIO, itemList);
        }

        /// <summary>
        /// 選択された座標情報
        /// </summary>
        public string SelectedItemMessage { get; set; }

        /// <summary>
        /// トースト表示するメッセージを作成する
        /// </summary>
        protected virtual string OnCreateShowToastMessage()
        {
            // The default message is SelectedItemMessage; overrides can build a different text.
            return this.SelectedItemMessage;
        }


        /// <summary>
        /// 選択されている座標情報を表示させる
        /// </summary>
        public void ShowToast()
        {
            // A null or empty message shows nothing and leaves any current toast in place.
            string message = this.OnCreateShowToastMessage();
            if (!string.IsNullOrEmpty(message))
            {
                // A toast already on screen is cancelled first so the new message replaces it.
                if (MesBox.IsToasting)
                {
                    MesBox.ShowToastCancel();
                }

                MesBox.ShowToast(message, 6000);
            }
        }

        /// <summary>
        /// Toasting中であれば、表示を更新する
        /// </summary>
        public void ShowToastUpdate()
        {
            // Acts only while a toast is showing: it is cancelled and ShowToast rebuilds the
            // message, so a changed SelectedItemMessage is shown. Nothing happens when no toast is
            // on screen.
            if (MesBox.IsToasting)
            {
                MesBox.ShowToastCancel();
                this.ShowToast();
            }
        }

    }
}
