/*
 * Lists the measured and calculated points of the selected road cross-section and handles their
 * deletion. OnInitialzeView loads ListData for the section and refreshes the list. GetViewList
 * turns each ListData entry into a row whose icon shows its kind. DeleteData resolves the selected
 * row, checks it with IsDeletable, asks for confirmation and removes the measured point or the
 * pole from the database, then reloads ListData and refreshes. ListData is shared by the listing
 * and deletion paths, so it must be loaded before either runs.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

using BaseApp = ObveDex.Mobile.App.Properties;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 断面：道路データ管理、測定点の一覧を表示するView
    /// </summary>
    public class DataEditXSecRoadDataManagerSurveyView : BaseDataEditXSecListView
    {
        #region Enum
        /// <summary>
        /// 右クリックメニューの列挙型クラス
        /// </summary>
        public enum PopupMenuItem
        {
            /// <summary>
            /// Menu actions. PopupMenu adds them in this order and omits Edit for rows that are not
            /// poles.
            /// </summary>
            Detail,             // 詳細
            Edit,               // 編集
            Delete,             // 削除
        }
        #endregion Enum

        #region Constructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">内部データ管理</param>
        /// <param name="dataEditXSecionData">L/A データ管理</param>
        public DataEditXSecRoadDataManagerSurveyView(DataCenter dataCenter, DataEditXSecionData dataEditXSecionData)
            : base(dataCenter)
        {
            // Data must be set before any listing or deletion, because those paths read
            // Data.SelectedRoadData without a null check.
            Data = dataEditXSecionData;

            Initialize();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected override void Initialize()
        {
            // The base setup runs first, and the header list built here then replaces any
            // ViewListTop set earlier.
            base.Initialize();

            ViewTitle = BaseApp.Resources.DataEditSubMenuXSection_RoadData;

            // 上部の表示用データの作成
            ViewListTop = new List<BaseViewObject>();

            // The header's data text is filled in by OnInitialzeView.
            ViewTopitemName = new ViewDetail();
            ViewTopitemName.TextMain = BaseApp.Resources.CommonRoad_XSectionName;
            ViewListTop.Add(ViewTopitemName);
        }
        #endregion Constructor

        #region private メンバー
        /// <summary>
        /// L/A データ管理
        /// </summary>
        private DataEditXSecionData Data { get; set; }

        /// <summary>
        /// 表示するその切片の座標リスト
        /// </summary>
        private List<XSecRoadDispData> ListData { get; set; }
        #endregion private メンバー

        #region public メンバー
        /// <summary>
        /// 上部の X断面名を表示する項目情報
        /// </summary>
        public ViewDetail ViewTopitemName { get; private set; }

        /// <summary>
        /// 選択した座標
        /// </summary>
        public ViewObject SelectedData { get; set; }
        #endregion public メンバー

        #region Popup menu
        /// <summary>
        /// 右クリックメニュー
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // A new menu is built on each read. Detail and Delete always appear, and Edit
                // appears only when the current SelectedData is a pole entry.
                List<SelectItemData> result = new List<SelectItemData>();

                // 詳細
                SelectItemData.AddMenuItem(BaseApp.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref result);
                // 編集
                if (IsEditable(SelectedData))
                {
                    SelectItemData.AddMenuItem(BaseApp.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref result);
                }
                // 削除
                SelectItemData.AddMenuItem(BaseApp.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref result);

                return result;
            }
        }

        /// <summary>
        /// 指定したポイント名が、編集可能な場所が対象か
        /// </summary>
        /// <param name="selectData">選択したもの</param>
        /// <returns>true : 編集可能</returns>
        private static bool IsEditable(ViewObject selectData)
        {
            if (selectData != null && selectData.SelectItemData != null && selectData.SelectItemData.Data != null)
            {
                // ポールタイプは、編集可能
                XSecRoadDispData data = selectData.SelectItemData.Data as XSecRoadDispData;
                if (data != null)
                {
                    // Only calculated pole entries are editable. Measured points, and anything
                    // that is not an XSecRoadDispData, get no Edit item.
                    return data.XRadialMeasurePole != null;
                }
            }
            return false;
        }
        #endregion Popup menu

        #region public メソッド
        /// <summary>
        /// View の初期化時に呼ばれる
        /// </summary>
        public override void OnInitialzeView()
        {
            DataCenter dataCenter = DataCenter;
            XSection xSection = Data.SelectedRoadData.GetXSection();

            // With no cross-section the header is blank, and GetListItem later produces no rows
            // because it rejects a null section.
            ViewTopitemName.TextData = xSection != null ? xSection.Name : string.Empty;

            // ListView作成
            ListData = DataEditXSecionData.GetXSecRoadDispData(dataCenter, xSection);

            // リストの更新
            ReinitializeListView();
        }

        /// <summary>
        /// リスト部に表示するデータを取得する
        /// </summary>
        /// <param name="viewList">リスト情報を格納するViewList</param>
        /// <returns>true : 成功</returns>
        protected override bool GetViewList(ref List<BaseViewObject> viewList)
        {
            // Returns false only for a null list. ListData must already be loaded, because it is
            // iterated directly.
            if (viewList != null)
            {
                XSection xSection = Data.SelectedRoadData.GetXSection();

                // 見通し線の接続を表示するため、最後に作成した座標を取得
                XSecRoadDispData lastPoint = XSecRoadCadDrawTool.FindLastMeasurePoint(ListData);

                // The last measured point is looked up once, so every row is compared with the
                // same sight-line end point.
                foreach (XSecRoadDispData item in ListData)
                {
                    ViewObject result = GetListItem(DataCenter, xSection, item, lastPoint);
                    if (result != null)
                    {
                        viewList.Add(result);
                    }
                }
                // True even when no rows were added, for example for a section with no points.
                return true;
            }
            return false;
        }

        /// <summary>
        /// リストアイテムを取得する
        /// </summary>
        /// <param name="dataCenter">内部データベース管理</param>
        /// <param name="xSection">X 断面</param>
        /// <param name="item">出力する情報</param>
        /// <param name="lastPoint">見通し線の終了点</param>
        /// <returns>取得したリストアイテム</returns>
        private static ViewObject GetListItem(DataCenter dataCenter, XSection xSection, XSecRoadDispData item, XSecRoadDispData lastPoint)
        {
            // Any null argument yields no row, and GetViewList skips it.
            if (dataCenter != null && xSection != null && item != null)
            {
                // 測定点
                ViewObject listItem = new ViewObject();

                // 座標情報
                listItem.SetData(item, string.Empty);

                // The entry attached above is what IsEditable and GetXSecRoadDispData read back
                // from SelectItemData.Data.
                listItem.TextMain = item.SurveyCoordinate.PointName;
                CoordinateResources coordinateResources = new CoordinateResources();
                listItem.TextSub = ObveDex.Mobile.Common.ListTool.GetStringCoordinate(item.SurveyCoordinate.Coordinate, coordinateResources);
                listItem.ViewControlType = ViewControlType.ListView;

                BitmapFrame image = AppResources.GetImage(DrawableType.PointGreen);
                // Icon choice: a measured point whose XRadialMeasurePntID matches the last
                // measured point is yellow, other measured points are green, and pole entries get
                // the observe icon. For example, with a last point ID of 7, the row with ID 7 is
                // yellow and the row with ID 5 is green.
                if (item.XRadialMeasurePnt != null)
                {
                    if (lastPoint != null)
                    {
                        // 見通し線計算を行った終了点(XRadialMeasurePnt)と同じ
                        image = lastPoint.XRadialMeasurePnt.XRadialMeasurePntID == item.XRadialMeasurePnt.XRadialMeasurePntID
                            ? AppResources.GetImage(DrawableType.PointYellow)
                            : AppResources.GetImage(DrawableType.PointGreen);
                    }
                    else
                    {
                        // 現場管理で設定された座標
                        image = AppResources.GetImage(DrawableType.PointGreen);
                    }
                }
                else
                {
                    // 計算した新規座標(XRadialMeasurePole)
                    image = AppResources.GetImage(DrawableType.Icon_CoordObserve);
                }
                listItem.Image = image;

                listItem.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);

                return listItem;
            }
            return null;
        }

        /// <summary>
        /// 削除
        /// </summary>
        public async Task<bool> DeleteData()
        {
            // Nothing selected, or a selection that is not an XSecRoadDispData, returns false
            // without touching the database.
            XSecRoadDispData dispData = GetXSecRoadDispData(SelectedData);
            if (dispData != null)
            {
                // DeleteDataModule also shows the confirmation and any warning, so a false result
                // may mean the user declined or the point was protected.
                bool result = await DeleteDataModule(dispData.SurveyCoordinate);
                if (result)
                {
                    // After a successful delete, ListData is reloaded from the database so later
                    // deletability checks see the new state. The overall result then becomes the
                    // refresh result.
                    XSection xSection = Data.SelectedRoadData.GetXSection();

                    // リストの中から、入力した座標を取得する
                    ListData = DataEditXSecionData.GetXSecRoadDispData(DataCenter, xSection);

                    // リストの更新
                    result = ReinitializeListView();
                }

                return result;
            }

            return false;
        }

        /// <summary>
        /// 削除
        /// </summary>
        /// <param name="coordInput">削除する座標</param>
        /// <returns>true : 削除に成功</returns>
        private async Task<bool> DeleteDataModule(SurveyCoordinate coordInput)
        {
            if (coordInput != null)
            {
                // 削除する座標情報を特定
                XSecRoadDispData deleteData = FindXSecRoadDispData(ListData, coordInput);
                // A coordinate not found in ListData gives null here, which IsDeletable rejects,
                // so the warning is shown in that case too.
                if (IsDeletable(DataCenter, ListData, deleteData))
                {
                    // Declining the confirmation falls through to false with nothing deleted.
                    if (await MesBox.ShowQuestionAsync(string.Format(BaseApp.Resources.CommonMessage_DeleteData, coordInput.PointName)))
                    {
                        // The measured-point kind is tested first. An entry with neither kind set
                        // deletes nothing and returns false.
                        if (deleteData.XRadialMeasurePnt != null)
                        {
                            // 測定情報の削除
                            return DeleteMeasureData(DataCenter, coordInput);
                        }
                        else if (deleteData.XRadialMeasurePole != null)
                        {
                            // 計算で出した情報があれば削除
                            return DeletePoleData(DataCenter, ListData, deleteData);
                        }
                    }
                }
                else
                {
                    // Shown when the entry is protected: a measured point still used by a pole, or
                    // a pole followed by another pole in its direction.
                    MesBox.ShowWarning(BaseApp.Resources.SurveyXSectionWidthMessage_NotDeleteRefPoint);
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// 編集するデータを取得する
        /// </summary>
        /// <param name="listData">ListData</param>
        /// <param name="coord">入力情報</param>
        /// <returns>編集するデータ</returns>
        private static XSecRoadDispData FindXSecRoadDispData(List<XSecRoadDispData> listData, SurveyCoordinate coord)
        {
            // Measured entries are searched before pole entries, so if both share the CoordID the
            // measured one is returned.
            if (listData != null && coord != null)
            {
                // XSecRoadDispDataタイプごとに分ける
                List<XSecRoadDispData> resultPoint = listData.FindAll(input =>
                {
                    return input.XRadialMeasurePnt != null;
                });
                if (resultPoint != null)
                {
                    // 測点タイプから探す
                    XSecRoadDispData find = resultPoint.Find(input =>
                    {
                        return input.SurveyCoordinate.CoordID == coord.CoordID;
                    });
                    if (find != null)
                    {
                        return find;
                    }
                }

                List<XSecRoadDispData> resultPole = listData.FindAll(input =>
                {
                    return input.XRadialMeasurePole != null;
                });
                if (resultPole != null)
                {
                    // ポールタイプ
                    XSecRoadDispData find = resultPole.Find(input =>
                    {
                        return input.SurveyCoordinate.CoordID == coord.CoordID;
                    });
                    if (find != null)
                    {
                        return find;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 指定したインデックスのデータが削除できるか
        /// </summary>
        /// <param name="dataCenter">内部データベース管理</param>
        /// <param name="listData">リスト情報</param>
        /// <param name="deleteData">削除する情報</param>
        /// <returns>true : 削除可能</returns>
        private static bool IsDeletable(DataCenter dataCenter, List<XSecRoadDispData> listData, XSecRoadDispData deleteData)
        {
            if (deleteData != null)
            {
                // A measured point may be removed only when no pole refers to it. The pole lookup
                // is keyed by its XRadialMeasurePntID, and deletion is allowed when the lookup
                // yields no first pole.
                if (deleteData.XRadialMeasurePnt != null)
                {
                    // xRadialMeasurePntsIDのリストが入っているので、0件ならヒットしない
                    DbXRadialMeasurePole[] poleList = DbXRadialMeasurePole.GetXRadialMeasurePoleListFromDB(dataCenter.DBConnection, deleteData.XRadialMeasurePnt.XRadialMeasurePntID);
                    return Util.Find(poleList, 0) == null;
                }
                else if (deleteData.XRadialMeasurePole != null)
                {
                    // 削除するデータの見通し線が分かるかもしれないので、探す
                    int index = listData.FindIndex(input =>
                    {
                        return input.XRadialMeasurePole != null && input.XRadialMeasurePole.XRadialMeasurePoleID == deleteData.XRadialMeasurePole.XRadialMeasurePoleID;
                    });
                    // FindIndex gives -1 when the pole is not in listData. The method then returns
                    // false unless Util.Find yields an entry for that index.
                    XSecRoadDispData dispData = Util.Find(listData, index);
                    if (dispData != null)
                    {
                        // The following entry is the previous one for reversed entries and the
                        // next one otherwise. For example, in [point, pole A, pole B] with no
                        // reversal, deleting pole A checks pole B and is refused, while deleting
                        // pole B looks past the end and is allowed.
                        int nextIndex = dispData.IsReverse ? index - 1 : index + 1;
                        XSecRoadDispData nextDispData = Util.Find(listData, nextIndex);
                        // If there is no neighbour at that index, for example at either end of the
                        // list, no sight line follows and deletion is allowed.
                        if (nextDispData != null)
                        {
                            // 後続の見通し線がなければ削除可能
                            return nextDispData.XRadialMeasurePole == null;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 座標情報から測定情報を削除する
        /// </summary>
        /// <param name="dataCenter">内部データベース管理</param>
        /// <param name="coordInput">削除する座標</param>
        /// <returns>true : 削除成功</returns>
        private static bool DeleteMeasureData(DataCenter dataCenter, SurveyCoordinate coordInput)
        {
            // Raw measurement records are looked up by CoordID, TS raw data first and then GPS raw
            // data. The first one that leads to a measurement point deletes that point and returns
            // true.
            if (dataCenter != null && coordInput != null)
            {
                // Only the first TS raw record for the coordinate is considered.
                DbTSRawData tsRawData = Util.Find(DbTSRawData.SearchDbByCoordID(dataCenter.DBConnection, coordInput.CoordID), 0);
                if (tsRawData != null)
                {
                    // x 断面測定測定
                    DbXRadialMeasurePnt measurePnt = DbXRadialMeasurePnt.SearchDbByTSRawID(dataCenter.DBConnection, tsRawData.TSRawID);
                    if (measurePnt != null)
                    {
                        // 測定点情報
                        XRadialMeasureControl.DeleteFromDBXRadialMeasurePnt(dataCenter, measurePnt.XRadialMeasurePntID);

                        // Once its last point is gone, the point group itself is removed, so no
                        // empty group stays in the database.
                        if (Util.Find(XRadialMeasureControl.GetXRadialMeasurePntListFromDB(dataCenter, measurePnt.XRadialMeasurePntsID), 0) == null)
                        {
                            // 測定点がなくなった場合、測定点群を削除
                            XRadialMeasureControl.DeleteFromDBXRadialMeasurePnts(dataCenter, measurePnt.XRadialMeasurePntsID);
                        }
                        return true;
                    }
                }

                // Reached only when the TS path found no measurement point.
                DbGPSRawData gpsRawData = Util.Find(DbGPSRawData.SearchDbByCoordID(dataCenter.DBConnection, coordInput.CoordID), 0);
                if (gpsRawData != null)
                {
                    // x 断面GPS測定測定
                    DbXRadialMeasurePnt measurePnt = DbXRadialMeasurePnt.SearchDbByGPSRawID(dataCenter.DBConnection, gpsRawData.GPSRawID);
                    if (measurePnt != null)
                    {
                        // 測定点情報
                        XRadialMeasureControl.DeleteFromDBXRadialMeasurePnt(dataCenter, measurePnt.XRadialMeasurePntID);

                        if (Util.Find(XRadialMeasureControl.GetXRadialMeasurePntListFromDB(dataCenter, measurePnt.XRadialMeasurePntsID), 0) == null)
                        {
                            // 測定点がなくなった場合、測定点群を削除
                            XRadialMeasureControl.DeleteFromDBXRadialMeasurePnts(dataCenter, measurePnt.XRadialMeasurePntsID);
                        }
                        return true;
                    }
                }
            }
            // False when neither raw record leads to a measurement point.
            return false;
        }

        /// <summary>
        /// 座標情報から計算情報を削除する
        /// </summary>
        /// <param name="dataCenter">内部データベース管理</param>
        /// <param name="listData">リスト情報</param>
        /// <param name="xSecRoadDispData">削除する情報</param>
        /// <returns>true : 削除成功</returns>
        private static bool DeletePoleData(DataCenter dataCenter, List<XSecRoadDispData> listData, XSecRoadDispData xSecRoadDispData)
        {
            // Requires a pole entry; a measured entry passed here deletes nothing.
            if (dataCenter != null && listData != null && xSecRoadDispData != null && xSecRoadDispData.XRadialMeasurePole != null)
            {
                XRadialMeasurePole pole = xSecRoadDispData.XRadialMeasurePole;

                // After the pole record is removed, the measurement point it belonged to is
                // updated through the pole edit view, using the listData passed in.
                XRadialMeasureControl.DeleteFromDBXRadialMeasurePole(dataCenter, pole.XRadialMeasurePoleID);

                // 計算情報もある場合は、更新
                DataEditXSecRoadDataEditPoleView.UpdateToDBXRadialMeasurePnt(dataCenter, listData, pole.XRadialMeasurePntID);

                return true;
            }
            return false;
        }

        /// <summary>
        /// 選択したデータの XRadialMeasurePoleID を取得する
        /// </summary>
        /// <returns>XRadialMeasurePoleID（ポールタイプでなければ 0）</returns>
        public int GetXRadialMeasurePoleID()
        {
            // 0 means no pole is selected: either nothing is selected or the selection is a
            // measured point.
            XSecRoadDispData dispData = GetXSecRoadDispData(SelectedData);
            if (dispData != null && dispData.XRadialMeasurePole != null)
            {
                return dispData.XRadialMeasurePole.XRadialMeasurePoleID;
            }
            return 0;
        }

        /// <summary>
        /// データ取得
        /// </summary>
        /// <param name="data">ビューオブジェクト</param>
        /// <returns>データ</returns>
        private static XSecRoadDispData GetXSecRoadDispData(ViewObject data)
        {
            // Returns null for no selection, no attached data, or data of another type.
            if (data != null && data.SelectItemData != null && data.SelectItemData.Data != null)
            {
                return data.SelectItemData.Data as XSecRoadDispData;
            }
            return null;
        }
        #endregion public メソッド
    }
}
