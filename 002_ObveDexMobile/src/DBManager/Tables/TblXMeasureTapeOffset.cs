/*
 * Maps one row of the XMeasureTapeOffset table to an object that tracks its own changes, and wraps
 * the generic BaseTables helpers for insert, read, search, count, update and delete. Each static
 * wrapper builds a fresh instance only to reach those inherited instance helpers; that instance
 * carries the table and key column names the constructor passes to the base class. The overridden
 * hooks do the row-specific work: OnSetupParameters declares the SQL parameters, OnSetupDatas
 * fills them from one row, OnReadFromDB loads a row and OnSetupLastIndentity stores the key the
 * database assigned. The SQL strings, both parameter hooks, OnReadFromDB and GetCreateTable all
 * name the same three data columns and must be kept in step.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Pole (tape offset) point of a cross-section width survey, given by its width (sign gives the
    /// side) and height offsets from the measured point before it.
    /// </summary>
    internal class TblXMeasureTapeOffset : BaseTables
    {
        public const string KEYNAME = "XMeasureTapeOffset";

        #region Fields
        private int xsTapeOffsetIDField;
        private int xMeasurePntIDField;
        private Distance offsetWField;
        private Distance offsetHField;
        #endregion

        public TblXMeasureTapeOffset()
            : base(KEYNAME, "XSTapeOffsetID")
        {
            // Zero means the row has not been stored yet.
            xsTapeOffsetIDField = 0;
            // The parent key also starts at 0 and is written as it stands by the insert, so it has
            // to be set to a stored XMeasurePnt key first; GetCreateTable ties this column to that
            // table.
            xMeasurePntIDField = 0;
            offsetWField = Distance.DataEmpty;
            offsetHField = Distance.DataEmpty;
        }

        #region Properties
        /// <summary>Key, assigned by the database on insert.</summary>
        public int XSTapeOffsetID
        {
            get { return xsTapeOffsetIDField; }
            // Outside the assembly the key can only be read.
            internal set { if (xsTapeOffsetIDField != value) { xsTapeOffsetIDField = value; Modified = true; } }
        }

        /// <summary>Measured point the offsets start from.</summary>
        public int XMeasurePntID
        {
            get { return xMeasurePntIDField; }
            // Setters raise Modified only on a real change: after reading a row with XMeasurePntID
            // 5, assigning 5 leaves Modified false, while assigning 6 sets it true.
            set { if (xMeasurePntIDField != value) { xMeasurePntIDField = value; Modified = true; } }
        }

        /// <summary>Width offset (negative to the left).</summary>
        public Distance OffsetW
        {
            get { return offsetWField; }
            // Distance values are compared with the Distance type's own != operator, so what
            // counts as a change is decided there.
            set { if (offsetWField != value) { offsetWField = value; Modified = true; } }
        }

        /// <summary>Height offset.</summary>
        public Distance OffsetH
        {
            get { return offsetHField; }
            set { if (offsetHField != value) { offsetHField = value; Modified = true; } }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// Inserts the rows in one transaction; each row takes the XSTapeOffsetID the database assigns.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblXMeasureTapeOffset> list)
        {
            var o = new TblXMeasureTapeOffset();
            // The key column is absent from the INSERT, which is why OnSetupParameters and
            // OnSetupDatas only add @XSTapeOffsetID when isUpdate is true.
            var q = "INSERT INTO XMeasureTapeOffset (XMeasurePntID, OffsetW, OffsetH) " +
                "VALUES (@XMeasurePntID, @OffsetW, @OffsetH)";
            return o.AddToDB(dbConnection, list, q);
        }

        public static TblXMeasureTapeOffset ReadFromDB(DBConnection dbConnection, int xsTapeOffsetID)
        {
            var o = new TblXMeasureTapeOffset();
            // Loads the row with this key through OnReadFromDB; what comes back when no row
            // matches is left to the base helper.
            return o.ReadFromDB<TblXMeasureTapeOffset>(dbConnection, xsTapeOffsetID);
        }

        /// <summary>Every row in key order; null when there is none.</summary>
        public static List<TblXMeasureTapeOffset> SearchDB(DBConnection dbConnection)
        {
            var o = new TblXMeasureTapeOffset();
            return o.SearchDB<TblXMeasureTapeOffset>(dbConnection, null, o.GetOrderCommandUp());
        }

        public static List<TblXMeasureTapeOffset> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var o = new TblXMeasureTapeOffset();
            // Both condition strings go to the base helper unchanged, so they must use this
            // table's column names.
            return o.SearchDB<TblXMeasureTapeOffset>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXMeasureTapeOffset();
            // Takes the same kind of condition as SearchDB but gives only the number of matching
            // rows.
            return o.Count<TblXMeasureTapeOffset>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int xsTapeOffsetID)
        {
            var o = new TblXMeasureTapeOffset();
            // Deletes by key alone; unlike the instance DeleteFromDB it neither checks the key nor
            // touches any object's Modified flag.
            return o.DeleteFromDB<TblXMeasureTapeOffset>(dbConnection, xsTapeOffsetID);
        }

        /// <summary>Deletes the rows matching searchCondition; returns the number deleted.</summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var o = new TblXMeasureTapeOffset();
            return o.DeleteFromDB<TblXMeasureTapeOffset>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var o = new TblXMeasureTapeOffset();
            // Returns only the keys of matching rows, largest first when desc is true.
            return o.GetPrimarykeyList<TblXMeasureTapeOffset>(dbConnection, searchCondition, desc);
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // The row is found by its key alone, and every data column is rewritten from the
            // object whether or not Modified is set.
            var q = "UPDATE XMeasureTapeOffset SET " +
                "XMeasurePntID = @XMeasurePntID, OffsetW = @OffsetW, OffsetH = @OffsetH " +
                "WHERE XSTapeOffsetID = @XSTapeOffsetID";
            return UpdateToDB(dbConnection, q);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false before any work; otherwise the object runs through the
            // same list insert as a batch, as a list of one.
            return dbConnection != null && AddToDB(dbConnection, new List<TblXMeasureTapeOffset>(1) { this });
        }

        /// <summary>
        /// Deletes this row; a row without a key is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && xsTapeOffsetIDField > 0)
            {
                bool b = DeleteFromDB(dbConnection, xsTapeOffsetIDField);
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
                SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSTapeOffsetID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XMeasurePntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@OffsetW", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@OffsetH", SqlTool.DBItemType.Double);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Values come from the converted input row, not from this instance, because the static
            // AddToDB runs a whole list through one fresh instance.
            var o = TConverter<T, TblXMeasureTapeOffset>(input);
            if (isUpdate)
                SqlTool.SetObject(sqlCommand, "@XSTapeOffsetID", o.xsTapeOffsetIDField);
            SqlTool.SetObject(sqlCommand, "@XMeasurePntID", o.xMeasurePntIDField);
            // Distances go through SetDistance rather than SetObject, so turning a Distance,
            // including DataEmpty, into a column value is left to SqlTool.
            SqlTool.SetDistance(sqlCommand, "@OffsetW", o.offsetWField);
            SqlTool.SetDistance(sqlCommand, "@OffsetH", o.offsetHField);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Fields are set directly so that a freshly read row is not marked as changed.
            Modified = false;
            xsTapeOffsetIDField = SqlTool.GetInt(reader, KeyName, "XSTapeOffsetID");
            xMeasurePntIDField = SqlTool.GetInt(reader, KeyName, "XMeasurePntID");
            offsetWField = SqlTool.GetDistance(reader, KeyName, "OffsetW");
            offsetHField = SqlTool.GetDistance(reader, KeyName, "OffsetH");
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var o = TConverter<T, TblXMeasureTapeOffset>(input);
            // The field is written directly, not through the XSTapeOffsetID setter, so receiving a
            // key does not set Modified.
            o.xsTapeOffsetIDField = GetLastIndentity(dbConnection);
        }
        #endregion

        #region Internal Method
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var l = new List<SqlCreate>();
            // Column types must match the DBItemType values in OnSetupParameters: Int for both
            // keys, Double for both offsets.
            SqlCreate.AddPrimaryKey(ref l, "XSTapeOffsetID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "XMeasurePntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref l, "OffsetW", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref l, "OffsetH", SqlTool.DBItemType.Double);

            // The target table is named as a plain string, so it has to match the XMeasurePnt
            // table's own name.
            SqlCreate.AddConstraint(ref l, "XMeasurePntID", "XMeasurePnt");

            // KEYNAME here is also the table name written into the INSERT and UPDATE strings
            // above.
            return SqlCreate.GetCreateTable(KEYNAME, l, type);
        }
        #endregion
    }
}
