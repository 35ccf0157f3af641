/*
 * Wraps rows of the BGI entity tables in typed objects and moves them to and from the database
 * through a DBConnection. DbBgiEntity holds the generic row that carries the type code, BgiID,
 * layer, ColorCode, EOrder, LineStyle and SourceType. DbBgiEntityPoint, DbBgiEntityPolyline and
 * DbBgiEntityText each hold the row of one shape table and are matched to a generic entity by
 * EntityID. The lookups that take a DbBgiEntity first find the typed row and then pass the generic
 * entity to SetBase; a polyline also takes its vertices from a vertex list filtered by the same
 * EntityID. Static batch methods copy selected fields into fresh table rows and insert them in one
 * call, while the instance methods act on the single row the wrapper holds.
 */
using System;
using System.Collections.Generic;

using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;

using TBL = ObveDex.Mobile.DBManager.Tables;

namespace ObveDex.Mobile.BgiManager
{
    /// <summary>
    // Bgi 도면 정보(DbBgiEntity)
    // Polyline : DbBgiEntityPolyline (DB BgiEntityPOLYLINE, BgiPolylineVertex)
    // Text : DbBgiEntityText (DB BgiEntityTEXT)
    // Point : DbBgiEntityPoint (DB BgiEntityPOINT)
    // Line : DB BgiEntityLINE (미구현)
    // Circle : DB BgiEntityCIRCLE (미구현)
    // Image : DB BgiEntityIMAGE (미구현)
    /// </summary>
    public class DbBgiEntity : DbBgiEntityBase
    {
        public DbBgiEntity() : base() { }

        // 내부 생성 전용
        internal DbBgiEntity(TBL.TblBgiEntity rhs) : base()
        {
            // Keeps the row returned by the table layer as this wrapper's backing row. EntityID
            // and Type read through it, and the EntityID setter writes into it.
            _TblBgiEntity = rhs;
        }
        /// <summary>
        /// Lets the base part copy from rhs, then takes rhs's backing row as its own backing row.
        /// </summary>
        internal DbBgiEntity(DbBgiEntity rhs) : base(rhs)
        {
            _TblBgiEntity = rhs._TblBgiEntity;
        }

        #region PROPERTY

        /// <summary>
        /// The setter is internal, so code outside this assembly can only read the ID held by the
        /// row.
        /// </summary>
        public Int32 EntityID
        {
            get { return _TblBgiEntity.EntityID; }
            internal set { _TblBgiEntity.EntityID = value; }
        }

        /// <summary>
        /// Casts the type code stored in the row to CadEntity.EntityType, so the result is whatever
        /// was saved. The typed subclasses return fixed values instead. A code with no matching
        /// enum member still casts, giving an unnamed enum value rather than an exception.
        /// </summary>
        public override CadEntity.EntityType Type
        {
            get { return (CadEntity.EntityType)(_TblBgiEntity.EntityType); }
        }

        #endregion

        #region Add/Delete/Get

        /// <summary>
        /// Builds one new row per item from BgiID, the layer's LayerID, the stored type code,
        /// ColorCode, EOrder, LineStyle and SourceType, then inserts the whole batch in one table
        /// call. EntityID is not copied. Every item needs a non-null Layer, and an empty list
        /// yields an empty batch.
        /// </summary>
        public static void AddToDB(DBConnection dbConnection, List<DbBgiEntity> list)
        {
            List<TBL.TblBgiEntity> tblList = new List<TBL.TblBgiEntity>(list.Count);
            foreach (var item in list)
            {
                TBL.TblBgiEntity addData = new TBL.TblBgiEntity();
                addData.BgiID = item.BgiID;
                addData.LayerID = item.Layer.LayerID;
                addData.EntityType = item._TblBgiEntity.EntityType;
                addData.ColorCode = item.ColorCode;
                addData.EOrder = item.EOrder;
                addData.LineStyle = item.LineStyle;
                addData.SourceType = item.SourceType;
                tblList.Add(addData);
            }

            // 테이블 추가
            TBL.TblBgiEntity.AddToDB(dbConnection, tblList);
        }

