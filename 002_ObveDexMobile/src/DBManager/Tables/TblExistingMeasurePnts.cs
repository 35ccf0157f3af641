/*
 * Maps one ExistingMeasurePnts row, the parent that ties a set of existing-ground points to a
 * cross section, to an object and moves it to and from the database through BaseTables. Setters
 * raise Modified and OnReadFromDB clears it after loading, so only changed objects read as
 * modified. The static methods give the SQL and conditions, OnSetupParameters and OnSetupDatas
 * declare and fill the placeholders, and OnSetupLastIndentity stores the new identity in the item.
 * GetCreateTable defines the table with its key, a constrained XSectionID and a nullable note.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for the points measured on the existing ground of one cross section (XSectionID), with
    /// a note; its points are rows of ExistingMeasurePnt.
    /// </summary>
    public class TblExistingMeasurePnts : BaseTables
    {
        /// <summary>
        /// Used as the base's table name and by GetCreateTable; the SQL strings below repeat the
        /// name literally.
        /// </summary>
        public const string KEYNAME = "ExistingMeasurePnts";

        #region Fields

        private int _ExistingMsrPntsID;//主キー

        /// <summary>
        /// Non-nullable and constrained to XSection, so the default 0 has to be replaced with an
        /// existing cross-section key before inserting.
        /// </summary>
        private int _XSectionID;

        private string _Note;
        #endregion

        #region Constructors

        /// <summary>
        /// Properties are set through their setters, so a new object starts with Modified true.
        /// </summary>
        public TblExistingMeasurePnts()
            : base(KEYNAME, "ExistingMsrPntsID")
        {
            ExistingMsrPntsID = 0;
            XSectionID = 0;
            Note = null;
        }
        #endregion

        #region Properties
        public int ExistingMsrPntsID
        {
            get { return _ExistingMsrPntsID; }
            // Only this assembly can set the key; OnReadFromDB and OnSetupLastIndentity do so
            // here.
            internal set { _ExistingMsrPntsID = value; Modified = true; }
        }

        public int XSectionID
        {
            get { return _XSectionID; }
            set { _XSectionID = value; Modified = true; }
        }

        public string Note
        {
            get { return _Note; }
            set { _Note = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblExistingMeasurePnts> list)
        {
            var table = new TblExistingMeasurePnts();
            // The key is left out so the database assigns it; @XSectionID and @Note must match the
            // names OnSetupParameters declares.
            var sql = "INSERT INTO ExistingMeasurePnts (XSectionID, Note) VALUES (@XSectionID, @Note)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the ExistingMsrPntsID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // Returns false at once for a null connection; otherwise the row goes through the list
            // insert as a one-element list.
            return dbConnection != null && AddToDB(dbConnection, new List<TblExistingMeasurePnts>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // @ExistingMsrPntsID in the WHERE clause is declared and filled only when isUpdate is
            // true.
            var sql = "UPDATE ExistingMeasurePnts SET XSectionID = @XSectionID, Note = @Note WHERE ExistingMsrPntsID = @ExistingMsrPntsID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _ExistingMsrPntsID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _ExistingMsrPntsID);
                // Modified is raised after the attempt whatever ret holds; the key field is left
                // as it was.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblExistingMeasurePnts ReadFromDB(DBConnection dbConnection, int existingMsrPntsID)
        {
            var table = new TblExistingMeasurePnts();
            return table.ReadFromDB<TblExistingMeasurePnts>(dbConnection, existingMsrPntsID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblExistingMeasurePnts> SearchDB(DBConnection dbConnection)
        {
            var table = new TblExistingMeasurePnts();
            return table.SearchDB<TblExistingMeasurePnts>(dbConnection, null, table.GetOrderCommandUp());
        }

        /// <summary>
        /// The condition strings reach the base exactly as given.
        /// </summary>
        public static List<TblExistingMeasurePnts> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblExistingMeasurePnts();
            return table.SearchDB<TblExistingMeasurePnts>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblExistingMeasurePnts();
            return table.Count<TblExistingMeasurePnts>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int existingMsrPntsID)
        {
            var table = new TblExistingMeasurePnts();
            return table.DeleteFromDB<TblExistingMeasurePnts>(dbConnection, existingMsrPntsID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblExistingMeasurePnts();
            return table.DeleteFromDB<TblExistingMeasurePnts>(dbConnection, searchCondition);
        }

        /// <summary>
        /// desc selects descending key order.
        /// </summary>
        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblExistingMeasurePnts();
            return table.GetPrimarykeyList<TblExistingMeasurePnts>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // The key parameter is added only for updates, matching the UPDATE's WHERE clause; the
            // INSERT has no key placeholder.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ExistingMsrPntsID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectionID", SqlTool.DBItemType.Int);
            // The trailing true declares Note as nullable, as the column is in GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // TConverter gives the generic input this row type so its properties can be read.
            var item = TConverter<T, TblExistingMeasurePnts>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@ExistingMsrPntsID", item.ExistingMsrPntsID);
            SqlTool.SetObject(sqlCommand, "@XSectionID", item.XSectionID);
            SqlTool.SetObject(sqlCommand, "@Note", item.Note);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            ExistingMsrPntsID = SqlTool.GetInt(reader, KeyName, "ExistingMsrPntsID");
            XSectionID = SqlTool.GetInt(reader, KeyName, "XSectionID");
            Note = SqlTool.GetString(reader, KeyName, "Note", null);
            // Kept last so the setters above do not leave the row flagged as modified.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblExistingMeasurePnts>(input);
            // The identity from GetLastIndentity goes into the item passed in.
            item.ExistingMsrPntsID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "ExistingMsrPntsID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "XSectionID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Note", SqlTool.DBItemType.String, true);

            // Only XSectionID is constrained; Note is free text.
            SqlCreate.AddConstraint(ref items, "XSectionID", "XSection");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
