/*
 * Stores the stake-out state of each coordinate as one SoCoordItemInfo row. The row is keyed by
 * the coordinate's own CoordID, which the caller supplies. Property setters flag the object as
 * Modified, and OnReadFromDB clears that flag after loading. The static methods build a throwaway
 * instance so they can reach the BaseTables helpers and the table and key names given in the
 * constructor. The base class calls OnSetupParameters and OnSetupDatas to bind the values named in
 * the SQL text written here. GetCreateTable builds the schema, with both columns referencing
 * Coordinate.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for the stake-out state of one coordinate; the key is the CoordID of the coordinate
    /// to stake out, so there is one row per coordinate and the caller sets the key. Checked marks it
    /// for stake-out, Measured tells that it was staked out, SO_ID is the coordinate observed when
    /// staking it out (null before) and Attributes holds the PointTypeT bits of that observed
    /// coordinate.
    /// </summary>
    public class TblSoCoordItemInfo : BaseTables
    {
        /// <summary>
        /// Table name used in the SQL strings, in the base constructor and in GetCreateTable, so
        /// all three must stay in step.
        /// </summary>
        public const string KEYNAME = "SoCoordItemInfo";

        #region Fields

        /// <summary>
        /// Taken from the Coordinate row rather than generated, so two items for the same
        /// coordinate would collide on this key.
        /// </summary>
        private int _CoordID;//主キー

        /// <summary>
        /// Null until the point has been staked out; once set, it must be an existing Coordinate
        /// key because of the constraint in GetCreateTable.
        /// </summary>
        private int? _SO_ID;

        private bool _Checked;

        private bool _Measured;

        /// <summary>
        /// Stored as a plain Int column; the bits are not checked here.
        /// </summary>
        private int _Attributes;
        #endregion

        #region Constructors

        /// <summary>
        /// Each assignment below goes through a setter, so a new instance starts with Modified set.
        /// </summary>
        public TblSoCoordItemInfo()
            : base(KEYNAME, "CoordID")
        {
            CoordID = 0;
            SO_ID = null;
            Checked = false;
            Measured = false;
            Attributes = 0;
        }
        #endregion

        #region Properties
        public int CoordID
        {
            get { return _CoordID; }
            set { _CoordID = value; Modified = true; }
        }

        public int? SO_ID
        {
            get { return _SO_ID; }
            set { _SO_ID = value; Modified = true; }
        }

        public bool Checked
        {
            get { return _Checked; }
            set { _Checked = value; Modified = true; }
        }

        public bool Measured
        {
            get { return _Measured; }
            set { _Measured = value; Modified = true; }
        }

        public int Attributes
        {
            get { return _Attributes; }
            set { _Attributes = value; Modified = true; }
        }
        #endregion

        #region Operations

        /// <summary>
        /// Unlike the identity-keyed tables, the INSERT writes CoordID itself, and there is no
        /// OnSetupLastIndentity override, so the key stays exactly as the caller set it.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblSoCoordItemInfo> list)
        {
            var table = new TblSoCoordItemInfo();
            var sql = "INSERT INTO SoCoordItemInfo (CoordID, SO_ID, Checked, Measured, Attributes) " +
                "VALUES (@CoordID, @SO_ID, @Checked, @Measured, @Attributes)";
            return table.AddToDB(dbConnection, list, sql);
        }

        public static TblSoCoordItemInfo ReadFromDB(DBConnection dbConnection, int coordID)
        {
            var table = new TblSoCoordItemInfo();
            return table.ReadFromDB<TblSoCoordItemInfo>(dbConnection, coordID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblSoCoordItemInfo> SearchDB(DBConnection dbConnection)
        {
            var table = new TblSoCoordItemInfo();
            // Passes no filter and the ascending order by key that GetOrderCommandUp supplies.
            return table.SearchDB<TblSoCoordItemInfo>(dbConnection, null, table.GetOrderCommandUp());
        }

        /// <summary>
        /// Both conditions go to the base as SQL text, so column names must match those in
        /// GetCreateTable.
        /// </summary>
        public static List<TblSoCoordItemInfo> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblSoCoordItemInfo();
            return table.SearchDB<TblSoCoordItemInfo>(dbConnection, searchCondition, orderCondition);
        }

        /// <summary>
        /// Builds a temporary instance only to reach the base Count with this table's name.
        /// </summary>
        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblSoCoordItemInfo();
            return table.Count<TblSoCoordItemInfo>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int coordID)
        {
            var table = new TblSoCoordItemInfo();
            return table.DeleteFromDB<TblSoCoordItemInfo>(dbConnection, coordID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblSoCoordItemInfo();
            return table.DeleteFromDB<TblSoCoordItemInfo>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Wraps this row in a one-element list so that single and bulk inserts share one SQL path;
        /// a null connection gives false without touching the database.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                var list = new List<TblSoCoordItemInfo>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // CoordID appears only in the WHERE clause, so changing CoordID on a loaded object
            // makes the update target another coordinate's row instead of moving this one.
            var sql = "UPDATE SoCoordItemInfo SET SO_ID = @SO_ID, Checked = @Checked, Measured = @Measured, Attributes = @Attributes " +
                "WHERE CoordID = @CoordID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Key 0 is the constructor's default, so it is treated as never stored.
            if (dbConnection != null && CoordID > 0)
            {
                bool result = DeleteFromDB(dbConnection, CoordID);
                // Set whatever the delete returned, so the object counts as differing from the
                // database afterwards.
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CoordID", SqlTool.DBItemType.Int);
            // The trailing true marks the parameter as nullable, matching the int? property and
            // the nullable SO_ID column.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SO_ID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Checked", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Measured", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Attributes", SqlTool.DBItemType.Int);
        }

        /// <summary>
        /// Parameter names must match those declared in OnSetupParameters and used in the SQL
        /// strings, or a value is left unbound.
        /// </summary>
        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblSoCoordItemInfo>(input);
            SqlTool.SetObject(sqlCommand, "@CoordID", item.CoordID);
            SqlTool.SetObject(sqlCommand, "@SO_ID", item.SO_ID);
            SqlTool.SetObject(sqlCommand, "@Checked", item.Checked);
            SqlTool.SetObject(sqlCommand, "@Measured", item.Measured);
            SqlTool.SetObject(sqlCommand, "@Attributes", item.Attributes);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Each setter raises Modified while loading, which is why the flag is cleared only
            // after the last column.
            CoordID = SqlTool.GetInt(reader, KeyName, "CoordID");
            SO_ID = SqlTool.GetIntNull(reader, KeyName, "SO_ID");
            Checked = SqlTool.GetBool(reader, KeyName, "Checked");
            Measured = SqlTool.GetBool(reader, KeyName, "Measured");
            Attributes = SqlTool.GetInt(reader, KeyName, "Attributes");
            Modified = false;
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // Unlike the other tables, this key is added with a trailing false, which matches the
            // INSERT supplying CoordID itself.
            SqlCreate.AddPrimaryKey(ref items, "CoordID", SqlTool.DBItemType.Int, false);
            SqlCreate.AddItem(ref items, "SO_ID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "Checked", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "Measured", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "Attributes", SqlTool.DBItemType.Int);

            //清算し忘れ防止
            SqlCreate.AddConstraint(ref items, "CoordID", "Coordinate");
            // The third argument names the referenced Coordinate column, because this column is
            // called SO_ID rather than CoordID.
            SqlCreate.AddConstraint(ref items, "SO_ID", "Coordinate", "CoordID");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
