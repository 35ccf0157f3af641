/*
 * Maps one row of the TemplatePnt table between an object and the database. Every property setter
 * raises Modified, and OnReadFromDB clears it after loading. The static methods build a throwaway
 * instance to reach the inherited BaseTables operations, and the instance AddToDB, UpdateToDB and
 * DeleteFromDB route through them. The overrides declare and fill the parameters for the
 * hand-written INSERT and UPDATE strings, read a row back and store the key of a fresh insert.
 * GetCreateTable lists the same five columns and ties each point to its template.
 */
using System.Collections.Generic;
using System.Data.Common;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one point of a build form template: its name, its offset from the centre line
    /// (negative to the left) and its height relative to the centre.
    /// </summary>
    public class TblTemplatePnt : BaseTables
    {
        /// <summary>
        /// Table name given to the base constructor and to GetCreateTable; the INSERT and UPDATE
        /// strings spell the same name out, so a rename must change both.
        /// </summary>
        public const string KEYNAME = "TemplatePnt";

        #region Fields

        /// <summary>
        /// Zero until the row is inserted or read; the instance DeleteFromDB treats 0 as a row
        /// never stored.
        /// </summary>
        private int _TemplatePntID;//主キー

        /// <summary>
        /// Tied to the BuildFormTemplate table by the constraint in GetCreateTable.
        /// </summary>
        private int _TemplateID;

        private string _Name;

        private Distance _CLOffset;

        /// <summary>
        /// The only column here declared nullable, both as a parameter and in GetCreateTable;
        /// CLOffset is not.
        /// </summary>
        private Distance _H;
        #endregion

        #region Constructors

        /// <summary>
        /// The assignments go through the setters, so a new instance starts with Modified raised.
        /// </summary>
        public TblTemplatePnt()
            : base(KEYNAME, "TemplatePntID")
        {
            TemplatePntID = 0;
            TemplateID = 0;
            Name = string.Empty;
            CLOffset = Distance.DataEmpty;
            H = Distance.DataEmpty;
        }
        #endregion

        #region Properties
        public int TemplatePntID
        {
            get { return _TemplatePntID; }
            // Internal setter: only code in this assembly, such as OnReadFromDB and
            // OnSetupLastIndentity, assigns the key.
            internal set { _TemplatePntID = value; Modified = true; }
        }

        public int TemplateID
        {
            get { return _TemplateID; }
            set { _TemplateID = value; Modified = true; }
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

        public static bool AddToDB(DBConnection dbConnection, List<TblTemplatePnt> list)
        {
            var table = new TblTemplatePnt();
            // The key column is left out because the database assigns it; the placeholders must
            // match the names OnSetupParameters declares when isUpdate is false.
            var sql = "INSERT INTO TemplatePnt (TemplateID, Name, CLOffset, H) VALUES (@TemplateID, @Name, @CLOffset, @H)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the TemplatePntID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // Short-circuits: with a null connection nothing is sent and false comes back.
            return dbConnection != null && AddToDB(dbConnection, new List<TblTemplatePnt>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // TemplatePntID in the WHERE clause is the one parameter OnSetupParameters adds only
            // for updates.
            var sql = "UPDATE TemplatePnt SET TemplateID = @TemplateID, Name = @Name, CLOffset = @CLOffset, H = @H WHERE TemplatePntID = @TemplatePntID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _TemplatePntID > 0)
            {
                bool ret = DeleteFromDB(dbConnection, _TemplatePntID);
                // Modified is raised whatever the delete returned, so the object no longer carries
                // the cleared state OnReadFromDB leaves.
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblTemplatePnt ReadFromDB(DBConnection dbConnection, int templatePntID)
        {
            var table = new TblTemplatePnt();
            // Loads the row with this key, filling a new object through OnReadFromDB.
            return table.ReadFromDB<TblTemplatePnt>(dbConnection, templatePntID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblTemplatePnt> SearchDB(DBConnection dbConnection)
        {
            var table = new TblTemplatePnt();
            return table.SearchDB<TblTemplatePnt>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblTemplatePnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblTemplatePnt();
            // Both conditions go to the base as given; the parameterless overload passes null and
            // GetOrderCommandUp.
            return table.SearchDB<TblTemplatePnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblTemplatePnt();
            return table.Count<TblTemplatePnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int templatePntID)
        {
            var table = new TblTemplatePnt();
            return table.DeleteFromDB<TblTemplatePnt>(dbConnection, templatePntID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblTemplatePnt();
            return table.DeleteFromDB<TblTemplatePnt>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblTemplatePnt();
            // Returns only key values of the matching rows; desc selects the reverse order.
            return table.GetPrimarykeyList<TblTemplatePnt>(dbConnection, searchCondition, desc);
        }

        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            // The key parameter comes first and only for an update, so an insert declares 4
            // parameters and an update 5.
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TemplatePntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@TemplateID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@Name", SqlTool.DBItemType.String);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@CLOffset", SqlTool.DBItemType.Double);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@H", SqlTool.DBItemType.Double, true);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            var item = TConverter<T, TblTemplatePnt>(input);
            // Values go in under the names OnSetupParameters declared, with the same isUpdate rule
            // for the key.
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@TemplatePntID", item.TemplatePntID);
            SqlTool.SetObject(sqlCommand, "@TemplateID", item.TemplateID);
            SqlTool.SetObject(sqlCommand, "@Name", item.Name);
            SqlTool.SetObject(sqlCommand, "@CLOffset", item.CLOffset);
            // H goes through SetDistance, the typed setter, and its parameter is the only one here
            // declared nullable.
            SqlTool.SetDistance(sqlCommand, "@H", item.H);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            TemplatePntID = SqlTool.GetInt(reader, KeyName, "TemplatePntID");
            TemplateID = SqlTool.GetInt(reader, KeyName, "TemplateID");
            Name = SqlTool.GetString(reader, KeyName, "Name");
            CLOffset = SqlTool.GetDistance(reader, KeyName, "CLOffset");
            H = SqlTool.GetDistance(reader, KeyName, "H");
            // Cleared last because each setter above raised it, so a row just read starts
            // unmodified.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblTemplatePnt>(input);
            // Writes the identity the connection reports after an insert into the inserted item;
            // this is how AddToDB hands back TemplatePntID.
            item.TemplatePntID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            // Column names and types mirror OnSetupParameters, including H as the single nullable
            // column.
            SqlCreate.AddPrimaryKey(ref items, "TemplatePntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "TemplateID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Name", SqlTool.DBItemType.String);
            SqlCreate.AddItem(ref items, "CLOffset", SqlTool.DBItemType.Double);
            SqlCreate.AddItem(ref items, "H", SqlTool.DBItemType.Double, true);

            // Ties TemplateID to the BuildFormTemplate table, so each point belongs to a stored
            // template.
            SqlCreate.AddConstraint(ref items, "TemplateID", "BuildFormTemplate");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
