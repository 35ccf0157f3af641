/*
 * Builds the check list for the coordinate delete screen from the job's coordinate list.
 * SetDeleteCoordList flattens four of CoordinateControlList's sub-lists into fresh
 * DbCheckCoordinate entries. ClearDeleteCoordList, called from Clear, resets the list to empty.
 */
using System.Collections.Generic;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標の削除画面の一覧
    /// </summary>
    public partial class DataCenter
    {
        /// <summary>
        /// 削除できる座標の一覧（チェック状態付き）
        /// </summary>
        public List<DbCheckCoordinate> CoordinateDeletelList { get; private set; }

        /// <summary>
        /// 座標の一覧（制御点・測設点・非表示の測設点・未定義点）から削除できる座標の一覧を作り直す
        /// </summary>
        /// <returns>作り直した場合は true（座標の一覧が無い場合は false）</returns>
        public bool SetDeleteCoordList()
        {
            CoordinateControlList list = this.CoordinateControlList;
            if (list == null)
            {
                return false;
            }
            List<DbCheckCoordinate> result = new List<DbCheckCoordinate>();
            // The order is CC, SS, UVSS, UDF, and each call wraps the coordinates anew, so earlier
            // check states are discarded.
            AddDeleteCoord(list.ListCC, result);
            AddDeleteCoord(list.ListSS, result);
            AddDeleteCoord(list.ListUVSS, result);
            AddDeleteCoord(list.ListUDF, result);
            this.CoordinateDeletelList = result;
            return true;
        }

        private static void AddDeleteCoord(List<DbCoordinate> source, List<DbCheckCoordinate> result)
        {
            // A missing sub-list just adds nothing.
            if (source == null)
            {
                return;
            }
            foreach (DbCoordinate coord in source)
            {
                result.Add(new DbCheckCoordinate(coord));
            }
        }

        partial void ClearDeleteCoordList()
        {
            // The list is set to empty rather than null, so after construction readers never see
            // null.
            this.CoordinateDeletelList = new List<DbCheckCoordinate>();
        }
    }
}
