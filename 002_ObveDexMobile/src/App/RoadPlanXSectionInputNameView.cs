/*
 * First step of cross-section input. It picks the section to enter, either a new one at a chosen
 * position or an existing build form loaded from the database, plus an optional listed section
 * whose shape is copied. InitialzeView chooses new or edit mode from the build form ID,
 * SetXSection sets the copy source, and DoWork prepares the user section for the next screen.
 * SetPopupMenu has to run before PopupMenu is read so that the menu matches the row it was opened
 * on.
 */
using System.Collections.Generic;
using ObveDex.Mobile.Common;
using ObveDex.Mobile.DBManager;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断面の入力：入力する横断（名称・累加距離）と、形状をコピーする横断を決めます。
    /// </summary>
    public class RoadPlanXSectionInputNameView : BaseXSectionUserSelectView
    {
        /// <summary>
        /// ポップアップメニュー
        /// </summary>
        public new enum PopupMenuItem
        {
            Select,
            Copy,
            Measure,
        }

        public RoadPlanXSectionInputNameView(DataCenter dataCenter)
            : base(dataCenter)
        {
            ViewTitle = Properties.Resources.RoadPlanXSection_TitleInput;
            ViewCopyXSectionName = new ViewString();
            ViewCopyXSectionName.TextMain = Properties.Resources.RoadPlanXSection_CopyXSectionName;
            ViewCopyXSectionName.AcceptEmpty = true;
            ViewCopyXSectionName.ReadOnly = true;
            ViewCopyXSectionName.ImageItemMenu = AppResources.GetImage(DrawableType.Icon_More);
            ViewCopyXSectionName.SetID(AppResources.ID_XSectionCopy);
            ViewList.Add(ViewCopyXSectionName);
        }

        /// <summary>形状をコピーする横断の名称</summary>
        public ViewString ViewCopyXSectionName { get; private set; }

        /// <summary>コピーする横断</summary>
        private XSection CopyXSection { get; set; }

        /// <summary>編集する形状の ID（新しい横断は 0）</summary>
        public int BuildFormID { get; private set; }

        /// <summary>行ごとのポップアップメニュー（名称の行は選択と測定、コピーの行はコピー元の選択）</summary>
        private List<SelectItemData> RowPopupMenu { get; set; }

        public override List<SelectItemData> PopupMenu
        {
            // Falls back to the base menu until SetPopupMenu has been called; after that, the menu
            // for the last row stays until the next call.
            get { return RowPopupMenu ?? base.PopupMenu; }
        }

        /// <summary>
        /// メニューを開いた行に合わせてポップアップメニューを決める
        /// </summary>
        public void SetPopupMenu(ViewObject viewObject)
        {
            var list = new List<SelectItemData>();
            // Compared by reference, so only the copy-source row gets the Copy item and every
            // other row gets Select and Measure.
            if (viewObject == ViewCopyXSectionName)
            {
                SelectItemData.AddMenuItem(Properties.Resources.RoadPlanXSection_CopyXSection, PopupMenuItem.Copy, ref list);
            }
            else
            {
                SelectItemData.AddMenuItem(Properties.Resources.CommonMenuItem_ElementCoordSelect, PopupMenuItem.Select, ref list);
                SelectItemData.AddMenuItem(Properties.Resources.CommonmenuItem_MeasureXSection, PopupMenuItem.Measure, ref list);
            }
            RowPopupMenu = list;
        }

        /// <summary>
        /// 形状の ID が 0 でなければ、その形状の横断を編集する
        /// </summary>
        public void InitialzeView(int buildFormID)
        {
            // Reset first so a missing build form or section leaves the screen in new-section
            // mode.
            BuildFormID = 0;
            if (buildFormID <= 0)
            {
                return;
            }
            DbBuildForm buildForm = DbBuildForm.SearchDB(DataCenter.DBConnection, buildFormID);
            // The section is found through the build form's XSectionID.
            DbXSection dbXSection = (buildForm != null) ? DbXSection.SearchDB(DataCenter.DBConnection, buildForm.XSectionID) : null;
            if (dbXSection == null)
            {
                return;
            }
            var xSection = new XSection();
            xSection.XSectionID = dbXSection.XSectionID;
            xSection.Name = dbXSection.XSectionName;
            xSection.CumulativDist = dbXSection.CumulativeDist;
            // Only the build form being edited is attached.
            xSection.BuildForm = new List<DbBuildForm> { buildForm };
            // A null point list from the database becomes an empty list, so the loaded section
            // never has null points.
            xSection.ComposedPoints = (DbComposedPnt.GetComposedPntListFromDB(DataCenter.DBConnection, buildFormID) ?? new List<DbComposedPnt>())
                .ConvertAll(p => new ComposedPoint(p));
            // Set only once the section is built, so BuildFormID is nonzero only when a section
            // was loaded.
            BuildFormID = buildFormID;
            SetUserXSection(xSection);
        }

        /// <summary>
        /// 横断一覧の index 番目の横断を形状のコピー元にする
        /// </summary>
        public void SetXSection(int index)
        {
            var data = new RoadPlanXSectionData(DataCenter);
            data.SetXSectionListAll();
            // A fresh list is computed on each call; the copy source is the section recomputed
            // with the current road data, or the stored one if that calculation fails.
            XSection xSection = RoadPlanXSectionData.GetXSection(DataCenter, Util.Find(data.XSectionList, index));
            // When nothing is found at the index, the previous copy source and its shown name are
            // kept.
            if (xSection != null)
            {
                CopyXSection = xSection;
                ViewCopyXSectionName.Item = xSection.Name;
            }
        }

        /// <summary>
        /// 入力する横断を決める。新しい横断にコピー元があれば、その構成点（中心からの幅と比高）を写します。
        /// </summary>
        public bool DoWork()
        {
            XSection xSection = UserXSection;
            if (xSection == null)
            {
                return false;
            }
            if (BuildFormID == 0)
            {
                // 新しい横断として格納します（同じ位置の計画横断の形状は書き換えません）。
                // コピー元があればその構成点を、無ければ同じ位置の計画横断の構成点を初めの形にします。
                xSection.XSectionID = 0;
                xSection.BuildForm = null;
                if (CopyXSection != null && CopyXSection.ComposedPoints != null)
                {
                    // Widths are kept and heights are made relative to the copy source's center:
                    // with center height 10.0, a point at width -3.0 and height 9.5 becomes width
                    // -3.0 and relative height -0.5 on the new section.
                    double copyCenter = XSectionInputTool.GetCenterHeight(CopyXSection);
                    var points = new List<ComposedPoint>();
                    foreach (ComposedPoint p in CopyXSection.ComposedPoints)
                    {
                        points.Add(XSectionInputTool.CreatePoint(xSection, p.CLLength,
                            (Distance)((double)p.Height - copyCenter), p.Code));
                    }
                    xSection.ComposedPoints = points;
                }
            }
            else
            {
                // Edit mode keeps the loaded build form; the ID is read back from the user section
                // so it matches what that section holds.
                BuildFormID = xSection.BuildFormID;
            }
            return true;
        }
    }
}
