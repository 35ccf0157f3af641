/*
 * Maps one row of the Surface table, which GetCreateTable links through SurfacesID to the Surfaces
 * table. Each static method builds a throwaway TblSurface only to reach the inherited BaseTables
 * helpers. Those helpers learn the table name and key column from the constructor. They call back
 * into the overrides below: OnSetupParameters declares the SQL parameters, OnSetupDatas fills them
 * from one instance, OnReadFromDB loads a row and OnSetupLastIndentity stores the generated key.
 * Setters raise Modified only on a real change, and OnReadFromDB clears it.
 */
using ObveDex.Mobile.Common;
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblSurface : BaseTables
    {
        /// <summary>
        /// Primary key. It stays 0 until the row is inserted or read, because the INSERT leaves it
        /// for the database to assign.
        /// </summary>
        private int _SurfaceID;

        /// <summary>
        /// Key of the parent row in the Surfaces table, per the constraint declared in
        /// GetCreateTable.
        /// </summary>
        private int _SurfacesID;

        private int _Type;

        private int _HorizontalID;

        private string _Name;

        private string _Note;

        /// <summary>
        /// The setter is internal, so only this assembly can change the key. Like every setter
        /// here, it sets Modified only when the value differs: writing 7 over 7 leaves Modified as
        /// it was, while writing 8 sets it to true.
        /// </summary>
        public int SurfaceID
        {
            get
            {
                return this._SurfaceID;
            }
            internal set
            {
                if (this._SurfaceID != value)
                {
                    this._SurfaceID = value;
                    this.Modified = true;
                }
            }
        }

        /// <summary>
        /// Unlike the key, this setter is public, and UpdateToDB writes the column, so a Surface
        /// can be pointed at another Surfaces row and saved.
        /// </summary>
        public int SurfacesID
        {
            get
            {
                return this._SurfacesID;
            }
            set
            {
                if (this._SurfacesID != value)
                {
                    this._SurfacesID = value;
                    this.Modified = true;
                }
            }
        }

        public int Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                if (this._Type != value)
                {
                    this._Type = value;
                    this.Modified = true;
                }
            }
        }

        public int HorizontalID
        {
            get
            {
                return this._HorizontalID;
            }
            set
            {
                if (this._HorizontalID != value)
                {
                    this._HorizontalID = value;
                    this.Modified = true;
                }
            }
        }

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                // String != compares contents, so assigning an equal but separate string does not
                // mark the row modified.
                if (this._Name != value)
                {
                    this._Name = value;
                    this.Modified = true;
                }
            }
        }

        public string Note
        {
            get
            {
                return this._Note;
            }
            set
            {
                if (this._Note != value)
                {
                    this._Note = value;
                    this.Modified = true;
                }
            }
        }

        /// <summary>
        /// Passes the table name and key column that the inherited helpers use when they build
        /// their SQL.
        /// </summary>
        public TblSurface()
            : base("Surface", "SurfaceID")
        {
            this._SurfaceID = 0;
            this._HorizontalID = 0;
        }

        public static bool AddToDB(DBConnection dbConnection, List<TblSurface> list)
        {
            // The new instance exists only to reach the inherited AddToDB; the rows actually saved
            // are the ones in list.
            TblSurface tblSurface = new TblSurface();
            // SurfaceID is left out so the database assigns it, and OnSetupParameters skips
            // @SurfaceID for the same reason when isUpdate is false.
            string commandText = "INSERT INTO Surface (SurfacesID, Type, HorizontalID, Name, Note) VALUES (@SurfacesID, @Type, @HorizontalID, @Name, @Note)";
            return tblSurface.AddToDB(dbConnection, list, commandText);
        }

        public static TblSurface ReadFromDB(DBConnection dbConnection, int subPitchID)
        {
            TblSurface tblSurface = new TblSurface();
            return tblSurface.ReadFromDB<TblSurface>(dbConnection, subPitchID);
        }

        public static List<TblSurface> SearchDB(DBConnection dbConnection)
        {
            TblSurface tblSurface = new TblSurface();
            // Passes null as the search condition and takes the ordering from the inherited
            // GetOrderCommandUp.
            return tblSurface.SearchDB<TblSurface>(dbConnection, null, tblSurface.GetOrderCommandUp());
        }

        public static List<TblSurface> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            TblSurface tblSurface = new TblSurface();
            return tblSurface.SearchDB<TblSurface>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            TblSurface tblSurface = new TblSurface();
            return tblSurface.Count<TblSurface>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int subPitchID)
        {
            TblSurface tblSurface = new TblSurface();
            return tblSurface.DeleteFromDB<TblSurface>(dbConnection, subPitchID);
        }

        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            TblSurface tblSurface = new TblSurface();
            return tblSurface.DeleteFromDB<TblSurface>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            TblSurface tblSurface = new TblSurface();
            return tblSurface.GetPrimarykeyList<TblSurface>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // SurfacesID, Type, HorizontalID, Name and Note are all written on update.
            string commandText = "UPDATE Surface SET SurfacesID = @SurfacesID, Type = @Type, HorizontalID = @HorizontalID, Name = @Name, Note = @Note WHERE SurfaceID = @SurfaceID";
            return UpdateToDB(dbConnection, commandText);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false before any SQL runs. Otherwise this row goes through
            // the list-based insert as a one-item list, so OnSetupLastIndentity writes the new key
            // into this instance.
            if (dbConnection != null)
            {
                List<TblSurface> list = new List<TblSurface>(1);
                list.Add(this);
                return TblSurface.AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // A key of 0 or less means the row was never stored, so nothing is deleted and false
            // is returned. After a delete runs, Modified is set to true whatever the result.
            if (dbConnection != null && this._SurfaceID > 0)
            {
                bool result = TblSurface.DeleteFromDB(dbConnection, this._SurfaceID);
                base.Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref System.Data.Common.DbCommand sqlCommand, bool isUpdate)
        {
            // @SurfaceID is declared only for UPDATE, where it feeds the WHERE clause; the INSERT
            // text has no such parameter.
            if (isUpdate)
            {
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SurfaceID", SqlTool.DBItemType.Int);
            }
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SurfacesID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Type", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HorizontalID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref System.Data.Common.DbCommand sqlCommand, bool isUpdate, T input)
        {
            // TConverter turns the generic input into a TblSurface. Values are read from the
            // backing fields, and the key is bound only when updating, mirroring
            // OnSetupParameters.
            TblSurface tblSurface = base.TConverter<T, TblSurface>(input);
            if (isUpdate)
            {
                SqlTool.SetObject(sqlCommand, "@SurfaceID", tblSurface._SurfaceID);
            }
            SqlTool.SetObject(sqlCommand, "@SurfacesID", tblSurface._SurfacesID);
            SqlTool.SetObject(sqlCommand, "@Type", tblSurface._Type);
            SqlTool.SetObject(sqlCommand, "@HorizontalID", tblSurface._HorizontalID);
            SqlTool.SetObject(sqlCommand, "@Name", tblSurface._Name);
            SqlTool.SetObject(sqlCommand, "@Note", tblSurface._Note);
        }

        internal override void OnReadFromDB(System.Data.Common.DbDataReader reader)
        {
            // Modified is cleared first, and the fields are then written directly rather than
            // through the setters, so a freshly loaded row reads as unmodified.
            base.Modified = false;
            this._SurfaceID = SqlTool.GetInt(reader, base.KeyName, "SurfaceID");
            this._SurfacesID = SqlTool.GetInt(reader, base.KeyName, "SurfacesID");
            this._Type = SqlTool.GetInt(reader, base.KeyName, "Type");
            this._HorizontalID = SqlTool.GetInt(reader, base.KeyName, "HorizontalID");
            this._Name = SqlTool.GetString(reader, base.KeyName, "Name");
            this._Note = SqlTool.GetString(reader, base.KeyName, "Note");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            TblSurface tblSurface = base.TConverter<T, TblSurface>(input);
            // Writes the database-generated key into the instance just inserted. For example, a
            // new TblSurface with SurfaceID 0 becomes 42 if GetLastIndentity returns 42.
            tblSurface._SurfaceID = BaseTables.GetLastIndentity(dbConnection);
        }

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            List<SqlCreate> list = new List<SqlCreate>();
            // SurfaceID is the primary key, and the AddConstraint call below declares SurfacesID
            // as a reference into the Surfaces table.
            SqlCreate.AddPrimaryKey(ref list, "SurfaceID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "SurfacesID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "Type", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref list, "HorizontalID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref list, "Name", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref list, "Note", SqlTool.DBItemType.String, true);
            SqlCreate.AddConstraint(ref list, "SurfacesID", "Surfaces");
            return SqlCreate.GetCreateTable("Surface", list);
        }
    }
}