        /// <summary>
        /// Returns a new wrapper around the row with this ID, or null when the table layer finds no
        /// row.
        /// </summary>
        public static DbBgiEntity SearchDB(DBConnection dbConnection, Int32 id)
        {
            DbBgiEntity item = null;
            TBL.TblBgiEntity tbl = TBL.TblBgiEntity.ReadFromDB(dbConnection, id);
            if (null != tbl)
                item = new DbBgiEntity(tbl);

            return item;
        }

        /// <summary>
        /// Hands the condition string unchanged to the table search and wraps each returned row in
        /// order. The result is null, not an empty list, when the table layer returns null, so
        /// callers must handle both.
        /// </summary>
        internal static List<DbBgiEntity> SearchDB(DBConnection dbConnection, String searchCondition)
        {
            List<DbBgiEntity> list = null;

            List<TBL.TblBgiEntity> tblList = TBL.TblBgiEntity.SearchDB(dbConnection, searchCondition, null);
            if (tblList != null)
            {
                list = new List<DbBgiEntity>(tblList.Count);
                foreach (TBL.TblBgiEntity tbl in tblList)
                {
                    list.Add(new DbBgiEntity(tbl));
                }
            }
            return list;
        }

        /// <summary>
        /// Narrows the search to one BGI by building a BgiID condition with SqlHelper.MakeID. For
        /// example, bgiID 5 returns the generic rows whose BgiID is 5, or null as described for the
        /// condition search.
        /// </summary>
        public static List<DbBgiEntity> GetBgiEntityListFromDB(DBConnection dbConnection, Int32 bgiID)
        {
            return DbBgiEntity.SearchDB(dbConnection, SqlHelper.MakeID("BgiID", bgiID));
        }

        /// <summary>
        /// Deletes by ID through the table layer without reading the row first.
        /// </summary>
        public static void DeleteFromDB(DBConnection dbConnection, Int32 id)
        {
            TBL.TblBgiEntity.DeleteFromDB(dbConnection, id);
        }

        #endregion

        #region UIL

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public bool ReadFromDB(DBConnection dbConnection, Int32 id)
        {
            // The backing row is replaced only when the read finds a row. On false the wrapper
            // keeps its previous row and values.
            TBL.TblBgiEntity item = TBL.TblBgiEntity.ReadFromDB(dbConnection, id);
            if (item != null)
            {
                _TblBgiEntity = item;
                return true;
            }
            return false;
        }

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public void AddToDB(DBConnection dbConnection)
        {
            // Inserts the held row with whatever fields are set on it, whereas the static batch
            // AddToDB builds fresh rows from chosen properties.
            _TblBgiEntity.AddToDB(dbConnection);
        }

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public void DeleteFromDB(DBConnection dbConnection)
        {
            // Deletes through the held row, so it acts on whatever EntityID that row carries.
            _TblBgiEntity.DeleteFromDB(dbConnection);
        }

        #endregion

    }

    /// <summary>
    // Bgi Entity POINT (포인트)
    /// </summary>
    public class DbBgiEntityPoint : DbBgiEntityBase
    {
        /// <summary>
        /// Backing row of the point table. The public constructor creates an empty one, and the
        /// internal constructors reuse a supplied row.
        /// </summary>
        TBL.TblBgiEntityPoint _TblBgiEntityPoint;

        public DbBgiEntityPoint() : base()
        {   
            _TblBgiEntityPoint = new TBL.TblBgiEntityPoint(); 
        }

        internal DbBgiEntityPoint(TBL.TblBgiEntityPoint rhs) : base()
        {
            _TblBgiEntityPoint = rhs;
        }

        /// <summary>
        /// Lets the base part copy from rhs, then reuses rhs's backing row.
        /// </summary>
        internal DbBgiEntityPoint(DbBgiEntityPoint rhs) : base(rhs)
        {
            _TblBgiEntityPoint = rhs._TblBgiEntityPoint;
        }

        #region PROPERTY

        public Int32 EntityID
        {
            get { return _TblBgiEntityPoint.EntityID; }
            internal set { _TblBgiEntityPoint.EntityID = value; }
        }

