/*
 * Maps a PI row, a key chosen by the caller plus its alignment, to properties and back. Because
 * PI_ID must already be a Coordinate CoordID, the insert supplies it and nothing is read back
 * afterwards. Setters mark the object Modified, and OnReadFromDB clears the flag. The static
 * methods make a temporary instance to reach the base insert, read, search, count and delete
 * operations, which bind values through OnSetupParameters and OnSetupDatas. GetCreateTable builds
 * the table with foreign keys to Coordinate and Horizontal.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one intersection point (IP) of a horizontal alignment. The point itself is a
    /// Coordinate row: PI_ID is its CoordID, so the key is set by the caller. Geometry elements refer
    /// to it through GmElement.PI_ID.
    /// </summary>
    public class TblPI : BaseTables
    {
        /// <summary>
        /// Table name handed to the base constructor and to SqlCreate.GetCreateTable.
        /// </summary>
        public const string KEYNAME = "PI";

        #region Fields

        /// <summary>
        /// 0 means unassigned; the instance DeleteFromDB refuses any key of 0 or less.
        /// </summary>
        private int _PI_ID;//主キー

        private int _HorizontalID;
        #endregion

        #region Constructors

        /// <summary>
        /// Setting the fields through the properties leaves a new object Modified.
        /// </summary>
        public TblPI()
            : base(KEYNAME, "PI_ID")
        {
            PI_ID = 0;
            HorizontalID = 0;
        }
        #endregion

        #region Properties
        public int PI_ID
        {
            get { return _PI_ID; }
            set { _PI_ID = value; Modified = true; }
        }

        public int HorizontalID
        {
            get { return _HorizontalID; }
            set { _HorizontalID = value; Modified = true; }
        }
        #endregion

        #region Operations

        /// <summary>
        /// PI_ID is listed in the insert because the database does not generate it. Nothing is
        /// written back into the objects after the insert.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblPI> list)
        {
            var table = new TblPI();
            var sql = "INSERT INTO PI (PI_ID, HorizontalID) VALUES (@PI_ID, @HorizontalID)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row under the PI_ID already set.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false at once; otherwise this object is inserted as a
            // one-item list.
            return dbConnection != null && AddToDB(dbConnection, new List<TblPI>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Only HorizontalID can change. PI_ID is the lookup key, so this update never moves a
            // PI to another Coordinate.
            var sql = "UPDATE PI SET HorizontalID = @HorizontalID WHERE PI_ID = @PI_ID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // The key test keeps a fresh object, whose key is still 0, from issuing a delete.
            if (dbConnection != null && _PI_ID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _PI_ID);
                // Modified is set true whatever the delete returned, so the object no longer
                // counts as matching a stored row.
                Modified = true;
                return ret;
            }
            return false;
        }

        /// <summary>
        /// Returns whatever the base reader gives for this key.
        /// </summary>
        public static TblPI ReadFromDB(DBConnection dbConnection, int pI_ID)
        {
            var table = new TblPI();
            return table.ReadFromDB<TblPI>(dbConnection, pI_ID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblPI> SearchDB(DBConnection dbConnection)
        {
            var table = new TblPI();
            return table.SearchDB<TblPI>(dbConnection, null, table.GetOrderCommandUp());
        }

        /// <summary>
        /// Both strings go to the base SearchDB unchanged.
        /// </summary>
        public static List<TblPI> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblPI();
            return table.SearchDB<TblPI>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblPI();
            return table.Count<TblPI>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Deletes by key. The instance DeleteFromDB calls this after its own key check.
        /// </summary>
        public static bool DeleteFromDB(DBConnection dbConnection, int pI_ID)
        {
            var table = new TblPI();
            return table.DeleteFromDB<TblPI>(dbConnection, pI_ID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblPI();
            return table.DeleteFromDB<TblPI>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Returns only key values; desc is passed to the base to set the order.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblPI();
            return table.GetPrimarykeyList<TblPI>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PI_ID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HorizontalID", SqlTool.DBItemType.Int);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblPI>(input);
            SqlTool.SetObject(sqlCommand, "@PI_ID", item.PI_ID);
            SqlTool.SetObject(sqlCommand, "@HorizontalID", item.HorizontalID);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            PI_ID = SqlTool.GetInt(reader, KeyName, "PI_ID");
            HorizontalID = SqlTool.GetInt(reader, KeyName, "HorizontalID");
            // Cleared last, because each setter above sets Modified to true.
            Modified = false;
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // The false argument goes with an insert that supplies the key itself, unlike
            // TblPVIPnt, which leaves this argument out.
            SqlCreate.AddPrimaryKey(ref items, "PI_ID", SqlTool.DBItemType.Int, false);
            SqlCreate.AddItem(ref items, "HorizontalID", SqlTool.DBItemType.Int);

            // The key is the CoordID of the point's Coordinate row.
            SqlCreate.AddConstraint(ref items, "PI_ID", "Coordinate", "CoordID");
            // Links each PI to its alignment row in Horizontal.
            SqlCreate.AddConstraint(ref items, "HorizontalID", "Horizontal");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
