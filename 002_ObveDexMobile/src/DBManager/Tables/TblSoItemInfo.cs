/*
 * Stores the stake-out state of named items that have no coordinate row of their own, one
 * SoItemInfo row per item. The database assigns SoItemID when a row is inserted. After the insert,
 * OnSetupLastIndentity reads the last identity back into each inserted object. Setters flag the
 * object as Modified, and OnReadFromDB clears the flag once a row is loaded. The static members
 * build a temporary instance to reach the BaseTables helpers under this table's name.
 * OnSetupParameters and OnSetupDatas bind the key only for an UPDATE, because the INSERT text
 * leaves it out.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for the stake-out state of one item that is not a stored coordinate (a named position
    /// such as a road point): its name, whether it is marked for stake-out (Checked) and staked out
    /// (Measured), the coordinate observed when staking it out (SO_ID, null before) and the PointTypeT
    /// bits of that coordinate (Attributes).
    /// </summary>
    public class TblSoItemInfo : BaseTables
    {
        /// <summary>
        /// Table name used in the base constructor, the SQL text and GetCreateTable.
        /// </summary>
        public const string KEYNAME = "SoItemInfo";

        #region Fields

        /// <summary>
        /// 0 until the row is stored, then the identity the database assigned; the setter is
        /// internal so outside code cannot pick the key.
        /// </summary>
        private int _SoItemID;//主キー

        /// <summary>
        /// The schema gives this column a length of 256.
        /// </summary>
        private string _ItemName;

        /// <summary>
        /// Null before the item is staked out; otherwise it has to be a CoordID in Coordinate.
        /// </summary>
        private int? _SO_ID;

        private bool _Checked;

        private bool _Measured;

        private int _Attributes;
        #endregion

        #region Constructors

        /// <summary>
        /// Setting every property through its setter leaves a fresh row flagged as Modified.
        /// </summary>
        public TblSoItemInfo()
            : base(KEYNAME, "SoItemID")
        {
            SoItemID = 0;
            ItemName = string.Empty;
            SO_ID = null;
            Checked = false;
            Measured = false;
            Attributes = 0;
        }
        #endregion

        #region Properties
        public int SoItemID
        {
            get { return _SoItemID; }
            // Internal so that only OnReadFromDB and OnSetupLastIndentity set the key.
            internal set { _SoItemID = value; Modified = true; }
        }

        public string ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; Modified = true; }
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

        public static bool AddToDB(DBConnection dbConnection, List<TblSoItemInfo> list)
        {
            var table = new TblSoItemInfo();
            // SoItemID is left out so the database generates it; OnSetupLastIndentity then copies
            // it back into each item.
            var sql = "INSERT INTO SoItemInfo (ItemName, SO_ID, Checked, Measured, Attributes) " +
                "VALUES (@ItemName, @SO_ID, @Checked, @Measured, @Attributes)";
            return table.AddToDB(dbConnection, list, sql);
        }

        public static TblSoItemInfo ReadFromDB(DBConnection dbConnection, int soItemID)
        {
            var table = new TblSoItemInfo();
            return table.ReadFromDB<TblSoItemInfo>(dbConnection, soItemID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblSoItemInfo> SearchDB(DBConnection dbConnection)
        {
            var table = new TblSoItemInfo();
            // No filter, ascending key order, which follows insertion order for the generated
            // keys.
            return table.SearchDB<TblSoItemInfo>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblSoItemInfo> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblSoItemInfo();
            // The conditions are SQL fragments passed on unchanged.
            return table.SearchDB<TblSoItemInfo>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblSoItemInfo();
            // Uses a temporary instance only for the table name and key held by the base.
            return table.Count<TblSoItemInfo>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int soItemID)
        {
            var table = new TblSoItemInfo();
            // Removes the row with this key by way of the base class.
            return table.DeleteFromDB<TblSoItemInfo>(dbConnection, soItemID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblSoItemInfo();
            return table.DeleteFromDB<TblSoItemInfo>(dbConnection, searchCondition);
        }

        /// <summary>
        /// A null connection returns false before any list is built.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                var list = new List<TblSoItemInfo>(1);
                list.Add(this);
                // Calls the static bulk method, so this object also receives its new SoItemID
                // through OnSetupLastIndentity.
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // ItemName can be changed by update; the key in WHERE picks the row, so it must be the
            // stored SoItemID.
            var sql = "UPDATE SoItemInfo SET ItemName = @ItemName, SO_ID = @SO_ID, Checked = @Checked, Measured = @Measured, Attributes = @Attributes " +
                "WHERE SoItemID = @SoItemID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // SoItemID stays 0 until an insert or a read sets it, so an unsaved item is skipped.
            if (dbConnection != null && SoItemID > 0)
            {
                bool result = DeleteFromDB(dbConnection, SoItemID);
                // Flagged as Modified after the attempt, whatever its outcome.
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // The key parameter exists only for an UPDATE; the INSERT text has no @SoItemID to
            // bind.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SoItemID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ItemName", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@SO_ID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Checked", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Measured", SqlTool.DBItemType.Bit);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Attributes", SqlTool.DBItemType.Int);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblSoItemInfo>(input);
            // Kept in step with the isUpdate check in OnSetupParameters, so both methods add the
            // key under the same condition.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@SoItemID", item.SoItemID);
            SqlTool.SetObject(sqlCommand, "@ItemName", item.ItemName);
            // A null SO_ID is bound as a nullable parameter, matching the nullable column.
            SqlTool.SetObject(sqlCommand, "@SO_ID", item.SO_ID);
            SqlTool.SetObject(sqlCommand, "@Checked", item.Checked);
            SqlTool.SetObject(sqlCommand, "@Measured", item.Measured);
            SqlTool.SetObject(sqlCommand, "@Attributes", item.Attributes);
        }

        /// <summary>
        /// The setters below all raise Modified, so the flag is reset as the final step.
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            SoItemID = SqlTool.GetInt(reader, KeyName, "SoItemID");
            ItemName = SqlTool.GetString(reader, KeyName, "ItemName");
            SO_ID = SqlTool.GetIntNull(reader, KeyName, "SO_ID");
            Checked = SqlTool.GetBool(reader, KeyName, "Checked");
            Measured = SqlTool.GetBool(reader, KeyName, "Measured");
            Attributes = SqlTool.GetInt(reader, KeyName, "Attributes");
            Modified = false;
        }

        /// <summary>
        /// Runs after an insert and asks the connection for the last generated key, so it has to
        /// run on the same connection before another insert changes that value.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblSoItemInfo>(input);
            item.SoItemID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // Added without the trailing false used in SoCoordItemInfo, matching an INSERT that
            // leaves the key to the database.
            SqlCreate.AddPrimaryKey(ref items, "SoItemID", SqlTool.DBItemType.Int);
            // Names longer than 256 characters do not fit this column.
            SqlCreate.AddItem(ref items, "ItemName", SqlTool.DBItemType.String, 256);
            SqlCreate.AddItem(ref items, "SO_ID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "Checked", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "Measured", SqlTool.DBItemType.Bit);
            SqlCreate.AddItem(ref items, "Attributes", SqlTool.DBItemType.Int);

            //清算し忘れ防止
            SqlCreate.AddConstraint(ref items, "SO_ID", "Coordinate", "CoordID");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
