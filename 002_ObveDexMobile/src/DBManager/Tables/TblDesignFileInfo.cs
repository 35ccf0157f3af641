/*
 * Maps rows of the DesignFileInfo table to objects and back through the shared BaseTables
 * machinery. Static helpers create a throwaway instance so they can call the base's instance
 * methods with this table's name and key column. Instance methods either wrap those helpers for a
 * single row or hand SQL to the base. Writes go through OnSetupParameters, which declares the SQL
 * parameters, and OnSetupDatas, which fills them from a row. Reads come back through OnReadFromDB,
 * and after an insert OnSetupLastIndentity stores the new key in the row. Every property setter
 * raises Modified, so a finished read is what leaves a row marked unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one FileInfo record of the design data file: when it was created, when it was
    /// last changed (null when never) and a note.
    /// </summary>
    public class TblDesignFileInfo : BaseTables
    {
        /// <summary>
        /// Table name handed to the base and to GetCreateTable; it has to match the table name
        /// written into the SQL strings below.
        /// </summary>
        public const string KEYNAME = "DesignFileInfo";

        #region Fields

        /// <summary>
        /// The database assigns this key; it stays 0 until the row has been inserted or read back.
        /// </summary>
        private int _DesignFileInfoID;//主キー

        private DateTime _CreateDate;

        /// <summary>
        /// Null means the record has never been changed; it maps to a nullable column.
        /// </summary>
        private DateTime? _ChangeDate;

        private string _Note;
        #endregion

        #region Constructors

        /// <summary>
        /// Defaults go through the setters, so a new object starts with Modified true. CreateDate
        /// stays DateTime.MinValue until the caller sets it.
        /// </summary>
        public TblDesignFileInfo()
            : base(KEYNAME, "DesignFileInfoID")
        {
            DesignFileInfoID = 0;
            CreateDate = DateTime.MinValue;
            ChangeDate = null;
            Note = null;
        }
        #endregion

        #region Properties
        public int DesignFileInfoID
        {
            get { return _DesignFileInfoID; }
            // The setter is internal, so code outside this assembly can only read the key; here it
            // is assigned by reads and by the post-insert identity lookup.
            internal set { _DesignFileInfoID = value; Modified = true; }
        }

        public DateTime CreateDate
        {
            get { return _CreateDate; }
            set { _CreateDate = value; Modified = true; }
        }

        public DateTime? ChangeDate
        {
            get { return _ChangeDate; }
            set { _ChangeDate = value; Modified = true; }
        }

        public string Note
        {
            get { return _Note; }
            set { _Note = value; Modified = true; }
        }
        #endregion

        #region Operations

        /// <summary>
        /// The key column is left out of the INSERT so that the database assigns it; the same
        /// statement is used for the items in list.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblDesignFileInfo> list)
        {
            var table = new TblDesignFileInfo();
            var sql = "INSERT INTO DesignFileInfo (CreateDate, ChangeDate, Note) " +
                "VALUES (@CreateDate, @ChangeDate, @Note)";
            return table.AddToDB(dbConnection, list, sql);
        }

        public static TblDesignFileInfo ReadFromDB(DBConnection dbConnection, int designFileInfoID)
        {
            var table = new TblDesignFileInfo();
            return table.ReadFromDB<TblDesignFileInfo>(dbConnection, designFileInfoID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblDesignFileInfo> SearchDB(DBConnection dbConnection)
        {
            var table = new TblDesignFileInfo();
            return table.SearchDB<TblDesignFileInfo>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblDesignFileInfo> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblDesignFileInfo();
            return table.SearchDB<TblDesignFileInfo>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblDesignFileInfo();
            return table.Count<TblDesignFileInfo>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int designFileInfoID)
        {
            var table = new TblDesignFileInfo();
            return table.DeleteFromDB<TblDesignFileInfo>(dbConnection, designFileInfoID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblDesignFileInfo();
            return table.DeleteFromDB<TblDesignFileInfo>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Wraps this row in a one-item list to reuse the list insert. A null dbConnection gives
        /// false without any database work.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                var list = new List<TblDesignFileInfo>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        /// <summary>
        /// The key appears only in the WHERE clause, so an update never changes it. base is named
        /// explicitly to reach the overload that takes the SQL text.
        /// </summary>
        public bool UpdateToDB(DBConnection dbConnection)
        {
            var sql = "UPDATE DesignFileInfo SET CreateDate = @CreateDate, ChangeDate = @ChangeDate, Note = @Note " +
                "WHERE DesignFileInfoID = @DesignFileInfoID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // A key of 0, which every new object has, means the row was never stored, so nothing
            // is sent.
            if (dbConnection != null && DesignFileInfoID > 0)
            {
                bool result = DeleteFromDB(dbConnection, DesignFileInfoID);
                // Modified is raised whatever the delete returned, so the object no longer counts
                // as matching a stored row.
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // The key parameter is declared only for updates, because the INSERT omits it. The
            // trailing true on ChangeDate and Note matches their nullable columns in
            // GetCreateTable.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@DesignFileInfoID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CreateDate", SqlTool.DBItemType.DateTime);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ChangeDate", SqlTool.DBItemType.DateTime, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values must be bound under the same names that OnSetupParameters declared, with the
            // key bound only on update. A null ChangeDate goes to SetDateTime unchanged.
            var item = TConverter<T, TblDesignFileInfo>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@DesignFileInfoID", item.DesignFileInfoID);
            SqlTool.SetDateTime(sqlCommand, "@CreateDate", item.CreateDate);
            SqlTool.SetDateTime(sqlCommand, "@ChangeDate", item.ChangeDate);
            SqlTool.SetObject(sqlCommand, "@Note", item.Note);
        }

        /// <summary>
        /// Each assignment goes through a setter that raises Modified, so Modified is cleared last.
        /// ChangeDate uses the null-aware reader, and Note falls back to null.
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            DesignFileInfoID = SqlTool.GetInt(reader, KeyName, "DesignFileInfoID");
            CreateDate = SqlTool.GetDateTime(reader, KeyName, "CreateDate");
            ChangeDate = SqlTool.GetDateTimeNull(reader, KeyName, "ChangeDate");
            Note = SqlTool.GetString(reader, KeyName, "Note", null);
            Modified = false;
        }

        /// <summary>
        /// Copies the database's last identity into the inserted item, so later updates and deletes
        /// on that object address the new row.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblDesignFileInfo>(input);
            item.DesignFileInfoID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        /// <summary>
        /// Builds the CREATE TABLE text for the given database type. The nullable flags here have
        /// to agree with the true flags in OnSetupParameters.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "DesignFileInfoID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "CreateDate", SqlTool.DBItemType.DateTime);
            SqlCreate.AddItem(ref items, "ChangeDate", SqlTool.DBItemType.DateTime, true);
            SqlCreate.AddItem(ref items, "Note", SqlTool.DBItemType.String, true);
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
