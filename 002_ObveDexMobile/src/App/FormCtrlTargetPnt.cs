/*
 * Wraps stored composed points of form-control targets. One loader selects them by target ID
 * through DbFormCtrlTargetPnt. The other searches the table by build form ID, sorted by
 * FormCtrlTargetPntID ascending. Both return null when the database layer gives null, and
 * otherwise one wrapper per row in the order returned.
 */
using System.Collections.Generic;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 出来形管理対象の構成点
    /// </summary>
    public class FormCtrlTargetPnt
    {
        public FormCtrlTargetPnt(DbFormCtrlTargetPnt dbFormCtrlTargetPnt)
        {
            this.DbFormCtrlTargetPnt = dbFormCtrlTargetPnt;
        }

        /// <summary>
        /// DB情報
        /// </summary>
        public DbFormCtrlTargetPnt DbFormCtrlTargetPnt { get; private set; }

        /// <summary>
        /// 管理対象ID
        /// </summary>
        public int FormCtrlTargetID { get { return this.DbFormCtrlTargetPnt.FormCtrlTargetID; } }

        /// <summary>
        /// 構成点ID
        /// </summary>
        public int ComposedPntID { get { return this.DbFormCtrlTargetPnt.ComposedPntID; } }

        /// <summary>
        /// 管理対象の構成点を取得する (無いときはnull)
        /// </summary>
        public static List<FormCtrlTargetPnt> GetFormCtrlTargetPntListFromDB(DBConnection dbConnection, int formCtrlTargetID)
        {
            return Convert(DbFormCtrlTargetPnt.GetFormCtrlTargetPntListFromDB(dbConnection, formCtrlTargetID));
        }

        /// <summary>
        /// 形状に属する全ての管理対象の構成点を取得する (無いときはnull)
        /// </summary>
        public static List<FormCtrlTargetPnt> GetFormCtrlTargetPntListBuildFormIDFromDB(DBConnection dbConnection, int buildFormID)
        {
            // The condition on BuildFormID is built by SqlHelper.MakeID, so the result spans every
            // target within that build form.
            List<DBManager.Tables.TblFormCtrlTargetPnt> list = DBManager.Tables.TblFormCtrlTargetPnt.SearchDB(dbConnection, SqlHelper.MakeID("BuildFormID", buildFormID), "FormCtrlTargetPntID ASC");
            if (list == null)
            {
                return null;
            }
            return list.ConvertAll(input => new FormCtrlTargetPnt(new DbFormCtrlTargetPnt(input)));
        }

        /// <summary>
        /// A null list stays null rather than becoming empty, so callers can tell "no result" from
        /// "no points".
        /// </summary>
        private static List<FormCtrlTargetPnt> Convert(List<DbFormCtrlTargetPnt> list)
        {
            if (list == null)
            {
                return null;
            }
            return list.ConvertAll(input => new FormCtrlTargetPnt(input));
        }
    }
}
