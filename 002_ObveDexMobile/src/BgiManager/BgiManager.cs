/*
 * Reads bgi records from the database and places the ones that apply to the current surfaces and
 * surface into a RoadCadControl as layers and entities; it also wraps the bgi table rows for
 * entities, polyline vertices and layers. LoadBgiData and ReloadBgiData clear the control's bgi
 * layers and pick the visible DbBgiManager records whose surface IDs either match or are negative.
 * For each chosen record they call ReadBackGroundImage, which keeps only visible layers, the
 * entities on those layers and those entities' vertex groups, then hands the entities to
 * ReadEntities to become typed objects. IsVisibleBgi holds the surface-matching rule. Each wrapper
 * class holds one table row, exposes its columns as properties and passes reads, inserts and
 * deletes through to its table class.
 */
using ObveDex.Mobile.App;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.DBManager.Tables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObveDex.Mobile.BgiManager
{
    public class BgiManager
    {
        #region static part
        /// <summary>
        /// Takes the connection and the current surfaces and surface from the DataCenter's
        /// SurfaceData and delegates to the private overload.
        /// </summary>
        public static bool LoadBgiData(DataCenter dataCenter, RoadCadControl roadCadControl)
        {
            return LoadBgiData(dataCenter.DBConnection, dataCenter.SurfaceData.Surfaces, dataCenter.SurfaceData.Surface, roadCadControl);
        }
        /// <summary>
        /// Clears the control's bgi layers first, then reloads only if at least one stored record
        /// passes IsVisibleBgi for the given surfaces and surface. If the search returns null or no
        /// record passes, it returns false and the control is left with its bgi layers removed. On
        /// the first passing record it returns the private LoadBgiData result, which runs its own
        /// search again and reloads every matching record, not just that one.
        /// </summary>
        public static bool ReloadBgiData(DataCenter dataCenter, DbSurfaces dbSurfaces, DbSurface dbSurface, RoadCadControl roadCadControl)
        {
            roadCadControl.DeleteBackGroundImageLayers(-1);
            // A null search condition is passed, so every DbBgiManager record is checked.
            List<DbBgiManager> list = DbBgiManager.SearchDB(dataCenter.DBConnection, null);
            if (list != null)
            {
                foreach (DbBgiManager bgiManager in list)
                {
                    if (IsVisibleBgi(bgiManager, dbSurfaces, dbSurface))
                    {
                        return LoadBgiData(dataCenter.DBConnection, dbSurfaces, dbSurface, roadCadControl);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true whenever both the connection and the control are non-null, even when the
        /// search returns null and nothing is loaded. It returns false only for a null connection
        /// or control, and in that case it leaves the control untouched.
        /// </summary>
        private static bool LoadBgiData(DBConnection dbConnection, DbSurfaces dbSurfaces, DbSurface dbSurface, RoadCadControl roadCadControl)
        {
            if (dbConnection != null && roadCadControl != null)
            {
                List<DbBgiManager> listBgi = DbBgiManager.SearchDB(dbConnection, null);
                if (listBgi != null)
                {
                    // Existing bgi layers are removed before adding new ones, so repeated loads do
                    // not stack copies of the same images.
                    roadCadControl.DeleteBackGroundImageLayers(-1);
                    #region sort list bgi
                    // get bgi matching with surfaces, surface id from addproject or editproject
                    List<DbBgiManager> listBgiUser = listBgi.Where(item => item.Visible && item.SurfacesID > 0 && item.SurfaceID > 0 && item.SurfacesID == (dbSurfaces?.SurfacesID) && item.SurfaceID == (dbSurface?.SurfaceID)).ToList();
                    // get bgi has ignor surfaces, surface id
                    List<DbBgiManager> listBgiAll = listBgi.Where(item => item.Visible && (item.SurfacesID < 0 || item.SurfaceID < 0)).ToList();
                    // Records that ignore surfaces come first and surface-specific ones after, so
                    // they are added to the control in that order. A record with an ID of 0 and no
                    // negative ID fits neither filter and is never loaded. For example, SurfacesID
                    // 0 with SurfaceID 5 is skipped here, even though IsVisibleBgi would return
                    // true for it. When dbSurfaces is null, the lifted comparison with null is
                    // false, so no surface-specific record is chosen.
                    listBgiAll.AddRange(listBgiUser);
                    listBgi = listBgiAll;
                    #endregion sort list bgi

                    foreach (DbBgiManager bgiManager in listBgi)
                    {
                        if (bgiManager.Visible)
                        {
                            if (IsVisibleBgi(bgiManager, dbSurfaces, dbSurface))
                            {
                                // Each record is read separately by its BgiID and added to the
                                // control as its own set of layers and entities.
                                BgiData bgi = ReadBackGroundImage(dbConnection, bgiManager.BgiID);
                                roadCadControl.AddBackGroundImageToCadData(bgi.Layers, bgi.Entities);
                            }
                        }
                    }
                    // Zooming runs after all records are added, so the view fits everything
                    // loaded; it also runs when no record was added.
                    roadCadControl.ZoomExtent();
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// If the layer query returns null, the BgiData is returned without layers or entities
        /// being filled in. Otherwise only visible layers are kept, and only entities whose LayerID
        /// belongs to one of them. For example, with layers L1 visible and L2 hidden and entities
        /// E1 on L1, E2 on L2 and E3 on L1, the entity list becomes E1, E3. Only the vertex groups
        /// of those kept entities are passed on.
        /// </summary>
        public static BgiData ReadBackGroundImage(DBConnection dbConnection, int bgiID)
        {
            BgiData bgi = new BgiData();

            List<DbBgiLayer> bgiLayers = DbBgiLayer.GetBgiLayerListFromDB(dbConnection, bgiID);
            List<DbBgiEntity> bgiEntities = DbBgiEntity.GetBgiEntityListFromDB(dbConnection, bgiID);
            List<DbBgiPolylineVertex.FastFindData> bgiPolylineVertexs = DbBgiPolylineVertex.GetBgiEntityListFromDBFastFindData(dbConnection, bgiID);
            #region add background layer and entity to list
            if (bgiLayers != null)
            {
                List<DbBgiLayer> layerList = bgiLayers.Where(item => item.Visible).ToList();
                List<DbBgiEntity> entityList = new List<DbBgiEntity>();
                List<DbBgiPolylineVertex.FastFindData> vertexList = new List<DbBgiPolylineVertex.FastFindData>();
                if (bgiEntities != null)
                {
                    foreach (DbBgiLayer layer in layerList)
                    {
                        // Entities are collected layer by layer, so they end up grouped in
                        // visible-layer order rather than in the order the query returned them.
                        // Each layer scans the full entity list.
                        entityList.AddRange(bgiEntities.Where(item => layer.LayerID == item.LayerID).ToList());
                    }
                }
                if (bgiPolylineVertexs != null)
                {
                    foreach (DbBgiEntity entity in entityList)
                    {
                        // Vertex groups come from Convert, which makes one group per EntityID, so
                        // each kept entity adds at most one group.
                        vertexList.AddRange(bgiPolylineVertexs.Where(item => entity.EntityID == item.EntityID).ToList());
                    }
                }

                bgi.Layers = new List<DbBgiLayer>();
                bgi.Layers.AddRange(layerList);
                // Entities must have their Layer set before ReadEntities, because ReadEntities
                // copies item.Layer onto each typed entity.
                SetEntityLayer(layerList, ref entityList);
                ReadEntities(dbConnection, bgiID, ref bgi, layerList, entityList, vertexList);
            }
            #endregion
            return bgi;
        }
        /// <summary>
        /// Links each entity to the layer object with the same LayerID. Find gives null when no
        /// layer matches, but entityList is built only from layerList, so every entity finds its
        /// layer here.
        /// </summary>
        private static void SetEntityLayer(List<DbBgiLayer> layerList, ref List<DbBgiEntity> entityList)
        {
            if (layerList != null && entityList != null)
            {
                foreach (DbBgiEntity item in entityList)
                {
                    item.Layer = layerList.Find(input => input.LayerID == item.LayerID);
                }
            }
        }
        /// <summary>
        /// Each of the six typed entity tables is queried once, and every entity is then looked up
        /// in those lists in memory. This keeps the query count fixed no matter how many entities
        /// there are. Typed objects are added to bgi.Entities in entityList order.
        /// </summary>
        private static void ReadEntities(DBConnection dbConnection, int bgiID, ref BgiData bgi, List<DbBgiLayer> layerList, List<DbBgiEntity> entityList, List<DbBgiPolylineVertex.FastFindData> vertexList)
        {
            #region entity
            List<DbBgiEntityPoint> entityPoints = DbBgiEntityPoint.SearchDB(dbConnection);
            List<DbBgiEntityCircle> entityCircles = DbBgiEntityCircle.SearchDB(dbConnection);
            List<DbBgiEntityLine> entityLines = DbBgiEntityLine.SearchDB(dbConnection);
            List<DbBgiEntityText> entityTexts = DbBgiEntityText.SearchDB(dbConnection);
            List<DbBgiEntityPolyline> entityPolylines = DbBgiEntityPolyline.SearchDB(dbConnection);
            List<DbBgiEntityImage> entityImages = DbBgiEntityImage.SearchDB(dbConnection);

            DbBgiEntityBase entityItem = null;

            if (entityList != null)
            {
                foreach (DbBgiEntity item in entityList)
                {
                    switch (item.Type)
                    {
                        case CadEntity.EntityType.Point:
                            entityItem = DbBgiEntityPoint.GetEntityItem(entityPoints, item);
                            break;
                        case CadEntity.EntityType.Circle:
                            entityItem = DbBgiEntityCircle.GetEntityItem(entityCircles, item);
                            break;
                        case CadEntity.EntityType.Line:
                            entityItem = DbBgiEntityLine.GetEntityItem(entityLines, item);
                            break;
                        case CadEntity.EntityType.Text:
                            entityItem = DbBgiEntityText.GetEntityItem(entityTexts, item);
                            break;
                        case CadEntity.EntityType.Polyline:
                            // Polylines also receive the collected vertex groups, from which their
                            // vertices are taken.
                            entityItem = DbBgiEntityPolyline.GetEntityItem(entityPolylines, item, vertexList);
                            break;
                        case CadEntity.EntityType.Iamge:
                            entityItem = DbBgiEntityImage.GetEntityItem(entityImages, item);
                            break;
                    }

                    // A null result from GetEntityItem leaves that entity out of the bgi.
                    if (entityItem != null)
                    {
                        // The typed object's Layer is a separate property from the row columns, so
                        // it is copied over from the DbBgiEntity.
                        entityItem.Layer = item.Layer;
                        bgi.Entities.Add(entityItem);
                    }
                }
            }

            #endregion entity
        }

        /// <summary>
        /// Returns true for a null record, and for any record whose SurfacesID or SurfaceID is not
        /// positive (for example -1 or 0). When both IDs are positive, it returns true only if the
        /// given surfaces and surface are both non-null and both IDs match. For example, a record
        /// with SurfacesID 3 and SurfaceID 8 is visible for surfaces 3 and surface 8, but not for
        /// surfaces 3 and surface 9, and not when either argument is null.
        /// </summary>
        public static bool IsVisibleBgi(DbBgiManager bgiManager, DbSurfaces surfaces, DbSurface surface)
        {
            if (bgiManager != null)
            {
                if (bgiManager.SurfacesID > 0 && bgiManager.SurfaceID > 0)
                {
                    if (surfaces != null && surface != null)
                    {
                        //Show the bgiMAnager when the given surface and surface is matching with the bgiManager.
                        if (surfaces.SurfacesID == bgiManager.SurfacesID && surface.SurfaceID == bgiManager.SurfaceID)
                        {
                            return true;
                        }
                        //Hide the bgiMAnager when the surfaces and surface is Not matching.
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                //Show the bgi when the surfaces id or surface id is invalid
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        #endregion static part
    }

    /// <summary>
    /// used for access tbl bgi entity
    /// </summary>
    public abstract class DbBgiEntityBase
    {
        #region constructor

        /// <summary>
        /// Starts with a new empty entity row, so the column properties can be read and written
        /// straight away.
        /// </summary>
        public DbBgiEntityBase()
        {
            _TblBgiEntity = new TblBgiEntity();
        }
        public DbBgiEntityBase(DbBgiEntityBase rhs)
        {
            _TblBgiEntity = rhs._TblBgiEntity;
        }
        #endregion constructor
        #region property

        /// <summary>
        /// Holds the row whose columns LayerID through SourceType read and write. It is internal so
        /// SetBase and the copy constructor can take another object's row.
        /// </summary>
        internal TblBgiEntity _TblBgiEntity;

        public int LayerID
        {
            get { return _TblBgiEntity.LayerID; }
            set { _TblBgiEntity.LayerID = value; }
        }
        public int BgiID
        {
            get { return _TblBgiEntity.BgiID; }
            set { _TblBgiEntity.BgiID = value; }
        }
        public int EOrder
        {
            get { return _TblBgiEntity.EOrder; }
            set { _TblBgiEntity.EOrder = value; }
        }
        public int ColorCode
        {
            get { return _TblBgiEntity.ColorCode; }
            set { _TblBgiEntity.ColorCode = value; }
        }
        public CadEntity.LineStyle LineStyle
        {
            get { return _TblBgiEntity.LineStyle; }
            set { _TblBgiEntity.LineStyle = value; }
        }
        public SrcEntityType SourceType
        {
            get { return _TblBgiEntity.SourceType; }
            set { _TblBgiEntity.SourceType = value; }
        }


        /// <summary>
        /// Not stored in the row: ReadEntities fills it from the matching DbBgiEntity's Layer.
        /// </summary>
        public DbBgiLayer Layer
        {
            get; set;
        }

        /// <summary>
        /// Each derived class reports its entity kind here.
        /// </summary>
        public abstract CadEntity.EntityType Type { get; }

        #endregion property
        #region method
       
        /// <summary>
        /// Replaces this object's row with the one held by the given DbBgiEntity, so the column
        /// properties then read that entity's values.
        /// </summary>
        public void SetBase(DbBgiEntity input)
        {
            _TblBgiEntity = input._TblBgiEntity;
        }

        #endregion method
    }
    public class DbBgiPolylineVertex
    {
        /// <summary>
        /// standard constructor for vertex item
        /// </summary>
        public DbBgiPolylineVertex()
        {
            _TblBgiPolyVertex = new TblBgiPolylineVertex();
        }
        /// <summary>
        /// The cast uses "as", so a row of any other table type leaves the field null, and any
        /// later property access throws NullReferenceException.
        /// </summary>
        internal DbBgiPolylineVertex(BaseTables rhs)
        {
            _TblBgiPolyVertex = rhs as TblBgiPolylineVertex;
        }

        private TblBgiPolylineVertex _TblBgiPolyVertex;

        public int EntityID
        {
            get { return _TblBgiPolyVertex.EntityID; }
            // The setter is internal, so only code in this assembly can reassign the vertex to a
            // different entity.
            internal set { _TblBgiPolyVertex.EntityID = value; }
        }
        public int BgiID
        {
            get { return _TblBgiPolyVertex.BgiID; }
            internal set { _TblBgiPolyVertex.BgiID = value; }
        }
        public int VOrder
        {
            get { return _TblBgiPolyVertex.VOrder; }
            set { _TblBgiPolyVertex.VOrder = value; }
        }
        public Coordinate P
        {
            get { return _TblBgiPolyVertex.P; }
            set { _TblBgiPolyVertex.P = value; }
        }
        public double Bulge
        {
            get { return _TblBgiPolyVertex.Bulge; }
            set { _TblBgiPolyVertex.Bulge = value; }
        }

        #region static part

        /// <summary>
        /// Copies each wrapper's columns into a new row and inserts the whole batch with one call.
        /// Nothing is copied back to the wrappers afterwards, unlike DbBgiLayer.AddToDB, which
        /// writes the LayerIDs back. A null list throws when reading list.Count.
        /// </summary>
        public static void AddToDB(DBConnection dbConnection, List<DbBgiPolylineVertex> list)
        {
            List<TblBgiPolylineVertex> rslt = new List<TblBgiPolylineVertex>(list.Count);
            foreach (DbBgiPolylineVertex item in list)
            {
                TblBgiPolylineVertex temp = new TblBgiPolylineVertex
                {
                    EntityID = item.EntityID,
                    BgiID = item.BgiID,
                    Bulge = item.Bulge,
                    P = item.P,
                    VOrder = item.VOrder
                };
                rslt.Add(temp);
            }

            TblBgiPolylineVertex.AddToDB(dbConnection, rslt);
        }
        /// <summary>
        /// Returns null when no row is found for the id.
        /// </summary>
        public static DbBgiPolylineVertex SearchDB(DBConnection dbConnection, int id)
        {
            DbBgiPolylineVertex rslt = null;
            TblBgiPolylineVertex temp = TblBgiPolylineVertex.ReadFromDB(dbConnection, id);
            if (temp != null)
            {
                rslt = new DbBgiPolylineVertex(temp);
            }
            return rslt;
        }
        /// <summary>
        /// Returns null when the table search gives null. Otherwise it returns one wrapper per row,
        /// in the order the rows were read.
        /// </summary>
        internal static List<DbBgiPolylineVertex> SearchDB(DBConnection dbConnection, string searchCondition)
        {
            List<DbBgiPolylineVertex> rslt = null;
            List<TblBgiPolylineVertex> list = TblBgiPolylineVertex.SearchDB(dbConnection, searchCondition, null);
            if (list != null)
            {
                rslt = new List<DbBgiPolylineVertex>(list.Count);
                foreach (TblBgiPolylineVertex item in list)
                {
                    rslt.Add(new DbBgiPolylineVertex(item));
                }
            }
            return rslt;
        }
        /// <summary>
        /// Returns the vertex wrappers whose BgiID matches, using the condition built by
        /// SqlHelper.MakeID.
        /// </summary>
        public static List<DbBgiPolylineVertex> GetBgiEntityListFromDB(DBConnection dbConnection, int bgiID)
        {
            return SearchDB(dbConnection, SqlHelper.MakeID("BgiID", bgiID));
        }
        public static List<FastFindData> GetBgiEntityListFromDBFastFindData(DBConnection dbConnection, int bgiID)
        {
            // Same query as GetBgiEntityListFromDB, but the vertices come back grouped by
            // EntityID.
            return Convert(SearchDB(dbConnection, SqlHelper.MakeID("BgiID", bgiID)));
        }
        /// <summary>
        /// Groups vertices by EntityID, keeping groups in order of first appearance and vertices in
        /// read order within each group; it does not sort by VOrder. For example, reading (E5,v0),
        /// (E7,v0), (E5,v1) gives the groups E5 {v0, v1} and E7 {v0}. Each vertex does a linear
        /// Find over the groups. Null input gives null.
        /// </summary>
        private static List<FastFindData> Convert(List<DbBgiPolylineVertex> vertexList)
        {
            if (vertexList != null)
            {
                List<FastFindData> rslt = new List<FastFindData>();
                foreach (DbBgiPolylineVertex itemVertex in vertexList)
                {
                    FastFindData itemFastFind = rslt.Find(input => itemVertex.EntityID == input.EntityID);
                    if (itemFastFind != null)
                    {
                        itemFastFind.PolylineVertexs.Add(itemVertex);
                    }
                    else
                    {
                        itemFastFind = new FastFindData(itemVertex);
                        rslt.Add(itemFastFind);
                    }
                }
                return rslt;
            }
            return null;
        }
        /// <summary>
        /// One group per EntityID. It is created with the group's first vertex, and later vertices
        /// are appended to PolylineVertexs.
        /// </summary>
        public class FastFindData
        {
            public FastFindData(DbBgiPolylineVertex item)
            {
                EntityID = item.EntityID;
                PolylineVertexs = new List<DbBgiPolylineVertex>();
                PolylineVertexs.Add(item);
            }

            public int EntityID { get; private set; }

            public List<DbBgiPolylineVertex> PolylineVertexs { get; set; }
        }
        public static void DeleteFromDB(DBConnection dbConnection, int id)
        {
            TblBgiPolylineVertex.DeleteFromDB(dbConnection, id);
        }

        #endregion

        /// <summary>
        /// Replaces the row only when one is found. On false, the previous row and its values stay
        /// in place.
        /// </summary>
        public bool ReadFromDB(DBConnection dbConnection, int id)
        {
            TblBgiPolylineVertex temp = TblBgiPolylineVertex.ReadFromDB(dbConnection, id);
            if (temp != null)
            {
                _TblBgiPolyVertex = temp;
                return true;
            }
            else
            {
                return false;
            }
        }
        public void AddToDB(DBConnection dbConnection)
        {
            _TblBgiPolyVertex.AddToDB(dbConnection);
        }
        public void DeleteFromDB(DBConnection dbConnection)
        {
            _TblBgiPolyVertex.DeleteFromDB(dbConnection);
        }

    }

    /// <summary>
    /// used for access tbl bgi layer data
    /// </summary>
    public class DbBgiLayer
    {
        #region static part

        /// <summary>
        /// Builds new rows from the wrappers' columns, inserts them as one batch, then copies each
        /// row's LayerID back to the wrapper at the same index. This works because rslt is filled
        /// in the same order as list and has the same length. LayerID is not set on the new rows
        /// before the insert. A null list throws when reading list.Count.
        /// </summary>
        public static void AddToDB(DBConnection dbConnection, List<DbBgiLayer> list)
        {
            List<TblBgiLayer> rslt = new List<TblBgiLayer>(list.Count);
            foreach (DbBgiLayer item in list)
            {
                TblBgiLayer temp = new TblBgiLayer
                {
                    ColorCode = item.ColorCode,
                    BgiID = item.BgiID,
                    LayerName = item.LayerName,
                    LineStyle = item.LineStyle,
                    Visible = item.Visible,
                };
                rslt.Add(temp);
            }
            TblBgiLayer.AddToDB(dbConnection, rslt);
            for (int i = 0; i < list.Count; i++)
            {
                list[i].LayerID = rslt[i].LayerID;
            }
        }
        /// <summary>
        /// Passes bgiID to the integer overload of TblBgiLayer.SearchDB and returns null when that
        /// gives null.
        /// </summary>
        public static List<DbBgiLayer> SearchDB(DBConnection dbConnection, int bgiID)
        {
            List<DbBgiLayer> rslt = null;
            List<TblBgiLayer> list = TblBgiLayer.SearchDB(dbConnection, bgiID);
            if (list != null)
            {
                rslt = new List<DbBgiLayer>();
                foreach (TblBgiLayer item in list)
                {
                    DbBgiLayer bgiLayer = new DbBgiLayer(item);
                    rslt.Add(bgiLayer);
                }
            }
            return rslt;
        }
        internal static List<DbBgiLayer> SearchDB(DBConnection dbConnection, string searchCondition)
        {
            List<DbBgiLayer> rslt = null;
            List<TblBgiLayer> list = TblBgiLayer.SearchDB(dbConnection, searchCondition, null);
            if (list != null)
            {
                rslt = new List<DbBgiLayer>(list.Count);
                foreach (TblBgiLayer item in list)
                {
                    rslt.Add(new DbBgiLayer(item));
                }
            }
            return rslt;
        }
        /// <summary>
        /// Unlike the integer SearchDB overload, this builds a BgiID condition with
        /// SqlHelper.MakeID and uses the string search. ReadBackGroundImage uses it to get a bgi's
        /// layers.
        /// </summary>
        public static List<DbBgiLayer> GetBgiLayerListFromDB(DBConnection dbConnection, int bgiID)
        {
            return SearchDB(dbConnection, SqlHelper.MakeID("BgiID", bgiID));
        }
        public static void DeleteFromDB(DBConnection dbConnection, int id)
        {
            TblBgiLayer.DeleteFromDB(dbConnection, id);
        }
        /// <summary>
        /// Looks up layers through the same integer search that SearchDB(dbConnection, bgiID) uses.
        /// For each layer found, it first deletes the entities by that layer's LayerID through
        /// DbBgiEntity.DeleteFromDB, then deletes the layer row. A null search result deletes
        /// nothing.
        /// </summary>
        public static void DeleteRelatedDataFromDB(DBConnection dbConnection, int id)
        {
            List<TblBgiLayer> tblList = TblBgiLayer.SearchDB(dbConnection, id);
            if (tblList != null)
            {
                foreach (TblBgiLayer item in tblList)
                {
                    DbBgiEntity.DeleteFromDB(dbConnection, item.LayerID);

                    DeleteFromDB(dbConnection, item.LayerID);
                }
            }
        }

        #endregion

        #region constructor
        public DbBgiLayer()
        {
            _TblBgiLayer = new TblBgiLayer();
        }
        /// <summary>
        /// As with the vertex wrapper, a row that is not a TblBgiLayer leaves the field null, and
        /// later property access throws.
        /// </summary>
        internal DbBgiLayer(BaseTables rhs)
        {
            _TblBgiLayer = rhs as TblBgiLayer;
        }
        internal DbBgiLayer(DbBgiLayer rhs)
        {
            _TblBgiLayer = rhs._TblBgiLayer;
        }

        #endregion constructor
        #region property

        private TblBgiLayer _TblBgiLayer;

        public int LayerID
        {
            get { return _TblBgiLayer.LayerID; }
            // The setter is internal; in the shown code only AddToDB uses it, to store the IDs
            // read back after the insert.
            internal set { _TblBgiLayer.LayerID = value; }
        }
        public int BgiID
        {
            get { return _TblBgiLayer.BgiID; }
            set { _TblBgiLayer.BgiID = value; }
        }
        public string LayerName
        {
            get { return _TblBgiLayer.LayerName; }
            set { _TblBgiLayer.LayerName = value; }
        }
        public int ColorCode
        {
            get { return _TblBgiLayer.ColorCode; }
            set { _TblBgiLayer.ColorCode = value; }
        }
        public int LineStyle
        {
            get { return _TblBgiLayer.LineStyle; }
            set { _TblBgiLayer.LineStyle = value; }
        }
        public bool Visible
        {
            // ReadBackGroundImage loads only layers for which this is true, together with the
            // entities on them.
            get { return _TblBgiLayer.Visible; }
            set { _TblBgiLayer.Visible = value; }
        }

        #endregion property
        #region method


        /// <summary>
        /// Replaces the row only when one is found; on false the wrapper keeps its previous values.
        /// </summary>
        public bool ReadFromDB(DBConnection dbConnection, int id)
        {
            TblBgiLayer temp = TblBgiLayer.ReadFromDB(dbConnection, id);
            if (temp != null)
            {
                _TblBgiLayer = temp;
                return true;
            }
            else
            {
                return false;
            }
        }
        public void AddToDB(DBConnection dbConnection)
        {
            _TblBgiLayer.AddToDB(dbConnection);
        }
        public void UpdateToDB(DBConnection dbConnection)
        {
            _TblBgiLayer.UpdateToDB(dbConnection);
        }
        public void DeleteFromDB(DBConnection dbConnection)
        {
            _TblBgiLayer.DeleteFromDB(dbConnection);
        }


        #endregion method
    }
}
