/*
 * Holds one row of the Vertical table and carries it to and from the database through BaseTables.
 * Static helpers build a throwaway TblVertical so the base works on this table's name and key
 * column, then insert, read by key, search, count, list keys or delete by key or by condition; the
 * instance methods forward to them, or to the base, with this row. The INSERT and UPDATE texts
 * share the parameters that OnSetupParameters declares and OnSetupDatas fills, with @VerticalID
 * added for an update. GetCreateTable declares the same columns and ties AlignmentID to the
 * Alignment table.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one vertical alignment of an alignment: its name, the cumulative distance it
    /// starts at, its length and a note. Its PVI points are in PVIPnt.
    /// </summary>
    public class TblVertical : BaseTables
    {
        /// <summary>
        /// Table name for the base constructor and GetCreateTable.
        /// </summary>
        public const string KEYNAME = "Vertical";

        #region Fields

        private int _VerticalID;//主キー

        private int _AlignmentID;

        private string _Name;

        private Distance _CumulativeDist;

        private Distance _Length;

        private string _Note;
        #endregion

        #region Constructors

        /// <summary>
        /// The setters run here, so a new row starts with Modified true; 0 is the empty key, which
        /// DeleteFromDB treats as not stored, unlike the -1 used by TblTransCoord.
        /// </summary>
        public TblVertical()
            : base(KEYNAME, "VerticalID")
        {
            VerticalID = 0;
            AlignmentID = 0;
            Name = string.Empty;
            // Both distances start as Distance.DataEmpty rather than zero.
            CumulativeDist = Distance.DataEmpty;
            Length = Distance.DataEmpty;
            Note = string.Empty;
        }
        #endregion

        #region Properties
        public int VerticalID
        {
            get { return _VerticalID; }
            internal set { _VerticalID = value; Modified = true; }
        }

        public int AlignmentID
        {
            get { return _AlignmentID; }
            set { _AlignmentID = value; Modified = true; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; Modified = true; }
        }

        public Distance CumulativeDist
        {
            get { return _CumulativeDist; }
            set { _CumulativeDist = value; Modified = true; }
        }

        public Distance Length
        {
            get { return _Length; }
            set { _Length = value; Modified = true; }
        }

        public string Note
        {
            get { return _Note; }
            set { _Note = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblVertical> list)
        {
            var table = new TblVertical();
            // VerticalID is left out of the columns so each row gets its key from the database.
            var sql = "INSERT INTO Vertical (AlignmentID, Name, CumulativeDist, Length, Note) VALUES (@AlignmentID, @Name, @CumulativeDist, @Length, @Note)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the VerticalID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false without running anything, because of the short-circuit
            // &&; otherwise this row goes through the list insert alone.
            return dbConnection != null && AddToDB(dbConnection, new List<TblVertical>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // @VerticalID in the WHERE clause is the only row selector, so the key must already
            // come from a read or an insert.
            var sql = "UPDATE Vertical SET AlignmentID = @AlignmentID, Name = @Name, CumulativeDist = @CumulativeDist, Length = @Length, Note = @Note WHERE VerticalID = @VerticalID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _VerticalID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _VerticalID);
                // Modified is set after the call whether or not the delete succeeded.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblVertical ReadFromDB(DBConnection dbConnection, int verticalID)
        {
            var table = new TblVertical();
            // Loads the row with this key through OnReadFromDB.
            return table.ReadFromDB<TblVertical>(dbConnection, verticalID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblVertical> SearchDB(DBConnection dbConnection)
        {
            var table = new TblVertical();
            return table.SearchDB<TblVertical>(dbConnection, null, table.GetOrderCommandUp());
        }

        /// <summary>
        /// Both conditions go to the base SearchDB unchanged; the parameterless overload passes
        /// null and the key order.
        /// </summary>
        public static List<TblVertical> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblVertical();
            return table.SearchDB<TblVertical>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblVertical();
            // searchCondition goes unchanged to the base Count.
            return table.Count<TblVertical>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int verticalID)
        {
            var table = new TblVertical();
            // The instance DeleteFromDB calls this only after checking that the key is above zero.
            return table.DeleteFromDB<TblVertical>(dbConnection, verticalID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblVertical();
            return table.DeleteFromDB<TblVertical>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblVertical();
            // desc is passed through to choose the order of the returned keys.
            return table.GetPrimarykeyList<TblVertical>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // @VerticalID is declared only for the UPDATE. The trailing true on Length and Note
            // matches the flag on those columns in GetCreateTable.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@VerticalID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@AlignmentID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CumulativeDist", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Length", SqlTool.DBItemType.Double, true);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Note", SqlTool.DBItemType.String, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblVertical>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@VerticalID", item.VerticalID);
            SqlTool.SetObject(sqlCommand, "@AlignmentID", item.AlignmentID);
            SqlTool.SetObject(sqlCommand, "@Name", item.Name);
            SqlTool.SetObject(sqlCommand, "@CumulativeDist", item.CumulativeDist);
            // Length, the flagged Distance column, goes through SetDistance, while CumulativeDist
            // goes through SetObject.
            SqlTool.SetDistance(sqlCommand, "@Length", item.Length);
            SqlTool.SetObject(sqlCommand, "@Note", item.Note);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            VerticalID = SqlTool.GetInt(reader, KeyName, "VerticalID");
            AlignmentID = SqlTool.GetInt(reader, KeyName, "AlignmentID");
            Name = SqlTool.GetString(reader, KeyName, "Name");
            CumulativeDist = SqlTool.GetDistance(reader, KeyName, "CumulativeDist");
            Length = SqlTool.GetDistance(reader, KeyName, "Length");
            Note = SqlTool.GetString(reader, KeyName, "Note");
            // Cleared last because each setter above sets Modified; moving it up would leave a
            // freshly read row marked changed.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblVertical>(input);
            // The generated key goes through the property, so the row stays marked Modified.
            item.VerticalID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        /// <summary>
        /// Returns the CREATE TABLE text; the columns must stay in step with OnSetupParameters and
        /// the SQL texts above.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "VerticalID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "AlignmentID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Name", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "CumulativeDist", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "Length", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "Note", SqlTool.DBItemType.String, true);

            // Ties AlignmentID to the Alignment table; only the table is named here, while
            // TblTransCoord also names the referenced column.
            SqlCreate.AddConstraint(ref items, "AlignmentID", "Alignment");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
