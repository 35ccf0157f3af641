using System;
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// Surface Definition DB Access class
    /// </summary>
    public class DbSurfaceDefinition
    {
        #region Fields

        /// <summary>
        /// Surface Definition table access object
        /// </summary>
        private ObveDex.Mobile.DBManager.Tables.TblSurfaceDefinition _TblSurfaceDefinition;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public DbSurfaceDefinition()
        {
            // A new wrapper starts from an empty row until it is read from or saved to the
            // database.
            this._TblSurfaceDefinition = new Tables.TblSurfaceDefinition();
        }
        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="tblSurfaceDefinition">Table access object
        /// </param>
        internal DbSurfaceDefinition(Tables.TblSurfaceDefinition tblSurfaceDefinition)
        {
            // The passed row object is kept, not copied.
            this._TblSurfaceDefinition = tblSurfaceDefinition;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Surface Definition ID
        /// </summary>
        public int DefinitionID
        {
            get { return _TblSurfaceDefinition.DefinitionID; }
            internal set { _TblSurfaceDefinition.DefinitionID = value; }
        }

        /// <summary>
        /// Survace ID
        /// </summary>
        public int SurfaceID
        {
            get { return _TblSurfaceDefinition.SurfaceID; }
            internal set { _TblSurfaceDefinition.SurfaceID = value; }
        }
       
        /// <summary>
        /// Surface Area
        /// </summary>
        public Distance Area2DSurf
        {
            get { return _TblSurfaceDefinition.Area2DSurf; }
            // Areas are carried as Distance values and copied as they are; no unit conversion
            // happens here.
            internal set { _TblSurfaceDefinition.Area2DSurf = value; }
        }

        /// <summary>
        /// 3D Surface Area
        /// </summary>
        public Distance Area3DSurf
        {
            get { return _TblSurfaceDefinition.Area3DSurf; }
            internal set { _TblSurfaceDefinition.Area3DSurf = value; }
        }
        /// <summary>
        /// Max Elevation
        /// </summary>
        public Angle ElevMax
        {
            get { return _TblSurfaceDefinition.ElevMax; }
            // Elevation limits use the Angle type and are stored without checking that the maximum
            // is not below the minimum.
            internal set { _TblSurfaceDefinition.ElevMax = value; }
        }
        /// <summary>
        /// Minimum Elevation
        /// </summary>
        public Angle ElevMin
        {
            get { return _TblSurfaceDefinition.ElevMin; }
            internal set { _TblSurfaceDefinition.ElevMin = value; }
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Save Surface Definition
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="list">List of Surface Definition
        /// </param>
        public static void AddToDB(DBConnection dbConnection, List<DbSurfaceDefinition> list)
        {
            // Convert the list to the db access format
            List<ObveDex.Mobile.DBManager.Tables.TblSurfaceDefinition> tblSurfaceList =
                new List<Tables.TblSurfaceDefinition>(list.Count);

            // Each entry becomes a new row, so definition IDs on the source objects are ignored
            // and assigned on save.
            foreach (DbSurfaceDefinition dbSurface in list)
            {
                var tblSurface = new Tables.TblSurfaceDefinition();

                // SurfaceID links the definition to its parent surface and must be set before
                // saving for the cascade delete to find it.
                tblSurface.SurfaceID  = dbSurface.SurfaceID;
                tblSurface.Area2DSurf = dbSurface.Area2DSurf;
                tblSurface.Area3DSurf = dbSurface.Area3DSurf;
                tblSurface.ElevMax    = dbSurface.ElevMax;
                tblSurface.ElevMin    = dbSurface.ElevMin;

                tblSurfaceList.Add(tblSurface);
            }

            // Save Surface Definition
            var resultList = Tables.TblSurfaceDefinition.AddToDB(dbConnection, tblSurfaceList);
        }

        /// <summary>
        /// Search Surface Definition
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surface Definition ID
        /// </param>
        /// <returns>Surface
        /// </returns>
        public static DbSurfaceDefinition SearchDB(DBConnection dbConnection, int id)
        {
            DbSurfaceDefinition dbSurface = null;

            // Returns null when no row has this ID.
            var tblSurface = Tables.TblSurfaceDefinition.ReadFromDB(dbConnection, id);
            if (tblSurface != null)
            {
                dbSurface = new DbSurfaceDefinition(tblSurface);
            }
            return dbSurface;
        }

        /// <summary>
        /// Search Surface Definition list
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="searchCondition">Search condition
        /// </param>
        /// <returns>Surface Definition list
        /// </returns>
        internal static List<DbSurfaceDefinition> SearchDB(DBConnection dbConnection, string searchCondition)
        {
            // Null is returned when the table search returns null; an empty result gives an empty
            // list.
            List<DbSurfaceDefinition> dbSurfaces = null;

            List<ObveDex.Mobile.DBManager.Tables.TblSurfaceDefinition> tblSurface =
                ObveDex.Mobile.DBManager.Tables.TblSurfaceDefinition.
                    SearchDB(dbConnection, searchCondition, null);

            if (tblSurface != null)
            {
                dbSurfaces = new List<DbSurfaceDefinition>(tblSurface.Count);
                foreach (var tblItem in tblSurface)
                {
                    dbSurfaces.Add(new DbSurfaceDefinition(tblItem));
                }
            }
            return dbSurfaces;
        }

        /// <summary>
        /// Read the Surface Definition list by SurfaceID
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="surfaceID">Surface ID
        /// </param>
        /// <returns>Surface Definition list
        /// </returns>
        internal static List<DbSurfaceDefinition> SearchDbBySurfaceID(DBConnection dbConnection, int surfaceID)
        {
            // Used by the surface cascade delete to find the definitions of one surface.
            string searchConditin = SqlHelper.MakeID("SurfaceID", surfaceID);

            return SearchDB(dbConnection, searchConditin);
        }

        /// <summary>
        /// Read all Surface Definition list from DB
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <returns>Surface Definition list
        /// </returns>
        public static List<DbSurfaceDefinition> GetSurfacesListFromDB(DBConnection dbConnection)
        {
            // A null condition asks the table search for all definitions.
            return SearchDB(dbConnection, null);
        }

        /// <summary>
        /// Delete Surface Definition
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surface Definition ID
        /// </param>
        public static void DeleteFromDB(DBConnection dbConnection, int id)
        {
            // Removes only the definition row; use the related-data delete to remove its points
            // and faces as well.
            Tables.TblSurfaceDefinition.DeleteFromDB(dbConnection, id);
        }
        /// <summary>
        /// Delete All data in two lower levels.
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surface Definition ID
        /// </param>
        public static void DeleteRelatedDataFromDB(DBConnection dbConnection, int id)
        {
            // Both key lists are read before any delete so that the children of this definition
            // are found by their DefinitionID first.
            var pntsKeyList  = Tables.TblSurfacePnts.GetPrimarykeyList(dbConnection,
                "DefinitionID = " + id.ToString(), true);

            var facesKeyList = Tables.TblSurfaceFaces.GetPrimarykeyList(dbConnection,
                "DefinitionID = " + id.ToString(), true);

            // A null key list means there is nothing to delete for that table and is skipped.
            if (pntsKeyList != null)
            {
                foreach (var pntsKey in pntsKeyList)
                {
                    DbSurfacePnts.DeleteFromDB(dbConnection, pntsKey);
                }
            }
            if (facesKeyList != null)
            {
                foreach (var facesKey in facesKeyList)
                {
                    DbSurfaceFaces.DeleteFromDB(dbConnection, facesKey);
                }
            }

            // The definition row is deleted last, after its points and faces, so no child rows are
            // left pointing at a removed definition.
            DeleteFromDB(dbConnection, id);
        }
        #endregion

        #region Non-Static methods
        /// <summary>
        /// Read the Surface Definition 
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surface Definition ID
        /// </param>
        /// <returns>Surface Definition
        /// </returns>
        public bool ReadFromDB(DBConnection dbConnection, int id)
        {
            var tblSurface = Tables.TblSurfaceDefinition.ReadFromDB(dbConnection, id);
            if (tblSurface != null)
            {
                // A successful read replaces the wrapped row and any unsaved changes on this
                // object.
                this._TblSurfaceDefinition = tblSurface;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Add Surface Definition
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void AddToDB(DBConnection dbConnection)
        {
            _TblSurfaceDefinition.AddToDB(dbConnection);
        }

        /// <summary>
        /// Update Surface Definition
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void UpdateToDB(DBConnection dbConnection)
        {
            _TblSurfaceDefinition.UpdateToDB(dbConnection);

        }

        /// <summary>
        /// Delete Surface Definition
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void DeleteFromDB(DBConnection dbConnection)
        {
            _TblSurfaceDefinition.DeleteFromDB(dbConnection);
        }

        #endregion

    }
}
