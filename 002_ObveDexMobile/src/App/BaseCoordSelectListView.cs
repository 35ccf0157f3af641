/*
 * Builds the rows of a coordinate selection list from the open job's coordinates.
 * ReinitializeListView reads the sort and filter settings, takes the coordinates from
 * OnGetCoordinateControlList and collects those whose category and name, code and range pass. It
 * then sorts them, turns each into a ViewObject and works out the row to preselect from CoordID.
 * AddList skips the settings and shows a given list as it is. Derived classes must supply the
 * coordinate text of a row, and may change the source of the coordinates, the order and the way a
 * row is built. The static helpers do not depend on the view's state.
 */
using System;
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標選択のリスト表示のベースクラス
    /// ジョブの座標（CoordinateControlList）から、座標選択の種類（SearchPointType）と
    /// 並び替え・絞り込みの設定（SortItemData）に合う座標を一覧にする。
    /// 行の文字列（ToStringCoordinate）、並び替え（OnSortDBCoordinateAllList）、
    /// 行の作成（CoordinateListAllToViewObject）は派生クラスが変えられる。
    /// </summary>
    public abstract partial class BaseCoordSelectListView : BaseReferencePositionView
    {
        #region メニュー定義
        /// <summary>
        /// ポップアップメニュー項目
        /// </summary>
        public enum PopupMenuItem
        {
            /// <summary>新規</summary>
            New,
            /// <summary>詳細</summary>
            Detail,
            /// <summary>表示</summary>
            View,
            /// <summary>追加</summary>
            Add,
            /// <summary>編集</summary>
            Edit,
            /// <summary>削除</summary>
            Delete,
        }

        /// <summary>
        /// オプションメニュー項目
        /// </summary>
        public enum OptionMenuItem
        {
            /// <summary>なし</summary>
            Cancel,
            /// <summary>測設（現在地）</summary>
            StnSetup,
            /// <summary>座標の手入力</summary>
            ManualInputCoord,
            /// <summary>座標タイプ選択（並び替え・絞り込み）</summary>
            TypeChange,
            /// <summary>標高データ出力</summary>
            HeightOutput,
            /// <summary>削除</summary>
            Delete,
            /// <summary>並び替えの設定（座標タイプ選択と同じ）</summary>
            Settings = TypeChange,
            /// <summary>検索の設定（座標タイプ選択と同じ）</summary>
            SetSearch = TypeChange,
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataCenter">データセンター</param>
        protected BaseCoordSelectListView(DataCenter dataCenter)
        {
            this.DataCenter = dataCenter;
            this.ViewList = new List<BaseViewObject>();
            this.LayoutType = LayoutType.Normal;
            this.ViewTitle = Properties.Resources.CommonMenuItem_CoordSelect;
            // By default every category of point that the settings allow is listed, and the saved
            // search filter applies.
            this.SearchPointType = CoordSelectModule.Type.AllPoint;
            this.IsUseSearchFilter = true;
            // -1 means no coordinate is preselected, so ReinitializeListView leaves Index at -1.
            this.CoordID = -1;
            this.Index = -1;
            this.ImageIconTool = new ImageIconTool();
        }

        #region プロパティ
        /// <summary>
        /// データセンター
        /// </summary>
        protected DataCenter DataCenter { get; set; }

        /// <summary>
        /// 一覧にする座標の種類
        /// </summary>
        public CoordSelectModule.Type SearchPointType { get; set; }

        /// <summary>
        /// 点名・コード・範囲・点種の絞り込み設定を使うか
        /// （false の場合は種類で選べる点種をすべて一覧にする）
        /// </summary>
        public bool IsUseSearchFilter { get; set; }

        /// <summary>
        /// 最初に選択位置にする座標ID（負は指定なし）
        /// </summary>
        public int CoordID { get; set; }

        /// <summary>
        /// 選択位置の行（負は指定なし）
        /// </summary>
        public int Index { get; protected set; }

        /// <summary>
        /// アイコン
        /// </summary>
        protected ImageIconTool ImageIconTool { get; private set; }

        /// <summary>
        /// ポップアップメニュー
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // A fresh list is built on every read; changing the returned list does not change
                // the next one.
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonCaption_New, PopupMenuItem.New, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref list);
                return list;
            }
        }

        /// <summary>
        /// オプションメニュー
        /// 新規（座標の手入力）と検索は、ジョブを開いている場合だけ。検索は絞り込みを使う場合だけ。
        /// 基準ジョブ（基準点現場）の座標一覧は、基準ジョブがある場合だけ（その一覧自身には出さない）。
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var list = new List<SelectItemData>();
                // Without a DataCenter, job info or a job name, the option menu is empty.
                if (this.DataCenter != null && this.DataCenter.JobInfo != null && !string.IsNullOrEmpty(this.DataCenter.JobInfo.JobName))
                {
                    SelectItemData.AddMenuItem(Properties.Resources.CommonCaption_New, OptionMenuItem.ManualInputCoord, ref list);
                    if (this.IsUseSearchFilter)
                    {
                        SelectItemData.AddMenuItem(Properties.Resources.Communications_Search, OptionMenuItem.TypeChange, ref list);
                    }
                    // The control-job list entry appears only when a control job is set, and never
                    // in the control-job list view itself. It uses the OptionMenuItem.HeightOutput
                    // value as its id.
                    if (this.DataCenter.IsSettedControlJob && !(this is CoordSelectControlJobListView))
                    {
                        SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_CoordSelectControlJob, OptionMenuItem.HeightOutput, ref list);
                    }
                }
                return list;
            }
        }
        #endregion

        #region 一覧の作成
        /// <summary>
        /// 画面の初期化（一覧の作成）
        /// </summary>
        public override void OnInitialzeView()
        {
            ReinitializeListView();
        }

        /// <summary>
        /// 一覧は選択時に読むので、画面から書き戻すデータはありません。
        /// </summary>
        public override void OnGetViewData()
        {
        }

        /// <summary>
        /// 一覧を作り直す。CoordID の座標があればその行を選択位置にする。
        /// </summary>
        public void ReinitializeListView()
        {
            // The settings are read first, because both the collection and the sort depend on
            // them.
            SortItemData sortItem = ReadSortItem(this.DataCenter, this.SearchPointType, this.IsUseSearchFilter);
            CoordinateControlList listAll = OnGetCoordinateControlList();
            List<CoordinateAllList> list = CreateCoordinateAllList(listAll, this.SearchPointType, sortItem);
            // A derived sort that returns null is treated as an empty list, so SetViewList and
            // FindIndex never see null.
            list = OnSortDBCoordinateAllList(sortItem, this.SearchPointType, list) ?? new List<CoordinateAllList>();
            SetViewList(list, listAll);
            // Index is a position in the sorted list, which matches the ViewList row only while
            // every item produces a row. For example, CoordID 12 found third gives Index 2; if no
            // match is found, the result is -1.
            this.Index = (this.CoordID >= 0) ? list.FindIndex(item => item.CoordBase != null && item.CoordBase.CoordID == this.CoordID) : -1;
        }

        /// <summary>
        /// 一覧を作り直し、index 行を選択位置にする（範囲外は指定なし）
        /// </summary>
        /// <param name="index">選択位置の行</param>
        public void ReinitializeListView(int index)
        {
            ReinitializeListView();
            // The position is checked against the rows actually built; with 5 rows, index 5 or -3
            // becomes -1.
            this.Index = (this.ViewList != null && 0 <= index && index < this.ViewList.Count) ? index : -1;
        }

        /// <summary>
        /// 渡した座標で一覧を作る（並び替え・絞り込みはしない）
        /// </summary>
        /// <param name="list">座標（null は空の一覧）</param>
        public void AddList(List<CoordinateAllList> list)
        {
            // The job's coordinates are still fetched, because CoordinateListAllToViewObject
            // receives them.
            CoordinateControlList listAll = OnGetCoordinateControlList();
            SetViewList(list ?? new List<CoordinateAllList>(), listAll);
            // A list given from outside selects no row, whatever CoordID says.
            this.Index = -1;
        }

        private void SetViewList(List<CoordinateAllList> list, CoordinateControlList listAll)
        {
            // One CoordinateResources instance is shared by every row of this build.
            var prm = new CoordinateResources();
            var viewList = new List<BaseViewObject>();
            foreach (var item in list)
            {
                ViewObject viewObject = CoordinateListAllToViewObject(item, prm, listAll);
                // Items for which no row is built are left out of ViewList.
                if (viewObject != null)
                {
                    viewList.Add(viewObject);
                }
            }
            // ViewList is replaced only after every row is built.
            this.ViewList = viewList;
        }

        /// <summary>
        /// 並び替え・絞り込みの設定を読む。
        /// 絞り込みを使わない場合は、種類で選べる点種をすべて使い、点名・コード・範囲で絞り込まない。
        /// </summary>
        internal static SortItemData ReadSortItem(DataCenter dataCenter, CoordSelectModule.Type type, bool useSearchFilter)
        {
            SortItemData sortItem = new SortItemData();
            // The order and the attributes for the type are read in both cases; only the choice of
            // point types depends on the flag.
            sortItem.ReadSortOrder();
            sortItem.ReadSortAttribute(type);
            if (useSearchFilter)
            {
                sortItem.ReadSortType(dataCenter);
            }
            else
            {
                // Each of the eight Use flags is set to its Enable flag, so every category that
                // the selection type allows is listed.
                sortItem.UseBM = sortItem.EnableBM;
                sortItem.UseCC = sortItem.EnableCC;
                sortItem.UseCP = sortItem.EnableCP;
                sortItem.UseCP_GNSS = sortItem.EnableCP_GNSS;
                sortItem.UseEM = sortItem.EnableEM;
                sortItem.UseSS = sortItem.EnableSS;
                sortItem.UseSS_GNSS = sortItem.EnableSS_GNSS;
                sortItem.UseUDF = sortItem.EnableUDF;
            }
            return sortItem;
        }

        /// <summary>
        /// 座標一覧から、点種の設定と点名・コード・範囲の絞り込みに合う座標を集める。
        /// 中心線上の点（要素点・中間点）は累加距離を持つ。
        /// </summary>
        internal static List<CoordinateAllList> CreateCoordinateAllList(CoordinateControlList listAll, CoordSelectModule.Type type, SortItemData sortItem)
        {
            var list = new List<CoordinateAllList>();
            // A missing source or missing settings gives an empty list, not null.
            if (listAll == null || sortItem == null)
            {
                return list;
            }
            // Categories are added in this fixed order: control points, benchmarks, stakeout,
            // calculated, undefined, element and intermediate points. This is the order before
            // sorting.
            if (listAll.ListCP != null)
            {
                foreach (var coord in listAll.ListCP)
                {
                    // A control point counts as GNSS when the GNSS bit is set in its converted
                    // point type, and then only the GNSS flag decides whether it is listed.
                    bool isGNSS = (CoordinateControl.ConvertPointType(coord.PointType) & (int)TsaPointType.GNSS) != 0;
                    if (isGNSS ? sortItem.UseCP_GNSS : sortItem.UseCP)
                    {
                        AddItem(list, coord, isGNSS ? PointTypeT.ControlPointGNSS : PointTypeT.ControlPoint, Distance.DataEmpty, sortItem);
                    }
                }
            }
            if (sortItem.UseBM && listAll.ListBM != null)
            {
                foreach (var coord in listAll.ListBM)
                {
                    AddItem(list, coord, PointTypeT.BenchMarkPoint, Distance.DataEmpty, sortItem);
                }
            }
            if (listAll.ListSS != null)
            {
                foreach (var coord in listAll.ListSS)
                {
                    // Stakeout points are split by DataSource instead of a type bit. Both kinds
                    // get the same PointTypeT, so the GNSS difference remains only in DataSource.
                    bool isGNSS = coord.DataSource == DataSource.Gnss;
                    if (isGNSS ? sortItem.UseSS_GNSS : sortItem.UseSS)
                    {
                        AddItem(list, coord, PointTypeT.StakeoutPoint, Distance.DataEmpty, sortItem);
                    }
                }
            }
            if (sortItem.UseCC && listAll.ListCC != null)
            {
                foreach (var coord in listAll.ListCC)
                {
                    AddItem(list, coord, PointTypeT.CalculatedPoint, Distance.DataEmpty, sortItem);
                }
            }
            if (sortItem.UseUDF && listAll.ListUDF != null)
            {
                foreach (var coord in listAll.ListUDF)
                {
                    AddItem(list, coord, PointTypeT.Undefined, Distance.DataEmpty, sortItem);
                }
            }
            // One flag covers both element and intermediate points. These are the only items given
            // a cumulative distance; all others get DataEmpty.
            if (sortItem.UseEM)
            {
                if (listAll.ListEM != null)
                {
                    foreach (var coord in listAll.ListEM)
                    {
                        AddItem(list, coord, PointTypeT.ElementPoint, coord._CumulativeDist, sortItem);
                    }
                }
                if (listAll.ListMid != null)
                {
                    foreach (var coord in listAll.ListMid)
                    {
                        AddItem(list, coord, PointTypeT.IntermediatePoint, coord.CumulativeDist, sortItem);
                    }
                }
            }
            return list;
        }

        private static void AddItem(List<CoordinateAllList> list, DbCoordBase coord, int pointTypeT, Distance cumulativeDist, SortItemData sortItem)
        {
            // A null coordinate or one that fails the filter is skipped silently.
            if (coord == null || !IsMatchFilter(coord, sortItem))
            {
                return;
            }
            CoordinateAllList item = new CoordinateAllList();
            item.CoordBase = coord;
            // PointType keeps the coordinate's own type bits, which choose the icon; PointTypeT is
            // the list category chosen by the caller.
            item.PointType = coord.PointType;
            item.PointTypeT = pointTypeT;
            item.DataSource = coord.DataSource;
            item.CumulativeDist = cumulativeDist;
            list.Add(item);
        }

        /// <summary>
        /// 点名・コードの絞り込み（大文字小文字を区別しない部分一致、空は絞り込みなし）と範囲の絞り込みに合うか
        /// </summary>
        internal static bool IsMatchFilter(DbCoordBase coord, SortItemData sortItem)
        {
            // Without PointCtrl, the name and code are empty, and they pass only when the matching
            // filter is empty too.
            string pointName = (coord.PointCtrl != null) ? coord.PointCtrl.PointName : string.Empty;
            string code = (coord.PointCtrl != null) ? coord.PointCtrl.FCode : string.Empty;
            return IsMatch(pointName, sortItem.PointName)
                && IsMatch(code, sortItem.Code)
                && sortItem.IsInSearchRange(coord.CoordValue);
        }

        private static bool IsMatch(string text, string filter)
        {
            // A null or empty filter lets every text through.
            if (string.IsNullOrEmpty(filter))
            {
                return true;
            }
            // Case-insensitive substring match: the filter "bm" matches "BM-01"; null text is
            // treated as empty.
            return (text ?? string.Empty).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }
        #endregion

        #region 派生クラスが変える処理
        /// <summary>
        /// 一覧にする座標（開いているジョブの座標）
        /// </summary>
        protected virtual CoordinateControlList OnGetCoordinateControlList()
        {
            // Without a DataCenter, there is no source, and CreateCoordinateAllList returns an
            // empty list.
            return (this.DataCenter != null) ? this.DataCenter.CoordinateControlList : null;
        }

        /// <summary>
        /// 並び替え
        /// 中心線上の点の一覧は累加距離の順。それ以外は設定の項目（座標ID・点名）と順（新しい順・古い順）。
        /// </summary>
        protected virtual List<CoordinateAllList> OnSortDBCoordinateAllList(SortItemData sortItem, CoordSelectModule.Type searchPointType, List<CoordinateAllList> list)
        {
            return SortCoordinateAllList(sortItem, searchPointType, list);
        }

        /// <summary>
        /// 並び替えの本体（list をその場で並べ替えて返す）
        /// </summary>
        internal static List<CoordinateAllList> SortCoordinateAllList(SortItemData sortItem, CoordSelectModule.Type searchPointType, List<CoordinateAllList> list)
        {
            // Null in, null out: the caller replaces a null result with an empty list.
            if (list == null || sortItem == null)
            {
                return list;
            }
            if (searchPointType == CoordSelectModule.Type.CenterPoint)
            {
                // The center-point list ignores SortOrder and SortType and is always ascending by
                // cumulative distance. List.Sort is not stable, so equal distances may swap.
                list.Sort((a, b) => ((double)a.CumulativeDist).CompareTo((double)b.CumulativeDist));
                return list;
            }
            // 新しい順は降順、古い順（昇順）は昇順
            int sign = (sortItem.SortOrder == Sort_Order.New) ? -1 : 1;
            if (sortItem.SortType == Sort_Type.PointName)
            {
                // The ordinal comparison is by character code: "P10" sorts before "P2", and
                // capitals before lower case.
                list.Sort((a, b) => sign * string.Compare(GetPointName(a), GetPointName(b), StringComparison.Ordinal));
            }
            else
            {
                // Any SortType other than PointName sorts by coordinate ID; an item without a
                // coordinate counts as ID 0.
                list.Sort((a, b) => sign * GetCoordID(a).CompareTo(GetCoordID(b)));
            }
            return list;
        }

        private static string GetPointName(CoordinateAllList item)
        {
            return (item.CoordBase != null && item.CoordBase.PointCtrl != null) ? item.CoordBase.PointCtrl.PointName ?? string.Empty : string.Empty;
        }

        private static int GetCoordID(CoordinateAllList item)
        {
            return (item.CoordBase != null) ? item.CoordBase.CoordID : 0;
        }

        /// <summary>
        /// 一覧の 1 行を作る（点名、座標の文字列、点種のアイコン、座標データ）
        /// </summary>
        protected virtual ViewObject CoordinateListAllToViewObject(CoordinateAllList coordData, CoordinateResources prm, CoordinateControlList listAll)
        {
            // Returning null here drops the item from ViewList.
            if (coordData == null || coordData.CoordBase == null)
            {
                return null;
            }
            ViewObject viewObject = new ViewObject();
            viewObject.SetData(coordData, string.Empty);
            viewObject.TextMain = coordData.ToString();
            viewObject.TextSub = ToStringCoordinate(coordData, prm);
            // The icon is chosen from the raw point-type bits, not from the list category.
            viewObject.Image = this.ImageIconTool.GetIconByPiontType(coordData.PointType);
            viewObject.ImageItemMenu = this.ImageIconTool.ImageIconMore;
            viewObject.ViewControlType = ViewControlType.ListView;
            return viewObject;
        }

        /// <summary>
        /// 行に表示する座標の文字列
        /// </summary>
        protected abstract string ToStringCoordinate(CoordinateAllList item, CoordinateResources prm);
        #endregion

        #region 文字列
        /// <summary>
        /// 座標の文字列（表示設定の順の N・E・Z）
        /// </summary>
        public static string GetStringCoordinate(CoordinateAllList item, CoordinateResources prm)
        {
            if (item == null || item.CoordBase == null)
            {
                // No coordinate gives empty text rather than an exception.
                return string.Empty;
            }
            return ListTool.GetStringCoordinate(item.CoordBase.CoordValue, prm);
        }

        /// <summary>
        /// 点種の文字列（任意点・任意点（GNSS）・水準点・測設点・測設点（GNSS）・制御点・中心線の点・未定義点）
        /// </summary>
        public static string GetStringPointType(DbCoordBase coord)
        {
            if (coord == null)
            {
                return string.Empty;
            }
            // The converted type is first matched exactly; only values not listed fall through to
            // the bit tests.
            int pointType = CoordinateControl.ConvertPointType(coord.PointType);
            switch (pointType)
            {
                case (int)TsaPointType.CNTRL:
                    return Properties.Resources.CommonCoordType_CC;
                case (int)TsaPointType.DKP:
                case (int)TsaPointType.SKP:
                    // Both of these types get the stakeout text, and DataSource decides the GNSS
                    // variant.
                    return (coord.DataSource == DataSource.Gnss) ? Properties.Resources.CommonCoordType_SS_GNSS : Properties.Resources.CommonCoordType_SS;
                case (int)TsaPointType.UDF:
                    return Properties.Resources.CommonCoordType_UDF;
                case (int)TsaPointType.CP:
                    return Properties.Resources.CommonCoordType_CP;
                // Only this exact combination of the control-point bit and the GNSS bit gives the
                // GNSS control-point text.
                case (int)TsaPointType.CP + (int)TsaPointType.GNSS:
                    return Properties.Resources.CommonCoordType_CP_GNSS;
                case (int)TsaPointType.BM:
                    return Properties.Resources.CommonCoordType_BM;
                case (int)TsaPointType.MID:
                case (int)TsaPointType.JKP:
                case PointTypeT.ElementPoint:
                    return Properties.Resources.CommonCoordType_EM;
                default:
                    // 複数のビットを持つ点種は、制御点・中心線の点の順に判定する（地図の描画と同じ）
                    if ((pointType & (int)TsaPointType.CP) != 0)
                    {
                        return Properties.Resources.CommonCoordType_CC;
                    }
                    if ((pointType & ((int)TsaPointType.MID | PointTypeT.ElementPoint)) != 0)
                    {
                        return Properties.Resources.CommonCoordType_EM;
                    }
                    return Properties.Resources.CommonCoordType_UDF;
            }
        }
        #endregion
    }
}
