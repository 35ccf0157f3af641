/*
 * Records each stake-out shot as a StakeOut row. Each row links a total-station or satellite raw
 * observation to the coordinate it staked out. The database generates StakeOutID on insert, and
 * OnSetupLastIndentity writes it back into the inserted object. Setters flag the object as
 * Modified, and OnReadFromDB clears the flag after loading. The static members reach the
 * BaseTables helpers through a temporary instance that carries the table and key names.
 * GetCreateTable makes every link column nullable, with each one referencing its own table.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one stake-out shot: the raw observation it was made with, either a total-station
    /// (TSRawID) or a satellite (GPSRawID) record, and the coordinate that was staked out (CoordID).
    /// </summary>
    public class TblStakeOut : BaseTables
    {
        /// <summary>
        /// Table name shared by the base constructor, the SQL text and the schema.
        /// </summary>
        public const string KEYNAME = "StakeOut";

        #region Fields

        /// <summary>
        /// 0 for an unsaved shot; it is filled from the database identity after an insert.
        /// </summary>
        private int _StakeOutID;//主キー

        /// <summary>
        /// Each of the three links is nullable; nothing in this class checks which of TSRawID and
        /// GPSRawID is set.
        /// </summary>
        private int? _TSRawID;

        private int? _GPSRawID;

        /// <summary>
        /// Null when the shot is not linked to a coordinate; otherwise it must exist in Coordinate.
        /// </summary>
        private int? _CoordID;
        #endregion

        #region Constructors

        /// <summary>
        /// The nulls are assigned through the setters, so a new shot starts with Modified set.
        /// </summary>
        public TblStakeOut()
            : base(KEYNAME, "StakeOutID")
        {
            StakeOutID = 0;
            TSRawID = null;
            GPSRawID = null;
            CoordID = null;
        }
        #endregion

        #region Properties
        public int StakeOutID
        {
            get { return _StakeOutID; }
            // Internal so that only reading and identity copy-back set the key.
            internal set { _StakeOutID = value; Modified = true; }
        }

        public int? TSRawID
        {
            get { return _TSRawID; }
            set { _TSRawID = value; Modified = true; }
        }

        public int? GPSRawID
        {
            get { return _GPSRawID; }
            set { _GPSRawID = value; Modified = true; }
        }

        public int? CoordID
        {
            get { return _CoordID; }
            set { _CoordID = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblStakeOut> list)
        {
            var table = new TblStakeOut();
            // StakeOutID is omitted so the database generates it.
            var sql = "INSERT INTO StakeOut (TSRawID, GPSRawID, CoordID) " +
                "VALUES (@TSRawID, @GPSRawID, @CoordID)";
            return table.AddToDB(dbConnection, list, sql);
        }

        public static TblStakeOut ReadFromDB(DBConnection dbConnection, int stakeOutID)
        {
            var table = new TblStakeOut();
            // Looks up one shot by its key through the base class.
            return table.ReadFromDB<TblStakeOut>(dbConnection, stakeOutID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblStakeOut> SearchDB(DBConnection dbConnection)
        {
            var table = new TblStakeOut();
            // Ascending key order with no filter.
            return table.SearchDB<TblStakeOut>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblStakeOut> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblStakeOut();
            // searchCondition and orderCondition are raw SQL fragments.
            return table.SearchDB<TblStakeOut>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblStakeOut();
            // Counts rows matching the SQL condition through the base class.
            return table.Count<TblStakeOut>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int stakeOutID)
        {
            var table = new TblStakeOut();
            // Deletes by key through a temporary instance.
            return table.DeleteFromDB<TblStakeOut>(dbConnection, stakeOutID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblStakeOut();
            return table.DeleteFromDB<TblStakeOut>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Returns false on a null connection; otherwise inserts through the bulk path so the new
        /// key is copied back.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                var list = new List<TblStakeOut>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // All three links can be rewritten, including back to null; the key chooses the row.
            var sql = "UPDATE StakeOut SET TSRawID = @TSRawID, GPSRawID = @GPSRawID, CoordID = @CoordID " +
                "WHERE StakeOutID = @StakeOutID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // Only a stored shot (key above 0) is deleted.
            if (dbConnection != null && StakeOutID > 0)
            {
                bool result = DeleteFromDB(dbConnection, StakeOutID);
                // Set regardless of the result, so the object no longer counts as matching the
                // database.
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @StakeOutID is bound only for an UPDATE, because the INSERT text does not contain
            // it.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StakeOutID", SqlTool.DBItemType.Int);
            // The trailing true on each link allows nulls, matching the int? properties and the
            // nullable columns.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GPSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CoordID", SqlTool.DBItemType.Int, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblStakeOut>(input);
            // Same isUpdate condition as in OnSetupParameters, so the declared and filled
            // parameters match.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@StakeOutID", item.StakeOutID);
            SqlTool.SetObject(sqlCommand, "@TSRawID", item.TSRawID);
            SqlTool.SetObject(sqlCommand, "@GPSRawID", item.GPSRawID);
            SqlTool.SetObject(sqlCommand, "@CoordID", item.CoordID);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Every setter raises Modified while loading, so the flag is cleared at the end.
            StakeOutID = SqlTool.GetInt(reader, KeyName, "StakeOutID");
            TSRawID = SqlTool.GetIntNull(reader, KeyName, "TSRawID");
            GPSRawID = SqlTool.GetIntNull(reader, KeyName, "GPSRawID");
            CoordID = SqlTool.GetIntNull(reader, KeyName, "CoordID");
            Modified = false;
        }

        /// <summary>
        /// Copies the database's last generated key into the just-inserted item, which relies on no
        /// other insert running in between on the connection.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblStakeOut>(input);
            item.StakeOutID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // Identity key, with no trailing false, matching the INSERT that omits it.
            SqlCreate.AddPrimaryKey(ref items, "StakeOutID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "TSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "GPSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "CoordID", SqlTool.DBItemType.Int, true);

            //清算し忘れ防止
            SqlCreate.AddConstraint(ref items, "TSRawID", "TSRawData");
            SqlCreate.AddConstraint(ref items, "GPSRawID", "GPSRawData");
            SqlCreate.AddConstraint(ref items, "CoordID", "Coordinate");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
