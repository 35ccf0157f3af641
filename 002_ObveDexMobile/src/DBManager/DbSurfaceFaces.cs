using System;
using System.Collections.Generic;
using System.Linq;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// Surface Faces DB Access class
    /// </summary>
    public class DbSurfaceFaces
    {
        #region Fields

        /// <summary>
        /// Surface Faces table access object
        /// </summary>
        private ObveDex.Mobile.DBManager.Tables.TblSurfaceFaces _TblSurfaceFaces;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public DbSurfaceFaces()
        {
            // A new wrapper starts from an empty table row; its ID fields hold whatever the row
            // class defaults to until it is read or saved.
            this._TblSurfaceFaces = new Tables.TblSurfaceFaces();
        }
        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="tblSurfaceFaces">Table access object
        /// </param>
        internal DbSurfaceFaces(Tables.TblSurfaceFaces tblSurfaceFaces)
        {
            // The wrapper keeps this row object itself, so later property sets change the same
            // instance the caller passed in.
            this._TblSurfaceFaces = tblSurfaceFaces;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Surface Faces ID
        /// </summary>
        public int FaceID
        {
            get { return _TblSurfaceFaces.FacesID; }
            // The ID setter is internal because the row ID is assigned by the table layer, not by
            // callers of this class.
            internal set { _TblSurfaceFaces.FacesID = value; }
        }

        /// <summary>
        /// Surface Definition ID
        /// </summary>
        public int DefinitionID
        {
            get { return _TblSurfaceFaces.DefinitionID; }
            // Internal so only this assembly can move a face to another definition.
            internal set { _TblSurfaceFaces.DefinitionID = value; }
        }

        /// <summary>
        /// Coord 1 ID
        /// </summary>
        public int Coord1ID
        {
            get { return _TblSurfaceFaces.Coord1ID; }
            // The three vertex IDs are plain integers; nothing here checks that they refer to
            // stored points or are distinct.
            set { _TblSurfaceFaces.Coord1ID = value; }
        }

        /// <summary>
        /// Coord 2 ID
        /// </summary>
        public int Coord2ID
        {
            get { return _TblSurfaceFaces.Coord2ID; }
            set { _TblSurfaceFaces.Coord2ID = value; }
        }

        /// <summary>
        /// Coord 3 ID
        /// </summary>
        public int Coord3ID
        {
            get { return _TblSurfaceFaces.Coord3ID; }
            set { _TblSurfaceFaces.Coord3ID = value; }
        }

        #endregion

        #region Static methods
        /// <summary>
        /// Save Surface Faces
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="list">List of Surface Faces
        /// </param>
        public static void AddToDB(DBConnection dbConnection, List<DbSurfaceFaces> list)
        {
            // Convert the list to the db access format
            List<ObveDex.Mobile.DBManager.Tables.TblSurfaceFaces> tblFacesList =
                new List<Tables.TblSurfaceFaces>(list.Count);

            // Each entry is copied into a fresh row, so the face ID of the source objects is never
            // carried over and the table layer assigns new ones.
            foreach (DbSurfaceFaces dbFaces in list)
            {
                var tblFaces = new Tables.TblSurfaceFaces();

                // Only the definition and vertex references are copied; the source wrappers are
                // left unchanged and do not learn their new IDs.
                tblFaces.DefinitionID = dbFaces.DefinitionID;
                tblFaces.Coord1ID     = dbFaces.Coord1ID;
                tblFaces.Coord2ID     = dbFaces.Coord2ID;
                tblFaces.Coord3ID     = dbFaces.Coord3ID;

                tblFacesList.Add(tblFaces);
            }

            // Save Surface Faces
            var resultList = Tables.TblSurfaceFaces.AddToDB(dbConnection, tblFacesList);
        }

        /// <summary>
        /// Search Surface Faces
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surface Faces ID
        /// </param>
        /// <returns>Surface Faces
        /// </returns>
        public static DbSurfaceFaces SearchDB(DBConnection dbConnection, int id)
        {
            DbSurfaceFaces dbFaces = null;

            // A missing row yields null here rather than an exception, so callers must test the
            // result.
            var tblFaces = Tables.TblSurfaceFaces.ReadFromDB(dbConnection, id);
            if (tblFaces != null)
            {
                dbFaces = new DbSurfaceFaces(tblFaces);
            }
            return dbFaces;
        }

        /// <summary>
        /// Search Surface Faces list
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="searchCondition">Search condition
        /// </param>
        /// <returns>Surface Faces list
        /// </returns>
        internal static List<DbSurfaceFaces> SearchDB(DBConnection dbConnection, string searchCondition)
        {
            // Stays null when the table search returns null, so callers see null rather than an
            // empty list in that case.
            List<DbSurfaceFaces> dbSurfaceFaces = null;

            List<ObveDex.Mobile.DBManager.Tables.TblSurfaceFaces> tblFaces =
                ObveDex.Mobile.DBManager.Tables.TblSurfaceFaces.SearchDB(dbConnection, searchCondition, null);

            if (tblFaces != null)
            {
                // The list is sized to the row count; an empty result gives an empty list, not
                // null.
                dbSurfaceFaces = new List<DbSurfaceFaces>(tblFaces.Count);
                foreach (var tblItem in tblFaces)
                {
                    dbSurfaceFaces.Add(new DbSurfaceFaces(tblItem));
                }
            }
            return dbSurfaceFaces;
        }

        /// <summary>
        /// Read the Surface Faces list by definition ID
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="definitionID">Surface Definition ID
        /// </param>
        /// <returns>Surface Faces list
        /// </returns>
        public static List<DbSurfaceFaces> SearchDbByDefinitionID(DBConnection dbConnection, int definitionID)
        {
            // The condition is built by the shared helper, so the column name must match the
            // table's DefinitionID column.
            string searchConditin = SqlHelper.MakeID("DefinitionID", definitionID);

            return SearchDB(dbConnection, searchConditin);
        }

        /// <summary>
        /// Read all Surface Faces list from DB
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <returns>Surface Faces list
        /// </returns>
        public static List<DbSurfaceFaces> GetSurfaceListFromDB(DBConnection dbConnection)
        {
            // A null condition is passed straight to the table search, which is relied on to
            // return every row.
            return SearchDB(dbConnection, null);
        }

        /// <summary>
        /// Delete Surface Faces
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surface Faces ID
        /// </param>
        public static void DeleteFromDB(DBConnection dbConnection, int id)
        {
            // Deletes only the face row; nothing else refers to faces in the code shown.
            Tables.TblSurfaceFaces.DeleteFromDB(dbConnection, id);
        }

        #endregion

        #region Non-Static methods
        /// <summary>
        /// Read the Surface Faces 
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surface Faces ID
        /// </param>
        /// <returns>Surface Faces 
        /// </returns>
        public bool ReadFromDB(DBConnection dbConnection, int id)
        {
            var tblFaces = Tables.TblSurfaceFaces.ReadFromDB(dbConnection, id);
            if (tblFaces != null)
            {
                // On success the wrapped row is replaced, so values set earlier on this object are
                // discarded.
                this._TblSurfaceFaces = tblFaces;
                return true;
            }
            // On failure the existing row is kept as it was.
            return false;
        }

        /// <summary>
        /// Add Surface Faces
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void AddToDB(DBConnection dbConnection)
        {
            // Saves the wrapped row itself, unlike the static list save which builds new rows.
            _TblSurfaceFaces.AddToDB(dbConnection);
        }

        /// <summary>
        /// Update Surface Faces
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void UpdateToDB(DBConnection dbConnection)
        {
            _TblSurfaceFaces.UpdateToDB(dbConnection);

        }

        /// <summary>
        /// Delete Surface Faces
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void DeleteFromDB(DBConnection dbConnection)
        {
            _TblSurfaceFaces.DeleteFromDB(dbConnection);
        }
        #endregion
    }
}
