/*
 * Maps one ExistingMeasurePnt row to an object and moves it to and from the database through the
 * shared BaseTables helpers. Each property setter raises Modified, and OnReadFromDB clears it only
 * after every column is loaded, so a row just read reads as unchanged. The static methods supply
 * the table's SQL and conditions, OnSetupParameters declares the placeholders, OnSetupDatas fills
 * them from an item, and OnSetupLastIndentity copies the identity from GetLastIndentity into the
 * item's key. GetCreateTable builds the matching table definition, whose columns and nullability
 * mirror the parameter setup.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one point measured on the existing ground (ExistingMsrPntsID): the raw observation
    /// it comes from (one of TSRawID, GPSRawID), its cumulative distance and centre-line offset, and a
    /// note.
    /// </summary>
    public class TblExistingMeasurePnt : BaseTables
    {
        /// <summary>
        /// Passed to the base constructor with the key column name and used as the table name by
        /// GetCreateTable; the SQL strings below spell the table name literally, so renaming the
        /// table means changing both.
        /// </summary>
        public const string KEYNAME = "ExistingMeasurePnt";

        #region Fields

        private int _ExistingMsrPntID;//主キー

        /// <summary>
        /// Key of the parent ExistingMeasurePnts row; the column is non-nullable and constrained to
        /// that table, so the default 0 has to be replaced before the row is inserted.
        /// </summary>
        private int _ExistingMsrPntsID;

        /// <summary>
        /// Nullable so that an unused source can be stored as NULL; the parameter and the column
        /// are both declared nullable for TSRawID and GPSRawID alike.
        /// </summary>
        private int? _TSRawID;

        private int? _GPSRawID;

        /// <summary>
        /// Stored as a Double column and read back through SqlTool.GetDistance; a new object starts
        /// with Distance.DataEmpty here and in _CLOffset.
        /// </summary>
        private Distance _CumulativeDist;

        private Distance _CLOffset;

        private string _Note;
        #endregion

        #region Constructors

        /// <summary>
        /// Every field is set through its property, so a freshly constructed object already has
        /// Modified set to true.
        /// </summary>
        public TblExistingMeasurePnt()
            : base(KEYNAME, "ExistingMsrPntID")
        {
            ExistingMsrPntID = 0;
            ExistingMsrPntsID = 0;
            TSRawID = null;
            GPSRawID = null;
            CumulativeDist = Distance.DataEmpty;
            CLOffset = Distance.DataEmpty;
            Note = null;
        }
        #endregion

        #region Properties
        public int ExistingMsrPntID
        {
            get { return _ExistingMsrPntID; }
            // The internal setter limits key assignment to this assembly; OnReadFromDB and
            // OnSetupLastIndentity are the code here that set it.
            internal set { _ExistingMsrPntID = value; Modified = true; }
        }

        public int ExistingMsrPntsID
        {
            get { return _ExistingMsrPntsID; }
            set { _ExistingMsrPntsID = value; Modified = true; }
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

        public Distance CumulativeDist
        {
            get { return _CumulativeDist; }
            set { _CumulativeDist = value; Modified = true; }
        }

        public Distance CLOffset
        {
            get { return _CLOffset; }
            set { _CLOffset = value; Modified = true; }
        }

        public string Note
        {
            get { return _Note; }
            set { _Note = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblExistingMeasurePnt> list)
        {
            // A throwaway instance is built only to reach the base's instance-level insert with
            // this table's name and key column.
            var table = new TblExistingMeasurePnt();
            // The key column is left out so the database assigns it; each placeholder must match a
            // name declared in OnSetupParameters, which adds @ExistingMsrPntID only when isUpdate
            // is true.
            var sql = "INSERT INTO ExistingMeasurePnt (ExistingMsrPntsID, TSRawID, GPSRawID, CumulativeDist, CLOffset, Note) VALUES (@ExistingMsrPntsID, @TSRawID, @GPSRawID, @CumulativeDist, @CLOffset, @Note)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the ExistingMsrPntID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // The && short-circuits, so a null connection returns false without calling the list
            // overload; the row is wrapped in a one-element list so the single and batch inserts
            // share one path.
            return dbConnection != null && AddToDB(dbConnection, new List<TblExistingMeasurePnt>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // The WHERE clause needs @ExistingMsrPntID, which is the one parameter
            // OnSetupParameters and OnSetupDatas add only for updates.
            var sql = "UPDATE ExistingMeasurePnt SET ExistingMsrPntsID = @ExistingMsrPntsID, TSRawID = @TSRawID, GPSRawID = @GPSRawID, CumulativeDist = @CumulativeDist, CLOffset = @CLOffset, Note = @Note WHERE ExistingMsrPntID = @ExistingMsrPntID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _ExistingMsrPntID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _ExistingMsrPntID);
                // Modified is raised whether ret is true or false; the in-memory key keeps its old
                // value.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblExistingMeasurePnt ReadFromDB(DBConnection dbConnection, int existingMsrPntID)
        {
            var table = new TblExistingMeasurePnt();
            return table.ReadFromDB<TblExistingMeasurePnt>(dbConnection, existingMsrPntID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblExistingMeasurePnt> SearchDB(DBConnection dbConnection)
        {
            var table = new TblExistingMeasurePnt();
            return table.SearchDB<TblExistingMeasurePnt>(dbConnection, null, table.GetOrderCommandUp());
        }

        /// <summary>
        /// searchCondition and orderCondition are handed to the base exactly as given.
        /// </summary>
        public static List<TblExistingMeasurePnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblExistingMeasurePnt();
            return table.SearchDB<TblExistingMeasurePnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblExistingMeasurePnt();
            return table.Count<TblExistingMeasurePnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int existingMsrPntID)
        {
            var table = new TblExistingMeasurePnt();
            return table.DeleteFromDB<TblExistingMeasurePnt>(dbConnection, existingMsrPntID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblExistingMeasurePnt();
            return table.DeleteFromDB<TblExistingMeasurePnt>(dbConnection, searchCondition);
        }

        /// <summary>
        /// desc picks descending instead of ascending order for the returned keys.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblExistingMeasurePnt();
            return table.GetPrimarykeyList<TblExistingMeasurePnt>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // Parameters are declared in the same order and with the same nullability as the
            // columns in GetCreateTable; the trailing true marks the nullable ones.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ExistingMsrPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ExistingMsrPntsID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@GPSRawID", SqlTool.DBItemType.Int, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CumulativeDist", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CLOffset", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // TConverter turns the generic input into this row type so its properties can be read.
            var item = TConverter<T, TblExistingMeasurePnt>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@ExistingMsrPntID", item.ExistingMsrPntID);
            SqlTool.SetObject(sqlCommand, "@ExistingMsrPntsID", item.ExistingMsrPntsID);
            SqlTool.SetObject(sqlCommand, "@TSRawID", item.TSRawID);
            SqlTool.SetObject(sqlCommand, "@GPSRawID", item.GPSRawID);
            SqlTool.SetObject(sqlCommand, "@CumulativeDist", item.CumulativeDist);
            SqlTool.SetObject(sqlCommand, "@CLOffset", item.CLOffset);
            SqlTool.SetObject(sqlCommand, "@Note", item.Note);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Columns are looked up by name, and the nullable integer columns use GetIntNull so a
            // NULL comes back as null rather than a number.
            ExistingMsrPntID = SqlTool.GetInt(reader, KeyName, "ExistingMsrPntID");
            ExistingMsrPntsID = SqlTool.GetInt(reader, KeyName, "ExistingMsrPntsID");
            TSRawID = SqlTool.GetIntNull(reader, KeyName, "TSRawID");
            GPSRawID = SqlTool.GetIntNull(reader, KeyName, "GPSRawID");
            CumulativeDist = SqlTool.GetDistance(reader, KeyName, "CumulativeDist");
            CLOffset = SqlTool.GetDistance(reader, KeyName, "CLOffset");
            Note = SqlTool.GetString(reader, KeyName, "Note", null);
            // This must stay last, because each property set above raises Modified again.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblExistingMeasurePnt>(input);
            // Writes the identity reported by GetLastIndentity into the item passed in, which need
            // not be this instance.
            item.ExistingMsrPntID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // The primary key comes first; the following items carry the same nullable flags as
            // the parameters.
            SqlCreate.AddPrimaryKey(ref items, "ExistingMsrPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "ExistingMsrPntsID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "TSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "GPSRawID", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "CumulativeDist", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "CLOffset", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "Note", SqlTool.DBItemType.String, true);

            // Links the parent and the two raw-observation columns to their tables;
            // CumulativeDist, CLOffset and Note get no constraint.
            SqlCreate.AddConstraint(ref items, "ExistingMsrPntsID", "ExistingMeasurePnts");
            SqlCreate.AddConstraint(ref items, "TSRawID", "TSRawData");
            SqlCreate.AddConstraint(ref items, "GPSRawID", "GPSRawData");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
