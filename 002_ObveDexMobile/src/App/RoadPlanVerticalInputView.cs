/*
 * Input screen for adding or editing one vertical PVI point. It takes a point name through the
 * inherited cross-section selection, an input method of line or curve, an elevation and a curve
 * length. InitialzeView resets the fields and, for an existing record, loads it into EditPviPnt
 * and the fields. DoWork then validates, saves the field histories, writes to the database and
 * runs the follow-up update in that order, stopping at the first failure. Choosing line hides the
 * curve length field.
 */
using ObveDex.Mobile.Calculation;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ObveDex.Mobile.App
{
    public class RoadPlanVerticalInputView : BaseXSectionUserSelectView
    {
        #region "Construction"
        public RoadPlanVerticalInputView(DataCenter dataCenter) : base(dataCenter) { Initialize(); }

        private void Initialize()
        {
            LayoutType = LayoutType.Setting;

            ViewTitle = Properties.Resources.RoadPlanVertical_Title;

            ViewXSectionName.TextMain = Properties.Resources.RoadPlanVertical_PointName;
            ViewXSectionName.StackPath = StackTool.GetStackPath(DataCenter, "RoadPlanVertical\\Name");

            ViewVerticalElementType = new ViewVerticalElement_Type();
            ViewVerticalElementType.TextMain = Properties.Resources.CommonDetail_InputMethod;
            ViewVerticalElementType.SelectedChanged += typeSlectedChanged;
            ViewList.Add(ViewVerticalElementType);

            // 高さ
            ViewElevation = new ViewDistance();
            ViewElevation.TextMain = Properties.Resources.CommonDetail_Elevation;
            // Elevation accepts -999.99 to 9999.99, while curve length below accepts 0 to 9999.99.
            ViewElevation.Min = -999.99;
            ViewElevation.Max = 9999.99;
            ViewElevation.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewElevation.StackPath = StackTool.GetStackPath(null, "RoadPlanVertical\\Elevation");
            ViewList.Add(ViewElevation);

            // 曲線長
            ViewLength = new ViewDistance();
            ViewLength.TextMain = Properties.Resources.RoadPlanVertical_CurveLength;
            ViewLength.Min = 0.00;
            ViewLength.Max = 9999.99;
            ViewLength.ImageItemStack = AppResources.GetImage(DrawableType.UnderArrow);
            ViewLength.StackPath = StackTool.GetStackPath(null, "RoadPlanVertical\\CurveLength");
            ViewList.Add(ViewLength);
        }

        private void typeSlectedChanged(object sender, EventArgs e)
        {
            // Only visibility changes here. ViewLength keeps its value, and DoWork still passes
            // that value to the checks along with the chosen type.
            switch (ViewVerticalElementType.Item)
            {
                case VerticalTool.InputElementType.Line:
                    ViewLength.Visible = false;
                    break;
                case VerticalTool.InputElementType.Curve:
                    ViewLength.Visible = true;
                    break;
            }
        }
        #endregion

        #region "Propaty"
        /// <summary>
        /// The record being edited, or null when InitialzeView loaded none. It is passed as-is to
        /// the checks and to the database write.
        /// </summary>
        private DbPVIPnt EditPviPnt { get; set; }

        public ViewDistance ViewElevation { get; private set; } // 高さ

        public ViewDistance ViewLength { get; private set; } // 曲線長

        public ViewVerticalElement_Type ViewVerticalElementType { get; private set; }

        public override List<SelectItemData> OptionMenuDatas
        {
            // No option menu entries are offered here.
            get { return null; }
        }

        public override List<SelectItemData> PopupMenu
        {
            get
            {
                var popupMenuList = new List<SelectItemData>();
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_ElementCoordSelect, PopupMenuItem.Select, ref popupMenuList); // 要素/座標選択
                return popupMenuList;
            }
        }
        #endregion

        #region "External call method"
        public void InitialzeView(int id, int index)
        {
            // Every field is reset to an empty name, zero elevation and length, and the line type
            // before anything is loaded.
            ViewXSectionName.Item = string.Empty;
            ViewElevation.Item = 0;
            ViewLength.Item = 0;
            ViewVerticalElementType.Item = VerticalTool.InputElementType.Line;

            EditPviPnt = null;
            // A record is loaded only for a positive id together with an index of -1. Any other
            // combination leaves the form reset with EditPviPnt null.
            if (id > 0 && index == -1)
            {
                var pviPnt = DbPVIPnt.SearchDB(DataCenter.DBConnection, id);
                if (pviPnt != null)
                {
                    EditPviPnt = pviPnt;
                    ViewXSectionName.Item = XSectionControlEx.GetXsectionName(DataCenter, pviPnt.CumulativeDist);
                    ViewElevation.Item = pviPnt.PH;
                    var isLine = VerticalTool.IsVerticalTypeLine(pviPnt);
                    // A line-type record shows a curve length of 0, whatever its stored VCL.
                    ViewLength.Item = isLine ? 0 : pviPnt.VCL;
                    ViewVerticalElementType.Item = isLine ? VerticalTool.InputElementType.Line : VerticalTool.InputElementType.Curve;
                }
            }
        }

        // 追加、編集
        public async Task<bool> DoWork(int index)
        {
            // The steps run in order: curve length check, async input check, history write,
            // database add, then update. False is returned as soon as one of them fails.
            if (VerticalTool.CheckCurveLength(ViewVerticalElementType.Item, ViewLength.Item))
            {
                // Without a selected cross-section, the cumulative distance falls back to 0.
                var cumulativDist = UserXSection != null ? UserXSection.CumulativDist : 0;
                if (await VerticalTool.CheckInputData(DataCenter, EditPviPnt, ViewVerticalElementType.Item, ViewLength.Item, ViewElevation.Item, cumulativDist))
                {
                    // Histories are written only after both checks pass, so rejected input is not
                    // written to them.
                    WriteStack();
                    if (VerticalTool.AddToDB(DataCenter, EditPviPnt, ViewVerticalElementType.Item, ViewLength.Item, ViewElevation.Item, cumulativDist))
                    {
                        return VerticalTool.CheckAndUpdate(DataCenter);
                    }
                }
            }
            return false;
        }

        private void WriteStack()
        {
            // All three fields are written first and then read back, so each stack reflects the
            // values just stored.
            ViewXSectionName.WriteStack();
            ViewElevation.WriteStack();
            ViewLength.WriteStack();
            ViewXSectionName.ReadStack();
            ViewElevation.ReadStack();
            ViewLength.ReadStack();
        }
        #endregion

        #region "Stack items"
        public override async Task OnSetStackItems(SelectItemData item)
        {
            // The chosen history item goes to whichever field is currently selected. Any other
            // selection ignores it.
            if (SelItem == ViewElevation)
            {
                await ViewElevation.SetStackItem(item);
            }
            else if (SelItem == ViewLength)
            {
                await ViewLength.SetStackItem(item);
            }
            else if (SelItem == ViewXSectionName)
            {
                await ViewXSectionName.SetStackItem(item);
            }
        }
        #endregion

        #region "VerticalType"
        /// <summary>
        /// Selector offering line and curve, in that order. Item maps between the enum and the
        /// selected entry.
        /// </summary>
        public class ViewVerticalElement_Type : ViewObject
        {
            public ViewVerticalElement_Type()
            {
                StackList.Add(GetSelectItemData(VerticalTool.InputElementType.Line));
                StackList.Add(GetSelectItemData(VerticalTool.InputElementType.Curve));
                ViewControlType = ViewControlType.Select;
            }

            private static SelectItemData GetSelectItemData(VerticalTool.InputElementType type)
            {
                var result = new SelectItemData(type, ToString(type));
                return result;
            }

            public VerticalTool.InputElementType Item
            {
                get { return (VerticalTool.InputElementType)SelectItemData.Data; }
                set { SetData(value, ToString(value)); }
            }

            public override string ToString()
            {
                return SelectItemData.Text;
            }

            private static string ToString(VerticalTool.InputElementType type)
            {
                switch (type)
                {
                    case VerticalTool.InputElementType.Line:
                        return Properties.Resources.RoadManagerRoad_Line;
                    case VerticalTool.InputElementType.Curve:
                        return Properties.Resources.RoadPlanVeirtical_Curve;
                }
                // Any value other than the two listed falls back to the line label.
                return Properties.Resources.RoadManagerRoad_Line;
            }
        }
        #endregion
    }
}
