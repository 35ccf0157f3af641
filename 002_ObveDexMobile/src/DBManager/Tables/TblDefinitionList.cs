using System.Collections.Generic;

namespace ObveDex.Mobile.DBManager.Tables
{
    /// <summary>
    /// The DefinitionList table: one row per Term with its value (integer, double or text). The
    /// job settings (TblJobInfo, JobInfo, JobVersion) and, in the registration database, the
    /// settings kept by DbRegistry live in it. This class owns the table definition and lists
    /// every row.
    /// </summary>
    public class TblDefinitionList : TblJobInfo
    {
        /// <summary>
        /// All rows in key order; null when the table is empty.
        /// </summary>
        public static List<TblDefinitionList> SearchDB(DBConnection dbConnection)
        {
            var table = new TblDefinitionList();
            return table.SearchDB<TblDefinitionList>(dbConnection, null, table.GetOrderCommandUp());
        }

        #region For Sql Create

        internal static string GetCreateTable(DBConnection.DataBaseType type)
        {
            var items = new List<SqlCreate>();
            SqlCreate.AddPrimaryKey(ref items, "DefinitionID", SqlTool.DBItemType.Int);
            SqlCreate.AddItem(ref items, "Term", SqlTool.DBItemType.String, 256, false, true);
            SqlCreate.AddItem(ref items, "IntData", SqlTool.DBItemType.Int, true);
            SqlCreate.AddItem(ref items, "DoubleData", SqlTool.DBItemType.Double, true);
            SqlCreate.AddItem(ref items, "TextData", SqlTool.DBItemType.String, true);
            return SqlCreate.GetCreateTable(KEYNAME, items, type);
        }
        #endregion
    }
}
