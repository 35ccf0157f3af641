/*
 * Builds the cross-section screens of the data editing area: a submenu, a list of cross-section
 * coordinate points with delete, a detail view for one point, a map that draws those points, and a
 * road-based detail view for measured points. The list and the map both read
 * DataCenter.CoordinateControlList.ListXSec. The coordinate detail view rebuilds that list through
 * an XSecCoordEditDetail logic object and picks the selected row by index. The road detail view
 * resolves a cross-section from the selected road, then adds calculated and stored rows. Both
 * detail views add their rows through static helpers in DataEditXSecRoadDataEditDetailView, each
 * section closed by an empty spacer row.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Cad;
using System.Windows.Forms;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断管理の座標データ/路線/水準点の一覧画面の表示データのベース
    /// </summary>
    public abstract class BaseDataEditXSecListView : BaseView
    {
        #region 抽象メソッド
        /// <summary>
        /// 一覧のリストを取得する抽象メソッド
        /// </summary>
        /// <param name="viewList">取得したリスト</param>
        /// <returns>true:表示できるデータがある、false:該当データがない</returns>
        protected abstract bool GetViewList(ref List<BaseViewObject> viewList);
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        public BaseDataEditXSecListView(DataCenter dataCenter)
        {
            //変数の初期化
            Initialize();

            // DataCenter is assigned only after Initialize has run, so Initialize and any override
            // of it must not read DataCenter; an override in a derived class also runs here,
            // before that class's own constructor body.
            DataCenter = dataCenter;
        }

        /// <summary>
        /// プロパティ:DataCenter
        /// </summary>
        public DataCenter DataCenter { get; set; }

        #region Enum定義
        /// <summary>
        /// 座標点の一覧のポップアップメニューの列挙値
        /// </summary>
        public enum PopupMenuItem
        {
            /// <summary>
            /// Detail is 0 and Delete is 1; these members are the values attached to the two popup
            /// entries built below.
            /// </summary>
            Detail = 0,
            Delete,
        }
        #endregion

        /// <summary>
        /// Listのアイテムをポップアップメニューのデータリストで取得
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // A new list is built on every read, so each caller gets a fresh Detail then
                // Delete pair, and changes to the returned list are not kept.
                List<SelectItemData> menuItemList = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref menuItemList);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref menuItemList);

                return menuItemList;
            }
        }

        /// <summary>
        /// リストの再構築
        /// </summary>
        /// <returns>true:正常に終了した、　false:警告中断終了した</returns>
        public bool ReinitializeListView()
        {
            // With no DataCenter the method returns false without touching ViewList, so the
            // previous rows stay as they were.
            if (DataCenter != null)
            {
                if (ViewList != null)
                {
                    // The list is cleared before rebuilding, so when GetViewList reports no data
                    // the view ends up empty rather than keeping stale rows.
                    ViewList.Clear();
                }
                // Rows are collected into a separate list and added to ViewList only when
                // GetViewList returns true, so a failed build adds nothing partial.
                List<BaseViewObject> ListView = new List<BaseViewObject>();
                if (GetViewList(ref ListView))
                {
                    ViewList.AddRange(ListView);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 任意の変数の初期化用メソッド
        /// </summary>
        protected virtual void Initialize()
        {
            // This runs from the base constructor, so it sets only state that needs no DataCenter.
            ViewList = new List<BaseViewObject>();
            LayoutType = LayoutType.Normal;
        }
    }

    /// <summary>
    /// 横断座標データの詳細表示
    /// </summary>
    public class DataEditXSecCoordDetailView : BaseDetailView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        public DataEditXSecCoordDetailView(DataCenter dataCenter) : base(dataCenter, null)
        {
            // LogicData carries an XSecCoordEditDetail; GetData below casts its data argument back
            // to that type and reports no data when the cast gives null.
            LogicData = new XSecCoordEditDetail(dataCenter);

            // This detail view uses the same coordinate title resource as the road detail view.
            ViewTitle = Properties.Resources.MainMenu_Job_Coordinate;
        }

        /// <summary>
        /// データの取得
        /// </summary>
        /// <param name="data">画面表示しているデータ</param>
        /// <param name="index">選択している項目のインデックス</param>
        /// <param name="viewList"></param>
        /// <returns></returns>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            var instance = GetInstance(data);
            if (instance != null)
            {
                // Reading instance.ViewList rebuilds the whole coordinate list from DataCenter
                // each time, so index refers to the rebuilt order, in which the last entry of
                // ListXSec is index 0.
                var viewObj = Util.Find(instance.ViewList, index);
                if (viewObj != null)
                {
                    // When viewList is null the item still counts as found and true is returned,
                    // but no rows are produced.
                    if (viewList != null)
                    {
                        viewList.Clear();
                        var listView = new List<BaseViewObject>();
                        // The detail rows go through a temporary list and are appended after
                        // viewList is cleared, so viewList ends up holding only this item's rows.
                        instance.SetViewCoordDetail(viewObj, ref listView);
                        viewList.AddRange(listView);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// データのインスタンスを取得
        /// </summary>
        /// <param name="input">インスタンスを取得するデータ</param>
        /// <returns></returns>
        private static XSecCoordEditDetail GetInstance(BaseLogicData input)
        {
            if (input == null)
            {
                return null;
            }
            // The as cast yields null for any other BaseLogicData type, which GetData treats as no
            // data.
            return input as XSecCoordEditDetail;
        }
    }
    
    /// <summary>
    /// 横断座標データ/路線の一覧
    /// </summary>
    public class XSecCoordEditDetail : BaseLogicData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        public XSecCoordEditDetail(DataCenter dataCenter) : base(dataCenter)
        {
            // The logic object owns its own coordinate list view instance, separate from any list
            // screen that is shown.
            Data = new DataEditXSecCoordListView(dataCenter);
        }

        #region プロパティ
        /// <summary>
        /// プロパティ：Data
        /// </summary>
        private DataEditXSecCoordListView Data { get; set; }

        /// <summary>
        /// プロパティ:ViewList
        /// </summary>
        public List<BaseViewObject> ViewList
        {
            get
            {
                if (Data != null)
                {
                    // Every read of this property rebuilds Data's rows from DataCenter; it returns
                    // null when the rebuild fails, for example when DataCenter is null.
                    if (Data.ReinitializeListView())
                    {
                        return Data.ViewList;
                    }
                }
                return null;
            }
        }
        #endregion

        /// <summary>
        /// 詳細データを取得
        /// </summary>
        /// <param name="input">選択している項目</param>
        /// <param name="listViewDetail">詳細リスト</param>
        /// <returns></returns>
        public bool SetViewCoordDetail(BaseViewObject input, ref List<BaseViewObject> listViewDetail)
        {
            // Returns false with the list unchanged when the selected row carries no DbCoordinate
            // or when listViewDetail is null.
            var coord = GetInstance(input);
            if (coord != null && listViewDetail != null)
            {
                listViewDetail.Clear();
                // The DbCoordinate is converted to a SurveyCoordinate so its Coordinate can feed
                // the shared coordinate rows.
                var survCoord = CoordinateControl.ConvertToSurveyCoordinate(coord);
                //座標点データ
                DataEditXSecRoadDataEditDetailView.AddList_Coord(Properties.Resources.CommonDetail_MeasureCoord, coord.PointCtrl.PointName, 
                    survCoord.Coordinate, ref listViewDetail);
                //(ツリー用)
                DataEditXSecRoadDataEditDetailView.AddList_MeasureData(DataCenter, coord.CoordID, ref listViewDetail);
                //Note
                ListTool.AddList(Properties.Resources.CommonDetail_Note, coord.Note, ref listViewDetail);
                // Rows come out in this order: the measured-coordinate header with the point name,
                // the coordinate rows, measurement data when any is found for CoordID, then the
                // note.
                return true;
            }
            return false;
        }

        /// <summary>
        /// データのインスタンスを取得
        /// </summary>
        /// <param name="input">インスタンスを取得するデータ</param>
        /// <returns></returns>
        private static DbCoordinate GetInstance(BaseViewObject input)
        {
            if (input != null)
            {
                if (input.SelectItemData != null)
                {
                    if (input.SelectItemData.Data != null)
                    {
                        // Only a row whose SelectItemData.Data holds a DbCoordinate gives a
                        // result; any other object, or a missing link in the chain, returns null.
                        return input.SelectItemData.Data as DbCoordinate;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 横断座標データの一覧を表示したリスト
    /// </summary>
    public class DataEditXSecCoordListView : BaseDataEditXSecListView
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">コンテナ</param>
        public DataEditXSecCoordListView(DataCenter dataCenter) : base(dataCenter)
        {
            // Initialize has already run from the base constructor as a virtual call, so this
            // second call repeats the same assignments, and any work added to Initialize runs
            // twice per instance.
            Initialize();
        }
        #endregion

        /// <summary>
        /// 任意の変数の初期化用メソッド
        /// </summary>
        protected override void Initialize()
        {
            // The base part creates a new empty ViewList and sets the normal layout before the
            // title is set.
            base.Initialize();

            //タイトル名設定
            ViewTitle = Properties.Resources.DataEditSubMenuXSection_CoordData;
        }

        /// <summary>
        /// View Initialize Method
        /// </summary>
        public override void OnInitialzeView()
        {
            // Each time the view is initialized, the rows are rebuilt from DataCenter; the result
            // of the rebuild is not used here.
            ReinitializeListView();
        }

        /// <summary>
        /// Listデータの構築用メソッド
        /// </summary>
        /// <param name="viewList">リストへの参照</param>
        /// <returns></returns>
        protected override bool GetViewList(ref List<BaseViewObject> viewList)
        {
            if (viewList != null)
            {
                // DataCenter is read without its own null check; ReinitializeListView calls this
                // only after confirming DataCenter is set.
                int listCount = DataCenter.CoordinateControlList.ListXSec.Count;

                for (int i = 0; i < listCount; i++)
                {
                    var item = Util.Find(DataCenter.CoordinateControlList.ListXSec, i);
                    if (item == null)
                    {
                        // The first null from Util.Find ends the loop, so no entries after it are
                        // listed.
                        break;
                    }
                    // Inserting at index 0 reverses the order: a ListXSec of [A, B, C] becomes
                    // rows [C, B, A], so the last stored point is shown first.
                    viewList.Insert(0, DbCoordinateToViewObject(item));
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// 座標点データのアイテムをビュー用のデータに変換
        /// </summary>
        /// <param name="item">座標点データのインスタンス</param>
        /// <returns>ビュー用のデータ/データが非存在の場合 NULL</returns>
        private static ViewObject DbCoordinateToViewObject(DbCoordinate item)
        {
            ViewObject view = null;

            CoordinateResources coordinateResources = new CoordinateResources();

            if (item != null)
            {
                view = new ViewObject();
                // The coordinate object itself is attached to the row, and the detail path reads
                // it back from the selected row as a DbCoordinate.
                view.SetData(item, string.Empty);
                view.TextMain = item.PointCtrl.PointName;
                // TextMain shows the point name and TextSub shows the stored coordinate, formatted
                // with the CoordinateResources created above.
                view.TextSub = ListTool.GetStringCoordinate(item.CoordValue, coordinateResources);
                view.ViewControlType = ViewControlType.ListView;
                view.Image = AppResources.GetImage(DrawableType.PointGreen);
                view.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            }
            return view;
        }

        /// <summary>
        /// 座標点情報の削除
        /// </summary>
        /// <param name="coordInput">座標点情報</param>
        public async Task<bool?> DeleteData(SurveyCoordinate coordInput)
        {
            // The list is rebuilt only after a confirmed delete, and the rebuild result becomes
            // the return value; when the user declines or the input is null, the list is left as
            // it is and false is returned.
            bool? result = await DeleteDataModule(DataCenter, coordInput);
            if (result == true)
            {
                // 再構築
                result = ReinitializeListView();
            }
            return result;
        }

        /// <summary>
        /// 座標点情報の削除のモジュール
        /// </summary>
        /// <param name="dataCenter">コンテナ</param>
        /// <param name="coordInput">座標点情報</param>
        private static async Task<bool?> DeleteDataModule(DataCenter dataCenter, SurveyCoordinate coordInput)
        {
            if (dataCenter != null && coordInput != null)
            {
                // 削除してもよろしいですか?
                if (await MesBox.ShowQuestionAsync(string.Format(Properties.Resources.CommonMessage_DeleteData, coordInput.PointName)))
                {
                    return DeleteDataMain(dataCenter, coordInput);
                }
            }
            return false;
        }

        /// <summary>
        /// 座標点情報の削除
        /// </summary>
        /// <param name="dataCenter">コンテナ</param>
        /// <param name="coordInput">座標点情報</param>
        private static bool DeleteDataMain(DataCenter dataCenter, SurveyCoordinate coordInput)
        {
            if (dataCenter != null && coordInput != null)
            {
                // The cross-section measure point record is looked up by the coordinate's CoordID,
                // and the delete uses that record's XSecCoordMsrPntID rather than the CoordID.
                var dbHandleInput = DbXSecCoordMeasurePnt.SearchDbByCoordID(dataCenter.DBConnection, coordInput.CoordID);

                XSecCoordMeasureControl.Delete_XSecCoordMeasurePnt(dataCenter, dbHandleInput.XSecCoordMsrPntID);

                // True is returned whenever both inputs are non-null; the outcome of the delete
                // call is not checked here.
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 横断座標点表示・選択マップ
    /// </summary>
    public class DataEditXSectionMapView : BaseCoordSelectMapView
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">コンテナ</param>
        public DataEditXSectionMapView(DataCenter dataCenter) : base(dataCenter)
        {
            // Point searches on this map use the center point type.
            SearchPointType = CoordSelectModule.Type.CenterPoint;
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// 点のレイヤー名
        /// </summary>
        private static string LayerName
        {
            // All cross-section points go on this one layer, which both the draw path and
            // OnDeleteLayer delete by this name.
            get { return "XSecCoord"; }
        }
        #endregion

        /// <summary>
        /// オプションの選択データのリストを取得を作成
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> itemList = new List<SelectItemData>();

                // The single option entry shows the search label but carries
                // OptionMenuItem.Settings as its value, so handlers receive Settings.
                SelectItemData.AddMenuItem(Properties.Resources.Communications_Search, OptionMenuItem.Settings, ref itemList);

                return itemList;
            }
        }

        #region オーバーライドメソッド
        /// <summary>
        /// Cadコントロール描画処理
        /// </summary>
        /// <param name="cadcontrol">Cadコントロールのインスタンス</param>
        public override void OnCadControlDrawBase(CadControl cadcontrol)
        {
            try
            {
                // Only a RoadCadControl is drawn on; any other CadControl, or a null DataCenter,
                // leaves the control untouched.
                if (cadcontrol is RoadCadControl roadCad)
                {
                    if (DataCenter != null)
                    {
                        RoadCadControl = roadCad;
                        CadDraw = new CadDraw(cadcontrol);

                        // 道路設定機能で登録した平面線形(線)を描画
                        roadCad.DrawCenterLine(DataCenter);

                        roadCad.DrawCoordinate(DataCenter);

                        // The general coordinate layer drawn just before is hidden, so the points
                        // visible on the map are the ones drawn on the XSecCoord layer.
                        roadCad.VisibleCoorinateLayer = false;

                        var cadDraw = new CadDraw(roadCad);
                        // Deleting the layer before creating it keeps repeated draws from stacking
                        // a second set of points.
                        cadDraw.DeleteLayer(LayerName);
                        cadDraw.CreateLayer(LayerName);
                        DrawPointData(cadDraw);

                        roadCad.DrawStation(DataCenter);

                        // Zooming comes last, so the extent covers the center line, the points and
                        // the stations already drawn.
                        roadCad.ZoomExtent();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception while drawing is reported through the unexpected-error message
                // instead of passing to the caller.
                MesBox.ShowUnexpected(ex);
            }
        }

        /// <summary>
        /// 横断座標点の描画処理
        /// </summary>
        /// <param name="cadDraw">描画用のインスタンス</param>
        private bool DrawPointData(CadDraw cadDraw)
        {
            // DataCenter is read without a null check here; OnCadControlDrawBase calls this only
            // after checking it.
            if (cadDraw != null && DataCenter.CoordinateControlList.ListXSec != null)
            {
                int listCount = DataCenter.CoordinateControlList.ListXSec.Count;
                for (int i = 0; i < listCount; i++)
                {
                    // CoordID is passed to DrawPoint with each point, and SetEntitySelected later
                    // matches an entity's DataHandle against CoordID.
                    var coordInput = Util.Find(DataCenter.CoordinateControlList.ListXSec, i);
                    if (coordInput == null)
                    {
                        // This stops at the first null entry in the same way as the list view, so
                        // both show the same points.
                        break;
                    }
                    //点描
                    cadDraw.DrawPoint(coordInput.PointCtrl.PointName, coordInput.CoordValue, coordInput.CoordID,
                        AppResources.GetImage(DrawableType.PointGreen), coordInput.PointCtrl.FCode);
                        
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 一覧データの取得
        /// </summary>
        /// <param name="data">画面表示しているデータ</param>
        /// <param name="index">選択している項目のインデックス</param>
        /// <param name="viewList">リスト</param>
        /// <returns>true:正常に取得、　false:エラー終了</returns>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // The map has no detail list, so this always reports no data.
            return false;
        }

        /// <summary>
        /// レイヤー整理
        /// </summary>
        public override void OnDeleteLayer(CadControl cadControl)
        {
            if (cadControl != null)
            {
                CadDraw cadDraw = new CadDraw(cadControl);

                // Only the XSecCoord layer is removed; the center line, coordinate and station
                // drawings are not touched here.
                cadDraw.DeleteLayer(LayerName);
            }
        }

        /// <summary>
        /// Cadコントロールの選択データに対する処理
        /// </summary>
        /// <param name="entList"></param>
        /// <param name="me"></param>
        /// <param name="func"></param>
        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
            // The body is empty, so entity selection events that reach this override do nothing.
            ;
        }

        /// <summary>
        /// 点を選択して、そのデータをアイコンにセットする
        /// </summary>
        /// <param name="cadEntity">Cadの点情報</param>
        /// <returns>true:正常に終了した、　 false:異常終了</returns>
        public override bool OnSetEntitySelected(CadEntity cadEntity)
        {
            try
            {
                // The base selection handling is tried first, and the cross-section list is
                // searched only when it returns false.
                if (base.OnSetEntitySelected(cadEntity))
                {
                    return true;
                }
                else
                {
                    return SetEntitySelected(DataCenter.CoordinateControlList.ListXSec, cadEntity);
                }
            }
            catch(Exception ex)
            {
                // An exception is shown as an unexpected error, and the method then returns false.
                MesBox.ShowUnexpected(ex);
            }
            return false;
        }

        /// <summary>
        /// 座標点情報の選択データをアイコンにセット
        /// </summary>
        /// <param name="listXSec">横断座標データのリスト</param>
        /// <param name="cadEntity">cadの点情報</param>
        /// <returns>true:選択出来た、　 false:選択に失敗した</returns>
        private bool SetEntitySelected(List<DbCoordinate> listXSec, CadEntity cadEntity)
        {
            if (listXSec != null)
            {
                // An entity matches the first coordinate whose CoordID equals its DataHandle, the
                // same ID given to DrawPoint.
                var loc = listXSec.Find(input => input.CoordID == cadEntity.DataHandle);
                if (loc != null)
                {
                    SurveyCoordinate surveyCoordinate = CoordinateControl.ConvertToSurveyCoordinate(loc);
                    // The matched coordinate is converted to a SurveyCoordinate before being set
                    // on the icon; true requires both a match and a successful set.
                    if (SetSelectDataToIcon(surveyCoordinate))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// 横断成果データの一覧
    /// </summary>
    public class DataEditXSectionSubMenuView : BaseView
    {
        #region Enum定義
        /// <summary>
        /// メニューアイテムのメニュー列挙値
        /// </summary>
        public enum MenuItem
        {
            /// <summary>
            /// The XSEC_ members take the values 0, 1 and 2 in order, and these values are attached
            /// to the menu rows.
            /// </summary>
            XSEC_CoordData,// 座標データ
            XSEC_RoadData,// 路線データ
            XSEC_WLData,// 水準点データ
            /// <summary>
            /// These aliases share values with the XSEC_ members (0, 1, 2), so a switch cannot list
            /// both an alias and its XSEC_ counterpart.
            /// </summary>
            XSectionData = XSEC_CoordData,
            XSectionMng = XSEC_RoadData,
            XSectionWidth = XSEC_WLData,
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataEditXSectionSubMenuView()
        {
            //変数の初期化
            Initialize();
        }

        /// <summary>
        /// 任意の変数の初期化用メソッド
        /// </summary>
        private void Initialize()
        {
            ViewList = new List<BaseViewObject>();
            // The submenu layout is used instead of the normal list layout of the list views.
            LayoutType = LayoutType.SubMenu;
            //タイトル名設定
            ViewTitle = Properties.Resources.DataEditSubMenu_XSection;
        }

        /// <summary>
        /// View Initialize Method
        /// </summary>
        public override void OnInitialzeView()
        {
            // ViewList is passed through a local by reference; AddMenuItem only clears and fills
            // it, so the items land in ViewList itself.
            List<BaseViewObject> viewList = ViewList;
            AddMenuItem(ref viewList);
        }

        /// <summary>
        /// メニューリストを作成
        /// </summary>
        /// <param name="list">リストへの参照</param>
        private static void AddMenuItem(ref List<BaseViewObject> list)
        {
            if (list != null)
            {
                // Clearing first lets a repeated initialization rebuild the menu without
                // duplicates.
                list.Clear();

                // Without GNSS all three entries are shown; with GNSS only the coordinate and road
                // data entries appear, with GNSS icons, and the level point entry is left out.
                if (!ConnectInstrumnetStylePrmIO.IsGNSS)
                {
                    //座標データ
                    ListTool.AddMenuItem(DrawableType.MainMenu_XSectionRadialCoord, Properties.Resources.DataEditSubMenuXSection_CoordData,
                        MenuItem.XSEC_CoordData, ref list);
                    //路線データ
                    ListTool.AddMenuItem(DrawableType.MainMenu_XSectionRadialRoad, Properties.Resources.DataEditSubMenuXSection_RoadData,
                        MenuItem.XSEC_RoadData, ref list);
                    //水準点
                    ListTool.AddMenuItem(DrawableType.MainMenu_XSectionRadialHight, Properties.Resources.DataEditSubMenuXSection_WLData,
                        MenuItem.XSEC_WLData, ref list);
                }
                else
                {
                    //座標データ
                    ListTool.AddMenuItem(DrawableType.MainMenu_XSectionRadialCoordGNSS, Properties.Resources.DataEditSubMenuXSection_CoordData,
                        MenuItem.XSEC_CoordData, ref list);
                    //路線データ
                    ListTool.AddMenuItem(DrawableType.MainMenu_XSectionRadialRoadGNSS, Properties.Resources.DataEditSubMenuXSection_RoadData,
                        MenuItem.XSEC_RoadData, ref list);
                }

            }
        }
    }

    /// <summary>
    /// 横断路線データの詳細
    /// </summary>
    public class DataEditXSecRoadDataEditDetailView : BaseDetailView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter"></param>
        public DataEditXSecRoadDataEditDetailView(DataCenter dataCenter, DataEditXSecionData dataEditXSecionData): base(dataCenter, null)
        {
            // The shared edit data supplies the selected road, and the cross-section is resolved
            // later in OnInitialzeView.
            Data = dataEditXSecionData;

            // This uses the same title resource as the coordinate detail view.
            ViewTitle = Properties.Resources.MainMenu_Job_Coordinate;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public override void OnInitialzeView()
        {
            DataEditXSecionData data = Data;
            var dataCenter = DataCenter;

            if (dataCenter != null && data != null)
            {
                // 路線(反映先横断)
                if (data.SelectedRoadData != null)
                {
                    this.XSection = data.SelectedRoadData.GetXSection();

                    // ListData is replaced only when a cross-section is found; otherwise it keeps
                    // its earlier value, which is null on first use.
                    if (this.XSection != null)
                    {
                        // すべての一覧表示データを取得
                        ListData = DataEditXSecionData.GetXSecRoadDispData(dataCenter, this.XSection);
                    }
                }
            }

            // The base initialization is called last, once XSection and ListData reflect the
            // selected road.
            base.OnInitialzeView();
        }
        #region プロパティ
        /// <summary>
        /// プロパティ：Data
        /// </summary>
        private DataEditXSecionData Data { get; set; }
        /// <summary>
        /// プロパティ：ListData
        /// </summary>
        private List<XSecRoadDispData> ListData { get; set; }
        /// <summary>
        /// プロパティ：XSection
        /// </summary>
        private XSection XSection { get; set; }
        #endregion

        #region メソッド
        /// <summary>
        /// データの取得
        /// </summary>
        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // index selects an entry of ListData, and the data argument is not used.
            var input = Util.Find(ListData, index);
            if (input != null)
            {
                if (viewList != null)
                {
                    SetViewCoordDetail(DataCenter, XSection, input, ref viewList);
                }
                // True means the entry exists, even when viewList was null and no rows were built.
                return true;
            }
            return false;
        }

        /// <summary>
        /// データの構築
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="xSection">路線</param>
        /// <param name="input">データ</param>
        /// <param name="listViewDetail">一覧</param>
        private static bool SetViewCoordDetail(DataCenter dataCenter, XSection xSection, XSecRoadDispData input, ref List<BaseViewObject> listViewDetail)
        {
            if (input != null && listViewDetail != null)
            {

                // The measured point from the display entry is the input to every calculation
                // below.
                var pt = input.SurveyCoordinate.Coordinate;
                listViewDetail.Clear();

                // 計算結果を出す
                var prm = new XSecRoadViewData();
                // The FromCenterLine, FromXSection, HeightPlan and HeightDiff values that prm
                // holds after Calc feed the result, offset and elevation sections that follow.
                prm.Calc(dataCenter, xSection, pt);

                //-----------------

                // 計算結果
                DataEditXSecRoadDataEditDetailView.AddList_Result(prm, input.SurveyCoordinate, ref listViewDetail);

                // 中心線からの差
                DataEditXSecRoadDataEditDetailView.AddList_Diff(prm, input.SurveyCoordinate, ref listViewDetail);

                // 標高
                DataEditXSecRoadDataEditDetailView.AddList_DiffHeight(prm, input.SurveyCoordinate, ref listViewDetail);

                // 起点からの距離
                DataEditXSecRoadDataEditDetailView.AddList_CumulativeDist(dataCenter, xSection, input.SurveyCoordinate, ref listViewDetail);

                // 測定座標
                DataEditXSecRoadDataEditDetailView.AddList_Coord(Properties.Resources.CommonDetail_MeasureCoord, input.SurveyCoordinate.PointName, pt,
                    ref listViewDetail);

                // 測定データ
                DataEditXSecRoadDataEditDetailView.AddList_MeasureData(dataCenter, input.SurveyCoordinate.CoordID, ref listViewDetail);

                // 備考
                ListTool.AddList(Properties.Resources.CommonDetail_Note, input.SurveyCoordinate.Note, ref listViewDetail);

                // Each section ends with its own empty row, so sections appear separated in the
                // list.
                return true;
            }
            return false;
        }
        /// <summary>
        /// 計算結果のリスト作成
        /// </summary>
        /// <param name="prm">出来形計算結果</param>
        /// <param name="coordinate">座標</param>
        /// <param name="listView">リスト</param>
        private static bool AddList_Result(XSecRoadViewData prm, SurveyCoordinate coordinate, ref List<BaseViewObject> listView)
        {
            if (listView != null)
            {
                // The header row pairs the bracketed result title with the point name.
                ListTool.AddList(FormCtrlView.AddBrakets(Properties.Resources.CommonTitle_MeasureResult), coordinate.PointName, ref listView);
                // The center line width comes from the calculation, while the elevation is the
                // measured point's own Z.
                ListTool.AddList(Properties.Resources.CommonRoad_CLWidth, AppResources.ToString(prm.FromCenterLine), ref listView);
                ListTool.AddList(Properties.Resources.CommonDetail_Elevation, AppResources.ToString(coordinate.Coordinate.Z), ref listView);
                // The empty row separates this section from the next one.
                ListTool.AddList(string.Empty, string.Empty, ref listView);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 中心線からの差
        /// </summary>
        /// <param name="prm">出来形計算結果</param>
        /// <param name="coordinate">座標</param>
        /// <param name="listView">リスト</param>
        private static bool AddList_Diff(XSecRoadViewData prm, SurveyCoordinate coordinate, ref List<BaseViewObject> listView)
        {
            if (listView != null)
            {
                ListTool.AddList(FormCtrlView.AddBrakets(Properties.Resources.MsrPageTitle_Offset), coordinate.PointName, ref listView);
                // Each difference is formatted together with its accompanying text through
                // XSecRoadViewData.ToString.
                ListTool.AddList(Properties.Resources.CommonRoad_DiffXSection, XSecRoadViewData.ToString(prm.FromXSection, prm.FromXSectionSubStr), ref listView);
                ListTool.AddList(Properties.Resources.CommonRoad_DiffVertical, XSecRoadViewData.ToString(prm.HeightDiff, prm.HeightDiffSubStr), ref listView);
                ListTool.AddList(Properties.Resources.CommonRoad_CLWidth, AppResources.ToString(prm.FromCenterLine), ref listView);
                ListTool.AddList(string.Empty, string.Empty, ref listView);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 標高
        /// </summary>
        /// <param name="prm">出来形計算結果</param>
        /// <param name="coordinate">座標</param>
        /// <param name="listView">リスト</param>
        private static void AddList_DiffHeight(XSecRoadViewData prm, SurveyCoordinate coordinate, ref List<BaseViewObject> listView)
        {
            // The plan height comes from the calculation, the measured height is the point's Z,
            // and the difference and its text come from prm.
            AddList_DiffHeightMain(prm.HeightPlan, coordinate.Coordinate.Z,
                prm.HeightDiff, prm.HeightDiffSubStr, ref listView);
        }

        /// <summary>
        /// 標高(メイン)
        /// </summary>
        /// <param name="heightPlan">設計データのNH</param>
        /// <param name="heightMeasure">測定データのNH</param>
        /// <param name="heightDiff">設計データの差</param>
        /// <param name="heightDiffStr">符号(高/低)</param>
        /// <param name="listView">Viewリスト</param>
        private static void AddList_DiffHeightMain(Distance heightPlan, Distance heightMeasure,
            Distance heightDiff, string heightDiffStr,
            ref List<BaseViewObject> listView)
        {
            // The header row shows only the bracketed elevation title, with empty data and sub
            // text.
            ViewDetail view = new ViewDetail();
            view.TextMain = FormCtrlView.AddBrakets(Properties.Resources.CommonDetail_Elevation);
            view.TextData = string.Empty;
            view.TextSub = string.Empty;
            listView.Add(view);

            view = new ViewDetail();
            view.TextMain = Properties.Resources.DataEditFormCtrlList_Plan;
            view.TextData = AppResources.ToString(heightPlan);
            view.TextSub = string.Empty;
            listView.Add(view);

            view = new ViewDetail();
            view.TextMain = Properties.Resources.DataEditFormCtrlList_Measure;
            view.TextData = AppResources.ToString(heightMeasure);
            view.TextSub = string.Empty;
            listView.Add(view);

            view = new ViewDetail();
            view.TextMain = Properties.Resources.DataEditFormCtrlView_DiffPlan;
            // TextData uses ToStringAbs, and the high/low text goes in TextSub, so the direction
            // of the difference is read from TextSub.
            view.TextData = AppResources.ToStringAbs(heightDiff);
            view.TextSub = heightDiffStr;
            listView.Add(view);

            // A plain BaseViewObject with no text ends the section as a spacer.
            listView.Add(new BaseViewObject());
        }

        /// <summary>
        /// 測点投影距離
        /// </summary>
        /// <param name="dataCenter"></param>
        /// <param name="xSection"></param>
        /// <param name="coordinate"></param>
        /// <param name="listView"></param>
        private static void AddList_CumulativeDist(DataCenter dataCenter, XSection xSection, SurveyCoordinate coordinate, ref List<BaseViewObject> listView)
        {
            // 計算
            var prm = new XSecRoadViewData();
            // A second, separate calculation is made here because this method receives only the
            // cross-section and the coordinate, not the earlier prm.
            prm.Calc(dataCenter, xSection, coordinate.Coordinate);
            RoadPosition roadPosition = RoadCalc.CalcAsBuilt(dataCenter, coordinate.Coordinate);
            // When CalcAsBuilt returns null, the whole cumulative distance section is left out;
            // otherwise plan is the cross-section's CumulativDist, measured is the computed
            // position's CumulativeDist, and the difference is prm.FromXSection.
            if (roadPosition != null)
            {
                // 距離設定
                AddList_CumulativeDistMain(xSection.CumulativDist, roadPosition.CumulativeDist,
                    prm.FromXSection, prm.FromXSectionSubStr, ref listView);
            }
        }

        /// <summary>
        /// 起点からの距離(メイン)
        /// </summary>
        /// <param name="cumulativeDistPlan">設計データの横断距離追加値</param>
        /// <param name="cumulativeDistMeasure">測定データの横断距離追加値</param>
        /// <param name="cumulativeDistDiff">設計データの差</param>
        /// <param name="cumulativeDistDiffStr">横断距離の追加、削減</param>
        /// <param name="listView">Viewリスト</param>
        private static void AddList_CumulativeDistMain(Distance cumulativeDistPlan, Distance cumulativeDistMeasure,
            Distance cumulativeDistDiff, string cumulativeDistDiffStr,
            ref List<BaseViewObject> listView)
        {
            ViewDetail view = new ViewDetail();
            view.TextMain = FormCtrlView.AddBrakets(Properties.Resources.CommonRoad_Cumulative);
            // The header's data column holds a fixed label rather than a value.
            view.TextData = Properties.Resources.DataEditFormCtrl_DiffXSection;
            view.TextSub = string.Empty;
            listView.Add(view);

            view = new ViewDetail();
            view.TextMain = Properties.Resources.DataEditFormCtrlList_Plan;
            view.TextData = AppResources.ToString(cumulativeDistPlan);
            view.TextSub = string.Empty;
            listView.Add(view);

            view = new ViewDetail();
            view.TextMain = Properties.Resources.DataEditFormCtrlList_Measure;
            view.TextData = AppResources.ToString(cumulativeDistMeasure);
            view.TextSub = string.Empty;
            listView.Add(view);

            view = new ViewDetail();
            view.TextMain = Properties.Resources.DataEditFormCtrlView_DiffPlan;
            // As with elevation, only the magnitude is in TextData, and the direction text is in
            // TextSub.
            view.TextData = AppResources.ToStringAbs(cumulativeDistDiff);
            view.TextSub = cumulativeDistDiffStr;
            listView.Add(view);

            listView.Add(new BaseViewObject());
        }


        /// <summary>
        /// 座標情報の記載して返す
        /// </summary>
        /// <param name="str">タイトル</param>
        /// <param name="name">名称</param>
        /// <param name="coord">座標(X,Y,Z)</param>
        /// <param name="listView">リストのインスタンス</param>
        internal static void AddList_Coord(string str, string name, Coordinate coord, ref List<BaseViewObject> listView)
        {
            //タイトル追加
            ViewDetail view = new ViewDetail();
            // This is shared by the coordinate detail logic and the road detail view; the header
            // shows the bracketed title with the point name as data.
            view.TextMain = FormCtrlView.AddBrakets(str);
            view.TextData = name;
            listView.Add(view);

            // x y zのサブ項目を３行で追加する
            CoordinateResources resource = new CoordinateResources();
            // A new CoordinateResources is created for each call to format the coordinate rows.
            ListTool.AddListVertical3D(coord, resource, ref listView);
        }

        /// <summary>
        /// 測定関連のデータ
        /// </summary>
        /// <param name="dataCenter">コンテナ</param>
        /// <param name="coordID">Coord_ID</param>
        /// <param name="listView">リストのインスタンス</param>
        /// <returns></returns>
        internal static bool AddList_MeasureData(DataCenter dataCenter, int coordID, ref List<BaseViewObject> listView)
        {
            // 有効チェック
            if (CheckInstance(dataCenter, coordID, listView))
            {
                // TSデータの取得
                var tsList = DbTSRawData.SearchDbByCoordID(dataCenter.DBConnection, coordID);
                // TS raw data takes priority: when any exists, the first record's target height,
                // date and time are listed and GPS data is never read.
                if (tsList != null && tsList.Count > 0)
                {
                    ListTool.AddList(Properties.Resources.CommonHeight_Target, AppResources.ToString(tsList[0].Ht), ref listView);
                    // Date and time are both formatted from the same MsrDate through AppResources.
                    ListTool.AddList(Properties.Resources.CommonDetail_MeasureDate, AppResources.ToStringDate(tsList[0].MsrDate), ref listView);
                    ListTool.AddList(Properties.Resources.CommonDetail_MeasureTime, AppResources.ToStringTime(tsList[0].MsrDate), ref listView);
                    return true;
                }

                // GPS測定値データの取得
                var gpsList = DbGPSRawData.SearchDbByCoordID(dataCenter.DBConnection, coordID);
                // GPS data is used only when there is no TS data, and again only the first record
                // is shown.
                if (gpsList != null && gpsList.Count > 0)
                {
                    ListTool.AddList(Properties.Resources.CommonGNSS_AntennaHeight, AppResources.ToString(gpsList[0].AntennaHeight), ref listView);
                    // Date and time here use the standard DateTime short date and long time
                    // formats of the current culture, unlike the TS branch.
                    ListTool.AddList(Properties.Resources.CommonDetail_MeasureDate, gpsList[0].MsrDate.ToShortDateString(), ref listView);
                    ListTool.AddList(Properties.Resources.CommonDetail_MeasureTime, gpsList[0].MsrDate.ToLongTimeString(), ref listView);
                    return true;
                }
            }
            // False means nothing was added: the input was invalid, or there was no raw data of
            // either kind for coordID.
            return false;
        }
        #endregion
        /// <summary>
        ///  有効チック
        /// </summary>
        /// <param name="dataCenter">コンテナ</param>
        /// <param name="coordID">Coord_ID</param>
        /// <param name="listViewDetail">リスト</param>
        /// <returns>true:有効　false:無効</returns>
        private static bool CheckInstance(DataCenter dataCenter, int coordID, List<BaseViewObject> listViewDetail)
        {
            // coordID must be positive, so an ID of 0 or below is treated as having no measurement
            // data.
            return dataCenter != null && coordID > 0 && listViewDetail != null;
        }
    }

}