        /// <summary>
        /// Point position, read and written directly through the backing row. Only code in this
        /// assembly can set it.
        /// </summary>
        public Coordinate P
        {
            get { return _TblBgiEntityPoint.P; }
            internal set { _TblBgiEntityPoint.P = value; }
        }

        public override CadEntity.EntityType Type
        {
            // Always Point, whatever the row holds, unlike DbBgiEntity.Type, which reads the
            // stored code.
            get { return CadEntity.EntityType.Point; }
        }

        #endregion

        #region Add/Delete/Get

        /// <summary>
        /// Copies only P into each new row before the bulk insert. EntityID and the items' base
        /// fields are not carried into the rows.
        /// </summary>
        public static void AddToDB(DBConnection dbConnection, List<DbBgiEntityPoint> list)
        {
            List<TBL.TblBgiEntityPoint> tblList = new List<TBL.TblBgiEntityPoint>(list.Count);
            foreach (var item in list)
            {
                TBL.TblBgiEntityPoint addData = new TBL.TblBgiEntityPoint();
                addData.P = item.P;
                tblList.Add(addData);
            }

            TBL.TblBgiEntityPoint.AddToDB(dbConnection, tblList);
        }

        /// <summary>
        /// Passes a null condition and a null third argument to the table search. The list is null
        /// when the table layer returns null.
        /// </summary>
        public static List<DbBgiEntityPoint> SearchDB(DBConnection dbConnection)
        {
            List<DbBgiEntityPoint> list = null;

            List<TBL.TblBgiEntityPoint> tblList = TBL.TblBgiEntityPoint.SearchDB(dbConnection, null, null);
            if (tblList != null)
            {
                list = new List<DbBgiEntityPoint>();
                foreach (TBL.TblBgiEntityPoint tbl in tblList)
                {
                    list.Add(new DbBgiEntityPoint(tbl));
                }
            }

            return list;
        }

        /// <summary>
        /// Returns null when no point row has this ID.
        /// </summary>
        public static DbBgiEntityPoint SearchDB(DBConnection dbConnection, Int32 id)
        {
            DbBgiEntityPoint item = null;

            TBL.TblBgiEntityPoint tbl = TBL.TblBgiEntityPoint.ReadFromDB(dbConnection, id);
            if (null != tbl)
                item = new DbBgiEntityPoint(tbl);

            return item;
        }

        /// <summary>
        /// Looks up the point row by the generic entity's EntityID. Only when it is found is the
        /// generic entity passed to SetBase; on a miss the result is null and SetBase is not
        /// called. item must not be null, because its EntityID is read first.
        /// </summary>
        public static DbBgiEntityPoint SearchDB(DBConnection dbConnection, DbBgiEntity item)
        {
            DbBgiEntityPoint entity = SearchDB(dbConnection, item.EntityID);

            if (entity != null)
                entity.SetBase(item);

            return entity;
        }

        /// <summary>
        /// Same wrapping as the other condition searches: null from the table layer gives null,
        /// otherwise one wrapper per row in the same order.
        /// </summary>
        internal static List<DbBgiEntityPoint> SearchDB(DBConnection dbConnection, String searchCondition)
        {
            List<DbBgiEntityPoint> list = null;

            List<TBL.TblBgiEntityPoint> tblList = TBL.TblBgiEntityPoint.SearchDB(dbConnection, searchCondition, null);
            if (tblList != null)
            {
                list = new List<DbBgiEntityPoint>(tblList.Count);
                foreach (TBL.TblBgiEntityPoint tbl in tblList)
                {
                    list.Add(new DbBgiEntityPoint(tbl));
                }
            }
            return list;
        }

        public static void DeleteFromDB(DBConnection dbConnection, Int32 id)
        {
            TBL.TblBgiEntityPoint.DeleteFromDB(dbConnection, id);
        }

        /// <summary>
        /// In-memory counterpart of the lookup above. List.Find returns the first point whose
        /// EntityID equals item's, so with duplicate IDs the first one wins. When nothing matches
        /// it returns null and SetBase is skipped.
        /// </summary>
        public static DbBgiEntityPoint GetEntityItem(List<DbBgiEntityPoint> list, DbBgiEntity item)
        {
            DbBgiEntityPoint entity = list.Find(delegate (DbBgiEntityPoint input) { return input.EntityID == item.EntityID; });

            if (entity != null)
                entity.SetBase(item);

            return entity;
        }

