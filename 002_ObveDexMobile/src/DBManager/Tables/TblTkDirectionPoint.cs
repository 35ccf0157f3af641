/*
 * Maps rows of the TkDirectionPoint table to objects and back, with BaseTables doing the database
 * work. Each static operation builds a throwaway instance so that the generic base methods get
 * this table's name and key column. The per-column work is in the overrides: OnSetupParameters
 * declares the command parameters, OnSetupDatas fills them from a row, OnReadFromDB fills a row
 * from a reader, and OnSetupLastIndentity stores a new key. Every property setter raises Modified,
 * and OnReadFromDB clears it after loading. The SQL strings, both setup overrides, OnReadFromDB
 * and GetCreateTable must list the same columns.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one sighted point of a traverse station (StationID): its name and code, its kind
    /// (normal, offset, check) and the measuring condition (MsrCndID) it was first measured under. The
    /// station's point with the lowest DirPntID is its backsight.
    /// </summary>
    public class TblTkDirectionPoint : BaseTables
    {
        /// <summary>
        /// KEYNAME is both the table name given to the base constructor and the name passed to
        /// GetCreateTable, while the INSERT and UPDATE strings spell the table out literally, so
        /// renaming it means changing all of them.
        /// </summary>
        public const string KEYNAME = "TkDirectionPoint";

        #region Fields

        private int _DirPntID;//主キー

        private int _StationID;

        private int _MsrCndID;

        private string _PointName;

        private string _FCode;

        private TkPointType _PointType;
        #endregion

        #region Constructors

        public TblTkDirectionPoint()
            : base(KEYNAME, "DirPntID")
        {
            // The defaults go through the property setters, so a newly built row already has
            // Modified set.
            DirPntID = 0;
            StationID = 0;
            MsrCndID = 0;
            PointName = string.Empty;
            // FCode starts as null rather than empty because it is the one column declared with
            // the extra true flag, both in OnSetupParameters and GetCreateTable, and OnReadFromDB
            // reads it back with null as its fallback.
            FCode = null;
            PointType = TkPointType.Normal;
        }
        #endregion

        #region Properties
        public int DirPntID
        {
            get { return _DirPntID; }
            // Because the setter is internal, code outside this assembly cannot assign the key;
            // here OnSetupLastIndentity and OnReadFromDB set it.
            internal set { _DirPntID = value; Modified = true; }
        }

        public int StationID
        {
            get { return _StationID; }
            set { _StationID = value; Modified = true; }
        }

        public int MsrCndID
        {
            get { return _MsrCndID; }
            set { _MsrCndID = value; Modified = true; }
        }

        public string PointName
        {
            get { return _PointName; }
            set { _PointName = value; Modified = true; }
        }

        public string FCode
        {
            get { return _FCode; }
            set { _FCode = value; Modified = true; }
        }

        public TkPointType PointType
        {
            get { return _PointType; }
            set { _PointType = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblTkDirectionPoint> list)
        {
            var table = new TblTkDirectionPoint();
            // DirPntID is not among the inserted columns, and OnSetupParameters declares @DirPntID
            // only for updates, so the key is left to the database.
            var sql = "INSERT INTO TkDirectionPoint (StationID, MsrCndID, PointName, FCode, PointType) VALUES (@StationID, @MsrCndID, @PointName, @FCode, @PointType)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the DirPntID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // The && stops at a null connection, which returns false without reaching the base;
            // otherwise the row goes through the list overload as a one-element list.
            return dbConnection != null && AddToDB(dbConnection, new List<TblTkDirectionPoint>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // The WHERE clause uses the object's current DirPntID, so only a row holding the key
            // of a stored record, such as one from ReadFromDB, a search or an earlier AddToDB,
            // updates anything.
            var sql = "UPDATE TkDirectionPoint SET StationID = @StationID, MsrCndID = @MsrCndID, PointName = @PointName, FCode = @FCode, PointType = @PointType WHERE DirPntID = @DirPntID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _DirPntID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _DirPntID);
                // Modified is raised whether or not the delete succeeded.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblTkDirectionPoint ReadFromDB(DBConnection dbConnection, int dirPntID)
        {
            var table = new TblTkDirectionPoint();
            return table.ReadFromDB<TblTkDirectionPoint>(dbConnection, dirPntID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblTkDirectionPoint> SearchDB(DBConnection dbConnection)
        {
            var table = new TblTkDirectionPoint();
            return table.SearchDB<TblTkDirectionPoint>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblTkDirectionPoint> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblTkDirectionPoint();
            // Both conditions reach the base unchanged.
            return table.SearchDB<TblTkDirectionPoint>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblTkDirectionPoint();
            return table.Count<TblTkDirectionPoint>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int dirPntID)
        {
            var table = new TblTkDirectionPoint();
            return table.DeleteFromDB<TblTkDirectionPoint>(dbConnection, dirPntID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblTkDirectionPoint();
            return table.DeleteFromDB<TblTkDirectionPoint>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblTkDirectionPoint();
            return table.GetPrimarykeyList<TblTkDirectionPoint>(dbConnection, searchCondition, desc);
        }

        /// <summary>
        /// The parameter set must match OnSetupDatas and the SQL strings name for name; the
        /// isUpdate test adds the key only for the UPDATE, whose WHERE clause needs it.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@DirPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@StationID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@MsrCndID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointName", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@FCode", SqlTool.DBItemType.String, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@PointType", SqlTool.DBItemType.Int);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // The values come from the converted input row, not from this instance, which for the
            // static calls is a throwaway.
            var item = TConverter<T, TblTkDirectionPoint>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@DirPntID", item.DirPntID);
            SqlTool.SetObject(sqlCommand, "@StationID", item.StationID);
            SqlTool.SetObject(sqlCommand, "@MsrCndID", item.MsrCndID);
            SqlTool.SetObject(sqlCommand, "@PointName", item.PointName);
            SqlTool.SetObject(sqlCommand, "@FCode", item.FCode);
            // PointType goes in as the enum value; OnReadFromDB turns the stored int back with a
            // cast.
            SqlTool.SetObject(sqlCommand, "@PointType", item.PointType);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            DirPntID = SqlTool.GetInt(reader, KeyName, "DirPntID");
            StationID = SqlTool.GetInt(reader, KeyName, "StationID");
            MsrCndID = SqlTool.GetInt(reader, KeyName, "MsrCndID");
            PointName = SqlTool.GetString(reader, KeyName, "PointName");
            FCode = SqlTool.GetString(reader, KeyName, "FCode", null);
            // The cast takes the stored int as it is, so renumbering TkPointType would change the
            // meaning of existing rows.
            PointType = (TkPointType)SqlTool.GetInt(reader, KeyName, "PointType");
            // Cleared last, because every assignment above went through a setter that raised it.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblTkDirectionPoint>(input);
            // The identity value from the connection goes into the given row, so in a list insert
            // each element receives its own key.
            item.DirPntID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "DirPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "StationID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "MsrCndID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "PointName", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "FCode", SqlTool.DBItemType.String, true);
            SqlCreate.AddItem(ref items, "PointType", SqlTool.DBItemType.Int);

            // StationID is tied to the TkStation table and MsrCndID to TkMeasuringCondition.
            SqlCreate.AddConstraint(ref items, "StationID", "TkStation");
            SqlCreate.AddConstraint(ref items, "MsrCndID", "TkMeasuringCondition");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
