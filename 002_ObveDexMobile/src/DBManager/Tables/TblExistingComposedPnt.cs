/*
 * Maps ExistingComposedPnt rows, the points of one existing form, to objects and back through
 * BaseTables. The database assigns the key: the INSERT omits it, and OnSetupLastIndentity copies
 * the new identity into the inserted item. Static helpers create a throwaway instance to reach the
 * base's generic methods, and the instance methods wrap them for one row. OnSetupParameters and
 * OnSetupDatas have to agree on parameter names, on the key being bound only for updates, and on
 * which columns accept null. Of the two Distance values, only H is nullable, while CLOffset is
 * required in the parameters and in the CREATE TABLE. OnReadFromDB clears Modified after filling
 * every column.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one point of an existing form (ExistingBuildFormID): its name, its offset from the
    /// centre line (negative to the left) and its height.
    /// </summary>
    public class TblExistingComposedPnt : BaseTables
    {
        public const string KEYNAME = "ExistingComposedPnt";

        #region Fields

        /// <summary>
        /// Stays 0 until an insert or a read sets it, and the delete methods treat 0 as not stored.
        /// </summary>
        private int _ExistingComposedPntID;//主キー

        /// <summary>
        /// Has to name an existing ExistingBuildForm row, because of the constraint in
        /// GetCreateTable.
        /// </summary>
        private int _ExistingBuildFormID;

        private string _Name;

        /// <summary>
        /// Required: its column and parameter carry no nullable flag, so it needs a value before
        /// insert.
        /// </summary>
        private Distance _CLOffset;

        /// <summary>
        /// Optional: its column and parameter are flagged nullable.
        /// </summary>
        private Distance _H;
        #endregion

        #region Constructors

        /// <summary>
        /// Both Distance fields start as Distance.DataEmpty and Name as an empty string. Since the
        /// setters run, a new object starts with Modified true.
        /// </summary>
        public TblExistingComposedPnt()
            : base(KEYNAME, "ExistingComposedPntID")
        {
            ExistingComposedPntID = 0;
            ExistingBuildFormID = 0;
            Name = string.Empty;
            CLOffset = Distance.DataEmpty;
            H = Distance.DataEmpty;
        }
        #endregion

        #region Properties
        public int ExistingComposedPntID
        {
            get { return _ExistingComposedPntID; }
            // The setter is internal, so outside code reads the key, while the identity lookup and
            // reads assign it.
            internal set { _ExistingComposedPntID = value; Modified = true; }
        }

        public int ExistingBuildFormID
        {
            get { return _ExistingBuildFormID; }
            set { _ExistingBuildFormID = value; Modified = true; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; Modified = true; }
        }

        public Distance CLOffset
        {
            get { return _CLOffset; }
            set { _CLOffset = value; Modified = true; }
        }

        public Distance H
        {
            get { return _H; }
            set { _H = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblExistingComposedPnt> list)
        {
            var table = new TblExistingComposedPnt();
            // The key is left out so that the database assigns it.
            var sql = "INSERT INTO ExistingComposedPnt (ExistingBuildFormID, Name, CLOffset, H) VALUES (@ExistingBuildFormID, @Name, @CLOffset, @H)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the ExistingComposedPntID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false through the && before any insert is attempted.
            return dbConnection != null && AddToDB(dbConnection, new List<TblExistingComposedPnt>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // ExistingBuildFormID is in the SET list, so an update can move a point to another
            // form; the key appears only in the WHERE clause.
            var sql = "UPDATE ExistingComposedPnt SET ExistingBuildFormID = @ExistingBuildFormID, Name = @Name, CLOffset = @CLOffset, H = @H WHERE ExistingComposedPntID = @ExistingComposedPntID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // A key of 0 means no stored row, so no delete is sent.
            if (dbConnection != null && _ExistingComposedPntID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _ExistingComposedPntID);
                // Modified is raised whatever the delete returned, so the object no longer counts
                // as matching a stored row.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblExistingComposedPnt ReadFromDB(DBConnection dbConnection, int existingComposedPntID)
        {
            var table = new TblExistingComposedPnt();
            return table.ReadFromDB<TblExistingComposedPnt>(dbConnection, existingComposedPntID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblExistingComposedPnt> SearchDB(DBConnection dbConnection)
        {
            var table = new TblExistingComposedPnt();
            return table.SearchDB<TblExistingComposedPnt>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblExistingComposedPnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblExistingComposedPnt();
            return table.SearchDB<TblExistingComposedPnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblExistingComposedPnt();
            return table.Count<TblExistingComposedPnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int existingComposedPntID)
        {
            var table = new TblExistingComposedPnt();
            return table.DeleteFromDB<TblExistingComposedPnt>(dbConnection, existingComposedPntID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblExistingComposedPnt();
            return table.DeleteFromDB<TblExistingComposedPnt>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Returns the keys of the rows matching searchCondition; desc is passed to the base to
        /// choose the order.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblExistingComposedPnt();
            return table.GetPrimarykeyList<TblExistingComposedPnt>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // The key is declared only for updates, because the INSERT does not use it. H alone
            // takes the nullable flag, matching the columns.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ExistingComposedPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ExistingBuildFormID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CLOffset", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@H", SqlTool.DBItemType.Double, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // The key is bound only on update. CLOffset goes through SetObject, while H uses
            // SetDistance, the setter these files use for nullable Distance columns.
            var item = TConverter<T, TblExistingComposedPnt>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@ExistingComposedPntID", item.ExistingComposedPntID);
            SqlTool.SetObject(sqlCommand, "@ExistingBuildFormID", item.ExistingBuildFormID);
            SqlTool.SetObject(sqlCommand, "@Name", item.Name);
            SqlTool.SetObject(sqlCommand, "@CLOffset", item.CLOffset);
            SqlTool.SetDistance(sqlCommand, "@H", item.H);
        }

        /// <summary>
        /// The setters raise Modified, so it is cleared after all five columns are read.
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            ExistingComposedPntID = SqlTool.GetInt(reader, KeyName, "ExistingComposedPntID");
            ExistingBuildFormID = SqlTool.GetInt(reader, KeyName, "ExistingBuildFormID");
            Name = SqlTool.GetString(reader, KeyName, "Name");
            CLOffset = SqlTool.GetDistance(reader, KeyName, "CLOffset");
            H = SqlTool.GetDistance(reader, KeyName, "H");
            Modified = false;
        }

        /// <summary>
        /// Copies the database's last identity into the inserted item, so the object can be updated
        /// or deleted afterwards.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblExistingComposedPnt>(input);
            item.ExistingComposedPntID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        /// <summary>
        /// The nullable flags here, none on CLOffset and true on H, have to agree with
        /// OnSetupParameters.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "ExistingComposedPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "ExistingBuildFormID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Name", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "CLOffset", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "H", SqlTool.DBItemType.Double, true);

            // Ties ExistingBuildFormID to the ExistingBuildForm table.
            SqlCreate.AddConstraint(ref items, "ExistingBuildFormID", "ExistingBuildForm");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
