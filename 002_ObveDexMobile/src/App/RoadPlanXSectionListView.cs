/*
 * Lists the design cross-sections of the selected road and handles the row actions on them.
 * SetPopupMenu has to run for a row before PopupMenu is read, because it sets IsRowEditable from
 * that row. Edit and Delete are offered only when the row's cross-section has a shape, that is, a
 * BuildFormID other than 0. IsDelete asks the user to confirm; Delete then removes the composed
 * points, the shapes and the cross-section in one transaction and reloads the shared cross-section
 * list. GetData fills the rows from RoadPlanXSectionData.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／横断：設計横断面の一覧
    /// </summary>
    public class RoadPlanXSectionListView : BaseRoadPlanListView
    {
        public RoadPlanXSectionListView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            this.ViewTitle = Properties.Resources.RoadPlanSubMenu_XSectionData;
        }

        /// <summary>
        /// ポップアップメニュー
        /// </summary>
        public enum PopupMenuItem
        {
            Detail,
            MapItem,
            /// <summary>
            /// MapView has the same value as MapItem, so a selection checked against either name
            /// matches the same menu entry.
            /// </summary>
            MapView = MapItem,
            Delete,
            Edit,
        }

        /// <summary>
        /// ポップアップメニューを返す.
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                List<SelectItemData> menu = new List<SelectItemData>();
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref menu);
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.RoadManagerMap_XSection, PopupMenuItem.MapItem, ref menu);
                // This reads whatever SetPopupMenu stored last: false before it has ever run,
                // otherwise the result for the last row it was given.
                if (IsRowEditable)
                {
                    SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref menu);
                    SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref menu);
                }
                return menu;
            }
        }

        /// <summary>
        /// オプションメニュー
        /// </summary>
        public enum OptionMenuItem
        {
            ExportXSection,
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> menu = new List<SelectItemData>();
                SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.MainMenu_Job_RoadSelect, OptionMenuItem.ExportXSection, ref menu);
                return menu;
            }
        }

        /// <summary>メニューを開いた行の横断に形状がある（編集・削除できる）か</summary>
        private bool IsRowEditable { get; set; }

        /// <summary>
        /// メニューを開いた行に合わせてポップアップメニューを決める
        /// </summary>
        public void SetPopupMenu(ViewDetail item)
        {
            // A null row, a row without SelectItemData, or data that is not XSectionData all leave
            // data null, and the row then counts as not editable.
            XSectionData data = (item != null && item.SelectItemData != null) ? item.SelectItemData.Data as XSectionData : null;
            IsRowEditable = data != null && data.XSection.BuildFormID != 0;
        }

        /// <summary>
        /// 横断面を削除してよいか確かめる
        /// </summary>
        public Task<bool> IsDelete(XSection xSection)
        {
            if (xSection == null)
            {
                // A null cross-section returns an already-completed false task without showing the
                // question.
                return Task.FromResult(false);
            }
            return MesBox.ShowQuestionAsync(Properties.Resources.CommonMessage_DeleteConfirm);
        }

        /// <summary>
        /// 横断面（構成点・形状・横断）を削除する
        /// </summary>
        public bool Delete(XSection xSection)
        {
            // An ID of 0 is treated as nothing stored, so false is returned without opening a
            // transaction.
            if (xSection == null || xSection.XSectionID == 0)
            {
                return false;
            }
            DBConnection db = this.DataCenter.DBConnection;
            try
            {
                db.BeginTransaction();
                // A null shape list becomes an empty list, so a cross-section without shapes still
                // deletes its own row. Composed points are removed by BuildFormID before their
                // shape, and the shapes before the cross-section, so no child row is left behind
                // its parent.
                foreach (DbBuildForm buildForm in DbBuildForm.GetBuildFormListFromDB(db, xSection.XSectionID) ?? new List<DbBuildForm>())
                {
                    DBManager.Tables.TblComposedPnt.DeleteFromDB(db, SqlHelper.MakeID("BuildFormID", buildForm.BuildFormID));
                    DBManager.Tables.TblBuildForm.DeleteFromDB(db, buildForm.BuildFormID);
                }
                DBManager.Tables.TblXSection.DeleteFromDB(db, xSection.XSectionID);
                db.CommitTransaction();
            }
            catch
            {
                // Any failure rolls back every delete made so far and rethrows, so the cached list
                // is not reloaded in that case.
                db.RollBackTransaction();
                throw;
            }
            // The cached list is reloaded only after the commit, so views that index into it see
            // the deletion; a missing logic instance is skipped.
            RoadPlanXSectionData.GetInstance(this.LogicData)?.SetXSectionListAll();
            return true;
        }

        /// <summary>
        /// リストに表示する情報を取得.
        /// </summary>
        /// <returns>true：成功、false：失敗</returns>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            RoadPlanXSectionData logic = RoadPlanXSectionData.GetInstance(data);
            if (logic != null)
            {
                if (viewList != null)
                {
                    viewList.Clear();
                    // Also refreshes XSectionList, which the detail and map views index into.
                    logic.SetViewXSectionListAll(ref viewList);
                }
                // Returns true whenever the logic instance exists, even if viewList was null and
                // no rows were filled.
                return true;
            }
            return false;
        }
    }
}
