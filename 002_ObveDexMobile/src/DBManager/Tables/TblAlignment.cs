/*
 * Maps one alignment row between a TblAlignment object and the Alignment table through BaseTables.
 * Each static method builds a throwaway instance so that the base helpers get the table name and
 * key column from the constructor, then hands them SQL text or conditions. The overrides are the
 * per-row hooks the base uses: OnSetupParameters declares the command parameters, OnSetupDatas
 * fills them from a row, OnReadFromDB loads a row from a reader, and OnSetupLastIndentity stores
 * the database-assigned key after an insert. Every property setter raises Modified, and
 * OnReadFromDB clears it once a row is loaded.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one road alignment (RoadGM Alignment): its name and note. The horizontal
    /// alignment of a road has the same ID (Horizontal.HorizontalID), and the vertical alignments and
    /// cross section sets refer to it by AlignmentID.
    /// </summary>
    public class TblAlignment : BaseTables
    {
        /// <summary>
        /// Table name handed to the base helpers and to GetCreateTable. The SQL strings below spell
        /// the same name out, so a rename must change both.
        /// </summary>
        public const string KEYNAME = "Alignment";

        #region Fields

        private int _AlignmentID;//主キー

        private string _Name;

        private string _Note;
        #endregion

        #region Constructors

        public TblAlignment()
            : base(KEYNAME, "AlignmentID")
        {
            // In GetCreateTable, Name is a non-nullable column of up to 256 characters, so it
            // starts as an empty string, while the nullable Note starts as null. Because these go
            // through the setters, a new object starts out marked Modified.
            AlignmentID = 0;
            Name = string.Empty;
            Note = null;
        }
        #endregion

        #region Properties
        public int AlignmentID
        {
            get { return _AlignmentID; }
            // The setter is internal because the key is filled in from a read or, after an insert,
            // by OnSetupLastIndentity.
            internal set { _AlignmentID = value; Modified = true; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; Modified = true; }
        }

        public string Note
        {
            get { return _Note; }
            set { _Note = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblAlignment> list)
        {
            // AlignmentID is left out of the column list, so the database assigns it and
            // OnSetupLastIndentity copies it back into the inserted row.
            var table = new TblAlignment();
            var sql = "INSERT INTO Alignment (Name, Note) " +
                "VALUES (@Name, @Note)";
            return table.AddToDB(dbConnection, list, sql);
        }

        public static TblAlignment ReadFromDB(DBConnection dbConnection, int alignmentID)
        {
            var table = new TblAlignment();
            return table.ReadFromDB<TblAlignment>(dbConnection, alignmentID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblAlignment> SearchDB(DBConnection dbConnection)
        {
            var table = new TblAlignment();
            return table.SearchDB<TblAlignment>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblAlignment> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblAlignment();
            return table.SearchDB<TblAlignment>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblAlignment();
            return table.Count<TblAlignment>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int alignmentID)
        {
            var table = new TblAlignment();
            return table.DeleteFromDB<TblAlignment>(dbConnection, alignmentID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblAlignment();
            return table.DeleteFromDB<TblAlignment>(dbConnection, searchCondition);
        }

        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection returns false without touching the database. Otherwise this row
            // goes through the list insert as a one-element batch.
            if (dbConnection != null)
            {
                var list = new List<TblAlignment>(1);
                list.Add(this);
                return AddToDB(dbConnection, list);
            }
            return false;
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            var sql = "UPDATE Alignment SET Name = @Name, Note = @Note " +
                "WHERE AlignmentID = @AlignmentID";
            return base.UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes the stored row; false for a row never stored (key 0).
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && AlignmentID > 0)
            {
                bool result = DeleteFromDB(dbConnection, AlignmentID);
                // The object is flagged Modified whatever the delete returns, so it no longer
                // reads as an unchanged copy of a stored row.
                Modified = true;
                return result;
            }
            return false;
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // The key parameter is declared only for UPDATE, whose WHERE clause needs it, because
            // INSERT leaves the key out. The trailing true on Note matches its nullable column in
            // GetCreateTable, so the two lists must be kept in step.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AlignmentID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblAlignment>(input);
            // Values are bound under the same names, and for the same isUpdate case, as the
            // parameters declared in OnSetupParameters. A name that is added to one list and not
            // the other leaves the command incomplete.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@AlignmentID", item.AlignmentID);
            SqlTool.SetObject(sqlCommand, "@Name", item.Name);
            SqlTool.SetObject(sqlCommand, "@Note", item.Note);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            AlignmentID = SqlTool.GetInt(reader, KeyName, "AlignmentID");
            Name = SqlTool.GetString(reader, KeyName, "Name");
            Note = SqlTool.GetString(reader, KeyName, "Note", null);
            // Each setter above raised Modified, so it is cleared last to mark the freshly loaded
            // row as unchanged.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblAlignment>(input);
            // Reads the identity the database just issued and writes it into the inserted row, so
            // later UpdateToDB and DeleteFromDB calls address that row by key.
            item.AlignmentID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // The key comes first. Name is capped at 256 characters, and Note is the only nullable
            // column.
            SqlCreate.AddPrimaryKey(ref items, "AlignmentID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Name", SqlTool.DBItemType.String, 256);
            SqlCreate.AddItem(ref items, "Note", SqlTool.DBItemType.String, true);
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
