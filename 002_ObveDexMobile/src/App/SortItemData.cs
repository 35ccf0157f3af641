/*
 * Holds the sort and filter settings for coordinate lists and maps, and reads or writes them in
 * three groups. The sort order is one set shared by every list. Point-type flags are stored
 * separately for each coordinate-selection type, and ReadSortAttribute calls SetEnable first so
 * that types the selection excludes are forced off. Name, code and range flags go to the registry,
 * while the radius and the reference coordinate ID go through the job's DB connection.
 * IsInSearchRange applies the range filter and lets every coordinate through when the filter is
 * off or incomplete.
 */
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標一覧・地図の並び替えと絞り込みの設定。
    /// 並び順（ReadSortOrder）、点種による絞り込み（ReadSortAttribute、座標選択の種類ごと）、
    /// 点名・コード・範囲による絞り込み（ReadSortType、範囲の基準点と半径はジョブごと）を保存します。
    /// </summary>
    public class SortItemData
    {
        #region 保存先
        private const string KeySortOrder = "App\\CoordSelectSort";
        /// <summary>
        /// The key ends in a backslash because the selection type's name is appended to it.
        /// </summary>
        private const string KeySortAttribute = "App\\CoordSelectSort\\Attribute\\";
        private const string KeySortType = "App\\CoordSelectSort\\Type";
        #endregion

        /// <summary>
        /// コンストラクタ（全ての点種を使い、範囲の絞り込みなし）
        /// </summary>
        public SortItemData()
        {
            SortType = Sort_Type.CoordID;
            SortOrder = Sort_Order.New;
            // Every point type starts out used and selectable, which matches the default branch of
            // SetEnable.
            UseBM = UseCC = UseCP = UseCP_GNSS = UseEM = UseSS = UseSS_GNSS = UseUDF = true;
            EnableBM = EnableCC = EnableCP = EnableCP_GNSS = EnableEM = EnableSS = EnableSS_GNSS = EnableUDF = true;
            UseStakeoutType = Use_StakeoutType.All;
            PointName = string.Empty;
            Code = string.Empty;
            // Without a radius, IsInSearchRange lets every coordinate through until a radius is
            // read or set.
            SearchRange = Distance.DataEmpty;
            SearchRefCoord = new SurveyCoordinate();
        }

        #region 並び順
        /// <summary>並び替えの項目</summary>
        public Sort_Type SortType { get; set; }

        /// <summary>並び順</summary>
        public Sort_Order SortOrder { get; set; }
        #endregion

        #region 点種
        /// <summary>水準点を使う</summary>
        public bool UseBM { get; set; }
        /// <summary>制御点を使う</summary>
        public bool UseCC { get; set; }
        /// <summary>任意点を使う</summary>
        public bool UseCP { get; set; }
        /// <summary>衛星測位の任意点を使う</summary>
        public bool UseCP_GNSS { get; set; }
        /// <summary>中心線の要素点を使う</summary>
        public bool UseEM { get; set; }
        /// <summary>測設点を使う</summary>
        public bool UseSS { get; set; }
        /// <summary>衛星測位の測設点を使う</summary>
        public bool UseSS_GNSS { get; set; }
        /// <summary>未定義点を使う</summary>
        public bool UseUDF { get; set; }

        /// <summary>水準点を選べる</summary>
        public bool EnableBM { get; private set; }
        /// <summary>制御点を選べる</summary>
        public bool EnableCC { get; private set; }
        /// <summary>任意点を選べる</summary>
        public bool EnableCP { get; private set; }
        /// <summary>衛星測位の任意点を選べる</summary>
        public bool EnableCP_GNSS { get; private set; }
        /// <summary>中心線の要素点を選べる</summary>
        public bool EnableEM { get; private set; }
        /// <summary>測設点を選べる</summary>
        public bool EnableSS { get; private set; }
        /// <summary>衛星測位の測設点を選べる</summary>
        public bool EnableSS_GNSS { get; private set; }
        /// <summary>未定義点を選べる</summary>
        public bool EnableUDF { get; private set; }

        /// <summary>杭打ち点の絞り込み</summary>
        public Use_StakeoutType UseStakeoutType { get; set; }
        #endregion

        #region 点名・コード・範囲
        /// <summary>点名（空は絞り込みなし）</summary>
        public string PointName { get; set; }

        /// <summary>コード（空は絞り込みなし）</summary>
        public string Code { get; set; }

        /// <summary>範囲で絞り込む</summary>
        public bool UseSearchRange { get; set; }

        /// <summary>範囲の半径</summary>
        public Distance SearchRange { get; set; }

        /// <summary>範囲の基準点</summary>
        public SurveyCoordinate SearchRefCoord { get; set; }

        /// <summary>器械点を範囲の基準点にする</summary>
        public bool UseInstrumentCoord { get; set; }

        /// <summary>衛星測位の現在位置を範囲の基準点にする</summary>
        public bool UseCurrentPosition { get; set; }
        #endregion

        #region 読み書き

        /// <summary>
        /// 保存した並び順（項目と昇順・降順）を消して既定に戻す（ジョブを開いたとき）。
        /// どの一覧も同じ並び順を使うため static です。
        /// </summary>
        public static void Clear()
        {
            // Only the two sort values are removed; UseStakeoutType under the same key, the
            // per-type flags and the filter values are kept.
            RegistryMgr.DeleteValue(KeySortOrder, "SortType");
            RegistryMgr.DeleteValue(KeySortOrder, "SortOrder");
        }

        /// <summary>
        /// 並び順を読み込む
        /// </summary>
        public void ReadSortOrder()
        {
            SortType = RegistryMgr.GetValue<Sort_Type>(KeySortOrder, "SortType", Sort_Type.CoordID);
            SortOrder = RegistryMgr.GetValue<Sort_Order>(KeySortOrder, "SortOrder", Sort_Order.New);
        }

        /// <summary>
        /// 並び順を保存する
        /// </summary>
        public void WriteSortOrder()
        {
            RegistryMgr.SetValue<Sort_Type>(KeySortOrder, "SortType", SortType, Sort_Type.CoordID);
            RegistryMgr.SetValue<Sort_Order>(KeySortOrder, "SortOrder", SortOrder, Sort_Order.New);
        }

        /// <summary>
        /// 座標選択の種類に応じた点種の設定を読み込む。
        /// 種類で選べない点種は Enable が false になり、使わない（Use が false）ものとします。
        /// </summary>
        public void ReadSortAttribute(CoordSelectModule.Type type)
        {
            SetEnable(type);
            string key = KeySortAttribute + type.ToString();
            // The AND with the Enable flag means a stored true cannot switch on a type the
            // selection excludes, and a missing value reads as true. For example, Type.BM enables
            // only BM, so UseCC comes out false even if true was stored.
            UseBM = EnableBM && RegistryMgr.GetValue<bool>(key, "UseBM", true);
            UseCC = EnableCC && RegistryMgr.GetValue<bool>(key, "UseCC", true);
            UseCP = EnableCP && RegistryMgr.GetValue<bool>(key, "UseCP", true);
            UseCP_GNSS = EnableCP_GNSS && RegistryMgr.GetValue<bool>(key, "UseCP_GNSS", true);
            UseEM = EnableEM && RegistryMgr.GetValue<bool>(key, "UseEM", true);
            UseSS = EnableSS && RegistryMgr.GetValue<bool>(key, "UseSS", true);
            UseSS_GNSS = EnableSS_GNSS && RegistryMgr.GetValue<bool>(key, "UseSS_GNSS", true);
            UseUDF = EnableUDF && RegistryMgr.GetValue<bool>(key, "UseUDF", true);
            // 杭打ち点の絞り込みは種類によらず一つ（杭打ちの一覧と地図は種類を持たずに開き、一覧は AllPoint で読む）
            UseStakeoutType = RegistryMgr.GetValue<Use_StakeoutType>(KeySortOrder, "UseStakeoutType", Use_StakeoutType.All);
        }

        /// <summary>
        /// 座標選択の種類ごとに点種の設定を保存する
        /// </summary>
        public void WriteSortAttribute(CoordSelectModule.Type type)
        {
            string key = KeySortAttribute + type.ToString();
            // The flags are written as they are. Types excluded by the last ReadSortAttribute are
            // false at that point, so they are stored as false unless a caller changed them in
            // between.
            RegistryMgr.SetValue<bool>(key, "UseBM", UseBM, true);
            RegistryMgr.SetValue<bool>(key, "UseCC", UseCC, true);
            RegistryMgr.SetValue<bool>(key, "UseCP", UseCP, true);
            RegistryMgr.SetValue<bool>(key, "UseCP_GNSS", UseCP_GNSS, true);
            RegistryMgr.SetValue<bool>(key, "UseEM", UseEM, true);
            RegistryMgr.SetValue<bool>(key, "UseSS", UseSS, true);
            RegistryMgr.SetValue<bool>(key, "UseSS_GNSS", UseSS_GNSS, true);
            RegistryMgr.SetValue<bool>(key, "UseUDF", UseUDF, true);
            RegistryMgr.SetValue<Use_StakeoutType>(KeySortOrder, "UseStakeoutType", UseStakeoutType, Use_StakeoutType.All);
        }

        /// <summary>
        /// 点名・コード・範囲の設定を読み込む。
        /// 範囲の基準点は、器械点を使う場合は現在の器械点、現在位置を使う場合は衛星測位の現在位置、
        /// それ以外はジョブに保存した座標 ID の座標です。
        /// </summary>
        public void ReadSortType(DataCenter dataCenter)
        {
            PointName = RegistryMgr.GetValue<string>(KeySortType, "PointName", string.Empty);
            Code = RegistryMgr.GetValue<string>(KeySortType, "Code", string.Empty);
            UseSearchRange = RegistryMgr.GetValue<bool>(KeySortType, "UseSearchRange", false);
            UseInstrumentCoord = RegistryMgr.GetValue<bool>(KeySortType, "UseInstrumentCoord", false);
            UseCurrentPosition = RegistryMgr.GetValue<bool>(KeySortType, "UseCurrentPosition", false);
            // The radius and reference point are reset before the connection check, so without a
            // job both stay empty and the range filter lets everything through.
            SearchRange = Distance.DataEmpty;
            SearchRefCoord = new SurveyCoordinate();
            if (dataCenter == null || dataCenter.DBConnection == null)
            {
                return;
            }
            SearchRange = RegistryMgr.GetValue<Distance>(dataCenter.DBConnection, KeySortType, "SearchRange", Distance.DataEmpty);
            // The reference point is chosen in this order: the instrument point, but only after
            // setup is done; then the GNSS current position; then the stored coordinate ID. When a
            // flagged source is unavailable, the next one is used.
            if (UseInstrumentCoord && dataCenter.CurrentStation != null && dataCenter.CurrentStation.SetupDone)
            {
                SearchRefCoord = new SurveyCoordinate(dataCenter.CurrentStation.InstrumentCoordinate);
            }
            else if (UseCurrentPosition && dataCenter.GNSSCurrentPosition != null)
            {
                SearchRefCoord = new SurveyCoordinate(dataCenter.GNSSCurrentPosition);
            }
            else
            {
                int coordID = RegistryMgr.GetValue<int>(dataCenter.DBConnection, KeySortType, "SearchRefCoordID", 0);
                // An ID of 0 or less, or an ID that is not found, leaves the reference coordinate
                // empty.
                if (coordID > 0)
                {
                    SurveyCoordinate coord = CoordinateControl.SearchCoordinateByID(dataCenter, coordID);
                    if (coord != null)
                    {
                        SearchRefCoord = coord;
                    }
                }
            }
        }

        /// <summary>
        /// 点名・コード・範囲の設定を保存する（範囲の基準点の座標 ID と半径はジョブに保存）
        /// </summary>
        public void WriteSortType(DataCenter dataCenter)
        {
            RegistryMgr.SetValue<string>(KeySortType, "PointName", PointName ?? string.Empty, string.Empty);
            RegistryMgr.SetValue<string>(KeySortType, "Code", Code ?? string.Empty, string.Empty);
            RegistryMgr.SetValue<bool>(KeySortType, "UseSearchRange", UseSearchRange, false);
            RegistryMgr.SetValue<bool>(KeySortType, "UseInstrumentCoord", UseInstrumentCoord, false);
            RegistryMgr.SetValue<bool>(KeySortType, "UseCurrentPosition", UseCurrentPosition, false);
            if (dataCenter == null || dataCenter.DBConnection == null)
            {
                return;
            }
            RegistryMgr.SetValue<Distance>(dataCenter.DBConnection, KeySortType, "SearchRange", SearchRange, Distance.DataEmpty);
            // A reference taken from the instrument point or the current position is saved as ID
            // 0, because ReadSortType reads it live again. Only a coordinate chosen from the job
            // keeps its ID.
            int coordID = (SearchRefCoord != null && !UseInstrumentCoord && !UseCurrentPosition) ? SearchRefCoord.CoordID : 0;
            RegistryMgr.SetValue<int>(dataCenter.DBConnection, KeySortType, "SearchRefCoordID", coordID, 0);
        }

        /// <summary>
        /// 範囲で絞り込む場合に、座標が範囲内（基準点からの水平距離が半径以下）かどうか。
        /// 範囲で絞り込まない場合、基準点や半径が無い場合は常に true です。
        /// </summary>
        public bool IsInSearchRange(Coordinate coord)
        {
            // A reference without a 2D position, or a missing radius, turns the filter off instead
            // of excluding every coordinate.
            if (!UseSearchRange || SearchRefCoord == null || !SearchRefCoord.IsExist2D() || !SearchRange.HasValue)
            {
                return true;
            }
            Distance hd = SearchRefCoord.Coordinate.CalcHorizontalDistance(coord);
            // A distance that cannot be computed excludes the coordinate. The radius is inclusive:
            // with a radius of 10, a point exactly 10 away passes.
            return hd.HasValue && (double)hd <= (double)SearchRange;
        }
        #endregion

        /// <summary>
        /// 座標選択の種類で選べる点種を決める
        /// </summary>
        private void SetEnable(CoordSelectModule.Type type)
        {
            // The GNSS variants follow their base type, so CP_GNSS goes with CP and SS_GNSS with
            // SS. For example, Control enables CP, CP_GNSS and CC and nothing else.
            bool cp = false, cc = false, bm = false, ss = false, em = false, udf = false;
            switch (type)
            {
                case CoordSelectModule.Type.ControlPoint:
                    cp = true;
                    break;
                case CoordSelectModule.Type.Control:
                    cp = cc = true;
                    break;
                case CoordSelectModule.Type.ControlAndBMPoint:
                    cp = bm = true;
                    break;
                case CoordSelectModule.Type.ControlAllKpointBMPoint:
                    cp = cc = bm = true;
                    break;
                case CoordSelectModule.Type.BM:
                    bm = true;
                    break;
                case CoordSelectModule.Type.SS:
                    ss = true;
                    break;
                case CoordSelectModule.Type.CenterPoint:
                    em = true;
                    break;
                default:
                    // Any type not listed above enables every point type.
                    cp = cc = bm = ss = em = udf = true;
                    break;
            }
            EnableCP = EnableCP_GNSS = cp;
            EnableCC = cc;
            EnableBM = bm;
            EnableSS = EnableSS_GNSS = ss;
            EnableEM = em;
            EnableUDF = udf;
        }
    }
}