        #endregion

        #region UIL

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public bool ReadFromDB(DBConnection dbConnection, Int32 id)
        {
            // Follows the same rule as DbBgiEntity.ReadFromDB: the held row is replaced only on
            // success.
            TBL.TblBgiEntityPoint item = TBL.TblBgiEntityPoint.ReadFromDB(dbConnection, id);
            if (item != null)
            {
                _TblBgiEntityPoint = item;
                return true;
            }
            return false;
        }

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public void AddToDB(DBConnection dbConnection)
        {
            // Inserts the held point row as it stands.
            _TblBgiEntityPoint.AddToDB(dbConnection);
        }

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public void DeleteFromDB(DBConnection dbConnection)
        {
            // Deletes by the held row's own key.
            _TblBgiEntityPoint.DeleteFromDB(dbConnection);
        }

        #endregion
    }


    /// <summary>
    // Bgi Entity POLYLINE (Polyline)
    /// </summary>
    public class DbBgiEntityPolyline : DbBgiEntityBase
    {
        /// <summary>
        /// Backing row of the polyline table. It stores Closed, but the vertices are kept
        /// separately in Vertices.
        /// </summary>
        private TBL.TblBgiEntityPolyline _TblBgiEntityPolyline;

        public DbBgiEntityPolyline() : base() 
        { 
            // Creates an empty row but leaves Vertices null. Only the copy constructor and the
            // vertex-aware lookups assign Vertices.
            _TblBgiEntityPolyline = new TBL.TblBgiEntityPolyline(); 
        }

        internal DbBgiEntityPolyline(TBL.TblBgiEntityPolyline rhs) : base()
        {
            // Vertices stays null here, because the row carries no vertex data.
            _TblBgiEntityPolyline = rhs;
        }

        // 임시 엔티티와 DB엔티티 서로의 Entity를 변환시 Base 정보를 전달한다
        internal DbBgiEntityPolyline(DbBgiEntityPolyline rhs) : base(rhs)
        {
            _TblBgiEntityPolyline = rhs._TblBgiEntityPolyline;
            // Makes a new list of the same vertex objects: adding or removing vertices does not
            // affect rhs, but editing a vertex does. A null rhs.Vertices stays null.
            Vertices = (rhs.Vertices == null) ? null : new List<DbBgiPolylineVertex>(rhs.Vertices);
        }

        #region PROPERTY

        public Int32 EntityID
        {
            get { return _TblBgiEntityPolyline.EntityID; }
            internal set { _TblBgiEntityPolyline.EntityID = value; }
        }

        /// <summary>
        /// Stored in the backing row, unlike Vertices, and settable from any caller.
        /// </summary>
        public Boolean Closed
        {
            get { return _TblBgiEntityPolyline.Closed; }
            set { _TblBgiEntityPolyline.Closed = value; }
        }

        public override CadEntity.EntityType Type
        {
            get { return CadEntity.EntityType.Polyline; }
        }

        /// <summary>
        /// Not backed by the row. It stays null unless set directly, copied from another polyline,
        /// or filled by a lookup that finds at least two matching vertices.
        /// </summary>
        public List<DbBgiPolylineVertex> Vertices { get; set; }

        #endregion

        #region Add/Delete/Get

        /// <summary>
        /// Writes only Closed for each polyline into a new row. Vertices and EntityID are not
        /// written by this method.
        /// </summary>
        public static void AddToDB(DBConnection dbConnection, List<DbBgiEntityPolyline> list)
        {
            List<TBL.TblBgiEntityPolyline> tblList = new List<TBL.TblBgiEntityPolyline>(list.Count);
            foreach (var item in list)
            {
                TBL.TblBgiEntityPolyline addData = new TBL.TblBgiEntityPolyline();
                addData.Closed = item.Closed;
                tblList.Add(addData);
            }

            // 테이블 추가
            TBL.TblBgiEntityPolyline.AddToDB(dbConnection, tblList);
        }

