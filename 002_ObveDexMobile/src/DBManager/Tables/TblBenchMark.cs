/*
 * Maps one benchmark grade to the BenchMark table, whose key is not generated but taken from a
 * Coordinate row's CoordID. Unlike the identity-keyed row classes, BenchMarkID has a public setter
 * and appears in the INSERT. Its parameter is declared whether or not the command is an update,
 * and there is no OnSetupLastIndentity override, so the object keeps the key the caller gave it.
 * Static methods build a throwaway instance to reach the BaseTables helpers, and OnReadFromDB
 * loads a row and clears the Modified flag that the setters raise.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one benchmark (水準点). The point itself is a Coordinate row: BenchMarkID is its
    /// CoordID, so the key is set by the caller. ClassName is the grade (簡易水準点, 一等水準点, 1級水準点 ...).
    /// </summary>
    public class TblBenchMark : BaseTables
    {
        public const string KEYNAME = "BenchMark";

        #region Fields

        private int _BenchMarkID;//主キー

        private string _ClassName;
        #endregion

        #region Constructors

        public TblBenchMark()
            : base(KEYNAME, "BenchMarkID")
        {
            // 0 is only a placeholder. Before an insert, the caller must set the CoordID of an
            // existing Coordinate row, which the constraint in GetCreateTable requires.
            BenchMarkID = 0;
            ClassName = null;
        }
        #endregion

        #region Properties
        public int BenchMarkID
        {
            get { return _BenchMarkID; }
            // Public, unlike the identity keys of the other row classes, because the caller
            // supplies this key.
            set { _BenchMarkID = value; Modified = true; }
        }

        public string ClassName
        {
            get { return _ClassName; }
            set { _ClassName = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblBenchMark> list)
        {
            var table = new TblBenchMark();
            // The key is inserted explicitly, so it must be set first. A key that is already
            // present breaks the primary key, and one with no matching Coordinate breaks the
            // constraint.
            var sql = "INSERT INTO BenchMark (BenchMarkID, ClassName) " +
                "VALUES (@BenchMarkID, @ClassName)";
            return table.AddToDB(dbConnection, list, sql);
        }

        public static TblBenchMark ReadFromDB(DBConnection dbConnection, int benchMarkID)
        {
            var table = new TblBenchMark();
            return table.ReadFromDB<TblBenchMark>(dbConnection, benchMarkID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblBenchMark> SearchDB(DBConnection dbConnection)
        {
            var table = new TblBenchMark();
            return table.SearchDB<TblBenchMark>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblBenchMark> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblBenchMark();
            return table.SearchDB<TblBenchMark>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblBenchMark();
            return table.Count<TblBenchMark>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int benchMarkID)
        {
            var table = new TblBenchMark();
            return table.DeleteFromDB<TblBenchMark>(dbConnection, benchMarkID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblBenchMark();
            return table.DeleteFromDB<TblBenchMark>(dbConnection, searchCondition);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                var list = new List<TblBenchMark>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Only ClassName is changed. The key stays fixed because it names the Coordinate this
            // benchmark belongs to.
            var sql = "UPDATE BenchMark SET ClassName = @ClassName " +
                "WHERE BenchMarkID = @BenchMarkID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && BenchMarkID > 0)
            {
                bool result = DeleteFromDB(dbConnection, BenchMarkID);
                // Flagged Modified whatever the delete returns, so the object no longer reads as
                // an unchanged stored row.
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // BenchMarkID is declared regardless of isUpdate because both the INSERT and the
            // UPDATE name it. The true on ClassName matches its nullable column.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BenchMarkID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ClassName", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblBenchMark>(input);
            // The key is bound in both cases: as an inserted value for INSERT, and in the WHERE
            // clause for UPDATE.
            SqlTool.SetObject(sqlCommand, "@BenchMarkID", item.BenchMarkID);
            SqlTool.SetObject(sqlCommand, "@ClassName", item.ClassName);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            BenchMarkID = SqlTool.GetInt(reader, KeyName, "BenchMarkID");
            // A database null comes back as null through the default passed here.
            ClassName = SqlTool.GetString(reader, KeyName, "ClassName", null);
            // The two setters above raised Modified, so it is cleared last to mark the loaded row
            // as unchanged.
            Modified = false;
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // The extra false is passed only for this table. Together with the INSERT naming
            // BenchMarkID, it goes with a key supplied by the caller rather than issued by the
            // database.
            SqlCreate.AddPrimaryKey(ref items, "BenchMarkID", SqlTool.DBItemType.Int, false);
            // ClassName holds up to 256 characters and may be null.
            SqlCreate.AddItem(ref items, "ClassName", SqlTool.DBItemType.String, 256, true);

            //清算し忘れ防止
            SqlCreate.AddConstraint(ref items, "BenchMarkID", "Coordinate", "CoordID");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
