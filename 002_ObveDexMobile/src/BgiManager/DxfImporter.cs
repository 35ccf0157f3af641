/*
 * Imports a DXF drawing into the database as a Bgi record with layer rows and entity rows, and
 * also traces the outer edge of a triangulated surface into a polyline stored the same way. Import
 * reads the file section by section into a DxfInfo and a top-level entity list. It rejects a
 * drawing with no entities, or one whose weighted entity count passes ReadableObjectsNumber, and
 * otherwise has WriteToDB write everything inside one transaction. Block references are flattened
 * while writing: each INSERT becomes transformed copies of its block's entities, recursively, and
 * a set of active block names cuts off cyclic references. Base entity rows are inserted one by one
 * to get their IDs, while type-specific rows collect in an EntityTools buffer that is flushed at
 * the end.
 */
using ObveDex.Mobile.BgiManager.DXF;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using ObveDex.Mobile.DBManager.Tables;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace ObveDex.Mobile.BgiManager
{
    class DxfImporter
    {
        /// <summary>
        /// FailNotFound is returned only when the path is null or empty or the connection is null;
        /// Import itself does no file-existence check, so a failure to open the file surfaces from
        /// the reader instead.
        /// </summary>
        public enum ErrorCode { Success, FailNotFound, NoEntities, OverMaxNumber }

        /// <summary>
        /// Share of the 0–100 progress scale given to reading. UpdateProgress spreads the writing
        /// phase over the remaining 75, so progress runs from 25 to 100.
        /// </summary>
        public const int RatioOfRead = 25;

        /// <summary>
        /// Static and writable, so the limit is shared by every importer. ExceedsReadableObjects
        /// compares against it with a strict greater-than, so exactly this many objects still
        /// passes.
        /// </summary>
        public static int ReadableObjectsNumber = 79000; //maximum number of entities the program can read

        public DxfImporter()
        {
        }

        /// <summary>
        /// Returns a code instead of throwing for the checked cases. Errors raised while reading or
        /// writing propagate to the caller, and WriteToDB rolls its transaction back before
        /// rethrowing. The file name without extension becomes the Bgi title, so importing
        /// "road.dxf" creates a Bgi titled "road". progressCallback may be null.
        /// </summary>
        public DxfImporter.ErrorCode Import(DBConnection dbConnection,
                                            string path,
                                            bool expandBlocks, bool importText,
                                            ImportProgressDelegate progressCallback)
        {
            ErrorCode ret;

            if (!String.IsNullOrEmpty(path) && dbConnection != null)
            {
                DxfInfo dxfInfo;
                DxfSectionEntities dxfSectionEntities;
                // Reading runs before any database work, so a file that fails to parse leaves the
                // database untouched.
                ReadFromDXF(path, expandBlocks, importText, progressCallback,
                    out dxfInfo, out dxfSectionEntities);

                // Only top-level entities are checked here; a drawing whose entities are all
                // INSERTs of empty or missing blocks still passes and writes just its layers.
                if (dxfSectionEntities.Entities == null ||
                    dxfSectionEntities.Entities.Count == 0)
                {
                    ret = ErrorCode.NoEntities;
                }
                else
                {
                    int objectCount = 0;
                    // The counter starts at zero and the active-block set starts empty; both are
                    // threaded through the recursion so nested blocks add to one running total.
                    if (ExceedsReadableObjects(dxfInfo, dxfSectionEntities.Entities,
                                               new HashSet<string>(), ref objectCount))
                    {
                        ret = ErrorCode.OverMaxNumber;
                    }
                    else
                    {
                        // No size check is made on the database side; the only volume limit is the
                        // one just applied.
                        WriteToDB(dbConnection, dxfInfo, dxfSectionEntities,
                            Path.GetFileNameWithoutExtension(path),
                            progressCallback);
                        ret = ErrorCode.Success;
                    }
                }
            }
            else
            {
                ret = ErrorCode.FailNotFound;
            }

            return ret;
        }

        /// <summary>
        /// Walks the entities depth-first and returns true as soon as the running count passes
        /// ReadableObjectsNumber, so a huge drawing is rejected without walking all of it. A
        /// polyline adds its vertex count and every other entity, INSERTs included, adds 1. Each
        /// INSERT then also adds the weight of its block's entities.
        /// </summary>
        private static bool ExceedsReadableObjects(DxfInfo dxfInfo, List<DxfEntityBase> entities,
                                                   HashSet<string> activeBlocks, ref int count)
        {
            foreach (var x in entities)
            {
                var polyline = x as DxfEntityPolyline;
                // Example: two lines, one INSERT and a polyline with 10 vertices give 1 + 1 + 1 +
                // 10 = 13, plus whatever the inserted block contains.
                count += (polyline == null) ? 1 : polyline.Vertices.Count;
                if (count > ReadableObjectsNumber)
                {
                    return true;
                }

                if (x.EntityType == DxfEntityType.INSERT)
                {
                    var ie = (DxfEntityInsert)x;
                    // HashSet.Add returns false when the name is already on the current recursion
                    // path. A block that inserts itself, directly or through other blocks, is
                    // therefore not entered a second time, and a missing block contributes
                    // nothing.
                    if (dxfInfo.BlocksSection.Blocks.ContainsKey(ie.BlockName)
                        && activeBlocks.Add(ie.BlockName))
                    {
                        bool exceeds = ExceedsReadableObjects(dxfInfo,
                            dxfInfo.BlocksSection.Blocks[ie.BlockName].Entities, activeBlocks, ref count);
                        // The name is removed once the recursion returns, so two separate INSERTs
                        // of the same block each count in full. A block of 5 lines inserted twice
                        // adds 2 + 10 = 12.
                        activeBlocks.Remove(ie.BlockName);
                        if (exceeds)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        //----------
        // Read
        //----------

        static void ReadFromDXF(string path,
                                bool expandBlocks,
                                bool importText,
                                ImportProgressDelegate progressCallback,
                                out DxfInfo dxfInfo,
                                out DxfSectionEntities dxfSectionEntities)
        {
            // The reader is disposed when the block ends, including when a section loader throws.
            using (DxfReader dxfReader = new DxfReader(path))
            {
                dxfInfo = new DxfInfo(expandBlocks, importText, progressCallback);
                dxfSectionEntities = new DxfSectionEntities();
                DxfPair pair;
                // ReadSectionSignature returns null to end the loop; each branch below must
                // consume its whole section so the next call starts at the next signature.
                while ((pair = DxfSectionBase.ReadSectionSignature(dxfReader)) != null)
                {
                    // Section names are compared case-insensitively, so "entities" is treated the
                    // same as "ENTITIES".
                    if (String.Compare(pair.Data, "HEADER", true) == 0)
                    {
                        dxfInfo.LoadHeader(dxfReader);
                    }
                    else if (String.Compare(pair.Data, "TABLES", true) == 0)
                    {
                        dxfInfo.LoadTables(dxfReader);
                    }
                    else if (String.Compare(pair.Data, "BLOCKS", true) == 0)
                    {
                        // With expandBlocks false, nothing is loaded into the block table. Any
                        // INSERT whose block is then not found expands to no entities in WriteToDB
                        // and adds only 1 in ExceedsReadableObjects.
                        if (expandBlocks)
                        {
                            dxfInfo.LoadBlocks(dxfReader);
                        }
                        else
                        {
                            DxfSectionBase.Skip(dxfReader, dxfInfo);
                        }
                    }
                    else if (String.Compare(pair.Data, "ENTITIES", true) == 0)
                    {
                        dxfSectionEntities.Load(dxfReader, dxfInfo);
                    }
                    else
                    {
                        DxfSectionBase.Skip(dxfReader, dxfInfo);
                    }
                }

                // Layer "0" is added when the TABLES section lacks it. Entities and block contents
                // on layer "0" are looked up by name in RegisterEnBase and ResolveDependency, and
                // that lookup needs the key to be present.
                if (!dxfInfo.TablesSection.Layers.ContainsKey("0"))
                {
                    var layer = new DxfLayer();
                    layer.Name = "0";
                    dxfInfo.TablesSection.Layers.Add(layer.Name, layer);
                }

                // Optimisation runs only after all sections are read and the layer table is
                // complete, for both top-level and block entities.
                dxfSectionEntities.OptimizeEntities(dxfInfo);
                dxfInfo.BlocksSection.OptimizeEntities(dxfInfo);
            }
        }

        //----------
        // Write
        //----------

        static void WriteToDB(DBConnection dbConnection,
                              DxfInfo dxfInfo, DxfSectionEntities dxfSectionEntities,
                              string bgiName,
                              ImportProgressDelegate progressCallback)
        {
            // Expected rows are every layer plus every leaf entity after block expansion.
            // UpdateProgress uses this total, and the layer count keeps it at least 1, since layer
            // "0" is always present.
            int totalRecords = dxfInfo.TablesSection.Layers.Count;
            CountEntityRecords(dxfInfo, dxfSectionEntities.Entities, ref totalRecords);

            // Everything from the Bgi row to the last buffered entity row is written in this one
            // transaction, so an import either appears whole or not at all.
            dbConnection.BeginTransaction();
            try
            {
                int bgiID = RegisterBgi(dbConnection, bgiName);
                // The progress value reached after the layers is carried on so the entity loop
                // reports only real changes.
                int progress = RegisterLayers(dbConnection, dxfInfo, bgiID, progressCallback, totalRecords);

                // written starts at the layer count because RegisterLayers has already reported
                // those records, keeping written in step with totalRecords.
                int written = dxfInfo.TablesSection.Layers.Count;
                // entityOrder runs across expanded block entities as well, so drawing order
                // follows file order with each INSERT replaced in place by its contents.
                int entityOrder = 0;

                var entityTools = new EntityTools();

                foreach (var item in dxfSectionEntities.Entities)
                {
                    //explode a block to a list
                    if (item.EntityType == DxfEntityType.INSERT)
                    {
                        // Each expanded entity gets its own base row and order number; the INSERT
                        // itself is never written.
                        foreach (var ent in ExpandEntities(dxfInfo, (DxfEntityInsert)item))
                        {
                            RegisterEntity(dbConnection, dxfInfo, bgiID, ent, entityOrder, ref entityTools);
                            entityOrder++;

                            written++;
                            UpdateProgress(progressCallback, written, totalRecords, ref progress);
                        }
                        continue;
                    }

                    // Any type outside point, circle, arc, line, text and polyline makes
                    // DxfToCadEntityType throw inside RegisterEnBase, and the whole import is
                    // rolled back.
                    RegisterEntity(dbConnection, dxfInfo, bgiID, item, entityOrder, ref entityTools);
                    entityOrder++;

                    written++;
                    UpdateProgress(progressCallback, written, totalRecords, ref progress);
                }

                // Type-specific rows are flushed only after every base row exists, since each
                // buffered row carries the EntityID of its base row.
                AddToDB(dbConnection, entityTools);

                dbConnection.CommitTransaction();
            }
            catch
            {
                // throw; rethrows the same exception with its stack trace after the rollback.
                dbConnection.RollBackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Buffers type-specific rows for one import so each table gets a single AddToDB call.
        /// RegisterEntity fills it and AddToDB (the static method below) flushes it.
        /// </summary>
        class EntityTools
        {
            public List<TblBgiEntityCircle> ListTblBgiEntityCircle { get; set; } = new List<TblBgiEntityCircle>();

            public List<TblBgiEntityLine> ListTblBgiEntityLine { get; set; } = new List<TblBgiEntityLine>();

            public List<TblBgiEntityPoint> ListTblBgiEntityPoint { get; set; } = new List<TblBgiEntityPoint>();

            public List<TblBgiEntityPolyline> ListTblBgiEntityPolyline { get; set; } = new List<TblBgiEntityPolyline>();

            /// <summary>
            /// Vertex rows of every polyline share this one list; each row carries its entity ID
            /// and VOrder, which keeps vertices of different polylines apart.
            /// </summary>
            public List<TblBgiPolylineVertex> ListTblBgiPolyVertex { get; set; } = new List<TblBgiPolylineVertex>();
            public List<TblBgiEntityText> ListTblBgiEntityText { get; set; } = new List<TblBgiEntityText>();
        }

        /// <summary>
        /// Entry point with an empty active-block set; WriteToDB adds the result to its layer
        /// count.
        /// </summary>
        static void CountEntityRecords(DxfInfo dxfInfo, List<DxfEntityBase> entities, ref int count)
        {
            CountEntityRecords(dxfInfo, entities, new HashSet<string>(), ref count);
        }

        /// <summary>
        /// Counts only leaf entities, unlike ExceedsReadableObjects: an INSERT adds nothing itself,
        /// and a polyline counts once whatever its vertex count. Cyclic and missing blocks are
        /// skipped the same way as in ExpandEntities, so the count matches what the write loop
        /// visits for those cases.
        /// </summary>
        private static void CountEntityRecords(DxfInfo dxfInfo, List<DxfEntityBase> entities,
                                               HashSet<string> activeBlocks, ref int count)
        {
            foreach (var item in entities)
            {
                if (item.EntityType == DxfEntityType.INSERT)
                {
                    var ie = (DxfEntityInsert)item;
                    if (dxfInfo.BlocksSection.Blocks.ContainsKey(ie.BlockName)
                        && activeBlocks.Add(ie.BlockName))
                    {
                        var block = dxfInfo.BlocksSection.Blocks[ie.BlockName];
                        CountEntityRecords(dxfInfo, block.Entities, activeBlocks, ref count);
                        activeBlocks.Remove(ie.BlockName);
                    }
                }
                else
                {
                    count++;
                }
            }
        }

        //--------------------
        // Write - Entityies
        //--------------------

        internal static int RegisterBgi(DBConnection dbConnection,
                                        string bgiName)
        {
            // Creates the Bgi record that every layer and entity row of this import points to.
            // BgiID is read back from the object after AddToDB inserts it.
            var bgi = new DbBgiManager();
            bgi.Title = bgiName;
            bgi.Visible = true;
            DbBgiManager.AddToDB(dbConnection, bgi);

            return bgi.BgiID;
        }

        /// <summary>
        /// Writes one TblBgiLayer per DXF layer in a single batch and stores each new LayerID back
        /// on the DxfLayer, so RegisterEnBase can later turn an entity's layer name into an ID.
        /// Progress starts at RatioOfRead and the updated value is returned.
        /// </summary>
        static int RegisterLayers(DBConnection dbConnection,
                                  DxfInfo dxfInfo,
                                  int bgiID,
                                  ImportProgressDelegate progressCallback,
                                  int totalRecords)
        {
            int progress = RatioOfRead;

            int written = 0;

            // The returned prefix is joined to each DXF layer name, so layers of different Bgi
            // records get distinct names.
            string bgiLayerName = App.BaseCadControl.GetBgiLayerName(bgiID);

            List<TblBgiLayer> tblBgiLayers = new List<TblBgiLayer>();

            foreach (var item in dxfInfo.TablesSection.Layers)
            {
                var bl = new TblBgiLayer();
                bl.BgiID = bgiID;
                bl.ColorCode = DxfToCadColorCode(item.Value.ColorCode);
                bl.LayerName = bgiLayerName + item.Value.Name;
                bl.LineStyle = DxfToCadLineStyle(item.Value.LineStyle);
                bl.Visible = item.Value.Visible;

                tblBgiLayers.Add(bl);
                
                written = written + 1;
                UpdateProgress(progressCallback, written, totalRecords, ref progress);
            }
            // Rows are written as one batch after the loop; their LayerIDs are only available
            // after this call.
            TblBgiLayer.AddToDB(dbConnection, tblBgiLayers);

            // Layers are paired with rows by position. This depends on both loops visiting the
            // layer table in the same order and on AddToDB leaving LayerID set on each row of the
            // list.
            int index = 0;
            foreach (var item in dxfInfo.TablesSection.Layers)
            {
                item.Value.LayerID = tblBgiLayers[index].LayerID;
                index++;
            }

            return progress;
        }

        /// <summary>
        /// Writes the base entity row at once and adds the type-specific row to the matching
        /// EntityTools list. The local list variables point to the same lists as entityTools, so
        /// each Add lands in the shared buffer.
        /// </summary>
        static void RegisterEntity(DBConnection dbConnection,
                                   DxfInfo dxfInfo,
                                   int bgiID,
                                   DxfEntityBase en,
                                   int drawingOrder,
                                   ref EntityTools entityTools)
        {
            // The base row must come first because every type-specific row is keyed by the
            // EntityID it returns.
            int entityID = RegisterEnBase(dbConnection, dxfInfo, bgiID, en, drawingOrder);

            switch (en.EntityType)
            {
                case DxfEntityType.POINT:

                    List<TblBgiEntityPoint> listTblBgiEntityPoint = entityTools.ListTblBgiEntityPoint;
                    RegisterEnPoint(bgiID, entityID, (DxfEntityPoint)en, ref listTblBgiEntityPoint);
                    break;
                case DxfEntityType.CIRCLE:

                    List<TblBgiEntityCircle> listTblBgiEntityCircle = entityTools.ListTblBgiEntityCircle;
                    RegisterEnCircle(bgiID, entityID, (DxfEntityCircle)en, ref listTblBgiEntityCircle);
                    break;
                case DxfEntityType.ARC:

                    // Arcs go to the same line table as lines, stored as two end points with a
                    // bulge; DxfToCadEntityType also gives both the same type code.
                    List<TblBgiEntityLine> listTblBgiEntityLineArc = entityTools.ListTblBgiEntityLine;
                    RegisterEnArc(bgiID, entityID, (DxfEntityArc)en, ref listTblBgiEntityLineArc);
                    break;
                case DxfEntityType.LINE:

                    List<TblBgiEntityLine> listTblBgiEntityLine = entityTools.ListTblBgiEntityLine;
                    RegisterEnLine(bgiID, entityID, (DxfEntityLine)en, ref listTblBgiEntityLine);

                    break;
                case DxfEntityType.TEXT:

                    List<TblBgiEntityText> listTblBgiEntityText = entityTools.ListTblBgiEntityText;
                    RegisterEnText(bgiID, entityID, (DxfEntityText)en, ref listTblBgiEntityText);
                    break;
                case DxfEntityType.POLYLINE:

                    List<TblBgiEntityPolyline> listPolyline = entityTools.ListTblBgiEntityPolyline;
                    List<TblBgiPolylineVertex> listPolyVertex = entityTools.ListTblBgiPolyVertex;
                    RegisterEnPolyline(bgiID, entityID, (DxfEntityPolyline)en, ref listPolyline, ref listPolyVertex);

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Inserts one TblBgiEntity row and returns its new EntityID. It changes the passed entity
        /// in place: BYBLOCK line style becomes SOLID and BYBLOCK colour becomes DEFAULT.
        /// </summary>
        static int RegisterEnBase(DBConnection dbConnection,
                                  DxfInfo dxfInfo, int bgiID,
                                  DxfEntityBase en, int drawingOrder)
        {
            // A BYBLOCK value still present here has no block to take it from: a top-level entity,
            // or a block entity whose layer itself had BYBLOCK. It is given a fixed fallback.
            if (en.LineStyle == DxfLineStyle.BYBLOCK)
            {
                en.LineStyle = DxfLineStyle.SOLID;
            }
            if (en.ColorCode == DxfColorCode.BYBLOCK)
            {
                en.ColorCode = DxfColorCode.DEFAULT;
            }
            // Requires the entity's layer to be in the table and RegisterLayers to have run, so
            // that LayerID is set.
            DxfLayer layer = dxfInfo.TablesSection.Layers[en.LayerName];

            TblBgiEntity ec = new TblBgiEntity();
            ec.LayerID = layer.LayerID;
            ec.BgiID = bgiID;
            ec.EOrder = drawingOrder;
            ec.EntityType = DxfToCadEntityType(en.EntityType);
            ec.ColorCode = DxfToCadColorCode(en.ColorCode);
            ec.LineStyle = (Cad.CadEntity.LineStyle)DxfToCadLineStyle(en.LineStyle);
            // SourceType goes through DxfToSrcEntityType, which also accepts LWPOLYLINE and
            // SPLINE, while the CAD type above accepts only the six written types.
            ec.SourceType = (SrcEntityType)(DxfToSrcEntityType(en.SourceType));

            List<TblBgiEntity> li_ec = new List<TblBgiEntity>();

            li_ec.Add(ec);

            // A one-element list is inserted on its own so EntityID is available before the next
            // entity is handled.
            TblBgiEntity.AddToDB(dbConnection, li_ec);

            return ec.EntityID;
        }

        static void RegisterEnPoint(int bgiID, int entityID,
                                    DxfEntityPoint en,
                                    ref List<TblBgiEntityPoint> listPoint)
        {
            // The point is buffered only; it reaches the database when AddToDB flushes
            // EntityTools.
            TblBgiEntityPoint p = new TblBgiEntityPoint(entityID, bgiID);
            p.P = Value3DToCoordinate(en.P);
            listPoint.Add(p);
        }

        static void RegisterEnCircle(int bgiID, int entityID,
                                     DxfEntityCircle en,
                                     ref List<TblBgiEntityCircle> listCircle)
        {
            TblBgiEntityCircle ec = new TblBgiEntityCircle(entityID, bgiID);
            ec.Center = Value3DToCoordinate(en.Center);
            ec.Radius = en.Radius;
            listCircle.Add(ec);
        }

        /// <summary>
        /// Stores an arc as a line row: start and end points are computed from the centre, radius
        /// and angles, which are passed straight to Math.Cos and Math.Sin as radians. The arc's
        /// sweep goes into the bulge.
        /// </summary>
        static void RegisterEnArc(int bgiID, int entityID,
                                  DxfEntityArc en,
                                  ref List<TblBgiEntityLine> listLine)
        {
            var startPoint = Value3D.Empty;
            startPoint.X = en.Center.X +
                           Math.Cos(en.StartAngle) * en.Radius;
            startPoint.Y = en.Center.Y +
                           Math.Sin(en.StartAngle) * en.Radius;

            var endPoint = Value3D.Empty;
            endPoint.X = en.Center.X +
                         Math.Cos(en.EndAngle) * en.Radius;
            endPoint.Y = en.Center.Y +
                         Math.Sin(en.EndAngle) * en.Radius;

            // The bulge is the tangent of a quarter of the normalized sweep, negated. For an arc
            // from 0 to π/2 the sweep is π/2, so the bulge is -tan(π/8), about -0.414. Polyline
            // vertex bulges are negated the same way in RegisterPolyVartex.
            double bulge = -Math.Tan((double)(Angle.Normalization((Angle)(en.EndAngle - en.StartAngle)) / (Angle)4.0));

            TblBgiEntityLine el = new TblBgiEntityLine(entityID, bgiID);
            // Both end points take the centre's Z, because the end points are built from X and Y
            // only.
            if (en.Center.HasZ)
            {
                // Coordinate takes Y before X, matching Value3DToCoordinate.
                el.P1 = new Coordinate(startPoint.Y, startPoint.X, en.Center.Z);
                el.P2 = new Coordinate(endPoint.Y, endPoint.X, en.Center.Z);
            }
            else
            {
                el.P1 = new Coordinate(startPoint.Y, startPoint.X, Distance.DataEmpty);
                el.P2 = new Coordinate(endPoint.Y, endPoint.X, Distance.DataEmpty);
            }
            el.Bulge = bulge;
            listLine.Add(el);
        }

        static void RegisterEnLine(int bgiID, int entityID,
                                   DxfEntityLine en,
                                   ref List<TblBgiEntityLine> listLine)
        {
            TblBgiEntityLine life = new TblBgiEntityLine(entityID, bgiID);
            life.P1 = Value3DToCoordinate(en.P1);
            life.P2 = Value3DToCoordinate(en.P2);
            // A straight line shares the arc table layout, and bulge 0 marks it as straight.
            life.Bulge = 0;
            listLine.Add(life);
        }

        static void RegisterEnText(int bgiID, int entityID,
                                   DxfEntityText en,
                                   ref List<TblBgiEntityText> listText)
        {
            TblBgiEntityText te = new TblBgiEntityText(entityID, bgiID);
            te.BasePoint = Value3DToCoordinate(en.BasePoint);
            te.Height = en.Height;
            // Vertical alignment chooses the row and horizontal alignment the column; any HAlign
            // other than Center or Right falls to Left. Example: Top with Right gives TopRight.
            Cad.CadTextEntity.AnchorPosition position;
            switch (en.VAlign)
            {
                case DxfTextVAlign.Top:
                    position = (en.HAlign == DxfTextHAlign.Center)
                               ? Cad.CadTextEntity.AnchorPosition.TopCenter
                               : ((en.HAlign == DxfTextHAlign.Right)
                                  ? Cad.CadTextEntity.AnchorPosition.TopRight
                                  : Cad.CadTextEntity.AnchorPosition.TopLeft);
                    break;
                case DxfTextVAlign.Middle:
                    position = (en.HAlign == DxfTextHAlign.Center)
                               ? Cad.CadTextEntity.AnchorPosition.MiddleCenter
                               : ((en.HAlign == DxfTextHAlign.Right)
                                  ? Cad.CadTextEntity.AnchorPosition.MiddleRight
                                  : Cad.CadTextEntity.AnchorPosition.MiddleLeft);
                    break;
                // Baseline text is anchored the same as Middle, because the anchor set has no
                // baseline row.
                case DxfTextVAlign.Baseline:
                    position = (en.HAlign == DxfTextHAlign.Center)
                               ? Cad.CadTextEntity.AnchorPosition.MiddleCenter
                               : ((en.HAlign == DxfTextHAlign.Right)
                                  ? Cad.CadTextEntity.AnchorPosition.MiddleRight
                                  : Cad.CadTextEntity.AnchorPosition.MiddleLeft);
                    break;
                // Every other vertical alignment, bottom included, uses the bottom row.
                default:
                    position = (en.HAlign == DxfTextHAlign.Center)
                               ? Cad.CadTextEntity.AnchorPosition.BottomCenter
                               : ((en.HAlign == DxfTextHAlign.Right)
                                  ? Cad.CadTextEntity.AnchorPosition.BottomRight
                                  : Cad.CadTextEntity.AnchorPosition.BottomLeft);
                    break;
            }
            te.Anchor = position;
            te.RotationAngle = en.RotationAngle;
            te.Text = en.Text;
            listText.Add(te);
        }

        static void RegisterEnPolyline(int bgiID, int entityID,
                                       DxfEntityPolyline en,
                                       ref List<TblBgiEntityPolyline> listPolyline,
                                       ref List<TblBgiPolylineVertex> listPolyVertex)
        {
            TblBgiEntityPolyline tblBgiEntityPolyline = new TblBgiEntityPolyline(entityID, bgiID);

            // Only the Closed bit of the flags is kept.
            tblBgiEntityPolyline.Closed = ((en.Flags & DxfPolylineFlags.Closed) != 0);

            // VOrder numbers vertices from 0 in file order, which keeps their sequence once they
            // are mixed with other polylines' vertices in the shared list.
            int order = 0;
            foreach (var v in en.Vertices)
            {
                RegisterPolyVartex(bgiID, entityID, v, order, ref listPolyVertex);
                order++;
            }
            listPolyline.Add(tblBgiEntityPolyline);
        }

        static void RegisterPolyVartex(int bgiID, int entityID,
                                       DxfVertex v, int order,
                                       ref List<TblBgiPolylineVertex> listPolyVertex)
        {
            // The constructor takes bgiID before entityID here, the reverse of the other row
            // types.
            TblBgiPolylineVertex pv = new TblBgiPolylineVertex(bgiID, entityID);
            pv.VOrder = order;
            pv.P = Value3DToCoordinate(v.P);
            // The bulge sign is flipped for the CAD side, consistent with the arc bulge in
            // RegisterEnArc.
            pv.Bulge = -v.Bulge;
            listPolyVertex.Add(pv);
        }

        #region AddToDB

        /// <summary>
        /// Flushes each buffered table in one call, polylines before their vertices. Base entity
        /// rows are not here because RegisterEnBase has already written them.
        /// </summary>
        static void AddToDB(DBConnection conDB, EntityTools input)
        {
            TblBgiEntityCircle.AddToDB(conDB, input.ListTblBgiEntityCircle);
            TblBgiEntityLine.AddToDB(conDB, input.ListTblBgiEntityLine);
            TblBgiEntityPoint.AddToDB(conDB, input.ListTblBgiEntityPoint);
            TblBgiEntityPolyline.AddToDB(conDB, input.ListTblBgiEntityPolyline);
            TblBgiEntityText.AddToDB(conDB, input.ListTblBgiEntityText);
            TblBgiPolylineVertex.AddToDB(conDB, input.ListTblBgiPolyVertex);
        }

        #endregion

        /// <summary>
        /// Maps written/totalRecords onto 25–100 and calls the callback only when the whole-number
        /// value changes, so a large import reports about 75 times, not once per record.
        /// </summary>
        static void UpdateProgress(ImportProgressDelegate progressCallback,
                                   int written, int totalRecords, ref int progress)
        {
            // Example: 50 of 200 records gives 50/200 × 75 = 18.75, truncated to 18, plus 25 = 43.
            int newProgress = (int)(((double)written / totalRecords) * 75) + RatioOfRead;
            if (newProgress != progress)
            {
                progress = newProgress;
                // A null callback is allowed; progress is still tracked so the return value of
                // RegisterLayers stays meaningful.
                progressCallback?.Invoke(progress);
            }
        }

        /// <summary>
        /// Swaps the axes: DXF X goes to Coordinate's second argument and Y to its first, matching
        /// GetEntityPolyline, which builds Value3D from E then N. A missing Z becomes
        /// Distance.DataEmpty.
        /// </summary>
        static Coordinate Value3DToCoordinate(Value3D input)
        {
            if (input.HasZ)
            {
                return new Coordinate(input.Y, input.X, input.Z);
            }
            else
            {
                return new Coordinate(input.Y, input.X, Distance.DataEmpty);
            }
        }

        //----------
        // Convert
        //----------

        internal static int DxfToCadColorCode(DxfColorCode dxfColor)
        {
            // BYLAYER becomes 0 and values 0–255 pass through unchanged. Anything else, including
            // BYBLOCK when it lies outside that range, becomes 7. Example: 300 gives 7.
            int cadColor = 7;
            if (dxfColor == DxfColorCode.BYLAYER)
            {
                cadColor = 0;
            }
            else if (((int)dxfColor >= 0)
                     && ((int)dxfColor <= 255))
            {
                cadColor = (int)dxfColor;
            }

            return cadColor;
        }

        internal static int DxfToCadLineStyle(DxfLineStyle dxfStyle)
        {
            // BYLAYER becomes 0 and styles 1–9 pass through. Anything else becomes 1, the same
            // value a SOLID style would give if its code is 1.
            int lineStyle = 1;
            if (dxfStyle == DxfLineStyle.BYLAYER)
            {
                lineStyle = 0;
            }
            else if ((int)dxfStyle >= 1
                     && (int)dxfStyle <= 9)
            {
                lineStyle = (int)dxfStyle;
            }

            return lineStyle;
        }

        /// <summary>
        /// Throws for any type it does not list, which is what rejects unsupported entities before
        /// any of their rows are written.
        /// </summary>
        static int DxfToCadEntityType(DxfEntityType dxfType)
        {
            int entityType = -1;

            switch (dxfType)
            {
                case DxfEntityType.POINT:
                    entityType = 0;
                    break;
                case DxfEntityType.CIRCLE:
                    entityType = 4;
                    break;
                case DxfEntityType.ARC:
                    // Arcs share the line code 1, because RegisterEnArc stores them as a bulged
                    // line.
                    entityType = 1;
                    break;
                case DxfEntityType.LINE:
                    entityType = 1;
                    break;
                case DxfEntityType.TEXT:
                    entityType = 6;
                    break;
                case DxfEntityType.POLYLINE:
                    entityType = 2;
                    break;
                default:
                    throw new NotSupportedException();
            }

            return entityType;
        }

        /// <summary>
        /// Unlike the CAD mapping, this one also accepts LWPOLYLINE and SPLINE as source types, so
        /// a written entity can keep a source type different from its stored type.
        /// </summary>
        static int DxfToSrcEntityType(DxfEntityType dxfType)
        {
            switch (dxfType)
            {
                case DxfEntityType.ARC:
                    return (int)SrcEntityType.Arc;
                case DxfEntityType.CIRCLE:
                    return (int)SrcEntityType.Circle;
                case DxfEntityType.LINE:
                    return (int)SrcEntityType.Line;
                case DxfEntityType.POINT:
                    return (int)SrcEntityType.Point;
                case DxfEntityType.POLYLINE:
                    return (int)SrcEntityType.Polyline;
                case DxfEntityType.TEXT:
                    return (int)SrcEntityType.Text;
                case DxfEntityType.LWPOLYLINE:
                    return (int)SrcEntityType.LwPolyline;
                case DxfEntityType.SPLINE:
                    return (int)SrcEntityType.Spline;
                default:
                    throw new NotSupportedException();
            }
        }

        //--------------------------
        // Extract block entities
        //--------------------------

        static List<DxfEntityBase> ExpandEntities(DxfInfo dxfInfo,
                                                  DxfEntityInsert ie)
        {
            // Starts expansion of a top-level INSERT with an empty active-block set.
            return ExpandEntities(dxfInfo, ie, new HashSet<string>());
        }

        /// <summary>
        /// Returns flattened, transformed copies of the block's entities for one INSERT. Nested
        /// INSERTs are expanded first by CopyEntities, in the nested block's own coordinates, so
        /// this level's transform is applied to everything exactly once more. The result never
        /// contains INSERT entries.
        /// </summary>
        private static List<DxfEntityBase> ExpandEntities(DxfInfo dxfInfo,
                                                          DxfEntityInsert ie,
                                                          HashSet<string> activeBlocks)
        {
            var ret = new List<DxfEntityBase>();
            // A missing block or a block already on the current path gives an empty list, which
            // ends cycles such as A inserting B inserting A.
            if (!dxfInfo.BlocksSection.Blocks.ContainsKey(ie.BlockName)
                || !activeBlocks.Add(ie.BlockName))
            {
                return ret;
            }

            DxfBlock block = dxfInfo.BlocksSection.Blocks[ie.BlockName];

            CopyEntities(dxfInfo, ie, block, activeBlocks, ref ret);
            // The name is released before transforming so a later sibling INSERT of the same block
            // expands again.
            activeBlocks.Remove(ie.BlockName);

            TransformEntities(ie, block, ref ret);

            return ret;
        }

        /// <summary>
        /// Overload that starts from an empty active-block set.
        /// </summary>
        static void CopyEntities(DxfInfo dxfInfo,
                                 DxfEntityInsert ie,
                                 DxfBlock block,
                                 ref List<DxfEntityBase> list)
        {
            CopyEntities(dxfInfo, ie, block, new HashSet<string>(), ref list);
        }

        /// <summary>
        /// Builds a new object from each supported block entity through its type's constructor and
        /// resolves its layer and BYBLOCK properties against the inserting INSERT. Types other than
        /// insert, point, line, polyline, circle, arc and text are dropped here.
        /// </summary>
        private static void CopyEntities(DxfInfo dxfInfo,
                                         DxfEntityInsert ie,
                                         DxfBlock block,
                                         HashSet<string> activeBlocks,
                                         ref List<DxfEntityBase> list)
        {
            foreach (var item in block.Entities)
            {
                if (item.EntityType == DxfEntityType.INSERT)
                {
                    // A nested INSERT is resolved against the outer INSERT before its own
                    // expansion, so its layer-"0" children end up on the outermost non-"0" layer.
                    var insert = new DxfEntityInsert((DxfEntityInsert)item);
                    ResolveDependency(dxfInfo, ie, insert);
                    list.AddRange(ExpandEntities(dxfInfo, insert, activeBlocks));
                }
                else if (item.EntityType == DxfEntityType.POINT)
                {
                    var point = new DxfEntityPoint((DxfEntityPoint)item);
                    ResolveDependency(dxfInfo, ie, point);
                    list.Add(point);
                }
                else if (item.EntityType == DxfEntityType.LINE)
                {
                    var line = new DxfEntityLine((DxfEntityLine)item);
                    ResolveDependency(dxfInfo, ie, line);
                    list.Add(line);
                }
                else if (item.EntityType == DxfEntityType.POLYLINE)
                {
                    var polyline = new DxfEntityPolyline((DxfEntityPolyline)item);
                    ResolveDependency(dxfInfo, ie, polyline);
                    list.Add(polyline);
                }
                else if (item.EntityType == DxfEntityType.CIRCLE)
                {
                    var circle = new DxfEntityCircle((DxfEntityCircle)item);
                    ResolveDependency(dxfInfo, ie, circle);
                    list.Add(circle);
                }
                else if (item.EntityType == DxfEntityType.ARC)
                {
                    var arc = new DxfEntityArc((DxfEntityArc)item);
                    ResolveDependency(dxfInfo, ie, arc);
                    list.Add(arc);
                }
                else if (item.EntityType == DxfEntityType.TEXT)
                {
                    var text = new DxfEntityText((DxfEntityText)item);
                    ResolveDependency(dxfInfo, ie, text);
                    list.Add(text);
                }
            }
        }

        /// <summary>
        /// Applies the usual DXF inheritance for entities inside a block. Layer "0" is replaced by
        /// the INSERT's layer, and BYBLOCK style or colour is replaced by the values of the
        /// INSERT's layer (not the INSERT's own colour).
        /// </summary>
        static void ResolveDependency(DxfInfo dxfInfo,
                                      DxfEntityInsert ie,
                                      DxfEntityBase entity)
        {
            //Recover layer
            if (entity.LayerName == "0")
            {
                entity.LayerName = ie.LayerName;
            }

            //Recover colorCode
            if (entity.LineStyle == DxfLineStyle.BYBLOCK
                || entity.ColorCode == DxfColorCode.BYBLOCK)
            {
                // The layer is fetched only when a BYBLOCK value needs it, and it must exist in
                // the table.
                DxfLayer layer = dxfInfo.TablesSection.Layers[ie.LayerName];

                if (entity.LineStyle == DxfLineStyle.BYBLOCK)
                {
                    entity.LineStyle = layer.LineStyle;
                }
                if (entity.ColorCode == DxfColorCode.BYBLOCK)
                {
                    entity.ColorCode = layer.ColorCode;
                }
            }
        }

        /// <summary>
        /// Moves each entity from block space to drawing space: subtract the block base point,
        /// scale per axis, rotate by the insert angle, then add the insertion point. Example with
        /// no rotation: base (1,1), point (3,1), scale (2,3), insertion (10,5) gives (2,0), then
        /// (4,0), then (14,5).
        /// </summary>
        static void TransformEntities(DxfEntityInsert ie,
                                      DxfBlock block,
                                      ref List<DxfEntityBase> list)
        {
            foreach (var item in list)
            {
                if (item.EntityType == DxfEntityType.POINT)
                {
                    var point = (DxfEntityPoint)item;
                    point.P = ((point.P - block.BasePoint) * ie.ScaleFactor)
                               .Rotate(ie.RotationAngle)
                               + ie.InsertionPoint;
                }
                else if (item.EntityType == DxfEntityType.LINE)
                {
                    var line = (DxfEntityLine)item;
                    line.P1 = ((line.P1 - block.BasePoint) * ie.ScaleFactor)
                               .Rotate(ie.RotationAngle)
                               + ie.InsertionPoint;
                    line.P2 = ((line.P2 - block.BasePoint) * ie.ScaleFactor)
                               .Rotate(ie.RotationAngle)
                               + ie.InsertionPoint;
                }
                else if (item.EntityType == DxfEntityType.POLYLINE)
                {
                    var polyline = (DxfEntityPolyline)item;
                    // With unequal X and Y scale, an arc segment would no longer be circular, so
                    // every bulge is set to 0 and the segments become straight.
                    var isNonUniformScale = ie.ScaleFactor.X != ie.ScaleFactor.Y;
                    foreach (DxfVertex v in polyline.Vertices)
                    {
                        v.P = ((v.P - block.BasePoint) * ie.ScaleFactor)
                               .Rotate(ie.RotationAngle)
                               + ie.InsertionPoint;
                        if (isNonUniformScale)
                        {
                            v.Bulge = 0.0;
                        }
                    }
                }
                else if (item.EntityType == DxfEntityType.CIRCLE)
                {
                    var circle = (DxfEntityCircle)item;
                    circle.Center = ((circle.Center - block.BasePoint) * ie.ScaleFactor)
                               .Rotate(ie.RotationAngle)
                               + ie.InsertionPoint;
                    // A circle cannot represent unequal axes, so the smaller scale factor magnitude
                    // is applied. For scale (2, 3), the radius is doubled.
                    circle.Radius *= Math.Min(Math.Abs(ie.ScaleFactor.X), Math.Abs(ie.ScaleFactor.Y));
                }
                else if (item.EntityType == DxfEntityType.ARC)
                {
                    var arc = (DxfEntityArc)item;
                    arc.Center = ((arc.Center - block.BasePoint) * ie.ScaleFactor)
                               .Rotate(ie.RotationAngle)
                               + ie.InsertionPoint;

                    //Adjust angles
                    arc.StartAngle = (double)Angle.Normalization((Angle)(ie.RotationAngle + arc.StartAngle));

                    arc.EndAngle = (double)Angle.Normalization((Angle)(ie.RotationAngle + arc.EndAngle));

                    // As with circles, the smaller of the two scale factor magnitudes sets the
                    // radius. Start and end angles are only rotated, not adjusted for non-uniform scale.
                    arc.Radius *= Math.Min(Math.Abs(ie.ScaleFactor.X), Math.Abs(ie.ScaleFactor.Y));
                }
                else if (item.EntityType == DxfEntityType.TEXT)
                {
                    var text = (DxfEntityText)item;
                    text.BasePoint = ((text.BasePoint - block.BasePoint) * ie.ScaleFactor)
                               .Rotate(ie.RotationAngle)
                               + ie.InsertionPoint;
                    text.RotationAngle = (double)Angle.Normalization((Angle)(ie.RotationAngle + text.RotationAngle));

                    // With uniform scale the height simply scales by it.
                    if (ie.ScaleFactor.X == ie.ScaleFactor.Y)
                    {
                        text.Height *= ie.ScaleFactor.Y;
                    }
                    else
                    {
                        // Otherwise the height scales by the length of the text's up direction
                        // after scaling. With no rotation the angle is π/2, so u = 0 and v = sy,
                        // and the height is multiplied by |sy|.
                        double angle = ie.RotationAngle + Math.PI / 2;
                        double u = ie.ScaleFactor.X * Math.Cos(angle);
                        double v = ie.ScaleFactor.Y * Math.Sin(angle);
                        text.Height *= Math.Sqrt(u * u + v * v);
                    }
                }
            }
        }

        #region 境界点の記録

        /// <summary>
        /// 境界線の登録
        /// </summary>
        public static void AddBoundaryPoints(DBConnection dbConnection,
                                             DbSurfaces surfaces, DbSurface surface,
                                             List<DbSurfacePnts> surfacePnts,
                                             List<DbSurfaceFaces> surfaceFaces)
        {
            // Only when some face edge is shared with no other face is a new Bgi polyline written;
            // otherwise nothing is added.
            var boundaryLists = FindBoundaryLine(surfacePnts, surfaceFaces);
            if (boundaryLists != null)
            {
                // The list is non-null only after at least one edge was added, which
                // ConvertToSurfacesPnts needs because it reads the first element.
                List<DbSurfacePnts> surfacePnts2 = ConvertToSurfacesPnts(boundaryLists);
                AddEntityPolyline(dbConnection, surfaces, surface, surfacePnts2);
            }
        }

        #region ライン取得

        /// <summary>
        /// One boundary edge, held as its two end points.
        /// </summary>
        class FindLineData
        {
            public FindLineData(DbSurfacePnts surfacePnts1, DbSurfacePnts surfacePnts2)
            {
                this.SurfacePnts1 = surfacePnts1;
                this.SurfacePnts2 = surfacePnts2;
            }

            public DbSurfacePnts SurfacePnts1 { get; protected set; }

            public DbSurfacePnts SurfacePnts2 { get; protected set; }
        }

        /// <summary>
        /// Checks all three edges of every triangle. An edge belongs to the boundary when no other
        /// face contains both of its end-point IDs. An inner edge is shared by two faces and never
        /// added, while each outer edge is added once. Returns null if no edge qualifies.
        /// </summary>
        static List<FindLineData> FindBoundaryLine(List<DbSurfacePnts> surfacePnts,
                                                   List<DbSurfaceFaces> surfaceFaces)
        {
            List<FindLineData> boundaryLists = null;

            foreach (var item in surfaceFaces)
            {
                FindBoundaryPoints(item,
                                   item.Coord1ID, item.Coord2ID,
                                   surfacePnts, surfaceFaces,
                                   ref boundaryLists);

                FindBoundaryPoints(item,
                                   item.Coord2ID, item.Coord3ID,
                                   surfacePnts, surfaceFaces,
                                   ref boundaryLists);

                FindBoundaryPoints(item,
                                   item.Coord1ID, item.Coord3ID,
                                   surfacePnts, surfaceFaces,
                                   ref boundaryLists);
            }

            return boundaryLists;
        }

        /// <summary>
        /// Adds the edge from checkStartID to checkEndID to boundaryLists when no other face has
        /// both IDs, creating the list on the first hit.
        /// </summary>
        static void FindBoundaryPoints(DbSurfaceFaces item,
                                       int checkStartID, int checkEndID,
                                       List<DbSurfacePnts> surfacePnts,
                                       List<DbSurfaceFaces> surfaceFaces,
                                       ref List<FindLineData> boundaryLists)
        {
            List<DbSurfaceFaces> find = FindItems(item,
                                                  checkStartID, checkEndID,
                                                  surfaceFaces);

            if (find == null || find.Count == 0)
            {
                // End points are looked up by ID, so both edges touching a point refer to the
                // object that Find returns for that ID; ConvertToSurfacesPnts chains edges by
                // comparing these.
                DbSurfacePnts pnt1 = surfacePnts.Find(input => input.ID == checkStartID);
                DbSurfacePnts pnt2 = surfacePnts.Find(input => input.ID == checkEndID);
                var temp = new FindLineData(pnt1, pnt2);

                if (boundaryLists == null)
                {
                    boundaryLists = new List<FindLineData>();
                }
                boundaryLists.Add(temp);
            }
        }

        /// <summary>
        /// Returns the faces other than item that contain both IDs. Faces holding the start ID are
        /// found first, then narrowed to those also holding the end ID.
        /// </summary>
        static List<DbSurfaceFaces> FindItems(DbSurfaceFaces item,
                                              int checkStartID,
                                              int checkEndID,
                                              List<DbSurfaceFaces> surfaceFaces)
        {
            List<DbSurfaceFaces> picksStart = surfaceFaces.FindAll(input =>
                input.Coord1ID == checkStartID
                || input.Coord2ID == checkStartID
                || input.Coord3ID == checkStartID);
            // Removing the face itself keeps it from counting as its own neighbour.
            picksStart?.Remove(item);

            if (picksStart == null)
            {
                return null;
            }

            return picksStart.FindAll(input =>
                input.Coord1ID == checkEndID
                || input.Coord2ID == checkEndID
                || input.Coord3ID == checkEndID);
        }

        /// <summary>
        /// Flattens edges to their end points without ordering them, so every boundary point
        /// appears once for each edge that touches it.
        /// </summary>
        static List<DbSurfacePnts> ConvertToSurfacesPntsDebug(List<FindLineData> boundaryLists)
        {
            List<DbSurfacePnts> list = new List<DbSurfacePnts>();

            foreach (var item in boundaryLists)
            {
                list.Add(item.SurfacePnts1);
                list.Add(item.SurfacePnts2);
            }

            return list;
        }

        /// <summary>
        /// Orders the unordered boundary edges into a point chain. It starts from the first edge
        /// and repeatedly appends the far end of a remaining edge that touches the current end.
        /// Example: edges (A,B), (C,B), (C,A) give A, B, C, A, so a closed loop ends on its start.
        /// Only the chain connected to the first edge is returned.
        /// </summary>
        static List<DbSurfacePnts> ConvertToSurfacesPnts(List<FindLineData> boundaryLists)
        {
            List<FindLineData> pool = new List<FindLineData>(boundaryLists);

            FindLineData firstItem = pool[0];
            pool.RemoveAt(0);
            // At most one edge is used per pass, so count passes are enough to use every remaining
            // edge once.
            int count = pool.Count;

            var list = new List<DbSurfacePnts>();
            list.Add(firstItem.SurfacePnts1);
            list.Add(firstItem.SurfacePnts2);

            DbSurfacePnts findItem = firstItem.SurfacePnts2;

            for (int index = 0; index < count; ++index)
            {
                var findItemList = pool.FindAll(input => input.SurfacePnts1 == findItem || input.SurfacePnts2 == findItem);

                // A null result means no remaining edge touches the current end; the pass adds
                // nothing, and later passes look for the same point again.
                var item = findItemList.Find(0);
                if (item != null)
                {
                    // Whichever end differs from the current point is appended and becomes the new
                    // current point, so edges may be stored in either direction.
                    if (item.SurfacePnts1 != findItem)
                    {
                        list.Add(item.SurfacePnts1);
                        findItem = item.SurfacePnts1;

                        pool.Remove(item);
                    }
                    else if (item.SurfacePnts2 != findItem)
                    {
                        list.Add(item.SurfacePnts2);
                        findItem = item.SurfacePnts2;

                        pool.Remove(item);
                    }
                }
            }

            return list;
        }

        #endregion

        #region 境界点取得

        /// <summary>
        /// A surface point with the number of faces that use it; Length is scratch space for
        /// distance sorting.
        /// </summary>
        class FindCountData
        {
            public FindCountData(int count, DbSurfacePnts surfacePnts)
            {
                this.Count = count;
                this.SurfacePnts = surfacePnts;
            }

            public int Count { get; private set; }

            /// <summary>
            /// Set by FindNearPoint(checkData, list) each time the point is measured. Once a point
            /// is taken into the walk it is no longer measured, so its Length then holds the step
            /// used to reach it.
            /// </summary>
            public double Length { get; set; }

            public DbSurfacePnts SurfacePnts { get; private set; }
        }

        /// <summary>
        /// Picks candidate boundary points by face count: points used by 1 to 3 faces are kept, and
        /// unused points are dropped. Among points that have another candidate within 0.001
        /// horizontally, those with more than 2 faces are then removed. Returns null when either
        /// list is null.
        /// </summary>
        static List<FindCountData> FindBoundaryPoints(List<DbSurfacePnts> surfacePnts,
                                                      List<DbSurfaceFaces> surfaceFaces)
        {
            if (surfacePnts == null || surfaceFaces == null)
            {
                return null;
            }

            List<FindCountData> boundaryPointsTemp = new List<FindCountData>();

            foreach (var item in surfacePnts)
            {
                CheckData(item, surfaceFaces, ref boundaryPointsTemp);
            }

            var temp01 = new List<FindCountData>();
            foreach (var item in boundaryPointsTemp)
            {
                if (item.Count != 0 && item.Count <= 3)
                {
                    temp01.Add(item);
                }
            }

            var temp02 = new List<FindCountData>();
            foreach (var item in temp01)
            {
                // FindNearPoint with a tolerance returns the first other candidate closer than
                // 0.001 and not at distance 0; both points of such a pair are collected.
                FindCountData nearPoint = FindNearPoint(item, temp01,
                    (Distance)0.001);

                if (nearPoint != null)
                {
                    temp02.Add(item);
                    temp02.Add(nearPoint);
                }
            }

            foreach (var item in temp02)
            {
                // Only the pair members with more than two faces are removed, so a close pair
                // where both points have 1 or 2 faces is kept in full.
                if (item.Count > 2)
                {
                    temp01.Remove(item);
                }
            }

            return temp01;
        }

        /// <summary>
        /// Counts the faces that use the point and records that count; any null argument adds
        /// nothing.
        /// </summary>
        static void CheckData(DbSurfacePnts checkData,
                              List<DbSurfaceFaces> surfaceFaces,
                              ref List<FindCountData> countData)
        {
            if (checkData == null
                || surfaceFaces == null
                || countData == null)
            {
                return;
            }

            List<DbSurfaceFaces> find = surfaceFaces.FindAll(input =>
                input.Coord1ID == checkData.ID
                || input.Coord2ID == checkData.ID
                || input.Coord3ID == checkData.ID);

            if (find != null)
            {
                countData.Add(new FindCountData(find.Count, checkData));
            }
        }

        /// <summary>
        /// Returns the first point in list order, not the nearest, that lies within parameter of
        /// checkData. Points with the same ID, and points at distance exactly 0, are skipped.
        /// </summary>
        static FindCountData FindNearPoint(FindCountData checkData,
                                           List<FindCountData> boundaryPointsTemp,
                                           Distance parameter)
        {
            foreach (var item in boundaryPointsTemp)
            {
                if (checkData.SurfacePnts.ID == item.SurfacePnts.ID)
                {
                    continue;
                }

                Distance dist = checkData.SurfacePnts.Coord.CalcHorizontalDistance(item.SurfacePnts.Coord);

                if (dist < parameter &&
                    dist != (Distance)0.0)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Orders boundary points by a greedy walk. It starts at the lowest-ID point used by one
        /// face, or else by two, then repeatedly steps to a near point, preferring one that shares
        /// a face with the current point. CheckLastData then trims the end of the walk.
        /// </summary>
        static List<DbSurfacePnts> Sort(List<FindCountData> boundaryPointsInput,
                                        List<DbSurfaceFaces> surfaceFaces)
        {
            if (boundaryPointsInput == null || surfaceFaces == null)
            {
                return null;
            }

            //1件のものと、2件の境界点の限定と,
            FindCountData nearPoint = null;

            var boundaryPoints = new List<FindCountData>();
            var boundaryPointsTemp = new List<FindCountData>(boundaryPointsInput);
            // Points used by one or two faces are preferred as starts; SortCountIndID puts all
            // one-face points first, each group sorted by ID.
            List<FindCountData> startPoints = boundaryPointsInput.FindAll(input => input.Count == 1
                || input.Count == 2);
            if (startPoints == null)
            {
                startPoints = new List<FindCountData>();
                startPoints.Add(boundaryPointsInput.Find(0));
            }
            else
            {
                startPoints = SortCountIndID(startPoints);
            }

            FindCountData firstPoint = startPoints.Find(0);

            // The start is not removed from boundaryPointsTemp, so the walk can return to it; that
            // return is what CheckLastData treats as a closed loop.
            boundaryPoints.Add(firstPoint);
            nearPoint = firstPoint;
            GetNearPointMain(ref nearPoint,
                             ref boundaryPoints,
                             ref boundaryPointsTemp,
                             surfaceFaces);

            // One more step is tried for each input point other than the start, so the walk has at
            // most one step per point. A step that finds nothing leaves the current point
            // unchanged.
            foreach (var item in boundaryPointsInput)
            {
                if (item.SurfacePnts.ID != firstPoint.SurfacePnts.ID)
                {
                    GetNearPointMain(ref nearPoint,
                                     ref boundaryPoints,
                                     ref boundaryPointsTemp,
                                     surfaceFaces);
                }
            }

            return CheckLastData(boundaryPoints, firstPoint);
        }

        /// <summary>
        /// Returns the one-face points sorted by ID, followed by the two-face points sorted by ID;
        /// points with other counts are left out.
        /// </summary>
        static List<FindCountData> SortCountIndID(List<FindCountData> startPoints)
        {
            var sorts = new List<FindCountData>();

            List<FindCountData> oneBoundaryPoints = startPoints.FindAll(input => input.Count == 1);
            if (oneBoundaryPoints != null)
            {
                oneBoundaryPoints.Sort(ComparsionByID);
                sorts.AddRange(oneBoundaryPoints);
            }

            List<FindCountData> twoBoundaryPoints = startPoints.FindAll(input => input.Count == 2);
            if (twoBoundaryPoints != null)
            {
                twoBoundaryPoints.Sort(ComparsionByID);
                sorts.AddRange(twoBoundaryPoints);
            }

            return sorts;
        }

        /// <summary>
        /// Compares by the sign of the ID difference; equal IDs compare as 0.
        /// </summary>
        static int ComparsionByID(FindCountData lhs, FindCountData rhs)
        {
            int delta = lhs.SurfacePnts.ID - rhs.SurfacePnts.ID;

            if (delta < 0)
            {
                return -1;
            }
            else if (delta > 0)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Advances the walk by one step. The chosen point becomes checkData, is appended to
        /// boundaryPoints and is removed from the candidates so it is not visited again. When no
        /// point is chosen, nothing changes.
        /// </summary>
        static void GetNearPointMain(ref FindCountData checkData,
                                     ref List<FindCountData> boundaryPoints,
                                     ref List<FindCountData> boundaryPointsTemp,
                                     List<DbSurfaceFaces> surfaceFaces)
        {
            List<FindCountData> nearPoints = FindNearPoint(checkData, boundaryPointsTemp);
            FindCountData nextpoint = GetNearPoint(checkData, nearPoints, surfaceFaces);
            if (nextpoint != null)
            {
                checkData = nextpoint;
                boundaryPoints.Add(nextpoint);
                boundaryPointsTemp.Remove(checkData);
            }
        }

        /// <summary>
        /// Returns every other candidate except those at distance 0, sorted nearest first. As a
        /// side effect it overwrites each one's Length with its distance from checkData.
        /// </summary>
        static List<FindCountData> FindNearPoint(FindCountData checkData,
                                                 List<FindCountData> surfacePnts)
        {
            if (checkData == null || surfacePnts == null)
            {
                return null;
            }

            List<FindCountData> nearPoints = new List<FindCountData>();

            foreach (var item in surfacePnts)
            {
                if (checkData.SurfacePnts.ID != item.SurfacePnts.ID)
                {
                    Distance dist = checkData.SurfacePnts.Coord.CalcHorizontalDistance(item.SurfacePnts.Coord);
                    if (dist != (Distance)0.0)
                    {
                        // Length is stored on the shared object, so the value left there depends
                        // on the last point that measured it.
                        item.Length = dist;
                        nearPoints.Add(item);
                    }
                }
            }

            nearPoints.Sort(ComparsionByDist);

            return nearPoints;
        }

        static int ComparsionByDist(FindCountData lhs, FindCountData rhs)
        {
            double delta = lhs.Length - rhs.Length;

            if (delta < 0)
            {
                return -1;
            }
            else if (delta > 0)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Among the five nearest candidates, returns the first one that shares a face with the
        /// current point. If none does, it returns the nearest, which keeps the walk moving across
        /// gaps in the mesh.
        /// </summary>
        static FindCountData GetNearPoint(FindCountData checkData,
                                          List<FindCountData> nearPoints,
                                          List<DbSurfaceFaces> surfaceFaces)
        {
            if (nearPoints == null || checkData == null)
            {
                return null;
            }

            int checkID = checkData.SurfacePnts.ID;
            var currentPoints = surfaceFaces.FindAll(input =>
                input.Coord1ID == checkID
                || input.Coord2ID == checkID
                || input.Coord3ID == checkID);

            if (currentPoints == null)
            {
                return nearPoints[0];
            }

            // Only the five nearest are checked. Example: if the 2nd and 4th nearest share a face
            // with the current point, the 2nd is chosen even though the 1st is closer.
            for (int index = 0; index < 5; ++index)
            {
                int nextPointID;
                FindCountData item = nearPoints.Find(index);
                if (item == null)
                {
                    break;
                }
                else
                {
                    nextPointID = item.SurfacePnts.ID;
                }

                if (currentPoints.Find(input =>
                    nextPointID == input.Coord1ID
                    || nextPointID == input.Coord2ID
                    || nextPointID == input.Coord3ID) != null)
                {
                    return item;
                }
            }

            //Not Find
            return nearPoints[0];
        }

        /// <summary>
        /// Converts the walk to surface points and decides whether to keep its last point, judging
        /// it by the step length stored in Length.
        /// </summary>
        static List<DbSurfacePnts> CheckLastData(List<FindCountData> boundaryPoints,
                                                 FindCountData startPoint)
        {
            var list = new List<DbSurfacePnts>();
            foreach(var item in boundaryPoints)
            {
                list.Add(item.SurfacePnts);
            }

            //当初の起点と、到達した起点が違った場合、最終点は削除する
            FindCountData lastPoint = boundaryPoints.Find(boundaryPoints.Count - 1);
            if (lastPoint != null)
            {
                if (startPoint != lastPoint)
                {
                    list.RemoveAt(list.Count - 1);
                }
                else
                {
                    //最後のデータの飛距離が、大きい場合
                    Distance maxLength = -1;
                // The largest step is taken over every point except those with the last point's
                // ID; when the walk closed, that also excludes the start at the head of the list.
                foreach(var item in boundaryPoints)
                {
                    if (lastPoint.SurfacePnts.ID != item.SurfacePnts.ID)
                    {
                        if (maxLength < item.Length)
                        {
                            maxLength = (Distance)item.Length;
                        }
                    }
                }
                    // A closing step more than three times the largest other step is dropped.
                    // Example: steps of at most 2.0 and a closing step of 7.0 exceed 6.0, so the
                    // repeated start point is removed.
                    if (lastPoint.Length > (maxLength * 3))
                    {
                        list.RemoveAt(list.Count - 1);
                    }
                }
            }

            return list;
        }

        #endregion

        #region アイテム登録

        /// <summary>
        /// Writes the traced boundary as its own Bgi record, linked to the surface collection and
        /// surface, with one layer and one polyline. It reuses the DXF write path by building a
        /// small DxfInfo that holds just that layer.
        /// </summary>
        static void AddEntityPolyline(DBConnection dbConnection,
                                      DbSurfaces surfaces, DbSurface surface,
                                      List<DbSurfacePnts> boundaryPoints)
        {
            // The name is "surfaces/surface", or just the surface name when the collection has no
            // name. It serves as both the Bgi title and the layer name.
            string name = string.IsNullOrEmpty(surfaces.Name)
                          ? surface.Name
                          : string.Format("{0}/{1}", surfaces.Name, surface.Name);
            var temp = new DbBgiManager();
            temp.Title = name;
            temp.Visible = true;
            temp.SurfacesID = surfaces.SurfacesID;
            temp.SurfaceID = surface.SurfaceID;
            DbBgiManager.AddToDB(dbConnection, temp);

            var bgiID = temp.BgiID;

            var layer = new DxfLayer();
            layer.Name = name;

            // Only this one layer is added; layer "0" is not needed because the polyline is placed
            // on the named layer.
            var dxfInfo = new DxfInfo(true, true, null);
            dxfInfo.TablesSection.Layers.Add(layer.Name, layer);
            // RegisterLayers sets LayerID on the DxfLayer, which RegisterEnBase needs. A null
            // callback and a total of 1 make its progress reporting harmless.
            RegisterLayers(dbConnection, dxfInfo, bgiID, null, dxfInfo.TablesSection.Layers.Count);

            var entityTools = new EntityTools();
            int entityOrder = 0;
            var polyline = GetEntityPolyline(name, boundaryPoints);

            RegisterEntity(dbConnection, dxfInfo, bgiID,
                           polyline, entityOrder, ref entityTools);

            // Only the polyline and vertex lists can hold rows here, so only those two are
            // flushed. The base row was already written by RegisterEnBase.
            TblBgiEntityPolyline.AddToDB(dbConnection, entityTools.ListTblBgiEntityPolyline);
            TblBgiPolylineVertex.AddToDB(dbConnection, entityTools.ListTblBgiPolyVertex);
        }

        /// <summary>
        /// Builds an unflagged polyline with one vertex per point. BYBLOCK line style turns into
        /// SOLID when RegisterEnBase writes it. For a closed chain, ConvertToSurfacesPnts already
        /// ends the list on its first point.
        /// </summary>
        static DxfEntityPolyline GetEntityPolyline(string name, List<DbSurfacePnts> list)
        {
            var polyline = new DxfEntityPolyline();
            polyline.LayerName = name;
            polyline.ColorCode = DxfColorCode.DEFAULT;
            polyline.LineStyle = DxfLineStyle.BYBLOCK;

            foreach (var item in list)
            {
                var coord = item.Coord;

                // Value3D takes easting as X and northing as Y, the reverse of the swap in
                // Value3DToCoordinate, so the point comes back unchanged when written.
                var v3D = new Value3D(coord.E, coord.N, coord.Z);
                polyline.Vertices.Add(new DxfVertex(v3D));
            }

            return polyline;
        }

        #endregion

        /// <summary>
        /// Stores each surface point as an uploaded coordinate named by its ID, all in one batch; a
        /// null list writes nothing.
        /// </summary>
        static void AddCoordinate(DBConnection dbConnection, List<DbSurfacePnts> surfacePnts)
        {
            if (surfacePnts != null)
            {
                var list = new List<DbCoordinate>();
                foreach (var item in surfacePnts)
                {
                    var coordinate = new DbCoordinate();
                    coordinate.PointCtrl.PointName = item.ID.ToString();
                    coordinate.CoordValue = item.Coord;
                    coordinate.PointType = 256;
                    coordinate.DataSource = DataSource.Upload;
                    coordinate.RecordedFunction = RecordedFunction.Undefined;

                    list.Add(coordinate);
                }

                DbCoordinate.AddToDB(dbConnection, list);
            }
        }

        #endregion
    }
}
