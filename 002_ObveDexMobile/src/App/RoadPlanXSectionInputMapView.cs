/*
 * Cross-section input screen that draws the section; tapping a composed point selects it and opens
 * a popup menu to edit, delete or insert. OnCadControlDrawBase keeps the CAD control and redraws
 * the whole section from XSection, and OnSetEntitySelected maps the tapped entity back to a
 * composed point index. Delete removes the selected point after confirmation and redraws through
 * the kept control. DoWork saves the section through XSectionInputTool. Index is reset to -1 when
 * a tap misses and after a delete.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using ObveDex.Mobile.Cad;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断面の入力（横断図）：構成点を選んで編集・削除・挿入し、記録で横断面を格納します。
    /// </summary>
    public class RoadPlanXSectionInputMapView : BaseXSectionCadControlSelectComposedPntMapView
    {
        /// <summary>
        /// ポップアップメニュー（選んだ構成点）
        /// </summary>
        public new enum PopupMenuItem
        {
            Edit,
            Delete,
            Insert,
        }

        /// <summary>
        /// オプションメニュー
        /// </summary>
        public enum OptionMenuItem
        {
            Offset,
        }

        public RoadPlanXSectionInputMapView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data)
        {
            // The top list holds one row, the section name, whose value InitializeView fills.
            ViewList = new List<BaseViewObject>();
            ViewTitle = Properties.Resources.RoadPlanXSection_TitleInput;
            LayoutType = LayoutType.Normal;
            ViewListTop = new List<BaseViewObject>();
            ViewXSectionName = new ViewDetail();
            ViewXSectionName.TextMain = Properties.Resources.CommonRoad_XSectionName;
            ViewListTop.Add(ViewXSectionName);
            Index = -1;
        }

        public ViewDetail ViewXSectionName { get; private set; }

        /// <summary>選んだ構成点の番号（選んでいないときは -1）</summary>
        public new int Index { get; private set; }

        /// <summary>格納する横断（形状の ID があれば編集）か、構成点があるか</summary>
        public bool IsEditXSection
        {
            // True only when a section with at least one composed point exists; DoWork refuses to
            // save otherwise.
            get { return XSection != null && XSection.ComposedPoints != null && XSection.ComposedPoints.Count > 0; }
        }

        /// <summary>
        /// Kept from the last draw so Delete can redraw; set to null by OnDeleteLayer.
        /// </summary>
        private CadControl CadControl { get; set; }

        /// <summary>
        /// Built anew on each read, in the order Edit, Delete, Insert.
        /// </summary>
        public override List<SelectItemData> PopupMenu
        {
            get
            {
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Edit, PopupMenuItem.Edit, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Delete, PopupMenuItem.Delete, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_Insert, PopupMenuItem.Insert, ref list);
                return list;
            }
        }

        public override List<SelectItemData> OptionMenuDatas
        {
            get
            {
                var list = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.RoadPlanXSection_MenuItemOffset, OptionMenuItem.Offset, ref list);
                return list;
            }
        }

        /// <summary>
        /// 入力する横断を表示する（形状の ID は確認のためだけに使います）
        /// </summary>
        public void InitializeView(int buildFormID)
        {
            // Clears any earlier point selection and shows the section name, or an empty string
            // when there is no section.
            Index = -1;
            ViewXSectionName.TextData = (XSection != null) ? XSection.Name : string.Empty;
        }

        protected override bool GetData(BaseLogicData data, int index, ref List<BaseViewObject> viewList)
        {
            // The screen has data only when a section is set.
            return XSection != null;
        }

        public override void OnCadControlDrawBase(CadControl cadControl)
        {
            CadControl = cadControl;
            XSectionCadControl xsecControl = cadControl as XSectionCadControl;
            if (xsecControl != null && XSection != null)
            {
                // All entities are removed before drawing, so after a delete the removed point is
                // not left on screen.
                xsecControl.DeleteEntityAll();
                xsecControl.SetupData(XSection);
            }
        }

        public override bool OnSetEntitySelected(List<CadEntity> entList, MouseEventArgs me)
        {
            // Reset first so a tap that hits no composed point clears the selection.
            Index = -1;
            if (entList != null && XSection != null && XSection.ComposedPoints != null)
            {
                foreach (CadEntity ent in entList)
                {
                    CadPointEntity pt = ent as CadPointEntity;
                    // Only point entities are matched to composed points by coordinate; other
                    // entity types are passed over.
                    ComposedPoint found = (pt != null) ? SurveyXSectionRoadSelectStakeoutPtView.FindItemFormCoord(XSection, pt) : null;
                    if (found != null)
                    {
                        // The first matching entity decides the selection.
                        Index = XSection.ComposedPoints.IndexOf(found);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 構成点を選んだら、その位置でメニューを開く（func の sender はクリック位置）
        /// </summary>
        public override void OnCadControlEntitySelected(List<CadEntity> entList, MouseEventArgs me, EventHandler func)
        {
            if (OnSetEntitySelected(entList, me) && func != null)
            {
                // The tap location is passed as sender so the menu opens there; Point.Empty is
                // used when there are no mouse arguments.
                func((me != null) ? me.Location : Point.Empty, EventArgs.Empty);
            }
        }

        public override void OnDeleteLayer(CadControl cadControl)
        {
            CadControl = null;
        }

        /// <summary>
        /// 選んだ構成点を確認のうえ削除する
        /// </summary>
        public async Task<bool> Delete()
        {
            ComposedPoint point = (XSection != null) ? Util.Find(XSection.ComposedPoints, Index) : null;
            // When no point is found or the user declines, the section is left unchanged and false
            // is returned.
            if (point == null || !await MesBox.ShowQuestionAsync(Properties.Resources.CommonMessage_DeleteConfirm))
            {
                return false;
            }
            XSection.ComposedPoints.RemoveAt(Index);
            // Selection cleared because the later points shift down: removing index 2 of 5 points
            // moves the old index 3 to 2.
            Index = -1;
            // With no kept control the cast in OnCadControlDrawBase yields null and nothing is
            // redrawn.
            OnCadControlDrawBase(CadControl);
            return true;
        }

        /// <summary>
        /// 横断面を格納する
        /// </summary>
        public bool DoWork()
        {
            // The same warning covers an empty section and a failed save; the record message
            // appears only after a successful save.
            if (!IsEditXSection || !XSectionInputTool.Save(DataCenter, XSection))
            {
                MesBox.ShowWarning(Properties.Resources.CommonMessage_CheckInputData);
                return false;
            }
            MesBox.ShowRecordMessage();
            return true;
        }
    }
}
