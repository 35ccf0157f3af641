/*
 * Maps the FormCtrlTargetPnt table onto a row object whose four integer columns tie a form-control
 * target to a composed point and to a build form. Property setters mark the row as changed, and
 * the static methods each build a throwaway instance so the inherited generic helpers get this
 * table's name and key column. INSERT and UPDATE texts have their placeholders declared by
 * OnSetupParameters and filled by OnSetupDatas, with the key parameter only for UPDATE.
 * OnReadFromDB loads a row and clears the change flag, and GetCreateTable yields the CREATE TABLE
 * text with links to FormCtrlTarget, BuildForm and ComposedPnt.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// Row class for one composed point (ComposedPntID) of a form-control target, with the build form
    /// the point belongs to, so the targets of one build form can be found.
    /// </summary>
    public class TblFormCtrlTargetPnt : BaseTables
    {
        /// <summary>
        /// Table name passed to the base constructor and to GetCreateTable; it must match the name
        /// in the INSERT and UPDATE texts.
        /// </summary>
        public const string KEYNAME = "FormCtrlTargetPnt";

        #region Fields

        /// <summary>
        /// Database-assigned key; 0 until the row is stored, and the instance DeleteFromDB leaves a
        /// row with key 0 alone.
        /// </summary>
        private int _FormCtrlTargetPntID;//主キー

        /// <summary>
        /// Target this point belongs to, linked to the FormCtrlTarget table in GetCreateTable.
        /// </summary>
        private int _FormCtrlTargetID;

        /// <summary>
        /// Build form of the point, linked to the BuildForm table.
        /// </summary>
        private int _BuildFormID;

        /// <summary>
        /// Composed point itself, linked to the ComposedPnt table.
        /// </summary>
        private int _ComposedPntID;
        #endregion

        #region Constructors

        /// <summary>
        /// All four values start at 0 through their setters, so a new row starts with Modified set.
        /// </summary>
        public TblFormCtrlTargetPnt()
            : base(KEYNAME, "FormCtrlTargetPntID")
        {
            FormCtrlTargetPntID = 0;
            FormCtrlTargetID = 0;
            BuildFormID = 0;
            ComposedPntID = 0;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The setter is internal, so the key is set only inside this assembly, by OnReadFromDB and
        /// OnSetupLastIndentity.
        /// </summary>
        public int FormCtrlTargetPntID
        {
            get { return _FormCtrlTargetPntID; }
            internal set { _FormCtrlTargetPntID = value; Modified = true; }
        }

        public int FormCtrlTargetID
        {
            get { return _FormCtrlTargetID; }
            set { _FormCtrlTargetID = value; Modified = true; }
        }

        public int BuildFormID
        {
            get { return _BuildFormID; }
            set { _BuildFormID = value; Modified = true; }
        }

        public int ComposedPntID
        {
            get { return _ComposedPntID; }
            set { _ComposedPntID = value; Modified = true; }
        }
        #endregion

        #region Operations

        public static bool AddToDB(DBConnection dbConnection, List<TblFormCtrlTargetPnt> list)
        {
            var table = new TblFormCtrlTargetPnt();
            // Only the three link columns are inserted; the key comes from the database and is
            // copied back by OnSetupLastIndentity.
            var sql = "INSERT INTO FormCtrlTargetPnt (FormCtrlTargetID, BuildFormID, ComposedPntID) VALUES (@FormCtrlTargetID, @BuildFormID, @ComposedPntID)";
            return table.AddToDB(dbConnection, list, sql);
        }

        /// <summary>
        /// Inserts this row; it takes the FormCtrlTargetPntID the database assigns.
        /// </summary>
        public bool AddToDB(DBConnection dbConnection)
        {
            // A null connection gives false without a database call; otherwise this row goes
            // through the batch insert as a one-item list.
            return dbConnection != null && AddToDB(dbConnection, new List<TblFormCtrlTargetPnt>(1) { this });
        }

        public bool UpdateToDB(DBConnection dbConnection)
        {
            // All three link columns are rewritten from the current properties, matched by the key
            // in the WHERE clause.
            var sql = "UPDATE FormCtrlTargetPnt SET FormCtrlTargetID = @FormCtrlTargetID, BuildFormID = @BuildFormID, ComposedPntID = @ComposedPntID WHERE FormCtrlTargetPntID = @FormCtrlTargetPntID";
            return UpdateToDB(dbConnection, sql);
        }

        /// <summary>
        /// Deletes this row; a row without a key (0) is left alone and gives false.
        /// </summary>
        public bool DeleteFromDB(DBConnection dbConnection)
        {
            if (dbConnection != null && _FormCtrlTargetPntID > 0)
            {
                // Deletes by key through the static overload; Modified is set whatever it returns,
                // and the key field is not reset.
                bool ret = DeleteFromDB(dbConnection, _FormCtrlTargetPntID);
                Modified = true;
                return ret;
            }
            return false;
        }

        public static TblFormCtrlTargetPnt ReadFromDB(DBConnection dbConnection, int formCtrlTargetPntID)
        {
            var table = new TblFormCtrlTargetPnt();
            return table.ReadFromDB<TblFormCtrlTargetPnt>(dbConnection, formCtrlTargetPntID);
        }

        /// <summary>
        /// Every row in key order; null when there is none.
        /// </summary>
        public static List<TblFormCtrlTargetPnt> SearchDB(DBConnection dbConnection)
        {
            var table = new TblFormCtrlTargetPnt();
            // Ascending key order from GetOrderCommandUp, with no search condition.
            return table.SearchDB<TblFormCtrlTargetPnt>(dbConnection, null, table.GetOrderCommandUp());
        }

        public static List<TblFormCtrlTargetPnt> SearchDB(DBConnection dbConnection, string searchCondition, string orderCondition)
        {
            var table = new TblFormCtrlTargetPnt();
            return table.SearchDB<TblFormCtrlTargetPnt>(dbConnection, searchCondition, orderCondition);
        }

        public static int Count(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblFormCtrlTargetPnt();
            return table.Count<TblFormCtrlTargetPnt>(dbConnection, searchCondition);
        }

        public static bool DeleteFromDB(DBConnection dbConnection, int formCtrlTargetPntID)
        {
            var table = new TblFormCtrlTargetPnt();
            return table.DeleteFromDB<TblFormCtrlTargetPnt>(dbConnection, formCtrlTargetPntID);
        }

        /// <summary>
        /// Removes the rows matching searchCondition (all rows for null); returns the number removed.
        /// </summary>
        public static int DeleteFromDB(DBConnection dbConnection, string searchCondition)
        {
            var table = new TblFormCtrlTargetPnt();
            return table.DeleteFromDB<TblFormCtrlTargetPnt>(dbConnection, searchCondition);
        }

        public static List<int> GetPrimarykeyList(DBConnection dbConnection, string searchCondition, bool desc)
        {
            var table = new TblFormCtrlTargetPnt();
            // desc chooses descending key order instead of ascending.
            return table.GetPrimarykeyList<TblFormCtrlTargetPnt>(dbConnection, searchCondition, desc);
        }

        /// <summary>
        /// All four parameters are Int and none gets the nullable flag, matching GetCreateTable;
        /// the key parameter exists only for the UPDATE text.
        /// </summary>
        protected override void OnSetupParameters(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate)
        {
            if (isUpdate) SqlTool.SetParameters(dbConnection, ref sqlCommand, "@FormCtrlTargetPntID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@FormCtrlTargetID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@BuildFormID", SqlTool.DBItemType.Int);
            SqlTool.SetParameters(dbConnection, ref sqlCommand, "@ComposedPntID", SqlTool.DBItemType.Int);
        }

        protected override void OnSetupDatas<T>(DBConnection dbConnection, ref DbCommand sqlCommand, bool isUpdate, T input)
        {
            // TConverter gives the generic input as this row type, so the command can be refilled
            // for each item of a batch.
            var item = TConverter<T, TblFormCtrlTargetPnt>(input);
            if (isUpdate) SqlTool.SetObject(sqlCommand, "@FormCtrlTargetPntID", item.FormCtrlTargetPntID);
            SqlTool.SetObject(sqlCommand, "@FormCtrlTargetID", item.FormCtrlTargetID);
            SqlTool.SetObject(sqlCommand, "@BuildFormID", item.BuildFormID);
            SqlTool.SetObject(sqlCommand, "@ComposedPntID", item.ComposedPntID);
        }

        internal override void OnReadFromDB(DbDataReader reader)
        {
            FormCtrlTargetPntID = SqlTool.GetInt(reader, KeyName, "FormCtrlTargetPntID");
            FormCtrlTargetID = SqlTool.GetInt(reader, KeyName, "FormCtrlTargetID");
            BuildFormID = SqlTool.GetInt(reader, KeyName, "BuildFormID");
            ComposedPntID = SqlTool.GetInt(reader, KeyName, "ComposedPntID");
            // Cleared last because each setter above sets Modified while the row loads.
            Modified = false;
        }

        protected override void OnSetupLastIndentity<T>(DBConnection dbConnection, T input)
        {
            var item = TConverter<T, TblFormCtrlTargetPnt>(input);
            // The key from GetLastIndentity becomes the FormCtrlTargetPntID of the item just
            // inserted.
            item.FormCtrlTargetPntID = BaseTables.GetLastIndentity(dbConnection);
        }
        #endregion

        #region For Sql Create

        /// <summary>
        /// Column order and types follow OnSetupParameters; a new column needs the same change in
        /// both SQL texts, both setup methods and OnReadFromDB.
        /// </summary>
        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "FormCtrlTargetPntID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "FormCtrlTargetID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "BuildFormID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "ComposedPntID", SqlTool.DBItemType.Int);

            // Three links, one for each foreign column: target, build form and composed point.
            SqlCreate.AddConstraint(ref items, "FormCtrlTargetID", "FormCtrlTarget");
            SqlCreate.AddConstraint(ref items, "BuildFormID", "BuildForm");
            SqlCreate.AddConstraint(ref items, "ComposedPntID", "ComposedPnt");
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