        /// <summary>
        /// Same null-condition search as the point class. Vertices of the returned polylines are
        /// all null.
        /// </summary>
        public static List<DbBgiEntityPolyline> SearchDB(DBConnection dbConnection)
        {
            List<DbBgiEntityPolyline> list = null;

            List<TBL.TblBgiEntityPolyline> tblList = TBL.TblBgiEntityPolyline.SearchDB(dbConnection, null, null);
            if (tblList != null)
            {
                list = new List<DbBgiEntityPolyline>();
                foreach (TBL.TblBgiEntityPolyline tbl in tblList)
                {
                    list.Add(new DbBgiEntityPolyline(tbl));
                }
            }

            return list;
        }

        /// <summary>
        /// Returns null when no polyline row has this ID; otherwise Vertices is still null.
        /// </summary>
        public static DbBgiEntityPolyline SearchDB(DBConnection dbConnection, Int32 id)
        {
            DbBgiEntityPolyline item = null;

            TBL.TblBgiEntityPolyline tbl = TBL.TblBgiEntityPolyline.ReadFromDB(dbConnection, id);
            if (null != tbl)
                item = new DbBgiEntityPolyline(tbl);

            return item;
        }

        /// <summary>
        /// Loads the polyline row by item's EntityID and passes item to SetBase when found. It then
        /// filters vertexList for entries with the same EntityID. vertexList must not be null, and
        /// the filter runs even when no polyline row exists.
        /// </summary>
        public static DbBgiEntityPolyline SearchDB(DBConnection dbConnection, DbBgiEntity item, List<DbBgiPolylineVertex> vertexList)
        {
            DbBgiEntityPolyline polyline = SearchDB(dbConnection, item.EntityID);
            if(polyline!= null)
                polyline.SetBase(item);

            List<DbBgiPolylineVertex> pVertexList
                = vertexList.FindAll(delegate (DbBgiPolylineVertex input) { return input.EntityID == item.EntityID; });

            // Vertices are attached only for a found polyline with at least two matches. For
            // example, 3 vertices with EntityID 7 give a new 3-element list; 0 or 1 match leaves
            // Vertices as it was, which is null for a freshly read row.
            if (polyline != null && pVertexList != null && pVertexList.Count >= 2)
            {
                // The new list holds the same vertex objects that vertexList holds.
                polyline.Vertices = new List<DbBgiPolylineVertex>(pVertexList);
            }

            return polyline;
        }

        /// <summary>
        /// Wraps each row found by the condition; the wrappers have no vertices yet.
        /// </summary>
        internal static List<DbBgiEntityPolyline> SearchDB(DBConnection dbConnection, String searchCondition)
        {
            List<DbBgiEntityPolyline> list = null;

            List<TBL.TblBgiEntityPolyline> tblList = TBL.TblBgiEntityPolyline.SearchDB(dbConnection, searchCondition, null);
            if (tblList != null)
            {
                list = new List<DbBgiEntityPolyline>(tblList.Count);
                foreach (TBL.TblBgiEntityPolyline tbl in tblList)
                {
                    list.Add(new DbBgiEntityPolyline(tbl));
                }
            }
            return list;
        }

        public static void DeleteFromDB(DBConnection dbConnection, Int32 id)
        {
            TBL.TblBgiEntityPolyline.DeleteFromDB(dbConnection, id);
        }

        /// <summary>
        /// Same matching as the vertex-aware SearchDB, but with no database access. The polyline
        /// comes from list, and the vertices come from the first FastFindData whose EntityID
        /// matches. Each FastFindData carries an EntityID with its PolylineVertexs, so one Find
        /// replaces filtering every vertex.
        /// </summary>
        public static DbBgiEntityPolyline GetEntityItem(List<DbBgiEntityPolyline> list, DbBgiEntity item, List<DbBgiPolylineVertex.FastFindData> vertexList)
        {
            DbBgiEntityPolyline polyline = list.Find(delegate (DbBgiEntityPolyline input) { return input.EntityID == item.EntityID; });

            if(polyline != null)
                polyline.SetBase(item);

            DbBgiPolylineVertex.FastFindData pVertexList
                = vertexList.Find(delegate (DbBgiPolylineVertex.FastFindData input) { return input.EntityID == item.EntityID; });
            
            // Requires a found polyline, a matching group and at least two vertices in that group.
            // Otherwise Vertices is left unchanged.
            if (polyline != null && pVertexList != null && pVertexList.PolylineVertexs.Count >= 2)
            {
                // Copies the group's list so that adding to or removing from Vertices leaves the
                // group's list as it is.
                polyline.Vertices = new List<DbBgiPolylineVertex>(pVertexList.PolylineVertexs);
            }

            return polyline;
        }

