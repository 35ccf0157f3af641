/*
 * Coordinate editing list showing every coordinate of the job. It adds a popup menu with add, edit
 * and delete, plus a bulk-delete option. IsEditData and DeleteData both refuse design-source
 * coordinates with a warning. DeleteData also asks for confirmation before calling
 * CoordinateControl.DeleteCoordinate. CheckDeletableCoordinate builds the DataCenter's delete list
 * and reports whether it has any entries.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 座標編集の一覧画面：ジョブの全座標を表示し、編集・削除を受け付けます
    /// </summary>
    public class CoordEditListView : CoordSelectListAllView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CoordEditListView(DataCenter dataCenter)
            : base(dataCenter)
        {
        }

        /// <summary>
        /// ポップアップメニュー（行の座標の追加・編集・削除）
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // A new list is built on each read, in the fixed order Add, Edit, Delete.
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Add, PopupMenuItem.Add, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref list);
                return list;
            }
        }

        /// <summary>
        /// オプションメニュー（座標の一括削除を加える）
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                // The base options are kept and bulk delete is appended after them.
                List<SelectItemData> list = base.OptionMenuDatas;
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Deletes, OptionMenuItem.Delete, ref list);
                return list;
            }
        }

        /// <summary>
        /// 編集できる座標か（設計データは編集できません）
        /// </summary>
        public bool IsEditData(SurveyCoordinate coordinate)
        {
            if (coordinate == null)
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_SelectData);
                return false;
            }
            if (coordinate.DataSource == SurveyCoordinate.DataSourceT.Design)
            {
                MesBox.ShowWarning(Properties.Resources.DataOperationMessage_NotPermitEditDesignData);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 座標を確認のうえ削除する
        /// </summary>
        /// <returns>true:削除した、false:削除しなかった、null:座標が無い</returns>
        public async Task<bool?> DeleteData(SurveyCoordinate coordinate)
        {
            if (coordinate == null)
            {
                // Null, rather than false, tells the caller there was no coordinate at all, as
                // distinct from a refusal or a cancelled deletion.
                return null;
            }
            if (coordinate.DataSource == SurveyCoordinate.DataSourceT.Design)
            {
                MesBox.ShowWarning(Properties.Resources.DataOperationMessage_NotPermitDesignData);
                return false;
            }
            // Answering no returns false without touching the database.
            if (!await MesBox.ShowQuestionAsync(Properties.Resources.CommonMessage_DeleteConfirm))
            {
                return false;
            }
            // The result is whatever DeleteCoordinate reports.
            return CoordinateControl.DeleteCoordinate(DataCenter, coordinate.CoordID);
        }

        /// <summary>
        /// 削除できる座標があるか（削除画面の一覧も作ります）
        /// </summary>
        public bool CheckDeletableCoordinate()
        {
            // SetDeleteCoordList must succeed first; Count is read only when it does, and either
            // failure shows the no-deletable-data warning.
            if (DataCenter.SetDeleteCoordList() && DataCenter.CoordinateDeletelList.Count > 0)
            {
                return true;
            }
            MesBox.ShowWarning(Properties.Resources.DataOperationMessage_NoDeletableData);
            return false;
        }
    }
}
