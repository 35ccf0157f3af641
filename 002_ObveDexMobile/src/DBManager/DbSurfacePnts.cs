using System;
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// Surface Points DB Access class
    /// </summary>
    public class DbSurfacePnts
    {
        #region Fields

        /// <summary>
        /// Surface Points table access object
        /// </summary>
        private ObveDex.Mobile.DBManager.Tables.TblSurfacePnts _TblSurfacePnts;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public DbSurfacePnts()
        {
            // A new wrapper starts from an empty row until it is read or saved.
            this._TblSurfacePnts = new Tables.TblSurfacePnts();
        }
        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="tblSurfacePnts">Table access object
        /// </param>
        internal DbSurfacePnts(Tables.TblSurfacePnts tblSurfacePnts)
        {
            // The given row object is kept and shared with the caller.
            this._TblSurfacePnts = tblSurfacePnts;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Surface Points ID
        /// </summary>
        public int SurfacePntsID
        {
            get { return _TblSurfacePnts.PntsID; }
            // PntsID is the row key, set by the table layer; it differs from ID, which is the
            // point's own number within the surface.
            internal set { _TblSurfacePnts.PntsID = value; }
        }

        /// <summary>
        /// Surface Definition ID
        /// </summary>
        public int DefinitionID
        {
            get { return _TblSurfacePnts.DefinitionID; }
            internal set { _TblSurfacePnts.DefinitionID = value; }
        }

        /// <summary>
        /// Point ID
        /// </summary>
        public int ID
        {
            get { return _TblSurfacePnts.ID; }
            // ID is what face vertex fields are expected to point at; changing it on a stored
            // point would orphan faces that refer to it.
            internal set { _TblSurfacePnts.ID = value; }
        }

        /// <summary>
        /// Coordinate
        /// </summary>
        public Coordinate Coord
        {
            get { return _TblSurfacePnts.Coord; }
            // The coordinate is assigned as given; nothing here validates it.
            set { _TblSurfacePnts.Coord = value; }
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Save Surface Points
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="list">List of Surface Points
        /// </param>
        public static void AddToDB(DBConnection dbConnection, List<DbSurfacePnts> list)
        {
            // Convert the list to the db access format
            List<ObveDex.Mobile.DBManager.Tables.TblSurfacePnts> tblPntstList =
                new List<Tables.TblSurfacePnts>(list.Count);

            // Each entry is copied into a new row, so the row key is assigned on save while ID and
            // DefinitionID are carried over.
            foreach (DbSurfacePnts dbPnts in list)
            {
                var tblPnts = new Tables.TblSurfacePnts();

                tblPnts.DefinitionID = dbPnts.DefinitionID;
                tblPnts.ID           = dbPnts.ID;
                tblPnts.Coord        = dbPnts.Coord;
                
                tblPntstList.Add(tblPnts);
            }

            // Save Surface Pnts
            var resultList = Tables.TblSurfacePnts.AddToDB(dbConnection, tblPntstList);
        }

        /// <summary>
        /// Search Surface Pnts
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surface Pnts ID
        /// </param>
        /// <returns>Surface Pnts
        /// </returns>
        public static DbSurfacePnts SearchDB(DBConnection dbConnection, int id)
        {
            DbSurfacePnts dbPnts = null;

            // Returns null when no row has this key.
            var tblPnts = Tables.TblSurfacePnts.ReadFromDB(dbConnection, id);
            if (tblPnts != null)
            {
                dbPnts = new DbSurfacePnts(tblPnts);
            }
            return dbPnts;
        }

        /// <summary>
        /// Search Surface Pnts list
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="searchCondition">Search condition
        /// </param>
        /// <returns>Surface Pnts list
        /// </returns>
        internal static List<DbSurfacePnts> SearchDB(DBConnection dbConnection, string searchCondition)
        {
            // Stays null if the table search returns null; an empty result gives an empty list.
            List<DbSurfacePnts> dbFileDescs = null;

            List<ObveDex.Mobile.DBManager.Tables.TblSurfacePnts> tblPnts =
                ObveDex.Mobile.DBManager.Tables.TblSurfacePnts.SearchDB(dbConnection, searchCondition, null);

            if (tblPnts != null)
            {
                dbFileDescs = new List<DbSurfacePnts>(tblPnts.Count);
                foreach (var tblItem in tblPnts)
                {
                    dbFileDescs.Add(new DbSurfacePnts(tblItem));
                }
            }
            return dbFileDescs;
        }

        /// <summary>
        /// Read the Surface Pnts list by definition ID
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="definitionID">Surface Definition ID
        /// </param>
        /// <returns>Surface Pnts list
        /// </returns>
        public static List<DbSurfacePnts> SearchDbByDefinitionID(DBConnection dbConnection, int definitionID)
        {
            // Used to load all points of one definition.
            string searchConditin = SqlHelper.MakeID("DefinitionID", definitionID);

            return SearchDB(dbConnection, searchConditin);
        }

        /// <summary>
        /// Read all Surface Pnts list from DB
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <returns>Surface Pnts list
        /// </returns>
        public static List<DbSurfacePnts> GetSurfaceListFromDB(DBConnection dbConnection)
        {
            // A null condition reads every point in the table.
            return SearchDB(dbConnection, null);
        }

        /// <summary>
        /// Delete Surface Pnts
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surface Pnts ID
        /// </param>
        public static void DeleteFromDB(DBConnection dbConnection, int id)
        {
            // Removes a single point row by its row key, not by its point ID.
            Tables.TblSurfacePnts.DeleteFromDB(dbConnection, id);
        }

        #endregion

        #region Non-Static methods
        /// <summary>
        /// Read the Surface Pnts 
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surface Pnts ID
        /// </param>
        /// <returns>Surface Pnts 
        /// </returns>
        public bool ReadFromDB(DBConnection dbConnection, int id)
        {
            var tblPnts = Tables.TblSurfacePnts.ReadFromDB(dbConnection, id);
            if (tblPnts != null)
            {
                // A successful read replaces the wrapped row and discards unsaved values.
                this._TblSurfacePnts = tblPnts;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Add Surface Pnts
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void AddToDB(DBConnection dbConnection)
        {
            _TblSurfacePnts.AddToDB(dbConnection);
        }

        /// <summary>
        /// Update Surface Pnts
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void UpdateToDB(DBConnection dbConnection)
        {
            _TblSurfacePnts.UpdateToDB(dbConnection);

        }

        /// <summary>
        /// Delete Surface Pnts
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void DeleteFromDB(DBConnection dbConnection)
        {
            _TblSurfacePnts.DeleteFromDB(dbConnection);
        }
        #endregion
    }
}