        #endregion


        #region UIL

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public bool ReadFromDB(DBConnection dbConnection, Int32 id)
        {
            // The held row is replaced only on success. Vertices are not touched, so they can
            // belong to the previous row.
            TBL.TblBgiEntityPolyline item = TBL.TblBgiEntityPolyline.ReadFromDB(dbConnection, id);
            if (item != null)
            {
                _TblBgiEntityPolyline = item;
                return true;
            }
            return false;
        }

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public void AddToDB(DBConnection dbConnection)
        {
            // Inserts only the held polyline row; Vertices are not part of it.
            _TblBgiEntityPolyline.AddToDB(dbConnection);
        }

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public void DeleteFromDB(DBConnection dbConnection)
        {
            // Deletes only the polyline row the wrapper holds.
            _TblBgiEntityPolyline.DeleteFromDB(dbConnection);
        }

        #endregion

    }


    /// <summary>
    // Bgi Entity TEXT (Text)
    /// </summary>
    public class DbBgiEntityText : DbBgiEntityBase
    {
        /// <summary>
        /// Backing row of the text table. Every text property reads and writes straight through it.
        /// </summary>
        private TBL.TblBgiEntityText _TblBgiEntityText;

        public DbBgiEntityText() : base()
        {
            _TblBgiEntityText = new TBL.TblBgiEntityText();
        }

        internal DbBgiEntityText(TBL.TblBgiEntityText rhs) : base()
        {
            _TblBgiEntityText = rhs;
        }

        internal DbBgiEntityText(DbBgiEntityText rhs) : base(rhs)
        {
            _TblBgiEntityText = rhs._TblBgiEntityText;
        }       

        #region PROPERTY

        public Int32 EntityID
        {
            get { return _TblBgiEntityText.EntityID; }
            internal set { _TblBgiEntityText.EntityID = value; }
        }

        public Coordinate BasePoint
        {
            get { return _TblBgiEntityText.BasePoint; }
            set { _TblBgiEntityText.BasePoint = value; }
        }

        public Double Height
        {
            get { return _TblBgiEntityText.Height; }
            set { _TblBgiEntityText.Height = value; }
        }

        public CadTextEntity.AnchorPosition Anchor
        {
            get { return _TblBgiEntityText.Anchor; }
            set { _TblBgiEntityText.Anchor = value; }
        }

        /// <summary>
        /// Exposed as Double while the row stores an Angle. Both directions go through Angle's
        /// explicit conversions, and the batch AddToDB converts back the same way.
        /// </summary>
        public Double RotationAngle
        {
            get { return (Double)_TblBgiEntityText.RotationAngle; }
            set { _TblBgiEntityText.RotationAngle = (Angle)value; }
        }

        /// <summary>
        /// The string is held unchanged in the row, so any value, including null, is stored as
        /// given.
        /// </summary>
        public String Text
        {
            get { return _TblBgiEntityText.Text; }
            set { _TblBgiEntityText.Text = value; }
        }

        /// <summary>
        /// Always Text, independent of the row's contents.
        /// </summary>
        public override CadEntity.EntityType Type
        {
            get { return CadEntity.EntityType.Text; }
        }

        #endregion
     
        #region Add/Delete/Get

