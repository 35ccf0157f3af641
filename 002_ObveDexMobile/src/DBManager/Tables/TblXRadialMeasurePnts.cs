/*
 * Maps one row of XRadialMeasurePnts, a cross section of the radial survey, to an object that
 * tracks its own changes, and wraps the BaseTables helpers for insert, read, search, count, update
 * and delete. It sits at the top of the chain in these tables: XRadialMeasurePnt rows refer to its
 * key through XRadialMeasurePntsID, and it adds no foreign key of its own. Static wrappers build a
 * fresh instance to reach the inherited instance helpers, and the overridden hooks declare and
 * fill the SQL parameters, load a row and store the assigned key. The SQL strings, both parameter
 * hooks, OnReadFromDB and GetCreateTable must name the same two data columns.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// One cross section of the radial cross-section survey: its name and cumulative distance.
    /// </summary>
    internal class TblXRadialMeasurePnts : BaseTables
    {
        public const string KEYNAME = "XRadialMeasurePnts";

        #region Fields
        private int xRadialMeasurePntsIDField;
        private string nameField;
        private Distance cumulativeDistField;
        #endregion

        public TblXRadialMeasurePnts()
            : base(KEYNAME, "XRadialMeasurePntsID")
        {
            // Zero means the row has not been stored yet.
            xRadialMeasurePntsIDField = 0;
            // Name starts as an empty string, not null.
            nameField = string.Empty;
            // The distance starts as Distance.DataEmpty, the same starting value the other tables
            // here give their Distance fields.
            cumulativeDistField = Distance.DataEmpty;
        }

        #region Properties
        /// <summary>Key, assigned by the database on insert.</summary>
        public int XRadialMeasurePntsID
        {
            get { return xRadialMeasurePntsIDField; }
            // Outside the assembly the key can only be read.
            internal set { if (xRadialMeasurePntsIDField != value) { xRadialMeasurePntsIDField = value; Modified = true; } }
        }

        /// <summary>Name of the cross section.</summary>
        public string Name
        {
            get { return nameField; }
            // String != compares by value, so assigning an equal string built elsewhere leaves
            // Modified alone, while assigning null to the starting empty name sets it.
            set { if (nameField != value) { nameField = value; Modified = true; } }
        }

        /// <summary>Cumulative distance of the cross section.</summary>
        public Distance CumulativeDist
        {
            get { return cumulativeDistField; }
            // Distance values are compared with the Distance type's own != operator.
            set { if (cumulativeDistField != value) { cumulativeDistField = value; Modified = true; } }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Inserts the rows in one transaction; each row takes the XRadialMeasurePntsID the database assigns.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblXRadialMeasurePnts> list)
        {
            var o = new TblXRadialMeasurePnts();
            // The key column is absent from the INSERT, so the parameter hooks only add
            // @XRadialMeasurePntsID when isUpdate is true.
            var q = "INSERT INTO XRadialMeasurePnts (Name, CumulativeDist) " +
                "VALUES (@Name, @CumulativeDist)";
            return o.AddToDB(dbConnection, list, q);
        }

        public static TblXRadialMeasurePnts ReadFromDB(DBConnection dbConnection, int xRadialMeasurePntsID)
        {
            var o = new TblXRadialMeasurePnts();
            // Loads the row with this key through OnReadFromDB; what comes back when no row
            // matches is left to the base helper.
            return o.ReadFromDB<TblXRadialMeasurePnts>(dbConnection, xRadialMeasurePntsID);
        }

        /// <summary>Every row in key order; null when there is none.</summary>
        public static List<TblXRadialMeasurePnts> SearchDB(DBConnection dbConnection)
        {
            var o = new TblXRadialMeasurePnts();
            return o.SearchDB<TblXRadialMeasurePnts>(dbConnection, null, o.GetOrderCommandUp());
        }

        public static List<TblXRadialMeasurePnts> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var o = new TblXRadialMeasurePnts();
            // Both condition strings go to the base helper unchanged, so they must use this
            // table's column names.
            return o.SearchDB<TblXRadialMeasurePnts>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXRadialMeasurePnts();
            // Takes the same kind of condition as SearchDB but gives only the number of matching
            // rows.
            return o.Count<TblXRadialMeasurePnts>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int xRadialMeasurePntsID)
        {
            var o = new TblXRadialMeasurePnts();
            // Deletes only this row by key; the XRadialMeasurePnt rows that refer to it are not
            // removed here.
            return o.DeleteFromDB<TblXRadialMeasurePnts>(dbConnection, xRadialMeasurePntsID);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXRadialMeasurePnts();
            // Returns how many rows matched and were deleted; dependent point rows are again left
            // alone.
            return o.DeleteFromDB<TblXRadialMeasurePnts>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var o = new TblXRadialMeasurePnts();
            // Returns only the keys of matching rows, largest first when desc is true.
            return o.GetPrimarykeyList<TblXRadialMeasurePnts>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Both data columns are rewritten from the object whether or not Modified is set, and
            // the row is found by its key alone.
            var q = "UPDATE XRadialMeasurePnts SET " +
                "Name = @Name, CumulativeDist = @CumulativeDist " +
                "WHERE XRadialMeasurePntsID = @XRadialMeasurePntsID";
            return UpdateToDB(dbConnection, q);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false before any work; otherwise the object runs through the
            // list insert as a list of one.
            return dbConnection != null && AddToDB(dbConnection, new List<TblXRadialMeasurePnts>(1) { this });
        }

        /// <summary>
        /// Deletes this row; a row without a key is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && xRadialMeasurePntsIDField > 0)
            {
                bool b = DeleteFromDB(dbConnection, xRadialMeasurePntsIDField);
                // Modified is set whether or not the delete succeeded, and the field still holds
                // the deleted key afterwards.
                Modified = true;
                return b;
            }
            return false;
        }
        #endregion

        #region Protected Method
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate)
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XRadialMeasurePntsID", SqlTool.DBItemType.Int);
            // Name is the only String parameter in these tables; the other columns are Int, Bit or
            // Double.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CumulativeDist", SqlTool.DBItemType.Double);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values come from the converted input row, not from this instance, because the static
            // AddToDB runs a whole list through one fresh instance.
            var o = TConverter<T, TblXRadialMeasurePnts>(input);
            if (isUpdate)
                SqlTool.SetObject(sqlCommand, "@XRadialMeasurePntsID", o.xRadialMeasurePntsIDField);
            SqlTool.SetObject(sqlCommand, "@Name", o.nameField);
            // The distance goes through SetDistance, so turning a Distance, including DataEmpty,
            // into a column value is left to SqlTool.
            SqlTool.SetDistance(sqlCommand, "@CumulativeDist", o.cumulativeDistField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are set directly so that a freshly read row is not marked as changed.
            Modified = false;
            xRadialMeasurePntsIDField = SqlTool.GetInt(reader, KeyName, "XRadialMeasurePntsID");
            nameField = SqlTool.GetString(reader, KeyName, "Name");
            cumulativeDistField = SqlTool.GetDistance(reader, KeyName, "CumulativeDist");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var o = TConverter<T, TblXRadialMeasurePnts>(input);
            // The field is written directly, not through the key setter, so receiving a key does
            // not set Modified.
            o.xRadialMeasurePntsIDField = GetLastIndentity(dbConnection);
        }
        #endregion

        #region Internal Method
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var l = new List<SqlCreate>();
            // Column types must match OnSetupParameters: Int key, String name, Double distance.
            SqlCreate.AddPrimaryKey(ref l, "XRadialMeasurePntsID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "Name", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref l, "CumulativeDist", SqlTool.DBItemType.Double);

            // There is no AddConstraint call, because this table refers to no other.
            return SqlCreate.GetCreateTable(KEYNAME, l, type);
        }
        #endregion
    }
}
