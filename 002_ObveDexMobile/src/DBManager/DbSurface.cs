using System;
using System.Collections.Generic;
using System.Linq;

namespace ObveDex.Mobile.DBManager
{
    /// <summary>
    /// Surface DB Access class
    /// </summary>
    public class DbSurface
    {
        #region Fields

        /// <summary>
        /// Surface table access object
        /// </summary>
        private ObveDex.Mobile.DBManager.Tables.TblSurface _TblSurface;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public DbSurface()
        {
            // A new wrapper starts from an empty surface row.
            this._TblSurface = new Tables.TblSurface();
        }
        /// <summary>
        /// Internal constructor
        /// </summary>
        /// <param name="tblSurface">Table access object
        /// </param>
        internal DbSurface(Tables.TblSurface tblSurface)
        {
            // The given row object is kept and shared with the caller.
            this._TblSurface = tblSurface;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Surface ID
        /// </summary>
        public int SurfaceID
        {
            get { return _TblSurface.SurfaceID; }
            internal set { _TblSurface.SurfaceID = value; }
        }

        /// <summary>
        /// Surfaces ID
        /// </summary>
        public int SurfacesID
        {
            get { return _TblSurface.SurfacesID; }
            // SurfacesID names the parent group; the cascade delete uses it to remove the group
            // once it is empty.
            internal set { _TblSurface.SurfacesID = value; }
        }

        /// <summary>
        /// HorizontalID ID
        /// </summary>
        public int HorizontalID
        {
            get { return _TblSurface.HorizontalID; }
            internal set { _TblSurface.HorizontalID = value; }
        }

        /// <summary>
        /// Surface Type
        /// </summary>
        public SurfaceType Type
        {
            // The stored integer is cast without a range check, so an unknown value gives an enum
            // value outside the named members.
            get { return (SurfaceType)_TblSurface.Type; }
            set { _TblSurface.Type = (int)value; }
        }

        
        /// <summary>
        /// Surface Name(id)
        /// </summary>
        public string Name
        {
            get { return _TblSurface.Name; }
            set { _TblSurface.Name = value; }
        }

        /// <summary>
        /// Note
        /// </summary>
        public string Note
        {
            get { return _TblSurface.Note; }
            set { _TblSurface.Note = value; }
        }

        #endregion

        #region Static methods
        /// <summary>
        /// Save Surface
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="list">List of Surface
        /// </param>
        public static void AddToDB(DBConnection dbConnection, List<DbSurface> list)
        {
            // Convert the list to the db access format
            List<ObveDex.Mobile.DBManager.Tables.TblSurface> tblSurfaceList =
                new List<Tables.TblSurface>(list.Count);

            foreach (DbSurface dbSurface in list)
            {
                var tblSurface = new Tables.TblSurface();

                // The surface key is assigned on save.
                tblSurface.HorizontalID = dbSurface.HorizontalID;
                tblSurface.Name       = dbSurface.Name;
                tblSurface.Note       = dbSurface.Note;
                tblSurface.SurfacesID = dbSurface.SurfacesID;
                tblSurface.Type       = (int)dbSurface.Type;

                tblSurfaceList.Add(tblSurface);
            }

            // Save Surface
            var resultList = Tables.TblSurface.AddToDB(dbConnection, tblSurfaceList);
        }

        /// <summary>
        /// Search Surface
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surface ID
        /// </param>
        /// <returns>Surface
        /// </returns>
        public static DbSurface SearchDB(DBConnection dbConnection, int id)
        {
            DbSurface dbSurface = null;

            // Returns null when no surface has this ID.
            var tblSurface = Tables.TblSurface.ReadFromDB(dbConnection, id);
            if (tblSurface != null)
            {
                dbSurface = new DbSurface(tblSurface);
            }
            return dbSurface;
        }

        /// <summary>
        /// Search Surface list
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="searchCondition">Search condition
        /// </param>
        /// <returns>Surface list
        /// </returns>
        internal static List<DbSurface> SearchDB(DBConnection dbConnection, string searchCondition)
        {
            // Stays null when the table search returns null; an empty result gives an empty list.
            List<DbSurface> dbSurfaces = null;

            List<ObveDex.Mobile.DBManager.Tables.TblSurface> tblSurface =
                ObveDex.Mobile.DBManager.Tables.TblSurface.SearchDB(dbConnection, searchCondition, null);

            if (tblSurface != null)
            {
                dbSurfaces = new List<DbSurface>(tblSurface.Count);
                foreach (var tblItem in tblSurface)
                {
                    dbSurfaces.Add(new DbSurface(tblItem));
                }
            }
            return dbSurfaces;
        }

        /// <summary>
        /// Read all Surface list from DB
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <returns>Surface list
        /// </returns>
        public static List<DbSurface> GetSurfaceListFromDB(DBConnection dbConnection)
        {
            // A null condition reads every surface.
            return SearchDB(dbConnection, null);
        }

        /// <summary>
        /// Delete Surface
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surface ID
        /// </param>
        public static void DeleteFromDB(DBConnection dbConnection, int id)
        {
            // Removes only the surface row; use the related-data delete to remove its definitions,
            // points and faces.
            Tables.TblSurface.DeleteFromDB(dbConnection, id);
        }

        /// <summary>
        /// Deletes a surface with all its definitions, their points and faces, and then its group
        /// if no surfaces remain in it.
        /// </summary>
        public static void DeleteRelatedDataFromDB(DBConnection dbConnection, int id)
        {
            int surfacesID = 0;

            // The parent group ID is read before the row is deleted, because it cannot be looked
            // up afterwards.
            var dbSurface = SearchDB(dbConnection, id);
            if (dbSurface != null)
            {
                // If the surface is not found, surfacesID stays 0 and the group check below runs
                // for group 0.
                surfacesID = dbSurface.SurfacesID;
            }

            // Each definition is removed with its own points and faces before the surface row
            // goes.
            var defKeyList = Tables.TblSurfaceDefinition.GetPrimarykeyList(dbConnection,
                "SurfaceID = " +id.ToString(), true);

            if (defKeyList != null)
            {
                foreach (var defKey in defKeyList)
                {
                    DbSurfaceDefinition.DeleteRelatedDataFromDB(dbConnection, defKey);
                }
            }

            // The surface row is deleted before the group check so it is not counted as a
            // remaining member.
            DeleteFromDB(dbConnection, id);

            // Delete From Surfaces if All the surfaces were deleted.
            var keyList = Tables.TblSurface.GetPrimarykeyList(dbConnection,
                "SurfacesID = " + surfacesID.ToString(), true);

            // A null or empty key list both mean the group has no surfaces left.
            if (keyList == null || keyList.Count == 0)
            {
                DbSurfaces.DeleteFromDB(dbConnection, surfacesID);
            }
        }

        public static DbSurface.SurfaceType StringToSurfaceType(string input)
        {
            // The match is exact and case sensitive, so spacing or case differences fall to the
            // default.
            switch(input)
            {
                case "ExistingGround":
                    return DbSurface.SurfaceType.ExistingGround;
                case "FinishedGrade":
                    return DbSurface.SurfaceType.FinishedGrade;
                case "ExtraFill":
                    return DbSurface.SurfaceType.ExtraFill;
                case "SubBase":
                    return DbSurface.SurfaceType.SubBase;
                case "SubGrade":
                    return DbSurface.SurfaceType.SubGrade;
                case "Excavation":
                    return DbSurface.SurfaceType.Excavation;
                case "SoilLayer":
                    return DbSurface.SurfaceType.SoilLayer;
                default:
                    // Unknown text gives -1 cast to the enum, which is not a named member; callers
                    // must check for it.
                    return (DbSurface.SurfaceType)(-1);
            }
        }

        #endregion

        #region Non-Static methods
        /// <summary>
        /// Read the Surface 
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        /// <param name="id">Surface ID
        /// </param>
        /// <returns>Surface
        /// </returns>
        public bool ReadFromDB(DBConnection dbConnection, int id)
        {
            var tblSurface = Tables.TblSurface.ReadFromDB(dbConnection, id);
            if (tblSurface != null)
            {
                // A successful read replaces the wrapped row and discards unsaved changes.
                this._TblSurface = tblSurface;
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
            _TblSurface.AddToDB(dbConnection);
        }

        /// <summary>
        /// Update Surface
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void UpdateToDB(DBConnection dbConnection)
        {
            _TblSurface.UpdateToDB(dbConnection);
        }

        /// <summary>
        /// Delete Surface
        /// </summary>
        /// <param name="dbConnection">Connection to the database
        /// </param>
        public void DeleteFromDB(DBConnection dbConnection)
        {
            // Deletes only this row; children and the parent group are left in place.
            _TblSurface.DeleteFromDB(dbConnection);
        }

        /// <summary>
        /// Surface Type
        /// </summary>
        public enum SurfaceType
        {
            /// <summary>
            /// ExisitingGround
            /// </summary>
            ExistingGround = 0,
            /// <summary>
            /// Finished Grade
            /// </summary>
            FinishedGrade = 1,
            /// <summary>
            /// Extra Fill
            /// </summary>
            ExtraFill = 2,
            /// <summary>
            /// SubBase
            /// </summary>
            SubBase = 3,
            /// <summary>
            /// SubGrade
            /// </summary>
            SubGrade = 4,
            /// <summary>
            /// Excavation
            /// </summary>
            Excavation = 5,
            /// <summary>
            /// Soil Layer
            /// </summary>
            SoilLayer = 6
        }

        #endregion
    }
}
