/*
 * Maps rows of BgiManager to objects and back through the BaseTables routines. Each row holds a
 * title, a visibility flag and two surface IDs, keyed by BgiID. Only Title and Visible set
 * Modified when assigned; BgiID, SurfacesID and SurfaceID are auto-properties with internal
 * setters. The INSERT writes all four data columns, while UpdateToDB changes only Title and
 * Visible. TblBgiLayer rows refer to this table through a constraint on their BgiID column.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblBgiManager : BaseTables
    {
        #region Fields

        private string _Title;

        private bool _Visible;

      
        #endregion

        #region Constructors

        public TblBgiManager()
            : base("BgiManager", "BgiID")
        {
            // All IDs start at -1, so the instance DeleteFromDB does nothing until a key is read
            // or stored after an insert.
            this.BgiID = -1;
            this.Title = string.Empty;
            this.Visible = false;
            this.SurfacesID = -1;
            this.SurfaceID = -1;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Primary key, filled by OnReadFromDB or by OnSetupLastIndentity after an insert.
        /// </summary>
        public int BgiID
        {
            get;
            internal set;
        }

        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                Modified = true;
            }
        }

        public bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;
                Modified = true;
            }
        }

        /// <summary>
        /// SurfacesID and SurfaceID are written by the INSERT. The UPDATE text leaves these columns
        /// out.
        /// </summary>
        public int SurfacesID
        {
            get;
            internal set;
        }


        public int SurfaceID
        {
            get;
            internal set;
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblBgiManager> list)
        {
            var table = new TblBgiManager();
            // The INSERT leaves out BgiID so the database generates it.
            var sql = "INSERT INTO BgiManager (Title, Visible, SurfacesID, SurfaceID) VALUES (@Title, @Visible, @SurfacesID, @SurfaceID)";
            return table.AddToDB(dbConnection, list, sql);
        }
        public static TblBgiManager ReadFromDB(DBConnection dbConnection, int bgiID)
        {
            var tblBgiManager = new TblBgiManager();
            return tblBgiManager.ReadFromDB<TblBgiManager>(dbConnection, bgiID);
        }

        public static List<TblBgiManager> SearchDB(DBConnection dbConnection,
            string searchCondition, string orderCondition)
        {
            var table = new TblBgiManager();
            return table.SearchDB<TblBgiManager>(dbConnection, searchCondition, orderCondition);
        }
      
        public static bool DeleteFromDB(DBConnection dbConnection, int bgiID)
        {
            var table = new TblBgiManager();
            return table.DeleteFromDB<TblBgiManager>(dbConnection, bgiID);
        }
        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Sets Title and Visible only, on the row matched by BgiID.
            var sql = "UPDATE BgiManager SET Title = @Title, Visible = @Visible WHERE BgiID = @BgiID";
            return base.UpdateToDB(dbConnection, sql);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // Reuses the batch insert with a one-item list; returns false for a null connection.
            if (dbConnection != null)
            {
                var list = new List<TblBgiManager>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Requires a positive BgiID. Modified is set to true after the delete, whatever the
            // result.
            if (dbConnection != null && BgiID > 0)
            {
                var result = DeleteFromDB(dbConnection, BgiID);
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @BgiID is declared only for updates. The four data parameters are declared on both
            // paths.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BgiID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Title", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Visible", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SurfacesID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SurfaceID", SqlTool.DBItemType.Int);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblBgiManager>(input);
            // Binds the key only on update. The two surface IDs are bound on both paths.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@BgiID", item.BgiID);
            SqlTool.SetObject(sqlCommand, "@Title", item.Title);
            SqlTool.SetObject(sqlCommand, "@Visible", item.Visible);
            SqlTool.SetObject(sqlCommand, "@SurfacesID", item.SurfacesID);
            SqlTool.SetObject(sqlCommand, "@SurfaceID", item.SurfaceID);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            Modified = false;
            // Clears Modified, then loads the five columns.
            BgiID = SqlTool.GetInt(reader, KeyName, "BgiID");
            Title = SqlTool.GetString(reader, KeyName, "Title");
            Visible = SqlTool.GetBool(reader, KeyName, "Visible");
            SurfacesID = SqlTool.GetInt(reader, KeyName, "SurfacesID");
            SurfaceID = SqlTool.GetInt(reader, KeyName, "SurfaceID");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblBgiManager>(input);
            // Writes the identity from GetLastIndentity into BgiID of the inserted item.
            item.BgiID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // Title has length 256. Unlike BgiLayer, this table declares no constraint.
            SqlCreate.AddPrimaryKey(ref items, "BgiID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Title", SqlTool.DBItemType.String, 256);
            SqlCreate.AddItem(ref items, "Visible", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "SurfacesID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "SurfaceID", SqlTool.DBItemType.Int);

            return SqlCreate.GetCreateTable("BgiManager", items);
        }
        #endregion
    }
}
