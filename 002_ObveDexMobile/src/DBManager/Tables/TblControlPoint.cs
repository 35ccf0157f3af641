/*
 * Maps a ControlPoint row, which adds a ClassName to a Coordinate row and shares that row's key.
 * The static methods pass this table's names to the generic BaseTables operations.
 * OnSetupParameters and OnSetupDatas bind the two columns for both INSERT and UPDATE, and
 * OnReadFromDB fills an object from a reader. Because nothing here takes a generated key, the
 * Coordinate row must be stored first and its CoordID copied into ControlPointID before AddToDB.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one control point (基準点). The point itself is a Coordinate row: ControlPointID is
    /// its CoordID, so the key is set by the caller. ClassName is the grade (電子基準点, 一等三角点, 1級基準点 ...).
    /// </summary>
    public class TblControlPoint : BaseTables
    {
        public const string KEYNAME = "ControlPoint";

        #region Fields

        private int _ControlPointID;//主キー

        private string _ClassName;
        #endregion

        #region Constructors

        public TblControlPoint()
            : base(KEYNAME, "ControlPointID")
        {
            // The constructor assigns through the setters, so a new object starts with Modified
            // set.
            ControlPointID = 0;
            ClassName = null;
        }
        #endregion

        #region Properties
        public int ControlPointID
        {
            get { return _ControlPointID; }
            // These setters raise Modified on every assignment, even of the same value, unlike
            // those of TblComposedPnt.
            set { _ControlPointID = value; Modified = true; }
        }

        public string ClassName
        {
            get { return _ClassName; }
            set { _ClassName = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblControlPoint> list)
        {
            var table = new TblControlPoint();
            // The INSERT includes ControlPointID, so the stored key is whatever the caller set.
            // This class has no OnSetupLastIndentity override to replace it afterwards.
            var sql = "INSERT INTO ControlPoint (ControlPointID, ClassName) " +
                "VALUES (@ControlPointID, @ClassName)";
            return table.AddToDB(dbConnection, list, sql);
        }

        public static TblControlPoint ReadFromDB(DBConnection dbConnection, int controlPointID)
        {
            var table = new TblControlPoint();
            return table.ReadFromDB<TblControlPoint>(dbConnection, controlPointID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblControlPoint> SearchDB(DBConnection dbConnection)
        {
            var table = new TblControlPoint();
            return table.SearchDB<TblControlPoint>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblControlPoint> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblControlPoint();
            return table.SearchDB<TblControlPoint>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblControlPoint();
            return table.Count<TblControlPoint>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int controlPointID)
        {
            var table = new TblControlPoint();
            return table.DeleteFromDB<TblControlPoint>(dbConnection, controlPointID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblControlPoint();
            return table.DeleteFromDB<TblControlPoint>(dbConnection, searchCondition);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                var list = new List<TblControlPoint>(1);
                list.Add(this);
                // The one-element list goes through the static insert. A null connection gives
                // false without touching the database.
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Only ClassName is rewritten; ControlPointID just selects the row.
            var sql = "UPDATE ControlPoint SET ClassName = @ClassName " +
                "WHERE ControlPointID = @ControlPointID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && ControlPointID > 0)
            {
                bool result = DeleteFromDB(dbConnection, ControlPointID);
                // Modified is raised whatever the delete returned, and ControlPointID keeps its
                // value.
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @ControlPointID is declared without checking isUpdate because both the INSERT and
            // the UPDATE name it. ClassName is declared nullable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ControlPointID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ClassName", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblControlPoint>(input);
            // Values come from the converted row's properties, not from this helper instance.
            SqlTool.SetObject(sqlCommand, "@ControlPointID", item.ControlPointID);
            SqlTool.SetObject(sqlCommand, "@ClassName", item.ClassName);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Assigning through the setters raises Modified, so the reset to false must stay after
            // the last assignment.
            ControlPointID = SqlTool.GetInt(reader, KeyName, "ControlPointID");
            // ClassName is read with an extra null argument, the same value the constructor starts
            // it with.
            ClassName = SqlTool.GetString(reader, KeyName, "ClassName", null);
            Modified = false;
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "ControlPointID", SqlTool.DBItemType.Int, false);
            // ClassName gets a size argument and may be null.
            SqlCreate.AddItem(ref items, "ClassName", SqlTool.DBItemType.String, 256, true);

            //清算し忘れ防止
            SqlCreate.AddConstraint(ref items, "ControlPointID", "Coordinate", "CoordID");
            // The constraint above names Coordinate and its column CoordID, so a control point's
            // key refers to a coordinate's key.
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
