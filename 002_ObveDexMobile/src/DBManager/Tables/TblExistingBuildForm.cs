/*
 * Maps ExistingBuildForm rows, each a named form owned by one cross section, to objects and back
 * through BaseTables. The database assigns the key: the INSERT omits it, and OnSetupLastIndentity
 * writes the new identity back into the inserted item. Static helpers create a throwaway instance
 * to reach the base's generic methods with this table's name and key, and the instance methods
 * wrap them for a single row. Parameters are declared in OnSetupParameters and filled in
 * OnSetupDatas under matching names. OnReadFromDB fills a row and then clears the Modified flag
 * that every setter raises.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for an existing (before-work) form of a cross section (XSectionID) by name; its points
    /// are rows of ExistingComposedPnt.
    /// </summary>
    public class TblExistingBuildForm : BaseTables
    {
        public const string KEYNAME = "ExistingBuildForm";

        #region Fields

        /// <summary>
        /// Stays 0 until an insert or a read sets it; the delete methods treat 0 as not stored.
        /// </summary>
        private int _ExistingBuildFormID;//主キー

        /// <summary>
        /// Has to name an existing XSection row, as required by the constraint in GetCreateTable.
        /// </summary>
        private int _XSectionID;

        /// <summary>
        /// Starts as an empty string rather than null, because the column is not nullable.
        /// </summary>
        private string _Name;
        #endregion

        #region Constructors

        /// <summary>
        /// Defaults go through the setters, so a new object starts with Modified true.
        /// </summary>
        public TblExistingBuildForm()
            : base(KEYNAME, "ExistingBuildFormID")
        {
            ExistingBuildFormID = 0;
            XSectionID = 0;
            Name = string.Empty;
        }
        #endregion

        #region Properties
        public int ExistingBuildFormID
        {
            get { return _ExistingBuildFormID; }
            // The setter is internal, so outside code reads the key, while the identity lookup and
            // reads assign it.
            internal set { _ExistingBuildFormID = value; Modified = true; }
        }

        public int XSectionID
        {
            get { return _XSectionID; }
            set { _XSectionID = value; Modified = true; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; Modified = true; }
        }
        #endregion

        #region Operations

        /// <summary>
        /// The key is left out so that the database assigns it.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblExistingBuildForm> list)
        {
            var table = new TblExistingBuildForm();
            var sql = "INSERT INTO ExistingBuildForm (XSectionID, Name) VALUES (@XSectionID, @Name)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the ExistingBuildFormID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false through the && before any insert is attempted.
            return dbConnection != null && AddToDB(dbConnection, new List<TblExistingBuildForm>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // XSectionID is in the SET list, so an update can move a form to another cross
            // section; the key appears only in the WHERE clause.
            var sql = "UPDATE ExistingBuildForm SET XSectionID = @XSectionID, Name = @Name WHERE ExistingBuildFormID = @ExistingBuildFormID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // A key of 0, as on a new object, means no row exists, so nothing is sent.
            if (dbConnection != null && _ExistingBuildFormID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _ExistingBuildFormID);
                // Modified is raised whatever the delete returned, so the object no longer counts
                // as matching a stored row.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblExistingBuildForm ReadFromDB(DBConnection dbConnection, int existingBuildFormID)
        {
            var table = new TblExistingBuildForm();
            return table.ReadFromDB<TblExistingBuildForm>(dbConnection, existingBuildFormID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblExistingBuildForm> SearchDB(DBConnection dbConnection)
        {
            var table = new TblExistingBuildForm();
            return table.SearchDB<TblExistingBuildForm>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblExistingBuildForm> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblExistingBuildForm();
            return table.SearchDB<TblExistingBuildForm>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblExistingBuildForm();
            return table.Count<TblExistingBuildForm>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int existingBuildFormID)
        {
            var table = new TblExistingBuildForm();
            return table.DeleteFromDB<TblExistingBuildForm>(dbConnection, existingBuildFormID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblExistingBuildForm();
            return table.DeleteFromDB<TblExistingBuildForm>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Returns the keys of the rows matching searchCondition; desc is passed to the base to
        /// choose the order.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblExistingBuildForm();
            return table.GetPrimarykeyList<TblExistingBuildForm>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // The key parameter exists only for updates, because the INSERT does not name it;
            // neither XSectionID nor Name is flagged nullable.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ExistingBuildFormID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectionID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblExistingBuildForm>(input);
            // Names and order follow OnSetupParameters, with the key bound only when isUpdate is
            // true.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@ExistingBuildFormID", item.ExistingBuildFormID);
            SqlTool.SetObject(sqlCommand, "@XSectionID", item.XSectionID);
            SqlTool.SetObject(sqlCommand, "@Name", item.Name);
        }

        /// <summary>
        /// The setters raise Modified, so it is cleared last. Name is read with no fallback
        /// argument, unlike Note in DesignFileInfo.
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            ExistingBuildFormID = SqlTool.GetInt(reader, KeyName, "ExistingBuildFormID");
            XSectionID = SqlTool.GetInt(reader, KeyName, "XSectionID");
            Name = SqlTool.GetString(reader, KeyName, "Name");
            Modified = false;
        }

        /// <summary>
        /// Writes the database's last identity into the inserted item, so that later updates and
        /// deletes find the new row.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblExistingBuildForm>(input);
            item.ExistingBuildFormID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // The key column is declared without the extra argument used for ElementPnt, and its
            // values come from the database.
            SqlCreate.AddPrimaryKey(ref items, "ExistingBuildFormID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "XSectionID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Name", SqlTool.DBItemType.String);

            // Ties XSectionID to the XSection table.
            SqlCreate.AddConstraint(ref items, "XSectionID", "XSection");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
