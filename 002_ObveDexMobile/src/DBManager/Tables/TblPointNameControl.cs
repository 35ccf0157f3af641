/*
 * Maps one PointNameControl row to an object and back. Static methods create a throwaway instance
 * so that the shared BaseTables routines run with this table's name and its PointID key. Instance
 * methods add, update or delete the object itself. OnSetupParameters, OnSetupDatas and
 * OnReadFromDB declare, fill and read the same columns that GetCreateTable defines, so a new
 * column has to be added in all four and in both SQL strings.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one point name: the name and its feature code (FCode). Coordinates and raw
    /// observations refer to it by PointID; a PointID of 0 marks a name not stored yet.
    /// </summary>
    public class TblPointNameControl : BaseTables
    {
        /// <summary>
        /// Table name passed to the base constructor and to GetCreateTable; the SQL strings spell
        /// it out again, so a rename has to touch both places.
        /// </summary>
        public const string KEYNAME = "PointNameControl";

        #region Fields

        private int _PointID;//主キー

        private string _PointName;

        private string _FCode;
        #endregion

        #region Constructors

        /// <summary>
        /// Each value is assigned through its setter, so a new row starts with Modified true. FCode
        /// starts null to match its nullable column, while PointName starts empty because its
        /// column takes no NULL.
        /// </summary>
        public TblPointNameControl()
            : base(KEYNAME, "PointID")
        {
            PointID = 0;
            PointName = string.Empty;
            FCode = null;
        }
        #endregion

        #region Properties
        public int PointID
        {
            get { return _PointID; }
            // The setter is internal, so code outside this assembly cannot assign the key; in this
            // class it comes from OnReadFromDB or OnSetupLastIndentity.
            internal set { _PointID = value; Modified = true; }
        }

        public string PointName
        {
            get { return _PointName; }
            set { _PointName = value; Modified = true; }
        }

        public string FCode
        {
            get { return _FCode; }
            set { _FCode = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblPointNameControl> list)
        {
            var table = new TblPointNameControl();
            // PointID is left out so that the database generates it; OnSetupLastIndentity writes
            // the connection's last identity back into the item's PointID.
            var sql = "INSERT INTO PointNameControl (PointName, FCode) " +
                "VALUES (@PointName, @FCode)";
            return table.AddToDB(dbConnection, list, sql);
        }

        public static TblPointNameControl ReadFromDB(DBConnection dbConnection, int pointID)
        {
            var table = new TblPointNameControl();
            return table.ReadFromDB<TblPointNameControl>(dbConnection, pointID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblPointNameControl> SearchDB(DBConnection dbConnection)
        {
            var table = new TblPointNameControl();
            return table.SearchDB<TblPointNameControl>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblPointNameControl> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblPointNameControl();
            return table.SearchDB<TblPointNameControl>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblPointNameControl();
            return table.Count<TblPointNameControl>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int pointID)
        {
            var table = new TblPointNameControl();
            return table.DeleteFromDB<TblPointNameControl>(dbConnection, pointID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblPointNameControl();
            return table.DeleteFromDB<TblPointNameControl>(dbConnection, searchCondition);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                var list = new List<TblPointNameControl>(1);
                list.Add(this);
                // Reuses the list insert, so a single row takes the same SQL and parameter path as
                // a batch; a null connection returns false before any database work.
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // PointID appears only in the WHERE clause, so an update never changes the key.
            var sql = "UPDATE PointNameControl SET PointName = @PointName, FCode = @FCode " +
                "WHERE PointID = @PointID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && PointID > 0)
            {
                bool result = DeleteFromDB(dbConnection, PointID);
                // Modified is set whatever the delete returned, and PointID keeps its old value,
                // so the object still carries the removed key.
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // The key parameter is declared only for updates, matching UpdateToDB's WHERE clause;
            // the INSERT text has no @PointID placeholder.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointName", SqlTool.DBItemType.String);
            // The trailing true marks FCode as nullable, in line with its null default in
            // OnReadFromDB and its nullable column in GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@FCode", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblPointNameControl>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@PointID", item.PointID);
            SqlTool.SetObject(sqlCommand, "@PointName", item.PointName);
            SqlTool.SetObject(sqlCommand, "@FCode", item.FCode);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            PointID = SqlTool.GetInt(reader, KeyName, "PointID");
            PointName = SqlTool.GetString(reader, KeyName, "PointName");
            FCode = SqlTool.GetString(reader, KeyName, "FCode", null);
            // Cleared last because every setter above set it, so a freshly read row counts as
            // unchanged.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblPointNameControl>(input);
            // Stores the identity the connection produced last on the converted item, not on this
            // helper instance.
            item.PointID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // PointName and FCode are limited to 256 characters; only FCode is added with the
            // nullable flag.
            SqlCreate.AddPrimaryKey(ref items, "PointID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "PointName", SqlTool.DBItemType.String, 256);
            SqlCreate.AddItem(ref items, "FCode", SqlTool.DBItemType.String, 256, true);
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