        /// <summary>
        /// Copies Anchor, BasePoint, Height, RotationAngle and Text into each new row. EntityID and
        /// the items' base fields are not carried over.
        /// </summary>
        public static void AddToDB(DBConnection dbConnection, List<DbBgiEntityText> list)
        {
            List<TBL.TblBgiEntityText> tblList = new List<TBL.TblBgiEntityText>(list.Count);
            foreach (var item in list)
            {
                TBL.TblBgiEntityText addData = new TBL.TblBgiEntityText();
                addData.Anchor = item.Anchor;
                addData.BasePoint = item.BasePoint;
                addData.Height = item.Height;
                addData.RotationAngle = (Angle)item.RotationAngle;
                addData.Text = item.Text;
                tblList.Add(addData);
            }

            // 테이블 추가
            TBL.TblBgiEntityText.AddToDB(dbConnection, tblList);
        }

        /// <summary>
        /// Same null-condition search as the other shape classes: null from the table layer stays
        /// null.
        /// </summary>
        public static List<DbBgiEntityText> SearchDB(DBConnection dbConnection)
        {
            List<DbBgiEntityText> list = null;

            List<TBL.TblBgiEntityText> tblList = TBL.TblBgiEntityText.SearchDB(dbConnection, null, null);
            if (tblList != null)
            {
                list = new List<DbBgiEntityText>();
                foreach (TBL.TblBgiEntityText tbl in tblList)
                {
                    list.Add(new DbBgiEntityText(tbl));
                }
            }

            return list;
        }

        public static DbBgiEntityText SearchDB(DBConnection dbConnection, Int32 id)
        {
            DbBgiEntityText item = null;

            TBL.TblBgiEntityText tbl = TBL.TblBgiEntityText.ReadFromDB(dbConnection, id);
            if (null != tbl)
                item = new DbBgiEntityText(tbl);

            return item;
        }

        /// <summary>
        /// Reads the text row by item's EntityID and calls SetBase with item only when the row
        /// exists; otherwise it returns null.
        /// </summary>
        public static DbBgiEntityText SearchDB(DBConnection dbConnection, DbBgiEntity item)
        {
            DbBgiEntityText entity = SearchDB(dbConnection, item.EntityID);

            if (entity != null)
                entity.SetBase(item);

            return entity;
        }

        internal static List<DbBgiEntityText> SearchDB(DBConnection dbConnection, String searchCondition)
        {
            List<DbBgiEntityText> list = null;

            List<TBL.TblBgiEntityText> tblList = TBL.TblBgiEntityText.SearchDB(dbConnection, searchCondition, null);
            if (tblList != null)
            {
                list = new List<DbBgiEntityText>(tblList.Count);
                foreach (TBL.TblBgiEntityText tbl in tblList)
                {
                    list.Add(new DbBgiEntityText(tbl));
                }
            }
            return list;
        }

        public static void DeleteFromDB(DBConnection dbConnection, Int32 id)
        {
            TBL.TblBgiEntityText.DeleteFromDB(dbConnection, id);
        }

        /// <summary>
        /// The first text whose EntityID matches wins. With no match the result is null and item is
        /// not applied.
        /// </summary>
        public static DbBgiEntityText GetEntityItem(List<DbBgiEntityText> list, DbBgiEntity item)
        {
            DbBgiEntityText entity = list.Find(delegate (DbBgiEntityText input) { return input.EntityID == item.EntityID; });

            if (entity != null)
                entity.SetBase(item);
            
            return entity;
        }

        #endregion

        #region UIL

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public bool ReadFromDB(DBConnection dbConnection, Int32 id)
        {
            // The held row is replaced only on success; on false the previous text values remain.
            TBL.TblBgiEntityText item = TBL.TblBgiEntityText.ReadFromDB(dbConnection, id);
            if (item != null)
            {
                _TblBgiEntityText = item;
                return true;
            }
            return false;
        }

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public void AddToDB(DBConnection dbConnection)
        {
            // Inserts the held row with its current Text, Height, Anchor, BasePoint and angle.
            _TblBgiEntityText.AddToDB(dbConnection);
        }

        /// <summary>
        /// **넘오지 말것
        /// </summary>
        public void DeleteFromDB(DBConnection dbConnection)
        {
            // Deletes by the held row's own key.
            _TblBgiEntityText.DeleteFromDB(dbConnection);
        }

        #endregion
    }
}
