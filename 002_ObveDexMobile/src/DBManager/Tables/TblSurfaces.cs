/*
 * Maps one row of the Surfaces table, which Surface rows refer to through their SurfacesID column.
 * The static methods build a throwaway instance to reach the inherited BaseTables helpers. Those
 * helpers call the overrides below to bind Name and Note, add the key for UPDATE, load rows and
 * write the generated key back after an insert.
 */
using System;
using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager.Tables
{
    internal class TblSurfaces : BaseTables
    {
        /// <summary>
        /// Primary key; it stays 0 until the row is inserted or read.
        /// </summary>
        private int _SurfacesID;

        private string _Name;

        private string _Note;

        public int SurfacesID
        {
            get
            {
                return this._SurfacesID;
            }
            // The setter is internal, so only this assembly changes the key. Like the other
            // setters, it flags Modified only when the value differs.
            internal set
            {
                if (this._SurfacesID != value)
                {
                    this._SurfacesID = value;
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

        public TblSurfaces()
            : base("Surfaces", "SurfacesID")
        {
            this._SurfacesID = 0;
        }

        public static bool AddToDB(DBConnection dbConnection, List<TblSurfaces> list)
        {
            TblSurfaces tblSurfaces = new TblSurfaces();
            // Only Name and Note are inserted. The database assigns SurfacesID, which
            // OnSetupLastIndentity copies back.
            string commandText = "INSERT INTO Surfaces (Name, Note) VALUES (@Name, @Note)";
            return tblSurfaces.AddToDB(dbConnection, list, commandText);
        }

        public static TblSurfaces ReadFromDB(DBConnection dbConnection, int subPitchID)
        {
            TblSurfaces tblSurfaces = new TblSurfaces();
            return tblSurfaces.ReadFromDB<TblSurfaces>(dbConnection, subPitchID);
        }

        public static List<TblSurfaces> SearchDB(DBConnection dbConnection)
        {
            TblSurfaces tblSurfaces = new TblSurfaces();
            // Passes null as the search condition and uses the inherited GetOrderCommandUp as the
            // ordering.
            return tblSurfaces.SearchDB<TblSurfaces>(dbConnection, null, tblSurfaces.GetOrderCommandUp());
        }

        public static List<TblSurfaces> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            TblSurfaces tblSurfaces = new TblSurfaces();
            return tblSurfaces.SearchDB<TblSurfaces>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            TblSurfaces tblSurfaces = new TblSurfaces();
            return tblSurfaces.Count<TblSurfaces>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int subPitchID)
        {
            TblSurfaces tblSurfaces = new TblSurfaces();
            return tblSurfaces.DeleteFromDB<TblSurfaces>(dbConnection, subPitchID);
        }

        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            TblSurfaces tblSurfaces = new TblSurfaces();
            return tblSurfaces.DeleteFromDB<TblSurfaces>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            TblSurfaces tblSurfaces = new TblSurfaces();
            return tblSurfaces.GetPrimarykeyList<TblSurfaces>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            string commandText = "UPDATE Surfaces SET Name = @Name, Note = @Note WHERE SurfacesID = @SurfacesID";
            return UpdateToDB(dbConnection, commandText);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false before any SQL runs; otherwise this row is inserted
            // as a one-item list.
            if (dbConnection != null)
            {
                List<TblSurfaces> list = new List<TblSurfaces>(1);
                list.Add(this);
                return TblSurfaces.AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // A key of 0 or less means nothing is stored, so false is returned. After a delete
            // runs, Modified is set to true whatever the result.
            if (dbConnection != null && this._SurfacesID > 0)
            {
                bool result = TblSurfaces.DeleteFromDB(dbConnection, this._SurfacesID);
                base.Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref System.Data.Common.DbCommand sqlCommand, bool isUpdate)
        {
            // @SurfacesID is needed only by the WHERE clause of the UPDATE.
            if (isUpdate)
            {
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SurfacesID", SqlTool.DBItemType.Int);
            }
            // Name and Note carry the same trailing flags here as in GetCreateTable: none for Name
            // and true for Note.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref System.Data.Common.DbCommand sqlCommand, bool isUpdate, T input)
        {
            TblSurfaces tblSurfaces = base.TConverter<T, TblSurfaces>(input);
            if (isUpdate)
            {
                // Bound only when updating, matching the parameter declared under the same
                // condition in OnSetupParameters.
                SqlTool.SetObject(sqlCommand, "@SurfacesID", tblSurfaces._SurfacesID);
            }
            SqlTool.SetObject(sqlCommand, "@Name", tblSurfaces._Name);
            SqlTool.SetObject(sqlCommand, "@Note", tblSurfaces._Note);
        }

        internal override void OnReadFromDB(System.Data.Common.DbDataReader reader)
        {
            // Clearing Modified and assigning the fields directly keeps a freshly read row
            // unmodified.
            base.Modified = false;
            this._SurfacesID = SqlTool.GetInt(reader, base.KeyName, "SurfacesID");
            this._Name = SqlTool.GetString(reader, base.KeyName, "Name");
            this._Note = SqlTool.GetString(reader, base.KeyName, "Note", null);
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            TblSurfaces tblSurfaces = base.TConverter<T, TblSurfaces>(input);
            // Copies the generated key into the inserted instance, so its SurfacesID changes from
            // 0 to whatever GetLastIndentity returns.
            tblSurfaces._SurfacesID = BaseTables.GetLastIndentity(dbConnection);
        }

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            List<SqlCreate> list = new List<SqlCreate>();
            // No constraint is declared here; the link runs the other way, from the SurfacesID
            // column of Surface into this table.
            SqlCreate.AddPrimaryKey(ref list, "SurfacesID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref list, "Name", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref list, "Note", SqlTool.DBItemType.String, true);
            return SqlCreate.GetCreateTable("Surfaces", list);
        }
    }
}
