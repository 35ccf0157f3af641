/*
 * Maps ElementPnt rows to objects and back through BaseTables. Unlike tables whose key the
 * database assigns, this key comes from the caller, as the CoordID of a Coordinate row. For that
 * reason the INSERT lists ElementPntID, OnSetupParameters always declares it, and there is no
 * override that reads back an identity. Static helpers create a throwaway instance to reach the
 * base's generic instance methods, and the instance methods wrap them for one row. OnReadFromDB
 * fills a row from a reader and clears Modified, which every setter raises.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one element point of a horizontal alignment (start or end of a geometry element).
    /// The point itself is a Coordinate row: ElementPntID is its CoordID, so the key is set by the
    /// caller. CumulativeDist is the point's distance along the alignment.
    /// </summary>
    public class TblElementPnt : BaseTables
    {
        public const string KEYNAME = "ElementPnt";

        #region Fields

        /// <summary>
        /// This has to be set to the point's CoordID before insert; the 0 from the constructor
        /// counts as not stored.
        /// </summary>
        private int _ElementPntID;//主キー

        private int _HorizontalID;

        /// <summary>
        /// Starts as Distance.DataEmpty, and its column is nullable.
        /// </summary>
        private Distance _CumulativeDist;
        #endregion

        #region Constructors

        /// <summary>
        /// Defaults go through the setters, so a new object starts with Modified true.
        /// </summary>
        public TblElementPnt()
            : base(KEYNAME, "ElementPntID")
        {
            ElementPntID = 0;
            HorizontalID = 0;
            CumulativeDist = Distance.DataEmpty;
        }
        #endregion

        #region Properties
        public int ElementPntID
        {
            get { return _ElementPntID; }
            // Unlike the database-keyed tables, the setter is public, because callers have to
            // supply the key.
            set { _ElementPntID = value; Modified = true; }
        }

        public int HorizontalID
        {
            get { return _HorizontalID; }
            set { _HorizontalID = value; Modified = true; }
        }

        public Distance CumulativeDist
        {
            get { return _CumulativeDist; }
            set { _CumulativeDist = value; Modified = true; }
        }
        #endregion

        #region Operations

        /// <summary>
        /// ElementPntID is in the column list because the key comes from the Coordinate row rather
        /// than from the database.
        /// </summary>
        public static bool AddToDB(DBConnection dbConnection, List<TblElementPnt> list)
        {
            var table = new TblElementPnt();
            var sql = "INSERT INTO ElementPnt (ElementPntID, HorizontalID, CumulativeDist) VALUES (@ElementPntID, @HorizontalID, @CumulativeDist)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row under the ElementPntID already set.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // The && short-circuits, so a null connection returns false before any insert is
            // attempted.
            return dbConnection != null && AddToDB(dbConnection, new List<TblElementPnt>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // HorizontalID and CumulativeDist can change, but the key appears only in the WHERE
            // clause.
            var sql = "UPDATE ElementPnt SET HorizontalID = @HorizontalID, CumulativeDist = @CumulativeDist WHERE ElementPntID = @ElementPntID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            // A key of 0 means nothing was stored under it, so no delete is sent.
            if (dbConnection != null && _ElementPntID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _ElementPntID);
                // Modified is raised whatever the delete returned, so the object no longer counts
                // as matching a stored row.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblElementPnt ReadFromDB(DBConnection dbConnection, int elementPntID)
        {
            var table = new TblElementPnt();
            return table.ReadFromDB<TblElementPnt>(dbConnection, elementPntID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblElementPnt> SearchDB(DBConnection dbConnection)
        {
            var table = new TblElementPnt();
            return table.SearchDB<TblElementPnt>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblElementPnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblElementPnt();
            return table.SearchDB<TblElementPnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblElementPnt();
            return table.Count<TblElementPnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int elementPntID)
        {
            var table = new TblElementPnt();
            return table.DeleteFromDB<TblElementPnt>(dbConnection, elementPntID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblElementPnt();
            return table.DeleteFromDB<TblElementPnt>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Returns the key values of the rows matching searchCondition; desc is passed to the base
        /// to choose the order.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblElementPnt();
            return table.GetPrimarykeyList<TblElementPnt>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ElementPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@HorizontalID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CumulativeDist", SqlTool.DBItemType.Double, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // Binds the key on every call, including inserts. CumulativeDist goes through the
            // Distance setter used in these files for nullable Distance columns.
            var item = TConverter<T, TblElementPnt>(input);
            SqlTool.SetObject(sqlCommand, "@ElementPntID", item.ElementPntID);
            SqlTool.SetObject(sqlCommand, "@HorizontalID", item.HorizontalID);
            SqlTool.SetDistance(sqlCommand, "@CumulativeDist", item.CumulativeDist);
        }

        /// <summary>
        /// The setters raise Modified, so it is cleared after all columns are read.
        /// </summary>
        internal override void OnReadFromDB(DbDataReader reader)
        {
            ElementPntID = SqlTool.GetInt(reader, KeyName, "ElementPntID");
            HorizontalID = SqlTool.GetInt(reader, KeyName, "HorizontalID");
            CumulativeDist = SqlTool.GetDistance(reader, KeyName, "CumulativeDist");
            Modified = false;
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // Unlike the other keys in these files, this one is declared with an extra false
            // argument, and its values come from the INSERT rather than from the database.
            SqlCreate.AddPrimaryKey(ref items, "ElementPntID", SqlTool.DBItemType.Int, false);
            SqlCreate.AddItem(ref items, "HorizontalID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "CumulativeDist", SqlTool.DBItemType.Double, true);

            // The key is the CoordID of the point's Coordinate row.
            SqlCreate.AddConstraint(ref items, "ElementPntID", "Coordinate", "CoordID");
            // Ties HorizontalID to the Horizontal table without naming a column, unlike the
            // Coordinate constraint above.
            SqlCreate.AddConstraint(ref items, "HorizontalID", "Horizontal");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
