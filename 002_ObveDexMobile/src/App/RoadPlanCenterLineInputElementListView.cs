/*
 * Lists the input elements of the center line and offers detail, edit, insert and delete on a row,
 * plus a map of all elements. GetData builds the base rows through the element point data, which
 * also refreshes the cached lists that AddRows and the detail screen index into. With an IP method
 * the rows are a start row built from the first element point, then one row per IP. Otherwise
 * there is one row per element point. Deleting an IP goes through IPInputTool. Deleting an element
 * point joins the neighbouring elements and recalculates the alignment by its method.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 道路管理／計画／中心線：入力要素の一覧
    /// </summary>
    public class RoadPlanCenterLineInputElementListView : BaseListView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RoadPlanCenterLineInputElementListView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            this.ViewTitle = Properties.Resources.RoadPlanSubMenu_CenterLineData;
        }

        /// <summary>
        /// ポップアップメニュー
        /// </summary>
        public enum PopupMenuItem
        {
            Detail,
            Delete,
            Edit,
            Insert,
        }

        /// <summary>
        /// ポップアップメニューを返す.
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                // The items carry their enum values, so the order shown here (Detail, Edit,
                // Insert, Delete) differs from the order the enum declares.
                List<SelectItemData> menu = new List<SelectItemData>();
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Detail, PopupMenuItem.Detail, ref menu);
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref menu);
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Insert, PopupMenuItem.Insert, ref menu);
                SelectItemData.AddMenuItem<PopupMenuItem>(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref menu);
                return menu;
            }
        }

        /// <summary>
        /// オプションメニュー
        /// </summary>
        public enum OptionMenuItem
        {
            MapAll,
        }

        /// <summary>
        /// オプションメニューを返す.
        /// </summary>
        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                List<SelectItemData> menu = new List<SelectItemData>();
                SelectItemData.AddMenuItem<OptionMenuItem>(Properties.Resources.RoadManagerRoad_ElemMap, OptionMenuItem.MapAll, ref menu);
                return menu;
            }
        }

        /// <summary>
        /// 始点（要素点）が入力済みか
        /// </summary>
        public bool IsExsitElementPnt
        {
            // A new CenterLineTool is built on every read, so the check reflects the current
            // stored state.
            get { return Util.Find(new CenterLineTool(this.DataCenter).ElementPntList, 0) != null; }
        }

        /// <summary>
        /// 始点の前には挿入できないことを知らせる
        /// </summary>
        public void ShowWarningMessage()
        {
            // Only shows the message. Callers decide when an insert before the start is refused.
            MesBox.ShowWarning(Properties.Resources.RoadPlanMessage_CannotInsertBeginning);
        }

        /// <summary>
        /// IP を確認のうえ削除して線形を作り直す（始点は削除できません）
        /// </summary>
        public async Task<bool> DeleteIPData(DbPI pi)
        {
            if (pi == null)
            {
                return false;
            }
            // PI_ID 0 marks the start row, which AddRows builds as a new DbPI without setting an
            // ID, so it cannot be deleted.
            if (pi.PI_ID == 0)
            {
                MesBox.ShowWarning(Properties.Resources.RoadPlanMessage_CannotDeleteBeginning);
                return false;
            }
            // Nothing is changed unless the user confirms, and a cancel returns false.
            if (!await MesBox.ShowQuestionAsync(Properties.Resources.CommonMessage_DeleteConfirm))
            {
                return false;
            }
            return await IPInputTool.DeleteIP(new CenterLineTool(this.DataCenter), pi);
        }

        /// <summary>
        /// 要素点（とそこで終わる要素）を確認のうえ削除して線形を計算し直す（始点は削除できません）
        /// 次の要素は削除した要素の始点から始まります。
        /// </summary>
        public async Task<bool> DeleteElemData(DbElementPnt elemPnt, int index)
        {
            if (elemPnt == null)
            {
                return false;
            }
            // Row index 0 is the start point, which cannot be deleted.
            if (index <= 0)
            {
                MesBox.ShowWarning(Properties.Resources.RoadPlanMessage_CannotDeleteBeginning);
                return false;
            }
            if (!await MesBox.ShowQuestionAsync(Properties.Resources.CommonMessage_DeleteConfirm))
            {
                return false;
            }
            CenterLineTool tool = new CenterLineTool(this.DataCenter);
            // The element that ends at this point is removed along with the point. If there is
            // none, nothing is deleted and false is returned.
            DbGmElement gm = tool.GmElementList.Find(g => g.EndPntID == elemPnt.ElementPntID);
            if (gm == null)
            {
                return false;
            }
            // The list is copied, so the removal does not touch tool.GmElementList. The element
            // objects inside are shared, though, so the StartPntID change below applies to the
            // tool's element as well.
            List<DbGmElement> list = new List<DbGmElement>(tool.GmElementList);
            int i = list.IndexOf(gm);
            DbGmElement next = Util.Find(list, i + 1);
            if (next != null)
            {
                // Example: with E1 running P0→P1 and E2 running P1→P2, deleting P1 removes E1 and
                // makes E2 start at P0. When the last point is deleted there is no next element,
                // and E1 is simply dropped.
                next.StartPntID = gm.StartPntID;
            }
            list.RemoveAt(i);
            // The elements are rewritten before the point is deleted, and the tool is reloaded
            // before recalculating, so the calculation sees both changes.
            tool.RewriteGmElements(list);
            DbElementPnt.DeleteFromDB(this.DataCenter.DBConnection, elemPnt.ElementPntID, true);
            tool.Reload();
            // Bearing and distance alignments use their own calculation, and every other method
            // uses the element calculation. The result is the method's return value.
            return (tool.Horizontal.Method == HorizontalMethod.BearingDist)
                ? BearingDistCalc.CalcCenterLine(tool)
                : ElementCalc.CalcCenterLine(tool);
        }

        /// <summary>
        /// リストに表示する情報を取得.
        /// </summary>
        /// <returns>true：成功、false：失敗</returns>
        protected override bool GetData(BaseLogicData data, ref List<BaseViewObject> viewList)
        {
            RoadPlanCenterLineElementData logic = RoadPlanCenterLineElementData.GetInstance(data);
            if (logic != null)
            {
                if (viewList != null)
                {
                    viewList.Clear();
                    // Also refreshes ElementPntList, which the detail view indexes into.
                    List<BaseViewObject> rows = new List<BaseViewObject>();
                    logic.SetViewElementPntList(ref rows);
                    // The return value of SetViewElementPntList is not checked. If it fails, rows
                    // is empty and the non-IP branch adds nothing.
                    AddRows(logic, rows, ref viewList);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// IP法は始点と IP の行（始点は PI_ID 0）、それ以外は要素点と要素の行にする
        /// </summary>
        private void AddRows(RoadPlanCenterLineElementData logic, List<BaseViewObject> rows, ref List<BaseViewObject> viewList)
        {
            DbHorizontal horizontal = this.DataCenter.Horizontal;
            bool isIP = horizontal != null &&
                (horizontal.Method == HorizontalMethod.IPCoord || horizontal.Method == HorizontalMethod.IPAngDist);
            if (!isIP)
            {
                for (int i = 0; i < rows.Count; i++)
                {
                    // Row i was built from ElementPntList[i] in the same order, so the indexes
                    // line up.
                    DbElementPnt pnt = logic.ElementPntList[i];
                    // This is null for the start point, which ends no element.
                    DbGmElement gm = logic.GmElemList.Find(g => g.EndPntID == pnt.ElementPntID);
                    ViewDetail row = (ViewDetail)rows[i];
                    viewList.Add(new ViewGmElemList(gm, pnt, row.TextMain, row.TextSub));
                }
                return;
            }
            DbElementPnt bp = Util.Find(logic.ElementPntList, 0);
            if (bp == null)
            {
                return;
            }
            // A fresh DbPI stands for the start row. It carries only the start point's name and
            // coordinates.
            var start = new DbPI();
            start.PointCtrl.PointName = bp.PointCtrl.PointName;
            start.CoordValue = bp.CoordValue;
            viewList.Add(new ViewIPList(start, bp.PointCtrl.PointName, Properties.Resources.RoadManagerRoad_StartPrimePoint));
            CenterLineTool tool = new CenterLineTool(this.DataCenter);
            // One row per IP, in alignment order. The detail screen maps row n to position n - 1
            // of the same ordered list.
            foreach (DbPI pi in IPCalc.GetOrderedPIList(tool))
            {
                IPCalc.IPCurve curve = IPCalc.GetIPCurve(tool.GmElementList, pi.PI_ID);
                // An IP whose radius is 0 or less is labelled as a straight line. Otherwise the
                // row shows the radius label followed by the formatted radius.
                string sub = (curve.R > 0.0)
                    ? string.Format("{0}:{1}", Properties.Resources.CommonRoad_Radius, AppResources.ToString((Distance)curve.R))
                    : Properties.Resources.RoadManagerRoad_Line;
                viewList.Add(new ViewIPList(pi, pi.PointCtrl.PointName, sub));
            }
        }
    }
}
