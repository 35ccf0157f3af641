/*
 * Loads a project's coordinate, control-point, bench-mark and road-alignment point sets from the
 * database into in-memory lists, and lets a CAD layer draw or delete points through delegate
 * callbacks. InitialCoordinate is the entry point. It runs each table loader, then
 * InitialRoadCoordinate fills the alignment lists for one horizontal alignment, and finally it
 * raises OnCreateCadLayer when mode is true. Each loader clears its list, replaces it with a fresh
 * query result, swaps a null result for an empty list and drops records by bits of PointType. The
 * DrawCoordinate overloads wrap a point in CadDrawEventArgs, call OnDrawCadControl and keep each
 * returned entity in CadEntities.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.App.Properties;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Calculation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// DB座標情報リスト
    ///   各テーブルから検索した座標情報を格納するリストのパッケージ
    /// </summary>
    public class CoordinateControlList
    {
        /// <summary>
        /// Loaders assign a new list to the property instead of filling the old one. A reference to
        /// one of these lists taken before a reload keeps the old, cleared object, so callers must
        /// read the property again after InitialCoordinate.
        /// </summary>
        private List<DbCoordinate> m_listCC = new List<DbCoordinate>();
        private List<DbCoordinate> m_listSS = new List<DbCoordinate>();
        private List<DbCoordinate> m_listUDF = new List<DbCoordinate>();
        private List<DbCoordinate> m_listUVSS = new List<DbCoordinate>();
        /// <summary>
        /// ListXSec and ListXSecRoad are chosen by RecordedFunction rather than by PointType bits,
        /// and both are filled together by GetListXSecFromDB.
        /// </summary>
        private List<DbCoordinate> m_listXSec = new List<DbCoordinate>();
        private List<DbCoordinate> m_ListXSecRoad = new List<DbCoordinate>();
        /// <summary>
        /// Filled only by GetListSurfaceFromDB, which InitialCoordinate does not call.
        /// ClearAllCoordinateList leaves it as it is.
        /// </summary>
        private List<DbCoordinate> m_ListSurface = new List<DbCoordinate>();
        private List<DbControlPoint> m_listCP = new List<DbControlPoint>();
        private List<DbBenchMark> m_listBM = new List<DbBenchMark>();
        private List<DbIntermediatePnt> m_listMid = new List<DbIntermediatePnt>();
        private List<DbElementPnt> m_listEM = new List<DbElementPnt>();
        private List<DbPI> m_listIP = new List<DbPI>();
        private List<DbGmElement> m_listGM = new List<DbGmElement>();
        private List<CoordSOInfo> m_listCoordSO = new List<CoordSOInfo>();
        private List<ElementPnt> m_ListEMDist = new List<ElementPnt>();

        /// <summary>
        /// Holds the entities returned by OnDrawCadControl. Neither DeleteCoordinate nor
        /// ClearAllCoordinateList removes anything from this list.
        /// </summary>
        private List<CadEntity> m_CadEntities = new List<CadEntity>();

        private CadControl m_CadControl;


        ///<summary>ｺﾝﾄﾛｰﾙ座標格納リスト プロパティ</summary>
        public List<DbCoordinate> ListCC
        {
            get { return m_listCC; }
            set { m_listCC = value; }
        }

        ///<summary>設計値座標格納リスト プロパティ</summary>
        public List<DbCoordinate> ListSS
        {
            get { return m_listSS; }
            set { m_listSS = value; }
        }

        ///<summary>未定義座標格納リスト プロパティ</summary>
        public List<DbCoordinate> ListUDF
        {
            get { return m_listUDF; }
            set { m_listUDF = value; }
        }

        ///<summary>表示専用座標格納リスト プロパティ</summary>
        public List<DbCoordinate> ListUVSS
        {
            get { return m_listUVSS; }
            set { m_listUVSS = value; }
        }

        ///<summary>断面計測座標格納リスト プロパティ</summary>
        public List<DbCoordinate> ListXSec
        {
            get { return m_listXSec; }
            set { m_listXSec = value; }
        }

        ///<summary>断面計測座標(三角形法道路)格納リスト プロパティ</summary>
        public List<DbCoordinate> ListXSecRoad
        {
            get { return m_ListXSecRoad; }
            set { m_ListXSecRoad = value; }
        }

        ///<summary>任意点計測格納リスト プロパティ</summary>
        public List<DbCoordinate> ListSurface
        {
            get { return m_ListSurface; }
            set { m_ListSurface = value; }
        }

        ///<summary>既知点格納リスト プロパティ</summary>
        public List<DbControlPoint> ListCP
        {
            get { return m_listCP; }
            set { m_listCP = value; }
        }

        ///<summary>水準点格納リスト プロパティ</summary>
        public List<DbBenchMark> ListBM
        {
            get { return m_listBM; }
            set { m_listBM = value; }
        }

        ///<summary>中間点格納リスト プロパティ</summary>
        public List<DbIntermediatePnt> ListMid
        {
            get { return m_listMid; }
            set { m_listMid = value; }
        }

        ///<summary>平面線形要素点格納リスト プロパティ</summary>
        public List<DbElementPnt> ListEM
        {
            get { return m_listEM; }
            set { m_listEM = value; }
        }

        ///<summary>IP点格納リスト プロパティ</summary>
        public List<DbPI> ListIP
        {
            get { return m_listIP; }
            set { m_listIP = value; }
        }

        ///<summary>勾配変化点格納リスト プロパティ</summary>
        public List<DbGmElement> ListGM
        {
            get { return m_listGM; }
            set { m_listGM = value; }
        }

        ///<summary>設計値に対応するコントロール座標名取得リスト プロパティ</summary>
        public List<CoordSOInfo> ListCoordSO
        {
            get { return m_listCoordSO; }
            set { m_listCoordSO = value; }
        }
        ///<summary>要素点の始点からの距離予めをもっておくリスト プロパティ</summary>
        public List<ElementPnt> ListEMDist
        {
            get { return m_ListEMDist; }
            set { m_ListEMDist = value; }
        }

        public List<CadEntity> CadEntities
        {
            get { return m_CadEntities; }
            set { m_CadEntities = value; }
        }

        public CadControl CadControl
        {
            get { return m_CadControl; }
            set { m_CadControl = value; }
        }

        /// <summary>
        /// CADレイヤを作成するだけのイベント
        /// </summary>
        public EventHandler OnCreateCadLayer;

        /// <summary>
        /// CAD描画イベント
        /// </summary>
        public CadDrawEventHandler OnDrawCadControl;

        /// <summary>
        /// CAD削除イベント
        /// </summary>
        public CadDeleteEventHandler OnDeleteCoordinate;

        /// <summary>
        /// Returns the CAD entity created for the point, or null if nothing was drawn. The
        /// DrawCoordinate overloads keep only non-null results.
        /// </summary>
        public delegate CadEntity CadDrawEventHandler(object sender, CadDrawEventArgs e);
        public delegate void CadDeleteEventHandler(CadEntity entity);

        /// <summary>
        /// 描画対象Typeイベントの引数を保持
        /// </summary>
        public class CadDrawEventArgs : EventArgs
        {
            public CadDrawEventArgs() : base() { }

            /// <summary>
            /// Inside CoordinateControlList the name Type resolves to the nested enum, not
            /// System.Type, so this field holds one of the five enum values.
            /// </summary>
            private Type m_Type;

            public Type Type
            {
                get { return m_Type; }
                set { m_Type = value; }
            }

            /// <summary>
            /// Created eagerly and exposed without a setter, so a sender fills the member that
            /// matches Type directly on e.Data.
            /// </summary>
            private Data m_Data = new Data();
            public Data Data
            {
                get { return m_Data; }
            }
        }

        /// <summary>
        /// Typeを選択するenum
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Each value matches one DrawCoordinate overload and names the Data member that
            /// overload fills.
            /// </summary>
            DbCoordinate,
            DbControlPoint,
            DbBenchMark,
            DbIntermediatePnt,
            DbElementPnt,
        }
        /// <summary>
        /// A DrawCoordinate overload sets only the member matching CadDrawEventArgs.Type, so the
        /// other four members stay null.
        /// </summary>
        public class Data
        {
            private DbCoordinate m_DbCoordinate;
            private DbControlPoint m_DbControlPoint;
            private DbBenchMark m_DbBenchMark;
            private DbIntermediatePnt m_DbIntermediatePnt;
            private DbElementPnt m_DbElementPnt;

            /// <summary>
            /// Typeを選択する
            /// </summary>
            public DbCoordinate DbCoordinate
            {
                get { return m_DbCoordinate; }
                set { m_DbCoordinate = value; }
            }
            public DbControlPoint DbControlPoint
            {
                get { return m_DbControlPoint; }
                set { m_DbControlPoint = value; }
            }
            public DbBenchMark DbBenchMark
            {
                get { return m_DbBenchMark; }
                set { m_DbBenchMark = value; }
            }
            public DbIntermediatePnt DbIntermediatePnt
            {
                get { return m_DbIntermediatePnt; }
                set { m_DbIntermediatePnt = value; }
            }
            public DbElementPnt DbElementPnt
            {
                get { return m_DbElementPnt; }
                set { m_DbElementPnt = value; }
            }
        }

        /// <summary>
        /// coordを引数にとる
        /// </summary>
        /// <param name="coord"></param>
        internal void DrawCoordinate(DbCoordinate coord)
        {
            // With no handler attached, nothing is drawn and CadEntities stays unchanged.
            if (OnDrawCadControl != null)
            {
                CadDrawEventArgs e = new CadDrawEventArgs();
                e.Type = Type.DbCoordinate;
                e.Data.DbCoordinate = coord;

                // The point is passed both as sender and in e.Data, so a handler can read it from
                // either.
                var cadEntity = OnDrawCadControl(coord, e);
                if (cadEntity != null)
                {
                    this.CadEntities.Add(cadEntity);
                }
            }
        }

        /// <summary>
        /// coordを引数にとる
        /// </summary>
        /// <param name="coord"></param>
        internal void DrawCoordinate(DbControlPoint coord)
        {
            if (OnDrawCadControl != null)
            {
                CadDrawEventArgs e = new CadDrawEventArgs();
                e.Type = Type.DbControlPoint;
                e.Data.DbControlPoint = coord;

                // Same pattern as the DbCoordinate overload, tagged DbControlPoint. The overloads
                // below differ only in their tag and the Data member they fill.
                var cadEntity = OnDrawCadControl(coord, e);
                if (cadEntity != null)
                {
                    this.CadEntities.Add(cadEntity);
                }
            }
        }
        /// <summary>
        /// coordを引数にとる
        /// </summary>
        /// <param name="coord"></param>
        internal void DrawCoordinate(DbBenchMark coord)
        {
            if (OnDrawCadControl != null)
            {
                CadDrawEventArgs e = new CadDrawEventArgs();
                e.Type = Type.DbBenchMark;
                e.Data.DbBenchMark = coord;

                var cadEntity = OnDrawCadControl(coord, e);
                if (cadEntity != null)
                {
                    this.CadEntities.Add(cadEntity);
                }
            }
        }
        /// <summary>
        /// coordを引数にとる
        /// </summary>
        /// <param name="coord"></param>
        internal void DrawCoordinate(DbIntermediatePnt coord)
        {
            if (OnDrawCadControl != null)
            {
                CadDrawEventArgs e = new CadDrawEventArgs();
                e.Type = Type.DbIntermediatePnt;
                e.Data.DbIntermediatePnt = coord;

                var cadEntity = OnDrawCadControl(coord, e);
                if (cadEntity != null)
                {
                    this.CadEntities.Add(cadEntity);
                }
            }
        }
        /// <summary>
        /// coordを引数にとる
        /// </summary>
        /// <param name="coord"></param>
        internal void DrawCoordinate(DbElementPnt coord)
        {
            if (OnDrawCadControl != null)
            {
                CadDrawEventArgs e = new CadDrawEventArgs();
                e.Type = Type.DbElementPnt;
                e.Data.DbElementPnt = coord;

                var cadEntity = OnDrawCadControl(coord, e);
                if (cadEntity != null)
                {
                    this.CadEntities.Add(cadEntity);
                }
            }
        }

        /// <summary>
        /// エンティティの削除
        /// </summary>
        /// <param name="entity"></param>
        internal void DeleteCoordinate(CadEntity entity)
        {
            // Only forwards the entity to the handler. The entity stays in CadEntities.
            if (this.OnDeleteCoordinate != null)
            {
                this.OnDeleteCoordinate(entity);
            }
        }


        /// <summary>
        /// A pair of a name and a cumulative distance. A new instance starts with
        /// Distance.DataEmpty and an empty name.
        /// </summary>
        public class ElementPnt
        {
            private Distance m_CumulativDist = Distance.DataEmpty;
            private string m_Name = string.Empty;

            public Distance CumulativDist
            {
                get { return m_CumulativDist; }
                set { m_CumulativDist = value; }
            }
            public string Name
            {
                get { return m_Name; }
                set { m_Name = value; }
            }
        }

        /// <summary>
        /// 要素点すべてを破棄します。
        /// </summary>
        public void ClearAllCoordinateList()
        {
            // The null checks cover a caller having set a list to null through its setter.
            // ListUVSS, ListXSec, ListXSecRoad, ListSurface and CadEntities are not cleared here.
            if (this.ListBM != null)
            {
                this.ListBM.Clear();
            }

            if (this.ListCC != null)
            {
                this.ListCC.Clear();
            }

            if (this.ListCP != null)
            {
                this.ListCP.Clear();
            }

            if (this.ListEM != null)
            {
                this.ListEM.Clear();
            }

            if (ListEMDist != null)
            {
                this.ListEMDist.Clear();
            }

            if (this.ListGM != null)
            {
                this.ListGM.Clear();
            }

            if (this.ListMid != null)
            {
                this.ListMid.Clear();
            }

            if (this.ListIP != null)
            {
                this.ListIP.Clear();
            }

            if (this.ListSS != null)
            {
                this.ListSS.Clear();
            }

            if (this.ListUDF != null)
            {
                this.ListUDF.Clear();
            }

            if (this.ListCoordSO != null)
            {
                this.ListCoordSO.Clear();
            }
            // Raised after the lists are emptied, with this instance as sender, so a listener that
            // rebuilds the CAD layer finds no points.
            if (this.OnCreateCadLayer != null)
            {
                this.OnCreateCadLayer(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 各テーブルの要素点を初期化する。
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="horizontal"></param>
        /// <param name="mode"></param>
        public void InitialCoordinate(DBConnection dbConnection, DbHorizontal horizontal, bool mode)
        {
            //制御点を取得
            GetListCCFromDB(dbConnection);
            // Each table loader touches only its own lists, so their order among themselves does
            // not change the result.
            GetListSSFromDB(dbConnection);
            // ListSS and ListUVSS run the same type-96 query. ListSS keeps records without bit 128
            // and without bits 1 and 2, while ListUVSS keeps only records with bit 128.
            GetListUVSSFromDB(dbConnection);
            GetListXSecFromDB(dbConnection);
            GetListUDFFromDB(dbConnection);
            GetListCPFromDB(dbConnection);
            GetListBMFromDB(dbConnection);
            GetListCoordSOFromDB(dbConnection);
            //道路線形
            InitialRoadCoordinate(dbConnection, horizontal);
            // The event fires only when a handler exists and mode is true. The boxed mode value is
            // passed as sender, whereas ClearAllCoordinateList passes this.
            if (this.OnCreateCadLayer != null & mode)
            {
                this.OnCreateCadLayer(mode, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 各テーブルの要素点を初期化する。
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="horizontal"></param>
        public void InitialRoadCoordinate(DBConnection dbConnection, DbHorizontal horizontal)
        {
            // With a null horizontal or a HorizontalID of 0, each of these loaders leaves its list
            // empty instead of querying.
            GetListMidFromDB(dbConnection, horizontal);
            // Besides loading, this call computes a cumulative distance for each point and sorts
            // ListEM by it.
            GetListEMFromDB(dbConnection, horizontal);
            GetListIPFromDB(dbConnection, horizontal);
            GetListGMFromDB(dbConnection, horizontal);
        }

        /// <summary>
        /// 制御点をDBから取得する。
        /// </summary>
        /// <param name="dbConnection">DBへの接続</param>
        private void GetListCCFromDB(DBConnection dbConnection)
        {
            // The existing list is cleared before it is replaced, so any other holder of the old
            // list object also sees it emptied. The other loaders follow the same pattern.
            if (this.ListCC == null)
            {
                this.ListCC = new List<DbCoordinate>();
            }
            this.ListCC.Clear();

            //制御点取得
            this.ListCC = DbCoordinate.SearchDbByType(dbConnection, 256);
            // A null query result becomes an empty list, so the filters and later Count calls
            // never meet null.
            if (this.ListCC == null)
            {
                this.ListCC = new List<DbCoordinate>();
            }

            //毎回取得したCCから表示専用と既知点・選点を除く
            RemoveInvisibleDataFromGlobalList(ListCC);
            // A record survives only if bit 128 and both low bits of PointType are clear. For
            // example, 129 fails the first filter, 2 fails the second, and 64 survives both.
            RemoveControlDataFromGlobalList(ListCC);
        }

        /// <summary>
        /// 表示専用を除いたデータ
        /// </summary>
        /// <param name="list"></param>
        private void RemoveInvisibleDataFromGlobalList(List<DbCoordinate> list)
        {
            // Walks backwards so that RemoveAt does not shift indices still to be visited. A
            // forward loop would skip the item that follows each removal.
            for (int i = list.Count - 1; 0 <= i; i--)
            {
                if ((list[i].PointType & 128) > 0)
                {
                    list.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 選点、既知点を除いた座標
        /// </summary>
        /// <param name="list"></param>
        private void RemoveControlDataFromGlobalList(List<DbCoordinate> list)
        {
            //選定時に使用する
            //ロードされたデータから、既知点と選点を消し込む
            for (int i = list.Count - 1; 0 <= i; i--)
            {
                // Removes an entry when either of the two lowest bits is set: 1, 2 and 3 match, 4
                // does not.
                if ((list[i].PointType & 3) > 0)
                {
                    list.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 設計値をDBから取得する。
        /// </summary>
        /// <param name="dbConnection">DBへの接続</param>
        private void GetListSSFromDB(DBConnection dbConnection)
        {
            if (this.ListSS == null)
            {
                this.ListSS = new List<DbCoordinate>();
            }
            this.ListSS.Clear();

            this.ListSS = DbCoordinate.SearchDbByType(dbConnection, 96);
            if (this.ListSS == null)
            {
                this.ListSS = new List<DbCoordinate>();
            }

            //表示専用を除いたデータ
            RemoveInvisibleDataFromGlobalList(ListSS);

            //既知点と選点を除いたデータ
            RemoveControlDataFromGlobalList(ListSS);
        }

        /// <summary>
        /// 表示専用座標値をDBから取得する。
        /// </summary>
        /// <param name="dbConnection"></param>
        private void GetListUVSSFromDB(DBConnection dbConnection)
        {
            if (this.ListUVSS == null)
            {
                this.ListUVSS = new List<DbCoordinate>();
            }
            this.ListUVSS.Clear();

            this.ListUVSS = DbCoordinate.SearchDbByType(dbConnection, 96);
            if (this.ListUVSS == null)
            {
                this.ListUVSS = new List<DbCoordinate>();
            }

            // After this call every entry has bit 128 set, so no entry of the type-96 result lands
            // in both ListSS and ListUVSS.
            RemoveVisibleDataFromGlobalList(ListUVSS);
        }

        /// <summary>
        /// 表示専用であるデータのみにする
        /// </summary>
        /// <param name="list"></param>
        private void RemoveVisibleDataFromGlobalList(List<DbCoordinate> list)
        {
            for (int i = list.Count - 1; 0 <= i; i--)
            {
                // Keeps an entry only when bit 128 is set. For example, 160 stays and 32 is
                // removed.
                if ((list[i].PointType & 128) == 0)
                {
                    list.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 断面計測値をDBから取得する。
        /// </summary>
        /// <param name="dbConnection">DBへの接続</param>
        private void GetListXSecFromDB(DBConnection dbConnection)
        {
            // 断面
            if (this.ListXSec == null)
            {
                this.ListXSec = new List<DbCoordinate>();
            }

            this.ListXSec.Clear();
            // No PointType filtering is applied to either cross-section list, so entries with bit
            // 128 set remain.
            this.ListXSec = DbCoordinate.SearchDbByRecordedFunction(dbConnection, RecordedFunction.XSecCoordMeasure);
            if (this.ListXSec == null)
            {
                this.ListXSec = new List<DbCoordinate>();
            }

            // 道路線形の断面に使用する計測点
            if (this.ListXSecRoad == null)
            {
                this.ListXSecRoad = new List<DbCoordinate>();
            }

            this.ListXSecRoad.Clear();
            this.ListXSecRoad = DbCoordinate.SearchDbByRecordedFunction(dbConnection, RecordedFunction.XRadialMeasure);
            if (this.ListXSecRoad == null)
            {
                this.ListXSecRoad = new List<DbCoordinate>();
            }
        }

        /// <summary>
        /// 任意点計測をDBから取得する。
        /// </summary>
        /// <param name="dbConnection">DBへの接続</param>
        public void GetListSurfaceFromDB(DBConnection dbConnection, int surfaceId)
        {
            // ListSurface is replaced only when this query returns a list. A null result leaves
            // the previously loaded points in place.
            var ret = SurfaceMeasurePntControl.GetDB_SurfaceMeasurePnt(dbConnection, surfaceId);
            if (ret != null)
            {
                // Makes one SearchDB call per measured point, keeping the order in which the query
                // returned the points.
                this.ListSurface = (ret.Select(pnt => DbCoordinate.SearchDB(dbConnection, pnt.CoordID))).ToList();
            }
        }

        /// <summary>
        /// 未定義計測点をDBから取得する。
        /// </summary>
        /// <param name="dbConnection">DBへの接続</param>
        private void GetListUDFFromDB(DBConnection dbConnection)
        {
            if (this.ListUDF == null)
            {
                this.ListUDF = new List<DbCoordinate>();
            }

            this.ListUDF.Clear();
            // Only bit 128 is filtered here, so unlike ListCC and ListSS, entries with the low
            // bits set are kept.
            this.ListUDF = DbCoordinate.SearchDbByType(dbConnection, 0);
            if (this.ListUDF == null)
            {
                this.ListUDF = new List<DbCoordinate>();
            }

            //表示専用を除いたデータ
            RemoveInvisibleDataFromGlobalList(ListUDF);
        }

        /// <summary>
        /// 既知点をDBから取得する。
        /// </summary>
        /// <param name="dbConnection">DBへの接続</param>
        private void GetListCPFromDB(DBConnection dbConnection)
        {
            if (this.ListCP == null)
            {
                this.ListCP = new List<DbControlPoint>();
            }
            this.ListCP.Clear();

            this.ListCP = DbControlPoint.GetControlPointListFromDB(dbConnection);
            if (this.ListCP == null)
            {
                this.ListCP = new List<DbControlPoint>();
            }

            // Drops control points whose PointType has bit 128 set.
            for (int i = this.ListCP.Count - 1; 0 <= i; i--)
            {
                //表示専用以外
                if ((this.ListCP[i].PointType & 128) > 0)
                {
                    this.ListCP.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 水準点をDBから取得する。
        /// </summary>
        /// <param name="dbConnection">DBへの接続</param>
        private void GetListBMFromDB(DBConnection dbConnection)
        {
            if (this.ListBM == null)
            {
                this.ListBM = new List<DbBenchMark>();
            }
            this.ListBM.Clear();

            this.ListBM = DbBenchMark.GetBenchMarkListFromDB(dbConnection);
            if (this.ListBM == null)
            {
                this.ListBM = new List<DbBenchMark>();
            }

            // Same bit-128 filter as for control points.
            for (int i = this.ListBM.Count - 1; 0 <= i; i--)
            {
                // 表示専用以外
                if ((this.ListBM[i].PointType & 128) > 0)
                {
                    this.ListBM.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 設計値に対応するコントロール座標名をDBから取得します。
        /// </summary>
        /// <param name="dbConnection">DBへの接続</param>
        public void GetListCoordSOFromDB(DBConnection dbConnection)
        {
            if (this.ListCoordSO == null)
            {
                this.ListCoordSO = new List<CoordSOInfo>();
            }
            this.ListCoordSO.Clear();

            // If GetCoordSOInfoList returns null, ListCoordSO is null afterwards.
            // ClearAllCoordinateList and the next call of this method both check for that.
            this.ListCoordSO = CoordinateControl.GetCoordSOInfoList(dbConnection);
        }

        /// <summary>
        /// 中間点をDBから取得する。
        /// </summary>
        /// <param name="dbConnection">DBへの接続</param>
        /// <param name="horizontal">道路線形情報（平面）</param>
        public void GetListMidFromDB(DBConnection dbConnection, DbHorizontal horizontal)
        {
            if (this.ListMid == null)
            {
                this.ListMid = new List<DbIntermediatePnt>();
            }
            this.ListMid.Clear();

            // Without a usable alignment the list stays empty after the Clear above.
            if (horizontal != null && horizontal.HorizontalID != 0)
            {
                this.ListMid = DbIntermediatePnt.GetIntermediatePntListFromDB(dbConnection, horizontal.HorizontalID);
                if (this.ListMid == null)
                {
                    this.ListMid = new List<DbIntermediatePnt>();
                }

                for (int i = this.ListMid.Count - 1; 0 <= i; i--)
                {
                    //表示専用点以外
                    if ((this.ListMid[i].PointType & 128) > 0)
                    {
                        this.ListMid.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// 要素点をDBから取得する。
        /// </summary>
        /// <param name="dbConnection">DBへの接続</param>
        /// <param name="horizontal">道路線形情報（平面）</param>
        public void GetListEMFromDB(DBConnection dbConnection, DbHorizontal horizontal)
        {
            if (this.ListEM == null)
            {
                this.ListEM = new List<DbElementPnt>();
            }
            this.ListEM.Clear();

            if (horizontal != null && horizontal.HorizontalID != 0)
            {
                this.ListEM = DbElementPnt.GetElementPntListFromDB(dbConnection, horizontal.HorizontalID);
                if (this.ListEM == null)
                {
                    this.ListEM = new List<DbElementPnt>();
                }

                // Filtering happens before the distance calculation, so only the remaining points
                // get distances and take part in the sort.
                for (int i = this.ListEM.Count - 1; 0 <= i; i--)
                {
                    //表示専用点以外
                    if ((this.ListEM[i].PointType & 128) > 0)
                    {
                        this.ListEM.RemoveAt(i);
                    }
                }

                // 点、中心線ともに始点からの距離を一度リストに格納する
                //中心点、平面線形点から始点からの距離リストを取得
                CalcListEM_CumulativeDist(dbConnection, horizontal);
            }

        }

        /// <summary>
        /// 平面要素点の累積距離リストを初期化する。
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="horizontal"></param>
        private void CalcListEM_CumulativeDist(DBConnection dbConnection, DbHorizontal horizontal)
        {
            // With a null connection or alignment nothing is computed and ListEM keeps its order.
            // The search range runs from the alignment's start distance to 0.01 past its end; for
            // example, start 100 and length 250 give 100 to 350.01.
            if (dbConnection != null && horizontal != null)
            {
                // 道路線形要素点情報リスト
                List<DbElementPnt> listElementPnt = DbElementPnt.GetElementPntListFromDB(dbConnection, horizontal.HorizontalID);
                // 道路縦断線形情報リスト
                List<DbGmElement> listGMElement = DbGmElement.GetGmElementListFromDB(dbConnection, horizontal.HorizontalID);
                //始点
                Distance begin = horizontal.CumulativeDist;
                //終点+0.01
                Distance end = begin + horizontal.Length + (Distance)0.01;

                // For each point in ListEM, RoadCalculator.SearchPoint finds the nearest position
                // on the alignment, using a fresh read of the element points and vertical
                // elements. Because that read is unfiltered, points removed from ListEM still
                // shape the alignment. Afterwards ListEM is sorted ascending by cumulative
                // distance, even if no distance changed.
                if (ListEM != null)
                {
                    for (int i = 0; i < ListEM.Count; i++)
                    {
                        Coordinate coord = ListEM[i].CoordValue;
                        // When either reference list is null, or SearchPoint finds no position,
                        // the point keeps its earlier _CumulativeDist and is sorted by that value.
                        if (listElementPnt != null && listGMElement != null)
                        {
                            // 要素点の座標から、最寄点を探す
                            RoadPositionInfo pos = RoadCalculator.SearchPoint(coord, begin, end, listElementPnt, listGMElement,
                                                                              true);
                            if (pos != null)
                            {
                                //累積距離を求める
                                ListEM[i]._CumulativeDist = pos.CumulativeDist;
                            }
                        }
                    }

                    //算出した累積距離で昇順になるように並べ替える
                    ListEM.Sort(DbElementPnt.CompareByCumulativeDist);
                }
            }
        }

        /// <summary>
        /// IP点をDBから取得する。
        /// </summary>
        /// <param name="dbConnection">DBへの接続</param>
        /// <param name="horizontal">道路線形情報（平面）</param>
        public void GetListIPFromDB(DBConnection dbConnection, DbHorizontal horizontal)
        {
            if (this.ListIP == null)
            {
                this.ListIP = new List<DbPI>();
            }
            this.ListIP.Clear();

            if (horizontal != null && horizontal.HorizontalID != 0)
            {
                this.ListIP = DbPI.GetPIListFromDB(dbConnection, horizontal.HorizontalID);
                if (this.ListIP == null)
                {
                    this.ListIP = new List<DbPI>();
                }

                // 表示専用点以外
                for (int i = this.ListIP.Count - 1; 0 <= i; i--)
                {
                    // Same bit-128 filter as for the other alignment points.
                    if ((this.ListIP[i].PointType & 128) > 0)
                    {
                        this.ListIP.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// 勾配変化点をDBから取得する。
        /// </summary>
        /// <param name="dbConnection">DBへの接続</param>
        /// <param name="horizontal">道路線形情報（平面）</param>
        public void GetListGMFromDB(DBConnection dbConnection, DbHorizontal horizontal)
        {
            if (this.ListGM == null)
            {
                this.ListGM = new List<DbGmElement>();
            }
            this.ListGM.Clear();

            if (horizontal != null && horizontal.HorizontalID != 0)
            {
                // Vertical grade elements get no PointType filtering, unlike the other road lists.
                this.ListGM = DbGmElement.GetGmElementListFromDB(dbConnection, horizontal.HorizontalID);
                if (this.ListGM == null)
                {
                    this.ListGM = new List<DbGmElement>();
                }
            }
        }

        /// <summary>
        /// 全要素点の合計数を取得する
        /// </summary>
        /// <returns>全要素点の合計数</returns>
        public int GetTotalCount()
        {
            // Sums only BM, CC, CP, EM, Mid, SS and UDF, counting a null list as zero. IP, GM,
            // UVSS, the cross-section lists, ListSurface and ListCoordSO are not included.
            int recordCount = 0;

            // 水準点
            if (this.ListBM != null)
            {
                recordCount += this.ListBM.Count;
            }

            // 制御点
            if (this.ListCC != null)
            {
                recordCount += this.ListCC.Count;
            }

            // 既知点
            if (this.ListCP != null)
            {
                recordCount += this.ListCP.Count;
            }

            // 要素点
            if (this.ListEM != null)
            {
                recordCount += this.ListEM.Count;
            }

            // 中間点
            if (this.ListMid != null)
            {
                recordCount += this.ListMid.Count;
            }

            // 設計値
            if (this.ListSS != null)
            {
                recordCount += this.ListSS.Count;
            }

            // 未定義点
            if (this.ListUDF != null)
            {
                recordCount += this.ListUDF.Count;
            }

            return recordCount;
        }
    }
}
