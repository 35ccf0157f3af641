/*
 * Maps one Coordinate row to an object and back, for a table whose key other tables reuse. An
 * insert leaves CoordID to the database, and OnSetupLastIndentity then copies the generated key
 * into each inserted object, where it can be handed on to rows such as ControlPoint.
 * OnSetupParameters declares typed, partly nullable parameters, OnSetupDatas fills them from one
 * row, and OnReadFromDB reads a row back through the property setters before clearing Modified. A
 * new column needs matching edits in the SQL strings, both setup methods, the reader and
 * GetCreateTable.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one coordinate of the job: the point it belongs to (PointID, a PointNameControl
    /// row), N/E/Z (each may be empty), the PointTypeT bits of every use that holds it, where it came
    /// from (DataSource), the function that recorded it (RecordedFunction), a note and when it was
    /// recorded (RecDate). The rows that use a coordinate (ControlPoint, BenchMark, SurfaceMeasurePnt,
    /// ElementPnt ...) take its CoordID as their key.
    /// </summary>
    public class TblCoordinate : BaseTables
    {
        public const string KEYNAME = "Coordinate";

        #region Fields

        private int _CoordID;//主キー

        private int _PointID;

        private Distance _N;

        private Distance _E;

        private Distance _Z;

        /// <summary>
        /// A plain int, so combined bits are stored as one number; nothing here checks which bits
        /// are set.
        /// </summary>
        private int _PointType;

        private DataSource _DataSource;

        private RecordedFunction _RecordedFunction;

        private string _Note;

        /// <summary>
        /// Nullable: null is stored as a null RecDate column.
        /// </summary>
        private DateTime? _RecDate;
        #endregion

        #region Constructors

        public TblCoordinate()
            : base(KEYNAME, "CoordID")
        {
            // The constructor assigns through the setters, so a new object starts with Modified
            // set.
            CoordID = 0;
            PointID = 0;
            N = Distance.DataEmpty;
            E = Distance.DataEmpty;
            Z = Distance.DataEmpty;
            PointType = 0;
            DataSource = DataSource.Undefined;
            RecordedFunction = RecordedFunction.Undefined;
            Note = null;
            RecDate = null;
        }
        #endregion

        #region Properties
        public int CoordID
        {
            get { return _CoordID; }
            // Internal, so only code in this assembly sets the key, as OnSetupLastIndentity does
            // after an insert. Like every setter here, it raises Modified on each assignment.
            internal set { _CoordID = value; Modified = true; }
        }

        public int PointID
        {
            get { return _PointID; }
            set { _PointID = value; Modified = true; }
        }

        public Distance N
        {
            get { return _N; }
            set { _N = value; Modified = true; }
        }

        public Distance E
        {
            get { return _E; }
            set { _E = value; Modified = true; }
        }

        public Distance Z
        {
            get { return _Z; }
            set { _Z = value; Modified = true; }
        }

        public int PointType
        {
            get { return _PointType; }
            set { _PointType = value; Modified = true; }
        }

        public DataSource DataSource
        {
            get { return _DataSource; }
            set { _DataSource = value; Modified = true; }
        }

        public RecordedFunction RecordedFunction
        {
            get { return _RecordedFunction; }
            set { _RecordedFunction = value; Modified = true; }
        }

        public string Note
        {
            get { return _Note; }
            set { _Note = value; Modified = true; }
        }

        public DateTime? RecDate
        {
            get { return _RecDate; }
            set { _RecDate = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblCoordinate> list)
        {
            var table = new TblCoordinate();
            // CoordID is left out so the database assigns it. Values are bound by parameter name,
            // not by position.
            var sql = "INSERT INTO Coordinate (PointID, N, E, Z, PointType, DataSource, RecordedFunction, Note, RecDate) " +
                "VALUES (@PointID, @N, @E, @Z, @PointType, @DataSource, @RecordedFunction, @Note, @RecDate)";
            return table.AddToDB(dbConnection, list, sql);
        }

        public static TblCoordinate ReadFromDB(DBConnection dbConnection, int coordID)
        {
            var table = new TblCoordinate();
            return table.ReadFromDB<TblCoordinate>(dbConnection, coordID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblCoordinate> SearchDB(DBConnection dbConnection)
        {
            var table = new TblCoordinate();
            return table.SearchDB<TblCoordinate>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblCoordinate> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblCoordinate();
            return table.SearchDB<TblCoordinate>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblCoordinate();
            return table.Count<TblCoordinate>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int coordID)
        {
            var table = new TblCoordinate();
            // Unlike the instance DeleteFromDB, this passes any key on, including 0.
            return table.DeleteFromDB<TblCoordinate>(dbConnection, coordID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblCoordinate();
            return table.DeleteFromDB<TblCoordinate>(dbConnection, searchCondition);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            if (dbConnection != null)
            {
                var list = new List<TblCoordinate>(1);
                list.Add(this);
                // The row goes through the static insert as a one-element list, so it gets its
                // CoordID back like any batch row. A null connection gives false.
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Every column is rewritten, PointID included, so an update can move a coordinate to
            // another point.
            var sql = "UPDATE Coordinate SET PointID = @PointID, N = @N, E = @E, Z = @Z, PointType = @PointType, DataSource = @DataSource, RecordedFunction = @RecordedFunction, Note = @Note, RecDate = @RecDate " +
                "WHERE CoordID = @CoordID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && CoordID > 0)
            {
                bool result = DeleteFromDB(dbConnection, CoordID);
                // Modified is raised whatever the delete returned, and CoordID keeps its value.
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // Only the UPDATE names @CoordID, so the key parameter is declared just for updates.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CoordID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointID", SqlTool.DBItemType.Int);
            // N, E, Z, Note and RecDate are declared nullable; PointID, PointType, DataSource and
            // RecordedFunction are not, which matches GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@N", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@E", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Z", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointType", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@DataSource", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@RecordedFunction", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@RecDate", SqlTool.DBItemType.DateTime, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblCoordinate>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@CoordID", item.CoordID);
            SqlTool.SetObject(sqlCommand, "@PointID", item.PointID);
            // The distances go through SetDistance, the counterpart of GetDistance in
            // OnReadFromDB.
            SqlTool.SetDistance(sqlCommand, "@N", item.N);
            SqlTool.SetDistance(sqlCommand, "@E", item.E);
            SqlTool.SetDistance(sqlCommand, "@Z", item.Z);
            SqlTool.SetObject(sqlCommand, "@PointType", item.PointType);
            // Both enums are bound through SetObject and read back as ints, so their stored form
            // is the member's numeric value.
            SqlTool.SetObject(sqlCommand, "@DataSource", item.DataSource);
            SqlTool.SetObject(sqlCommand, "@RecordedFunction", item.RecordedFunction);
            SqlTool.SetObject(sqlCommand, "@Note", item.Note);
            // SetDateTime takes the nullable RecDate, the counterpart of GetDateTimeNull when
            // reading.
            SqlTool.SetDateTime(sqlCommand, "@RecDate", item.RecDate);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Every assignment below goes through a setter and raises Modified, so the reset to
            // false has to come last.
            CoordID = SqlTool.GetInt(reader, KeyName, "CoordID");
            PointID = SqlTool.GetInt(reader, KeyName, "PointID");
            N = SqlTool.GetDistance(reader, KeyName, "N");
            E = SqlTool.GetDistance(reader, KeyName, "E");
            Z = SqlTool.GetDistance(reader, KeyName, "Z");
            PointType = SqlTool.GetInt(reader, KeyName, "PointType");
            // The casts accept any stored number without checking it names a member, so
            // renumbering DataSource or RecordedFunction changes the meaning of rows already
            // stored.
            DataSource = (DataSource)SqlTool.GetInt(reader, KeyName, "DataSource");
            RecordedFunction = (RecordedFunction)SqlTool.GetInt(reader, KeyName, "RecordedFunction");
            Note = SqlTool.GetString(reader, KeyName, "Note", null);
            RecDate = SqlTool.GetDateTimeNull(reader, KeyName, "RecDate");
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblCoordinate>(input);
            // Assigning through the internal setter raises Modified on the inserted object, unlike
            // TblComposedPnt, which writes the field.
            item.CoordID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // The types and nullable flags repeat those in OnSetupParameters, so a change to one
            // must be made in the other.
            SqlCreate.AddPrimaryKey(ref items, "CoordID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "PointID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "N", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "E", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "Z", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "PointType", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "DataSource", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "RecordedFunction", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Note", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref items, "RecDate", SqlTool.DBItemType.DateTime, true);

            //清算し忘れ防止
            SqlCreate.AddConstraint(ref items, "PointID", "PointNameControl");
            // The constraint above links PointID to the PointNameControl table without naming a
            // referenced column.
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
