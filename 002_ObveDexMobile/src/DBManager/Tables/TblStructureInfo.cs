/*
 * Keeps the structure description of a job as a StructureInfo row, with a key the database
 * generates on insert. OnSetupLastIndentity writes that key back into the inserted object. Setters
 * flag the object as Modified, and OnReadFromDB clears the flag after loading. StationType is
 * stored as an Int column and cast back to the enum when read. The static members use a temporary
 * instance to reach the BaseTables helpers, including GetPrimarykeyList for fetching keys alone.
 * Unlike the stake-out tables, GetCreateTable adds no constraints.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for the structure of a job (TSFormControl StructureType): the structure type text,
    /// the work and company names and how stations are named (StationType). A job holds one row.
    /// </summary>
    public class TblStructureInfo : BaseTables
    {
        /// <summary>
        /// Table name shared by the base constructor, the SQL text and GetCreateTable.
        /// </summary>
        public const string KEYNAME = "StructureInfo";

        #region Fields

        /// <summary>
        /// 0 until the row is stored or read.
        /// </summary>
        private int _StructureInfoID;//主キー

        private string _StructureType;

        private string _WorkName;

        /// <summary>
        /// Only this text column is declared nullable, both in the schema and in its parameter.
        /// </summary>
        private string _CompanyName;

        /// <summary>
        /// Held as the enum but written as its integer value.
        /// </summary>
        private StationType _StationType;
        #endregion

        #region Constructors

        /// <summary>
        /// StationType.NO is the default for a new row; the setters leave it flagged as Modified.
        /// </summary>
        public TblStructureInfo()
            : base(KEYNAME, "StructureInfoID")
        {
            StructureInfoID = 0;
            StructureType = string.Empty;
            WorkName = string.Empty;
            CompanyName = string.Empty;
            StationType = StationType.NO;
        }
        #endregion

        #region Properties
        public int StructureInfoID
        {
            get { return _StructureInfoID; }
            // Internal so that only OnReadFromDB and OnSetupLastIndentity assign the key.
            internal set { _StructureInfoID = value; Modified = true; }
        }

        public string StructureType
        {
            get { return _StructureType; }
            set { _StructureType = value; Modified = true; }
        }

        public string WorkName
        {
            get { return _WorkName; }
            set { _WorkName = value; Modified = true; }
        }

        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; Modified = true; }
        }

        public StationType StationType
        {
            get { return _StationType; }
            set { _StationType = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblStructureInfo> list)
        {
            var table = new TblStructureInfo();
            // StructureInfoID is left out so the database assigns it.
            var sql = "INSERT INTO StructureInfo (StructureType, WorkName, CompanyName, StationType) VALUES (@StructureType, @WorkName, @CompanyName, @StationType)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the StructureInfoID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // The && stops before the insert when the connection is null, giving false.
            return dbConnection != null && AddToDB(dbConnection, new List<TblStructureInfo>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // All four value columns are rewritten; the key must be the stored StructureInfoID for
            // the WHERE to match.
            var sql = "UPDATE StructureInfo SET StructureType = @StructureType, WorkName = @WorkName, CompanyName = @CompanyName, StationType = @StationType WHERE StructureInfoID = @StructureInfoID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _StructureInfoID > 0)
            {
                // Uses the field directly, which holds the same value the property returns.
                bool ret = DeleteFromDB(dbConnection, _StructureInfoID);
                // Flagged as changed after the delete whatever its result.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblStructureInfo ReadFromDB(DBConnection dbConnection, int structureInfoID)
        {
            var table = new TblStructureInfo();
            // Looks up one row by key through the base class.
            return table.ReadFromDB<TblStructureInfo>(dbConnection, structureInfoID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblStructureInfo> SearchDB(DBConnection dbConnection)
        {
            var table = new TblStructureInfo();
            // No filter, ascending key order.
            return table.SearchDB<TblStructureInfo>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblStructureInfo> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblStructureInfo();
            // Both conditions are SQL fragments handed to the base unchanged.
            return table.SearchDB<TblStructureInfo>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblStructureInfo();
            // Counts matching rows through a temporary instance.
            return table.Count<TblStructureInfo>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int structureInfoID)
        {
            var table = new TblStructureInfo();
            // Deletes by key through a temporary instance.
            return table.DeleteFromDB<TblStructureInfo>(dbConnection, structureInfoID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblStructureInfo();
            // Removes matching rows through a temporary instance.
            return table.DeleteFromDB<TblStructureInfo>(dbConnection, searchCondition);
        }

        /// <summary>
        /// Returns only the keys of matching rows, in descending key order when desc is true.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblStructureInfo();
            return table.GetPrimarykeyList<TblStructureInfo>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // The key parameter is declared only for an UPDATE, matching SQL text that uses
            // @StructureInfoID only there.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StructureInfoID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StructureType", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@WorkName", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CompanyName", SqlTool.DBItemType.String, true);
            // The enum is bound as Int, matching the column type in GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StationType", SqlTool.DBItemType.Int);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblStructureInfo>(input);
            // Uses the same isUpdate test as OnSetupParameters so the declared and filled
            // parameters agree.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@StructureInfoID", item.StructureInfoID);
            SqlTool.SetObject(sqlCommand, "@StructureType", item.StructureType);
            SqlTool.SetObject(sqlCommand, "@WorkName", item.WorkName);
            SqlTool.SetObject(sqlCommand, "@CompanyName", item.CompanyName);
            // Passes the enum value itself to SetObject while the parameter was declared Int.
            SqlTool.SetObject(sqlCommand, "@StationType", item.StationType);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            StructureInfoID = SqlTool.GetInt(reader, KeyName, "StructureInfoID");
            StructureType = SqlTool.GetString(reader, KeyName, "StructureType");
            WorkName = SqlTool.GetString(reader, KeyName, "WorkName");
            CompanyName = SqlTool.GetString(reader, KeyName, "CompanyName");
            // The int is cast straight to StationType; C# accepts any stored number, even one with
            // no named member.
            StationType = (StationType)SqlTool.GetInt(reader, KeyName, "StationType");
            // Cleared last because every setter above raised Modified.
            Modified = false;
        }

        /// <summary>
        /// Runs after an insert and gives the inserted object the key the database generated.
        /// </summary>
        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblStructureInfo>(input);
            item.StructureInfoID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // Identity key with no constraint; nothing in this schema references another table.
            SqlCreate.AddPrimaryKey(ref items, "StructureInfoID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "StructureType", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "WorkName", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "CompanyName", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref items, "StationType", SqlTool.DBItemType.Int);
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
