/*
 * Maps one CrossPnt row, a point of a cross section, to an object and back. The static methods
 * give this table's names to the generic BaseTables operations. An insert leaves CrossPntID to the
 * database, and OnSetupLastIndentity writes the generated key into each inserted object.
 * OnSetupParameters declares the parameters, adding the key only for an UPDATE, OnSetupDatas fills
 * them from one row, and OnReadFromDB reads a row back before clearing Modified.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one point of a cross section: its name, its offset from the centre line (negative
    /// to the left) and its height.
    /// </summary>
    public class TblCrossPnt : BaseTables
    {
        public const string KEYNAME = "CrossPnt";

        #region Fields

        private int _CrossPntID;//主キー

        private int _XSectionID;

        private string _Name;

        private Distance _CLOffset;

        private Distance _H;
        #endregion

        #region Constructors

        public TblCrossPnt()
            : base(KEYNAME, "CrossPntID")
        {
            // The constructor assigns through the setters, so a new object starts with Modified
            // set.
            CrossPntID = 0;
            XSectionID = 0;
            Name = string.Empty;
            CLOffset = Distance.DataEmpty;
            H = Distance.DataEmpty;
        }
        #endregion

        #region Properties
        public int CrossPntID
        {
            get { return _CrossPntID; }
            // Internal, so only code in this assembly sets the key, as OnSetupLastIndentity does
            // after an insert. Like every setter here, it raises Modified on each assignment.
            internal set { _CrossPntID = value; Modified = true; }
        }

        public int XSectionID
        {
            get { return _XSectionID; }
            set { _XSectionID = value; Modified = true; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; Modified = true; }
        }

        public Distance CLOffset
        {
            get { return _CLOffset; }
            set { _CLOffset = value; Modified = true; }
        }

        public Distance H
        {
            get { return _H; }
            set { _H = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblCrossPnt> list)
        {
            var table = new TblCrossPnt();
            // CrossPntID is left out so the database assigns it; values are bound by parameter
            // name.
            var sql = "INSERT INTO CrossPnt (XSectionID, Name, CLOffset, H) VALUES (@XSectionID, @Name, @CLOffset, @H)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the CrossPntID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            return dbConnection != null && AddToDB(dbConnection, new List<TblCrossPnt>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // Every column is rewritten, XSectionID included, so an update can move a point to
            // another cross section.
            var sql = "UPDATE CrossPnt SET XSectionID = @XSectionID, Name = @Name, CLOffset = @CLOffset, H = @H WHERE CrossPntID = @CrossPntID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _CrossPntID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _CrossPntID);
                // Modified is raised whatever the delete returned, and _CrossPntID keeps its
                // value, so a second call sends the same DELETE.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblCrossPnt ReadFromDB(DBConnection dbConnection, int crossPntID)
        {
            var table = new TblCrossPnt();
            return table.ReadFromDB<TblCrossPnt>(dbConnection, crossPntID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblCrossPnt> SearchDB(DBConnection dbConnection)
        {
            var table = new TblCrossPnt();
            return table.SearchDB<TblCrossPnt>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblCrossPnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblCrossPnt();
            return table.SearchDB<TblCrossPnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblCrossPnt();
            return table.Count<TblCrossPnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int crossPntID)
        {
            var table = new TblCrossPnt();
            // Unlike the instance DeleteFromDB, this passes any key on, including 0.
            return table.DeleteFromDB<TblCrossPnt>(dbConnection, crossPntID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblCrossPnt();
            return table.DeleteFromDB<TblCrossPnt>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblCrossPnt();
            // desc is passed on to the base call with the search condition.
            return table.GetPrimarykeyList<TblCrossPnt>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // Only the UPDATE names @CrossPntID, so the key parameter is declared just for
            // updates.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CrossPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@XSectionID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String);
            // CLOffset and Name are declared without the nullable flag; only H carries it, which
            // matches GetCreateTable.
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CLOffset", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@H", SqlTool.DBItemType.Double, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblCrossPnt>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@CrossPntID", item.CrossPntID);
            SqlTool.SetObject(sqlCommand, "@XSectionID", item.XSectionID);
            SqlTool.SetObject(sqlCommand, "@Name", item.Name);
            SqlTool.SetObject(sqlCommand, "@CLOffset", item.CLOffset);
            SqlTool.SetDistance(sqlCommand, "@H", item.H);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            // Every assignment below goes through a setter and raises Modified, so the reset to
            // false has to come last.
            CrossPntID = SqlTool.GetInt(reader, KeyName, "CrossPntID");
            XSectionID = SqlTool.GetInt(reader, KeyName, "XSectionID");
            Name = SqlTool.GetString(reader, KeyName, "Name");
            CLOffset = SqlTool.GetDistance(reader, KeyName, "CLOffset");
            H = SqlTool.GetDistance(reader, KeyName, "H");
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblCrossPnt>(input);
            // The internal setter raises Modified on the inserted object as it stores the key.
            item.CrossPntID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // The column types and nullable flags repeat those in OnSetupParameters, so a change
            // to one must be made in the other.
            SqlCreate.AddPrimaryKey(ref items, "CrossPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "XSectionID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Name", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "CLOffset", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "H", SqlTool.DBItemType.Double, true);

            // Links XSectionID to the XSection table without naming a referenced column.
            SqlCreate.AddConstraint(ref items, "XSectionID", "XSection");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
