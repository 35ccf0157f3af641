using System;
using System.Collections.Generic;
using System.Linq;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// Surfaces DB Access class
    /// </summary>
    public class DbSurfaces
    {
        #region Fields

        /// <summary>
        /// Surfaces table access object
        /// </summary>
        private ObveDex.Mobile.DBManager.Tables.TblSurfaces _TblSurfaces;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public DbSurfaces()
        {
            // A new wrapper starts from an empty group row.
            this._TblSurfaces = new Tables.TblSurfaces();
        }
        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="tblSurfaces">Table access object
        /// </param>
        internal DbSurfaces(Tables.TblSurfaces tblSurfaces)
        {
            // The given row object is kept and shared with the caller.
            this._TblSurfaces = tblSurfaces;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Surfaces ID
        /// </summary>
        public int SurfacesID
        {
            get { return _TblSurfaces.SurfacesID; }
            // The group key is assigned by the table layer; surfaces refer to it through
            // SurfacesID.
            internal set { _TblSurfaces.SurfacesID = value; }
        }

        /// <summary>
        /// Name of the Surface Name
        /// </summary>
        public string Name
        {
            get { return _TblSurfaces.Name; }
            set { _TblSurfaces.Name = value; }
        }
        
        /// <summary>
        /// Note
        /// </summary>
        public string Note
        {
            get { return _TblSurfaces.Note; }
            set { _TblSurfaces.Note = value; }
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Save Surfaces
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="list">List of Surfaces
        /// </param>
        public static void AddToDB(DBConnection dbConnection, List<DbSurfaces> list)
        {
            // Convert the list to the db access format
            List<ObveDex.Mobile.DBManager.Tables.TblSurfaces> tblSurfacesList =
                new List<Tables.TblSurfaces>(list.Count);

            // Only name and note are copied; each new row gets its key on save.
            foreach (DbSurfaces dbFileDesc in list)
            {
                var tblSurfaces = new Tables.TblSurfaces();

                tblSurfaces.Name = dbFileDesc.Name;
                tblSurfaces.Note = dbFileDesc.Note;
                
                tblSurfacesList.Add(tblSurfaces);
            }

            // Save Surfaces
            var resultList = Tables.TblSurfaces.AddToDB(dbConnection, tblSurfacesList);

            // Hand the assigned keys back to the caller's objects
            for (int i = 0; i < list.Count; i++)
            {
                list[i].SurfacesID = tblSurfacesList[i].SurfacesID;
            }
        }

        /// <summary>
        /// Search Surfaces
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surfaces ID
        /// </param>
        /// <returns>Surfaces
        /// </returns>
        public static DbSurfaces SearchDB(DBConnection dbConnection, int id)
        {
            DbSurfaces dbSurfaces = null;

            // Returns null when no group has this ID.
            var tblSurfaces = Tables.TblSurfaces.ReadFromDB(dbConnection, id);
            if (tblSurfaces != null)
            {
                dbSurfaces = new DbSurfaces(tblSurfaces);
            }
            return dbSurfaces;
        }

        /// <summary>
        /// Search Surfaces list
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="searchCondition">Search condition
        /// </param>
        /// <returns>Surfaces list
        /// </returns>
        internal static List<DbSurfaces> SearchDB(DBConnection dbConnection, string searchCondition)
        {
            // Stays null when the table search returns null; an empty result gives an empty list.
            List<DbSurfaces> dbSurfaces = null;

            List<ObveDex.Mobile.DBManager.Tables.TblSurfaces> tblSurfaces =
                ObveDex.Mobile.DBManager.Tables.TblSurfaces.SearchDB(dbConnection, searchCondition, null);

            if (tblSurfaces != null)
            {
                dbSurfaces = new List<DbSurfaces>(tblSurfaces.Count);
                foreach (var tblItem in tblSurfaces)
                {
                    dbSurfaces.Add(new DbSurfaces(tblItem));
                }
            }
            return dbSurfaces;
        }
        /// <summary>
        /// Read all Surfaces list from DB
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <returns>Surfaces list
        /// </returns>
        public static List<DbSurfaces> GetSurfacesListFromDB(DBConnection dbConnection)
        {
            // A null condition reads every group.
            return SearchDB(dbConnection, null);
        }

        /// <summary>
        /// Delete Surfaces
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surfaces ID
        /// </param>
        public static void DeleteFromDB(DBConnection dbConnection, int id)
        {
            // Removes only the group row; the surface cascade delete calls this once the group has
            // no surfaces left.
            Tables.TblSurfaces.DeleteFromDB(dbConnection, id);
        }

        #endregion

        #region Non-Static methods
        /// <summary>
        /// Read the Surfaces 
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surfaces ID
        /// </param>
        /// <returns>Surfaces 
        /// </returns>
        public bool ReadFromDB(DBConnection dbConnection, int id)
        {
            var tblSurfaces = Tables.TblSurfaces.ReadFromDB(dbConnection, id);
            if (tblSurfaces != null)
            {
                // A successful read replaces the wrapped row and any unsaved changes.
                this._TblSurfaces = tblSurfaces;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Add Surface
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void AddToDB(DBConnection dbConnection)
        {
            _TblSurfaces.AddToDB(dbConnection);
        }

        /// <summary>
        /// Update Surfaces
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void UpdateToDB(DBConnection dbConnection)
        {
            _TblSurfaces.UpdateToDB(dbConnection);

        }

        /// <summary>
        /// Delete Surfaces
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void DeleteFromDB(DBConnection dbConnection)
        {
            _TblSurfaces.DeleteFromDB(dbConnection);
        }
        #endregion
    }
}
